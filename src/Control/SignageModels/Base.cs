/*
 * Provides the shared Telnet session logic for signage display models. The constructor opens a
 * TelnetConnection and logs in at once. Later queries go through GetInformation or SetInformation,
 * which call Login first so a dropped connection is authenticated again before the command is
 * written. Both helpers write one command line, read CRLF-terminated replies, keep only the first
 * space-separated token, and skip "WAIT" replies for up to a caller-given number of extra reads.
 * Errors other than AuthException are logged and swallowed there, so callers get an empty string
 * instead of an exception. Login sets the logined flag, Dispose clears it while closing the
 * connection, and the command methods at the end throw unless a subclass overrides them.
 */
using System;

using FTPContentDistributor.Log;
using FTPContentDistributor.MyException;
using MinimalisticTelnet;

namespace FTPContentDistributor.Control.SignageModels
{
    /// <summary>
    /// 各機種Telnetコントロールのベースクラス。
    /// </summary>
    class Base : IDisposable
    {
        #region 各Telnetコマンドのフィールド
        /// <summary>
        /// Telnetコマンドが失敗した際のリターン値
        /// </summary>
        public const string PowerStateError = "*";
        /// <summary>
        /// Telnetコマンド：パワー状態 スタンバイの場合の値
        /// </summary>
        public const string PowerStateStandby = "0";
        /// <summary>
        /// Telnetコマンド：パワー状態 アクティブの場合の値
        /// </summary>
        public const string PowerStateActive = "1";
        /// <summary>
        /// Telnetコマンド：パワー状態 ウエイトの場合の値
        /// </summary>
        public const string PowerStateWaiting = "2";

        /// <summary>
        /// Telnetコマンド：入力モード DVIの場合の値
        /// </summary>
        public const string InputDviMode = "1";
        /// <summary>
        /// Telnetコマンド：入力モード D-Sub(PC)の場合の値
        /// </summary>
        public const string InputDsubRgbMode = "2";
        /// <summary>
        /// Telnetコマンド：入力モード コンポーネントの場合の値
        /// </summary>
        public const string InputDsubComponent = "3";
        /// <summary>
        /// Telnetコマンド：入力モード ビデオの場合の値
        /// </summary>
        public const string InputDsubVideoMode = "4";
        /// <summary>
        /// Telnetコマンド：入力モード HDMI(AV)の場合の値
        /// </summary>
        public const string InputHdmiAvMode = "9";
        /// <summary>
        /// Telnetコマンド：入力モード HDMI(PC)の場合の値
        /// </summary>
        public const string InputHdmiPcMode = "10";
        /// <summary>
        /// Telnetコマンド：入力モード USB(Movie)の場合の値
        /// </summary>
        public const string InputUsbMode = "11";

        /// <summary>
        /// Telnetコマンド：メディアタイプ（USBメモリ）の場合の値
        /// </summary>
        public const string MediaTypeUsb = "0";
        /// <summary>
        /// Telnetコマンド：メディアタイプ（SDメモリ）の場合の値
        /// </summary>
        public const string MediaTypeSd = "1";
        /// <summary>
        /// Telnetコマンド：メディアタイプ（内蔵メモリ）の場合の値
        /// </summary>
        public const string MediaTypeInternal = "2";

        /// <summary>
        /// Telnetコマンド：FTPの設定値 有効
        /// </summary>
        public const string FtpOn = "1";
        /// <summary>
        /// Telnetコマンド：FTPの設定値 無効
        /// </summary>
        public const string FtpOff = "0";
        #endregion

        /// <summary>
        /// Telnetコマンド：実行コマンドの場合の値（JPG固定）
        /// </summary>
        public const string ATPL_JPG = "0";
        /// <summary>
        /// Telnetコマンド：実行コマンドの場合の値（WMV固定）
        /// </summary>
        public const string ATPL_WMV = "1";

        /// <summary>
        /// Telnet通信のタイムアウト（ms）
        /// </summary>
        protected const int TimeoutMs = 100;
        /// <summary>
        /// ログイン時のタイムアウト（ms）
        /// </summary>
        protected const int LoginTimeoutMs = 500;
        /// <summary>
        /// 応答時間が200msec以上かかるコマンド群
        /// </summary>
        protected const int ResponseLongtimeTimeouts = 200;

        /// <summary>
        /// Telnet操作のためのクライアント
        /// </summary>
        protected TelnetConnection telnetClient;

