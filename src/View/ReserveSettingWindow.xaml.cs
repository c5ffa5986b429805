using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using FTPContentDistributor.Control;
using FTPContentDistributor.Model;
using FTPContentDistributor.Util;

namespace FTPContentDistributor.View
{
    /// <summary>
    /// Adds, edits or shows one reserve: its name, contents list, panels, time and days.
    /// </summary>
    public partial class ReserveSettingWindow : Window
    {
        /// <summary>
        /// What the dialog is opened for. Add and Edit return true on OK; View only shows.
        /// </summary>
        public enum SettingMode
        {
            Add,
            Edit,
            View
        }

        /// <summary>
        /// The caller's reserve, written only on OK.
        /// </summary>
        private ReserveData reserveData;

        /// <summary>
        /// The copy the controls edit, so Cancel leaves the caller's reserve untouched.
        /// </summary>
        private ReserveData editData;

        private ObservableCollection<DisplayPanelData> panelList = new ObservableCollection<DisplayPanelData>();

        private SettingMode settingMode;

        public ReserveSettingWindow(ReserveData data)
        {
            InitializeComponent();

            reserveData = data;
            editData = data.Clone() as ReserveData;

            // A reserve added from the Contents tab has no slot yet, so it takes the lowest empty
            // one, as the Add button of the Reserve tab does.
            if (editData.No == 0)
            {
                List<ReserveData> unUsedList = ReserveListManager.GetInstance().GetUnUsedList();
                if (unUsedList.Count > 0)
                {
                    editData.No = unUsedList[0].No;
                }
            }

            for (int hour = 0; hour < 24; hour++)
            {
                ComboBox_Hour.Items.Add(hour.ToString("00"));
            }
            for (int minute = 0; minute < 60; minute++)
            {
                ComboBox_Minutes.Items.Add(minute.ToString("00"));
            }

            ComboBox_ContentsList.ItemsSource = ContentsListManager.GetInstance().GetAllList();

            // Panels of the other mode are listed, but DisplayPanelData leaves them disabled.
            foreach (DeliverPanelData item in DeliverPanelManager.GetInstance().GetAllList())
            {
                DisplayPanelData panel = new DisplayPanelData(item);
                panel.IsChecked = editData.PanelIds.Contains(item.Id.Value);
                panelList.Add(panel);
            }
            ListBox_Panel.ItemsSource = panelList;

            this.DataContext = editData;
        }

        /// <summary>
        /// The model names of the two modes, Topaz first and Colorado2 second.
        /// </summary>
        public static List<string> NowVersion()
        {
            return new List<string> { ApplicationConfig.ModelTopaz, ApplicationConfig.ModelColorado2 };
        }

        public bool? ShowDialog(SettingMode mode)
        {
            settingMode = mode;

            if (mode == SettingMode.View)
            {
                Grid_Setting.IsEnabled = false;
                foreach (DisplayPanelData panel in panelList)
                {
                    panel.IsEnabled = false;
                }
                Button_Cancel.Visibility = Visibility.Collapsed;
            }

            return base.ShowDialog();
        }

        /// <summary>
        /// In View mode OK only closes. Otherwise the checked panels are taken, the input is
        /// checked, and the caller's reserve gets the edits.
        /// </summary>
        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            if (settingMode == SettingMode.View)
            {
                this.Close();
                return;
            }

            editData.PanelIds.Clear();
            foreach (DisplayPanelData panel in panelList)
            {
                if (panel.IsChecked)
                {
                    editData.PanelIds.Add(panel.Id.Value);
                }
            }

            if (Validate(editData))
            {
                // copy also sets VersionType from the current mode, which a new reserve lacks.
                reserveData.copy(editData);
                this.DialogResult = true;
                this.Close();
            }
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private bool Validate(ReserveData data)
        {
            string message = null;

            if (!data.ContentsListId.HasValue)
            {
                message = Properties.Resources.RESERVE_SETTING_VALIDATE_ERROR_CONTENTS_LIST;
            }
            else if (data.PanelIds.Count == 0)
            {
                message = Properties.Resources.RESERVE_SETTING_VALIDATE_ERROR_PANEL;
            }
            else if (!(data.Sunday || data.Monday || data.Tuesday || data.Wednesday || data.Thursday || data.Friday || data.Saturday))
            {
                message = Properties.Resources.RESERVE_SETTING_VALIDATE_ERROR_DAY_OF_WEEK;
            }

            if (message == null)
            {
                return true;
            }

            using (MessageWindow window = new MessageWindow())
            {
                window.Owner = this;
                window.TextBlock_Message.Text = message;
                window.Button_Cancel.Visibility = Visibility.Collapsed;
                window.ShowDialog();
            }
            return false;
        }
    }
}
