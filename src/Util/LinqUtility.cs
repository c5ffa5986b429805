using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;

namespace FTPContentDistributor.Util
{
    public static class LinqUtility
    {
        /// <summary>
        /// Creates the table of a [Table] class with a column for each [Column] member. The table
        /// name defaults to the [Table] name; an INT primary key numbers itself, and the column named
        /// by autoIncrement never takes a number again once it was used.
        /// An existing table makes the command fail.
        /// </summary>
        public static void CreateTable(SQLiteCommand command, Type dataType, string tableName, string autoIncrement)
        {
            TableAttribute table = (TableAttribute)dataType.GetCustomAttribute(typeof(TableAttribute));
            List<string> columns = new List<string>();
            foreach (MemberInfo member in dataType.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                ColumnAttribute column = (ColumnAttribute)member.GetCustomAttribute(typeof(ColumnAttribute));
                if (column == null)
                {
                    continue;
                }
                string name = column.Name ?? member.Name;
                string type = column.DbType.Trim();
                if (column.IsPrimaryKey && type == "INT")
                {
                    // Only an INTEGER PRIMARY KEY numbers itself when a row is inserted without it.
                    type = "INTEGER";
                }
                columns.Add(string.Format("{0} {1}{2}{3}", name, type, column.IsPrimaryKey ? " PRIMARY KEY" : string.Empty, name == autoIncrement ? " AUTOINCREMENT" : string.Empty));
            }
            command.CommandText = string.Format("CREATE TABLE {0} ({1})", tableName ?? table.Name, string.Join(", ", columns));
            command.ExecuteNonQuery();
        }
    }
}
