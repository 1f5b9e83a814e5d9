using System;
using System.Collections.Generic;
using System.Data;
using ZoomLa.Model;

namespace ZoomLa.BLL
{
    public class B_WapForum_Class
    {
        private static M_WapForum_Class Read(IDataRecord r)
        {
            M_WapForum_Class model = new M_WapForum_Class();
            model.Id = Convert.ToInt32(r["Id"]);
            model.Name = r["Name"] as string;
            model.ClassId = Convert.ToInt32(r["ClassId"]);
            return model;
        }

        public List<M_WapForum_Class> GetSelectAll()
        {
            return SqlHelper.Select(Read, "SELECT * FROM ZL_WapForum_Class ORDER BY Id");
        }

        /// <summary>
        /// The class of that id, or null.
        /// </summary>
        public M_WapForum_Class GetSelectByid(int id)
        {
            List<M_WapForum_Class> list = SqlHelper.Select(Read, "SELECT * FROM ZL_WapForum_Class WHERE Id = @p0", id);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// Stores the class and returns its new Id.
        /// </summary>
        public int GetInsert(M_WapForum_Class model)
        {
            return SqlHelper.Insert("INSERT INTO ZL_WapForum_Class (Name, ClassId) VALUES (@p0, @p1)", model.Name, model.ClassId);
        }

        /// <summary>
        /// Saves Name and ClassId of the class model.Id; false when there is none.
        /// </summary>
        public bool GetUpdate(M_WapForum_Class model)
        {
            return SqlHelper.Execute("UPDATE ZL_WapForum_Class SET Name = @p0, ClassId = @p1 WHERE Id = @p2", model.Name, model.ClassId, model.Id) > 0;
        }
    }
}
