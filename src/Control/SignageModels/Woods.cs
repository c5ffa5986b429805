/*
 * Implements the Telnet command set for one panel family on top of Base. Queries go through
 * GetInformation, settings are built with MakeCommand and sent through SetInformation, all with
 * the long response timeout, and failures surface as PanelException. The media type and FTP
 * support checks only log, and a wait after media player reset is requested although the wait
 * method itself only logs. Colorado2 and Topaz override single commands and inherit the rest.
 * Dispose sends the closing command through the virtual TelnetClose before closing the Telnet
 * client.
 */
using FTPContentDistributor.Log;
using FTPContentDistributor.Properties;
using System;
using System.Threading;

namespace FTPContentDistributor.Control.SignageModels
{
	/// <summary>
	/// Woods系パネルとの連携を行います。
	/// </summary>
	internal class Woods : Base
	{
		/// <summary>
		/// IPアドレス、ユーザー名、パスワード、キャンセルトークン, 試行回数, 試行遅延時間(ms)の初期化を行います。
		/// </summary>
		public Woods(string ipAddress, string userName, string password, CancellationToken ct, int retry, int retryDelayMs, int port = 10008)
			: base(ipAddress, userName, password, ct, retry, retryDelayMs, port)
		{ }

		/// <summary>
		/// メディアタイプを確認します。
		/// </summary>
		/// <returns>メディアタイプ</returns>
		public override string CheckMediaType()
		{
			// The empty string is returned in place of a bracketed tag such as the "[USB]"
			// produced by Colorado2.
			DeveloperLogger.Debug(string.Format("No media type check for Woods."));

			return string.Empty;
		}

		/// <summary>
		/// 自動再生モードを取得、モード切替を行います。
		/// </summary>
		/// <param name="checkMode">自動再生モード</param>
		/// <returns>自動再生モード</returns>
		public override string SetAutoplayMode(string checkMode)
		{
			DeveloperLogger.Debug("Start check autoplay mode.(ATPL????)");
			bool isOk = false;
			string retValue = string.Empty;

			// The current mode is read first, and this read value is what the method returns even
			// when it differs from checkMode and a new mode is then sent, so the caller sees the
			// mode as it was before any change.
			string response = GetInformation("ATPL????", ResponseLongtimeTimeouts) ;

			// 自動再生モードの確認
			if (string.IsNullOrEmpty(response))
			{
				DeveloperLogger.Debug(string.Format("Failed to check autoplay mode.(ATPL????)[{0}]", response));
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_GET_DATA_ATPL);
			}
			DeveloperLogger.Debug("autoplay mode:" + response);
			retValue = response;		// 返り値として自動再生モードの設定をセットしておく

			// 自動再生モードのチェック
			if (response.Equals(checkMode))
			{
				isOk = true;		// 自動再生モードは異常なし
			}
			
			DeveloperLogger.Debug(string.Format("End check autoplay mode.({0})", isOk ? "OK" : "NG"));

			// 自動再生モードの再設定が必要な場合
			if (!isOk)
			{
				// 自動再生モードの再設定
				string command = MakeCommand("ATPL    ", checkMode);
				DeveloperLogger.Debug(string.Format("Set play mode because autoplay mode isn't same.({0})", command));

				// The set reply must contain TelnetStatusOk; on failure the message is chosen from
				// the reply itself, with a reply of exactly "0" giving the JPEG content error and
				// any other reply the WMV content error.
				response = SetInformation(command, ResponseLongtimeTimeouts);
				if(response.IndexOf(TelnetStatusOk) < 0)
				{
					throw new MyException.PanelException(string.Format("{0}", response.Equals("0") ? Resources.DELIVER_MSG_DETAIL_ERROR_CONTENTS_ILLEGAL_JPEG : Resources.DELIVER_MSG_DETAIL_ERROR_CONTENTS_ILLEGAL_WMV));
				}
			}

			return retValue;
		}

