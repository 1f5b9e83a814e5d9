namespace ZoomLa.Model
{
    /// <summary>
    /// A row of ZL_WapForum_Class; ClassId is the parent class, 0 for none.
    /// </summary>
    public class M_WapForum_Class
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int ClassId { get; set; }
    }
}
