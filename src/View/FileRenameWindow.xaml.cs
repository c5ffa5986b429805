/*
 * Copies or renames a file under a new base name typed by the user, keeping the source directory
 * and extension. The constructor stores the source path, a list of content paths and a mode value.
 * The OK handler trims and checks the input, and stores the trimmed name in updateFileName. Mode 2
 * copies the file. Any other mode moves it, after checking the list for a file of the same name in
 * another directory. On success the dialog sets DialogResult true and closes; on an error it shows
 * a message and stays open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Input;
using FTPContentDistributor.Log;

namespace FTPContentDistributor.View
{
    /// <summary>
    /// Display the name of the current file name and update FileName Form
    /// </summary>
    public partial class FileRenameWindow
    {
        /// <summary>
        /// Mode value from the constructor. Only 2 is tested, which selects copy; every other value
        /// selects rename.
        /// </summary>
        public int fileType;

        public string updateFileName = string.Empty;
        public string srcFileName = string.Empty;
        /// <summary>
        /// Holds the list passed to the constructor, which replaces this empty list. In rename mode
        /// each entry is compared by file name against the target.
        /// </summary>
        public List<string> contentFilePathList = new List<string>();

        public FileRenameWindow(string fileName, string srcFile, List<string> listfilePathList, int fileState)
        {
            InitializeComponent();
            // Show FileName window to center of the screen
            WindowStartupLocation = WindowStartupLocation.CenterScreen;          
            InputListRename.Text = fileName;
            srcFileName = srcFile;
            contentFilePathList = listfilePathList;
            fileType = fileState;          
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only input counts as empty, so a message is shown and no file is touched.
            if (string.IsNullOrEmpty(InputListRename.Text.Trim()))
            {
                ShowMessageWindow(Properties.Resources.MESSAGE_PANEL_SETTING_NO_PANEL_NAME);
                return;
            }
            updateFileName = InputListRename.Text.Trim();

            // If the copy fails, the error is logged and shown, and the dialog stays open.
            if (fileType.Equals(2))
            {
                try
                {
                    // The target keeps the source directory and extension, so C:\a\x.txt with the
                    // name y gives C:\a\y.txt. File.Copy without overwrite throws if that target
                    // exists, and the catch handles it.
                    File.Copy(srcFileName,Path.Combine(Path.GetDirectoryName(srcFileName),updateFileName + Path.GetExtension(srcFileName)));
                    DialogResult = true;
                    Close();
                }
                catch (Exception ex)
                {
                    ShowMessageWindow(Properties.Resources.FILE_ISREADONLY_STATUS);
                    DeveloperLogger.ErrorException("Transcript universally unusable copying.", ex);
                }
            }
            else
            {
                try
                {
                    // If the source file no longer exists, nothing happens and the dialog stays
                    // open without any message.
                    if (File.Exists(srcFileName))
                    {                       
                    string destFileName = Path.Combine(Path.GetDirectoryName(srcFileName), updateFileName) + Path.GetExtension(srcFileName);
                    for (int i = 0; i < contentFilePathList.Count; i++)
                    {
                        // Blocks only when a listed path has the same file name in a different
                        // directory. The comparison is case-sensitive. A match in the same
                        // directory passes this check, and File.Move then throws if that file
                        // exists.
                        if (Path.GetFileName(contentFilePathList[i].ToString()).Equals(Path.GetFileName(destFileName)) == true
                            && (Path.GetDirectoryName(contentFilePathList[i].ToString()) != Path.GetDirectoryName(destFileName)))
                        {
                            DeveloperLogger.Debug(Properties.Resources.FILE_DOESNOTEXIST_TARGETMODEL);
                            ShowMessageWindow("The old file already exists for this name:" + updateFileName);
                            return;
                        }
                    }

                    File.Move(srcFileName,destFileName);
                    DialogResult = true;
                    Close();
                    }
                }
                catch (Exception ex)
                {
                    ShowMessageWindow(Properties.Resources.FILE_ISREADONLY_STATUS);
                    DeveloperLogger.ErrorException("Change the file name error.", ex);
                }
            }
        }


        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        #region common logic

        /// <summary>
        /// Display content and indicate the dialog box is output display layer.
        /// </summary>
        /// <param name="text">Message text</param>
        private void ShowMessageWindow(string text)
        {
            // The using block disposes the message window once the modal ShowDialog returns.
            // Collapsing the cancel button leaves the box as a notice only.
            using (var window = new MessageWindow())
            {
                window.TextBlock_Message.Text = text;
                // Show window to center of the screen
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                window.Button_Cancel.Visibility = Visibility.Collapsed;
                window.ShowDialog();
            }
        }
       
        /// <summary>
        /// window header drage
        /// </summary>
        /// <param name="sender">An object which occur the event</param>
        /// <param name="e">Mouse button event</param>
        private void FileRename_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so other buttons are ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        #endregion
    }
}
