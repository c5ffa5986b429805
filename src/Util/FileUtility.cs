/*
 * Gathers file-system helpers for content files. They list ready removable drives with their large
 * icons, create and delete folders and files, clear read-only flags, classify a file by extension
 * for the current install mode, check a file against a size limit, and strip characters Windows
 * forbids in file names. The create, delete and attribute helpers swallow every exception, so
 * callers learn nothing about failures. The drive, kind and size checks instead log through
 * DeveloperLogger and fall back to skipping the drive, KIND_ERR or an error result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommonUtility;
using FTPContentDistributor.Model;

using FTPContentDistributor.Log;

namespace FTPContentDistributor.Util
{
    class FileUtility
    {
        //ファイルの最大サイズ制限 2147483648
        public const Int64 MAX_SIZE = 2147483648L;              //実際の判定
        /// <summary>
        /// This is display text only. It must be kept in step with MAX_SIZE by hand, since nothing
        /// derives one from the other.
        /// </summary>
        public const string MAX_SIZE_STRING = "2GB";    //文字表示

        /// <summary>
        /// ドライブのリストを取得する
        /// </summary>
        /// <returns></returns>
        public static List<DriveList> GetDriveList()
        {
            var driveInfoList = new List<DriveList>();
            // Drives of every type are returned here, and only removable ones pass the switch
            // below.
            var logicalDrives = Directory.GetLogicalDrives();

            foreach (var drive in logicalDrives)
            {
                try
                {
                    // 論理ドライブのドライブ情報を取得
                    var driveInfo = new DriveInfo(drive);
                    DeveloperLogger.Debug(string.Format("driveInfo.DriveType={0} IsReady={1}", driveInfo.DriveType, driveInfo.IsReady));

                    //リムーバブルのみ
                    switch (driveInfo.DriveType)
                    {
                        case DriveType.Removable:
                            // ドライブのボリューム ラベルを表示
                            try
                            {
                                // A removable drive with no medium is not ready, so it is left out
                                // rather than reported.
                                if (driveInfo.IsReady)
                                {
                                    driveInfoList.Add(new DriveList(driveInfo.Name, SystemUtil.GetThumbnail(drive, SystemUtil.ICON_SIZE.SHGFI_LARGEICON)));
                                }
                            }
                            catch (Exception ex)
                            {
                                DeveloperLogger.Info(string.Format("fail to add. drive={0}", drive));
                                DeveloperLogger.ErrorException(String.Empty, ex);
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one drive is logged and the loop moves on, so one bad drive
                    // never empties the whole list.
                    DeveloperLogger.ErrorException(String.Empty, ex);
                    continue;
                }
            }

            return driveInfoList;
        }

        /// <summary>
        /// フォルダの作成をおこなう異常があっても、表示はさせない
        /// </summary>
        /// <param name="dir"></param>
        public static void MakeDirectory(string dir)
        {
            try
            {
                var info = new DirectoryInfo(dir);
                // Create also builds any missing parent folders. Any failure, such as an invalid
                // path or denied access, is ignored.
                if (!info.Exists)
                {
                    info.Create();
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// ディレクトリ削除
        /// </summary>
        /// <param name="dir"></param>
        public static void DeleteDirectory(string dir)
        {
            try
            {
                var info = new DirectoryInfo(dir);

                if (info.Exists)
                {
                    // A recursive Delete fails on read-only files, so flags across the whole tree
                    // are cleared first. If clearing stops part-way, the delete may throw, and
                    // that is ignored.
                    RemoveReadonlyAttribute(info);
                    info.Delete(true);
                }
            }
            catch
            {
                
            }
        }
        /// <summary>
        /// ファイル削除
        /// </summary>
        /// <param name="file"></param>
        public static void DeleteFile(string file)
        {
            try
            {
                var info = new FileInfo(file);
                if (info.Exists)
                {
                    info.Delete();
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// ディレクトリ内のファイルを全て読み取り専用解除にする
        /// </summary>
        /// <param name="dirInfo"></param>
        public static void RemoveReadonlyAttribute(DirectoryInfo dirInfo)
        {
            try
            {
                //ディレクトリに格納されているファイルの属性を削除
                if ((dirInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    // Assigning Normal clears every attribute, so hidden or system flags on a
                    // read-only entry are lost as well.
                    dirInfo.Attributes = FileAttributes.Normal;
                }

                //ディレクトリ、サブディレクトリに含まれるファイルの属性を削除
                foreach (var fi in dirInfo.GetFiles())
                {
                    if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        fi.Attributes = FileAttributes.Normal;
                    }
                }
                // Each subdirectory call has its own catch, so a failure in one branch does not
                // stop its siblings. A failure in GetFiles above skips this folder's subfolders
                // too.
                foreach (var di in dirInfo.GetDirectories())
                {
                    RemoveReadonlyAttribute(di);
                }
            }
            catch
            {
            }
        }

        //ファイルのチェック
        public static int GetKind(string filepath)
        {
            try
            {
                // Extensions are compared lower-cased, so ".JPG" counts as JPEG. Outside Colorado2
                // mode every file is KIND_ALL whatever its extension. Unmatched extensions and
                // exceptions give KIND_ERR.
                if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
                {
                    if (Path.GetExtension(filepath).ToLower().Equals(".jpg")
                        || Path.GetExtension(filepath).ToLower().Equals(".jpeg"))
                    {
                        return ContentsList.KIND_JPG;
                    }
                    else if (Path.GetExtension(filepath).ToLower().Equals(".wmv"))
                    {
                        return ContentsList.KIND_WMV;
                    }
                    else if (Path.GetExtension(filepath).ToLower().Equals(".mp4"))
                    {
                        return ContentsList.KIND_MP4;
                    }
                }
                else
                {
                    //Topaz
                    return ContentsList.KIND_ALL;
                }
            }
            catch (Exception ex)
            {
                DeveloperLogger.ErrorException("File kind check error.", ex);
                return ContentsList.KIND_ERR;
            }

            // Reached only in Colorado2 mode when the extension matches none of the three, which
            // includes files with no extension.
            return ContentsList.KIND_ERR;
        }

        //ファイルのサイズ
        public static CommonResult IsMaxOver(string filepath)
        {
            try
            {
                var fileinfo = new FileInfo(filepath);
                // The limit is exclusive: a file of exactly 2147483648 bytes passes, and one byte
                // more fails.
                if (fileinfo.Length > MAX_SIZE)
                {
                    return new CommonResult(true, string.Format(Properties.Resources.MESSAGE_ERROR_FILESIZE_MAX_OVER, MAX_SIZE_STRING));
                }
            }
            catch (Exception ex)
            {
                DeveloperLogger.ErrorException("File size check error.", ex);
                // A missing file or an unreadable path ends up here, so it is reported as a failed
                // check with the generic add-error message.
                return new CommonResult(true, Properties.Resources.MESSAGE_ERROR_FILE_ADD_OTHER);
            }
            // false with a null message means the file is within the limit.
            return new CommonResult(false, null);
        }

        /// <summary>
        /// 使用不可文字はない
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetWindowsFileName(string fileName)
        {
            char[] invalidChars = Path.GetInvalidFileNameChars();

            foreach (char invalidChar in invalidChars)
            {
                // Characters are removed, not replaced. Separators are invalid too, so
                // "dir\a?b.jpg" becomes "dirab.jpg".
                fileName = fileName.Replace(invalidChar.ToString(), "");
            }

            // A name made only of invalid characters comes back empty, so "???" gives "".
            return fileName;
        }

    }
}
