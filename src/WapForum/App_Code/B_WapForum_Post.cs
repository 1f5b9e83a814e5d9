using System;
using System.Collections.Generic;
using System.Data;
using ZoomLa.Model;

namespace ZoomLa.BLL
{
    public class B_WapForum_Post
    {
        private static M_WapForum_Post Read(IDataRecord r)
        {
            M_WapForum_Post model = new M_WapForum_Post();
            model.Id = Convert.ToInt32(r["Id"]);
            model.Title = r["Title"] as string;
            model.Content = r["Content"] as string;
            model.ClassId = Convert.ToInt32(r["ClassId"]);
            model.UserId = Convert.ToInt32(r["UserId"]);
            model.PostTime = Convert.ToDateTime(r["PostTime"]);
            return model;
        }

        /// <summary>
        /// Stores the post and returns its new Id.
        /// </summary>
        public int GetInsert(M_WapForum_Post model)
        {
            return SqlHelper.Insert("INSERT INTO ZL_WapForum_Post (Title, Content, ClassId, UserId, PostTime) VALUES (@p0, @p1, @p2, @p3, @p4)",
                model.Title, model.Content, model.ClassId, model.UserId, model.PostTime);
        }

        /// <summary>
        /// The post of that id, or null.
        /// </summary>
        public M_WapForum_Post GetSelectByid(int id)
        {
            List<M_WapForum_Post> list = SqlHelper.Select(Read, "SELECT * FROM ZL_WapForum_Post WHERE Id = @p0", id);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// The n newest posts, newest first.
        /// </summary>
        public List<M_WapForum_Post> GetSelectNew(int n)
        {
            return SqlHelper.Select(Read, "SELECT * FROM ZL_WapForum_Post ORDER BY PostTime DESC, Id DESC LIMIT @p0", n);
        }

        /// <summary>
        /// The posts of that class, newest first.
        /// </summary>
        public List<M_WapForum_Post> GetSelectByClass(int classId)
        {
            return SqlHelper.Select(Read, "SELECT * FROM ZL_WapForum_Post WHERE ClassId = @p0 ORDER BY PostTime DESC, Id DESC", classId);
        }

        /// <summary>
        /// The n best (精华) posts: nothing marks a post as best, so best is most replied.
        /// Posts with replies, most replies first, newest first among equals.
        /// </summary>
        public List<M_WapForum_Post> GetSelectBast(int n)
        {
            return SqlHelper.Select(Read, "SELECT p.* FROM ZL_WapForum_Post p JOIN (SELECT PostId, COUNT(*) AS Replies FROM ZL_WapForum_Replies GROUP BY PostId) r ON r.PostId = p.Id"
                + " ORDER BY r.Replies DESC, p.PostTime DESC, p.Id DESC LIMIT @p0", n);
        }
    }
}
