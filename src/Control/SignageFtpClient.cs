/*
 * Uploads content files to a signage display over FTP by staging them in a hidden temporary folder
 * and then swapping that folder into the live play folder with renames. The previous live folder
 * is kept under a hidden swap name so RecoverAutoplayFolder can rename it back. The calls are
 * meant to run in this order: Login, ClearContentDirectory (removes leftover staging and swap
 * folders, then recreates and empties the staging folder), PutContents, then SwapDeliverFolder;
 * Dispose logs out unless Login recorded a failure. Topaz mode roots everything under a
 * MediaPlayer folder, uses per-schedule folder names and original file names, and uploads a
 * generated play list XML, while the other mode uses port 21, one "autoplay" folder and
 * three-digit sequential file names. Every method shares the single FtpClient and calls ResetUri
 * before changing directory, so paths always resolve from the root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using FTPContentDistributor.Libs;
using FTPContentDistributor.Log;
using FTPContentDistributor.Model;
using static FTPContentDistributor.Model.ReserveData;
using FTPContentDistributor.MyException;
using FTPContentDistributor.Properties;
using FTPContentDistributor.Util;
using FTPContentDistributor.View;
using static FTPContentDistributor.View.MessageWindow;

namespace FTPContentDistributor.Control
{
    /// <summary>
    /// Holds the FTP credentials and one FtpClient for a single display connection; it is
    /// IDisposable so a using block logs out at the end.
    /// </summary>
    internal class SignageFtpClient:IDisposable
    {
        /// <summary>
        /// パネルに配信するコンテンツファイルを一時的に置くフォルダ
        /// （ディスプレイからは見えない）
        /// </summary>
        /// <remarks>
        /// ディスプレイからは＋＋＋始まりのフォルダはファイル数カウントしない
        /// </remarks>
        private const string DeliverFolder = "+++ContentDistributor-temporary-data";

        /// <summary>
        /// 既存コンテンツファイルを一時的に置くフォルダ
        /// （ディスプレイからは見えない）
        /// </summary>
        private const string SwapFolder = "+++ContentDistributor-previous-data";

        // MP-690
        // サイネージディスプレイが扱える同一ディレクトリ内 の最大ファイル数
        // 旧CDは、このファイル数までしかエラーチェックできなかったのでこの値にしている
        private const int MaxFiles = 30;

        // Topaz用追加定義
        private string uri;
        /// <summary>
        /// Stored after null is replaced with an empty string, because FtpCheckDirectoryExist
        /// builds its own NetworkCredential from these fields rather than going through ftpClient.
        /// </summary>
        private string userName;
        private string password;
        /// <summary>
        /// Static, so all instances share it; each constructor call reloads it from the dialog
        /// setting, and getAutoplayFolderName only compares it and logs it, never using it as the
        /// folder name.
        /// </summary>
        public static string AutoplayFolder = DeliverSettingDialog.FileNameUri;
        /// <summary>
        /// In Topaz mode the FtpClient root is this folder, so the staging, swap and play folders
        /// are all created beneath it.
        /// </summary>
        public static string MediaPlayerFolder = "MediaPlayer";

        /// <summary>
        /// The single client every folder and file operation goes through; its working directory
        /// carries over between calls, which is why methods call ResetUri first.
        /// </summary>
        private FtpClient ftpClient;
        /// <summary>
        /// Set to true when Login gives up by throwing a WebException-based error; Dispose reads it
        /// to skip Logout on a session that never logged in.
        /// </summary>
        private bool loginFail;

        /// <summary>
        /// The port argument is used only in Topaz mode, and the other mode always connects on 21;
        /// null credentials become empty strings so later requests do not receive null.
        /// </summary>
        public SignageFtpClient(string ipAddress, string userName, string password, int? port)
        {
            // Reloaded on every construction so the static value reflects the current dialog
            // setting before any folder name is computed.
            AutoplayFolder = DeliverSettingDialog.FileNameUri;

            DeveloperLogger.Debug(string.Format("Start FTP Connection ({0}@{1})", ipAddress + ":" + port, userName));
            this.userName = userName;
            this.password = password;
            if (this.userName == null)
            {
                DeveloperLogger.Debug("Specified FTP user name to null.");
                this.userName = string.Empty;
            }
            if (this.password == null)
            {
                DeveloperLogger.Debug("Specified FTP password to null.");
                this.password = string.Empty;
            }
            // The mode decides both the root URI and whether the MediaPlayer folder must exist
            // before anything else is done on the server.
            if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
            {
                uri = "ftp://" + ipAddress + ":" + port;
                // The client root includes the MediaPlayer folder, so later root listings in
                // DeleteTemporaryFolder and SwapDeliverFolder list that folder's contents.
                ftpClient = new FtpClient(uri + @"//" + MediaPlayerFolder, this.userName, this.password);
                // Issued at construction so the MediaPlayer root exists before any listing or MKD
                // under it is attempted.
                FtpCheckDirectoryExist(MediaPlayerFolder);       // Mediaplayer Folder生成
            }
            else
            {
                uri = "ftp://" + ipAddress + ":21";
                ftpClient = new FtpClient(uri, this.userName, this.password);
            }
            // Starts false, so Dispose will attempt Logout even when Login was never called.
            loginFail = false;
        }

        // Topaz用Foldewr存在チェック
        public void FtpCheckDirectoryExist(string destFilePath)
        {
            // Creates the folder with an MKD request instead of testing for it; an exception, such
            // as the server refusing because the folder already exists, is logged and then
            // ignored, so the constructor carries on.
            FtpWebRequest reqFTP = (FtpWebRequest)WebRequest.Create(uri + @"//" + destFilePath);
            reqFTP.Credentials = new NetworkCredential(userName, password);
            reqFTP.Method = "MKD";
            try
            {
                FtpWebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                response.Close();
            }
            catch (Exception e)
            {
                DeveloperLogger.Debug(string.Format("Failed to create ftp directory.{0}", e.Message));
                reqFTP.Abort();
            }
            reqFTP.Abort();
        }

        /// <summary>
        /// Prepares an empty staging folder and returns true, or throws PanelException. A
        /// WebException maps to the no-storage message and any other exception to the
        /// locked-storage message; failures inside DeleteTemporaryFolder arrive as NetworkException
        /// and so take the second path.
        /// </summary>
        public bool ClearContentDirectory()
        {
            DeveloperLogger.Debug(string.Format("Start delete content folder. ({0})", DeliverFolder));
            try
            {
                // 先にあるSwapフォルダを削除
                // NOTE: ファイルの作成日時は保存されても、最終更新日時（リモートで認識するのは最終更新日時）は保存されないので、
                //       最終更新日時の降順でソートをすると意図しない動作になる。このためSwapフォルダを先に削除
                DeleteTemporaryFolder(true);

                // The staging folder was just removed if it existed, so it is created again here;
                // MakeDeliverDirectory ignores any error, so a failed create only shows up when
                // the next step changes into the folder.
                MakeDeliverDirectory();

                // Deliverフォルダを作成し、そちらに配信
                ChangeContentsDirectory();

                // 既存ファイル削除
                DirectoryDeleteFiles();

            }
            catch (WebException ex)
            {
                DeveloperLogger.ErrorException(string.Format("Failed to delete files under {0} folder.", DeliverFolder), ex);
                throw new PanelException(string.Format("{0}", Resources.DELIVER_MSG_DETAIL_ERROR_FTP_NOTHING_STORAGE));
            }
            catch (Exception ex)
            {
                DeveloperLogger.ErrorException(string.Format("Failed to delete files under {0} folder.", DeliverFolder), ex);
                throw new PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_FTP_LOCK_STORAGE);
            }
            DeveloperLogger.Debug(string.Format("End delete content folder. ({0})", DeliverFolder));
            return true;
        }

        /// <summary>
        /// ディレクトリにあるファイルをすべて削除する
        /// </summary>
        /// <remarks>
        /// ディレクトリ自身の存在確認はしない。
        /// 呼び元でディレクトリを変更しておくこと
        /// </remarks>
        private void DirectoryDeleteFiles()
        {
            // Deletes every name listed in the current working directory as a file. It then lists
            // the directory again and only logs if anything is left, so callers are not stopped by
            // leftovers.
            var itemInfos = ftpClient.ListDirectory();
            foreach (var itemInfo in itemInfos)
            {
                ftpClient.DeleteFile(itemInfo);
            }

            itemInfos = ftpClient.ListDirectory();
            if (itemInfos.Length != 0)
            {
                DeveloperLogger.Debug(string.Format("Failed to delete all files."));
            }
        }

        /// <summary>
        /// ディレクトリを削除する。
        /// 現在の位置に指定したディレクトリと同じ名前のディレクトリがあることが前提。
        /// </summary>
        private void RemoveDirectory(string folderName)
        {
            // ディレクトリ移動
            ftpClient.ResetUri();
            // ResetUri first puts the client at the root, so folderName resolves from the root
            // rather than from whatever directory the previous call left.
            ftpClient.ChangeWorkingDirectory(folderName);

            // 削除対象ディレクトリの中身をすべて削除
            DirectoryDeleteFiles();

            // カレントディレクトリに戻り、ディレクトリを物理削除
            ftpClient.ResetUri();
            // The folder was emptied just above, so the FTP remove-directory command can run on
            // it; ResetUri back to the root is needed because the name is resolved relative to the
            // current location.
            ftpClient.RemoveDirectory(folderName);
        }

        /// <summary>
        /// Swapフォルダ、配信フォルダを削除する
        /// </summary>
        public void DeleteTemporaryFolder(bool deleteSwapFolder = false)
        {
            // With the default false only the staging folder is removed, which keeps the swap
            // folder (the previous live content) for RecoverAutoplayFolder; ClearContentDirectory
            // passes true to remove both.
            DeveloperLogger.Debug(string.Format("Start Swap Folder delete."));
            try
            {
                // 新規にリストを作成
                ftpClient.ResetUri();
                // Lists the root (the MediaPlayer folder in Topaz mode) so the following checks
                // test for the folder names directly.
                var itemInfos = ftpClient.ListDirectory();

                // Topazの場合 Full pathのフォルダが返却される
                if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
                {
                    // Topaz listings return full paths, so each entry is cut to its last segment;
                    // for example "/MediaPlayer/AutoPlay" splits on '/' and becomes "AutoPlay",
                    // which can then be compared with the folder constants.
                    for (int iIndex = 0; iIndex < itemInfos.Length; iIndex++)
                    {
                        string[] subPath = itemInfos[iIndex].Split('/');
                        itemInfos[iIndex] = subPath[subPath.Length - 1];
                    }
                }

                // The swap folder is removed first because, once it is removed, nothing is left to
                // recover from.
                if (deleteSwapFolder)
                {
                    if (itemInfos.Count(t => t.Equals(SwapFolder)) > 0)
                    {
                        DeveloperLogger.Debug(string.Format("Delete {0} folder.", SwapFolder));
                        RemoveDirectory(SwapFolder);
                    }
                }

                // Matching is exact and case-sensitive through string.Equals; a folder listed
                // under a different case would not be removed.
                if (itemInfos.Count(t => t.Equals(DeliverFolder)) > 0)
                {
                    DeveloperLogger.Debug(string.Format("Delete {0} folder.", DeliverFolder));
                    RemoveDirectory(DeliverFolder);
                }
            }
            catch (WebException ex)
            {
                // Both catch branches wrap the error as NetworkException with the original message
                // in brackets, so callers see a single exception type for any failure here.
                DeveloperLogger.ErrorException("Failed to delete Swap Folder.", ex);
                throw new NetworkException(string.Format("{0}[{1}]", Resources.DELIVER_MSG_DETAIL_ERROR_FTP, ex.Message));
            }
            catch (Exception ex)
            {
                DeveloperLogger.ErrorException("Failed to delete Swap Folder.", ex);
                throw new NetworkException(string.Format("{0}[{1}]", Resources.DELIVER_MSG_DETAIL_ERROR_FTP, ex.Message));
            }
            DeveloperLogger.Debug(string.Format("End Swap Folder delete."));
        }

        /// <summary>
        /// SwapフォルダをAutplayフォルダに戻す
        /// </summary>
        public void RecoverAutoplayFolder(PlayFolder nPlayFolder)
        {
            // The folder that SwapDeliverFolder renamed for this play folder.
            string strAutoPlayFolder = getAutoplayFolderName(ApplicationConfig.CurrentModeType, nPlayFolder);
            // Acts only when the swap folder exists. It removes the current play folder, which
            // holds the newly delivered content, and renames the swap folder back to the play
            // folder name; with no swap folder nothing is changed.
            try
            {
                // 新規にリストを作成
                ftpClient.ResetUri();
                var itemInfos = ftpClient.ListDirectory();

                // Topazの場合 Full pathのフォルダが返却される
                if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
                {
                    // Same full-path trimming as in DeleteTemporaryFolder, needed before the exact
                    // name comparisons below.
                    for (int iIndex = 0; iIndex < itemInfos.Length; iIndex++)
                    {
                        string[] subPath = itemInfos[iIndex].Split('/');
                        itemInfos[iIndex] = subPath[subPath.Length - 1];
                    }
                }
                // Recover Swap Folder
                if (itemInfos.Count(t => t.Equals(SwapFolder)) > 0)
                {
                    DeveloperLogger.Debug(string.Format("Start recovery delivery folder. ({0} -> {1})", SwapFolder, strAutoPlayFolder));

                    DeveloperLogger.Debug(string.Format("Do recover because recovery folder is."));

                    // The target name must be free before the rename, so any play folder already
                    // there is emptied and removed first.
                    if (itemInfos.Count(t => t.Equals(strAutoPlayFolder)) > 0)
                    {
                        RemoveDirectory(strAutoPlayFolder);
                    }

                    // 配信対象退避フォルダから元のフォルダ名に変更
                    ftpClient.Rename(SwapFolder, strAutoPlayFolder);

                    DeveloperLogger.Debug(string.Format("End recovery delivery folder."));
                }
            }
            catch (WebException ex)
            {
                DeveloperLogger.ErrorException("Failed to recover delivery folder.", ex);
                throw new NetworkException(string.Format("{0}[{1}]", Resources.DELIVER_MSG_DETAIL_ERROR_FTP, ex.Message));
            }
            catch (Exception ex)
            {
                DeveloperLogger.ErrorException("Failed to recovery delivery folder.", ex);
                throw new NetworkException(string.Format("{0}[{1}]", Resources.DELIVER_MSG_DETAIL_ERROR_FTP, ex.Message));
            }
        }

        /// <summary>
        /// Deliverフォルダと、Autplayフォルダを交換する。
        /// Deliverフォルダは作成済みであることが前提。
        /// </summary>
        public void SwapDeliverFolder(PlayFolder nPlayFolder)
        {
            // Precondition: the staging folder exists and holds the uploaded content. The old swap
            // folder is removed, the live play folder is renamed to the swap name, and the staging
            // folder is renamed to the play folder name. For example, with SCHEDULE3 in Topaz
            // mode, "Schedule3" becomes the swap folder and the staging folder becomes
            // "Schedule3".
            string strAutoPlayFolder = string.Empty;

            // The log uses the static AutoplayFolder, which can differ from the folder name
            // actually computed below.
            DeveloperLogger.Debug(string.Format("Start swap delivery folder. ({0} -> {1}) ==>> ({2} -> {3})",
                AutoplayFolder, SwapFolder,
                DeliverFolder, AutoplayFolder));
            try
            {
                // 新規にリストを作成
                ftpClient.ResetUri();
                // The listing is taken once, before the swap folder is removed; the later check
                // for the play folder still holds because that deletion only affects the swap
                // folder entry.
                var itemInfos = ftpClient.ListDirectory();

                // Topazの場合 Full pathのフォルダが返却される
                if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
                {
                    for (int iIndex = 0; iIndex < itemInfos.Length; iIndex++)
                    {
                        string[] subPath = itemInfos[iIndex].Split('/');
                        itemInfos[iIndex] = subPath[subPath.Length - 1];
                    }
                }
                // Autplayフォルダを退避、Deliverフォルダを表のフォルダ名に変更
                if (itemInfos.Count(t => t.Equals(SwapFolder)) > 0)
                {
                    DeveloperLogger.Debug(string.Format("Delete {0} folder.", SwapFolder));
                    RemoveDirectory(SwapFolder);
                }

                // RemoveDirectory may not have run, so the client is put back at the root here to
                // make sure the rename paths resolve from there.
                ftpClient.ResetUri();

                // スケジュール再生対応
                strAutoPlayFolder = getAutoplayFolderName(ApplicationConfig.CurrentModeType, nPlayFolder);
                DeveloperLogger.Debug(string.Format("AutoplayFolder = {0}, strAutoPlayFolder = {1}", AutoplayFolder, strAutoPlayFolder));

                // On a first delivery no play folder exists, so only the final rename happens;
                // afterwards no swap folder exists and RecoverAutoplayFolder then does nothing.
                if (itemInfos.Count(t => t.Equals(strAutoPlayFolder)) > 0)
                {
                    DeveloperLogger.Debug(string.Format("Rename {0} -> {1}", strAutoPlayFolder, SwapFolder));
                    // 配信対象フォルダを退避フォルダに変更
                    ftpClient.Rename(strAutoPlayFolder, SwapFolder);
                }

                // After this rename the staging folder no longer exists, so the next delivery must
                // start with ClearContentDirectory to recreate it.
                DeveloperLogger.Debug(string.Format("Rename {0} -> {1}", DeliverFolder, strAutoPlayFolder));
                // 配信対象（一時）フォルダを配信対象フォルダに変更
                ftpClient.Rename(DeliverFolder, strAutoPlayFolder);
            }
            catch (WebException ex)
            {
                DeveloperLogger.ErrorException("Failed to swap autoplay folder.", ex);
                throw new NetworkException(string.Format("{0}[{1}]", Resources.DELIVER_MSG_DETAIL_ERROR_FTP, ex.Message));
            }
            catch (Exception ex)
            {
                DeveloperLogger.ErrorException("Failed to swap autoplay folder.", ex);
                throw new NetworkException(string.Format("{0}[{1}]", Resources.DELIVER_MSG_DETAIL_ERROR_FTP, ex.Message));
            }

            DeveloperLogger.Debug(string.Format("End swap delivery folder."));
        }

        // スケジュール再生
        static public string getAutoplayFolderName(ApplicationConfig.ModeType nModelType, PlayFolder nPlayFolder)
        {
            // Maps the mode and play folder to a server folder name. In Topaz mode AUTOPLAY and
            // any unlisted value give "AutoPlay", and SCHEDULE1 to SCHEDULE7 give "Schedule1" to
            // "Schedule7". The other mode ignores nPlayFolder and returns "autoplay". The static
            // AutoplayFolder is only checked for logging.
            string strAutoplayFolder = string.Empty;
            if (nModelType == ApplicationConfig.ModeType.Topaz)
            {
                // Only logged; an empty setting does not change the name returned.
                if (AutoplayFolder == string.Empty)
                {
                    DeveloperLogger.Debug(string.Format("AutoplayFolder is Empty."));
                }
                switch (nPlayFolder)
                {
                    case PlayFolder.AUTOPLAY:
                    // default shares the AUTOPLAY case, so an unexpected enum value still lands in
                    // the normal play folder.
                    default:
                        strAutoplayFolder = "AutoPlay";
                        break;
                    case PlayFolder.SCHEDULE1:
                        strAutoplayFolder = "Schedule1";
                        break;
                    case PlayFolder.SCHEDULE2:
                        strAutoplayFolder = "Schedule2";
                        break;
                    case PlayFolder.SCHEDULE3:
                        strAutoplayFolder = "Schedule3";
                        break;
                    case PlayFolder.SCHEDULE4:
                        strAutoplayFolder = "Schedule4";
                        break;
                    case PlayFolder.SCHEDULE5:
                        strAutoplayFolder = "Schedule5";
                        break;
                    case PlayFolder.SCHEDULE6:
                        strAutoplayFolder = "Schedule6";
                        break;
                    case PlayFolder.SCHEDULE7:
                        strAutoplayFolder = "Schedule7";
                        break;
                }
            }
            else
            {
                // A mismatch with the dialog setting is only logged; the returned name stays
                // fixed.
                if (AutoplayFolder != @"autoplay")
                {
                    DeveloperLogger.Debug(string.Format("AutoplayFolder is not autoplay. AutoplayFolder = {0}", AutoplayFolder));
                }
                strAutoplayFolder = @"autoplay";
            }

            return strAutoplayFolder;
        }

        /// <summary>
        /// Deliverフォルダを新規に作成する。
        /// 既に作成済みの場合は何もしない。
        /// </summary>
        private void MakeDeliverDirectory()
        {
            // Every exception is swallowed, not only the already-exists case, so the caller finds
            // out about any other failure when it changes into the folder.
            try
            {
                ftpClient.ResetUri();
                ftpClient.MakeDirectory(DeliverFolder);
            }
            catch
            {
                // 作成済みエラーを無視
            }
        }
        
        /// <summary>
        /// コンテンツファイルをFTPアップロードする
        /// </summary>
        /// <param name="files">アップロードファイルのフルパス</param>
        /// <param name="ct">中断チェック用トークン</param>
        /// <returns>bool 結果</returns>
        /// <remarks>
        /// ClearContentDirectory後に実行する
        /// </remarks>
        public bool PutContents(List<string> files, CancellationToken ct, int panelId, ProgressMessageDelegate updateProgress, ProgressPercentDelegate updatePercent)
        {
            // count holds the sequence number of the next file; after each increment, count - 1 is
            // the number of files sent, which the progress text and percentage use.
            int count = 1;

            // A null list returns false without touching the server, unlike the failures below,
            // which throw.
            if (files == null)
            {
                DeveloperLogger.Info("Specified no file list. (files = null)");
                return false;
            }

            DeveloperLogger.Debug(string.Format("Start transfer files : {0}", files.Count));

            // 直前にあるファイル数とコンテンツ数をチェックしているはずなので、引数がMaxを超えていたらエラーにする。
            // 可変にしたければ MaxFiles を public定数にして、外部から参照できるようにしたうえでコード対応する
            if (files.Count > MaxFiles)
            {
                // More than 30 files returns false without uploading anything; exactly 30 is
                // accepted.
                DeveloperLogger.Info(string.Format("Over transferable count : {0}", files.Count));
                return false;
            }

            bool ok = false;

            try
            {
                // All uploads and the final listing are relative to the staging folder, so the
                // working directory is set once here.
                ChangeContentsDirectory();

                // フォルダ遷移が完了
                updateProgress.Invoke(this, panelId, string.Format(Resources.DELIVER_PROGRESS_FILE_SENDING, count - 1, files.Count));

                if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
                {
                    // exportList holds only successfully uploaded files for the play list;
                    // orignaltExportList records every name attempted so the next name can be made
                    // unique against them.
                    List<ExportList> exportList = new List<ExportList>();
                    List<ExportList> orignaltExportList = new List<ExportList>();
                    foreach (var file in files)
                    {
                        // A missing local file throws FileException (below) partway through, and
                        // files already sent stay in the staging folder.
                        if (File.Exists(file))
                        {
                            // Cancellation is checked only before each file; break leaves the loop
                            // and continues to the play list step with the files sent so far.
                            if (ct.IsCancellationRequested)
                            {
                                break;
                            }

                            // The names collected below are stored without extensions, so "a.jpg"
                            // and "a.mp4" count as a clash with each other.
                            var orignalName = Path.GetFileName(file);     //FullPathから、FileNameを抽出
                            List<String> names = new List<String>();
                            foreach (var list in orignaltExportList) names.Add(list.FileName);
                            var ftpFile = Path.GetFileNameWithoutExtension(orignalName);
                            // The extension is stripped a second time here, so "movie.v2.mp4"
                            // first becomes "movie.v2", then "movie", and is uploaded as
                            // "movie.mp4" or its unique variant.
                            ftpFile = StringUtility.GetUniqueListName(Path.GetFileNameWithoutExtension(ftpFile), names);
                            orignalName = ftpFile + Path.GetExtension(orignalName);
                            orignaltExportList.Add(new ExportList(file, ftpFile));

                            // Incremented before the upload, so on success count - 1 equals the
                            // number of files transferred, including this one.
                            count++;
                            // The returned status decides the outcome: insufficient space,
                            // cancellation, ClosingData (success), or any other code, which is
                            // treated as a network error.
                            var status = ftpClient.UploadFile(file, orignalName, ct);

                            //logging
                            if (status == FtpStatusCode.ActionNotTakenInsufficientSpace)
                            {
                                // Thrown as DeliverException so the rethrow clause further down
                                // passes it out unchanged, with the storage-full message.
                                throw new DeliverException(Resources.DELIVER_MSG_DETAIL_ERROR_FTP_STORAGE);
                            }
                            else if (status == FtpStatusCode.Undefined && ct.IsCancellationRequested)
                            {
                                // 破損ファイルの可能性のあるファイルを削除しておく(受信側に配信させないため)
                                try
                                {
                                    // An Undefined status together with a cancelled token means
                                    // the transfer was cut off, so the possibly partial file is
                                    // deleted first; a failed delete is only logged, and
                                    // CancelException is still thrown.
                                    DeveloperLogger.Debug(string.Format("Delete file to cancel because canceled in sending.:{0}", orignalName));
                                    ftpClient.DeleteFile(orignalName);
                                }
                                catch (Exception ex)
                                {
                                    DeveloperLogger.ErrorException("Occur exception when content delete.", ex);
                                }
                                throw new CancelException();
                            }
                            else if (status == FtpStatusCode.ClosingData)
                            {
                                DeveloperLogger.Debug(string.Format("Transfered files({0})", orignalName));

                                // フォルダ遷移が完了
                                updateProgress.Invoke(this, panelId, string.Format(Resources.DELIVER_PROGRESS_FILE_SENDING, count - 1, files.Count));
                                // Maps progress into the range 10 to 90 percent: 10 + 80 × sent /
                                // total. For example, with 4 files, after the third file count is
                                // 4, so x = 20 × 3 = 60 and 70 is reported, with the cast
                                // truncating any fraction.
                                var x = (float)80 / files.Count;
                                x = x * (count - 1);
                                updatePercent.Invoke(this, panelId, (int)(10 + x));
                                // Records the name actually used on the server, extension
                                // included, which is what the play list refers to.
                                exportList.Add(new ExportList(file, orignalName));
                            }
                            else
                            {
                                // Any other status, such as a refusal, stops the delivery with the
                                // status shown in brackets.
                                throw new NetworkException(string.Format("{0}[{1}]", Resources.DELIVER_MSG_DETAIL_ERROR_FTP, status));
                            }
                        }
                        else
                        {
                            throw new FileException(string.Format("{0}[{1}]{2}", Resources.DELIVER_MSG_DETAIL_ERROR_FILE, file, Resources.STRING_PUNCTUATION));
                        }
                    }

                    // PlayList.xmlファイルをExport
                    int idx = 0;
                    // PlayList.xmlを出力
                    var contents = new List<Content>();
                    // Entries are numbered from 1 in upload order, so the play list order matches
                    // the order of the files argument, minus any file skipped by cancellation.
                    foreach (var list in exportList)
                    {
                        idx++;
                        var model = new Content();
                        model.ContentNo = idx;
                        model.ContentFileName = list.FileName;
                        contents.Add(model);
                    }

                    // The XML is written to the local data folder under the configured file name
                    // and uploaded under that same bare name.
                    var playListExportXmlFile = Path.Combine(ApplicationConfig.DataFolder, Path.GetFileName(ApplicationConfig.PlayListExportXmlFile));
                    // The PlayList count is that of the entries it holds.
                    CommonResult playListResult = SerializeUtility.SaveToXML(new PlayList("1.0.0", contents.Count, contents), typeof(PlayList), playListExportXmlFile);

                    // A failed save throws FileException before anything is uploaded, so the
                    // staging folder is left without a play list.
                    if (!playListResult.Result)
                    {
                        throw new FileException(playListResult.Message);
                    }

                    // Uploaded into the staging folder beside the content files, with the same
                    // cancellation and status handling as for the content files.
                    var playListStatus = ftpClient.UploadFile(playListExportXmlFile, Path.GetFileName(ApplicationConfig.PlayListExportXmlFile), ct);
                    
                    //logging
                    if (playListStatus == FtpStatusCode.ActionNotTakenInsufficientSpace)
                    {
                        throw new DeliverException(Resources.DELIVER_MSG_DETAIL_ERROR_FTP_STORAGE);
                    }
                    else if (playListStatus == FtpStatusCode.Undefined)
                    {
                        // An Undefined status without cancellation does not return here; it falls
                        // through to the check below and throws NetworkException.
                        if (ct.IsCancellationRequested)
                        {
                            // 破損ファイルの可能性のあるファイルを削除しておく(受信側に配信させないため)
                            try
                            {
                                DeveloperLogger.Debug(string.Format("Delete file to cancel because canceled in sending.:{0}", Path.GetFileName(ApplicationConfig.PlayListExportXmlFile)));
                                ftpClient.DeleteFile(Path.GetFileName(ApplicationConfig.PlayListExportXmlFile));
                            }
                            catch (Exception ex)
                            {
                                DeveloperLogger.ErrorException("Occur exception when content delete.", ex);
                            }
                            throw new CancelException();

                        }
                    }
                    // Only ClosingData counts as success; the local XML file is deleted only after
                    // that, so on any failure it remains in the data folder.
                    if (playListStatus != FtpStatusCode.ClosingData)
                    {
                        throw new NetworkException(string.Format("{0}[{1}]", Resources.DELIVER_MSG_DETAIL_ERROR_FTP, playListStatus));
                    }

                    // Export PlayList.xml File Delete
                    File.Delete(playListExportXmlFile);

                    // ファイル数を確認
                    var itemInfos = ftpClient.ListDirectory();
                    // Expects the content files plus the play list; a mismatch is only logged and
                    // does not fail the delivery.
                    if (itemInfos.Length != files.Count + 1)
                    {
                        DeveloperLogger.Debug(string.Format("It is not same to transfered files count."));
                    }
                }
                else
                {
                    foreach (var file in files)
                    {
                        // Files are uploaded under sequential names such as 001.jpg and 002.mp4,
                        // so the display order follows the order of the list and the original
                        // names are not kept on the server.
                        if (File.Exists(file))
                        {
                            // NOTE: Windows Explorerのソート順は、名前順となっているみたい
                            // http://www.vistax64.com/tutorials/140902-windows-explorer-sorting-updates-file.html
                            var ftpFile = SignageFtpClient.GetFtpFileFile(file, count++);
                            // count++ inside the GetFtpFileFile call gives the first file 001, and
                            // leaves count one ahead for the progress arithmetic, as in the Topaz
                            // branch.
                            var status = ftpClient.UploadFile(file, ftpFile, ct);

                            if (status == FtpStatusCode.ActionNotTakenInsufficientSpace)
                            {
                                throw new DeliverException(Resources.DELIVER_MSG_DETAIL_ERROR_FTP_STORAGE);
                            }
                            else if (status == FtpStatusCode.Undefined && ct.IsCancellationRequested)
                            {
                                // 破損ファイルの可能性のあるファイルを削除しておく(受信側に配信させないため)
                                try
                                {
                                    // Removes the possibly partial file before reporting
                                    // cancellation; a failed delete is only logged.
                                    DeveloperLogger.Debug(string.Format("Delete file to cancel because canceled in sending.:{0}", ftpFile));
                                    ftpClient.DeleteFile(ftpFile);
                                }
                                catch (Exception ex)
                                {
                                    DeveloperLogger.ErrorException("Occur exception when content delete.", ex);
                                }
                                throw new CancelException();
                            }
                            else if (status == FtpStatusCode.ClosingData)
                            {
                                DeveloperLogger.Debug(string.Format("Transfered files({0})", ftpFile));

                                // フォルダ遷移が完了
                                updateProgress.Invoke(this, panelId, string.Format(Resources.DELIVER_PROGRESS_FILE_SENDING, count - 1, files.Count));
                                // Same 10 to 90 percent mapping as in the Topaz branch.
                                var x = (float)80 / files.Count;
                                x = x * (count - 1);
                                updatePercent.Invoke(this, panelId, (int)(10 + x));
                            }
                            else
                            {
                                throw new NetworkException(string.Format("{0}[{1}]", Resources.DELIVER_MSG_DETAIL_ERROR_FTP, status));
                            }
                        }
                        else
                        {
                            throw new FileException(string.Format("{0}[{1}]{2}", Resources.DELIVER_MSG_DETAIL_ERROR_FILE, file, Resources.STRING_PUNCTUATION));
                        }
                    }

                    // ファイル数を確認
                    var itemInfos = ftpClient.ListDirectory();
                    // Here no play list is uploaded, so the expected count is exactly the number
                    // of files; a mismatch is only logged.
                    if (itemInfos.Length != files.Count)
                    {
                        DeveloperLogger.Debug(string.Format("It is not same to transfered files count."));
                    }
                }
                // Reached only when no exception occurred, so a false return happens only for a
                // null list or more than 30 files.
                ok = true;
            }
            catch (DeliverException)
            {
                // The application's own exception types are rethrown as they are; without these
                // clauses the catch-all below would wrap them as NetworkException and lose their
                // type and message.
                throw;
            }
            catch (FileException)
            {
                throw;
            }
            catch (NetworkException)
            {
                throw;
            }
            catch (AuthException)
            {
                throw;
            }
            catch (CancelException)
            {
                throw;
            }
            catch (WebException ex)
            {
                DeveloperLogger.ErrorException("Failed to deliver.", ex);
                // A protocol error during the upload is reported as full panel storage; any other
                // WebException becomes NetworkException with its message.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    throw new PanelException(Resources.DELIVER_MSG_DETAIL_ERROR_FTP_FULL_STORAGE);
                }
                throw new NetworkException(string.Format("{0}", ex.Message));
            }
            catch (Exception ex)
            {
                DeveloperLogger.ErrorException("Failed to deliver.", ex);
                // Any remaining exception, including IO errors on local files, is reported as a
                // network failure with the original message.
                throw new NetworkException(ex.Message);
            }

            DeveloperLogger.Debug(string.Format("End transfer files (OK)"));
            return ok;
        }

        /// <summary>
        /// FTPサーバにログインする。失敗したら指定回数リトライする。
        /// </summary>
        /// <param name="retryCount">リトライ回数</param>
        /// <param name="retryDelayMs">リトライ間隔(ms)</param>
        /// <param name="ct">中断チェック用</param>
        /// <returns>bool</returns>
        public bool Login(int retryCount, int retryDelayMs, CancellationToken ct)
        {
            // Makes up to retryCount attempts; with 0 or less no attempt is made and false is
            // returned. A false result with no exception is retried at once with no delay. Connect
            // failures and timeouts sleep retryDelayMs between attempts. For example, with 3
            // attempts, 1000 ms delay, and two timeouts before success, it blocks about 2 seconds
            // and then returns true.
            bool result = false;

            for (var i = 1; i <= retryCount; i++)
            {
                try
                {
                    DeveloperLogger.Debug("Start FTP login.");
                    result = ftpClient.Login();
                    DeveloperLogger.Debug(string.Format("End FTP login.({0})", (result ? "OK" : "NG")));
                    if (result)
                    {
                        break;
                    }
                }
                catch (WebException wex)
                {
                    // 接続失敗はリトライする。
                    if ((wex.Status == WebExceptionStatus.ConnectFailure) || (wex.Status == WebExceptionStatus.Timeout))
                    {
                        // On the last attempt the connection error is no longer retried and is
                        // raised as NetworkException, with loginFail set so Dispose skips Logout.
                        if (i == retryCount)
                        {
                            loginFail = true;
                            DeveloperLogger.ErrorException("FTP CONNECTION TIMEOUT", wex);
                            throw new NetworkException(Resources.DELIVER_MSG_DETAIL_ERROR_FTP, wex);
                        }
                        else
                        {
                            DeveloperLogger.Debug("Wait");
                            // リトライを遅延させる
                            Thread.Sleep(retryDelayMs);
                        }
                    }
                    else
                    {
                        // Errors other than connect failure or timeout are not retried; a server
                        // reply of NotLoggedIn means rejected credentials and is raised as
                        // AuthException, and anything else as NetworkException.
                        if (wex.Response != null)
                        {
                            // The response is disposed here; the later throws only wrap the
                            // exception and do not read the response again.
                            using (var response = (FtpWebResponse)wex.Response)
                            {
                                if (response != null && response.StatusCode == FtpStatusCode.NotLoggedIn)
                                {
                                    loginFail = true;
                                    throw new AuthException(Resources.DELIVER_MSG_DETAIL_ERROR_FTP_AUTH, wex);
                                }
                            }
                        }
                        loginFail = true;
                        throw new NetworkException(Resources.DELIVER_MSG_DETAIL_ERROR_FTP + "[" + wex.Message + "]", wex);
                    }
                }
                catch (InvalidOperationException e)
                {
                    // This path throws without setting loginFail, so Dispose will still attempt
                    // Logout.
                    throw new NetworkException(string.Format("{0}", Resources.DELIVER_MSG_DETAIL_ERROR_FTP + "[" + e.Message + "]"), e);
                }
            }

            DeveloperLogger.Debug("End FTP login.");
            return result;
        }

        /// <summary>
        /// FTPサーバからログアウトする
        /// </summary>
        public void Logout()
        {
            DeveloperLogger.Debug(string.Format("Start FTP logout."));
            // The result is only logged; a failed logout is not reported to the caller.
            var result = ftpClient.Logout();
            DeveloperLogger.Debug(string.Format("End FTP logout.({0})", (result ? "OK" : "NG")));
        }

        /// <summary>
        /// FTP用のファイル名を取得する。
        /// ファイルの全部が3文字の数字になる。
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <param name="count">カウンタ</param>
        /// <returns>string</returns>
        public static string GetFtpFileFile(string path, int count)
        {
            // Builds a three-digit, zero-padded sequence name and appends an extension chosen by
            // content kind. For example, count 7 with an MP4 kind gives "007.mp4", while count
            // 1000 gives the four-digit "1000". Kinds other than the three listed keep the source
            // file's extension as written.
            var kind = FileUtility.GetKind(path);
            // 連番となる3文字の文字列を生成
            string name = string.Format("{0:D3}", count);
            // 連番文字列に拡張子を結合
            switch (kind)
            {
                case ContentsList.KIND_JPG:
                    name = name + ".jpg";
                    break;
                case ContentsList.KIND_WMV:
                    name = name + ".wmv";
                    break;
                case ContentsList.KIND_MP4:
                    name = name + ".mp4";
                    break;
                default:
                    name = name + Path.GetExtension(path);
                    break;
            }
            return name;
        }

        /// <summary>
        /// Resets to the root before changing into the staging folder, so the change works no
        /// matter where an earlier call left the client.
        /// </summary>
        private void ChangeContentsDirectory()
        {
            // 配信対象フォルダへ移動
            ftpClient.ResetUri();
            ftpClient.ChangeWorkingDirectory(DeliverFolder);
        }

        /// <summary>
        /// Logs out unless Login recorded a failure, and swallows any exception so that disposing
        /// never throws, even when the connection is already gone.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (! loginFail) {
                    // ログインしている場合はログアウトする
                    Logout();
                }
                DeveloperLogger.Debug(string.Format("FTP disconnected"));
            }
            catch
            {
            }
        }
    }
}