        /// <summary>
        /// ログインユーザ名
        /// </summary>
        protected string loginUserName;
        /// <summary>
        /// ログインパスワード
        /// </summary>
        protected string loginPasswd;
        /// <summary>
        /// ログイン済みフラグ
        /// </summary>
        protected bool logined;

        /// <summary>
        /// Telnetコマンドの統計成功のコード
        /// コマンドそのものの成否結果
        /// </summary>
        protected readonly string TelnetStatusOk = "OK";
        /// <summary>
        /// Telnetコマンドの統計エラーのコード
        /// 設定対象の値が異常である場合
        /// </summary>
        protected readonly string TelnetStatusERR = "ERR";
        /// <summary>
        /// Telnetコマンドの統計エラーのコード
        /// コマンドそのものが異常である場合
        /// </summary>
        protected readonly string TelnetStatusERR2 = "Command not recognized";
        /// <summary>
        /// Telnetコマンドの統計エラーのコード
        /// コマンドそのものが異常である場合
        /// </summary>
        protected readonly string TelnetStatusERR3 = "command error";

        /// <summary>
        /// Telnetクライアントを初期化し接続を開始する。
        /// </summary>
        /// <param name="ipAddress">接続先IPアドレス</param>
        /// <param name="userName">認証がかかる場合に使用するユーザ名</param>
        /// <param name="password">認証がかかる場合に使用するパスワード</param>
        /// <param name="ct">タイムアウト検知用のキャンセルトークン</param>
        /// <param name="retry">リトライ回数</param>
        /// <param name="retryDelayMs">リトライ間の待ち時間（ms）</param>
        /// <param name="port">ポート番号</param>
        /// <exception cref="FTPContentDistributor.MyException.AuthException">認証に失敗した場合</exception>
        public Base(string ipAddress, string userName, string password, System.Threading.CancellationToken ct, int retry, int retryDelayMs, int port = 10008)
        {
            DeveloperLogger.Debug(string.Format("Start connect Telnet.({0}@{1})", ipAddress, userName));
            // Passes TimeoutMs (100 ms) to the connection as its timeout, together with the
            // caller's cancellation token, retry count and retry delay.
            telnetClient = new TelnetConnection(ipAddress, port, ct, TimeoutMs, retry, retryDelayMs);
            loginUserName = userName;
            loginPasswd = password;

            // Null credentials become empty strings so Login always has strings to send, and a
            // caller that gives no credentials sends empty values.
            if(loginUserName == null)
            {
                DeveloperLogger.Debug("Specified Telnet user name to null.");
                loginUserName = string.Empty;
            }
            if(loginPasswd == null){
                DeveloperLogger.Debug("Specified Telnet password to null.");
                loginPasswd = string.Empty;
            }

            // Logs in immediately, so an AuthException from here means no instance is created. The
            // Telnet connection opened above is closed on that path, as on any failed login.
            try
            {
                // Login throws AuthException when the reply lacks "OK"; after a successful call,
                // logined stays true until Dispose.
                Login();
            }
            catch
            {
                // The bare catch handles every exception type from Login, not only AuthException.
                // `throw;` rethrows it with its original stack trace after the connection is
                // closed.
                telnetClient.Close();
                throw;
            }
        }

        /// <summary>
        /// 配信先のラベルの取得
        /// </summary>
        /// <returns>ラベルの文字列</returns>
        public virtual string GetMachineName()
        {

            DeveloperLogger.Debug("Get machine name.(INF1????)");
            // ResponseLongtimeTimeouts (200) is passed as the retry count, so GetInformation reads
            // up to 201 reply lines while the panel keeps answering WAIT.
            string res = this.GetInformation("INF1????", Base.ResponseLongtimeTimeouts);

            // GetInformation returns an empty string both when the panel gave no usable reply and
            // when it logged a non-auth exception, so every one of those cases becomes a
            // PanelException here.
            if (string.IsNullOrEmpty(res))
            {
                throw new PanelException(FTPContentDistributor.Properties.Resources.DELIVER_MSG_DETAIL_ERROR_GET_DATA_MODEL);
            }

            // The reply is already a first token from GetInformation, so for a typical reply like
            // "ABC" this second pass returns it unchanged.
            res = this.GetResponse(res);

            DeveloperLogger.Debug("Delivery panel name:" + res);

            return res;
        }

