/*
 * Maps the single-column DB_CHECK_TABLE table. Each new instance carries a fixed marker string as
 * its primary key value.
 */
using System.Xml.Serialization;
using System.Windows;
using System.Data.Odbc;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.SQLite;
using FTPContentDistributor.MyException;
using FTPContentDistributor.Log;
using FTPContentDistributor.Properties;
using FTPContentDistributor.ViewModel;

namespace FTPContentDistributor.Util
{
    [Table(Name = "DB_CHECK_TABLE")]
    class DatabaseCheckModel
    {
        [Column(Name = "CHECK_DATA", IsPrimaryKey = true, DbType = "NVARCHAR")]
        public string Checkdata{ get; set; }


        public DatabaseCheckModel()
        {
            // Every instance starts with the same fixed key value.
            Checkdata = "CHECK STRING";
        }
    }
}
