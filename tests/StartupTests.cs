/*
 * Walks the startup steps against new database files: UpgradeDatabase, then CheckDatabase, then
 * DeleteOldLog. The upgrade is checked from an empty file and from a settings table built as an
 * older schema version would leave it, ending at user_version 5 either way. Further tests replay
 * the settings changes made for -Reset and read the shipped model list that
 * ApplicationConfig.XmlVersion loads into static fields.
 */
using System.Linq;
using FTPContentDistributor.Control;
using FTPContentDistributor.Model;
using FTPContentDistributor.Util;
using Xunit;

namespace FTPContentDistributor.Tests
{
    /// <summary>
    /// The steps App.OnStartUp takes, in its order.
    /// </summary>
    public class StartupTests
    {
        [Fact]
        public void FreshDatabaseIsUpgradedToTheLastVersionAndPassesTheCheck()
        {
            TestDatabase.Fresh();

            // On an empty file the upgrade builds everything, and the check must then pass on what
            // it built.
            Assert.True(DatabaseUtility.UpgradeDatabase());
            Assert.True(DatabaseUtility.CheckDatabase());
            // Runs as at startup, here over an empty log table.
            DeliverLogger.GetInstance().DeleteOldLog();

            Assert.Equal(5L, TestDatabase.Scalar("PRAGMA user_version"));
            // One column per table that must exist once the upgrade ends.
            Assert.True(TestDatabase.HasColumn("SETTING_TABLE", "WINDOW_RESIZE"));
            Assert.True(TestDatabase.HasColumn("DELIVER_PANEL_TABLE", "ADVANCED_SETTING_STATE"));
            Assert.True(TestDatabase.HasColumn("RESERVE_TABLE", "VERSIONTYPE"));
            Assert.True(TestDatabase.HasColumn("CONTENTS_LIST_TABLE", "TOPAZ_LIST_ORDER"));
            Assert.True(TestDatabase.HasColumn("DELIVER_LOG_TABLE", "RESULT"));
            // A settings table the upgrade has just built reads WindowResize as Normal.
            Assert.Equal("Normal", SettingManager.GetInstance().GetData(true).WindowResize);
        }

        [Fact]
        public void DatabaseLeftAtAnOlderVersionGetsTheLaterColumnsWithTheirDefaults()
        {
            TestDatabase.Fresh();
            // Builds SETTING_TABLE with only the older columns and one row, as an older version
            // would leave it.
            TestDatabase.Execute("CREATE TABLE SETTING_TABLE (ID INT PRIMARY KEY, STARTUP_NOTICE_WINDOW_NOT_DISPLAY INT, STARTUP_NOTICE_WINDOW_INFO NVARCHAR, STARTUP_RESERVE_WINDOW INT, POWER_CONTROL_ENABLE INT, POWER_CONTROL_TYPE INT, POWER_CONTROL_DATE_HOUR INT, POWER_CONTROL_DATE_MIUNUTES INT, STARTUP_WHEN_LOG_ON INT, WINDOW_WIDTH INT, WINDOW_HEIGHT INT, ADJUST_PANEL_DATE INT)");
            TestDatabase.Execute("INSERT INTO SETTING_TABLE VALUES (1, 1, NULL, 0, 1, 1, 22, 30, 0, 1000, 700, 1)");
            // With user_version at 2, UpgradeDatabase has to bring the table up to 5 while keeping
            // its row.
            TestDatabase.Execute("PRAGMA user_version = 2");

            Assert.True(DatabaseUtility.UpgradeDatabase());

            Assert.Equal(5L, TestDatabase.Scalar("PRAGMA user_version"));
            SettingData data = SettingManager.GetInstance().GetData(true);
            Assert.Equal(1, data.Id);
            // The old row keeps its values, such as Id 1 and hour 22, while the added columns take
            // their defaults: model 0 and WindowResize Normal.
            Assert.Equal(22, data.PowerControlDateHour);
            Assert.Equal(0, data.CurrentTargetModel);
            Assert.Equal("Normal", data.WindowResize);
        }

        [Fact]
        public void ResetArgumentClearsTheChosenModelAndTheNotice()
        {
            TestDatabase.Fresh();
            // Upgraded first so the settings table exists before GetData and Update use it.
            DatabaseUtility.UpgradeDatabase();
            SettingData chosen = SettingManager.GetInstance().GetData(false);
            // Stands for an earlier run that chose model 2 and hid the startup notice.
            chosen.CurrentTargetModel = 2;
            chosen.StartupNoticeWindowNotDisplay = true;
            Assert.True(SettingManager.GetInstance().Update(chosen));

            // What App.OnStartUp does for -Reset.
            SettingData data = SettingManager.GetInstance().GetData(false);
            data.StartupNoticeWindowNotDisplay = false;
            data.CurrentTargetModel = 0;
            Assert.True(SettingManager.GetInstance().Update(data));

            // Read again after saving, so the values come from the database.
            SettingData read = SettingManager.GetInstance().GetData(true);
            Assert.Equal(0, read.CurrentTargetModel);
            Assert.False(read.StartupNoticeWindowNotDisplay);
        }

        [Fact]
        public void ShippedModelListGivesTheModelsOfEachSeries()
        {
            // Loads the shipped model list into ApplicationConfig's static fields; they are read
            // only after this call.
            ApplicationConfig.XmlVersion();

            Assert.Equal("Topaz", ApplicationConfig.ModelTopaz);
            Assert.Equal("Colorado2", ApplicationConfig.ModelColorado2);
            Assert.Contains("PN-B401", ApplicationConfig.TopazName);
            Assert.Contains("PN-Y436P", ApplicationConfig.Colorado2Name);
            // A model belongs to one series only, so a Colorado2 model is absent from the Topaz
            // names.
            Assert.DoesNotContain("PN-Y436P", ApplicationConfig.TopazName);
            VersionTypeItem item = ApplicationConfig.versionTypeList.Single(v => v.VersionName == "PN-M501");
            // The version list maps a model to its series by the mode's enum name as a string.
            Assert.Equal(ApplicationConfig.ModeType.Topaz.ToString(), item.VersionType);
        }
    }
}