        /// <summary>
        /// Reduces a raw reply to its first word. It trims surrounding whitespace, including the
        /// CRLF, splits on single spaces and keeps token 0; for example "  OK 12\r\n" becomes "OK".
        /// Null or empty input is returned as is.
        /// </summary>
        private string GetResponse(string r)
        {
            if (!string.IsNullOrEmpty(r))
            {
                // Splitting always yields at least one element, so tokens[0] exists; input of only
                // spaces trims to "" and the result is "".
                string[] tokens = r.Trim().Split(' ');

                if (tokens.Length > 0)
                {
                    r = tokens[0];
                }
            }
            return r;
        }
        

        /// <summary>
        /// ログイン処理。
        /// 内容：ログイン状態の確認、ユーザ名の送信、パスワードの送信、ログインの結果判定
        /// </summary>
        /// <returns>ログインに成功した場合はtrue、失敗時はexceptionを返却</returns>
        /// <exception cref="FTPContentDistributor.MyException.AuthException">認証に失敗した場合</exception>
        public bool Login()
        {
            // Login is attempted again when logined is false or the connection no longer reports
            // itself connected, so a session that dropped is authenticated again on the next
            // command.
            if (!this.IsLogin())
            {
                DeveloperLogger.Debug(string.Format("Start login."));
                string result = telnetClient.Login(this.loginUserName, this.loginPasswd);
                // Success is any reply that contains "OK" anywhere, compared case-sensitively. Any
                // other reply ends in AuthException and leaves logined as it was.
                if (result.IndexOf(TelnetStatusOk) > -1)
                {
                    DeveloperLogger.Debug(string.Format("Success to Login."));
                    logined = true;
                }
                else {
                    DeveloperLogger.Debug(string.Format("Failed to login.({0})", result));
                    throw new AuthException(FTPContentDistributor.Properties.Resources.DELIVER_MSG_DETAIL_ERROR_TELNET_AUTH);
                }
            }

            // Reached only on success or when already logged in, so every call that does not throw
            // returns true.
            return logined;
        }

        /// <summary>
        /// Telnetの操作を行い、リターン値を返却する。
        /// </summary>
        /// <param name="s">送信する文字列</param>
        /// <param name="doubleReadRetry">送信後の読み取り回数・再度読み取ってリトライするのでリトライ回数＋１で読み込みを実行。</param>
        /// <returns>取得文字列</returns>
        /// <exception cref="FTPContentDistributor.MyException.AuthException">認証に問題あり</exception>
        protected string SetInformation(string s, int doubleReadRetry = 0)
        {
            // Stays empty if Login or the write fails, or if every read returned WAIT.
            string reply = string.Empty;
            try
            {
                // Login either returns true or throws, so this check only guards the normal path;
                // an AuthException passes through the catch below unchanged.
                if (this.Login())
                {
                    telnetClient.WriteLine(s);

                    // A negative count is clamped to 0, which still allows one read.
                    if (doubleReadRetry < 0) doubleReadRetry = 0;

                    // Runs doubleReadRetry + 1 reads. With 1, a first line "WAIT" and a second
                    // "OK" give "OK", while two "WAIT" lines give an empty string.
                    for (int i = 0; i <= doubleReadRetry; i++)
                    {
                        // GetTelnetReturn fills reply through ref up to the CRLF terminator. When
                        // it returns false the loop stops and reply is not cleared here, so it
                        // keeps whatever that call left in it.
                        if (!telnetClient.GetTelnetReturn(ref reply, "\r\n")) break;
                        reply = this.GetResponse(reply);
                        // WAIT is matched case-insensitively through ToUpper, and only against the
                        // first token.
                        if (!reply.ToUpper().Equals("WAIT"))
                        {
                            DeveloperLogger.Debug(reply);
                            break;
                        }
                        else 
                        {
                          // Cleared so that running out of reads after a WAIT returns an empty
                          // string instead of "WAIT".
                          reply = string.Empty;
                        }
                    }

                }


            }
            catch (AuthException)
            {
                // AuthException is rethrown so callers can tell an authentication failure apart
                // from the empty result of other errors.
                throw;
            }
            catch (Exception e)
            {
                // Every other exception, including ones from WriteLine or the reads, is logged
                // with an empty message and swallowed. The method then returns whatever reply held
                // at that point.
                DeveloperLogger.ErrorException("", e);
            }

            return reply;
        }

