using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FTPContentDistributor.Model;
using FTPContentDistributor.Properties;

namespace FTPContentDistributor.View
{
    /// <summary>
    /// Delivery log viewer window
    /// </summary>
    public partial class LogViewerWindow
    {
        /// <summary>
        /// Log viewer mode definition
        /// </summary>
        public enum Mode
        {
            /// <summary>
            /// Panel standby status
            /// </summary>
            Panel,

            /// <summary>
            /// Regular delivery
            /// </summary>
            Reserve,
 
            /// <summary>
            /// Immediate delivery
            /// </summary>
            Deliver
        }

        /// <summary>
        /// Title background the color of the panel standby status
        /// </summary>
        private System.Windows.Media.Color PanelLogModeTitleColor = System.Windows.Media.Color.FromRgb(85, 142, 213);

        /// <summary>
        /// Subject of delivery/pairing
        /// </summary>
        public string Subject;

        /// <summary>
        /// Display Mode
        /// </summary>
        public Mode DisplayMode = Mode.Deliver;

        /// <summary>
        /// Constructor
        /// </summary>
        public LogViewerWindow()
        {
            // AllowsTransparency must be set before the window is first shown. It also requires
            // WindowStyle None, which the XAML sets.
            AllowsTransparency = true;
            // The window stays invisible until its first render completes.
            // LogViewerWindow_ContentRendered then sets full opacity.
            Opacity = 0;
            InitializeComponent();
            ContentRendered += LogViewerWindow_ContentRendered;
        }

        /// <summary>
        /// When the window is rendered, the animation of the window display begins.
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">An object that contains no event data</param>
        private void LogViewerWindow_ContentRendered(object sender, EventArgs e)
        {
            Opacity = 1;
        }

        /// <summary>
        /// Display modal dialog window
        /// </summary>
        /// <param name="logDatas">Delivery log data list</param>
        /// <returns>The user clicked the OK button or pressed ENTER, and then true, or false to the other to click the close button.</returns>
        public new bool? ShowDialog(List<DeliverLogData> logDatas)
        {
            // This hides Window.ShowDialog, so the setup runs only when it is called on a
            // LogViewerWindow with a list. Set DisplayMode and Subject before calling it, because
            // they are read only here.
            LogList.ItemsSource = logDatas;

            // Set HEADER string hides
            string hiddenColumnHeader = string.Empty;
            // Reserve and Deliver modes both hide the Reserve column. Panel mode hides the Panel
            // column instead.
            if (DisplayMode == Mode.Reserve)
            {
                Label_Title.Content = Properties.Resources.LOG_VIEWER_WINDOW_TITLE_RESERVE;
                hiddenColumnHeader = Properties.Resources.LOG_VIEWER_HEADER_RESERVE;
            }
            else if (DisplayMode == Mode.Panel)
            {
                Label_Title.Content = Properties.Resources.LOG_VIEWER_WINDOW_TITLE_PANEL;
                Label_Title.Background = new System.Windows.Media.SolidColorBrush(PanelLogModeTitleColor);
                hiddenColumnHeader = Properties.Resources.LOG_VIEWER_HEADER_PANEL;

                // Set Reserve column and Result column width in case of panel log mode
                foreach (var column in LogList.Columns)
                {
                    // Columns are found by header text, so headers must equal these resource
                    // strings exactly. A column with a null header would throw here.
                    if (column.Header.ToString() == Properties.Resources.LOG_VIEWER_HEADER_RESERVE)
                    {
                        // These fixed pixel widths apply only in Panel mode. Other modes keep
                        // their default widths.
                        column.Width = new DataGridLength(90, DataGridLengthUnitType.Pixel);
                    }
                    if (column.Header.ToString() == Properties.Resources.LOG_VIEWER_HEADER_RESULT)
                    {
                        column.Width = new DataGridLength(205, DataGridLengthUnitType.Pixel);
                    }
                }
            }
            else if (DisplayMode == Mode.Deliver)
            {
                Label_Title.Content = Properties.Resources.LOG_VIEWER_WINDOW_TITLE_DELIVER;
                hiddenColumnHeader = Properties.Resources.LOG_VIEWER_HEADER_RESERVE;
            }

            // Set the display/hide by subject
            if (!string.IsNullOrEmpty(Subject))
            {
                TextBlock_Subject.Text = Subject;
            }
            else
            {
                TextBlock_Subject.Visibility = Visibility.Collapsed;
            }

            // Hide columns
            foreach (var column in LogList.Columns)
            {
                // Only columns whose header equals hiddenColumnHeader are collapsed. If none
                // matches, every column stays visible.
                if (column.Header.ToString() == hiddenColumnHeader)
                {
                    column.Visibility = Visibility.Collapsed;
                }
            }

            return base.ShowDialog();
        }

        /// <summary>
        /// Click on the close button, close the log window.
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Routing event information</param>
        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // True is what ShowDialog returns when the Close button is used.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// When the button is pushed on the title portion, by moving the mouse, window has been moved.
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Mouse button event information</param>
        private void Label_Title_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
