/*
 * Holds one reserve both as a LINQ to SQL row of RESERVE_TABLE and as a bindable object for the
 * UI. Stored columns are the name, No, contents list id, version type, start time, seven weekday
 * flags and the panel id list, which is persisted as an XML string through PanelIdsData and kept
 * live in an ObservableCollection. Setters raise PropertyChanged for the derived display strings
 * they affect, such as each weekday's time text, the hour and minute texts, the contents list name
 * and the panel count, so bound views refresh without extra calls. Clone and copy both set
 * VersionType from the current application mode rather than from the source.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using FTPContentDistributor.Control;
using FTPContentDistributor.Log;
using FTPContentDistributor.Properties;
using FTPContentDistributor.Util;

namespace FTPContentDistributor.Model
{
    /// <summary>
    /// 予約データ
    /// </summary>
    [Table(Name = "RESERVE_TABLE")]
    public class ReserveData : ICloneable, INotifyPropertyChanged
    {
        #region メンバー
        /// <summary>
        /// Not mapped to a column and never assigned here, so a new instance starts at AUTOPLAY
        /// (0), the enum's zero value; Clone and copy leave it at that default on the target.
        /// </summary>
        public PlayFolder nPlayFolder;

        /// <summary>
        /// Backing field for Name; a null or empty value makes the Name getter fall back to the
        /// name looked up by No.
        /// </summary>
        private string name;

        private int? contentsListId;

        private DateTime startDate;

        /// <summary>
        /// The seven weekday flags are mapped to INT columns SUN to SAT; each setter refreshes only
        /// the matching *Time string, while StartDate refreshes all seven.
        /// </summary>
        private bool sunDay;

        private bool monDay;

        private bool tuesDay;

        private bool wednesDay;

        private bool thursDay;

        private bool friDay;

        private bool saturDay;

        /// <summary>
        /// The live panel id list, read and replaced by PanelIds, PanelIdsData and copy; a
        /// CollectionChanged handler on it is what makes PanelCount refresh.
        /// </summary>
        private ObservableCollection<int> _panelIds;

        /// <summary>
        /// Not a column, and neither Clone nor copy carries it to the new or target reserve.
        /// </summary>
        public bool IsReDeliver;
        #endregion

        #region プロパティ
        /// <summary>
        /// 選択状態
        /// </summary>
        public bool IsChecked
        {
            get
            {
                // Like IsEnabled, this is view state only: it has no Column attribute, and Clone
                // and copy do not carry it.
                return isChecked;
            }

            set
            {
                isChecked = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// 選択可能状態
        /// </summary>
        public int IsEnabled
        {
            get
            {
                return isEnabled;
            }

            set
            {
                isEnabled = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// ID
        /// </summary>
        [Column(Name = "ID", IsPrimaryKey = true, DbType = "INT")]
        public int? Id { get; set; }

        /// <summary>
        /// 予約名
        /// </summary>
        [Column(Name = "NAME", DbType = "NVARCHAR")]
        public string Name
        {
            get
            {
                // Falls back to the name ReserveListManager holds for this No, but only when No is
                // non-zero. A reserve with No 0 and no stored name therefore returns the null or
                // empty field as it is.
                if (string.IsNullOrEmpty(this.name) && this.No != 0)
                {
                    return ReserveListManager.ReserveNameDictionay[this.No];
                }

                return this.name;
            }

            set
            {
                // Stores exactly what is given, so assigning null or empty brings back the lookup
                // by No on the next read.
                this.name = value;
                this.NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// コンテンツリストID
        /// </summary>
        [Column(Name = "CONTENTS_LIST_ID", DbType = "INT")]
        public int? ContentsListId
        {
            get
            {
                return this.contentsListId;
            }

            set
            {
                this.contentsListId = value;
                // Raises the notice for ContentsListName, not for ContentsListId, because that is
                // the text a view shows for the selected list.
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.ContentsListName));
            }
        }

        /// <summary>
        /// No
        /// </summary>
        [Column(Name = "NO", DbType = "INT")]
        public int No { get; set; }

        /// <summary>
        /// バージョン
        /// </summary>
        [Column(Name = "VERSIONTYPE", DbType = "INT")]
        public int VersionType { get; set; }

        /// <summary>
        /// パネルIDデータ
        /// </summary>
        [Column(Name = "PANEL_IDS", DbType = "NVARCHAR")]
        public string PanelIdsData
        {
            get
            {
                try
                {
                    // XmlSerializer writes the whole collection as one XML document, and that
                    // string is what the NVARCHAR column stores. An empty list is stored as an
                    // empty string instead of an empty XML element.
                    if (this._panelIds.Count != 0)
                    {
                        var serializer = new XmlSerializer(typeof(ObservableCollection<int>));
                        using (var ms = new MemoryStream())
                        {
                            serializer.Serialize(ms, this._panelIds);
                            // The result is cached in _panelIdsData, so when serialization throws,
                            // the catch below still returns the last good string.
                            this._panelIdsData = Encoding.UTF8.GetString(ms.ToArray());
                        }
                    }
                    else
                    {
                        this._panelIdsData = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and not rethrown, so reading the column never throws out
                    // of this getter.
                    DeveloperLogger.ErrorException(string.Empty, ex);
                }
                return this._panelIdsData;
            }

            set
            {
                try
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        // Skips work when the incoming XML equals the XML of the live list, so
                        // reloading the same row does not clear and refill the list. That would
                        // raise a PanelCount notice for every id.
                        if (!this.PanelIdsData.Equals(value))
                        {
                            this._panelIdsData = value;
                            var serializer = new XmlSerializer(typeof(ObservableCollection<int>));
                            using (var ms = new MemoryStream())
                            {
                                var bytes = Encoding.UTF8.GetBytes(this._panelIdsData);
                                ms.Write(bytes, 0, bytes.Length);
                                // Write leaves the stream position at its end, so it must be
                                // rewound before Deserialize can read the bytes just written.
                                ms.Seek(0, SeekOrigin.Begin);
                                var ids = (ObservableCollection<int>)serializer.Deserialize(ms);

                                // When no list exists yet, the parsed list is used as it is.
                                // Otherwise the current instance is cleared and refilled, so its
                                // CollectionChanged handler and any view bound to it stay
                                // attached. That refill raises one PanelCount notice per change.
                                if (this._panelIds == null)
                                {
                                    this._panelIds = ids;
                                }
                                else
                                {
                                    this._panelIds.Clear();
                                    foreach (var item in ids)
                                    {
                                        this._panelIds.Add(item);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A null or empty column means no panels: an existing list is emptied in
                        // place, or a new list is created with the PanelCount handler attached.
                        if (this._panelIds == null)
                        {
                            this._panelIds = new ObservableCollection<int>();
                            this._panelIds.CollectionChanged += this.PanelIds_CollectionChanged;
                        }
                        else
                        {
                            this._panelIds.Clear();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Bad XML is logged and swallowed; Deserialize fails before Clear, so the list
                    // keeps the ids it had before the failing parse.
                    DeveloperLogger.ErrorException(string.Empty, ex);
                }
            }
        }

        /// <summary>
        /// パネルID一覧
        /// </summary>
        public ObservableCollection<int> PanelIds
        {
            get
            {
                return this._panelIds;
            }

            set
            {
                // Plain assignment: it raises no notice and attaches no CollectionChanged handler,
                // which ResetCollectionChanged and the full constructor add themselves.
                this._panelIds = value;
            }
        }

        /// <summary>
        /// 開始日時
        /// </summary>
        [Column(Name = "START_DATE", DbType = "DATETIME")]
        public DateTime StartDate
        {
            get
            {
                return this.startDate;
            }

            set
            {
                // Every weekday time string and the hour and minute texts are derived from this
                // one value, so all nine are refreshed whenever it changes.
                this.startDate = value;
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.SundayTime));
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.MondayTime));
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.TuesdayTime));
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.WednesdayTime));
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.ThursdayTime));
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.FridayTime));
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.SaturdayTime));
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.StartDateHour));
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.StartDateMinute));
            }
        }

        /// <summary>
        /// 日曜日
        /// </summary>
        [Column(Name = "SUN", DbType = "INT")]
        public bool Sunday
        {
            get
            {
                return this.sunDay;
            }

            set
            {
                this.sunDay = value;
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.SundayTime));
            }
        }

        /// <summary>
        /// 月曜日
        /// </summary>
        [Column(Name = "MON", DbType = "INT")]
        public bool Monday
        {
            get
            {
                return this.monDay;
            }

            set
            {
                this.monDay = value;
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.MondayTime));
            }
        }

        /// <summary>
        /// 火曜日
        /// </summary>
        [Column(Name = "TUES", DbType = "INT")]
        public bool Tuesday
        {
            get
            {
                return this.tuesDay;
            }

            set
            {
                this.tuesDay = value;
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.TuesdayTime));
            }
        }

        /// <summary>
        /// 水曜日
        /// </summary>
        [Column(Name = "WED", DbType = "INT")]
        public bool Wednesday
        {
            get
            {
                return this.wednesDay;
            }

            set
            {
                this.wednesDay = value;
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.WednesdayTime));
            }
        }

        /// <summary>
        /// 木曜日
        /// </summary>
        [Column(Name = "THUR", DbType = "INT")]
        public bool Thursday
        {
            get
            {
                return this.thursDay;
            }

            set
            {
                this.thursDay = value;
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.ThursdayTime));
            }
        }

        /// <summary>
        /// 金曜日
        /// </summary>
        [Column(Name = "FRI", DbType = "INT")]
        public bool Friday
        {
            get
            {
                return this.friDay;
            }

            set
            {
                this.friDay = value;
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.FridayTime));
            }
        }

        /// <summary>
        /// 土曜日
        /// </summary>
        [Column(Name = "SAT", DbType = "INT")]
        public bool Saturday
        {
            get
            {
                return this.saturDay;
            }

            set
            {
                this.saturDay = value;
                this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.SaturdayTime));
            }
        }

        /// <summary>
        /// 曜日指定時間
        /// </summary>
        public string SundayTime
        {
            get
            {
                if (this.Sunday)
                {
                    // "H:mm" gives the hour without a leading zero and the minute with two digits,
                    // so a start at 09:05 shows as "9:05". An unchecked day shows an empty string.
                    return this.StartDate.ToString("H:mm");
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 曜日指定時間
        /// </summary>
        public string MondayTime
        {
            get
            {
                if (this.Monday)
                {
                    return this.StartDate.ToString("H:mm");
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 曜日指定時間
        /// </summary>
        public string TuesdayTime
        {
            get
            {
                if (this.Tuesday)
                {
                    return this.StartDate.ToString("H:mm");
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 曜日指定時間
        /// </summary>
        public string WednesdayTime
        {
            get
            {
                if (this.Wednesday)
                {
                    return this.StartDate.ToString("H:mm");
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 曜日指定時間
        /// </summary>
        public string ThursdayTime
        {
            get
            {
                if (this.Thursday)
                {
                    return this.StartDate.ToString("H:mm");
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 曜日指定時間
        /// </summary>
        public string FridayTime
        {
            get
            {
                if (this.Friday)
                {
                    return this.StartDate.ToString("H:mm");
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 曜日指定時間
        /// </summary>
        public string SaturdayTime
        {
            get
            {
                if (this.Saturday)
                {
                    return this.StartDate.ToString("H:mm");
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// コンテンツリスト名
        /// </summary>
        public string ContentsListName
        {
            get
            {
                // Looked up on every read and not cached, so it reflects the contents list's
                // current name. A null id or an unknown list shows as empty text.
                var contentsList = ContentsListManager.GetInstance().GetContentsList(this.ContentsListId);
                if (contentsList == null)
                {
                    return string.Empty;
                }

                return contentsList.Name;
            }
        }

        /// <summary>
        /// パネル数表示
        /// </summary>
        public string PanelCount
        {
            get
            {
                int panelCount = 0;
                // A null list counts as zero panels, so this getter never throws when PanelIds has
                // not been set.
                if (this.PanelIds != null)
                {
                    panelCount = this.PanelIds.Count;
                }

                if (panelCount == 0)
                {
                    // With zero panels the whole text is the RESERVE_NO_PANEL resource. Otherwise
                    // it is the count followed by the PANEL_COUNT resource, so 3 panels become "3"
                    // plus that suffix.
                    return Resources.RESERVE_NO_PANEL;
                }

                return panelCount.ToString() + Resources.PANEL_COUNT;
            }
        }

        /// <summary>
        /// 開始時間（時）
        /// </summary>
        public string StartDateHour
        {
            get
            {
                var date = this.StartDate;
                // Zero-padded to two digits, so hour 9 reads "09"; StartDateMinute does the same
                // for minutes.
                return date.Hour.ToString("00");
            }
            set
            {
                var date = this.StartDate;
                // A blank value is ignored and leaves StartDate as it is. Text that is not a
                // number makes int.Parse throw, and an hour outside 0 to 23 makes the DateTime
                // constructor throw.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    var hour = int.Parse(value);
                    // Rebuilds StartDate with the new hour, keeping the date, minute and second;
                    // milliseconds become zero. For 09:30, "14" gives 14:30. Going through the
                    // StartDate setter raises all the time-text notices.
                    StartDate = new DateTime(date.Year, date.Month, date.Day, hour, date.Minute, date.Second);
                }
            }
        }

        /// <summary>
        /// 開始時間（分）
        /// </summary>
        public string StartDateMinute
        {
            get
            {
                var date = this.StartDate;
                return date.Minute.ToString("00");
            }
            set
            {
                var date = this.StartDate;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // The same as StartDateHour but for minutes: blanks are ignored, non-numeric
                    // text or a value outside 0 to 59 throws, and 09:30 with "5" gives 09:05.
                    var minute = int.Parse(value);
                    StartDate = new DateTime(date.Year, date.Month, date.Day, date.Hour, minute, date.Second);
                }
            }
        }
        #endregion

        #region 各予約ごとのプレイフォルダ
        /// <summary>
        /// プレイリスト
        /// </summary>
        public enum PlayFolder
        {
            /// <summary>
            /// 手動再生用
            /// </summary>
            AUTOPLAY = 0,

            /// <summary>
            /// 予約1
            /// </summary>
            SCHEDULE1,

            /// <summary>
            /// 予約2
            /// </summary>
            SCHEDULE2,

            /// <summary>
            /// 予約3
            /// </summary>
            SCHEDULE3,

            /// <summary>
            /// 予約4
            /// </summary>
            SCHEDULE4,

            /// <summary>
            /// 予約5
            /// </summary>
            SCHEDULE5,

            /// <summary>
            /// 予約6
            /// </summary>
            SCHEDULE6,

            /// <summary>
            /// 予約7
            /// </summary>
            SCHEDULE7
        }

        #endregion

        /// <summary>
        /// The values of IsEnabled, as ReserveListManager sets them.
        /// </summary>
        public enum IsCheckType
        {
            /// <summary>
            /// A stored reserve of the current mode: it can be checked and fires in reserve mode.
            /// </summary>
            Enable = 1,

            /// <summary>
            /// A stored reserve of the other mode.
            /// </summary>
            DeliverComplete = 2,

            /// <summary>
            /// An empty slot, with no Id.
            /// </summary>
            ReserveComplete = 3
        }

        /// <summary>
        /// プロパティ変更通知ハンドラ
        /// </summary>
        private PropertyChangedEventHandler propertyChangedHandler;

        /// <summary>
        /// 選択状態フィールド
        /// </summary>
        private bool isChecked;

        /// <summary>
        /// 選択可能状態フィールド
        /// </summary>
        private int isEnabled;

        /// <summary>
        /// パネルデータ
        /// </summary>
        private string _panelIdsData = string.Empty;

        #region コンストラクタ
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public ReserveData()
        {
            // Gives every new instance an empty list with the PanelCount handler attached, so the
            // PanelIdsData setter and copy can use the list from the start.
            this.ResetCollectionChanged();
        }

        /// <summary>
        /// パネルリスト
        /// </summary>
        public void ResetCollectionChanged()
        {
            // Replaces whatever list was held before with a new empty one and attaches the handler
            // to it. The PanelIds setter raises no notice, so views bound to the old instance are
            // not told.
            this.PanelIds = new ObservableCollection<int>();
            this.PanelIds.CollectionChanged += this.PanelIds_CollectionChanged;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">名前</param>
        /// <param name="no">No</param>
        /// <param name="contentsListId">コンテンツリストID</param>
        /// <param name="panelIds">パネルIDリスト</param>
        /// <param name="startDate">開始時間</param>
        /// <param name="sun">日曜日フラグ</param>
        /// <param name="mon">月曜日フラグ</param>
        /// <param name="tues">火曜日フラグ</param>
        /// <param name="wed">水曜日フラグ</param>
        /// <param name="thur">木曜日フラグ</param>
        /// <param name="fri">金曜日フラグ</param>
        /// <param name="sat">土曜日フラグ</param>
        public ReserveData(string name, int no, int? contentsListId, ObservableCollection<int> panelIds, DateTime startDate, bool sun, bool mon, bool tues, bool wed, bool thur, bool fri, bool sat)
        {
            // Goes through the property setters, but no handler can be subscribed during
            // construction, so the notices they raise go nowhere.
            this.Name = name;
            this.No = no;
            this.ContentsListId = contentsListId;
            // VersionType follows the application's current mode, not the source data. A reserve
            // built or copied in Colorado2 mode always gets SDF, otherwise SDFv2.
            if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
            {
                this.VersionType = (int)DeliverPanelVersionType.SDF;
            }
            else
            {
                this.VersionType = (int)DeliverPanelVersionType.SDFv2;
            }
            // Copies the ids into a new collection, so the caller's list is not shared.
            // ObservableCollection throws ArgumentNullException if panelIds is null.
            this.PanelIds = new ObservableCollection<int>(panelIds);
            this.PanelIds.CollectionChanged += this.PanelIds_CollectionChanged;
            this.Sunday = sun;
            this.Monday = mon;
            this.Tuesday = tues;
            this.Wednesday = wed;
            this.Thursday = thur;
            this.Friday = fri;
            this.Saturday = sat;
            // Set after the weekday flags, so the time strings it refreshes are built from the
            // final flags.
            this.StartDate = startDate;
        }

        /// <summary>
        /// パネルIDの一覧のプロパティの変更通知
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント</param>
        private void PanelIds_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every Add, Remove or Clear on the list makes views re-read PanelCount.
            this.NotifyPropertyChanged(propertyName: ClassUtility.GetPropertyName(() => this.PanelCount));
        }

        /// <summary>
        /// ディープコピー
        /// </summary>
        /// <returns>コピーしたReserveDataクラス</returns>
        public object Clone()
        {
            // Builds the copy through the full constructor, which puts the ids into a new
            // collection, so the copy's panel list is separate from this one. Id, IsChecked,
            // IsEnabled, IsReDeliver and nPlayFolder are not passed, so the copy keeps their
            // defaults, and VersionType is taken from the current mode.
            return new ReserveData(
                this.Name,
                this.No,
                this.ContentsListId,
                this.PanelIds,
                this.StartDate,
                this.Sunday,
                this.Monday,
                this.Tuesday,
                this.Wednesday,
                this.Thursday,
                this.Friday,
                this.Saturday);
        }
        #endregion

        /// <summary>
        /// プロパティ変更通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free subscribe: combine with the handler just read, and store the result
                // only if the field still holds that handler; if another thread changed it in
                // between, start again from its new value.
                PropertyChangedEventHandler current = this.propertyChangedHandler;
                PropertyChangedEventHandler expected;
                do
                {
                    expected = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(expected, value);
                    current = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, combined, expected);
                }
                while (current != expected);
            }
            remove
            {
                // Lock-free unsubscribe, the same retry loop as add but with Delegate.Remove;
                // removing a handler that was never added leaves the list unchanged.
                PropertyChangedEventHandler current = this.propertyChangedHandler;
                PropertyChangedEventHandler expected;
                do
                {
                    expected = current;
                    PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, remaining, expected);
                }
                while (current != expected);
            }
        }

        /// <summary>
        /// プロパティ変更通知
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="propertyName">プロパティ名</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "プロパティ")]
        internal void NotifyPropertyChanged(object sender = null, [CallerMemberName]string propertyName = "")
        {
            // With no subscribers nothing is raised. CallerMemberName fills in the calling
            // property's name when none is given, and a null sender is replaced by this object.
            if (this.propertyChangedHandler != null)
            {
                sender = (sender == null) ? this : sender;
                this.propertyChangedHandler(sender, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// コピー
        /// </summary>
        /// <param name="data">コピー元の予約データ</param>
        internal void copy(ReserveData data)
        {
            // Overwrites this reserve in place, keeping its identity and its PanelIds instance.
            // Name is read through its getter, so a name that came from the No lookup is copied as
            // an explicit name.
            this.Name = data.Name;
            this.No = data.No;
            // As in the full constructor, VersionType comes from the current application mode, not
            // from data.VersionType.
            if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
            {
                this.VersionType = (int)DeliverPanelVersionType.SDF;
            }
            else
            {
                this.VersionType = (int)DeliverPanelVersionType.SDFv2;
            }
            this.ContentsListId = data.ContentsListId;
            this.Sunday = data.Sunday;
            this.Monday = data.Monday;
            this.Tuesday = data.Tuesday;
            this.Wednesday = data.wednesDay;
            this.Thursday = data.Thursday;
            this.Friday = data.Friday;
            this.Saturday = data.Saturday;
            this.StartDate = data.StartDate;
            // Cleared and refilled rather than replaced, so the CollectionChanged handler and
            // bound views stay attached. Each Add raises a PanelCount notice. Id, IsChecked,
            // IsEnabled, IsReDeliver and nPlayFolder are left as they were on this instance.
            this.PanelIds.Clear();
            foreach (var id in data.PanelIds)
            {
                this.PanelIds.Add(id);
            }
        }
    }
}