        /// <summary>
        /// Telnetの操作を行い、リターン値を返却する。
        /// </summary>
        /// <param name="s">送信する文字列</param>
        /// <param name="retry">送信後の読み取り回数</param>
        /// <returns>取得文字列</returns>
        /// <exception cref="FTPContentDistributor.MyException.AuthException">認証に問題あり</exception>
        protected string GetInformation(string s, int retry = 0)
        {
            string rawReply = string.Empty;
            string reply = string.Empty;
            try
            {
                if (this.Login())
                {
                    telnetClient.WriteLine(s);

                    // Same clamping as SetInformation: retry counts the extra reads after the
                    // first, so 0 or a negative value means one read.
                    if (retry < 0) retry = 0;

                    for (int i = 0; i <= retry; i++)
                    {
                        // The raw reply goes into rawReply and only its first token into reply,
                        // which is what gets returned.
                        if (!telnetClient.GetTelnetReturn(ref rawReply, "\r\n")) break;
                        // Only a completed read sets reply, so a read that fails on any pass
                        // leaves reply empty, whether it was never set or was cleared after a
                        // WAIT.
                        reply = this.GetResponse(rawReply);
                        if (!reply.ToUpper().Equals("WAIT"))
                        {
                            DeveloperLogger.Debug(reply);
                            break;
                        }
                        else {
                            // Both buffers are cleared, so ending the loop on a WAIT returns an
                            // empty string.
                            rawReply = string.Empty;
                            reply = string.Empty;
                        }
                    }
                    
                }


            }
            catch (AuthException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Non-auth failures are logged and turned into the empty return value, which
                // GetMachineName reports as a PanelException.
                DeveloperLogger.ErrorException("", e);
            }

            return  reply;
        }

        /// <summary>
        /// Telnetコマンドを作成する
        /// </summary>
        /// <param name="cmd">コマンドのひな形</param>
        /// <param name="data">設定する値</param>
        /// <returns>作成したコマンド</returns>
        protected string MakeCommand(string cmd, string data)
        {
            // data is trimmed first, so surrounding spaces do not count toward the length taken
            // from the template; null data throws NullReferenceException here.
            data = data.Trim();
            string res = cmd;
            //cmdの末尾からdataの長さ分を除去する
            res = res.Substring(0, res.Length - data.Length);
            
            // The template's last data.Length characters are replaced by data, so the result keeps
            // the template's length; for example cmd "ABCD0000" and data "12" give "ABCD0012".
            // Data longer than cmd makes Substring throw ArgumentOutOfRangeException.
            return string.Format("{0}{1}",res, data);
        }

        /// <summary>
        /// ログイン状態を確認する
        /// </summary>
        /// <returns>state:true = ログイン状態、state:False = ログアウト状態</returns>
        public bool IsLogin()
        {
            bool ret = false;
            // A login counts only while the client exists and reports a live connection; logined
            // alone is not enough.
            if (telnetClient != null && telnetClient.IsConnected)
            {
                if (logined)
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 破棄処理
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the disposing path touches the TelnetConnection. Resetting logined makes a
            // later IsLogin return false even before any connection check.
            if (disposing && telnetClient != null)
            {
                DeveloperLogger.Debug("Telnet disconnected.");
                this.telnetClient.Close();
                this.logined = false;
            }
        }
        
        /// <summary>
        /// IDisposable.Disposeの実装。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared in this class, so SuppressFinalize has an effect only if a
            // subclass adds one.
            GC.SuppressFinalize(this);
        }

        #region TelnetのAPIコマンド 一覧

