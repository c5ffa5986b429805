/*
 * Stores and looks up delivery panel records in a SQLite table through LINQ to SQL, behind a
 * lazily created shared instance. Its constructor asks DatabaseUtility to create the table,
 * passing ID. Each method opens its own connection and builds a fresh DataContext on it, so no
 * entity tracking is shared between calls. Lookups return null or an empty list when the database
 * fails, while Update and Delete report failure as false. Update inserts when the record's Id is
 * null and otherwise overwrites the stored row with that Id.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using FTPContentDistributor.Model;
using FTPContentDistributor.Control;
using FTPContentDistributor.Util;
using FTPContentDistributor.Log;

namespace FTPContentDistributor.Control
{
    class DeliverPanelManager
    {

        private DeliverPanelManager()
        {
            //// データベースを生成する。PanelTableに対して。
            DatabaseUtility.CreateDatabase(DatabaseUtility.GetConnectionName(), typeof(DeliverPanelData), "ID");
        }

        private static DeliverPanelManager instance;

        /// <summary>
        /// Creates the instance on the first call, which is also when the panel table is set up.
        /// </summary>
        public static DeliverPanelManager GetInstance()
        {
            if (instance == null)
            {
                instance = new DeliverPanelManager();
            }

            return instance;
        }

        /// <summary>
        /// Chosen when the argument is typed int?. It iterates all matches and keeps the last, so
        /// it returns null when nothing matches or a database error is caught.
        /// </summary>
        public DeliverPanelData GetPanelData(int? panelId)
        {

            DeliverPanelData ret = null;

            using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con.OpenAndReturn()))
                    {
                        System.Data.Linq.DataContext db = new System.Data.Linq.DataContext(con);
                        System.Data.Linq.Table<DeliverPanelData> panelData = db.GetTable<DeliverPanelData>();
                        IQueryable<DeliverPanelData> q = panelData.Where(x => x.Id == panelId).OrderBy(x => x.Id);
                        foreach (var r in q)
                        {
                            ret = r;
                        }
                    }
                }
                catch (Exception e)
                {
                    FTPContentDistributor.Log.DeveloperLogger.ErrorException("", e);
                }
            }
            return ret;
        }
        /// <summary>
        /// Panels matching the current mode come first, then the rest. Within each group the order
        /// stays VersionType, then Id. In Colorado2 mode the preferred VersionType is 1, in any other
        /// mode it is 2.
        /// </summary>
        public List<DeliverPanelData> GetAllList(bool throwException = false)
        {
            List<DeliverPanelData> oldList = new List<DeliverPanelData>();
            List<DeliverPanelData> newList = new List<DeliverPanelData>();

            using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con.OpenAndReturn()))
                    {
                        System.Data.Linq.DataContext db = new System.Data.Linq.DataContext(con);

                        System.Data.Linq.Table<DeliverPanelData> panelData = db.GetTable<DeliverPanelData>();

                        // Rows arrive ordered by VersionType then Id, and splitting them in that
                        // order keeps that order within each of the two lists.
                        IQueryable<DeliverPanelData> q = panelData.OrderBy(x => x.VersionType).ThenBy(x => x.Id);

                        foreach (var r in q)
                        {
                            // The mode is read for every row, so each row is classified against
                            // the mode current at that moment.
                            if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
                            {
                                if (r.VersionType == (int)DeliverPanelVersionType.SDF)
                                {
                                    newList.Add(r);
                                }
                                else
                                {
                                    oldList.Add(r);
                                }
                            }

                            else // 動作モード：ファイル配信のみ
                            {
                                if (r.VersionType == (int)DeliverPanelVersionType.SDFv2)
                                {
                                    newList.Add(r);
                                }
                                else
                                {
                                    oldList.Add(r);
                                }
                            }
                        }

                        // Appending the remaining panels after the preferred ones gives the final
                        // order, with both groups still in VersionType-then-Id order.
                        if (oldList.Count > 0)
                        {
                            foreach (var r in oldList)
                            {
                                newList.Add(r);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FTPContentDistributor.Log.DeveloperLogger.ErrorException("", e);
                    // When throwException is false, the error is swallowed and whatever reached
                    // newList before the failure is returned, possibly without the non-preferred
                    // panels. When true, the original exception is rethrown after logging.
                    if (throwException)
                    {
                        throw;
                    }
                }
            }
            return newList;
        }

        /// <summary>
        /// Returns true once the insert or update is submitted, and false after any logged database
        /// error.
        /// </summary>
        public bool Update(DeliverPanelData data)
        {
            using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con.OpenAndReturn()))
                    {
                        System.Data.Linq.DataContext db = new System.Data.Linq.DataContext(con);
                        System.Data.Linq.Table<DeliverPanelData> panelData = db.GetTable<DeliverPanelData>();


                        // An existing Id must match exactly one stored row, or Single throws and
                        // the method returns false. copy is applied to the row tracked by this
                        // context, so SubmitChanges writes its changes as an update.
                        if (data.Id != null) //新規データかどうか
                        {
                            DeliverPanelData record = panelData.Single(x => x.Id == data.Id);
                            record.copy(data);
                            db.SubmitChanges();
                        }
                        else
                        {
                            // After the insert, the highest Id in the table is written back to
                            // data.Id, so the caller's object carries a key. This is the new row's
                            // key only while new rows receive the largest Id.
                            panelData.InsertOnSubmit(data);
                            db.SubmitChanges();
                            IQueryable<DeliverPanelData> sorted = panelData.OrderBy(x => x.Id);
                            data.Id = sorted.Max(t => t.Id);
                        }
                    }
                }
                catch (Exception e)
                {
                    FTPContentDistributor.Log.DeveloperLogger.ErrorException("", e);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Deletes the row whose Id equals data.Id, or every panel row when data is null. Matching
        /// nothing is not an error and still returns true.
        /// </summary>
        public bool Delete(DeliverPanelData data)
        {
            using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
            {

                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con.OpenAndReturn()))
                    {
                        System.Data.Linq.DataContext db = new System.Data.Linq.DataContext(con);
                        System.Data.Linq.Table<DeliverPanelData> panelData = db.GetTable<DeliverPanelData>();

                        IQueryable<DeliverPanelData> q;
                        if (data != null)
                        {
                            q = panelData.Where(x => x.Id == data.Id);
                        }
                        else
                        {
                            q = panelData.Select(x => x);
                        }

                        panelData.DeleteAllOnSubmit(q);
                        db.SubmitChanges();
                    }
                }
                catch (Exception e)
                {
                    FTPContentDistributor.Log.DeveloperLogger.ErrorException("", e);

                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Chosen for an int argument. Single throws when no row or more than one row has that Id,
        /// and that exception is logged and becomes a null return.
        /// </summary>
        public DeliverPanelData GetPanelData(int panelId)
        {
            DeliverPanelData data = null;

            using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con.OpenAndReturn()))
                    {
                        System.Data.Linq.DataContext db = new System.Data.Linq.DataContext(con);
                        System.Data.Linq.Table<DeliverPanelData> panelData = db.GetTable<DeliverPanelData>();

                        IQueryable<DeliverPanelData> matches = panelData.Where(x => x.Id == panelId);
                        data = matches.Single(t=>t.Id == panelId);
                    }
                }
                catch (Exception e)
                {
                    FTPContentDistributor.Log.DeveloperLogger.ErrorException("", e);
                }
            }
            return data;
        }
    }
}
