/*
 * Lets the user pick a target model when none is saved, then stores the choice and opens the main
 * window. The constructor fills the combo box and preselects an entry from the current mode. The
 * OK handler maps the selected text to a mode, a file name casing and a model code, writes the
 * code to settings, and replaces this window with a MainWindow of the size App passed in.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using FTPContentDistributor.Control;
using FTPContentDistributor.Model;
using FTPContentDistributor.Util;
using FTPContentDistributor.Log;

namespace FTPContentDistributor.View
{
    /// <summary>
    /// VersionSettingWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class VersionSettingWindow : Window
    {
        /// <summary>
        /// Becomes true once OK matches a known model and is never reset, so the window closes only
        /// in that case.
        /// </summary>
        public bool settingState = false;

        private int widthWindow;
        private int heightWindow;

        public VersionSettingWindow(int WindowWidth, int WindowHeight)
        {
            InitializeComponent();

            widthWindow = WindowWidth;
            heightWindow = WindowHeight;
            ComboBox_PowerControl_Version.ItemsSource = ReserveSettingWindow.NowVersion();

            // Index 0 for Topaz and 1 for Colorado2 assume that NowVersion lists the models in
            // that order; any other mode leaves no entry selected.
            switch (ApplicationConfig.CurrentModeType)
            {
                case ApplicationConfig.ModeType.Topaz:
                    ComboBox_PowerControl_Version.SelectedIndex = 0;
                    break;
                case ApplicationConfig.ModeType.Colorado2:
                    ComboBox_PowerControl_Version.SelectedIndex = 1;
                    break;
            }


        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            int targetModel = 0;

            // SelectedValue is null when nothing is selected; Convert.ToString makes that an empty
            // string, so no model is set and the window stays open.
            if (Convert.ToString(ComboBox_PowerControl_Version.SelectedValue).Equals(ApplicationConfig.ModelTopaz))
            {
                ApplicationConfig.CurrentModeType = ApplicationConfig.ModeType.Topaz;
                DeliverSettingDialog.FileNameUri = "AutoPlay";
                // Codes 2 and 1 are the values App.OnStartUp switches on at the next launch, so
                // each must stay paired with its mode here.
                targetModel = 2;
                settingState = true;
            }
            else if (Convert.ToString(ComboBox_PowerControl_Version.SelectedValue).Equals(ApplicationConfig.ModelColorado2))
            {
                ApplicationConfig.CurrentModeType = ApplicationConfig.ModeType.Colorado2;
                DeliverSettingDialog.FileNameUri = "autoplay";
                targetModel = 1;
                settingState = true;
            }
            else
            {
                targetModel = 0;
            }

            if (settingState)
            {
                this.Hide();
                SettingManager manager = SettingManager.GetInstance();
                SettingData data = manager.GetData(false);
                data.CurrentTargetModel = targetModel;
                manager.Update(data);

                // Unlike the startup path, the new window gets only the saved size, not the saved
                // window state or a centred position.
                MainWindow mainWindow = new MainWindow();
                mainWindow.SetSize(widthWindow, heightWindow);
                mainWindow.Show();
                // The main window takes over as the application's window before this one closes.
                Application.Current.MainWindow = mainWindow;

                this.Close();
            }

        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = e.OriginalSource as Button;

            // Closes only when the routed event came from a Button.
            if (button != null)
            {
                this.Close();
            }
        }
    }
}
