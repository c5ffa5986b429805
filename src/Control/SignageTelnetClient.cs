/*
 * Chooses a model-specific signage handler for one panel and forwards each operation to it. When
 * no model name is given, the constructor opens a temporary Base connection, reads the panel's
 * machine name, disposes that probe and waits 400 ms before going on. The name is then looked up
 * in the configured version-type list, and the matching entry's type selects a Woods, Colorado2 or
 * Topaz handler. That single handler, kept in one field, serves every public method and is
 * released through Dispose.
 */
using FTPContentDistributor.MyException;
using FTPContentDistributor.Properties;
using FTPContentDistributor.Util;
using System;
using System.Collections.Generic;
using System.Threading;

namespace FTPContentDistributor.Control
{
    internal class SignageTelnetClient : IDisposable
    {
        /// <summary>
        /// Assigned once during construction; if no handler can be chosen the constructor throws,
        /// so a constructed instance always has one.
        /// </summary>
        private SignageModels.Base SinageModel;
        /// <summary>
        /// Holds either the caller's model name or the machine name read from the panel, and is the
        /// key matched against the version-type list.
        /// </summary>
        public string ConnectModel = string.Empty;

        /// <summary>
        /// A null or empty model makes the constructor ask the panel for its name; any other value
        /// is used directly without contacting the panel.
        /// </summary>
        public SignageTelnetClient(string model, string ipAddress, string userName, string password, CancellationToken ct, int retry, int retryDelayMs, int port= 10008)
        {
            if (string.IsNullOrEmpty(model))
            {
                Log.DeveloperLogger.Debug("Start get machine name for decision to connection target before connection.");
                // The using block disposes the probe before the real handler is created, including
                // when the empty-name exception is thrown.
                using (SignageModels.Base BaseModel = new SignageModels.Base(ipAddress, userName, password, ct, retry, retryDelayMs, port))
                {
                    ConnectModel = BaseModel.GetMachineName();
                    if (string.IsNullOrEmpty(ConnectModel))
                    { throw new PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_GET_DATA_MODEL); }
                }
                Log.DeveloperLogger.Debug("End get machine name for decision to connection target before connection.");
                // Blocks the thread for 400 ms before the second connection is made; Thread.Sleep
                // does not observe the cancellation token.
                System.Threading.Thread.Sleep(400);
            }
            else
            { ConnectModel = model; }

            CreateSignageInstance(ConnectModel, ipAddress, userName, password, ct, retry, retryDelayMs, port);
        }

        /// <summary>
        /// Scans the whole list without stopping at the first match, so if two entries share a
        /// name, such as one Woods and one Topaz, the later entry's handler replaces the earlier
        /// one.
        /// </summary>
        private void CreateSignageInstance(string model, string ipAddress, string userName, string password, CancellationToken ct, int retry, int retryDelayMs, int port = 10008)
        {
            Log.DeveloperLogger.Debug(string.Format("Connection target -> {0}", model));

            List<VersionTypeItem> vtList = ApplicationConfig.versionTypeList;
            bool VersinTypeFlg = false;
            for (int index = 0; index < vtList.Count; index++)
            {
                // string.Equals here is ordinal and case-sensitive, so the name must match the
                // configured VersionName exactly.
                if (model.Equals(vtList[index].VersionName))
                {
                    VersinTypeFlg = true;
                    if (vtList[index].VersionType.Equals(ApplicationConfig.ModeType.Woods.ToString()))
                    { SinageModel = new SignageModels.Woods(ipAddress, userName, password, ct, retry, retryDelayMs, port); }
                    else if (vtList[index].VersionType.Equals(ApplicationConfig.ModeType.Colorado2.ToString()))
                    { SinageModel = new SignageModels.Colorado2(ipAddress, userName, password, ct, retry, retryDelayMs, port); }
                    else if (vtList[index].VersionType.Equals(ApplicationConfig.ModeType.Topaz.ToString()))
                    { SinageModel = new SignageModels.Topaz(ipAddress, userName, password, ct, retry, retryDelayMs, port); }
                }
            }
            // A name that matched with a version type of none of the three has no handler either.
            if (!VersinTypeFlg || SinageModel == null) { throw new PanelException(string.Format("{0}[{1}]{2}", Resources.DELIVER_MSG_DETAIL_ERROR_PANEL_NOT_SUPPORT, model, Resources.STRING_PUNCTUATION)); }
        }

        #region Public function

        public string CheckMediaType()
        { return SinageModel.CheckMediaType(); }

        public void CheckFtpSupport()
        { SinageModel.CheckFtpSupport(); }

        public string LoggingMonitorFirmVersion()
        { return SinageModel.LoggingMonitorFirmVersion(); }

        public string SetAutoplayMode(string checkMode)
        { return SinageModel.SetAutoplayMode(checkMode); }

        public string GetPowerState()
        { return SinageModel.GetPowerState(); }

        public string GetInputMode()
        { return SinageModel.GetInputMode(); }

        public void ResetMediaPlayer()
        { SinageModel.ResetMediaPlayer(); }

        public void WaitAfterResetMediaPlayer()
        { SinageModel.WaitAfterResetMediaPlayer(); }

        public bool SetPowerState(string state)
        { return SinageModel.SetPowerState(state); }

        public bool SetInputMode(string mode)
        { return SinageModel.SetInputMode(mode); }

        public void SetDate(DateTime date)
        { SinageModel.SetDate(date); }

        /// <summary>
        /// Only the managed path releases anything; with disposing false nothing is done.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                SinageModel.Dispose();
            }
        }

        /// <summary>
        /// Suppresses finalization after releasing the handler, the usual dispose pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public string GetPlayType()
        {
            return SinageModel.GetPlayType();
        }
        #endregion

        public void LockMedialPalyer()
        {
            SinageModel.LockMedialPalyer();
        }

        public void StopMedialPalyer()
        {
            SinageModel.StopMedialPalyer();
        }

        public void StartMedialPalyer()
        {
            SinageModel.StartMedialPalyer();
        }

        public void UnlockMedialPalyer()
        {
            SinageModel.UnlockMedialPalyer();
        }

        public string GetFtpOnOff()
        {
            return SinageModel.GetFtpOnOff();
        }

        public string GetNtpOnOff()
        {
            return SinageModel.GetNtpOnOff();
        }

        public void TelnetClose()
        {
            SinageModel.TelnetClose();
        }

        public string GetApplicationName()
        {
            return SinageModel.GetApplicationName();
        }

        public string GetMPFGState()
        {
            return SinageModel.GetMPFGState();
        }
    }
}
