/*
 * Shows a reservation's delivery panels in a grid so the user can tick which ones to deliver to
 * and, in Topaz mode, pick a play folder. Each tick flows from PanelInfo.IsChecked through
 * PanelCheckChanged into Panel_CheckChanged, which edits the reservation's PanelIds and refreshes
 * the select-all box and OK button. When a result list is passed in, the dialog switches to a
 * read-only result view that offers redelivery. The static LogDatas keeps results across dialog
 * instances: each result view adds its results to the front, and opening in setting mode clears
 * it. OK writes the chosen folder into static fields for the caller to read.
 */
using FTPContentDistributor.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FTPContentDistributor.View
{
    /// <summary>
    /// DeliverSettingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class DeliverSettingDialog : Window
    {
        /// <summary>
        /// One grid row. Its check state drives the reservation's panel list through
        /// PanelCheckChanged.
        /// </summary>
        public class PanelInfo : INotifyPropertyChanged
        {
            private bool isChecked;
            private bool isEnabled;

            internal event PanelCheckChangedDelegate PanelCheckChanged;

            public bool IsChecked
            {
                get
                {
                    return this.isChecked;
                }
                set
                {
                    // Fires on every assignment, even when the value is unchanged, and raises
                    // PanelCheckChanged before PropertyChanged.
                    this.isChecked = value;
                    if (PanelCheckChanged != null)
                        PanelCheckChanged(this, this.Id, this.isChecked, this.IsEnabled);
                    NotifyPropertyChanged();
                }
            }

            public bool IsEnabled
            {
                get
                {
                    return this.isEnabled;
                }
                set
                {
                    this.isEnabled = value;
                    NotifyPropertyChanged();
                }
            }

            public int Id { get; set; }

            public string Name { get; set; }

            public string Result { get; set; }

            public System.Windows.Media.Brush ForegroundColor
            {
              get
                {
                    // ResultsList was inserted at the front of LogDatas, so the entries after its
                    // count are from earlier runs. For example, with 3 earlier entries and 2
                    // current results, LogDatas holds 5 and GetRange(2, 3) yields the 3 older
                    // ones. A panel that succeeded in an earlier run is drawn dark gray. A new
                    // brush is built on each read.
                    if (null != ResultsList && LogDatas.Count > ResultsList.Count)
                    {
                        List<Model.DeliverLogData> earlierSuccesses = LogDatas.GetRange(ResultsList.Count, LogDatas.Count - ResultsList.Count).FindAll(x => (x.DeliverPanelId == this.Id && x.Success));
                        if (null != earlierSuccesses && earlierSuccesses.Count > 0)
                            return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.DarkGray);
                    }
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }
            }

            public PanelInfo(int id, string name, bool isChecked, string result, bool isEnabled)
            {
                // No handler is attached yet when the constructor runs, so this assignment raises
                // no PanelCheckChanged and leaves the reservation's PanelIds untouched.
                this.IsChecked = isChecked;
                this.Id = id;
                this.Name = name;
                this.Result = result;
                this.IsEnabled = isEnabled;
            }

            public event PropertyChangedEventHandler PropertyChanged;
            internal void NotifyPropertyChanged(object sender = null, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
            {
                if (this.PropertyChanged != null)
                {
                    // CallerMemberName fills propertyName with the calling property's name; sender
                    // falls back to this item.
                    sender = sender == null ? this : sender;
                    this.PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
                }
            }

        }

        /// <summary>
        /// Signature of PanelInfo.PanelCheckChanged, handled by Panel_CheckChanged.
        /// </summary>
        internal delegate void PanelCheckChangedDelegate(object sender, int id, bool isChecked, bool isEnabled);

        /// <summary>
        /// Set when a result list is given; StackPanel_Loaded uses it to disable input.
        /// </summary>
        private bool isDeliverResultMode = false;
        /// <summary>
        /// Item source of DataGrid_Panel, filled once in the constructor.
        /// </summary>
        public ObservableCollection<PanelInfo> PanelList = new ObservableCollection<PanelInfo>();
        /// <summary>
        /// Written by Button_OK_Click: "AutoPlay"/"Schedule1".."Schedule7" in Topaz mode,
        /// "autoplay" otherwise.
        /// </summary>
        public static string FileNameUri = string.Empty;
        /// <summary>
        /// 9 stands for AutoPlay and 1 to 7 for the schedules, set together with FileNameUri.
        /// </summary>
        public static int PlayTypeIndex = 9;
        public Model.ReserveData.PlayFolder nPlayFolder;
        /// <summary>
        /// Results of the run this dialog was last opened with. It is static, so ForegroundColor on
        /// any row reads the latest value.
        /// </summary>
        private static List<Model.DeliverLogData> ResultsList = new List<Model.DeliverLogData>();
        /// <summary>
        /// Accumulated delivery log, newest first. It is shared by all instances and cleared when
        /// the dialog opens in setting mode.
        /// </summary>
        private static List<Model.DeliverLogData> LogDatas = new List<Model.DeliverLogData>();
        /// <summary>
        /// Order must match the SelectedIndex cases 0 to 7 in Button_OK_Click.
        /// </summary>
        private ObservableCollection<string> saveFileUrlNmae = new ObservableCollection<string>
        {
            Properties.Resources.MESSAGE_SETTING_AUTOPLAY,
            Properties.Resources.MESSAGE_SETTING_SCHEDULE1,
            Properties.Resources.MESSAGE_SETTING_SCHEDULE2,
            Properties.Resources.MESSAGE_SETTING_SCHEDULE3,
            Properties.Resources.MESSAGE_SETTING_SCHEDULE4,
            Properties.Resources.MESSAGE_SETTING_SCHEDULE5,
            Properties.Resources.MESSAGE_SETTING_SCHEDULE6,
            Properties.Resources.MESSAGE_SETTING_SCHEDULE7,
        };
        /// <summary>
        /// A non-null result opens the dialog in result mode; null opens it for editing the
        /// reservation's panels.
        /// </summary>
        public DeliverSettingDialog(Model.ReserveData reserveData, List<Model.DeliverLogData> result = null   )
        {
            InitializeComponent();
            this.FilePlayType.ItemsSource = saveFileUrlNmae;
            this.FilePlayType.SelectedIndex = 0;
            this.DataContext = reserveData;
            ResultsList = result;

            Model.ContentsList contentsList = Control.ContentsListManager.GetInstance().GetContentsList(reserveData.ContentsListId);
            if (null != contentsList)
            {
                // The icon follows the contents list kind, with an error icon for any other kind.
                if (contentsList.Kind == Model.ContentsList.KIND_WMV)
                    Image_ContentsListKind.Source = Util.ImageUtility.ConvertBitmapToBitmapSource(Properties.Resources.wmv_n);
                else if (contentsList.Kind == Model.ContentsList.KIND_JPG)
                    Image_ContentsListKind.Source = Util.ImageUtility.ConvertBitmapToBitmapSource(Properties.Resources.jpg_n);
                else
                    Image_ContentsListKind.Source = Util.ImageUtility.ConvertBitmapToBitmapSource(Properties.Resources.error);

                TextBlock_ContentsListName.Text = string.Format("{0}", contentsList.Name);
            }

            foreach (Model.DeliverPanelData panel in Control.DeliverPanelManager.GetInstance().GetAllList(false))
            {
                bool isChecked = reserveData.PanelIds.Contains(panel.Id.Value);
                string resultStr = string.Empty;
                bool isEnabled = false;
                // A panel can only be selected when its VersionType matches the current mode: 2 in
                // Topaz mode, 1 otherwise.
                if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
                {
                    if (panel.VersionType == (int)Model.DeliverPanelVersionType.SDFv2)
                        isEnabled = true;
                    else
                        isEnabled = false;
                }
                else
                {
                    if (panel.VersionType == (int)Model.DeliverPanelVersionType.SDF)
                        isEnabled = true;
                    else
                        isEnabled = false;
                }
                
                // In result mode a panel that succeeded, now or in an earlier run, is shown
                // unchecked and locks the play type. The unchecking only changes the row; PanelIds
                // still holds the panel.
                if (null != result)
                {
                    resultStr = string.Empty;
                    var panelResult = result.Find(x => x.DeliverPanelId == panel.Id);
                    if (null != panelResult)
                    {
                        resultStr = panelResult.Result;
                        if (panelResult.Success)
                        {
                            isChecked = false;
                            FilePlayType.IsEnabled = false;
                        }
                    }
                    else
                    {
                        // LogDatas has not yet received the current results at this point, so only
                        // earlier runs are searched.
                        var earlierSuccesses = LogDatas.FindAll(x => x.DeliverPanelId == panel.Id && x.Success);
                        if (null != earlierSuccesses && earlierSuccesses.Count > 0)
                        {
                            // LogDatas is newest first, so the first match is the latest success.
                            resultStr = earlierSuccesses[0].Result;
                            isChecked = false;
                            FilePlayType.IsEnabled = false;
                        }
                    }

                }

                // In result mode, panels that have no result and are not checked are left out of
                // the grid.
                if (null != result && string.IsNullOrEmpty(resultStr) && !isChecked )
                    continue;
                
                PanelInfo panelInfo = new PanelInfo(panel.Id.Value, panel.Name, isChecked, resultStr, isEnabled);
                // Subscribing after construction keeps the initial check state from feeding back
                // into PanelIds.
                panelInfo.PanelCheckChanged += Panel_CheckChanged;
                PanelList.Add(panelInfo);
            }
            // Inserted after the loop, so the earlier-run lookup above never sees the current
            // results.
            if (null != result)
                LogDatas.InsertRange(0,result);
            this.DataGrid_Panel.ItemsSource = PanelList;
            Button_OK.IsEnabled = reserveData.PanelIds.Count > 0;
          // Runs before result mode disables CheckBox_AllPanelSelect below, so that disable is the
          // one left in place.
          UpdateAllPanelCheckBox();

            if (null != result)
            {
                isDeliverResultMode = true;
                Button_ReDeliver.Visibility = System.Windows.Visibility.Visible;
                Button_Cancel.Visibility = System.Windows.Visibility.Collapsed;
                Label_Title.Content = Properties.Resources.DELIVER_RESULT_SETTING_TITLE;
                this.FilePlayType.IsEnabled = false;
                this.CheckBox_AllPanelSelect.IsEnabled = false;
                // Redelivery stays disabled when no entry failed, and also when the result list is
                // empty.
                if(null == result.Find(x=>!x.Success))
                    Button_ReDeliver.IsEnabled = false;

            }
            else
            {
                Button_Deliver_Log.IsEnabled = false;
                Button_ReDeliver.Visibility = System.Windows.Visibility.Collapsed;
                Button_Cancel.Visibility = System.Windows.Visibility.Visible;
                // Opening for a new setting starts a fresh log history.
                LogDatas.Clear();
            }

            // The play folder selector is shown only in Topaz mode.
            if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
            {
                this.FilePlayName.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.FilePlayName.Visibility = System.Windows.Visibility.Collapsed;
            }

        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
             if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
                {
                    // An index outside 0 to 7, such as -1, matches no case and leaves the previous
                    // static values and nPlayFolder as they were.
                    switch (this.FilePlayType.SelectedIndex)
                    {
                        case 0:
                            FileNameUri = "AutoPlay";
                            PlayTypeIndex = 9;
                            nPlayFolder = Model.ReserveData.PlayFolder.AUTOPLAY;
                            break;
                        case 1:
                            FileNameUri = "Schedule1";
                            PlayTypeIndex = 1;
                            nPlayFolder = Model.ReserveData.PlayFolder.SCHEDULE1;
                            break;
                        case 2:
                            FileNameUri = "Schedule2";
                            PlayTypeIndex = 2;
                            nPlayFolder = Model.ReserveData.PlayFolder.SCHEDULE2;
                            break;
                        case 3:
                             FileNameUri = "Schedule3";
                            PlayTypeIndex = 3;
                            nPlayFolder= Model.ReserveData.PlayFolder.SCHEDULE3;
                            break;
                        case 4:
                            FileNameUri = "Schedule4";
                            PlayTypeIndex = 4;
                            nPlayFolder= Model.ReserveData.PlayFolder.SCHEDULE4;
                            break;
                        case 5:
                             FileNameUri = "Schedule5";
                            PlayTypeIndex = 5;
                            nPlayFolder= Model.ReserveData.PlayFolder.SCHEDULE5;
                            break;
                        case 6:
                             FileNameUri = "Schedule6";
                            PlayTypeIndex = 6;
                            nPlayFolder= Model.ReserveData.PlayFolder.SCHEDULE6;
                            break;
                        case 7:
                             FileNameUri = "Schedule7";
                            PlayTypeIndex = 7;
                            nPlayFolder= Model.ReserveData.PlayFolder.SCHEDULE7;
                            break;
                    }
                }
                else
            {
                // Outside Topaz mode the folder is always autoplay, in lowercase, whatever the
                // selector shows.
                FileNameUri = "autoplay";
                PlayTypeIndex = 9;
                nPlayFolder = Model.ReserveData.PlayFolder.AUTOPLAY;
            }
            this.DialogResult = true;
            this.Close();
        }

        private void Button_DeliverLog_Click(object sender, RoutedEventArgs e)
        {
            LogViewerWindow logViewerWindow = new LogViewerWindow();
            logViewerWindow.Owner = this;
            logViewerWindow.DisplayMode = LogViewerWindow.Mode.Deliver;
            // Shows the whole accumulated log, earlier runs included, modally over this dialog.
            logViewerWindow.ShowDialog(LogDatas);
        }

        private void Button_ReDeliver_Click(object sender, RoutedEventArgs e)
        {
            Model.ReserveData data = this.DataContext as Model.ReserveData;
            if (null != LogDatas)
            {
                // Drops every panel that succeeded in any logged run. The reservation object is
                // changed in place before DeliverNow sends it again.
                foreach (var logData in LogDatas)
                {
                    if (logData.Success)
                        data.PanelIds.Remove(logData.DeliverPanelId);
                }
            }
            data.IsReDeliver = true;
            Control.ReserveModeManager.GetInstance().DeliverNow(data);
            this.Close();
        }

        private void Panel_CheckChanged(object sender, int id, bool isChecked, bool isEnabled)
        {
            Model.ReserveData data = this.DataContext as Model.ReserveData;
            // Keeps PanelIds free of duplicates: a panel is added only if absent and removed only
            // if present.
            if (isChecked)
            {
                if (!data.PanelIds.Contains(id))
                    data.PanelIds.Add(id);
            }
            else
            {
                if (data.PanelIds.Contains(id))
                    data.PanelIds.Remove(id);
            }
            this.UpdateAllPanelCheckBox();
            // OK needs at least one selected panel.
            Button_OK.IsEnabled = data.PanelIds.Count > 0;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void StackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            StackPanel panel = sender as StackPanel;
            // Locks the StackPanel that raised Loaded while the dialog is in result mode.
            panel.IsEnabled = !this.isDeliverResultMode;
        }
        
        /// <summary>
        /// PanelListの状態に合わせて全Panel選択チェックボックスを更新する
        /// </summary>
        private void UpdateAllPanelCheckBox()
        {
            int panelSelectCount = 0;
            int cntDisablePanel = 0;
            foreach (PanelInfo panelInfo in this.PanelList)
            {
                // A disabled panel counts once, checked or not.
                if (panelInfo.IsChecked && panelInfo.IsEnabled)
                    panelSelectCount++;
                if (!panelInfo.IsEnabled)
                    cntDisablePanel++;
            }
        
            // A sum equal to the row count means every enabled row is checked. For example, with 4
            // rows, 1 disabled and 3 checked enabled, 1+3=4 gives a checked box.
            int cntSum = cntDisablePanel + panelSelectCount;
        
            //全Panel選択制約
            //選択不可Panelを除くすべてがIsCheckedの場合も、全選択状態
            if (0 < panelSelectCount)
            {
        
                // At least one enabled row must be checked, so a grid whose rows are all disabled
                // leaves the box unchecked.
                if (cntSum == this.PanelList.Count && 0 != this.PanelList.Count)
                {
                    // This raises Checked, which calls CheckAllPanel(true). Every enabled row is
                    // already checked, so nothing changes.
                    this.CheckBox_AllPanelSelect.IsChecked = true;
                }
                else
                {
                    //全Panel選択もIsCheckedによるチェック変更処理も実行させられないように
                    //イベント処理を止める
                    this.CheckBox_AllPanelSelect.Unchecked -= new RoutedEventHandler(CheckBox_AllPanelSelect_Unchecked);
                    this.CheckBox_AllPanelSelect.IsChecked = false;
                    this.CheckBox_AllPanelSelect.Unchecked += new RoutedEventHandler(CheckBox_AllPanelSelect_Unchecked);
                }
            }
            else
            {
                //全Panel選択もIsCheckedによるチェック変更処理も実行させられないように
                //イベント処理を止める
                this.CheckBox_AllPanelSelect.Unchecked -= new RoutedEventHandler(CheckBox_AllPanelSelect_Unchecked);
                this.CheckBox_AllPanelSelect.IsChecked = false;
                this.CheckBox_AllPanelSelect.Unchecked += new RoutedEventHandler(CheckBox_AllPanelSelect_Unchecked);
            }
        
            // An empty grid disables the box. Later calls re-enable it whenever the grid has rows.
            this.CheckBox_AllPanelSelect.IsEnabled = (0 != this.PanelList.Count) ? true : false;
        }
        
        /// <summary>
        /// 全Panel選択チェックボックスが選択状態になった時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_AllPanelSelect_Checked(object sender, RoutedEventArgs e)
        {
                CheckAllPanel(true);
        }
        
        /// <summary>
        /// 全Panel選択チェックボックスが未選択状態になった時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_AllPanelSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            // Reached only when the user unchecks the box, because UpdateAllPanelCheckBox detaches
            // this handler whenever it sets the box to false itself.
            CheckAllPanel(false);
        }
        
        
        /// <summary>
        /// 選択可能な全Panelの選択状態を変更する
        /// </summary>
        /// <param name="isCheck"></param>
        private void CheckAllPanel(bool isCheck)
        {
            Model.ReserveData data = this.DataContext as Model.ReserveData;
            {
                foreach (PanelInfo panelInfo in this.PanelList)
                {
                    // Each assignment goes back through Panel_CheckChanged and
                    // UpdateAllPanelCheckBox. Skipping rows that already match stops the nested
                    // Checked call from the final row from changing anything again. Disabled rows
                    // are never changed.
                    if( panelInfo.IsChecked != isCheck && panelInfo.IsEnabled )
                        panelInfo.IsChecked = isCheck;
                }
            }
        }
        private void Label_Title_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // Lets the user drag the window by its title while the left button is held.
                this.DragMove();
            }
        }
    }
}
