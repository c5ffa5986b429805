/*
 * Shows a notice dialog that, when ReserveModeManager reports Reserve mode, counts down ten
 * seconds on a background task and then closes itself. Every close attempt calls the optional
 * Finished callback and sets a flag that stops the countdown.
 */
using FTPContentDistributor.Control;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace FTPContentDistributor.View
{
    /// <summary>
    /// NoticeMessageWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class NoticeMessageWindow : Window
    {
        //情報表示ダイアログの更新用デリゲート
        public delegate void FinishedDelegate(object sender, object param);
        /// <summary>
        /// Called from OnClosing with a null param on each close, whether by OK, by the countdown
        /// or by the window frame.
        /// </summary>
        public FinishedDelegate Finished = null;

        private bool Finish = false;

        public NoticeMessageWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The new modifier hides Window.ShowDialog, so the countdown starts only when this is
        /// called through a NoticeMessageWindow reference.
        /// </summary>
        public new bool? ShowDialog()
        {
            if (ReserveModeManager.GetInstance().GetMode() == ReserveModeManager.Mode.Reserve)
            {
                CloseWhenTimeOut();
            }
            return base.ShowDialog();
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (this.Finished != null)
            {
                this.Finished(this, null);
            }
            Finish = true;

            base.OnClosing(e);
        }
        
        private void CloseWhenTimeOut()
        {
            Task.Factory.StartNew(
            () =>
            {
                var iSeconds = 0;
                var message = "";

                message = FTPContentDistributor.Properties.Resources.CLOSE_MESSAGE;
                // Each pass shows the remaining seconds (10, 9 … 1) through the CLOSE_MESSAGE
                // format string and then sleeps one second; checking Finish after the sleep lets
                // the task end within about a second of a manual close.
                while (iSeconds < 10) // timeout after 10 seconds
                {
                    this.Dispatcher.BeginInvoke(new Action(() => { TextBlockCountDown.Text = string.Format(message, 10 - iSeconds); })
                    );
                    System.Threading.Thread.Sleep(1000);

                    if (this.Finish)
                    {
                        return;
                    }

                    iSeconds++;
                }

                this.Dispatcher.BeginInvoke(new Action(() => { this.Close(); })
                    );
            });
        }
    }
}
