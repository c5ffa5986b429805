/*
 * Runs the panel register (DeliverPanelManager) and the delivery log (DeliverLogger) against a new
 * database file in every test. Each test calls TestDatabase.Fresh first, which also drops the
 * managers' singletons so they are rebuilt over that file. Panels are saved with Update and read
 * back by Id or through GetAllList, whose order depends on the current mode. Logs go in through
 * AddLog or raw SQL and are checked for panel filtering, newest-first order, the cap of one
 * hundred and the five-thousand-row trim.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTPContentDistributor.Control;
using FTPContentDistributor.Model;
using FTPContentDistributor.Util;
using Xunit;

namespace FTPContentDistributor.Tests
{
    /// <summary>
    /// The panel register and the delivery log, as the Panels tab and the log viewer use them.
    /// </summary>
    public class RegisterTests
    {
        /// <summary>
        /// Every panel shares the same host and credentials, so the tests can tell panels apart by
        /// name alone.
        /// </summary>
        private static DeliverPanelData NewPanel(string name)
        {
            return new DeliverPanelData(name, "hall", "127.0.0.2", "admin", "telnet-pass", "ftp-user", "ftp-pass", 21, 0);
        }

        [Fact]
        public void PanelIsKeptWithItsPasswordsAndReadBack()
        {
            TestDatabase.Fresh();
            DeliverPanelData panel = NewPanel("first");

            // The read below looks the panel up by panel.Id, so the test relies on Update having
            // given this object its Id.
            Assert.True(DeliverPanelManager.GetInstance().Update(panel));

            DeliverPanelData read = DeliverPanelManager.GetInstance().GetPanelData(panel.Id);
            Assert.Equal("first", read.Name);
            Assert.Equal("telnet-pass", read.TelnetPassword);
            Assert.Equal("ftp-pass", read.FtpPassword);
            // Only inequality is checked: the stored form of the FTP password is not the plain
            // text, yet FtpPassword still reads back plain.
            Assert.NotEqual("ftp-pass", read.FtpPasswordDb);
            // Fresh defaults to the Colorado2 mode, and a panel saved there is expected to read
            // back as the SDF version type.
            Assert.Equal((int)DeliverPanelVersionType.SDF, read.VersionType);
        }

        [Fact]
        public void PanelsOfTheCurrentModeComeFirstAndDeleteNullEmptiesTheRegister()
        {
            // Each panel is tagged with the mode current when it is saved, so the two panels below
            // land in different modes.
            TestDatabase.Fresh(ApplicationConfig.ModeType.Colorado2);
            DeliverPanelManager.GetInstance().Update(NewPanel("colorado2"));
            ApplicationConfig.CurrentModeType = ApplicationConfig.ModeType.Topaz;
            DeliverPanelManager.GetInstance().Update(NewPanel("topaz"));

            // With Topaz current, the Topaz panel comes first even though it was saved second.
            Assert.Equal(new[] { "topaz", "colorado2" }, DeliverPanelManager.GetInstance().GetAllList().Select(p => p.Name));
            ApplicationConfig.CurrentModeType = ApplicationConfig.ModeType.Colorado2;
            // Switching mode without saving anything reorders the list, so the order is worked out
            // on each GetAllList call.
            Assert.Equal(new[] { "colorado2", "topaz" }, DeliverPanelManager.GetInstance().GetAllList().Select(p => p.Name));

            // Delete with null removes every panel and still reports success.
            Assert.True(DeliverPanelManager.GetInstance().Delete(null));
            Assert.Empty(DeliverPanelManager.GetInstance().GetAllList());
        }

        /// <summary>
        /// Writes count logs for one panel, one minute apart, so log i is dated first plus i
        /// minutes; with 120 logs the newest is at plus 119.
        /// </summary>
        private static void AddLogs(int panelId, int count, DateTime first)
        {
            for (int i = 0; i < count; i++)
            {
                DeliverLogger.GetInstance().AddLog(new DeliverLogData(first.AddMinutes(i), "OK", string.Empty, null, null, "list", "001.jpg", panelId, "panel", "127.0.0.2", "hall"));
            }
        }

        [Fact]
        public void PanelLogsComeBackNewestFirstAndAtMostOneHundred()
        {
            TestDatabase.Fresh();
            DateTime start = new DateTime(2026, 1, 1);
            AddLogs(1, 120, start);
            // A single log for another panel at the same start time; the filter by panel id must
            // leave it out.
            AddLogs(2, 1, start);

            List<DeliverLogData> logs = DeliverLogger.GetInstance().GetPanelLogList(1);

            // Of 120 logs only the newest 100 come back, newest first: index 0 is plus 119 and
            // index 99 is 119 minus 99, plus 20, so plus 0 to plus 19 are dropped.
            Assert.Equal(100, logs.Count);
            Assert.Equal(start.AddMinutes(119), logs[0].Date);
            Assert.Equal(start.AddMinutes(20), logs[99].Date);
            Assert.All(logs, log => Assert.Equal(1, log.DeliverPanelId));
        }

        [Fact]
        public void DeleteOldLogKeepsTheNewestFiveThousand()
        {
            TestDatabase.Fresh();
            // The logger is built before the raw INSERT, which needs DELIVER_LOG_TABLE to exist;
            // nothing else in this test creates it.
            DeliverLogger.GetInstance();
            DateTime start = new DateTime(2026, 1, 1);
            // The 5003 rows are dated one minute apart as yyyy-MM-dd HH:mm:ss text, which sorts in
            // date order, and go in as one statement instead of 5003 AddLog calls.
            var values = Enumerable.Range(0, 5003).Select(i => string.Format("('{0:yyyy-MM-dd HH:mm:ss}', 1, 'OK', 0, 7)", start.AddMinutes(i)));
            TestDatabase.Execute("INSERT INTO DELIVER_LOG_TABLE (DATE, SUCCESS, RESULT, RESERVE_ID, DELIVER_PANEL_ID) VALUES " + string.Join(",", values));

            DeliverLogger.GetInstance().DeleteOldLog();

            Assert.Equal(5000L, TestDatabase.Scalar("SELECT COUNT(*) FROM DELIVER_LOG_TABLE"));
            // 5003 minus 5000 leaves three rows trimmed, plus 0 to plus 2, so no row earlier than
            // plus 3 may remain.
            Assert.Equal(0L, TestDatabase.Scalar(string.Format("SELECT COUNT(*) FROM DELIVER_LOG_TABLE WHERE DATE < '{0:yyyy-MM-dd HH:mm:ss}'", start.AddMinutes(3))));
        }
    }
}
