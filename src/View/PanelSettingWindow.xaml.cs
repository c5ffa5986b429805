/*
 * Edits one display panel's connection settings in a modal dialog. The constructor clones the
 * passed panel, binds the clone as DataContext and splits its IP address into four boxes. Each
 * change to the two password boxes is filtered: a change that fails the pattern is undone by
 * restoring the last accepted value and caret, using reflection on non-public PasswordBox members.
 * On OK the boxes are written into the clone, and Validate checks name, address, port and
 * duplicate addresses against the panel manager's list. Only then is the clone copied into the
 * caller's object. A static helper also looks up a MAC address for an IPv4 address through the
 * Windows SendARP call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters;
using FTPContentDistributor.Log;
using FTPContentDistributor.Model;
using FTPContentDistributor.Properties;
using FTPContentDistributor.Util;
using FTPContentDistributor.Control;
using CommonUtility;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Linq.Expressions;
using System.Windows.Controls;

namespace FTPContentDistributor.View
{
    /// <summary>
    /// PanelSettingWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class PanelSettingWindow : Window
    {
        /// <summary>
        /// ディスプレイパネル情報
        /// </summary>
        private DisplayPanelData displayPanelData;

        /// <summary>
        /// ディスプレイパネル情報(設定時のみ)
        /// </summary>
        private DisplayPanelData originalData;

        /// <summary>
        /// 入力FTPパスワード
        /// </summary>
        private string currentFtpPassword;

        /// <summary>
        /// 入力TELNETパスワード
        /// </summary>
        private string currentTelnetPassword;

        /// <summary>
        /// パスワードに許可する文字種
        /// </summary>
        private string allowRegexPattern = "^[a-zA-Z-_0-9]*$";

        /// <summary>
        /// Guards the whole OK handler; while it is false, pressing OK does nothing.
        /// </summary>
        private bool ftpPortState = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data"></param>
        public PanelSettingWindow( DisplayPanelData data )
        {

            InitializeComponent();
            originalData = data;
            // Edits go only to this clone, and originalData changes only through SetData after
            // validation passes, so Cancel or closing the window leaves the caller's object
            // untouched.
            displayPanelData = data.Clone() as DisplayPanelData;
            this.DataContext = displayPanelData;

            //FTPパスワードテキストボックスの設定
            PasswordBox_FTP.Password = displayPanelData.FtpPassword;
            // The handler is attached after the saved password is loaded, so the loaded value is
            // not filtered, and current starts as that saved value, ready to be restored if the
            // first keystroke is rejected.
            PasswordBox_FTP.PasswordChanged += PasswordBox_FTP_PasswordChanged;
            currentFtpPassword = PasswordBox_FTP.Password;

            //TELNETパスワードテキストボックスの設定
            PasswordBox_Telnet.Password = displayPanelData.TelnetPassword;
            PasswordBox_Telnet.PasswordChanged += PasswordBox_Telnet_PasswordChanged;
            currentTelnetPassword = PasswordBox_Telnet.Password;



            if (!string.IsNullOrEmpty(displayPanelData.IpAddress))
            {
                string[] addressParts = displayPanelData.IpAddress.Split('.');
                // An address that does not split into exactly four parts leaves all four boxes
                // empty, so unless the user fills them OK stores an empty address and the required
                // check fires.
                if (addressParts.Length == 4)
                {
                    TextBox_IpAddres_1.Text = addressParts[0];
                    TextBox_IpAddres_2.Text = addressParts[1];
                    TextBox_IpAddres_3.Text = addressParts[2];
                    TextBox_IpAddres_4.Text = addressParts[3];
                }
            }

            if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
            {
                FtpProt.IsEnabled = false;
                // Colorado2 mode always forces port 21 and locks the port box, overriding any saved
                // value.
                displayPanelData.FtpPort = 21;
                FtpProt.Text = "21";
            }
            else
            {
                // Outside Colorado2 mode a saved port outside 1025 to 65535, including a null port,
                // is replaced by 2221.
                if (displayPanelData.FtpPort <= 65535 && displayPanelData.FtpPort >= 1025)
                    FtpProt.Text = displayPanelData.FtpPort.ToString();
                else
                {
                    displayPanelData.FtpPort = 2221;
                    FtpProt.Text = "2221";
                }

            }

            // Only a CheckState of exactly 1 ticks the box; on OK the box is written back as 1 or
            // 0.
            if (displayPanelData.CheckState.Equals(1))
            {
                detailCheckBox.IsChecked = true;
            }
            else
            {
                detailCheckBox.IsChecked = false;
            }

            this.SizeChanged += new SizeChangedEventHandler(PanelSettingWindow_SizeChanged);
        }

        private void PasswordBox_Telnet_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            // Both handlers pass their own field by reference so PreventInputPassword can update
            // the last accepted password of that box alone.
            PreventInputPassword(ref passwordBox, ref currentTelnetPassword);
        }

        private void PasswordBox_FTP_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            PreventInputPassword(ref passwordBox, ref currentFtpPassword);
        }

        private void PreventInputPassword(ref PasswordBox passwordBox, ref string current)
        {
            // An empty password matches because of the trailing *. For a rejected change the caret
            // goes back by the number of characters added: with current "ab1", typing "#" after
            // "a" gives "a#b1" and a caret at 2, so 2 - (4 - 3) = 1 puts it after "a" again.
            // Restoring Password raises PasswordChanged once more, but the restored value matches
            // and is simply stored again.
            if (Regex.IsMatch(passwordBox.Password, allowRegexPattern))
            {
                current = passwordBox.Password;
            }
            else
            {
                //選択範囲
                Selection selection = GetSelection(passwordBox);

                //元に戻した文字列の入力箇所
                int position = selection.start - (passwordBox.Password.Length - current.Length);

                //入力内容(元の文字列)に戻す
                passwordBox.Password = current;

                //元に戻した文字列の入力箇所までカーソルを戻す
                SetSelection(passwordBox, position, 0);
            }
        }

        /// <summary>
        /// PasswordBoxの入力位置取得
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        private Selection GetSelection(PasswordBox pb)
        {
            // Starts as start 0 and length 0, which is what the caller gets when the first
            // reflection steps fail.
            Selection theResult = new Selection();

            try
            {
                // Reads the non-public Selection of the PasswordBox and the _textSegments field of
                // its base type, then uses only the first segment.
                PropertyInfo selectionProperty = pb.GetType().GetProperty("Selection", BindingFlags.Instance | BindingFlags.NonPublic);
                var selection = selectionProperty.GetValue(pb, null);

                var textSegments = (System.Collections.IEnumerable)selection.GetType().BaseType.GetField("_textSegments", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(selection);
                // With no segment this is null and the next line throws; the catch logs it and the
                // zero result is returned.
                var textSegment = textSegments.Cast<object>().FirstOrDefault();

                var start = textSegment.GetType().GetProperty("Start", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(textSegment, null);
                theResult.start = (int)start.GetType().GetProperty("Offset", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(start, null);

                var end = textSegment.GetType().GetProperty("End", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(textSegment, null);
                // The Offset getter taken from the start position's type is invoked on the end
                // position, and length is end offset minus start offset. If that call throws,
                // start has already been set and length stays 0.
                theResult.length = (int)start.GetType().GetProperty("Offset", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(end, null) - theResult.start;
            }
            catch (Exception e)
            {
                DeveloperLogger.ErrorException("", e);
            }

            return theResult;
        }

        /// <summary>
        /// Selectionを構造体にしました
        /// </summary>
        private struct Selection
        {
            /// <summary>
            /// 開始位置
            /// </summary>
            public int start;

            /// <summary>
            /// 文字数（終点を求めるのがちょろっと大変そうなので）
            /// </summary>
            public int length;
        }

        /// <summary>
        /// PasswordBoxのカーソル位置設定
        /// </summary>
        /// <param name="passwordBox"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        private void SetSelection(PasswordBox passwordBox, int start, int length)
        {
            try
            {
                // Invokes the non-public Select(start, length) of PasswordBox; any exception from
                // the lookup or the call is logged, and the caret stays where the Password reset
                // left it.
                passwordBox.GetType().GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(passwordBox, new object[] { start, length });
            }
            catch (Exception e)
            {
                DeveloperLogger.ErrorException("", e);
            }
        }


        /// <summary>
        /// [OK]ボタン押下時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            if (ftpPortState)
            {
                // PasswordBox.Password cannot be data-bound in WPF, so both passwords are copied
                // into the clone by hand here.
                displayPanelData.FtpPassword = PasswordBox_FTP.Password;
                displayPanelData.TelnetPassword = PasswordBox_Telnet.Password;

                //表示パネル情報設定
                if (!(String.IsNullOrEmpty(TextBox_IpAddres_1.Text) || String.IsNullOrEmpty(TextBox_IpAddres_2.Text)
                    || String.IsNullOrEmpty(TextBox_IpAddres_3.Text) || String.IsNullOrEmpty(TextBox_IpAddres_4.Text)))
                {
                    // Each part goes through byte.TryParse so leading zeros are dropped, e.g. "010"
                    // becomes "10", which keeps the duplicate check from missing the same address
                    // typed differently. A part that is no number from 0 to 255 leaves the address
                    // empty, which the required check then reports.
                    byte ip1, ip2, ip3, ip4;
                    if (byte.TryParse(TextBox_IpAddres_1.Text, out ip1) && byte.TryParse(TextBox_IpAddres_2.Text, out ip2)
                        && byte.TryParse(TextBox_IpAddres_3.Text, out ip3) && byte.TryParse(TextBox_IpAddres_4.Text, out ip4))
                        displayPanelData.IpAddress = String.Format("{0}.{1}.{2}.{3}", ip1, ip2, ip3, ip4);
                    else
                        displayPanelData.IpAddress = String.Empty;
                }
                else
                {
                    displayPanelData.IpAddress = String.Empty;

                }

                // A blank port box, or one that holds no int, is stored as null; Validate then
                // rejects it because a null port turns into an empty string.
                int ftpPort;
                if (int.TryParse(FtpProt.Text.Trim(), out ftpPort))
                    displayPanelData.FtpPort = ftpPort;
                else
                    displayPanelData.FtpPort = null;

                if (detailCheckBox.IsChecked == true)
                {
                    // Mirrors the load rule in the constructor, so the flag round-trips as 1 or 0.
                    displayPanelData.CheckState = 1;
                }
                else
                {
                    displayPanelData.CheckState = 0;
                }

                //入力チェック
                if (Validate(displayPanelData))
                {
                    //OKボタン押下
                    this.DialogResult = true;
                    // Runs only after Validate has passed, and copies the checked clone into the
                    // caller's object. Setting DialogResult to true makes ShowDialog return true
                    // to the caller.
                    SetData();
                    this.Close();
                }
            }
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool Validate(DeliverPanelData data)
        {
            //パネル名必須チェック

            if (String.IsNullOrEmpty(data.Name))
            {
                // Checks run in order and stop at the first failure: one message is shown, false
                // is returned and the dialog stays open for correction.
                ShowMessageWindow(Properties.Resources.MESSAGE_PANEL_SETTING_NO_PANEL_NAME);
                return false;
            }

            //IPアドレス必須チェック
            if (String.IsNullOrEmpty(data.IpAddress))
            {
                ShowMessageWindow(Properties.Resources.MESSAGE_PANEL_SETTING_NO_IP_ADDRESS);
                return false;
            }

            //FPT接続ポートが空かとうかをチェック
            if (string.IsNullOrEmpty(data.FtpPort.ToString()))
            {
                //FPT接続ポートを入力必須チェックメッセージを表示
                ShowMessageWindow(Properties.Resources.ENTER_FTP_PORT_TNUMBER);
                return false;
            }

            //Ftpボートの範囲制限（1025～65535）をオペレーティング·システムが予約するが、それらのポートを使用して使用可能な数を制限し、許容。
            if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
                if (data.FtpPort < 1025 || data.FtpPort > 65535)
                {
                    // The range check applies only in Topaz mode. Colorado2 fixes the port at 21,
                    // and in any other mode every int passes. For example, port 80 in Topaz fails
                    // because 80 < 1025.
                    ShowMessageWindow(Properties.Resources.ENTER_FTP_PORT_TNUMBER);
                    return false;
                }
            // The duplicate test compares address strings exactly and skips the panel with the
            // same Id, so saving a panel again with its own unchanged address does not count as a
            // duplicate.
            var deliverPanelList = DeliverPanelManager.GetInstance().GetAllList(false);

            //IPアドレス重複チェック
            if (deliverPanelList.Exists(x => x.Id != data.Id && x.IpAddress == data.IpAddress))
            {
                ShowMessageWindow(Properties.Resources.MESSAGE_PANEL_SETTING_IP_ADDRESS_DUPLICATE);
                return false;
            }

            return true;
        }

        /// <summary>
        /// キャンセルボタン押下時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            //キャンセルボタン押下
            this.Close();
        }

        /// <summary>
        /// 入力情報反映
        /// </summary>
        private void SetData()
        {
            //データコピー
            if (originalData != null)
            {
                // With a null originalData nothing is copied, and the validated edits stay only in
                // the clone.
                originalData.copy(displayPanelData);
            }
        }

        /// <summary>
        /// 入力チェックメッセージ画面表示処理
        /// </summary>
        private void ShowMessageWindow(string message)
        {
            /*---------------------------------------------------------------------------
             * 画面情報を取得
             *-------------------------------------------------------------------------*/
            using (MessageWindow window = new MessageWindow())
            {
                /*---------------------------------------
                 * メッセージ設定画面設定
                 *-------------------------------------*/
                window.Owner = this;
                window.TextBlock_Message.Text = message;
                // The cancel button is hidden so the message has a single confirm button, and
                // Owner keeps the message above this dialog.
                window.Button_Cancel.Visibility = System.Windows.Visibility.Collapsed;

                /*---------------------------------------
                 * モーダルダイアログ表示
                 *-------------------------------------*/
                window.ShowDialog();

            }

        }

        private void PanelSettingWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        private void Label_Title_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //ウィンドウをドラッグ可能にする
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // DragMove throws InvalidOperationException unless the left button is down, which
                // is why the button state is checked first.
                DragMove();
            }
        }

        /// <summary>
        /// IPアドレスからMACアドレスを取得する
        /// </summary>
        /// <param name="p_IpAddress"></param>
        /// <returns></returns>
        public static String GetMac(String p_IpAddress)
        {
            //文字列をIPアドレスに変換
            System.Net.IPAddress tIpAddress;
            // Any string that does not parse as an IP address yields an empty string instead of an
            // ARP lookup.
            if (!System.Net.IPAddress.TryParse(p_IpAddress, out tIpAddress))
            {
                return "";
            }

            //IPアドレスをintで取得
            uint tDestIP = BitConverter.ToUInt32(tIpAddress.GetAddressBytes(), 0);

            // The address bytes are read into a uint, so on a little-endian machine they stay in
            // network order in memory as SendARP expects. tLen 6 is the buffer length in bytes
            // passed in, and the 8-byte ulong has room for a 6-byte address.
            ulong tMac = 0;
            uint tLen = 6;
            // The return code of SendARP is not read. tMac starts at 0, so if nothing is written
            // the result is 00-00-00-00-00-00. Otherwise the first six bytes of the ulong are
            // formatted as uppercase hex pairs joined by hyphens, for example 00-1A-2B-3C-4D-5E.
            SendARP(tDestIP, 0, ref tMac, ref tLen);

            //macをbyte[]方変換(byte[8])
            byte[] tMacHost = BitConverter.GetBytes(tMac);

            //0埋め（FE～0）されるので0～5までを使う
            //16進数変換したあとハイフン（-）で区切る
            return BitConverter.ToString(tMacHost, 0, 6);
        }

        /// <summary>
        /// Windows IP Helper call that resolves an IPv4 destination to a physical address by ARP; a
        /// SrcIP of 0 lets the system choose the source interface.
        /// </summary>
        [DllImport("Iphlpapi.dll")]
        public static extern uint SendARP(uint DestIP, uint SrcIP, ref ulong pMacAddr, ref uint PhyAddrLen);

        private void Ftp_Prot_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {

        }

    }
}
