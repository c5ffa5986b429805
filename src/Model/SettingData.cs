using System.Data.Linq.Mapping;

namespace FTPContentDistributor.Model
{
    /// <summary>
    /// The one row of the settings table. The defaults are those of a first start, and match the
    /// defaults DatabaseUtility gives the columns it adds to an older database.
    /// </summary>
    [Table(Name = "SETTING_TABLE")]
    public class SettingData
    {
        [Column(Name = "ID", IsPrimaryKey = true, DbType = "INT")]
        public int? Id { get; set; }

        /// <summary>
        /// "Don't show again" of the notice at start.
        /// </summary>
        [Column(Name = "STARTUP_NOTICE_WINDOW_NOT_DISPLAY", DbType = "INT")]
        public bool StartupNoticeWindowNotDisplay { get; set; }

        /// <summary>
        /// The time of the notice file last shown.
        /// </summary>
        [Column(Name = "STARTUP_NOTICE_WINDOW_INFO", DbType = "NVARCHAR")]
        public string StartupNoticeWindowInfo { get; set; }

        /// <summary>
        /// Reserve mode at start.
        /// </summary>
        [Column(Name = "STARTUP_RESERVE_WINDOW", DbType = "INT")]
        public bool StartupReserveWindow { get; set; }

        [Column(Name = "POWER_CONTROL_ENABLE", DbType = "INT")]
        public bool PowerControlEnable { get; set; }

        /// <summary>
        /// PowerControlData.Types: 0 shutdown, 1 restart.
        /// </summary>
        [Column(Name = "POWER_CONTROL_TYPE", DbType = "INT")]
        public int PowerControlType { get; set; }

        [Column(Name = "POWER_CONTROL_DATE_HOUR", DbType = "INT")]
        public int PowerControlDateHour { get; set; }

        [Column(Name = "POWER_CONTROL_DATE_MIUNUTES", DbType = "INT")]
        public int PowerControlDateMinutes { get; set; }

        [Column(Name = "STARTUP_WHEN_LOG_ON", DbType = "INT")]
        public bool StartupWhenLogOn { get; set; }

        [Column(Name = "WINDOW_WIDTH", DbType = "INT")]
        public int WindowWidth { get; set; } = 1130;

        [Column(Name = "WINDOW_HEIGHT", DbType = "INT")]
        public int WindowHeight { get; set; } = 845;

        [Column(Name = "ADJUST_PANEL_DATE", DbType = "INT")]
        public bool AdjustPanelDate { get; set; }

        /// <summary>
        /// Power supply at start: 1 on.
        /// </summary>
        [Column(Name = "MESSAGE_SETTING_POWER_ON", DbType = "INT")]
        public int StartUpPowerSupply { get; set; }

        /// <summary>
        /// 0 not chosen yet, 1 Colorado2, 2 Topaz.
        /// </summary>
        [Column(Name = "CURRENT_TARGET_MODEL", DbType = "INT")]
        public int CurrentTargetModel { get; set; }

        /// <summary>
        /// The main window's WindowState as text.
        /// </summary>
        [Column(Name = "WINDOW_RESIZE", DbType = "NVARCHAR")]
        public string WindowResize { get; set; } = "Normal";

        internal void copy(SettingData data)
        {
            StartupNoticeWindowNotDisplay = data.StartupNoticeWindowNotDisplay;
            StartupNoticeWindowInfo = data.StartupNoticeWindowInfo;
            StartupReserveWindow = data.StartupReserveWindow;
            PowerControlEnable = data.PowerControlEnable;
            PowerControlType = data.PowerControlType;
            PowerControlDateHour = data.PowerControlDateHour;
            PowerControlDateMinutes = data.PowerControlDateMinutes;
            StartupWhenLogOn = data.StartupWhenLogOn;
            WindowWidth = data.WindowWidth;
            WindowHeight = data.WindowHeight;
            AdjustPanelDate = data.AdjustPanelDate;
            StartUpPowerSupply = data.StartUpPowerSupply;
            CurrentTargetModel = data.CurrentTargetModel;
            WindowResize = data.WindowResize;
        }
    }
}
