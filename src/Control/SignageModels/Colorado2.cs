/*
 * Adapts the Woods panel handling for a panel family that reports its storage medium and must have
 * FTP enabled. The media type is queried and mapped to a bracketed tag. FTP support is checked
 * through the inherited GetFtpOnOff. No wait is requested after a media player reset. Setting the
 * active power state uses its own command header, while every other state falls back to the Woods
 * implementation.
 */
using FTPContentDistributor.Log;
using FTPContentDistributor.Properties;
using FTPContentDistributor.MyException;
using System;
using System.Threading;

namespace FTPContentDistributor.Control.SignageModels
{
	/// <summary>
	/// Colorado2系パネルとの連携を行います。
	/// </summary>
	internal class Colorado2 : Woods
	{
		/// <summary>
		/// IPアドレス、ユーザー名、パスワード、キャンセルトークン, 試行回数, 試行遅延時間(ms)の初期化を行います。
		/// </summary>
		public Colorado2(string ipAddress, string userName, string password, CancellationToken ct, int retry, int retryDelayMs, int port = 10008)
			: base(ipAddress, userName, password, ct, retry, retryDelayMs, port)
		{ }

		/// <summary>
		/// メディアタイプを確認します。
		/// </summary>
		/// <returns>メディアタイプ</returns>
		public override string CheckMediaType()
		{
			DeveloperLogger.Debug("Start check media type.(FCON????)");
			// The panel is queried through the inherited GetInformation with the long timeout; a
			// null or empty reply means the media type could not be read and throws at once.
			string response = GetInformation("FCON????", ResponseLongtimeTimeouts);
			if (string.IsNullOrEmpty(response))
			{
				throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_GET_DATA_MEDIA_TYPE);
			}

			string ret = "[ERR]";
			// Only exact matches against MediaTypeUsb or MediaTypeSd are accepted; for example a
			// reply equal to MediaTypeSd yields "[SD]", while any other reply is logged and throws
			// a PanelException.
			if (MediaTypeUsb.Equals(response))
			{
				ret = "[USB]";
			}
			else if (MediaTypeSd.Equals(response))
			{
				ret = "[SD]";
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
		/// サーバーとの接続を確認をします。
		/// </summary>
		public override void CheckFtpSupport()
		{
			DeveloperLogger.Debug("Start check FTP on.");
			// This is the Woods GetFtpOnOff, which already throws on an empty reply; here the
			// reply must also equal FtpOn exactly, otherwise the panel is treated as not
			// supporting FTP.
			string fcheState = GetFtpOnOff();
			if (!FtpOn.Equals(fcheState))
			{
				throw new PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_FTP_NOT_SUPPORT);
			}
			DeveloperLogger.Debug("End check FTP on.");
		}

		/// <summary>
		/// メディアプレイヤーを再起動後の待機処理を実施する要否判定
		/// </summary>
		/// <returns>true:待機する、false:待機しない</returns>
		public override bool IsWaitAfterResetMediaPlayer()
		{
			// Overrides the Woods answer of true, so a caller asking whether to wait after
			// ResetMediaPlayer gets false for this panel.
			return false;
		}

		/// <summary>
		/// 電源状態を一律して変更する処理を行う
		/// </summary>
		/// <param name="state">設定値</param>
		/// <returns>true:成功、false:失敗</returns>
		public override bool SetPowerState(string state)
		{
            // パネルモジュールバージョン Ver.8 対応のため、
            // スタンバイ時に再設定する場合は、強制パワーを使うように仕様変更
            if (state.Equals(PowerStateActive))
            {
                // Only the active state takes this path, using the "POWR0100" header instead of
                // the "POWR0000" header that Woods.SetPowerState sends; success means
                // TelnetStatusOk appears anywhere in the reply, and failure throws instead of
                // returning false.
                string command = this.MakeCommand("POWR0100", state);
                DeveloperLogger.Debug(string.Format("Start set power state[Force]({0})", command));
                string response = SetInformation(command, ResponseLongtimeTimeouts);
                if (response.IndexOf(TelnetStatusOk) < 0)
                {
                    DeveloperLogger.Debug(string.Format("Error for set power state.({0})", response));
                    throw new MyException.PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_POWER_STATUS_CHANGE);
                }
                DeveloperLogger.Debug(string.Format("End set power state[Force].({0})", response));

                return true;
            }
            else
            {
                // Every state other than PowerStateActive goes through Woods.SetPowerState
                // unchanged; state must not be null, since Equals is called on it above.
                return base.SetPowerState(state);
            }
		}
	}
}
