/*
 * Drives a panel family on top of the Woods behaviour, using command headers that end in zeros
 * where Woods uses spaces, and adding media player controls. Most methods name or build one
 * command, send it through the inherited GetInformation for queries or SetInformation for settings
 * with the long timeout, log before and after, and turn an empty reply or a reply without
 * TelnetStatusOk into a PanelException. FTP checking, media type detection and the closing command
 * are specialised here. Reset, input query, autoplay handling and the Dispose logic come from
 * Woods, whose Dispose calls this class's TelnetClose.
 */
using FTPContentDistributor.Log;
using FTPContentDistributor.Properties;
using FTPContentDistributor.MyException;
using System;
using System.Threading;

namespace FTPContentDistributor.Control.SignageModels
{
	/// <summary>
	/// Topaz系パネルとの連携を行います。
	/// </summary>
	internal class Topaz : Woods
	{
		/// <summary>
		/// IPアドレス、ユーザー名、パスワード、キャンセルトークン, 試行回数, 試行遅延時間(ms)の初期化を行います。
		/// </summary>
		public Topaz(string ipAddress, string userName, string password, CancellationToken ct, int retry, int retryDelayMs, int port = 10008)
			: base(ipAddress, userName, password, ct, retry, retryDelayMs, port)
		{ }

        /// <summary>
        /// 電源状態を返却します。
        /// </summary>
        /// <returns>電源状態</returns>
        public override string GetPowerState()
        {
            DeveloperLogger.Debug(string.Format("Start get power state.(POWR????)"));
            // Sends the same query as Woods.GetPowerState; the reply is returned unchanged, and
            // only a null or empty reply throws.
            string response = GetInformation("POWR????", ResponseLongtimeTimeouts);
            if (string.IsNullOrEmpty(response))
            {
                throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_GET_DATA_POWER);
            }
            DeveloperLogger.Debug(string.Format("End get power state.({0})", response));

            return response;
        }
		/// <summary>
		/// パネルのファームウェアバージョンを取得して、ログにパネル情報を出力します
		/// </summary>
		/// <returns>取得したパネル ファームウェアバージョン情報</returns>
		public override string LoggingMonitorFirmVersion()
		{
            DeveloperLogger.Debug(string.Format("Start get firmware version.(FMVR????)"));
			// There is no empty check here, unlike the other getters: whatever GetInformation
			// returns, including an empty string, is logged and handed back to the caller.
			string firmVersion = GetInformation("FMVR????", ResponseLongtimeTimeouts);
			DeveloperLogger.Debug(string.Format("firmware version got. >> ({0})", firmVersion));
            return firmVersion;
        }

        /// <summary>
        /// Telnet経由で日付＆時刻を設定する
        /// </summary>
        /// <param name="date">日付＆時刻</param>
        public override void SetDate(DateTime date)
        {
            // The "yyMMddHHmm" format gives ten digits running from the two-digit year down to the
            // minute, so seconds are never sent to the panel.
            string command = MakeCommand("DATE0000000000", date.ToString("yyMMddHHmm"));
            DeveloperLogger.Debug(string.Format("Start set date.({0})", command));
            string response = SetInformation(command, ResponseLongtimeTimeouts);

            // A reply containing either TelnetStatusOk or TelnetStatusERR lets the method finish
            // normally; only a reply holding neither throws, so an ERR status from the panel is
            // not raised to the caller.
            if (response.IndexOf(TelnetStatusOk) < 0 && response.IndexOf(TelnetStatusERR) < 0)
            {
                throw new MyException.PanelException(string.Format("{0}", Resources.DELIVER_MSG_DETAIL_ERROR_SET_DATE));
            }
            DeveloperLogger.Debug(string.Format("End set date. => status : {0})", response));
        }

		/// <summary>
		/// NTPのオン/オフ状態を返します
		/// </summary>
		/// <returns>NTPのオン/オフ状態</returns>
		public override string GetNtpOnOff()
		{
			DeveloperLogger.Debug(string.Format("Start get NTP on/off(AMDT????)"));
			// An empty reply throws with the "[AMDT]" tag appended to the generic Telnet error,
			// and any non-empty reply is returned for the caller to interpret.
			string response = GetInformation("AMDT????", ResponseLongtimeTimeouts);
			if (string.IsNullOrEmpty(response))
			{
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_TELNET + "[AMDT]");
			}
			DeveloperLogger.Debug(string.Format("End get NTP on/off({0})", response));