        #region コントロールのメニューバー一覧
        /// <summary>
        /// メディアプレイヤーのタイプをステータス監視に基づき返却する（内蔵メモリ、外部記憶装置（USBメモリほか））。
        /// </summary>
        /// <returns>Telnet制御で返却した結果の文字データ</returns>
        public virtual string CheckMediaType()
        {
            // The base version throws NotImplementedException, so this command works only through
            // a subclass override; each command method below follows the same pattern.
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// コンテンツをループ再生するための設定をする（リピート）。
        /// </summary>
        /// <param name="checkMode">データを転送し、再生させるメディアの種類（内蔵メモリ、外部記憶装置（USBメモリほか））。</param>
        /// <returns>Telnet制御で返却した結果の文字データ</returns>
        public virtual string SetAutoplayMode(string checkMode)
        {
            throw new System.NotImplementedException();
        }
        #endregion

        #region 状態取得・設定系コマンド
        /// <summary>
        /// 現在の電源モードを返却する（スタンバイ、アクティブ等）。
        /// </summary>
        /// <returns>Telnet制御で返却した結果の文字データ</returns>
        public virtual string GetPowerState()
        {
            // An override's result can be compared with PowerStateStandby, PowerStateActive,
            // PowerStateWaiting or PowerStateError.
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 現在の入力の状態を取得する（DVI、デジタルRGB等）。
        /// </summary>
        /// <returns>Telnet制御で返却した結果の文字データ</returns>
        public virtual string GetInputMode()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 現在のFTPの設定（対応不可能、有効、無効）を取得する。
        /// </summary>
        /// <returns>Telnet制御で返却した結果の文字データ</returns>
        public virtual string GetFtpOnOff()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 現在のNTPの設定を取得する。
        /// </summary>
        /// <returns>Telnet制御で返却した結果の文字データ</returns>
        public virtual string GetNtpOnOff()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// ログとして、配信先の機種（ソフト名）をコマンドログに残す。
        /// </summary>
        /// <returns>Telnet制御で返却した結果の文字データ</returns>
        public virtual string LoggingMonitorFirmVersion()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// ディスプレイがファイル配信制御に対応しているかをTelnet経由にて判定する。
        /// </summary>
        public virtual void CheckFtpSupport()
        {
            // Calling this without an override throws NotImplementedException.
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// ディスプレイ内部のメディアプレイヤーアプリケーションをリセットする。
        /// </summary>
        public virtual void ResetMediaPlayer()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// ディスプレイ内部のメディアプレイヤーアプリケーションのリセット完了を待つ（機種により、リセット自体は終了しても、再配信が実施できない機種が存在するため）。
        /// </summary>
        public virtual void WaitAfterResetMediaPlayer()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// ディスプレイ内部のメディアプレイヤーアプリケーションのリセット完了をチェックする。
        /// </summary>
        /// <returns>true：リセットが完了している false:リセット未完了</returns>
        public virtual bool IsWaitAfterResetMediaPlayer()
        {
            throw new System.NotImplementedException();
        }
        #endregion

        #region 状態設定系コマンド
        /// <summary>
        /// 電源状態を設定する。
        /// </summary>
        /// <param name="state">アクティブに移行する場合は"1"</param>
        /// <returns>設定結果</returns>
        public virtual bool SetPowerState(string state)
        {
            // An override receives one of the PowerState* values. Without one, the call throws
            // instead of returning false.
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 入力状態を設定する。
        /// </summary>
        /// <param name="mode">USBに移行する場合は"11"</param>
        /// <returns>設定結果</returns>
        public virtual bool SetInputMode(string mode)
        {
            // An override receives one of the Input* constants, such as InputHdmiPcMode "10".
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// デバイスの時刻を設定する。
        /// </summary>
        /// <param name="date">設定する時刻</param>
        public virtual void SetDate(DateTime date)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 再生タイプを取得する。
        /// </summary>
        /// <returns>Telnet制御で返却した結果の文字データ</returns>
        public virtual string GetPlayType()
        {
            throw new System.NotImplementedException();
        }
        
        #endregion

        #region メディアプレイヤー操作類
        /// <summary>
        /// 操作のロックをかける。
        /// </summary>
        public virtual void LockMedialPalyer()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// メディアプレイヤーを停止させる。
        /// </summary>
        public virtual void StopMedialPalyer()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// メディアプレイヤーを起動させる。
        /// </summary>
        public virtual void StartMedialPalyer()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 操作のロックを解除する。
        /// </summary>
        public virtual void UnlockMedialPalyer()
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// telnet切断
        /// </summary>
        public virtual void TelnetClose()
        {
            // The base version throws, while Dispose closes the connection directly and does not
            // call this method.
            throw new System.NotImplementedException();
        }
        #endregion

        #region スライドデッキを搭載する機種の共通コマンド類
        /// <summary>
        /// アプリケーション名をコマンドログに残す。
        /// </summary>
        /// <returns>アプリケーション名</returns>
        public virtual string GetApplicationName()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// メディアプレイヤー（MPFG）のプロセス起動チェック。
        /// </summary>
        /// <returns>起動フラグ文字列 0：停止中；1：起動中</returns>
        public virtual string GetMPFGState()
        {
            // As with the other command methods, calling this without an override throws
            // NotImplementedException.
            throw new System.NotImplementedException();
        }
        #endregion
        #endregion
    }
}
