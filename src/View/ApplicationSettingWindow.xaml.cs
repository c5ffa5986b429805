/*
 * Dialog code for the application settings: the constructor fills the hour and minute choices, and
 * OK reads every control into the settings row from SettingManager, saves it with Update and
 * closes with a true DialogResult.
 */
using System.Windows;
using FTPContentDistributor.Control;
using FTPContentDistributor.Model;

namespace FTPContentDistributor.View
{
    /// <summary>
    /// The application settings. The caller fills the controls from the settings row; OK saves
    /// them back to it.
    /// </summary>
    public partial class ApplicationSettingWindow : Window
    {
        public ApplicationSettingWindow()
        {
            InitializeComponent();

            // The caller selects by the "00" form of the stored hour and minute.
            for (int hour = 0; hour < 24; hour++)
            {
                // Items run from "00" to "23", so each item's index equals its hour.
                ComboBox_PowerControl_Hour.Items.Add(hour.ToString("00"));
            }
            for (int minute = 0; minute < 60; minute++)
            {
                ComboBox_PowerControl_Minutes.Items.Add(minute.ToString("00"));
            }
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            SettingManager settingManager = SettingManager.GetInstance();
            SettingData settingData = settingManager.GetData(false);

            settingData.StartupNoticeWindowNotDisplay = CheckBox_StartUp.IsChecked == true;
            settingData.StartupReserveWindow = CheckBox_Reserve.IsChecked == true;
            settingData.PowerControlEnable = CheckBox_PowerControlEnable.IsChecked == true;
            // Anything but a checked Reboot button, including neither button being checked, stores
            // Shutdown.
            if (RadioButton_Reboot.IsChecked == true)
            {
                settingData.PowerControlType = (int)PowerControlData.Types.Reboot;
            }
            else
            {
                settingData.PowerControlType = (int)PowerControlData.Types.Shutdown;
            }
            // Both combo boxes need a selection; the "00" text parses back to the stored number,
            // such as "07" to 7.
            settingData.PowerControlDateHour = int.Parse((string)ComboBox_PowerControl_Hour.SelectedValue);
            settingData.PowerControlDateMinutes = int.Parse((string)ComboBox_PowerControl_Minutes.SelectedValue);
            // This column is an int, so the check box is stored as 1 or 0.
            settingData.StartUpPowerSupply = CheckBox_PowerSupply.IsChecked == true ? 1 : 0;
            settingData.StartupWhenLogOn = CheckBox_StartupWhenLogOn.IsChecked == true;
            settingData.AdjustPanelDate = CheckBox_AdjustPanelDate.IsChecked == true;
            settingManager.Update(settingData);

            // A true result tells the caller the row was saved.
            this.DialogResult = true;
            this.Close();
        }
    }
}
