/*
 * Gives each test a fresh start by pointing the program at a new database file and dropping the
 * managers' singletons. Fresh sets the current mode, makes a GUID-named file in the temp folder,
 * writes that path into DatabaseUtility's private static DatabaseName by reflection, and nulls the
 * private static instance field of the five managers, so the next GetInstance rebuilds each one
 * over the new file. Scalar, Execute and HasColumn open their own connection through
 * GetConnectionName to run raw SQL. Test parallelism is turned off for the assembly because all of
 * this state is static and shared.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using FTPContentDistributor.Control;
using FTPContentDistributor.Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FTPContentDistributor.Tests
{
    /// <summary>
    /// Points the program's database at a new file and forgets the managers built over the last
    /// one, so that each test starts as a first start of the program does.
    /// </summary>
    public static class TestDatabase
    {
        public static string Path { get; private set; }

        public static void Fresh(ApplicationConfig.ModeType mode = ApplicationConfig.ModeType.Colorado2)
        {
            // The mode is set first, so anything saved afterwards is tagged with it.
            ApplicationConfig.CurrentModeType = mode;
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "fcd-test-" + Guid.NewGuid().ToString("N") + ".db");
            typeof(DatabaseUtility).GetField("DatabaseName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Path);
            // A manager left out of this list would keep its instance built over the previous
            // test's file.
            foreach (Type manager in new[] { typeof(ContentsListManager), typeof(DeliverPanelManager), typeof(ReserveListManager), typeof(SettingManager), typeof(DeliverLogger) })
            {
                FieldInfo instance = manager.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
                instance.SetValue(null, null);
            }
        }

        public static object Scalar(string sql)
        {
            using (var con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
            using (var com = new SQLiteCommand(sql, con.OpenAndReturn()))
            {
                return com.ExecuteScalar();
            }
        }

        public static void Execute(string sql)
        {
            using (var con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
            using (var com = new SQLiteCommand(sql, con.OpenAndReturn()))
            {
                com.ExecuteNonQuery();
            }
        }

        public static bool HasColumn(string table, string column)
        {
            return Convert.ToInt32(Scalar(string.Format("SELECT COUNT(*) FROM pragma_table_info('{0}') WHERE name = '{1}'", table, column))) == 1;
        }
    }
}
