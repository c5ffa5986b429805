using System.Collections.Generic;
using System.Windows;

namespace FTPContentDistributor.View
{
    /// <summary>
    /// Asks which removable drive to store the selected content list on.
    /// </summary>
    public partial class SelectUSBDriveDialog : Window
    {
        /// <summary>
        /// The drive chosen with OK. It stays null if the dialog is cancelled.
        /// </summary>
        public DriveList SelectedDrive;

        /// <summary>
        /// The first drive is selected to begin with.
        /// </summary>
        public SelectUSBDriveDialog(List<DriveList> drives)
        {
            InitializeComponent();
            ListBox_Drive.ItemsSource = drives;
            ListBox_Drive.SelectedIndex = 0;
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            SelectedDrive = ListBox_Drive.SelectedItem as DriveList;
            DialogResult = true;
        }
    }
}
