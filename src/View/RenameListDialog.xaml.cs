/*
 * Asks for a new list name. On OK, InputName becomes empty when the text equals OriginalName,
 * otherwise it becomes a name made unique by ContentsListManager; InputName stays unset if the
 * window closes another way.
 */
using FTPContentDistributor.Control;
using System;
using System.Windows;
using System.Windows.Controls;

namespace FTPContentDistributor.View
{
    /// <summary>
    /// RenameListDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class RenameListDialog : Window
    {
        public string InputName;
        public string OriginalName;

        public RenameListDialog()
        {
            InitializeComponent();
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            Button button = e.OriginalSource as Button;
            if (button != null)
            {
                // Equals is case-sensitive, so changing only the letter case takes the unique-name
                // path.
                if (OriginalName != null && OriginalName.Equals(InputListRename.Text))
                {
                    InputName = "";
                }
                else
                {
                    InputName = ContentsListManager.GetInstance().GetUniqueContentsListName(InputListRename.Text);
                }
                Close();
            }
        }
    }
}
