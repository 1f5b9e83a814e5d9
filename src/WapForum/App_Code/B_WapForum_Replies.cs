/*
 * Reads and adds replies in ZL_WapForum_Replies through SqlHelper, with Read turning each row into
 * an M_WapForum_Replies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZoomLa.Model;

namespace ZoomLa.BLL
{
    public class B_WapForum_Replies
    {
        private static M_WapForum_Replies Read(IDataRecord r)
        {
            M_WapForum_Replies model = new M_WapForum_Replies();
            model.Id = Convert.ToInt32(r["Id"]);
            model.PostId = Convert.ToInt32(r["PostId"]);
            model.UserId = Convert.ToInt32(r["UserId"]);
            model.Title = r["Title"] as string;
            model.Content = r["Content"] as string;
            // Convert.ToDateTime throws on a NULL ReTime, so every stored reply needs one.
            model.ReTime = Convert.ToDateTime(r["ReTime"]);
            return model;
        }

        /// <summary>
        /// The replies to that post, oldest first.
        /// </summary>
        public List<M_WapForum_Replies> GetSelectByPostId(int postId)
        {
            // Id breaks ties between equal ReTime values, so the order stays the same from call to
            // call.
            return SqlHelper.Select(Read, "SELECT * FROM ZL_WapForum_Replies WHERE PostId = @p0 ORDER BY ReTime, Id", postId);
        }

        /// <summary>
        /// Stores the reply and returns its new Id.
        /// </summary>
        public int GetInsert(M_WapForum_Replies model)
        {
            // The arguments must follow the column list's order, @p0 to @p4; SqlHelper stores a
            // null Title or Content as NULL.
            return SqlHelper.Insert("INSERT INTO ZL_WapForum_Replies (PostId, UserId, Title, Content, ReTime) VALUES (@p0, @p1, @p2, @p3, @p4)",
                model.PostId, model.UserId, model.Title, model.Content, model.ReTime);
        }
    }
}
