/*
 * Delivers a content list to signage panels and records a delivery-log entry for each attempt; it
 * also copies a content list to a USB drive and runs panel connection tests. Per panel,
 * SendToPanel reads model and state over short Telnet sessions, uploads files over FTP, then opens
 * a new Telnet session to swap the play folder and restart the player. Its finally block deletes
 * the temporary FTP folder and restores power and input mode. The static flags ScheduleTime and
 * NotClockSetting are set while adjusting the panel clock and read later in the same delivery.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using FTPContentDistributor.Control;
using FTPContentDistributor.Control.SignageModels;
using FTPContentDistributor.Log;
using FTPContentDistributor.MyException;
using FTPContentDistributor.Properties;
using FTPContentDistributor.Util;
using FTPContentDistributor.View;

namespace FTPContentDistributor.Model
{
    /// <summary>
    ///  配信専用のクラス
    /// </summary>
    class Deliver
    {
         //プロトコル-3用
        public const string MPGPReturn_NoPlay = "0";	//プレーリストが選択不可
        /// <summary>
        /// Values 1 to 7 are tested as one group in SendToPanel: a panel reporting any of them has
        /// its player stopped only when the dialog's play type is a schedule and the panel clock
        /// was set.
        /// </summary>
        public const string MPGPReturn_Schedule1 = "1";	//機器内スケジュール1を使用
        public const string MPGPReturn_Schedule2 = "2";	//機器内スケジュール2を使用
        public const string MPGPReturn_Schedule3 = "3";	//機器内スケジュール3を使用
        public const string MPGPReturn_Schedule4 = "4";	//機器内スケジュール4を使用
        public const string MPGPReturn_Schedule5 = "5";	//機器内スケジュール5を使用
        public const string MPGPReturn_Schedule6 = "6";	//機器内スケジュール6を使用
        public const string MPGPReturn_Schedule7 = "7";	//機器内スケジュール7を使用
        public const string MPGPReturn_OtherPlay = "8";	//指示可能なコンテンツを使用
        public const string MPGPReturn_AutoPlay = "9";	//オートメディアを使用
        //プロトコル-3用
        public const string FirmwareVersion = "102034";//マニュアル上設定可能なソフトバージョン
        public const string AFAPReturn_Etc = "0";//自動再生機能無し端末
        public const string AFAPReturn_MediaPlayer = "1";//自動再生機能有りメディアプレイヤー採用端末
        /// <summary>
        /// Compared with the string GetNtpOnOff returns; only the exact value "0" lets the panel
        /// clock be set, and any other reply is treated as NTP on.
        /// </summary>
        public const string NTPReturn_Off = "0";
        public const string NTPReturn_On = "1";

        //Limit of video players on autoplay supported panels
        private const int MaxFiles = 30;

        //メディアプレーヤー配信判定
        public static bool ScheduleTime = false;
        /// <summary>
        /// Reset at the start of each SendToPanel and set only when the panel refuses a clock
        /// change; it adds the no-clock note to the result detail. Being static, every instance
        /// shares it.
        /// </summary>
        public static bool NotClockSetting = false;

        /// <summary>
        /// Holds the model reported by the latest Telnet connect; SendToPanel clears it to null
        /// first, and ConnectionTest also overwrites it.
        /// </summary>
        public string MachieName = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Deliver()
        {
        }

        /// <summary>
        /// 配信
        /// </summary>
        /// <param name="reserveData">配信スケジュール情報</param>
        /// <param name="ct">キャンセルトークン</param>
        public List<DeliverLogData> Send(ReserveData reserveData, CancellationToken ct)
        {
            // One entry per panel, in the order of reserveData.PanelIds; a panel that fails still
            // adds its own failure entry.
            var logList = new List<DeliverLogData>();
            try
            {
                // Copied to a list once so the count check and the loop see the same set of IDs.
                var panelIds = reserveData.PanelIds.ToList();
                if (panelIds.Count > 0)
                {
                    foreach (int panelId in panelIds)
                    {

                        // Null delegates are passed because this path has no progress window;
                        // SendToPanel swaps them for no-op delegates.
                        logList.Add(SendToPanel(reserveData, panelId, ct, null, null));
                        // パネルとの通信が同時実行になる場合があるので、実験結果に合わせて1つ処理後スリープを入れて、同時実行にならやないようにします。（パネルによっては100msだと同時に接続してくるため400ms）
                        // なお、配信ログでの失敗パネルは、配信時刻の近いログから先に表示される（配信時刻がほとんど同じ場合は内の順番は不定）。
                        System.Threading.Thread.Sleep(400);
                    }
                }
                else
                {
                    // 配信失敗ログ　配信パネルが1件も選択されてない
                    logList.Add(GetNotDeliverPanelResult(reserveData));
                }
            }
            catch (System.Exception ex)
            {
				// Only exceptions escaping SendToPanel reach here; the entries already collected
				// are still returned.
				FTPContentDistributor.Log.DeveloperLogger.ErrorException("", ex);
            }
            // Empty only if an exception escaped before the first panel finished; with no panels
            // selected it holds the single failure entry.
            return logList;
        }

        /// <summary>
        /// 配信
        /// </summary>
        /// <param name="reserveData">配信スケジュール情報</param>
        /// <param name="panelId">パネルID</param>
        /// <param name="ct">キャンセルトークン</param>
        /// <param name="updateProgress">プログレス進捗</param>
        public DeliverLogData SendToPanel(ReserveData reserveData, int panelId, CancellationToken ct, MessageWindow.ProgressMessageDelegate updateProgress, MessageWindow.ProgressPercentDelegate updatePercent)
        {
            // Replacing null with an empty delegate lets every later progress call run without a
            // null check.
            if (updateProgress == null) updateProgress = delegate { };
            if (updatePercent == null) updatePercent = delegate { };

            updateProgress(this, panelId, Resources.DELIVER_PROGRESS_PREPAIRING);
            updatePercent(this, panelId, 10);

            DeveloperLogger.Debug("( Deliver start )==============================>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>=====");
            // Stays null until MakeLogdata runs, so an exception in the two lookups above reaches
            // SetResult with a null entry.
            var result = (DeliverLogData)null;
            // 転送先ディレクトリ削除フラグ
            var dirClearFlag = false;
			// dirClearFlag means an FTP login succeeded and cleanup is owed; dirReflected means
			// the new folder was swapped in; dirClearSuccess means the clear and upload both
			// passed.
			var dirReflected = false;
			var dirClearSuccess = false;
			// Cleared only when the player could not be started; this stops the finally block from
			// turning the media-play error into an OK result.
			var deliverResultOk = true;

            // These stay empty unless the chosen protocol reads them; empty power and input values
            // make SignagePreControl and SignageAfterControl leave the panel alone.
            var powerState = string.Empty;
            var inputMode = string.Empty;
            var mediaType = string.Empty;
            var ftpOnOff = string.Empty;

            var deliverPanelData = (DeliverPanelData)null;
            var contentsData = (ContentsList)null;

            // Cleared so a model from an earlier delivery is never reused for this panel.
            MachieName = null;
            // Must be reset before any SetMonitorDate call, because that call only ever sets it to
            // true.
            NotClockSetting = false;
            var sc = Control.SettingManager.GetInstance();
            sc.GetData(false);

            string MPFGState = string.Empty;
            // Protocol-1 overwrites this when its first Telnet session closes, to space the next
            // Telnet connection at least defaultWaitTimeMilli apart.
            DateTime PrevTime = DateTime.Now;
            // Gap kept between consecutive Telnet and FTP sessions to the same panel.
            var defaultWaitTimeMilli = 400;

            try
            {
                // Both lookups run inside the try, so a failing lookup is logged as a general
                // error rather than ending the caller.
                contentsData = Control.ContentsListManager.GetInstance().GetContentsList(reserveData.ContentsListId);
                deliverPanelData = DeliverPanelManager.GetInstance().GetPanelData(panelId);

                DeveloperLogger.Debug(string.Format("Start Delivery >> Reserve:{0} / Delivery panel:{1} / Content:{2} / IP:{3}",
                    reserveData.Name,
                    deliverPanelData.Name,
                    contentsData.Name,
                    deliverPanelData.IpAddress));

                //配信ログ作成
                result = MakeLogdata(reserveData, contentsData, deliverPanelData);

                //コンテンツなしの場合
                if (contentsData.GetContents().Count <= 0)
                {
                    // A list with zero files is rejected before any network traffic; the finally
                    // block still runs, but the final AddLog and 100% progress below are skipped
                    // by this return.
                    DeliverLogger.GetInstance().SetResult(
                        result, DeliverLogger.DeliverResult.RESULT_ERROR_DELIVER, Resources.DELIVER_MSG_DETAIL_ERROR_NOT_CONTENTS);
                    return DeliverLogger.GetInstance().AddLog(result);
                }

                //キャンセル
                if (ct.IsCancellationRequested == true)
                {
                    // Checked once before connecting; later cancellation is caught through
                    // CancelException or the checks after each FTP block.
                    DeliverLogger.GetInstance().SetResult(result, DeliverLogger.DeliverResult.RESULT_CANCEL, Resources.DELIVER_MSG_RESULT_CANCEL_DETAIL);
                    return DeliverLogger.GetInstance().AddLog(result);
                }

                // Power and input state in the paths below are read into powerState and inputMode
                // instead.
                var originalPowerState = string.Empty;
                var originalInputMode = string.Empty;
                //モデル名取得
                var firm = string.Empty;
                // Numeric firmware text compared against FirmwareVersion to choose protocol-3 or
                // protocol-2.
                var malleableColoradoID = string.Empty;
                if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
                {
                    // First, short session only reads the model name and firmware string; it is
                    // closed before the FTP work starts.
                    using (var checkFirmSessionTelnet = new SignageTelnetClient(
                        MachieName,
                        deliverPanelData.IpAddress,
                        deliverPanelData.TelnetUserName,
                        deliverPanelData.TelnetPassword,
                        ct,
                        ApplicationConfig.RetryCount,
                        ApplicationConfig.RetryDelayMs, 10008))
                    {
                        MachieName = checkFirmSessionTelnet.ConnectModel;
                        firm = checkFirmSessionTelnet.LoggingMonitorFirmVersion();
                    }
                    // A model outside TopazName skips both protocols and ends in the else branch
                    // below, where no OK result is ever set.
                    if (ApplicationConfig.TopazName.Contains(MachieName))
                    {
                        if (MachieName == "PN-B401" || MachieName == "PN-B501" || MachieName == "PN-M401" || MachieName == "PN-M501")
                        {
                            malleableColoradoID = firm.Substring(0, 10);
                            malleableColoradoID = System.Text.RegularExpressions.Regex.Replace(malleableColoradoID, "[.]", "");
                        }
                        else
                        {
                            // Using FirmwareVersion itself makes the comparison below equal, so
                            // every TopazName model outside the four listed names always takes
                            // protocol-3.
                            malleableColoradoID = FirmwareVersion;
                        }

                        //ファーム比較
                        if (int.Parse(FirmwareVersion) <= int.Parse(malleableColoradoID))
                        {
                            //機能切替（プロトコル3)
                            DeveloperLogger.Debug("Protocol-3");

                            // Holds the play type the panel reports once the player is locked.
                            var PlayType = string.Empty;
                            // The play type chosen in the settings dialog, turned into the same
                            // one-digit strings as the MPGPReturn constants.
                            var playTypeIndex = View.DeliverSettingDialog.PlayTypeIndex.ToString();

                            //自動再生初期化状態確認　============自動
                            using (var checkAFAPSessionTelnet = new SignageTelnetClient(
                                MachieName,
                                deliverPanelData.IpAddress,
                                deliverPanelData.TelnetUserName,
                                deliverPanelData.TelnetPassword,
                                ct,
                                ApplicationConfig.RetryCount,
                                ApplicationConfig.RetryDelayMs, 10008))
                            {
                                // The two-argument overload may decline to set the clock when NTP
                                // is on, which leaves ScheduleTime false and NotClockSetting true.
                                SetMonitorDate(checkAFAPSessionTelnet, MachieName);
                                checkAFAPSessionTelnet.CheckFtpSupport();
                                mediaType = checkAFAPSessionTelnet.CheckMediaType();

                                // "1" selects the path that controls the media player; any other
                                // value still swaps the folder but records a media-play error.
                                MPFGState = checkAFAPSessionTelnet.GetMPFGState();
                            }

                            // Pause between closing the Telnet session and opening FTP on the same
                            // panel.
                            System.Threading.Thread.Sleep(defaultWaitTimeMilli);

                            //ファイルアップロード
                            using (var ftp = new SignageFtpClient(
                                deliverPanelData.IpAddress,
                                deliverPanelData.FtpUserName,
                                deliverPanelData.FtpPassword,deliverPanelData.FtpPort))
                            {
                                // Reset before login so a failed login leaves the reflect step
                                // below skipped.
                                dirClearSuccess = false;
                                // When Login returns false no exception is thrown, nothing is
                                // reflected, and the result is left as it was, so the finally
                                // block never marks it OK.
                                if (ftp.Login(ApplicationConfig.RetryCount, ApplicationConfig.RetryDelayMs, ct))
                                {
                                    //ftpログインに成功した時点でdirClearFlagをTrueにする。
                                    //ftpのクリアフォルダ等に失敗してもdirClearSuccussでクリアフラグを管理している
                                    dirClearFlag = true;
                                    // Clears the panel's content folder and uploads every file;
                                    // false from either step raises a DeliverException with an
                                    // empty message, logged as a delivery error.
                                    dirClearSuccess = FtpDeliverSequence(ftp, contentsData.GetContents(), ct, panelId, updateProgress, updatePercent);
                                    if (!dirClearSuccess)
                                    {
                                        throw new DeliverException(string.Empty);
                                    }
                                }

                                //コンテンツ反映　============自動
                                if (dirClearSuccess == true)
                                {
                                    // Reflect stage; progress moves to 90% and then 95% in the
                                    // finally block.
                                    updateProgress(this, panelId, Resources.DELIVER_PROGRESS_REFLECTING);
                                    updatePercent(this, panelId, 90);

                                    // A new Telnet session is opened for the reflect stage,
                                    // separate from the read-only session used earlier.
                                    using (var maidaPlayerTelnet = new SignageTelnetClient(
                                        MachieName,
                                        deliverPanelData.IpAddress,
                                        deliverPanelData.TelnetUserName,
                                        deliverPanelData.TelnetPassword,
                                        ct,
                                        ApplicationConfig.RetryCount,
                                        ApplicationConfig.RetryDelayMs, 10008))
                                    {
                                        // The inner finally waits after the player reset only if
                                        // the folder swap completed, then closes the session.
                                        try
                                        {
                                            // Locking before reading the play type keeps the
                                            // player from changing state while it is stopped and
                                            // the folder swapped.
                                            if (MPFGState == "1")
                                            {
                                                //メディアプレイヤーを禁止にする
                                                maidaPlayerTelnet.LockMedialPalyer();

                                                // Decides whether the running player is stopped
                                                // before the folder swap; e.g. panel "3" with dialog
                                                // "2" and ScheduleTime true stops it, while panel
                                                // "0" or NTP on does not.
                                                PlayType = maidaPlayerTelnet.GetPlayType();

                                                if (PlayType.Equals(Deliver.MPGPReturn_AutoPlay))
                                                {
                                                    if (playTypeIndex.Equals(Deliver.MPGPReturn_AutoPlay))
                                                    {
                                                        // 9 オートメディア使用中で設定も9の場合は停止する
                                                        maidaPlayerTelnet.StopMedialPalyer();
                                                    }
                                                }
                                                else if (PlayType.Equals(Deliver.MPGPReturn_OtherPlay))
                                                {
                                                    // 8 指示可能なコンテンツを使用
                                                    maidaPlayerTelnet.StopMedialPalyer();
                                                }
                                                else if (PlayType.Equals(Deliver.MPGPReturn_Schedule1) ||
                                                    PlayType.Equals(Deliver.MPGPReturn_Schedule2) ||
                                                    PlayType.Equals(Deliver.MPGPReturn_Schedule3) ||
                                                    PlayType.Equals(Deliver.MPGPReturn_Schedule4) ||
                                                    PlayType.Equals(Deliver.MPGPReturn_Schedule5) ||
                                                    PlayType.Equals(Deliver.MPGPReturn_Schedule6) ||
                                                    PlayType.Equals(Deliver.MPGPReturn_Schedule7))
                                                {
                                                    // 設定がスケジュールで、パネル時刻を設定済みの場合は停止する
                                                    if (playTypeIndex != Deliver.MPGPReturn_AutoPlay &&
                                                        playTypeIndex != Deliver.MPGPReturn_OtherPlay &&
                                                        playTypeIndex != Deliver.MPGPReturn_NoPlay &&
                                                        ScheduleTime == true)
                                                    {
                                                        // The schedule case needs ScheduleTime, because
                                                        // without a set clock the panel would not play on
                                                        // the delivered schedule.
                                                        maidaPlayerTelnet.StopMedialPalyer();
                                                    }
                                                }

                                                // Puts the panel into standby only if a power state
                                                // was read, then swaps the play folder; powerState
                                                // is never read on this path, so power is left
                                                // unchanged.
                                                SignagePreControl(maidaPlayerTelnet, ftp, powerState, inputMode, MachieName, reserveData.nPlayFolder);

                                                //メディアプレイヤーを再生

                                                maidaPlayerTelnet.StartMedialPalyer();
                                                //メディアプレイヤーの禁止を解除
                                                maidaPlayerTelnet.UnlockMedialPalyer();

                                                // Marks success for the finally blocks: the wait
                                                // after reset runs and, if deliverResultOk is still
                                                // true, the result becomes OK.
                                                dirReflected = true;
                                            }
                                            else
                                            {
                                                // The folder is swapped even though the player
                                                // cannot be started, so the delivered files are in
                                                // place on the panel.
                                                SignagePreControl(maidaPlayerTelnet, ftp, powerState, inputMode, MachieName, reserveData.nPlayFolder);
                                                // The detail names the model and media type, and
                                                // adds the clock note when NTP prevented setting the
                                                // panel date.
                                                if (NotClockSetting == true)
                                                {
                                                    // 配信失敗
                                                    SetDeliverReuslt(result, DeliverLogger.DeliverResult.RESULT_ERROR_MEDIA_PLAY, string.Format("[{0}]{1}\n{2}{3}", MachieName, mediaType, Resources.MEDIA_PLAY_NOTWORKING, Resources.MEDIA_PLAY_NOT_CLOCK_SETTING));

                                                }
                                                else
                                                {
                                                    // 配信失敗
                                                    SetDeliverReuslt(result, DeliverLogger.DeliverResult.RESULT_ERROR_MEDIA_PLAY, string.Format("[{0}]{1}\n{2}", MachieName, mediaType, Resources.MEDIA_PLAY_NOTWORKING));
                                                }
                                                DeveloperLogger.Debug("Panel Status Error：" + DeliverLogger.DeliverResult.RESULT_ERROR_MEDIA_PLAY + "," + string.Format("[{0}]{1}{2}", MachieName, mediaType, Resources.MEDIA_PLAY_NOTWORKING));

                                                // Set true so the wait after reset still runs;
                                                // deliverResultOk false keeps this error from being
                                                // overwritten with OK.
                                                dirReflected = true;
                                                deliverResultOk = false;
                                            }
                                        }
                                        finally
                                        {
                                            // Waits only after a completed swap; an exception
                                            // before that closes the session at once.
                                            if (dirReflected == true)
                                            {
                                                maidaPlayerTelnet.WaitAfterResetMediaPlayer();
                                            }

                                            maidaPlayerTelnet.Dispose();
                                        }
                                    }

                                    // Gap before the finally block's cleanup FTP session.
                                    System.Threading.Thread.Sleep(defaultWaitTimeMilli);
                                }
                            }

                            //キャンセル
                            if (ct.IsCancellationRequested == true)
                            {
                                //キャンセルの場合は処理を終了する
                                dirReflected = false;
                            }
                        }
                        else
                        {
                            // 機能切替（プロトコル2)
                            DeveloperLogger.Debug("Protocol-2");

                            //初期化
                            using (var telnet = new SignageTelnetClient(
                                MachieName,
                                deliverPanelData.IpAddress,
                                deliverPanelData.TelnetUserName,
                                deliverPanelData.TelnetPassword,
                                ct,
                                ApplicationConfig.RetryCount,
                                ApplicationConfig.RetryDelayMs, 10008))
                            {
                                // The one-argument overload sets the clock whenever
                                // AdjustPanelDate is on, with no NTP check.
                                SetMonitorDate(telnet);
                                telnet.CheckFtpSupport();
                                mediaType = telnet.CheckMediaType();
                                // Saved for SignagePreControl and for restoring power in the
                                // finally block.
                                powerState = telnet.GetPowerState();
                                // The reply is not kept; protocol-2 always stops the player
                                // without reading its play type.
                                telnet.GetPlayType();
                            }

                            System.Threading.Thread.Sleep(defaultWaitTimeMilli);

                            //ファイルアップロード
                            using (var ftp = new SignageFtpClient(
                                deliverPanelData.IpAddress,
                                deliverPanelData.FtpUserName,
                                deliverPanelData.FtpPassword,deliverPanelData.FtpPort))
                            {
                                // Same login, clear and upload sequence as protocol-3; a false
                                // Login skips reflection without an error.
                                dirClearSuccess = false;
                                if (ftp.Login(ApplicationConfig.RetryCount, ApplicationConfig.RetryDelayMs, ct))
                                {
                                    //ftpログインに成功した時点でdirClearFlagをTrueにする。
                                    //ftpのクリアフォルダ等に失敗してもdirreflectでクリアフラグを管理している
                                    dirClearFlag = true;
                                    // False from clearing or uploading raises DeliverException
                                    // with an empty message.
                                    dirClearSuccess = FtpDeliverSequence(ftp, contentsData.GetContents(), ct, panelId, updateProgress, updatePercent);
                                    if (!dirClearSuccess)
                                    {
                                        // Thrown after dirClearFlag is already set, so the finally
                                        // block still deletes the temporary folder and restores
                                        // power.
                                        throw new DeliverException(string.Empty);
                                    }
                                }

                                //コンテンツ反映
                                if (dirClearSuccess == true)
                                {
                                    updateProgress(this, panelId, Resources.DELIVER_PROGRESS_REFLECTING);
                                    updatePercent(this, panelId, 90);

                                    // Protocol-2 always locks and stops the player before the
                                    // swap, whatever play type the panel is in.
                                    using (var maidaPlayerTelnet = new SignageTelnetClient(
                                        MachieName,
                                        deliverPanelData.IpAddress,
                                        deliverPanelData.TelnetUserName,
                                        deliverPanelData.TelnetPassword,
                                        ct,
                                        ApplicationConfig.RetryCount,
                                        ApplicationConfig.RetryDelayMs, 10008))
                                    {
                                        // If any step throws, dirReflected stays false and the
                                        // inner finally skips the wait after reset.
                                        try
                                        {
                                            // メディアプレイヤー禁止状態に変更
                                            maidaPlayerTelnet.LockMedialPalyer();
                                            // メディアプレイヤーを停止に
                                            maidaPlayerTelnet.StopMedialPalyer();

                                            //成功したファイルを転送対象とする
                                            SignagePreControl(maidaPlayerTelnet, ftp, powerState, inputMode, MachieName, reserveData.nPlayFolder);

                                            //メディアプレイヤーを再生
                                            maidaPlayerTelnet.StartMedialPalyer();
                                            //メディアプレイヤーの禁止を解除
                                            maidaPlayerTelnet.UnlockMedialPalyer();

                                            // Nothing on this path clears deliverResultOk, so a
                                            // completed swap ends as OK unless the finally block
                                            // records an error.
                                            dirReflected = true;
                                        }
                                        finally
                                        {
                                            // WaitAfterResetMediaPlayer runs only after the player
                                            // was restarted.
                                            if (dirReflected == true)
                                            {
                                                maidaPlayerTelnet.WaitAfterResetMediaPlayer();
                                            }

                                            maidaPlayerTelnet.Dispose();
                                        }
                                    }

                                    // Gap before the cleanup FTP session opened in the finally
                                    // block.
                                    System.Threading.Thread.Sleep(defaultWaitTimeMilli);
                                }
                            }

                            //キャンセル
                            if (ct.IsCancellationRequested == true)
                            {
                                //キャンセルの場合は処理を終了する
                                dirReflected = false;
                            }
                        }
                    }
                    else
                    {
                        // A model in Colorado2Name is known but refused in this mode; it is
                        // reported as a panel error.
                        if (ApplicationConfig.Colorado2Name.Contains(MachieName))
                        {
                            // 配信失敗
                            DeveloperLogger.Debug(DeliverLogger.DeliverResult.RESULT_ERROR_PANEL + ":" + string.Format("{0}[{1}]{2}", Resources.DELIVER_MSG_DETAIL_ERROR_PANEL_NOT_SUPPORT, MachieName, Resources.STRING_PUNCTUATION));

                            // Recorded directly on the entry; with dirReflected false the finally
                            // block leaves it unless cancellation was requested.
                            DeliverLogger.GetInstance().SetResult(
                                result,
                                DeliverLogger.DeliverResult.RESULT_ERROR_PANEL,
                                string.Format("{0}[{1}]{2}", Resources.DELIVER_MSG_DETAIL_ERROR_PANEL_NOT_SUPPORT, MachieName, Resources.STRING_PUNCTUATION));
                        }
                        else
                        {
                            // Only a debug line is written for an unknown model, and no result is
                            // set here.
                            DeveloperLogger.Debug("Unknown equipment name.");
                        }

                    }
                }
                else
                {
                    // 機能切替（プロトコル1)
                    DeveloperLogger.Debug("Protocol-1");

                    // Non-Topaz mode reads everything in one session: model, clock, firmware, FTP
                    // support, media type, power and input mode.
                    using (var checkFirmSessionTelnet = new SignageTelnetClient(
                        MachieName,
                        deliverPanelData.IpAddress,
                        deliverPanelData.TelnetUserName,
                        deliverPanelData.TelnetPassword,
                        ct,
                        ApplicationConfig.RetryCount,
                        ApplicationConfig.RetryDelayMs, 10008))
                    {

                        // MachieName starts as null, so the client is built without a model and
                        // this property supplies it.
                        MachieName = checkFirmSessionTelnet.ConnectModel;
                        SetMonitorDate(checkFirmSessionTelnet);
                        // The firmware string is only logged here; protocol-1 does no firmware
                        // comparison.
                        checkFirmSessionTelnet.LoggingMonitorFirmVersion();
                        checkFirmSessionTelnet.CheckFtpSupport();
                        mediaType = checkFirmSessionTelnet.CheckMediaType();
                        powerState = checkFirmSessionTelnet.GetPowerState();
                        inputMode = checkFirmSessionTelnet.GetInputMode();
                    }

                    // Time stamp taken after the session closes, so the wait below measures from
                    // the end of that connection.
                    PrevTime = DateTime.Now;

                    // A model in TopazName is refused in non-Topaz mode, mirroring ConnectionTest.
                    if (ApplicationConfig.TopazName.Contains(MachieName))
                    {
                        // 配信失敗
                        DeveloperLogger.Debug(DeliverLogger.DeliverResult.RESULT_ERROR_PANEL + ":" + string.Format("{0}[{1}]{2}", Resources.DELIVER_MSG_DETAIL_ERROR_PANEL_NOT_SUPPORT, MachieName, Resources.STRING_PUNCTUATION));

                        // No FTP login happens on this branch, so dirClearFlag stays false and the
                        // finally block does no cleanup.
                        DeliverLogger.GetInstance().SetResult(
                            result,
                            DeliverLogger.DeliverResult.RESULT_ERROR_PANEL,
                            string.Format("{0}[{1}]{2}", Resources.DELIVER_MSG_DETAIL_ERROR_PANEL_NOT_SUPPORT, MachieName, Resources.STRING_PUNCTUATION));

                    }
                    else
                    {
                        //初期化
                        using (var ftp = new SignageFtpClient(
                            deliverPanelData.IpAddress,
                            deliverPanelData.FtpUserName,
                            deliverPanelData.FtpPassword,deliverPanelData.FtpPort))
                        {
                            // Protocol-1 has the same login, clear and upload rules as the other
                            // two paths.
                            dirClearSuccess = false;
                            // A false login leaves dirClearSuccess false and skips reflection
                            // silently.
                            if (ftp.Login(ApplicationConfig.RetryCount, ApplicationConfig.RetryDelayMs, ct))
                            {
                                //ftpログインに成功した時点でdirClearFlagをTrueにする。
                                //ftpのクリアフォルダ等に失敗してもdirreflectでクリアフラグを管理している
                                dirClearFlag = true;
                                dirClearSuccess = FtpDeliverSequence(ftp, contentsData.GetContents(), ct, panelId, updateProgress, updatePercent);
                                if (!dirClearSuccess)
                                {
                                    throw new DeliverException(string.Empty);
                                }
                            }

                            // Reflect stage; only reached after a successful clear and upload.
                            if (dirClearSuccess == true)
                            {
                                updateProgress(this, panelId, Resources.DELIVER_PROGRESS_REFLECTING);
                                updatePercent(this, panelId, 90);

                                // Tops up the gap since the first Telnet session to
                                // defaultWaitTimeMilli; e.g. an upload of 150 ms adds a 250 ms
                                // sleep, and one of 400 ms or more adds none.
                                TimeSpan ts = (DateTime.Now - PrevTime);
                                if (ts.TotalMilliseconds < defaultWaitTimeMilli)
                                {
                                    // Truncating TotalMilliseconds to int can make the sleep at
                                    // most one millisecond longer.
                                    int wait = defaultWaitTimeMilli - (int)ts.TotalMilliseconds;
                                    System.Threading.Thread.Sleep(wait);
                                    DeveloperLogger.Debug(string.Format("Added {0}ms Sleep", wait));
                                }

                                //コンテンツを反映する(ftp)
                                using (var telnet = new SignageTelnetClient(
                                    MachieName,
                                    deliverPanelData.IpAddress,
                                    deliverPanelData.TelnetUserName,
                                    deliverPanelData.TelnetPassword,
                                    ct,
                                    ApplicationConfig.RetryCount,
                                    ApplicationConfig.RetryDelayMs, 10008))
                                {
                                    try
                                    {
                                        // Swaps the folder and, when power was active on USB
                                        // input, puts the panel into standby first.
                                        if (SignagePreControl(telnet, ftp, powerState, inputMode, MachieName, reserveData.nPlayFolder))
                                        {
                                            // SignagePreControl currently always returns
                                            // true. Autoplay is therefore always sent: ON for
                                            // picture lists and OFF for every other kind.
                                            telnet.SetAutoplayMode((contentsData.Kind == ContentsList.KIND_JPG) ? Base.ATPL_JPG : Base.ATPL_WMV);
                                        }
                                        // Protocol-1 restarts playback with a player reset instead
                                        // of the stop, start and unlock steps of protocols 2 and
                                        // 3.
                                        telnet.ResetMediaPlayer();

                                        // Set only once the reset returned, so a reset failure
                                        // leaves the result to the catch blocks.
                                        dirReflected = true;
                                    }
                                    finally
                                    {
                                        // Runs the post-reset wait only after a completed reset.
                                        if (dirReflected == true)
                                        {
                                            telnet.WaitAfterResetMediaPlayer();
                                        }

                                        telnet.Dispose();

                                    }
                                }

                                // Gap before the cleanup FTP session in the finally block.
                                System.Threading.Thread.Sleep(defaultWaitTimeMilli);
                            }

                            //キャンセル
                            if (ct.IsCancellationRequested == true)
                            {
                                //キャンセルの場合は処理を終了する
                                dirReflected = false;
                            }
                        }
                    }
                }
            }
            catch (DeliverException de)
            {
                // An empty DeliverException message, as thrown after a failed clear or upload,
                // produces an empty detail.
                DeliverLogger.GetInstance().SetResult(
                    result, DeliverLogger.DeliverResult.RESULT_ERROR_DELIVER, de.Message);
                DeveloperLogger.ErrorException("", de);
            }
            catch (AuthException ae)
            {
                DeliverLogger.GetInstance().SetResult(
                    result, DeliverLogger.DeliverResult.RESULT_ERROR_AUTH, ae.Message);
                DeveloperLogger.ErrorException("", ae);
            }
            catch (CancelException ce)
            {
                DeliverLogger.GetInstance().SetResult(
                    result, DeliverLogger.DeliverResult.RESULT_CANCEL, Resources.DELIVER_MSG_RESULT_CANCEL_DETAIL);
                DeveloperLogger.ErrorException("", ce);
            }
            catch (NetworkException ne)
            {
                // For the Telnet failure message, the inner exception's message is recorded as the
                // more specific detail; other network errors use their own message.
                if (ne.Message.Equals(Resources.DELIVER_MSG_DETAIL_ERROR_TELNET))
                {
                    DeliverLogger.GetInstance().SetResult(
                                   result, DeliverLogger.DeliverResult.RESULT_ERROR_NETWORK, ne.InnerException.Message);
                    DeveloperLogger.ErrorException("", ne);
                }
                else
                {
                    DeliverLogger.GetInstance().SetResult(
                                   result, DeliverLogger.DeliverResult.RESULT_ERROR_NETWORK, ne.Message);
                    DeveloperLogger.ErrorException("", ne);

                }
            }
            catch (PanelException pe)
            {
                // Panel errors from the Telnet client become RESULT_ERROR_PANEL.
                DeliverLogger.GetInstance().SetResult(
                    result, DeliverLogger.DeliverResult.RESULT_ERROR_PANEL, pe.Message);
                DeveloperLogger.ErrorException("", pe);
            }
            catch (FileException fe)
            {
                DeliverLogger.GetInstance().SetResult(
                    result, DeliverLogger.DeliverResult.RESULT_ERROR_DELIVER, fe.Message);
                DeveloperLogger.ErrorException("", fe);
            }
            catch (System.Exception e)
            {
                // Any other exception, including parse errors in the firmware comparison, becomes
                // a general error.
                DeliverLogger.GetInstance().SetResult(
                    result, DeliverLogger.DeliverResult.RESULT_ERROR, e.Message);
                DeveloperLogger.ErrorException("", e);
            }
            finally
            {
                // Cleanup runs whether delivery succeeded, failed or was cancelled, but only after
                // an FTP login succeeded.
                try
                {

                	// 95% marks the start of cleanup; 100% is sent after the log entry is stored.
                	updateProgress(this, panelId, Resources.DELIVER_PROGRESS_FINISHING);
                	updatePercent(this, panelId, 95);

                    // dirClearFlag set means the panel's folders may have been changed, so cleanup
                    // and power restore are owed.
                    if (dirClearFlag == true)
                    {
						//配信先初期化
						using (var ftp = new SignageFtpClient(
                            deliverPanelData.IpAddress,
                            deliverPanelData.FtpUserName,
                            deliverPanelData.FtpPassword,deliverPanelData.FtpPort))
						{
							// This Login call takes CancellationToken.None, and the later Telnet
							// session uses CancellationToken.None. A cancelled delivery still
							// deletes the temporary folder and restores the panel state.
							if (ftp.Login(ApplicationConfig.RetryCount, ApplicationConfig.RetryDelayMs, CancellationToken.None))
							{
								// Removes the temporary upload folder; when this login fails no
								// exception is thrown and the folder is left.
								ftp.DeleteTemporaryFolder(false);
							}
						}

						// 配信処理で強制的に起動されたモニター電源を、動作前の状態に戻す
						DeveloperLogger.Debug("Start post-processing that restore power state.");

						// A fixed two-second pause before the restore session.
						System.Threading.Thread.Sleep(2000);

						// WaitPowerOn currently always returns true, so the restore
						// session is always opened.
						if (WaitPowerOn(deliverPanelData))
						{
	                        // The restore session runs even after a failed or cancelled delivery,
	                        // so the panel is not left in standby.
	                        using (var finalizeTelnet = new SignageTelnetClient(
	                            MachieName,
	                            deliverPanelData.IpAddress,
	                            deliverPanelData.TelnetUserName,
	                            deliverPanelData.TelnetPassword,
	                            CancellationToken.None,
	                            ApplicationConfig.RetryCount,
	                            ApplicationConfig.RetryDelayMs,
	                            10008
	                            ))
						    {
    							// Restores power and input from the values read before delivery;
    							// when both are empty, as on protocol-3, it changes nothing.
    							SignageAfterControl(finalizeTelnet, powerState, inputMode, MachieName);
    							finalizeTelnet.Dispose();
							}
						}
						else
						{
							DeveloperLogger.Info("Failed to restore monitor state because cannot observe monitor power on.");
						}

						DeveloperLogger.Debug("End post-processing that restore power state.");
                    }
                }
                catch (PanelException pe)
                {
                    // A panel error during cleanup replaces the earlier result and cancels any OK
                    // outcome.
                    DeliverLogger.GetInstance().SetResult(
                        result, DeliverLogger.DeliverResult.RESULT_ERROR_PANEL, pe.Message);
                    DeveloperLogger.ErrorException("", pe);
                    // Clearing dirReflected keeps the block below from overwriting this error with
                    // OK.
                    dirReflected = false;
                }
                catch (NetworkException ne)
                {
                    // Same detail rule as the main catch: the inner message for the Telnet
                    // failure, otherwise the exception's own message.
                    if (ne.Message.Equals(Resources.DELIVER_MSG_DETAIL_ERROR_TELNET))
                    {
                        DeliverLogger.GetInstance().SetResult(
                                       result, DeliverLogger.DeliverResult.RESULT_ERROR_NETWORK, ne.InnerException.Message);
                        DeveloperLogger.ErrorException("", ne);
                    }
                    else
                    {
                        DeliverLogger.GetInstance().SetResult(
                                       result, DeliverLogger.DeliverResult.RESULT_ERROR_NETWORK, ne.Message);
                        DeveloperLogger.ErrorException("", ne);
                    }
                    // A network error during cleanup also prevents the OK result.
                    dirReflected = false;
                }
                catch (System.Exception e)
                {
                    // 失敗にはしない
                    DeveloperLogger.ErrorException("don't handle as delivery error when occur exception because of post-processing sequense.", e);
                }

                // OK is set only when the folder swap completed, the player started, and cleanup
                // raised no panel or network error.
                if (dirReflected == true)
                {
                    // False only after the protocol-3 media-play error, whose detail was already
                    // recorded.
                    if (deliverResultOk == true)
                    {
                        // The OK detail is "[model]mediaType", with the clock note appended when
                        // NTP blocked the clock change.
                        if (NotClockSetting == true)
                        {
                            SetDeliverReuslt(result, DeliverLogger.DeliverResult.RESULT_OK, string.Format("[{0}]{1}{2}", MachieName, mediaType, Resources.MEDIA_PLAY_NOT_CLOCK_SETTING));
                        }
                        else
                        {
                            SetDeliverReuslt(result, DeliverLogger.DeliverResult.RESULT_OK, string.Format("[{0}]{1}", MachieName, mediaType));
                        }
                    }
                }
                else
                {
                    // キャンセルが要求されていたらキャンセル扱いにする
                    if (ct.IsCancellationRequested == true)
                    {
						DeliverLogger.GetInstance().SetResult(result, DeliverLogger.DeliverResult.RESULT_CANCEL, Resources.DELIVER_MSG_RESULT_CANCEL_DETAIL);
                    }
                }
                DeveloperLogger.Debug(string.Format("End Delivery << Reserve:{0}", reserveData.Name));
            }
            // AddLog returns the stored entry, whose Result text is sent as the last progress
            // message.
            var logData = DeliverLogger.GetInstance().AddLog(result);
            DeveloperLogger.Debug("( Deliver end )==============================<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<=====");


            // Early returns inside the try skip this and the 100% update.
            updateProgress(this, panelId, logData.Result);
            updatePercent(this, panelId, 100);

            return logData;
        }
        /// <summary>
        /// Sets the panel clock to the local time when AdjustPanelDate is on; ScheduleTime records
        /// whether it was set, and is cleared first so a stale true never survives.
        /// </summary>
        private void SetMonitorDate(SignageTelnetClient telnet)
        {
            // Cleared first so a setting that is off leaves ScheduleTime false.
            ScheduleTime = false;
            // Reads the application settings on each call, so a change in the settings applies to
            // the next delivery.
            if (SettingManager.GetInstance().GetData(false).AdjustPanelDate)
            {
                telnet.SetDate(DateTime.Now);
                ScheduleTime = true;
            }
        }
        /// <summary>
        /// Protocol-3 variant: the four listed models get the clock set directly, others only when
        /// their NTP is off.
        /// </summary>
        private void SetMonitorDate(SignageTelnetClient telnet, string MachieName)
        {
            // Cleared here as well, because the NTP-on branch below never calls the other
            // overload.
            ScheduleTime = false;
            if (SettingManager.GetInstance().GetData(false).AdjustPanelDate)
			{
                // These four models are sent the date without an NTP query.
                if (MachieName == "PN-B401" || MachieName == "PN-B501" || MachieName == "PN-M401" || MachieName == "PN-M501")
                {
                    telnet.SetDate(DateTime.Now);
                    ScheduleTime = true;
                }
			    else
			    {
			        //NTPのON/OFFで判断し、NTPがONの場合は時刻設定できないので配信スケジュール時刻で配信さられない
			        string NTPState = telnet.GetNtpOnOff();
                    // Only the exact off value allows setting the clock; the other overload then
                    // repeats the AdjustPanelDate check and sets the date.
                    if (NTPState.Equals(NTPReturn_Off))
                    {
                        // Calls the one-argument overload, which sets the date and ScheduleTime.
                        SetMonitorDate(telnet);
                    }else{
                        // The panel keeps its NTP time; ScheduleTime stays false, so a scheduled
                        // player is not stopped and the result notes the clock was not set.
                        NotClockSetting = true;
                    }
				}
            }
        }

        // モニター電源オン完了待ち
        private bool WaitPowerOn(DeliverPanelData panel)
        {
            // The panel argument is not read; the two-second sleep before this call is the only
            // wait before the restore session.
            return true;
        }

        /// <summary>
        /// USB配信
        /// </summary>
        /// <param name="contentsId">コンテンツリストID</param>
        /// <param name="driveName">配信先USBドライブ名</param>
        /// <returns>配信結果</returns>
        public CommonResult UsbStore(int? contentsId, string driveName, CancellationToken ct)
        {
            // Sequence number passed to GetFtpFileFile for the non-Topaz naming, starting at 1 and
            // rising by one per copied file.
            int fileNo = 1;

            // A null content list fails before any file on the drive is touched.
            var contentsData = Control.ContentsListManager.GetInstance().GetContentsList(contentsId);
            if (contentsData == null)
            {
                DeveloperLogger.Info("Specified no content list.(files = null)");
                return new CommonResult(false, Resources.MESSAGE_ERROR_USB_DELIVER);
            }
            // Full source paths in list order; the order decides ContentNo and the copy order.
            var files = contentsData.GetContents();

            DeveloperLogger.Debug(string.Format("Start USB Delivery : {0}", files.Count));

            //mpgpプレイヤーのファイル数の上限は30
            if (files.Count > MaxFiles)
            {
                // More than MaxFiles files fails at once; exactly 30 is accepted.
                DeveloperLogger.Info(string.Format("Over transferable file count. : {0}", files.Count));
                return new CommonResult(false, Resources.MESSAGE_ERROR_USB_DELIVER);
            }

            try
            {
                // A drive path that does not exist fails without creating anything.
                if (System.IO.Directory.Exists(driveName) == true)
                {
                    // Topaz mode writes under a MediaPlayer folder with an XML play list; other
                    // modes copy files under generated names.
                    if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
                    {
                        // MPGP機能時のパス
                        SignageFtpClient.AutoplayFolder = "MediaPlayer" + "\\" + View.DeliverSettingDialog.FileNameUri;

                        // AutoplayFolder is a static on SignageFtpClient, so the value set above
                        // stays in effect after this method returns.
                        var deliverPath = System.IO.Path.Combine(driveName, SignageFtpClient.AutoplayFolder);
                        // The folder is deleted and re-created, so earlier content on the drive is
                        // removed before copying.
                        FileUtility.DeleteDirectory(deliverPath);
                        FileUtility.MakeDirectory(deliverPath);
                        //作成する前に使っている可能性もあるので少し待つ
                        try
                        {
                            // If the folder is not yet visible it is created once more after a
                            // short pause; failure is ignored and surfaces when the copy throws.
                            var check = new System.IO.DirectoryInfo(deliverPath);
                            if (check.Exists == false)
                            {
                                // ここで「ファイルが別のプロセスで使用されているため、プロセスはファイルにアクセスできません。」 が起きることがある。
                                //ディレクトリが無い場合は出来るまでウェイトをかける
                                DeveloperLogger.Debug(string.Format("Retry because can't observe maked folder.({0})", deliverPath));

                                // Forcing a collection before retrying lets finalizers release
                                // handles that may still hold the folder.
                                System.GC.Collect();
                                System.Threading.Thread.Sleep(500);
                                check.Create();
                            }
                        }
                        catch
                        {
                            //無視してフォルダが見つからない旨を出して配信を失敗とする。
                        }


                        // Counter for ContentNo, running from 1 to the number of copied files.
                        int i = 0;
                        //プレイリストの名前
                        var playListPath = System.IO.Path.Combine(deliverPath, System.IO.Path.GetFileName(ApplicationConfig.PlayListExportXmlFile));

                        // プレイリスト生成時のファイルリスト作成
                        var sortList = new List<ExportList>();//プレイリスト作成
                        // Names already chosen in this run, used to keep output names unique.
                        var playList = new List<ExportList>();//ファイル名の経過

                        //コピー処理
                        foreach (var fileFullPath in files)
                        {
                            // Name only, so files from different source folders can share one
                            // output name before the uniqueness step.
                            var fileData = System.IO.Path.GetFileName(fileFullPath);

                            // ユニークな名前を作りに行く
                            var dirlist = new List<string>();
                            // The list of taken names is rebuilt from playList for each file; with
                            // at most 30 files this stays small.
                            foreach (var filedata in playList)
                            {
                                dirlist.Add(filedata.FileName);
                            }

                            // GetFileNameWithoutExtension is applied twice, so "clip.v2.mp4" gives
                            // the base "clip" and is written as "clip.mp4" if that name is free.
                            var fileName = System.IO.Path.GetFileNameWithoutExtension(fileData);
                            // Chooses a base name not yet in dirlist, so two sources named alike
                            // do not overwrite each other.
                            fileName = StringUtility.GetUniqueListName(System.IO.Path.GetFileNameWithoutExtension(fileName), dirlist);
                            fileData = fileName + System.IO.Path.GetExtension(fileData);
                            // 書き出し候補を保存
                            playList.Add(new ExportList(fileFullPath, fileName));

                            //キャンセル
                            if (ct.IsCancellationRequested == true)
                            {
                                //キャンセルの場合は処理を終了する
                                DeveloperLogger.Debug("Cancel USB Delivery.");
                                return new CommonResult(false, Resources.MESSAGE_USB_DELIVER_CANCEL);
                            }

                            // Any missing source file fails the whole USB delivery, leaving the
                            // files already copied on the drive.
                            if (System.IO.File.Exists(fileFullPath) == true)
                            {
                                //既に出力したファイルは削除しておく
                                FileUtility.DeleteFile(System.IO.Path.Combine(deliverPath, fileData));

                                //ファイルをコピーする
                                System.IO.File.Copy(fileFullPath, System.IO.Path.Combine(deliverPath, fileData));
                            }
                            else
                            {
                                // Returned inside the loop, so no play list is written for a
                                // partial copy.
                                return new CommonResult(false, Resources.MESSAGE_ERROR_USB_DELIVER);
                            }

                            // 書き出す順番の情報を格納
                            sortList.Add(new ExportList(fileFullPath, fileData));
                        }

                        // Builds the play list entries in copy order.
                        var sortResultList = new List<Content>();
                        foreach (var file in sortList)
                        {
                            // Incremented before use, so the first entry gets ContentNo 1.
                            i++;
                            var content = new Content();
                            content.ContentNo = i;
                            content.ContentFileName = file.FileName;
                            sortResultList.Add(content);
                        }

                        //プレイリスト保存
                        var savePlayList = SerializeUtility.SaveToXML(new PlayList("1.0.0", files.Count, sortResultList), typeof(PlayList), playListPath);
                        // A failed save is thrown as FileException and reported through the
                        // general catch as a USB delivery error.
                        if (savePlayList.Result == false)
                        {
                            throw new FileException(savePlayList.Message);
                        }
                    }
                    else
                    {
                        //配信フォルダ作成
                        SignageFtpClient.AutoplayFolder = View.DeliverSettingDialog.FileNameUri;

                        // Same delete-and-recreate rule as the Topaz branch, without a play list.
                        var deliverPath = System.IO.Path.Combine(driveName, SignageFtpClient.AutoplayFolder);
                        FileUtility.DeleteDirectory(deliverPath);
                        FileUtility.MakeDirectory(deliverPath);
                        //作成する前に使っている可能性もあるので少し待つ
                        try
                        {
                            // One retry creating the folder after a pause, with any error ignored
                            // until the copy fails.
                            var check = new System.IO.DirectoryInfo(deliverPath);
                            if (check.Exists == false)
                            {
                                // ここで「ファイルが別のプロセスで使用されているため、プロセスはファイルにアクセスできません。」 が起きることがある。
                                //ディレクトリが無い場合は出来るまでウェイトをかける
                                DeveloperLogger.Debug(string.Format("Retry because can't observe maked folder.({0})", deliverPath));

                                System.GC.Collect();
                                System.Threading.Thread.Sleep(500);
                                check.Create();
                            }
                        }
                        catch
                        {
                            //無視してフォルダが見つからない旨を出して配信を失敗とする。
                        }
                        //コピー処理
                        foreach (var fileFullPath in files)
                        {
                            //キャンセル
                            if (ct.IsCancellationRequested == true)
                            {
                                //キャンセルの場合は処理を終了する
                                DeveloperLogger.Debug("Cancel USB Delivery.");
                                return new CommonResult(false, Resources.MESSAGE_USB_DELIVER_CANCEL);
                            }

                            // Copies under names from GetFtpFileFile, numbered in list order from
                            // 1.
                            if (System.IO.File.Exists(fileFullPath) == true)
                            {
                                //ファイルをコピーする
                                System.IO.File.Copy(fileFullPath, System.IO.Path.Combine(deliverPath, SignageFtpClient.GetFtpFileFile(fileFullPath, fileNo++)));
                            }
                            else
                            {
                                // A missing source ends the delivery with the files copied so far
                                // left in place.
                                return new CommonResult(false, Resources.MESSAGE_ERROR_USB_DELIVER);
                            }
                        }
                    }
                }
                else
                {
                    // Returned when driveName does not exist as a directory.
                    return new CommonResult(false, string.Format("{0}", Resources.MESSAGE_ERROR_USB_DELIVER));
                }
            }
            catch (System.IO.IOException ioe)
            {
                // IO errors add a readable reason from StringUtility on a new line below the
                // standard message.
                DeveloperLogger.ErrorException("", ioe);
                // The combined message is what the caller shows for a failed USB delivery.
                return new CommonResult(false, string.Format("{0}{1}", Resources.MESSAGE_ERROR_USB_DELIVER, System.Environment.NewLine + StringUtility.GetIOExceptionErrorMessage(ioe)));
            }
            catch (System.Exception ex)
            {
                // Other exceptions, including the play-list FileException, get the standard
                // message only.
                DeveloperLogger.ErrorException("", ex);
                return new CommonResult(false, Resources.MESSAGE_ERROR_USB_DELIVER);
            }

            DeveloperLogger.Debug("End USB Delivery.");
            // Success carries an empty message.
            return new CommonResult(true, "");
        }

        /// <summary>
        /// 接続テストを行う
        /// </summary>
        /// <param name="data">配信パネル情報</param>
        /// <returns>接続状態</returns>
        public bool ConnectionTest(DeliverPanelData data, CancellationToken ct)
        {
            // Checks Telnet model and commands, then an FTP login; only failures are written to
            // the delivery log.
            DeveloperLogger.Debug("( ConnectionTest start )==============================>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>=====");

            // Stays false for null data, which returns false with no log entry.
            bool wasSucceeded = false;
            if (data != null)
            {
                // Uses the test variant of the log entry, with no reserve or content list.
                var result = MakeLogdata(data);
                try
                {
                    //Telnet接続確認
                    using (var telnet = new SignageTelnetClient(
                        null,
                        data.IpAddress,
                        data.TelnetUserName,
                        data.TelnetPassword,
                        ct, 1,
                        ApplicationConfig.RetryDelayMs, 10008))
                    {
                        // The client was built with a null model name and a retry count of 1, so a
                        // dead panel fails fast.
                        MachieName = telnet.ConnectModel;
                        // Panel models are checked against the current mode: a Colorado2Name model
                        // is refused in Topaz mode.
                        if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz &&
                                ApplicationConfig.Colorado2Name.Contains(MachieName))
                        {
                            throw new PanelException(string.Format("{0}[{1}]{2}", Resources.DELIVER_MSG_DETAIL_ERROR_PANEL_NOT_SUPPORT, MachieName, Resources.STRING_PUNCTUATION));
                        }
                        // A TopazName model is refused outside Topaz mode; the else branch runs
                        // the remaining checks only when this test is false.
                        if (ApplicationConfig.CurrentModeType != ApplicationConfig.ModeType.Topaz &&
                        ApplicationConfig.TopazName.Contains(MachieName))
                        {
                            throw new PanelException(string.Format("{0}[{1}]{2}", Resources.DELIVER_MSG_DETAIL_ERROR_PANEL_NOT_SUPPORT, MachieName, Resources.STRING_PUNCTUATION));
                        }
                        else
                        {
                            // Replies are discarded; each call is only expected to throw when the
                            // panel does not answer or lacks support.
                            telnet.CheckFtpSupport();
                            telnet.GetFtpOnOff();
                            telnet.CheckMediaType();
                        }
                        DeveloperLogger.Debug("Success to connection test.");
                    }

                    //FTPログイン確認
                    using (var ftp = new SignageFtpClient(
                        data.IpAddress,
                        data.FtpUserName,
                        data.FtpPassword,data.FtpPort))
                    {
                        // A false login becomes a NetworkException with the FTP error message.
                        if (!ftp.Login(ApplicationConfig.RetryCount, ApplicationConfig.RetryDelayMs, ct))
                        {
                            throw new NetworkException(Resources.DELIVER_MSG_DETAIL_ERROR_FTP);
                        }
                    }
                    // Reached only when the Telnet checks and the FTP login all passed.
                    wasSucceeded = true;
                }
                catch (DeliverException de)
                {
                    DeliverLogger.GetInstance().SetResult(
                        result, DeliverLogger.DeliverResult.RESULT_ERROR_DELIVER, de.Message);
                    DeveloperLogger.ErrorException("", de);
                }
                catch (AuthException ae)
                {
                    DeliverLogger.GetInstance().SetResult(
                        result, DeliverLogger.DeliverResult.RESULT_ERROR_AUTH, ae.Message);
                    DeveloperLogger.ErrorException("", ae);
                }
                catch (CancelException ce)
                {
                    //キャンセル
                    DeliverLogger.GetInstance().SetResult(
                        result, DeliverLogger.DeliverResult.RESULT_CANCEL, Resources.DELIVER_MSG_RESULT_CANCEL_CONNECT_CHECK);
                    DeveloperLogger.ErrorException("", ce);
                }
                catch (PanelException pe)
                {
                    DeliverLogger.GetInstance().SetResult(
                        result, DeliverLogger.DeliverResult.RESULT_ERROR_PANEL, pe.Message);
                    DeveloperLogger.ErrorException("", pe);
                }
                catch (NetworkException ne)
                {
                    DeliverLogger.GetInstance().SetResult(
                        result, DeliverLogger.DeliverResult.RESULT_ERROR_NETWORK, ne.Message);
                    DeveloperLogger.ErrorException("", ne);
                }
                catch (System.Exception e)
                {
                    DeliverLogger.GetInstance().SetResult(
                        result, DeliverLogger.DeliverResult.RESULT_ERROR, e.Message);
                    DeveloperLogger.ErrorException("", e);
                }
                finally
                {
                    // Only failed tests are added to the delivery log; a success leaves no entry.
                    if (wasSucceeded == false)
                    {
                        // The return value is ignored because the entry is already updated in
                        // place.
                        DeliverLogger.GetInstance().AddLog(result);
                        DeveloperLogger.Debug("Fail to connection test.");
                    }
                }
            }

            DeveloperLogger.Debug("( ConnectionTest end )==============================<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<=====");
            // True only when the Telnet checks and the FTP login passed.
            return wasSucceeded;
        }

        /// <summary>
        /// 配信ログ(通常)作成
        /// </summary>
        /// <param name="data">配信スケジュール情報</param>
        /// <param name="contents">コンテンツリスト情報</param>
        /// <param name="panel">配信先パネル情報</param>
        /// <returns>配信ログ詳細データ</returns>
        private DeliverLogData MakeLogdata(ReserveData data, ContentsList contents, DeliverPanelData panel)
        {
            // Delegates to the singleton DeliverLogger; SendToPanel fills in the result later with
            // SetResult.
            return DeliverLogger.GetInstance().MakeLogData(data, contents, panel);
        }

        /// <summary>
        /// 配信ログ(テスト)作成
        /// </summary>
        private DeliverLogData MakeLogdata(DeliverPanelData panel)
        {
            // Connection-test entry built from the panel alone.
            return DeliverLogger.GetInstance().MakeLogData(panel);
        }


        /// <summary>
        /// 配信結果を設定する
        /// </summary>
        /// <param name="data">配信詳細ログデータ</param>
        /// <param name="deliverResult">処理結果</param>
        /// <param name="detail">配信詳細結果メッセージ</param>
        private void SetDeliverReuslt(DeliverLogData data, DeliverLogger.DeliverResult deliverResult, string detail)
        {
            // Skips SetResult when no entry was built, for example when the lookups in SendToPanel
            // failed.
            if (data != null)
            {
                DeliverLogger.GetInstance().SetResult(data, deliverResult, detail);
            }
        }


        /// <summary>
        /// コンテンツ送信前の制御を行う
        /// </summary>
        /// <param name="telnet">Telnetクライアント</param>
        /// <param name="ftp">FTPクライアント</param>
        /// <param name="power">電源状態</param>
        /// <param name="inputMode">入力モード</param>
        /// <param name="MachieName">モデル名</param>
        /// <param name="nPlayFolder">再生フォルダ名</param>
        private bool SignagePreControl(
            SignageTelnetClient telnet,
            SignageFtpClient ftp,
            string power,
            string inputMode,
            string MachieName,
			ReserveData.PlayFolder nPlayFolder)
        {
            // The result is never changed below; the return value comes only from this initial
            // value.
            bool result = true;

            //電源状態確認
            if (!string.IsNullOrEmpty(power) && power == Base.PowerStateActive &&
                inputMode == Base.InputUsbMode &&
                bSendPOWR(MachieName))
            {
                // Standby is requested only when the panel was active on USB input and its model
                // accepts power commands; otherwise the power is left as it is.
                telnet.SetPowerState(Base.PowerStateStandby);
            }

            //配信先変更制御
            if (result == true)
            {
                // Swaps the panel's play folder to the one chosen for the reserve.
                ftp.SwapDeliverFolder(nPlayFolder);
            }

            // Callers rely on true to send the autoplay mode on protocol-1.
            return result;
        }

        /// <summary>
        /// コンテンツ送信後の制御を行う
        /// </summary>
        /// <param name="telnet">Telnetクライアント</param>
        /// <param name="originalPowerState">変更前の電源状態</param>
        /// <param name="originalInputMode">変更前の入力モード</param>
        /// <param name="MachieName">モデル名</param>
        private bool SignageAfterControl(
            SignageTelnetClient telnet,
            string originalPowerState,
            string originalInputMode,
			string MachieName)
		{
			// Holds the outcome of the last set command sent; true if none was sent.
			bool result = true;
			// Power state the panel is expected to be in after restore, checked against the panel
			// below.
			string originalAssumePowerState = originalPowerState;

            // Active before delivery: USB input means power is turned back on; any other non-empty
            // input is selected again.
            if (!string.IsNullOrEmpty(originalPowerState) && originalPowerState == Base.PowerStateActive)
            {
                // USB input is the case where SignagePreControl may have switched the panel to
                // standby.
                if (originalInputMode == Base.InputUsbMode)
                {
                    originalAssumePowerState = Base.PowerStateActive; // ePCの場合はスタンバイでONのため、配信ファイルのONの場合は元のON状態にする
                    if (bSendPOWR(MachieName))
                    {
						result = telnet.SetPowerState(Base.PowerStateActive);
                    }
                }
                // 入力 = ePC　配信前入力モードを取得し、その後入力切り変えて配信する関係上、入力待機中になる場合がある。
                // リモートへ転送しているモードは入力切り替えするのには必要なく、ePC場合は配信後入力（＝ePC)を明示的に切り替えする
                // 入力 = HDMIとか指定は、明示的に切り替え時間を置いて再指示すれば成功する。ここでは切り替えない。
                else if (originalInputMode != string.Empty)
                {
                    // Re-selects the input that was active before delivery.
                    result = telnet.SetInputMode(originalInputMode);
                }
            }
            else if (!string.IsNullOrEmpty(originalPowerState) && originalPowerState == Base.PowerStateWaiting)
            {
                originalAssumePowerState = Base.PowerStateStandby; // リモートから配信設定で受けたスタンバイ設定は、RS232Cで入れたら消えた。OFFからON指示で電源入力待機になるので、ONの場合はONのまま、OFFは無電源にしていると、配信ファイルの反映反映が出来ないので
                if (bSendPOWR(MachieName))
                {
					result = telnet.SetPowerState(Base.PowerStateStandby);
                }
            }

			// パネル状態ログ
			if (!string.IsNullOrEmpty(originalAssumePowerState))
			{
				var powerState = telnet.GetPowerState(); // 入力取得は電源オフで正しい値が取れないので電源は取らない
				if (!originalAssumePowerState.Equals(powerState))
				{
					DeveloperLogger.Info(string.Format("[Assume power state is not same ] Assume power state={0} / Current power state={1}", originalAssumePowerState, powerState));
				}
			}

			// Compares the input mode with the one read before delivery and logs a mismatch;
			// nothing is changed here.
			if (!string.IsNullOrEmpty(originalInputMode))
			{
				// The panel is queried again so the log shows its state after restore.
				var newInputMode = telnet.GetInputMode();
				if (!originalInputMode.Equals(newInputMode))
				{
					DeveloperLogger.Info(string.Format("[Assume input mode is not same ] Assume input mode={0} / Current input mode={1}", originalInputMode, newInputMode));
				}
			}
            // True unless the last set command sent returned false.
            return result;
        }

        /// <summary>
        /// ftpを用いて配信する
        /// </summary>
        /// <param name="ftp">ftp</param>
        /// <param name="list">配信対象リスト</param>
        /// <param name="panelId">パネルID</param>
        private bool FtpDeliverSequence(SignageFtpClient ftp, List<string> list, CancellationToken ct, int panelId, MessageWindow.ProgressMessageDelegate updateProgress, MessageWindow.ProgressPercentDelegate updatePercent)
        {
            // True only when both clearing and uploading succeed; each failure is logged with the
            // step that failed.
            bool result = false;
            // Clearing comes first so files from an earlier delivery do not stay mixed with the
            // new ones.
            if (ftp.ClearContentDirectory())
            {
                // Upload progress goes through the same delegates as the rest of SendToPanel.
                if (ftp.PutContents(list, ct, panelId, updateProgress, updatePercent))
                {
                    result = true;
                }
                else
                {
                    DeveloperLogger.Info("Failed to deliver content.");
                }
            }
            else
            {
                DeveloperLogger.Info("Failed to clear content of the delivery panel side. Can't deliver content.");
            }

            // Callers throw DeliverException on false.
            return result;
        }

        /// <summary>
        /// 配信ログ(失敗 パネル未選択)作成
        /// </summary>
        /// <param name="reserveData">配信スケジュール情報</param>
        /// <returns>配信ログ詳細データ</returns>
        public DeliverLogData GetNotDeliverPanelResult(ReserveData reserveData)
        {

            //配信ログ作成
            var contents = Control.ContentsListManager.GetInstance().GetContentsList(reserveData.ContentsListId);
            // The panel is null because no panel was selected.
            var log = MakeLogdata(reserveData, contents, null);

            // パネル未選択
            DeliverLogger.GetInstance().SetResult(log, DeliverLogger.DeliverResult.RESULT_ERROR_DELIVER, Resources.DELIVER_MSG_DETAIL_ERROR_NOT_PANEL);
            // Stored at once; Send adds this single entry in place of per-panel results.
            return DeliverLogger.GetInstance().AddLog(log);
        }
        /// <summary>
        /// Returns false for three listed models so no power command is sent to them, both before
        /// delivery and during restore.
        /// </summary>
        private bool bSendPOWR(string MachieName)
        {
            // 電源オフを制御させない機種
            if (MachieName == "PN-Y436P" || MachieName == "PN-Y496P" || MachieName == "PN-Y556P")
            {
                // For these models the power-state commands are skipped.
                return false;
            }
            return true;
        }
    }
}
