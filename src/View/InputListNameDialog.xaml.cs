using FTPContentDistributor.Control;
using System.Windows;

namespace FTPContentDistributor.View
{
    /// <summary>
    /// Asks the name of a new content list.
    /// </summary>
    public partial class InputListNameDialog : Window
    {
        /// <summary>
        /// The name to give the new list, made unique among the lists, so it may differ from the
        /// typed text. It stays null if the dialog is cancelled.
        /// </summary>
        public string InputName;

        public InputListNameDialog()
        {
            InitializeComponent();
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            InputName = ContentsListManager.GetInstance().GetUniqueContentsListName(InputContentListName.Text);
            Close();
        }
    }
}
