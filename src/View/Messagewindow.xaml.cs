/*
 * A modal progress dialog that runs a caller-supplied delegate on a worker task while it is open.
 * The caller sets BackgroundTask, the display flags, ProgressMax and the DeliverInfoList rows,
 * then calls ShowDialog(param). The worker receives the window, the parameter and a cancellation
 * token, stores its return value in BackgroundTaskResult and closes the window when it is done.
 * Progress callbacks from the worker are marshalled to the UI thread and update the matching
 * DeliverInfo row, whose change notifications refresh the data grid. While the task runs, closing
 * the window only requests cancellation.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FTPContentDistributor.View
{
    /// <summary>
    /// MessageWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MessageWindow : Window, IDisposable, System.ComponentModel.INotifyPropertyChanged
    {
        //バックグラウンド処理のデリゲート型定義
        public delegate object BackgroundTaskDelegate(object sender, object param, CancellationToken cts);
        //ダイアログにメッセージをセットする場合に呼ぶデリゲート型定義
        public delegate void ProgressMessageDelegate(object sender, int panelId, string progressMessage);
        //ダイアログに進捗率をセットする場合に呼ぶデリゲート型定義
        public delegate void ProgressPercentDelegate(object sender, int panelId, int percent);
        //デバイスごとのプログレスバーを管理するクラス
        public class DeliverInfo : System.ComponentModel.INotifyPropertyChanged
        {
            //デバイスごとのProgressBarの更新
            private int percent;
            /// <summary>
            /// PanelId is the key that onProgressMessageUpdated and onProgressPercentUpdated match
            /// on; when several rows share an ID, only the first one is ever updated.
            /// </summary>
            public int PanelId;
            /// <summary>
            /// Raises PropertyChanged named Percent through CallerMemberName, so a grid cell bound
            /// to it redraws; there is no range check, so values outside 0–100 pass through
            /// unchanged.
            /// </summary>
            public int Percent
            {
                get
                {
                    return percent;
                }
                set
                {
                    percent = value;
                    NotifyPropertyChanged();
                }
            }
            private string panelName;
            public string PanelName
            {
                get
                {
                    return panelName;
                }
                set
                {
                    panelName = value;
                    NotifyPropertyChanged();
                }
            }
            private string message;
            public string Message
            {
                get
                {
                    return message;
                }
                set
                {
                    message = value;
                    NotifyPropertyChanged();
                }
            }

            /// <summary>
            /// Assigns through the properties, but no event fires yet because nothing has
            /// subscribed at construction time.
            /// </summary>
            public DeliverInfo(int panelId, string panelName, string message)
            {
                this.PanelId = panelId;
                this.PanelName = panelName;
                this.Message = message;
            }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// CallerMemberName fills propertyName with the calling property's name, and sender
            /// defaults to this row; with no subscribers the call does nothing.
            /// </summary>
            internal void NotifyPropertyChanged(object sender = null, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
            {
                if (PropertyChanged != null)
                {
                    sender = (sender == null ? this : sender);
                    PropertyChanged(sender, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// Invoked once on a worker task by ShowDialog(param) and set back to null when it
        /// finishes, which OnClosing reads as the work being over; if it is null, the dialog opens
        /// with no work and no spinner, list or progress panel.
        /// </summary>
        public BackgroundTaskDelegate BackgroundTask;
        /// <summary>
        /// Holds the delegate's return value and should be read after ShowDialog returns; it keeps
        /// its previous value if the delegate throws, because the assignment never runs.
        /// </summary>
        public object BackgroundTaskResult;
        /// <summary>
        /// Created anew by each ShowDialog(param) that starts a task; OnClosing cancels it and
        /// Dispose releases it.
        /// </summary>
        private CancellationTokenSource tokenSource;
        /// <summary>
        /// Stays null when no BackgroundTask was set, which makes ShowDialog skip the wait and the
        /// exception check.
        /// </summary>
        private Task task;

        //進行ダイアログにデバイスごとの進捗一覧を表示するかどうか
        public bool IsListShowing = false;

        // プログレスバー連携部分
        //進捗値
        private int progress;

        /// <summary>
        /// Bound through DataContext = this; raising PropertyChanged here is what moves the bar.
        /// </summary>
        public int Progress
        {
            get
            {
                return progress;
            }
            set
            {
                progress = value;
                NotifyPropertyChanged();
            }
        }

        //進捗の最大値
        private int progressMax;

        /// <summary>
        /// Must be above zero before ShowDialog(param) for the progress panel to be made visible; a
        /// value of 0 or below keeps it hidden.
        /// </summary>
        public int ProgressMax
        {
            get
            {
                return progressMax;
            }
            set
            {
                progressMax = value;
                NotifyPropertyChanged();
            }
        }

        //デバイス通知用コレクション
        public System.Collections.ObjectModel.ObservableCollection<DeliverInfo> DeliverInfoList = new System.Collections.ObjectModel.ObservableCollection<DeliverInfo>();

        /// <summary>
        /// Like IsListShowing, this is read only when ShowDialog(param) starts a task, so changing
        /// it afterwards has no effect; it defaults to showing the spinner.
        /// </summary>
        public bool IsSpinnerShowing = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MessageWindow()
        {
            InitializeComponent();
            // DataContext = this lets XAML bindings reach Progress and ProgressMax, while the grid
            // is bound to DeliverInfoList directly, so rows added to the ObservableCollection
            // appear as they are added; being bound, that collection should be changed on the UI
            // thread.
            this.DataContext = this;

            this.DataGrid_Progress.DataContext = DeliverInfoList;
            this.DataGrid_Progress.ItemsSource = DeliverInfoList;
        }

        /// <summary>
        /// イベント登録関数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="panelId"></param>
        /// <param name="progressMessage"></param>
        public void onProgressMessageUpdated(object sender, int panelId, string progressMessage)
        {
            // BeginInvoke queues the update on the UI thread without blocking the worker; the rows
            // are searched there, and if no row has this panelId the message is dropped.
            this.Dispatcher.BeginInvoke(
                new Action(
                    () =>
                    {
                        foreach (DeliverInfo di in DeliverInfoList)
                        {
                            if (di.PanelId == panelId)
                            {
                                di.Message = progressMessage;
                                break;
                            }
                        }
                    }));
        }

        /// <summary>
        /// イベント登録関数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="panelId"></param>
        /// <param name="percent"></param>
        public void onProgressPercentUpdated(object sender, int panelId, int percent)
        {
            // Uses the same lookup as for messages: for example, (sender, 2, 40) sets Percent to
            // 40 on the first row whose PanelId is 2.
            this.Dispatcher.BeginInvoke(
                new Action(
                    () =>
                    {
                        foreach (DeliverInfo di in DeliverInfoList)
                        {
                            if (di.PanelId == panelId)
                            {
                                di.Percent = percent;
                                break;
                            }
                        }
                    }));
        }

        /// <summary>
        /// 進行ダイアログ表示
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool? ShowDialog(object param)
        {

            // With no BackgroundTask, none of the panels are shown and the window acts as a plain
            // modal dialog that its buttons close.
            if (this.BackgroundTask != null)
            {
                // A new source for each run means a token cancelled by an earlier close does not
                // reach this run.
                tokenSource = new CancellationTokenSource();

                if (IsSpinnerShowing)
                {
                    WFH_PicureBox.Visibility = Visibility.Visible;
                }

                if (IsListShowing)
                {
                    DataGrid_Progress.Visibility = Visibility.Visible;
                }

                if (ProgressMax > 0)
                {
                    this.StackPanel_Progress.Visibility = Visibility.Visible;
                }

                // The task starts before base.ShowDialog so that the worker runs while the modal
                // loop is active; Dispatcher.Invoke in the finally block holds the worker until
                // the UI thread has processed Close.
                task = Task.Factory.StartNew(
                     () =>
                     {
                         try
                         {
                             this.BackgroundTaskResult = this.BackgroundTask(this, param, tokenSource.Token);
                         }
                         finally
                         {
                             // The task is still running at this point, so clearing this field is
                             // what lets OnClosing accept the close below. An exception from
                             // BackgroundTask closes the window too.
                             this.BackgroundTask = null;
                             this.Dispatcher.Invoke(new Action(() => { this.Close(); }));
                         }
                     },
                 tokenSource.Token);
            }
            // With a task, this returns only after the worker has cleared BackgroundTask, because
            // OnClosing refuses every earlier close.
            bool? result = base.ShowDialog();
            // An exception from BackgroundTask is raised here, to the caller, once the task ended.
            if (this.task != null)
            {
                // WaitAny lets the task reach its final state after its finally block returns from
                // Invoke, and unlike Wait it does not throw itself; task.Exception is an
                // AggregateException wrapping what the delegate threw.
                Task.WaitAny(this.task);
                if (this.task.IsFaulted)
                    throw this.task.Exception;
            }
            // The result is true when the OK button's close goes through; the Cancel button and
            // the worker's own close set no DialogResult, so they give false.
            return result;
        }

        /// <summary>
        /// ウィンドウ閉じるときのイベント。Tokenセットして終了
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The close is held back only while a task exists, the worker's finally block has not
            // yet cleared BackgroundTask, and the task has not reached a final state.
            if (this.task != null && this.BackgroundTask != null &&
                this.task.Status != TaskStatus.Canceled &&
                this.task.Status != TaskStatus.RanToCompletion &&
                this.task.Status != TaskStatus.Faulted)
            {
                if (this.tokenSource != null)
                {
                    // Cancellation is only a request: the delegate has to observe the token and
                    // return, after which the worker's finally block closes the window for real; a
                    // delegate that ignores the token keeps the dialog open until it finishes.
                    this.tokenSource.Cancel();
                }
                e.Cancel = true;

                if (this.Button_Cancel.Visibility == Visibility.Visible)
                {
                    // Disabling Cancel shows the request was taken and stops repeated clicks; a
                    // hidden button is left as it is.
                    this.Button_Cancel.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// OKボタンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // Makes ShowDialog return true.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// キャンセルボタンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Leaves DialogResult unset; while a task runs, OnClosing turns this click into a
            // cancellation request.
            this.Close();
        }

        /// <summary>
        /// スピナーアニメーションロード時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowsFormsHost_Loaded(object sender, RoutedEventArgs e)
        {
            // Expects sender to be a WindowsFormsHost whose child is a PictureBox, and shows the
            // resource image inside it.
            var wfh = sender as System.Windows.Forms.Integration.WindowsFormsHost;
            var pictBox = wfh.Child as System.Windows.Forms.PictureBox;
            pictBox.Image = Properties.Resources.waiting_anime;
        }

        //プロパティ変更通知
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Follows the same pattern as DeliverInfo's notifier and serves Progress and ProgressMax.
        /// </summary>
        internal void NotifyPropertyChanged(object sender = null, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                sender = (sender == null ? this : sender);
                PropertyChanged(sender, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public void Dispose()
        {
            // Disposes only the cancellation token source; call it after ShowDialog returns, since
            // OnClosing still uses the source while a task runs.
            this.Dispose(true);
        }

        /// <summary>
        /// 破棄処理
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null check makes repeated Dispose calls harmless and covers windows that
                // never started a task.
                if (this.tokenSource != null)
                {
                    this.tokenSource.Dispose();
                    this.tokenSource = null;
                }
            }
        }

        /// <summary>
        /// ウィンドウドラッグ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_Title_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check; this lets the title
            // label drag the window.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
