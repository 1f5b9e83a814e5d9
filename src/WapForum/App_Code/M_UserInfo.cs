namespace ZoomLa.Model
{
    /// <summary>
    /// A row of ZL_User.
    /// </summary>
    public class M_UserInfo
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public int UserExp { get; set; }
        public int GroupID { get; set; }
    }
}
