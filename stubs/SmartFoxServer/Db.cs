// Stand-in for SmartFoxServer 2X (the game's server): the zone extension's database access
// (MariaDB through MySqlConnector). Rows become SFSObjects keyed by column label and typed as the
// client reads them.
using System;
using System.Collections.Generic;
using System.Globalization;
using MySqlConnector;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace SmartFoxServer
{
    public class Db
    {
        private readonly string connectionString;

        public Db(string connectionString)
        {
            this.connectionString = connectionString;
        }

        // Runs SQL; the values of SQL the server writes itself go in as @p0, @p1 ... parameters.
        private T Run<T>(string sql, object[] args, Func<MySqlCommand, T> action)
        {
            using MySqlConnection conn = new MySqlConnection(connectionString);
            conn.Open();
            using MySqlCommand cmd = new MySqlCommand(sql, conn);
            for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
            return action(cmd);
        }

        public SFSArray Query(string sql, params object[] args)
        {
            return Run(sql, args, cmd =>
            {
                SFSArray rows = new SFSArray();
                using MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read()) rows.AddSFSObject(Row(reader));
                return rows;
            });
        }

        public List<Dictionary<string, object>> RawRows(string sql, params object[] args)
        {
            return Run(sql, args, cmd =>
            {
                List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
                using MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    for (int i = 0; i < reader.FieldCount; i++) row[reader.GetName(i)] = reader.GetValue(i);
                    rows.Add(row);
                }
                return rows;
            });
        }

        public object Scalar(string sql, params object[] args) => Run(sql, args, cmd => cmd.ExecuteScalar());

        public int Execute(string sql, params object[] args) => Run(sql, args, cmd => cmd.ExecuteNonQuery());

        public long Insert(string sql, params object[] args) => Run(sql, args, cmd =>
        {
            cmd.ExecuteNonQuery();
            return cmd.LastInsertedId;
        });

        // Integers as Int, FLOAT/DOUBLE/DECIMAL as Double, BLOBs as ByteArray, everything else
        // (text, dates, times) as UtfString; NULL values are left out.
        private static SFSObject Row(MySqlDataReader reader)
        {
            SFSObject row = new SFSObject();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (reader.IsDBNull(i)) continue;
                string key = reader.GetName(i);
                object value = reader.GetValue(i);
                switch (value)
                {
                    case bool b: row.PutInt(key, b ? 1 : 0); break;
                    case sbyte or byte or short or ushort or int or uint or long or ulong: row.PutInt(key, Convert.ToInt32(value)); break;
                    case float or double or decimal: row.PutDouble(key, Convert.ToDouble(value)); break;
                    case byte[] bytes: row.PutByteArray(key, new ByteArray(bytes)); break;
                    case DateTime dt: row.PutUtfString(key, dt.ToString(reader.GetDataTypeName(i) == "DATE" ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)); break;
                    default: row.PutUtfString(key, Convert.ToString(value, CultureInfo.InvariantCulture)); break;
                }
            }
            return row;
        }
    }
}
