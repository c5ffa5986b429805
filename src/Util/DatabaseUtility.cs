using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using FTPContentDistributor.Control;

using FTPContentDistributor.Log;

namespace FTPContentDistributor.Util
{
    class DatabaseUtility
    {
        /// <summary>
        /// Captured once when the class is initialized, so a later change to
        /// ApplicationConfig.DatabasePath is not seen here.
        /// </summary>
        private static string DatabaseName = ApplicationConfig.DatabasePath; // daatbase保存場所

        //Ver.0.90 バージョンアップ時にインクリメントする
        private static int DatabaseVersion = 5;

        public static string GetConnectionName()
        {
            // Only the data source is set, so every other connection option keeps the provider
            // default.
            var sb = new SQLiteConnectionStringBuilder
            {
                DataSource = DatabaseName,
            };
            return sb.ToString();
        }

        /// <summary>
        /// テーブル作成
        /// </summary>
        public static bool CreateDatabase(string connectionName, Type dataType, string autoIncrement)
        {
            using (var con = new SQLiteConnection(connectionName))
            {
                try
                {
                    // OpenAndReturn opens the connection and hands it back, so the command runs on
                    // an open connection that the outer using disposes.
                    using (var com = new SQLiteCommand(con.OpenAndReturn()))
                    {
                        LinqUtility.CreateTable(com, dataType, null, autoIncrement);
                    }
                }
                catch (Exception ex)
                {
                    //すでに作ってあれば何もしない
                    DeveloperLogger.ErrorException("", ex);
                    // Any exception from table creation is logged and turned into false, whatever
                    // its cause, so the caller cannot tell an existing table from another failure.
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// DBチェック
        /// </summary>
        /// <returns></returns>
        public static bool CheckDatabase()
        {
            try
            {
                // Its return value is ignored, so a failure here shows up only if the queries
                // below then throw.
                CreateDatabase(GetConnectionName(), typeof(DatabaseCheckModel), null);

                using (var con = new SQLiteConnection(GetConnectionName()))
                using (var com = new SQLiteCommand(con.OpenAndReturn()))
                {
                    var dc = new DataContext(con);

                    var table = dc.GetTable<DatabaseCheckModel>();
                    var result = table.Select(x => x);
                    // Toggling the check table between one row and none performs a real insert or
                    // delete on every call, so both reading and writing are exercised. After two
                    // calls the table is back where it started.
                    if (!result.Any())
                    {
                        var data = new DatabaseCheckModel();
                        table.InsertOnSubmit(data);
                        dc.SubmitChanges();
                    }
                    else
                    {
                        table.DeleteAllOnSubmit(result);
                        dc.SubmitChanges();
                    }
                }

                //初期化した場合
                ContentsListManager.GetInstance().GetAllList(true);
                // Together with the contents list call above, each manager is called with true. An
                // exception from any of them falls to the catch and returns false.
                DeliverPanelManager.GetInstance().GetAllList(true);
                ReserveListManager.GetInstance().GetAllList(true);
                SettingManager.GetInstance().GetData(true);
                
                return true;
            }
            catch (Exception ex)
            {
                DeveloperLogger.ErrorException("Failed to access DB (DB may be broken.)", ex);
                return false;
            }
        }

        /// <summary>
        /// データベースのバージョンアップ
        /// </summary>
        /// <returns>バージョンアップされた場合true、その他false</returns>
        public static bool UpgradeDatabase()
        {
            bool result = true;
            try
            {
                // Each pass opens a fresh connection, reads the stored version and applies exactly
                // one step. Example: a file at version 2 runs steps 2, 3 and 4, storing 3, 4 and
                // 5, and the fourth pass reads 5 and breaks.
                while (true)
                {
                    using (var con = new SQLiteConnection(GetConnectionName()))
                    using (var openedConnection = con.OpenAndReturn())
                    {
                        int prevVersion = GetDatabaseVersion(con);
                        if (prevVersion < DatabaseVersion)
                        {
                            UpgradeDatabase(con, prevVersion);
                            // The version is raised only after its step finishes. A step that
                            // throws leaves the number unchanged and ends the loop through the
                            // catch, while earlier completed steps stay recorded.
                            SetDatabaseVersion(con, prevVersion + 1);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                DeveloperLogger.ErrorException("Database upgrade error.", ex);
            }

            return result;
        }

        // dbファイルのアップデキャストバージョン取得
        private static int GetDatabaseVersion(SQLiteConnection con)
        {
            int ver = 0;
            using (SQLiteCommand com = new SQLiteCommand(con))
            {
                com.CommandText = "PRAGMA user_version";
                ver = int.Parse(com.ExecuteScalar().ToString());
                DeveloperLogger.Debug("DB Ver." + ver);
            }
            return ver;
        }

        // dbファイルの書き込みバージョン設定
        private static void SetDatabaseVersion(SQLiteConnection con, int databaseVersion)
        {
            using (SQLiteCommand com = new SQLiteCommand(con))
            {
                // The value is an int, so only an integer literal is concatenated into the
                // statement.
                com.CommandText = "PRAGMA user_version = " + databaseVersion;
                com.ExecuteNonQuery();
            }
        }

        // dbファイルのアップデキャストを実施
        private static void UpgradeDatabase(SQLiteConnection con, int prevVersion)
        {
            // The four manager singletons are obtained before any column is changed.
            ContentsListManager.GetInstance();
            DeliverPanelManager.GetInstance();
            ReserveListManager.GetInstance();
            SettingManager.GetInstance();

            bool isChanged = false;

            using (SQLiteCommand com = new SQLiteCommand(con))
            {
                // Only the branch for prevVersion runs. A version with no branch changes nothing
                // here, yet the caller still raises the stored number by one.
                if (prevVersion == 0)
                {
                    AddColumn(con, "SETTING_TABLE", "POWER_CONTROL_ENABLE", "INT", "0");
                    AddColumn(con, "SETTING_TABLE", "POWER_CONTROL_TYPE", "INT", "0");
                    AddColumn(con, "SETTING_TABLE", "POWER_CONTROL_DATE_HOUR", "INT", "0");
                    AddColumn(con, "SETTING_TABLE", "POWER_CONTROL_DATE_MIUNUTES", "INT", "0");
                    AddColumn(con, "SETTING_TABLE", "STARTUP_WHEN_LOG_ON", "INT", "0");

                    isChanged = true;
                }
                else if (prevVersion == 1)
                {
                    //Ver.1.0_beta
                    AddColumn(con, "CONTENTS_LIST_TABLE", "LIST_ORDER", "INT", "0");
                    AddColumn(con, "SETTING_TABLE", "WINDOW_WIDTH", "INT", "1130");
                    AddColumn(con, "SETTING_TABLE", "WINDOW_HEIGHT", "INT", "845");
                    AddColumn(con, "SETTING_TABLE", "ADJUST_PANEL_DATE", "INT", "0");

                    isChanged = true;
                }
                else if (prevVersion == 2)
                {
                    //Ver.1.0
                    AddColumn(con, "SETTING_TABLE", "MESSAGE_SETTING_POWER_ON", "INT", "0");
                    AddColumn(con, "SETTING_TABLE", "CURRENT_TARGET_MODEL", "INT", "0");
                    AddColumn(con, "DELIVER_PANEL_TABLE", "VERSION_TYPE", "INT", "1");
                    AddColumn(con, "RESERVE_TABLE", "VERSIONTYPE", "INT", "1");
                    AddColumn(con, "DELIVER_PANEL_TABLE", "FTP_PORT", "INT", "21");
                    AddColumn(con, "CONTENTS_LIST_TABLE", "TOPAZ_LIST_ORDER", "INT", "0");

                    isChanged = true;
                }
                else if (prevVersion == 3)
                {
                    //Ver.1.1
                    AddColumn(con, "DELIVER_PANEL_TABLE", "ADVANCED_SETTING_STATE", "INT", "0");

                    isChanged = true;
                }
                else if (prevVersion == 4)
                {
                    //Ver.1.3.2
                    AddColumn(con, "SETTING_TABLE", "WINDOW_RESIZE", "NVARCHAR", "Normal");
                    //並び順を再構築する
                    ContentsListManager.GetInstance().CreateOrderNo();

                    isChanged = true;
                }

            }
            if (isChanged)
            {
                // This is logged only when a branch ran, for example "Upgraded database. Ver.2 ->
                // 3".
                DeveloperLogger.Debug(String.Format("Upgraded database. Ver.{0} -> {1}", prevVersion, prevVersion + 1));
            }
        }

        //カラム追加
        [SuppressMessage("Microsoft.Security", "CA2100:SQL クエリのセキュリティ脆弱性を確認")]
        private static void AddColumn(SQLiteConnection con, string tableName, string columnName, string columnType, string defaultValue)
        {
            var isAdd = true;

            //既にカラムがあるかチェック
            using (SQLiteCommand com = new SQLiteCommand(con))
            {
                // テーブルの情報を取得
                com.CommandText = string.Format("PRAGMA TABLE_INFO({0})", tableName);
                using (var reader = com.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var colName = reader[1].ToString();
                        if (colName == columnName)
                        {
                            isAdd = false;
                            break;
                        }
                    }
                }

                // カラムを追加
                if (isAdd)
                {
                    // The reader has already been disposed, which lets the same command run again.
                    // Example: AddColumn(con, "SETTING_TABLE", "WINDOW_WIDTH", "INT", "1130") runs
                    // ALTER TABLE SETTING_TABLE ADD WINDOW_WIDTH INT DEFAULT 1130, and existing
                    // rows then read 1130.
                    com.CommandText = string.Format("ALTER TABLE {0} ADD {1} {2} DEFAULT {3}", tableName, columnName, columnType, defaultValue);
                    com.ExecuteNonQuery();
                }
            }
        }
    }
}
