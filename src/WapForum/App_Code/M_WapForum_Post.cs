/*
 * Holds one post row in the shape that B_WapForum_Post reads and inserts; GetSelectByClass filters
 * on ClassId.
 */
using System;

namespace ZoomLa.Model
{
    /// <summary>
    /// A row of ZL_WapForum_Post.
    /// </summary>
    public class M_WapForum_Post
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public int ClassId { get; set; }
        public int UserId { get; set; }
        public DateTime PostTime { get; set; }
    }
}
