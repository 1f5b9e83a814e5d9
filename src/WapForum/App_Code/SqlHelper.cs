using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;

namespace ZoomLa.BLL
{
    /// <summary>
    /// The SQL plumbing that the B_ classes share: one connection a call, to the
    /// SQLite file named by Web.config's "ZoomLa" connection string; args are bound as @p0, @p1, ...
    /// </summary>
    public static class SqlHelper
    {
        private static SqliteConnection Open()
        {
            SqliteConnection conn = new SqliteConnection(ConfigurationManager.ConnectionStrings["ZoomLa"].ConnectionString);
            conn.Open();
            return conn;
        }

        private static SqliteCommand Command(SqliteConnection conn, string sql, object[] args)
        {
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            for (int i = 0; i < args.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            }
            return cmd;
        }

        public static List<T> Select<T>(Func<IDataRecord, T> read, string sql, params object[] args)
        {
            List<T> list = new List<T>();
            using (SqliteConnection conn = Open())
            using (SqliteDataReader dr = Command(conn, sql, args).ExecuteReader())
            {
                while (dr.Read())
                {
                    list.Add(read(dr));
                }
            }
            return list;
        }

        /// <summary>
        /// Runs sql and returns the number of rows it changed.
        /// </summary>
        public static int Execute(string sql, params object[] args)
        {
            using (SqliteConnection conn = Open())
            {
                return Command(conn, sql, args).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs an INSERT and returns the new row's id.
        /// </summary>
        public static int Insert(string sql, params object[] args)
        {
            using (SqliteConnection conn = Open())
            {
                Command(conn, sql, args).ExecuteNonQuery();
                return Convert.ToInt32(new SqliteCommand("SELECT last_insert_rowid()", conn).ExecuteScalar());
            }
        }
    }
}
