/*
 * Records delivery outcomes in a SQLite table through LINQ to SQL and reads them back. A single
 * shared instance sets up the table when first requested. Records are stored in one of two ways:
 * built with MakeLogData, given an outcome by SetResult and stored by the record-taking AddLog, or
 * passed as raw values to an AddLog overload that builds and stores them. Reads are per panel or
 * per reservation, newest first, and capped at 100. DeleteOldLog trims the table to the newest
 * 5000 by Date, and database errors are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using FTPContentDistributor.Util;
using FTPContentDistributor.Model;
using FTPContentDistributor.Log;

namespace FTPContentDistributor.Control
{
    class DeliverLogger
    {
        /// <summary>
        /// Callers pass these codes, but only the resource text from GetDeliverResultString is
        /// written to a record's Result, so the numeric values are never stored by this class.
        /// </summary>
        public enum DeliverResult
        {
            RESULT_OK,
            RESULT_ERROR_NETWORK,
            RESULT_ERROR_PANEL,
            RESULT_ERROR_AUTH,
            RESULT_CANCEL,
            RESULT_ERROR_DELIVER,
            RESULT_ERROR_MEDIA_PLAY,
            RESULT_ERROR,
        }

        /// <summary>
        /// Private so the instance comes from GetInstance. It asks DatabaseUtility to create the
        /// DeliverLogData table on the configured connection, and this happens on the first
        /// GetInstance call rather than at startup.
        /// </summary>
        private DeliverLogger()
        {
            DatabaseUtility.CreateDatabase(DatabaseUtility.GetConnectionName(), typeof(DeliverLogData), null);
        }

        private static DeliverLogger instance = null;

        /// <summary>
        /// Serializes inserts in AddLog; the read methods and DeleteOldLog do not take it.
        /// </summary>
        static private object lockObject = new object();
        public static DeliverLogger GetInstance()
        {
            if (instance == null)
            {
                instance = new DeliverLogger();
            }

            return instance;
        }

        /// <summary>
        /// Cap on records returned by GetPanelLogList and GetReserveLogList; it is applied after
        /// sorting newest first, so the oldest matches are dropped.
        /// </summary>
        const int LOG_VIER_MAX = 100;
        /// <summary>
        /// Number of newest records DeleteOldLog keeps; with 5200 rows it removes the 200 with the
        /// earliest Date.
        /// </summary>
        const int ARCHIVE_LOGS = 5000;

        /// <summary>
        /// ログデータを新規登録する
        /// </summary>
        /// <param name="data"></param>
        /// <returns>登録したログデータ</returns>
        public DeliverLogData AddLog(DeliverLogData data)
        {

            // The debug line is written before the insert, and a failure while building it is
            // ignored, so logging trouble never blocks the write. A null ReserveName appears as
            // Direct Delivery in that line only; the stored record is unchanged.
            try
            {
                string reserveName = data.ReserveName != null ? data.ReserveName : "Direct Delivery";
                DeveloperLogger.Debug(string.Format("[Delivery log][{0}][{1}] => [{2}]<{3}><{4}>", data.Result, data.ResultDetail, reserveName, data.DeliverPanelName, data.DeliverIpAddress));
            }
            catch
            {
                /*記録のみ止まっても影響無いため、ログ出力がエラーでも無視*/
                /*Do nothing*/
            }

            using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
            {
                // Each call opens its own connection and only then takes the lock, so connections
                // may open concurrently but only one insert is submitted at a time.
                lock (DeliverLogger.lockObject)
                {
                    try
                    {
                        using (SQLiteCommand command = new SQLiteCommand(con.OpenAndReturn()))
                        {
                            System.Data.Linq.DataContext db = new System.Data.Linq.DataContext(con);
                            System.Data.Linq.Table<DeliverLogData> logdata = db.GetTable<DeliverLogData>();

                            logdata.InsertOnSubmit(data);
                            // If SubmitChanges throws, the error is logged and the same object is
                            // still returned, so the return value does not show whether the row
                            // was stored.
                            db.SubmitChanges();
                        }
                    }
                    catch (Exception e)
                    {
                        FTPContentDistributor.Log.DeveloperLogger.ErrorException("", e);
                    }
                }
            }
            return data;
        }
        /// <summary>
        /// ログを追加する
        /// </summary>
        /// <param name="date"></param>
        /// <param name="result"></param>
        /// <param name="resultDetail"></param>
        /// <param name="reserveId"></param>
        /// <param name="reserveName"></param>
        /// <param name="contentsListName"></param>
        /// <param name="deliverFiles"></param>
        /// <param name="deliverPanelId"></param>
        /// <param name="deliverPanelName"></param>
        /// <param name="deliverIpAddress"></param>
        /// <param name="deliverPlace"></param>
        /// <returns></returns>
        public DeliverLogData AddLog(DateTime date, DeliverResult result, string resultDetail
            , int? reserveId, string reserveName, String contentsListName
            , List<string> deliverFiles
            , int deliverPanelId, string deliverPanelName, string deliverIpAddress, string deliverPlace)
        {
            // Returns null only when building the record or mapping the values throws; database
            // failures are already caught inside the record-taking AddLog.
            DeliverLogData ret = null;
            try
            {
                ret = this.AddLog(new DeliverLogData(date, GetDeliverResultString(result), resultDetail
                    , reserveId, reserveName, contentsListName, GetContentsListString(deliverFiles)
                    , deliverPanelId, deliverPanelName, deliverIpAddress, deliverPlace)
                    );
            }
            catch (Exception e)
            {
                FTPContentDistributor.Log.DeveloperLogger.ErrorException("", e);
                return null;
            }
            return ret;
        }

        /// <summary>
        /// Only reserveData may be null, which gives an empty reserve name and a null id.
        /// contentsList and panelData are dereferenced directly, and panelData.Id must hold a value
        /// or the exception reaches the caller.
        /// </summary>
        public DeliverLogData AddLog(DateTime date, DeliverResult result, string resultDetail
                                    , DeliverPanelData panelData
                                    , ReserveData reserveData, ContentsList contentsList)
        {
            string reserveName = string.Empty;
            int? reserveID = null;
            if (reserveData != null)
            {
                reserveName = reserveData.Name;
                reserveID = reserveData.Id;
            }
            return this.AddLog(date, result, resultDetail
                , reserveID, reserveName
                , contentsList.Name, contentsList.GetContents()
                , panelData.Id.Value, panelData.Name, panelData.IpAddress, panelData.Place);
        }
        
        private string GetContentsListString(List<String> list)
        {
            return "ファイル名を並べて返します";
        }

        /// <summary>
        /// RESULT_ERROR_MEDIA_PLAY maps to the media-play state text rather than a delivery
        /// message; RESULT_ERROR and any unlisted value fall to the generic error text.
        /// </summary>
        private string GetDeliverResultString(DeliverResult result)
        {

            switch (result)
            {
                case DeliverResult.RESULT_OK: 
                    { 
                        return FTPContentDistributor.Properties.Resources.DELIVER_MSG_RESULT_OK; 
                    } 
                case DeliverResult.RESULT_ERROR_AUTH: { return FTPContentDistributor.Properties.Resources.DELIVER_MSG_RESULT_ERROR_AUTH; } 
                case DeliverResult.RESULT_ERROR_NETWORK: { return FTPContentDistributor.Properties.Resources.DELIVER_MSG_RESULT_ERROR_NETWORK; } 
                case DeliverResult.RESULT_ERROR_DELIVER: { return FTPContentDistributor.Properties.Resources.DELIVER_MSG_RESULT_ERROR_DELIVER; } 
                case DeliverResult.RESULT_ERROR_PANEL: { return FTPContentDistributor.Properties.Resources.DELIVER_MSG_RESULT_ERROR_PANEL; } 
                case DeliverResult.RESULT_CANCEL: { return FTPContentDistributor.Properties.Resources.DELIVER_MSG_RESULT_CANCEL; } 
                case DeliverResult.RESULT_ERROR_MEDIA_PLAY: { return FTPContentDistributor.Properties.Resources.MEDIA_PLAY_STATE_CANNOT; }
                case DeliverResult.RESULT_ERROR:
                default: { return FTPContentDistributor.Properties.Resources.DELIVER_MSG_RESULT_ERROR; }
            }
        }
        /// <summary>
        /// Stamps the current time and leaves Result and ResultDetail empty for SetResult to fill.
        /// data and contents must be non-null.
        /// </summary>
        public DeliverLogData MakeLogData(ReserveData data, ContentsList contents, DeliverPanelData panel)
        {
            // Without a panel, the panel id is 0 and its name, address and place are empty
            // strings.
            if (panel == null)
            {
                return new DeliverLogData(DateTime.Now, string.Empty, string.Empty
                , data.Id, data.Name, contents.Name, GetContentsListString(contents.GetContents())
                , 0, string.Empty, string.Empty, string.Empty);
            }

            return new DeliverLogData(DateTime.Now, string.Empty, string.Empty
                     , data.Id, data.Name, contents.Name, GetContentsListString(contents.GetContents())
                     , panel.Id.Value, panel.Name, panel.IpAddress, panel.Place);
        }

        /// <summary>
        /// The reserve id is 0 rather than null, and the reserve name, list name and file text are
        /// empty; panel.Id must have a value.
        /// </summary>
        public DeliverLogData MakeLogData(DeliverPanelData panel)
        {
            return new DeliverLogData(DateTime.Now, string.Empty, string.Empty
                        , 0, string.Empty,  string.Empty, string.Empty
                        , panel.Id.Value, panel.Name, panel.IpAddress, panel.Place);
        }

        public void SetResult(DeliverLogData data, DeliverResult deliverResult, string detail)
        {
            if (data == null)
            {
                return;
            }

            // Success is only ever set to true, for RESULT_OK and RESULT_ERROR_MEDIA_PLAY; any
            // other outcome leaves the existing Success value untouched.
            if (deliverResult == DeliverResult.RESULT_OK)
            {
                data.Success = true;
            }
                // メディアプレイヤーを起動できないのはエラーの可能性があるが起動処理はリクエストされた状態にしておく。
            else if (deliverResult == DeliverResult.RESULT_ERROR_MEDIA_PLAY)
            {
                data.Success = true;
            }

            data.Result = GetDeliverResultString(deliverResult);
            // A null detail keeps the existing ResultDetail, and a detail containing UNSELECTED is
            // replaced by the matching resource message instead of being stored verbatim.
            if (detail != null)
            {
                if (detail.Contains("UNSELECTED"))
                {
                    data.ResultDetail = FTPContentDistributor.Properties.Resources.DELIVER_MSG_DETAIL_ERROR_TELNET_DIFF_PATH;
                }
                else
                {
                    data.ResultDetail = detail;
                }
            }
        }

        /// <summary>
        /// パネルIDからログを所得する。
        /// </summary>
        /// <param name="panelId"></param>
        /// <returns></returns>
        public List<DeliverLogData> GetPanelLogList(int panelId)
        {
            List<DeliverLogData> logList = new List<DeliverLogData>();

            // On a database error, the records read so far are still returned, so a failure gives
            // an empty or partial list instead of an exception.
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
                using (SQLiteCommand command = new SQLiteCommand(con.OpenAndReturn()))
                {
                    System.Data.Linq.DataContext db = new System.Data.Linq.DataContext(con);
                    System.Data.Linq.Table<DeliverLogData> logData = db.GetTable<DeliverLogData>();

                    // Every match is loaded newest first, and the 100-record cap is applied in
                    // memory afterwards.
                    IQueryable<DeliverLogData> q = logData.Where(x => x.DeliverPanelId == panelId).OrderByDescending(x => x.Date);
                    foreach (var r in q)
                    {
                        logList.Add(r);
                    }
                }
            }
            catch (Exception e)
            {
                FTPContentDistributor.Log.DeveloperLogger.ErrorException("", e);
            }
            return logList
                .Take(DeliverLogger.LOG_VIER_MAX)
                .ToList<DeliverLogData>();
        }

        /// <summary>
        /// Same ordering, cap and error handling as GetPanelLogList, matching on ReserveIdValue
        /// instead of the panel id.
        /// </summary>
        public List<DeliverLogData> GetReserveLogList(int reserveId)
        {
            List<DeliverLogData> logList = new List<DeliverLogData>();

            try
            {
                using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
                using (SQLiteCommand command = new SQLiteCommand(con.OpenAndReturn()))
                {
                    System.Data.Linq.DataContext db = new System.Data.Linq.DataContext(con);
                    System.Data.Linq.Table<DeliverLogData> logData = db.GetTable<DeliverLogData>();

                    IQueryable<DeliverLogData> q = logData.Where(x => x.ReserveIdValue == reserveId).OrderByDescending(x => x.Date);
                    foreach (var r in q)
                    {
                        logList.Add(r);
                    }
                }
            }
            catch (Exception e)
            {
                FTPContentDistributor.Log.DeveloperLogger.ErrorException("", e);
            }
            return logList
                .Take(DeliverLogger.LOG_VIER_MAX)
                .ToList<DeliverLogData>();
        }


        /// <summary>
        /// Deletes the surplus oldest records in one SubmitChanges without taking AddLog's lock.
        /// Any error is logged and the method returns normally.
        /// </summary>
        public void DeleteOldLog()
        {
            using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con.OpenAndReturn()))
                    {
                        System.Data.Linq.DataContext db = new System.Data.Linq.DataContext(con);
                        System.Data.Linq.Table<DeliverLogData> logData = db.GetTable<DeliverLogData>();

                        IQueryable<DeliverLogData> q = logData.OrderBy(x => x.Date);

                        if (q.Count() > DeliverLogger.ARCHIVE_LOGS)
                        {
                            List<DeliverLogData> list = new List<DeliverLogData>();
                            foreach (var r in q)
                            {
                                list.Add(r);
                            }

                            // With 5003 rows, deleteMax is 3, and the first three entries of the
                            // oldest-first list are queued for deletion by Id.
                            int deleteMax = q.Count() - DeliverLogger.ARCHIVE_LOGS;
                            IEnumerable<DeliverLogData> deleteQ = list.Take(deleteMax);
                            foreach (var r in deleteQ)
                            {
                                IQueryable<DeliverLogData> d = logData.Where(x => x.Id == r.Id);
                                logData.DeleteAllOnSubmit(d);
                            }
                            db.SubmitChanges();
                        }
                    }
                }
                catch (Exception e)
                {
                    FTPContentDistributor.Log.DeveloperLogger.ErrorException("", e);
                }
            }
        }
    }
}
