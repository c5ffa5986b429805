/*
 * A two-button confirmation: ShowDialog returns true when the open-folder button is pressed and
 * false for OK, and closing it any other way also gives false.
 */
using System.Windows;

namespace FTPContentDistributor.View
{
    /// <summary>
    /// OpenFolderConfirmDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class OpenFolderConfirmDialog : Window
    {
        public OpenFolderConfirmDialog()
        {
            InitializeComponent();
        }

        private void Button_OpenFolder_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }
    }
}
