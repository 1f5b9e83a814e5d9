/*
 * Looks up ZL_User rows by name or by id, and writes back a user's experience and group. Every
 * query goes through SqlHelper with Read mapping each row, and First reduces the list to one user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZoomLa.Model;

namespace ZoomLa.BLL
{
    public class B_User
    {
        private static M_UserInfo Read(IDataRecord r)
        {
            M_UserInfo info = new M_UserInfo();
            info.UserID = Convert.ToInt32(r["UserID"]);
            info.UserName = r["UserName"] as string;
            info.UserExp = Convert.ToInt32(r["UserExp"]);
            info.GroupID = Convert.ToInt32(r["GroupID"]);
            return info;
        }

        private static M_UserInfo First(List<M_UserInfo> list)
        {
            // When several rows match, the first one read wins; with none, a fresh M_UserInfo is
            // returned, so callers never get null.
            return list.Count > 0 ? list[0] : new M_UserInfo();
        }

        /// <summary>
        /// The user of that name, or an empty one (UserID 0).
        /// </summary>
        public M_UserInfo GetUserIDByUserName(string userName)
        {
            return First(SqlHelper.Select(Read, "SELECT * FROM ZL_User WHERE UserName = @p0", userName));
        }

        /// <summary>
        /// The user of that id, or an empty one (UserID 0).
        /// </summary>
        public M_UserInfo GetUserByUserID(int userId)
        {
            return First(SqlHelper.Select(Read, "SELECT * FROM ZL_User WHERE UserID = @p0", userId));
        }

        public void UpdateUserExp(int exp, int userId, int groupId)
        {
            // Arguments bind by position: exp is @p0, groupId @p1 and userId @p2, which is not the
            // parameter order of the method.
            SqlHelper.Execute("UPDATE ZL_User SET UserExp = @p0, GroupID = @p1 WHERE UserID = @p2", exp, groupId, userId);
        }
    }
}