			return response;
		}

		/// <summary>
		/// FTPのオン/オフ状態を返します
		/// </summary>
		/// <returns>FTPのオン/オフ状態</returns>
		public override string GetFtpOnOff()
		{
			DeveloperLogger.Debug(string.Format("Start get FTP on/off(FCHE????)"));
			// The reply is returned as received; CheckFtpSupport below tests it against
			// "UNSELECTED" and FtpOn.
			string response = GetInformation("FCHE????", ResponseLongtimeTimeouts);
			if (string.IsNullOrEmpty(response))
			{
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_GET_DATA_FTP_ONOFF);
			}
			DeveloperLogger.Debug(string.Format("End get FTP on/off({0})", response));

			return response;
		}

		/// <summary>
		/// パネルと接続を一先ず確認をします。
		///
		/// パネル取扱い説明書を見ると「1:有効 2:無効 3:強制有効 4:強制無効」とあるが、
		/// 実機で各値の設定を確認したところ、0:未設定 1:有効 2:無効の値をとることが確認された。
		/// </summary>
		public override void CheckFtpSupport()
		{
			DeveloperLogger.Debug("Start check FTP on.");
			string fcheState = GetFtpOnOff();
			// The UNSELECTED test comes first and uses Contains, so any reply including that text
			// is reported as a NetworkException rather than a PanelException, and the exact FtpOn
			// comparison below is not reached for it.
			if (fcheState.Contains("UNSELECTED"))
			{
				throw new NetworkException(Resources.DELIVER_MSG_DETAIL_ERROR_TELNET_DIFF_PATH);
			}
			// Any remaining reply that is not exactly FtpOn means FTP is not enabled on the panel
			// and throws a PanelException.
			if (!FtpOn.Equals(fcheState))
			{
				throw new PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_FTP_NOT_SUPPORT);
			}
			DeveloperLogger.Debug("End check FTP on.");
		}

		/// <summary>
		/// メディアタイプを確認します。
		/// </summary>
		/// <returns>メディアタイプ</returns>
		public override string CheckMediaType()
		{
			DeveloperLogger.Debug("Start check media type.(FCON????)");
            // The reply is matched exactly against MediaTypeUsb, MediaTypeSd and MediaTypeInternal
            // in that order; for example a reply equal to MediaTypeInternal returns "[Internal]",
            // and an unmatched reply throws.
            string response = GetInformation("FCON????", ResponseLongtimeTimeouts);
			if (string.IsNullOrEmpty(response))
			{
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_GET_DATA_MEDIA_TYPE);
			}

			string ret = "[ERR]";
			if (MediaTypeUsb.Equals(response))
			{
				ret = "[USB]";
			}
			else if (MediaTypeSd.Equals(response))
			{
				ret = "[SD]";
			}
			else if (MediaTypeInternal.Equals(response))
			{
				ret = "[Internal]";
			}
			else
			{
				// 普通ここにはこない。
				DeveloperLogger.Debug(string.Format("Responsed except for USB/SD. response = {0}", response));
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_GET_DATA_MEDIA_TYPE);
			}
			DeveloperLogger.Debug(string.Format("Panel Media Type({0}) : {1}", ret, response));

			return ret;


		}

		/// <summary>
		/// Telnet経由でAndroid操作信号（ＡＦＡＰ）を発行し回答を取得する
		/// </summary>
		/// <returns>AFAP詳細</returns>
		public override string GetApplicationName()
		{
			DeveloperLogger.Debug("Get Android Foreground Application.(AFAP)");
			// This command is sent without the "????" suffix used by the other queries; the reply
			// must be non-empty, otherwise the "[AFAP]" tag is appended to the Telnet error.
			string applicationName = GetInformation("AFAP", ResponseLongtimeTimeouts);
			if (string.IsNullOrEmpty(applicationName))
			{
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_TELNET + "[AFAP]");
			}
			DeveloperLogger.Debug("Application name which is running on foreground:" + applicationName);

			return applicationName;
		}

		/// <summary>
		/// Telnet経由でメディアプレイヤー起動状態操作信号（ＭＰＦＧ）を発行し回答を取得する
		/// </summary>
		/// <returns>MPFG詳細</returns>
		public override string GetMPFGState()
		{
			DeveloperLogger.Debug("Get MediaPlayer Foreground.(MPFG)");
			// Returns the raw reply to the caller; an empty reply throws with the "[MPFG]" tag so
			// the failing command can be told apart in the message.
			string response = GetInformation("MPFG????", ResponseLongtimeTimeouts);
			if (string.IsNullOrEmpty(response))
			{
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_TELNET + "[MPFG]");
			}
			DeveloperLogger.Debug("MediaPlayer Foreground which is running on foreground:" + response);

			return response;
		}

		/// <summary>
		/// 電源状態を一律して変更する処理を行う
		/// </summary>
		/// <param name="state">設定値</param>
		/// <returns>true:成功、false:失敗</returns>
		public override bool SetPowerState(string state)
		{
			// Uses the "POWR0000" header for every state, including the active one, so the
			// separate active-state command in Colorado2 does not apply here; any reply without
			// TelnetStatusOk throws.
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
			// The header is "INPS0000" where Woods sends "INPS    "; the requested mode is added
			// to the exception text in brackets, for example a mode of "5" gives the message
			// followed by "[5]".
			string command = MakeCommand("INPS0000", mode);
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
		/// Telnet経由でメディアプレイヤー操作信号（ＭＰＧＰ）を発行し回答を取得する
		/// </summary>
		/// <returns>MPGP詳細</returns>
		public override string GetPlayType()
		{
			DeveloperLogger.Debug("Get machine name.(MPGP????)");
			// The reply is returned unchanged; an empty reply throws with the "[MPGP]" tag
			// appended to the Telnet error.
			string playType = GetInformation("MPGP????", ResponseLongtimeTimeouts);
			if (string.IsNullOrEmpty(playType))
			{
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_TELNET + "[MPGP]");
			}
			DeveloperLogger.Debug("Delivery panel name:" + playType);

			return playType;
		}


		/// <summary>
		/// Telnet経由でメディアプレイヤー操作信号（ＭＰＬＫ）を発行し回答を取得する
		/// </summary>
		public override void LockMedialPalyer()
		{
			// The four media player commands below share one shape: the header plus the value "1",
			// sent through SetInformation, and a PanelException tagged with the command name when
			// TelnetStatusOk is missing from the reply.
			string command = MakeCommand("MPLK0000", "1");
			DeveloperLogger.Debug(string.Format("Start lock media player. ({0})", command));
			string response = SetInformation(command, ResponseLongtimeTimeouts);
			if (response.IndexOf(TelnetStatusOk) < 0)
			{
				DeveloperLogger.Debug(string.Format("Failed to lock media player. = {0}", response));
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_TELNET + "[MPLK]");
			}
			DeveloperLogger.Debug(string.Format("End lock media player. = {0}", response));
		}

		/// <summary>
		/// Telnet経由でメディアプレイヤー操作信号（ＭＰＳＴ）を発行し回答を取得する
		/// </summary>
		public override void StopMedialPalyer()
		{
			// Throws with the "[MPST]" tag on failure; the media player state is not read back
			// after the command.
			string command = MakeCommand("MPST0000", "1");
			DeveloperLogger.Debug(string.Format("Start stop media player. ({0})", command));
			string response = SetInformation(command, ResponseLongtimeTimeouts);
			if (response.IndexOf(TelnetStatusOk) < 0)
			{
				DeveloperLogger.Debug(string.Format("Failed to stop media player. = {0}", response));
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_TELNET + "[MPST]");
			}
			DeveloperLogger.Debug(string.Format("End stop media player. = {0}", response));
		}

		/// <summary>
		/// Telnet経由でメディアプレイヤー操作信号（ＭＰＰＬ）を発行し回答を取得する
		/// </summary>
		public override void StartMedialPalyer()
		{
			// Throws with the "[MPPL]" tag when TelnetStatusOk is absent from the reply.
			string command = MakeCommand("MPPL0000", "1");
			DeveloperLogger.Debug(string.Format("Start start media player. ({0})", command));
			string response = SetInformation(command, ResponseLongtimeTimeouts);
			if (response.IndexOf(TelnetStatusOk) < 0)
			{
				DeveloperLogger.Debug(string.Format("Failed to start media player. = {0}", response));
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_TELNET + "[MPPL]");
			}
			DeveloperLogger.Debug(string.Format("End start media player. = {0}", response));
		}

		/// <summary>
		/// Telnet経由でメディアプレイヤー操作信号（ＭＰＵＬ）を発行し回答を取得する
		/// </summary>
		public override void UnlockMedialPalyer()
		{
			// Throws with the "[MPUL]" tag when TelnetStatusOk is absent from the reply.
			string command = MakeCommand("MPUL0000", "1");
			DeveloperLogger.Debug(string.Format("Start unlock media player. ({0})", command));
			string response = SetInformation(command, ResponseLongtimeTimeouts);
			if (response.IndexOf(TelnetStatusOk) < 0)
			{
				DeveloperLogger.Debug(string.Format("Failed to unlock media player. = {0}", response));
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_TELNET + "[MPUL]");
			}
			DeveloperLogger.Debug(string.Format("End unlock media player. = {0}", response));
		}

		/// <summary>
		/// Telnetのクローズ
		/// </summary>
		public override void TelnetClose()
		{
			DeveloperLogger.Debug(string.Format("Telnet Close.(QUIT)"));
			// Sends "QUIT" instead of the Woods "BYE"; the reply is ignored, so nothing is thrown
			// for an empty reply, and Woods.Dispose calls this override while the client is still
			// logged in.
			GetInformation("QUIT", ResponseLongtimeTimeouts);
		}
	}
}
