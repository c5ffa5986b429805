/*
 * Keeps an in-memory copy of the content lists behind the edit window in step with the store held
 * by the ContentsListManager singleton, and moves lists in and out as zip packages. Creating,
 * copying and deleting change the local list first, then save through the manager, then tell the
 * EditWindowViewModel to change its view. Creating and copying finish with Load, which rereads
 * every list from the manager and pushes the result to the view. Import extracts a zip into a new
 * timestamped folder and returns its path. ImportContents then reads the XML index that Export
 * wrote into the zip and turns that folder into a new list. Export and Import handle a cancel the
 * same way: they delete the partial output and throw CancelException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using FTPContentDistributor.Log;
using FTPContentDistributor.Model;
using FTPContentDistributor.MyException;
using FTPContentDistributor.Properties;
using FTPContentDistributor.Util;
using FTPContentDistributor.ViewModel;

namespace FTPContentDistributor.Control
{
    class ContentsListControl
    {
        #region 定数
        /// <summary>
        /// Longest base name, in characters, that an exported file keeps inside the zip; a
        /// 60-character name keeps its first 50 before it is made unique.
        /// </summary>
        private const int EXPORT_MAX_FILENAME_LENGTH = 50;
        #endregion 定数

        #region プロパティ
        /// <summary>
        /// View model that gets every change; Load also assigns it to each loaded ContentsList.
        /// </summary>
        public EditWindowViewModel Ew;
        /// <summary>
        /// Local copy of the stored lists; Load replaces the whole object, so a reference held
        /// across a Load call ends up pointing at an emptied list.
        /// </summary>
        public List<ContentsList> contentsLists = new List<ContentsList>();
        #endregion プロパティ

        public ContentsListControl(EditWindowViewModel ew)
        {
            this.Ew = ew;
            // Loading here fills the list and pushes it to the view before any other member is
            // used.
            Load();
        }

        /// <summary>
        /// 指定したコンテンツリストを選択状態にする
        /// </summary>
        public bool SelectContentsList(int? id)
        {
            // Selects only the first list whose Id matches and reports whether it found one; an
            // empty list also gives false.
            if (this.contentsLists == null || this.contentsLists.Count == 0)
                return false;

            foreach (ContentsList list in this.contentsLists)
            {
                if (list.Id == id)
                {
                    list.Select();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指定したコンテンツリストを取得する
        /// </summary>
        /// <param name="id">取得するコンテンツリストのID</param>
        /// <returns>取得したコンテンツリスト</returns>
        public ContentsList GetContentsList(int? id)
        {
            // A plain int argument resolves to the index overload below, so searching by Id needs
            // a nullable argument; null comes back when nothing matches.
            if (this.contentsLists == null || this.contentsLists.Count == 0)
                return null;

            foreach (ContentsList list in this.contentsLists)
            {
                if (list.Id.Equals(id))
                    return list;
            }
            return null;
        }

        /// <summary>
        /// 指定したコンテンツリストを取得する
        /// </summary>
        /// <param name="index">取得するコンテンツリストのインデックス</param>
        /// <returns>取得したコンテンツリスト</returns>
        public ContentsList GetContentsList(int index)
        {
            // An index at or past Count gives null rather than an exception.
            if (this.contentsLists == null || this.contentsLists.Count == 0 || this.contentsLists.Count <= index)
                return null;

            return this.contentsLists[index];
        }

        /// <summary>
        /// コンテンツリスト作成
        /// </summary>
        /// <param name="title">コンテンツタイトル</param>
        public bool CreateContentsList(string title)
        {
            ContentsList contentsList;
            // Colorado2 mode starts a new list with an undecided kind and other modes with
            // KIND_ALL; the order is one past the count, so with three lists the new one gets
            // order 4 and goes into the view at index 3.
            if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
            {
                contentsList = new ContentsList(this.Ew, title, ContentsList.KIND_TBD, this.contentsLists.Count + 1, new List<string>());
            }
            else
            {
                contentsList = new ContentsList(this.Ew, title, ContentsList.KIND_ALL, this.contentsLists.Count + 1, new List<string>());
            }
            this.contentsLists.Add(contentsList);

            // 作成したコンテンツリストを保存
            ContentsListManager.GetInstance().Update(contentsList);

            // コンテンツリストUI追加
            this.Ew.InsertContentsList(contentsList, this.contentsLists.Count - 1);

            // Rereads the lists from the manager so that the local list and the view match the
            // stored state.
            Load();
            return true;
        }

        public int GetCount()
        {
            return this.contentsLists.Count;
        }

        #region 排他制御のため
        /// <summary>
        /// 指定のコンテンツリストを更新する
        /// </summary>
        /// <param name="contentsList">更新するコンテンツリスト</param>
        /// <param name="updateView">ビューを更新するか否か</param>
        public void Update(ContentsList contentsList, bool updateView = true)
        {
            // コンテンツリスト情報更新
            ContentsListManager.GetInstance().Update(contentsList);

            // ビュー更新
            if (updateView)
                this.Ew.UpdateContentsList(contentsList);
        }

        /// <summary>
        /// 指定のコンテンツリストを更新する
        /// </summary>
        /// <param name="contentsList">更新するコンテンツリスト</param>
        public void Update(List<ContentsList> contentsLists)
        {
            // コンテンツリスト情報更新
            ContentsListManager.GetInstance().Update(contentsLists);
        }

        #endregion 排他制御のため

        /// <summary>
        /// コントロールのデータロード
        /// </summary>
        private void Load()
        {
            // Clearing empties the old object for anyone still holding it; the field then takes
            // the manager's list, and each entry gets this Ew so its own view calls reach the same
            // window.
            this.contentsLists.Clear();

            // このコンテンツリストコントロールクラスのコンテンツリスト情報を更新
            this.contentsLists = ContentsListManager.GetInstance().GetAllList(false);

            // 共有する情報の設定
            foreach (ContentsList cl in this.contentsLists)
                cl.Ew = this.Ew;

            // 編集画面にビューの更新依頼
            this.Ew.SetContentsList(this.contentsLists);
        }

        /// <summary>
        /// 指定したコンテンツリストを削除する
        /// </summary>
        /// <param name="id">削除するコンテンツリストのID</param>
        public bool DeleteContentsList(int? id)
        {
            // The lookup comes first, so an unknown id returns false before anything is changed.
            ContentsList removeContentsList = GetContentsList(id);
            if (removeContentsList == null)
                return false;

            // 自分の配列を削除
            this.contentsLists.RemoveAll(c => c.Id == id);

            // ビュー更新(先にリストの内容を削除しておかないとビューがクラッシュすることがあるので先に実行しておく)
            this.Ew.CleanFileList();

            // 指定IDのコンテンツリストをデータベースから検索し削除
            ContentsListManager.GetInstance().Delete(removeContentsList);

            // 残りのコンテンツリストのOrderNoを再作成
            ContentsListManager.GetInstance().CreateOrderNo();

            // 編集画面のビューを更新
            this.Ew.DeleteContentsList(removeContentsList);

            // 予約時間に設定されているコンテンツリストの情報を削除する
            List<ReserveData> reserveDatas = ReserveListManager.GetInstance().GetAllListReserveData(false);
            // Deletes each reservation whose ContentsListId equals the removed id, one at a time,
            // from the full reservation list.
            foreach (ReserveData reserveData in reserveDatas)
            {
                // 削除するコンテンツリストが使用されている場合は、設定も削除する
                if (reserveData.ContentsListId == id)
                    ReserveListManager.GetInstance().Delete(reserveData);
            }

            // もしリストの数が0個だったら追加して上げる
            if (this.contentsLists.Count <= 0)
                CreateContentsList(Resources.DEFAULT_CONTENTSLIST_NAME);

            // True means the list was removed; if it was the last one, a list with the default
            // name has already been created, so the control still holds one.
            return true;
        }

        /// <summary>
        /// 指定したパスのzipファイルをContentsフォルダに展開する
        /// </summary>
        /// <param name="loadFilePath">読み込む.zipファイルのパス</param>
        /// <param name="saveFolderPath">保存するフォルダのパス</param>
        /// <param name="ct">キャンセルのチェック</param>
        /// <returns>結果クラス</returns>
        public CommonResult Import(string loadFilePath, string saveFolderPath, CancellationToken ct)
        {
            string saveZipDirectoryPath = string.Empty;
            bool result = false;

            try
            {
                // 保存先のフォルダを作る
                saveZipDirectoryPath = Path.Combine(saveFolderPath, DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                // The target is a new folder under saveFolderPath, named from the current time to
                // the millisecond, so each import lands in its own folder.
                FileUtility.MakeDirectory(saveZipDirectoryPath);

                // 解凍
                string extractRootPath = Path.GetFullPath(saveZipDirectoryPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // The root computed above ends in exactly one separator so that the prefix check
                // cannot match a sibling: root D:\save\T\ rejects D:\save\T2\a.txt, which a check
                // against D:\save\T would accept.
                using (ZipArchive archive = ZipFile.OpenRead(loadFilePath))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        if (ct.IsCancellationRequested)
                            break;
                        // Each entry name is resolved against the root; ..\x.txt becomes
                        // D:\save\x.txt, fails the check and stops the import with
                        // InvalidDataException, which the general catch turns into a FileException
                        // with an empty message.
                        string extractFilePath = Path.GetFullPath(Path.Combine(extractRootPath, entry.FullName));
                        if (!extractFilePath.StartsWith(extractRootPath, StringComparison.OrdinalIgnoreCase))
                            throw new InvalidDataException(entry.FullName);
                        // ExtractToFile does not overwrite here, so an entry whose file already
                        // exists raises IOException, and the IOException branch reports it.
                        entry.ExtractToFile(extractFilePath);
                    }
                }

                // If a cancel stopped the loop, result stays false, so the finally block deletes
                // the half-filled folder.
                result = !ct.IsCancellationRequested;
            }
            catch(IOException iex)
            {
                DeveloperLogger.ErrorException(string.Empty, iex);
                throw new FileException(StringUtility.GetIOExceptionErrorMessage(iex));
            }
            catch
            {
                throw new FileException(string.Empty);
            }
            finally
            {
                // Runs on success, failure and cancel alike; any run that did not set result
                // deletes its folder, and a cancel throws CancelException from here, which
                // replaces any FileException thrown by the catches.
                if (!result)
                    FileUtility.DeleteDirectory(saveZipDirectoryPath);

                // キャンセルチェック
                if (ct.IsCancellationRequested)
                    throw new CancelException(Resources.MESSAGE_USB_DELIVER_CANCEL);
            }

            // On success the caller gets the extracted folder path, which ImportContents takes as
            // its argument.
            return new CommonResult(true, saveZipDirectoryPath);
        }

        /// <summary>
        /// 指定したパスのコンテンツリストを取り込む
        /// </summary>
        /// <param name="loadFolderPath">取り込むコンテンツリストフォルダのパス</param>
        /// <returns>結果クラス</returns>
        public CommonResult ImportContents(string importFolder)
        {
            bool result = false;

            try
            {
                // Looks for the index file in importFolder under the file-name part of
                // ContentsImportListXmlFile, the name Export stores it under in the zip.
                ContentsExternalFile contentsListXml = SerializeUtility.LoadFromXML(Path.Combine(importFolder, Path.GetFileName(ApplicationConfig.ContentsImportListXmlFile)), typeof(ContentsExternalFile)) as ContentsExternalFile;

                // 取り込む
                ImportMethod(ref importFolder, ref result, contentsListXml);
            }
            catch (IOException iex)
            {
                DeveloperLogger.ErrorException(string.Empty, iex);
                throw new FileException(StringUtility.GetIOExceptionErrorMessage(iex));
            }
            catch
            {
                throw new FileException(string.Empty);
            }
            finally
            {
                // importFolder is passed by ref, so once ImportMethod has renamed the folder, this
                // deletes the renamed one; result becomes true only as ImportMethod's last step,
                // so any failure inside it removes the folder.
                if (!result)
                    FileUtility.DeleteDirectory(importFolder);
            }

            // The path returned is the final, renamed folder.
            return new CommonResult(result, importFolder);
        }

        /// <summary>
        /// 指定したパスのコンテンツリストを取り込む
        /// </summary>
        /// <param name="importFolder">取り込むコンテンツリストフォルダのパス</param>
        /// <param name="result">取込み有無</param>
        /// <param name="contetntLists">コンテンツリスト情報</param>
        private void ImportMethod(ref string importFolder, ref bool result, ContentsExternalFile xml)
        {
            // ユニークなファイル名にする
            string[] directoryList = Directory.GetFileSystemEntries(Path.GetDirectoryName(importFolder));
            // The names of everything next to the import folder, the folder itself included, are
            // the names the new folder name must avoid.
            List<string> directoryNameList = new List<string>();
            foreach (string directory in directoryList)
                directoryNameList.Add(Path.GetFileName(directory));

            // Turns the list name into a Windows file name and makes it unique; if nothing but
            // whitespace is left, the default list name is made unique instead.
            string newImportFolderName = StringUtility.GetUniqueListName(FileUtility.GetWindowsFileName(xml.Name), directoryNameList);
            if (string.IsNullOrWhiteSpace(newImportFolderName))
                newImportFolderName = StringUtility.GetUniqueListName(Resources.DEFAULT_CONTENTSLIST_NAME, directoryNameList);

            string newImportFolder = Path.Combine(Path.GetDirectoryName(importFolder), newImportFolderName);
            // Updating importFolder after the move makes the caller's variable follow the folder.
            Directory.Move(importFolder, newImportFolder);
            importFolder = newImportFolder;

            // コンテンツ名を取得
            string uniqueName = ContentsListManager.GetInstance().GetUniqueContentsListName(xml.Name);

            // コンテンツの種類設定
            List<string> contentsOriginalFileNames = new List<string>();
            // The kind starts undecided and takes the first value from FileUtility.GetKind that is
            // not KIND_TBD; an empty file list leaves it as KIND_TBD.
            int kind = ContentsList.KIND_TBD;
            // A file named outside the import folder is refused, as Import refuses such entries.
            string importRootPath = Path.GetFullPath(importFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            foreach (string fileName in xml.FileNameList)
            {
                // Resolves each listed name under the renamed folder before storing its full path,
                // so the new list points at the imported copies.
                if (!Path.GetFullPath(Path.Combine(importFolder, fileName)).StartsWith(importRootPath, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidDataException(fileName);
                contentsOriginalFileNames.Add(Path.Combine(importFolder, fileName));
                if (kind == ContentsList.KIND_TBD)
                    kind = FileUtility.GetKind(fileName);
            }

            // 作成
            ContentsList contentsList = new ContentsList(this.Ew, uniqueName, kind, this.contentsLists.Count + 1, contentsOriginalFileNames);
            // An imported list starts enabled and takes the order one past the count, which puts
            // it last.
            contentsList.IsEnabledState = true;
            this.contentsLists.Add(contentsList);

            // 作成したコンテンツリストを保存
            ContentsListManager.GetInstance().Update(contentsList);

            // コンテンツリストUI追加
            this.Ew.InsertContentsList(contentsList, this.contentsLists.Count - 1);

            // 画面更新
            Load();

            // 結果
            result = true;
        }

        /// <summary>
        /// 指定したコンテンツリストを保存する
        /// </summary>
        /// <param name="saveFilePath">保存ファイルパス</param>
        /// <param name="contentsListId">保存するコンテンツリストのID</param>
        /// <returns>結果</returns>
        public CommonResult Export(string saveFilePath, int? contentsListId, CancellationToken ct)
        {
            // 結果
            bool result = false;

            // A blank base name such as D:\out\.zip becomes D:\out\ plus the default list name
            // plus .zip.
            try
            {
                // 保存ファイル名が未入力時の対応でデフォルトの名前を入れておく
                if (string.IsNullOrWhiteSpace(Path.GetFileNameWithoutExtension(saveFilePath)))
                    saveFilePath = Path.Combine(Path.GetDirectoryName(saveFilePath), Resources.DEFAULT_CONTENTSLIST_NAME + Path.GetExtension(saveFilePath));

                // コンテンツリスト判別
                ContentsList contentsList = GetContentsList(contentsListId);

                // exportList gets one entry per content in list order, repeats included;
                // newFileNameList holds one entry per distinct source path with the base name
                // chosen for it.
                List<ExportList> exportList = new List<ExportList>();
                List<ExportList> newFileNameList = new List<ExportList>();
                foreach (string path in contentsList.GetContents())
                {
                    // ファイル名のウィンドウズファイル名
                    string originalPath = path;
                    string originalFile = Path.GetFileName(path);
                    // A path seen before reuses its earlier base name, so every XML entry for it
                    // names the same archived file.
                    if (newFileNameList.Exists(x => x.FilePath == path))
                    {
                        // 既に追加してたらそのまま追加
                        originalFile = newFileNameList.Find(x => x.FilePath == path).FileName + Path.GetExtension(path);
                    }
                    else
                    {
                        // 新たにWindowsファイル名として追加
                        List<string> newNames = new List<string>();
                        foreach (ExportList list in newFileNameList)
                            newNames.Add(list.FileName);

                        string name = Path.GetFileNameWithoutExtension(originalFile);
                        // Names are cut to EXPORT_MAX_FILENAME_LENGTH and then made unique against
                        // the names already chosen, so two different files that are both named
                        // a.mp4 get distinct names.
                        name = name.Substring(0, (name.Length > EXPORT_MAX_FILENAME_LENGTH ? EXPORT_MAX_FILENAME_LENGTH : name.Length));
                        name = StringUtility.GetUniqueListName(Path.GetFileNameWithoutExtension(name), newNames);
                        originalFile = name + Path.GetExtension(originalFile);
                        newFileNameList.Add(new ExportList(originalPath, name));
                    }
                    exportList.Add(new ExportList(originalPath, originalFile));
                }

                // XMLにフォルダ情報
                List<string> originalFileNames = new List<string>();
                foreach (ExportList exportItem in exportList)
                    originalFileNames.Add(exportItem.FileName);
                // The index holds the list name and the archive names in order; it is written to
                // the ContentsImportListXmlFile path and then zipped under its bare file name,
                // which is where ImportContents looks for it.
                CommonResult xmlResult = SerializeUtility.SaveToXML(new ContentsExternalFile(contentsList.Name, originalFileNames), typeof(ContentsExternalFile), ApplicationConfig.ContentsImportListXmlFile);
                if (!xmlResult.Result)
                    throw new FileException(xmlResult.Message);

                // 古い.zipファイルがあったら削除
                FileUtility.DeleteFile(saveFilePath);

                // zipにファイル追加
                exportList.Add(new ExportList(ApplicationConfig.ContentsImportListXmlFile, Path.GetFileName(ApplicationConfig.ContentsImportListXmlFile)));
                // Create mode refuses an existing file, which is why the old zip is deleted just
                // above.
                using (ZipArchive archive = ZipFile.Open(saveFilePath, ZipArchiveMode.Create))
                {
                    // ZIP圧縮
                    List<string> alreadyPathList = new List<string>();
                    foreach (ExportList list in exportList)
                    {
                        // Breaking on a cancel still reaches result = true; the finally block then
                        // deletes the partial zip and throws CancelException.
                        if (ct.IsCancellationRequested)
                            break;
                        // Each source path is written only once, so repeated contents share a
                        // single archive entry.
                        if (!alreadyPathList.Contains(list.FilePath))
                        {
                            archive.CreateEntryFromFile(list.FilePath, list.FileName);
                            alreadyPathList.Add(list.FilePath);
                        }
                    }
                }
                result = true;
            }
            catch (IOException iex)
            {
                DeveloperLogger.ErrorException(string.Empty, iex);
                throw new FileException(StringUtility.GetIOExceptionErrorMessage(iex));
            }
            catch
            {
                throw new FileException(string.Empty);
            }
            finally
            {
                // 最後は削除しておくゴミ
                FileUtility.DeleteFile(ApplicationConfig.ContentsImportListXmlFile);

                // キャンセルされた時ゴミを削除する
                if (ct.IsCancellationRequested)
                {
                    // A cancel deletes the partial zip and throws CancelException, which replaces
                    // any FileException thrown by the catches.
                    FileUtility.DeleteFile(saveFilePath);
                    throw new CancelException(Resources.MESSAGE_USB_DELIVER_CANCEL);
                }

                // Any other run that did not set result deletes the zip as well.
                if (!result)
                    FileUtility.DeleteFile(saveFilePath);
            }

            // Every failure leaves through an exception, so reaching this line means the export
            // succeeded.
            return new CommonResult(true, string.Empty);
        }
        
        /// <summary>
        /// 指定したコンテンツリストをコピー(複製)する
        /// </summary>
        /// <param name="id">複製するコンテンツリストのID</param>
        public ContentsList Copy(int? id)
        {
            // The copy goes right after its source: every list with a higher order moves down one
            // and is saved in a single batch, so copying order 2 among orders 1 to 4 turns 3 and 4
            // into 4 and 5.
            ContentsList contentsList = GetContentsList(id);

            // 挿入する場所以降のコンテンツリストのオーダー番号をずらす
            List<ContentsList> updateContentsList = new List<ContentsList>();
            for (int i = 0; i < this.contentsLists.Count; i++)
            {
                if (this.contentsLists[i].Order > contentsList.Order)
                {
                    this.contentsLists[i].Order += 1;
                    updateContentsList.Add(this.contentsLists[i]);
                }
            }
            ContentsListManager.GetInstance().Update(updateContentsList);

            // コンテンツ名を取得(ユニーク名にして返す)
            string uniqueName = ContentsListManager.GetInstance().GetUniqueContentsListName(contentsList.Name);

            // 内容をコピー
            List<string> newContentsInfo = new List<string>();
            // Only the path strings are copied, so both lists refer to the same content files.
            List<string> contentsInfo = contentsList.GetContents();
            foreach (string content in contentsInfo)
            {
                newContentsInfo.Add(content);
            }


            // コンテンツ新規に追加(順番を考慮して追加する場合)
            ContentsList newContentsList = new ContentsList(this.Ew, uniqueName, contentsList.Kind, contentsList.Order + 1, newContentsInfo);
            // The copy keeps the source's kind and enabled state and takes order source + 1, which
            // is 3 in the example.
            newContentsList.IsEnabledState = contentsList.IsEnabledState;
            // Order counts from 1, so inserting at index Order puts the copy just after its
            // source, at index 2 for order 3; the view gets the same index through Order - 1.
            this.contentsLists.Insert(contentsList.Order, newContentsList);

            // 作成したコンテンツリストを保存
            ContentsListManager.GetInstance().Update(newContentsList);

            // コンテンツリストUI追加(挿入位置を考慮する必要がある)
            this.Ew.InsertContentsList(newContentsList, newContentsList.Order - 1);

            // Rereads the lists and their new orders from the manager and refreshes the view.
            Load();

            return newContentsList;
        }
    }
}
