/*
 * Stores the content lists in a SQLite table and reads and writes them through LINQ to SQL. There
 * is one shared instance, and creating it sets up the table and inserts a default list when the
 * table is empty. Every method opens its own connection and DataContext, so no connection or
 * change tracking is shared between calls. GetAllList sorts lists by name and, in Colorado2 mode,
 * marks each one enabled or disabled by its file extensions. Update inserts lists without an Id
 * and overwrites lists that have one, and CreateOrderNo renumbers Order by Id.
 */
using FTPContentDistributor.Log;
using FTPContentDistributor.Model;
using FTPContentDistributor.Properties;
using FTPContentDistributor.Util;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Controls;

namespace FTPContentDistributor.Control
{
    /// <summary>
    /// コンテンツリスト管理クラス
    /// </summary>
    class ContentsListManager
    {
        #region SingleTon
        /// <summary>
        /// インスタンス
        /// </summary>
        static ContentsListManager instance;

        /// <summary>
        /// インスタンスを取得します
        /// </summary>
        /// <returns>インスタンス</returns>
        public static ContentsListManager GetInstance()
        {
            // The instance is created on the first call only, so the table setup and default-row
            // check in the constructor run once per process.
            if (instance == null)
            {
                instance = new ContentsListManager();
            }
            return instance;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        ContentsListManager()
        {
            // The table must exist before MakeInitailData queries it, so this step comes first.
            DatabaseUtility.CreateDatabase
                (
                    DatabaseUtility.GetConnectionName(),
                    typeof(ContentsList),
                    "ID"
                );
            // After this call the table holds at least one row, unless the insert failed; a
            // failure is only logged.
            MakeInitailData();
        }
        #endregion

        /// <summary>
        /// コンテンツリストを全て取得します
        /// </summary>
        /// <returns>全リスト</returns>
        public List<ContentsList> GetAllList(bool throwException = false)
        {
            // Enabled lists collect here in name order. Disabled lists are kept apart in
            // disabledList so they can be added after all enabled ones.
            List<ContentsList> result = new List<Model.ContentsList>();
            List<ContentsList> disabledList = new List<ContentsList>();
            using (SQLiteConnection connection = new SQLiteConnection(
                                                 DatabaseUtility.GetConnectionName()))
            {
                try
                {
                    using (SQLiteCommand com = new SQLiteCommand(connection.OpenAndReturn()))
                    { 
                        // The DataContext uses the connection opened just above. Changes it tracks
                        // reach the database only through SubmitChanges.
                        var context = new DataContext(connection);
                        Table<ContentsList> table = context.GetTable<ContentsList>();
                        IQueryable<ContentsList> iq = null;

                        // Both branches sort by Name ascending, so the mode matters only for the
                        // classification in the loop below.
                        if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
                        {
                            //シンプルモードならNameで昇順する
                            iq = from x in table orderby x.Name ascending select x;
                        }
                        else
                        {
                            //新仕様モードならNameで昇順する
                            iq = from x in table orderby x.Name ascending select x;
                        }

                        // Enumerating iq runs the query. Each row becomes a ContentsList that the
                        // loop updates in memory only; Kind and IsEnabledState are never submitted
                        // here.
                        foreach (ContentsList list in iq)
                        {

                            if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
                            {
                                int imgNum = 0;
                                int videoNum = 0;
                                foreach (string path in list.filePathList)
                                {
                                    // The extension is the text after the last dot of the file
                                    // name, lower-cased. For example, "C:\x\Photo.JPG" gives
                                    // "jpg". A name with no dot makes LastIndexOf return -1, so
                                    // Substring(0) keeps the whole name, which counts as neither
                                    // an image nor a video.
                                    string ext = System.IO.Path.GetFileName(path).Substring(System.IO.Path.GetFileName(path).LastIndexOf('.') + 1).ToLower();
                                    // Both "jpg" and "jpeg" count as images. Any other extension
                                    // counts toward neither total.
                                    if (ext.Equals("jpg") || ext.Equals("jpeg"))
                                    {
                                        imgNum++;
                                    }
                                    if (ext.Equals("wmv"))
                                    {
                                        videoNum++;
                                    }
                                }
                                //全て同じ拡張子ならOK
                                if (list.filePathList.Count > 0)
                                {
                                    // A list is enabled only when all of its files share one kind.
                                    // For example, with 3 files of which 2 are jpg and 1 is wmv,
                                    // imgNum is 2 and videoNum is 1, neither equals 3, and the
                                    // list is disabled.
                                    if (imgNum.Equals(list.filePathList.Count))
                                    {
                                        list.Kind = ContentsList.KIND_JPG;
                                        list.IsEnabledState = true;
                                        result.Add(list);
                                    }
                                    else if (videoNum.Equals(list.filePathList.Count))
                                    {
                                        list.Kind = ContentsList.KIND_WMV;
                                        list.IsEnabledState = true;
                                        result.Add(list);
                                    }
                                    else
                                    {
                                        // A mixed list, or one with an unrecognised extension,
                                        // keeps its current Kind and is shown last.
                                        list.IsEnabledState = false;
                                        disabledList.Add(list);
                                    }
                                }
                                else
                                {
                                    // An empty list is enabled, and its Kind is left as loaded.
                                    list.IsEnabledState = true;
                                    result.Add(list);
                                }
                            }
                            else
                            {
                                // Outside Colorado2 mode every list is enabled and Kind is not
                                // touched.
                                list.IsEnabledState = true;
                                result.Add(list);
                            }
                        }

                        // Disabled lists are appended after the enabled ones. Each group keeps its
                        // own name order.
                        if (disabledList.Count > 0)
                        {
                            foreach (ContentsList list in disabledList)
                            {
                                result.Add(list);
                            }
                        }

                        if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
                        {
                            //つねに一つはレコードがあるようにする。
                            if (result.Count == 0)
                            {
                                ContentsList defaultList = new ContentsList();
                                defaultList.Name = Resources.DEFAULT_CONTENTSLIST_NAME;
                                table.InsertOnSubmit(defaultList);
                                context.SubmitChanges();
                                // The repeat call reads the table again with a new connection. It
                                // finds the row just inserted, so it returns without inserting a
                                // second time.
                                return GetAllList(throwException);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Without throwException the caller gets whatever was collected before the
                    // failure, which may be an empty list.
                    DeveloperLogger.ErrorException("",e);
                    if (throwException)
                    {
                        // The bare throw rethrows the same exception with its original stack.
                        throw;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// コンテンツリストを取得します
        /// </summary>
        /// <param name="contentsId">コンテンツID</param>
        /// <returns>コンテンツリスト</returns>
        public ContentsList GetContentsList(int? contentsId)
        {
            ContentsList result = null;
            // A null id skips the database and returns null.
            if (contentsId.HasValue)
            {
                using (SQLiteConnection connection = new SQLiteConnection(
                                                  DatabaseUtility.GetConnectionName()))
                {
                    try
                    {
                        using (SQLiteCommand com = new SQLiteCommand(connection.OpenAndReturn()))
                        {
                            var context = new DataContext(connection);
                            Table<ContentsList> table = context.GetTable<ContentsList>();

                            var iq = from x in table where x.Id == contentsId select x;
                            // Single throws when no row matches or when more than one does. The
                            // catch below then leaves result null, so a missing id also gives
                            // null.
                            result = iq.Single(t => t.Id == contentsId);
                        }
                    }
                    catch (Exception e)
                    {
                        DeveloperLogger.ErrorException( "",e);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// コンテンツリストコードを振りなおします
        /// </summary>
        public void CreateOrderNo()
        {
            using (SQLiteConnection connection = new SQLiteConnection(
                                                 DatabaseUtility.GetConnectionName()))
            {
                // This method has no try/catch, so unlike the others it passes database errors to
                // the caller.
                using (SQLiteCommand com = new SQLiteCommand(connection.OpenAndReturn()))
                {
                    var context = new DataContext(connection);
                    Table<ContentsList> table = context.GetTable<ContentsList>();

                    // Order follows Id order. For example, rows with Ids 3, 7 and 9 get Order 1, 2
                    // and 3.
                    var iq = from x in table orderby x.Id ascending select x;
                    //レコードが存在するなら
                    if (iq.Count<ContentsList>() > 0)
                    {
                        int i = 1;
                        foreach (ContentsList list in iq)
                        {
                            // The rows come from the context, so these changes are tracked and
                            // written by the SubmitChanges below.
                            list.Order = i++;
                        }
                        context.SubmitChanges();
                    }
                }
            }
        }

        /// <summary>
        /// コンテンツリストを更新します
        /// </summary>
        /// <param name="data">更新対象</param>
        /// <returns>成功か</returns>
        public bool Update(ContentsList data)
        {
            using (SQLiteConnection connection = new SQLiteConnection(
                                                 DatabaseUtility.GetConnectionName()))
            {
                try
                {
                    using (SQLiteCommand com = new SQLiteCommand(connection.OpenAndReturn()))
                    {
                        var context = new DataContext(connection);
                        Table<ContentsList> table = context.GetTable<ContentsList>();

                        if (data.Id.HasValue)
                        {
                            // Single throws if the Id is not in the table. The catch then returns
                            // false and nothing is changed.
                            ContentsList p = table.Single(t => t.Id == data.Id);
                            // The row loaded from the table is the one the context tracks, so the
                            // values are passed into it through copy rather than by attaching
                            // data.
                            p.copy(data);
                            context.SubmitChanges();
                        }
                        else
                        {
                            //IDが無ければ連番の作成を依頼する。
                            table.InsertOnSubmit(data);
                            // The insert is submitted first so that the Max query below can see
                            // the new row.
                            context.SubmitChanges();
                            var sorted = from x in table orderby x.Id select x;
                            // The new list's Id is taken as the largest Id in the table after the
                            // insert. Callers such as MakeInitailData get data back with Id set.
                            data.Id = sorted.Max(t => t.Id);
                        }
                    }
                }
                catch (Exception e)
                {
                    DeveloperLogger.ErrorException("", e);
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// コンテンツリストを更新します
        /// </summary>
        /// <param name="dataList">更新対象</param>
        /// <returns>成功か</returns>
        public bool Update(List<ContentsList> dataList)
        {
            using (SQLiteConnection connection = new SQLiteConnection(
                                                 DatabaseUtility.GetConnectionName()))
            {
                try
                {
                    using (SQLiteCommand com = new SQLiteCommand(connection.OpenAndReturn()))
                    {
                        var context = new DataContext(connection);
                        Table<ContentsList> table = context.GetTable<ContentsList>();

                        // Existing rows are found by Id and overwritten through copy. A new list gets
                        // the Id after the largest stored one and is inserted at once, so the next
                        // new list reads it.
                        foreach (ContentsList data in dataList)
                        {
                            if (data.Id.HasValue)
                            {
                                // A missing Id makes Single throw, so the whole call returns
                                // false. Inserts submitted earlier in the loop stay in the table.
                                ContentsList p = table.Single(t => t.Id == data.Id);
                                p.copy(data);
                            }
                            else
                            {
                                //IDが無ければ連番の作成を依頼する。
                                var sorted = from x in table orderby x.Id select x;
                                // For example, if the largest stored Id is 5, the new list gets 6.
                                // On an empty table Max yields null, so the first Id is 0 + 1 = 1.
                                data.Id = (sorted.Max(t => t.Id) ?? 0) + 1;
                                table.InsertOnSubmit(data);
                                context.SubmitChanges();
                            }
                        }
                        // The copied rows are submitted here; a failure returns false for the
                        // batch.
                        context.SubmitChanges();
                    }
                }
                catch (Exception e)
                {
                    DeveloperLogger.ErrorException("", e);
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// コンテンツリストを削除します
        /// </summary>
        /// <param name="data">削除対象</param>
        /// <returns>成功か</returns>
        public bool Delete(ContentsList data)
        {
            using (SQLiteConnection connection = new SQLiteConnection(
                                                 DatabaseUtility.GetConnectionName()))
            {
                try
                {
                    using (SQLiteCommand com = new SQLiteCommand(connection.OpenAndReturn()))
                    {
                        var context = new DataContext(connection);
                        Table<ContentsList> table = context.GetTable<ContentsList>();

                        // All rows with the given Id are deleted. When none match nothing is
                        // removed, and the method still returns true.
                        var iq = from x in table where x.Id == data.Id select x;
                        table.DeleteAllOnSubmit<ContentsList>(iq);
                        context.SubmitChanges();
                    }
                }
                catch (Exception e)
                {
                    DeveloperLogger.ErrorException("", e);
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// コンテンツリストの名称を作成します
        /// </summary>
        /// <returns>コンテンツリスト名</returns>
        public string GetUniqueContentsListName(string originalName)
        {
            //元になる名称が無いならデフォルトを作成
            if (string.IsNullOrEmpty(originalName))
            {
                // The default name is used as the base, so its copies get unique names as well.
                originalName = Resources.DEFAULT_CONTENTSLIST_NAME;
            }
            //コンテンツ名リストを作る
            List<string> names = new List<string>();
            // Disabled lists are included, so their names are also avoided. In Colorado2 mode this
            // read can insert the default list when the table is empty. On a read error the name
            // list is empty.
            foreach (ContentsList contentsList in GetAllList())
            {
                names.Add(contentsList.Name);
            }
            //お任せする。
            return StringUtility.GetUniqueListName(originalName, names);
        }

        /// <summary>
        /// 存在レコード確認を行います
        /// </summary>
        /// <returns>存在するか</returns>
        private bool AnyRecord()
        {
            bool result = false;
            using (SQLiteConnection connection = new SQLiteConnection(
                                                DatabaseUtility.GetConnectionName()))
            {
                try
                {
                    using (SQLiteCommand com = new SQLiteCommand(connection.OpenAndReturn()))
                    {
                        var context = new DataContext(connection);
                        Table<ContentsList> table = context.GetTable<ContentsList>();
                        // Any only checks for a first row and does not count the table.
                        result = table.Any<ContentsList>();
                    }
                }
                catch (Exception e)
                {
                    // On a read error result stays false, so MakeInitailData then attempts to
                    // insert a default list.
                    DeveloperLogger.ErrorException("",e);
                }
            }
            return result;
        }

        /// <summary>
        /// 初期データ作成を行います。
        /// </summary>
        public void MakeInitailData()
        {
            // Rows are added only to an empty table, so calling this again while rows exist
            // changes nothing.
            if (!AnyRecord())
            {
                DeveloperLogger.Debug("Make content list because no content list is.");
                ContentsList data = new ContentsList();
                data.Name = Resources.DEFAULT_CONTENTSLIST_NAME;
                //レコードがないなら初期値作成
                if (!Update(data))
                {
                    // A failed insert is only logged. The constructor carries on, and the table
                    // may stay empty until GetAllList in Colorado2 mode adds a default row.
                    DeveloperLogger.Debug("Failed to make content list.");
                }
            }
        }
    }
}
