/*
 * Holds one reply row; PostId ties it to a post, and GetSelectBast counts replies per PostId to
 * rank posts.
 */
using System;

namespace ZoomLa.Model
{
    /// <summary>
    /// A row of ZL_WapForum_Replies.
    /// </summary>
    public class M_WapForum_Replies
    {
        public int Id { get; set; }
        public int PostId { get; set; }
        public int UserId { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTime ReTime { get; set; }
    }
}