		/// <summary>
		/// 電源状態を返却します。
		/// </summary>
		/// <returns>電源状態</returns>
		public override string GetPowerState()
		{
			DeveloperLogger.Debug(string.Format("Start get power state.(POWR????)"));
			// The reply is returned unchanged for the caller to compare; only a null or empty
			// reply throws.
			string response = GetInformation("POWR????", ResponseLongtimeTimeouts);
			if (string.IsNullOrEmpty(response))
			{
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_GET_DATA_POWER);
			}
			DeveloperLogger.Debug(string.Format("End get power state.({0})", response));

			return response;
		}

		/// <summary>
		/// 入力モードを返却します。
		/// </summary>
		/// <returns>入力モード</returns>
		public override string GetInputMode()
		{
			DeveloperLogger.Debug(string.Format("Start get input mode.(INPS????)"));
			// Same pattern as the power query: an empty reply throws the input-specific error, and
			// anything else is returned raw.
			string response = GetInformation("INPS????", ResponseLongtimeTimeouts);
			if (string.IsNullOrEmpty(response))
			{
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_GET_DATA_INPUT);
			}
			DeveloperLogger.Debug(string.Format("End get input mode.({0})", response));

			return response;
		}

		/// <summary>
		/// FTPのオン/オフ状態を返します
		/// </summary>
		/// <returns>FTPのオン/オフ状態</returns>
		public override string GetFtpOnOff()
		{
			DeveloperLogger.Debug(string.Format("Start get FTP on/off(FCHE????)"));
			// Colorado2.CheckFtpSupport calls this version; Woods itself does not check the
			// result.
			string response = GetInformation("FCHE????", ResponseLongtimeTimeouts);
			if (string.IsNullOrEmpty(response))
			{
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_GET_DATA_FTP_ONOFF);
			}
			DeveloperLogger.Debug(string.Format("End get FTP on/off({0})", response));

			return response;
		}

		/// <summary>
		/// パネルのファームウェアバージョンを取得して、ログにパネル情報を出力します
		/// </summary>
		/// <returns>取得したパネル ファームウェアバージョン情報</returns>
		public override string LoggingMonitorFirmVersion()
		{
			DeveloperLogger.Debug(string.Format("Start get firmware version.(FMVR????)"));
			// No empty check: the reply, empty or not, is logged and returned.
			string firmVersion = GetInformation("FMVR????", ResponseLongtimeTimeouts);
			DeveloperLogger.Debug(string.Format("firmware version got. >> ({0})", firmVersion));

			return firmVersion;
		}

		/// <summary>
		/// サーバーとの接続を確認をします。
		/// </summary>
		public override void CheckFtpSupport()
		{
            // FTP support is not verified for Woods panels, so this does not throw; Colorado2 and
            // Topaz replace it with a real check.
            DeveloperLogger.Debug("No FTP on/off check for Woods.");
		}

		/// <summary>
		/// メディアプレイヤーを再起動させます。
		/// </summary>
		public override void ResetMediaPlayer()
		{
			// メディアプレイヤーを再起動させる
			string command = MakeCommand("MPRS    ", "1");
			// The value "1" is sent with the "MPRS    " header; a reply without TelnetStatusOk
			// throws the reset-specific error.
			DeveloperLogger.Debug(string.Format("Start reset media player. ({0})", command));
			string response = SetInformation(command, ResponseLongtimeTimeouts);
			if (response.IndexOf(TelnetStatusOk) < 0)
			{
				DeveloperLogger.Debug(string.Format("Failed to reset media player. = {0}", response));
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_MEDIA_PLAYER_RESET);
			}
			DeveloperLogger.Debug(string.Format("End reset media player. = {0}", response));
		}
		
		/// <summary>
		/// メディアプレイヤーを再起動後の待機処理を実施します。
		/// </summary>
		public override void WaitAfterResetMediaPlayer()
		{
			// Only logs, so even though IsWaitAfterResetMediaPlayer returns true here, no delay
			// happens in this method.
			DeveloperLogger.Debug(string.Format("No wait for All panel."));
		}

		/// <summary>
		/// 電源状態を一律して変更する処理を行う
		/// </summary>
		/// <param name="state">設定値</param>
		/// <returns>true:成功、false:失敗</returns>
		public override bool SetPowerState(string state)
		{
			// The state is placed into the "POWR0000" command as given; Colorado2 routes every
			// state except PowerStateActive back here.
			string command = MakeCommand("POWR0000", state);
			DeveloperLogger.Debug(string.Format("Start set power state.({0})", command));
			string response = SetInformation(command, ResponseLongtimeTimeouts);
			if (response.IndexOf(TelnetStatusOk) < 0)
			{
				DeveloperLogger.Debug(string.Format("Error set power state.({0})", response));
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_POWER_STATUS_CHANGE);
			}
			DeveloperLogger.Debug(string.Format("End set power state.({0})", response));

			return true;
		}

		/// <summary>
		/// 入力モードを設定する
		/// </summary>
		/// <param name="mode">設定値</param>
		/// <returns>true:成功、false:失敗</returns>
		public override bool SetInputMode(string mode)
		{
			// The mode is echoed in brackets in the exception text so the failing value appears in
			// the message.
			string command = MakeCommand("INPS    ", mode);
			DeveloperLogger.Debug(string.Format("Start set input mode.({0})", command));
			string response = SetInformation(command, ResponseLongtimeTimeouts);
			if (response.IndexOf(TelnetStatusOk) < 0)
			{
				throw new MyException.PanelException(string.Format("{0}[{1}]", Resources.DELIVER_MSG_DETAIL_ERROR_INPUT_CHANGE, mode));
			}
			DeveloperLogger.Debug(string.Format("End set input mode.{0})", response));

			return true;
		}

		/// <summary>
		/// メディアプレイヤーを再起動後の待機処理を実施する要否判定
		/// </summary>
		/// <returns>true:待機する、false:待機しない</returns>
		public override bool IsWaitAfterResetMediaPlayer()
		{
			// Woods and Topaz answer true; Colorado2 overrides this with false.
			return true;
		}

		/// <summary>
		/// Telnet経由で日付＆時刻を設定する
		/// </summary>
		/// <param name="date">日付＆時刻</param>
		public override void SetDate(DateTime date)
		{
			// Minutes are the finest unit sent, since the format stops at HHmm.
			string command = MakeCommand("DATE          ", date.ToString("yyMMddHHmm"));
            DeveloperLogger.Debug(string.Format("Start set date.({0})", command));
            string response = SetInformation(command, ResponseLongtimeTimeouts);

			// An ERR status as well as OK counts as finished; a reply with neither throws.
			if (response.IndexOf(TelnetStatusOk) < 0
				&& response.IndexOf(TelnetStatusERR) < 0)
			{
				throw new MyException.PanelException(string.Format("{0}", Resources.DELIVER_MSG_DETAIL_ERROR_SET_DATE));
            }
            DeveloperLogger.Debug(string.Format("End set date. => status : {0})", response)); 
        }

        /// <summary>
        /// Telnetのクローズ
        /// </summary>
        public override void TelnetClose()
		{
			DeveloperLogger.Debug(string.Format("Telnet Close.(BYE)"));
			// The reply to "BYE" is not checked, so closing does not fail on an empty reply here.
			GetInformation("BYE", ResponseLongtimeTimeouts);
		}

		/// <summary>
		/// Dispose(false) does nothing. With disposing true, the closing command is sent only while
		/// logined is set, and logined is cleared right after so a second Dispose does not send it
		/// again; the client is then closed if it exists. Because TelnetClose is virtual, a Topaz
		/// instance sends QUIT here instead of BYE.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// ログインしていれば、ログアウトする(BYE)
				if (logined)
				{
					TelnetClose();
					logined = false;
				}

				if (telnetClient != null)
				{
					DeveloperLogger.Debug("Telnet disconnected.");
					// 開放
					telnetClient.Close();
				}
			}
		}
	}
}
