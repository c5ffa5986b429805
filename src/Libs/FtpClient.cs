/*
 * Wraps FtpWebRequest so that each public method runs one FTP command against a server and returns
 * its status code, a value from the reply, listing lines or a transferred file. Every request is
 * built by createRequest from the current uri field, which ChangeWorkingDirectory extends and
 * ResetUri restores. createRequest also copies in the credentials and the public flags, escapes
 * '#' and sets default timeouts. Relative names are joined to uri through combine, which always
 * yields forward slashes. File bodies move in bufferSize chunks, with an optional '#' written to
 * the console per chunk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using FTPContentDistributor.Log;
using FTPContentDistributor.Model;
using FTPContentDistributor.Util;

namespace FTPContentDistributor.Libs
{

    public class FtpClient
    {
        private string password = null;
        private string userName = null;
        /// <summary>
        /// Current directory URI that relative names are resolved against; it changes across
        /// ChangeWorkingDirectory calls and is shared by all later requests.
        /// </summary>
        private string uri = null;
        /// <summary>
        /// Starting URI kept so ResetUri can undo every ChangeWorkingDirectory at once.
        /// </summary>
        private string baseUri = null;
        /// <summary>
        /// These public flags are read only when a request is built in createRequest, so a change
        /// affects only requests created afterward.
        /// </summary>
        public bool EnableSsl = false;
        public bool Hash = false;
        /// <summary>
        /// 1048576 bytes (1 MiB) per read in downloads and uploads.
        /// </summary>
        private int bufferSize = 1048576;
        /// <summary>
        /// Logout sets this to false and nothing sets it back, so later requests from this instance
        /// also use KeepAlive false.
        /// </summary>
        public bool KeepAlive = true;
        public bool Passive = true;
        public bool Binary = true;
        public FtpClient(string uri, string userName, string password)
        {
            this.uri = uri;
            this.baseUri = uri;
            this.userName = userName;
            this.password = password;
            DeveloperLogger.Debug(string.Format("FtpClient ({0}@{1})",uri,userName));

        }

        /// <summary>
        /// Discards every directory appended by ChangeWorkingDirectory.
        /// </summary>
        public void ResetUri()
        {
            uri = baseUri;
        }
             
        #region REQUEST
        public FtpStatusCode DeleteFile(string fileName)
        {
            string destPath=string.Empty;
            string[] segments=fileName.TrimStart('/').Split('/');

            // A path that starts with a folder of uri, as a full-path listing gives, keeps only its
            // file name.
            if (segments.Length > 1 && (uri + "/").Contains("/" + segments[0] + "/"))
            {
                fileName = fileName.Substring(fileName.LastIndexOf('/') + 1);
                destPath = combine(uri, fileName);
            }
            else
            {
                destPath = combine(uri, fileName);
            }
             DeveloperLogger.Debug(string.Format("FTP Delete File ({0})", "DELE"));
             FtpWebRequest request = createRequest(destPath, WebRequestMethods.Ftp.DeleteFile);
             return getStatusDescription(request);
        }

        /// <summary>
        /// Writes the remote file source, relative to uri, to the local path dest, which
        /// FileMode.Create creates or truncates; returns the reply's status description text rather
        /// than a code.
        /// </summary>
        public string DownloadFile(string source, string dest)
        {
            FtpWebRequest request = createRequest(combine(uri, source), WebRequestMethods.Ftp.DownloadFile);
            byte[] buffer = new byte[bufferSize];
            DeveloperLogger.Debug(string.Format("Start FTP download:{0}", WebRequestMethods.Ftp.DownloadFile));

            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
            {
                try
                {
                    using (Stream rs = response.GetResponseStream())
                    {
                        using (FileStream ws = new FileStream(dest, FileMode.Create))
                        {
                            // A read may return fewer bytes than bufferSize, so only bytesRead
                            // bytes are written; a read of 0 marks the end of the stream and stops
                            // the loop.
                            int bytesRead = rs.Read(buffer, 0, bufferSize);
                            while (bytesRead > 0)
                            {
                                if (Hash) Console.Write("#");
                                ws.Write(buffer, 0, bytesRead);
                                bytesRead = rs.Read(buffer, 0, bufferSize);
                            }
                        }
                    }
                }catch (Exception e)
                {
                    DeveloperLogger.Debug(string.Format("Download File ({0})", e));
                    // Failures during the transfer are logged and then rethrown, so the caller
                    // still sees them; a partly written dest file can remain.
                    throw;
                }
                return response.StatusDescription;
            }
        }

        /// <summary>
        /// Returns the modification time that the MDTM reply supplies through LastModified.
        /// </summary>
        public DateTime GetDateTimestamp(string fileName)
        {
            FtpWebRequest request = createRequest(combine(uri, fileName), WebRequestMethods.Ftp.GetDateTimestamp);
            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
            {
                DeveloperLogger.Debug(string.Format("FTP Get file timestamp {0}", response.LastModified));
                return response.LastModified;
            }
        }

        /// <summary>
        /// The size comes from ContentLength of the SIZE reply.
        /// </summary>
        public long GetFileSize(string fileName)
        {
            FtpWebRequest request = createRequest(combine(uri, fileName), WebRequestMethods.Ftp.GetFileSize);
            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
            {
                DeveloperLogger.Debug(string.Format("FTP Get file size {0}",response.ContentLength));
                return response.ContentLength;
            }
         }

        /// <summary>
        /// Lists the entry names in the current uri, one per line of the reply.
        /// </summary>
        public string[] ListDirectory()
        {

            List<string> directory = new List<string>();
            FtpWebRequest request = createRequest(uri, WebRequestMethods.Ftp.ListDirectory);

            // These lines replace the NetworkTimtoutMs defaults set in createRequest with the
            // stream write timeout.
            request.Timeout = ApplicationConfig.FtpStreamWriteTimeout;//イベント開始まで
            request.ReadWriteTimeout = ApplicationConfig.FtpStreamWriteTimeout;//各チャンク毎のタイムアウト時間

            DeveloperLogger.Debug(string.Format("Start FTP List Directory:{0}", WebRequestMethods.Ftp.ListDirectory));

            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
            {
                Stream rs = response.GetResponseStream();
                rs.ReadTimeout = ApplicationConfig.FtpStreamWriteTimeout;

                try
                {
                    using (StreamReader reader = new StreamReader(rs))
                    {
                        // The StreamReader now owns the stream and disposes it, so the local is
                        // cleared; the finally block then disposes rs only if the reader was never
                        // built.
                        rs = null;

                        while (!reader.EndOfStream)
                        {
                            directory.Add(reader.ReadLine());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A read error is logged and swallowed, so the caller gets whatever entries
                    // were read before it, possibly none; errors from GetResponse are outside the
                    // try block and propagate.
                    DeveloperLogger.ErrorException("Get file list below directory ",ex);
                }
                finally
                {

                    if (rs != null) rs.Dispose();                        
                }
            }
            return directory.ToArray();
        }

        /// <summary>
        /// Sends the raw LIST command for the current uri and returns each detail line unparsed;
        /// unlike ListDirectory it keeps the default timeouts and lets read errors propagate.
        /// </summary>
        public string[] ListDirectoryDetails()
        {
            List<string> directory = new List<string>();
            FtpWebRequest request = createRequest("LIST");
            DeveloperLogger.Debug(string.Format("Start FTP List Directory Details:{0}", "LIST"));
            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
            {
                Stream rs = response.GetResponseStream();
                try
                {
                    using (StreamReader reader = new StreamReader(rs))
                    {
                        rs = null;
                        while (!reader.EndOfStream)
                        {
                            directory.Add(reader.ReadLine());
                        }
                    }
                }
                finally
                {
                    if (rs != null) rs.Dispose();
                }
            }
            return directory.ToArray();
        }

        public FtpStatusCode MakeDirectory(string directoryName)
        {
            FtpWebRequest request = createRequest(combine(uri, directoryName), WebRequestMethods.Ftp.MakeDirectory);
            DeveloperLogger.Debug(string.Format("Start FTP Make Directory:{0}", WebRequestMethods.Ftp.MakeDirectory));
            return getStatusDescription(request);
        }

        /// <summary>
        /// Returns only the status code (PathnameCreated on success), not the directory name.
        /// </summary>
        public FtpStatusCode PrintWorkingDirectory()
        {
            FtpWebRequest request = createRequest(WebRequestMethods.Ftp.PrintWorkingDirectory);
            DeveloperLogger.Debug(string.Format("Start FTP Print Working Directory:{0}", WebRequestMethods.Ftp.PrintWorkingDirectory));
            return getStatusDescription(request);
        }

        public FtpStatusCode RemoveDirectory(string directoryName)
        {
            FtpWebRequest request = createRequest(combine(uri, directoryName), WebRequestMethods.Ftp.RemoveDirectory);
            DeveloperLogger.Debug(string.Format("Start FTP Remove Directory:{0}", WebRequestMethods.Ftp.RemoveDirectory));
            return getStatusDescription(request);
        }

        /// <summary>
        /// currentName is resolved against uri, but RenameTo receives newName exactly as given.
        /// </summary>
        public FtpStatusCode Rename(string currentName, string newName)
        {
            Uri aUri = new Uri(combine(uri, currentName));
            if (aUri.ToString().Contains("#"))
            {
                // A '#' would otherwise start a URI fragment and cut the file name short;
                // replacing it with its %23 escape keeps it in the path.
                aUri = new Uri(aUri.ToString().Replace("#", Uri.HexEscape('#')));
            }
            FtpWebRequest request = createRequest(aUri.AbsoluteUri, WebRequestMethods.Ftp.Rename);
            DeveloperLogger.Debug(string.Format("Start FTP Rename:{0}", WebRequestMethods.Ftp.Rename));
            request.RenameTo = newName;
            return getStatusDescription(request);
        }

        /// <summary>
        /// Streams the local file source to destination under uri; the token is checked once per
        /// chunk.
        /// </summary>
        public FtpStatusCode UploadFile(string source, string destination, CancellationToken ct)
        {
            var newUri = new Uri(combine(uri, destination));
            if (newUri.ToString().Contains("#"))
            {
                newUri = new Uri(newUri.ToString().Replace("#", Uri.HexEscape('#')));
            }

            FtpWebRequest request = createRequest(newUri.AbsoluteUri, WebRequestMethods.Ftp.UploadFile);
            request.Timeout = ApplicationConfig.FtpStreamWriteTimeout;//イベント開始まで
            request.ReadWriteTimeout = ApplicationConfig.FtpStreamWriteTimeout;//各チャンク毎のタイムアウト時間

            DeveloperLogger.Debug(string.Format("Start FTP UploadFile:{0}", WebRequestMethods.Ftp.UploadFile));

            using (Stream rs = request.GetRequestStream())
            {
                rs.WriteTimeout = ApplicationConfig.FtpStreamWriteTimeout;

                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing.
                using (FileStream ws = File.Open(source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    int bytesRead;
                    byte[] buffer = new byte[bufferSize];
                    while ((bytesRead = ws.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (ct.IsCancellationRequested)
                        {
                            // Cancelling aborts the request and returns Undefined without reading
                            // a server reply; chunks already written are not undone.
                            request.Abort();
                            return FtpStatusCode.Undefined;
                        }
                        if (Hash) Console.Write("#");
                        rs.Write(buffer, 0, bytesRead);
                    }
                }
            }

            // The reply is read only after the using block above has closed the request stream,
            // which finishes the upload.
            return getStatusDescription(request);
        }

        /// <summary>
        /// Uploads with STOU to the current uri and returns the last path segment of the response
        /// URI.
        /// </summary>
        public string UploadFileWithUniqueName(string source)
        {
            FtpWebRequest request = createRequest(WebRequestMethods.Ftp.UploadFileWithUniqueName);
            DeveloperLogger.Debug(string.Format("Start FTP Upload File With UniqueName:{0}", WebRequestMethods.Ftp.UploadFileWithUniqueName));

            using (Stream rs = request.GetRequestStream())
            {
                rs.WriteTimeout = ApplicationConfig.FtpStreamWriteTimeout;

                using (FileStream ws = File.Open(source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    int bytesRead;
                    byte[] buffer = new byte[bufferSize];
                    while ((bytesRead = ws.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (Hash) Console.Write("#");
                        rs.Write(buffer, 0, bytesRead);
                    }
                }
            }

            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
            {
                return Path.GetFileName(response.ResponseUri.ToString());
            }
        }

        /// <summary>
        /// Checks the connection by sending PWD; true only for PathnameCreated, and errors thrown
        /// by GetResponse reach the caller instead of false.
        /// </summary>
        public bool Login()
        {
            FtpWebRequest request = createRequest(WebRequestMethods.Ftp.PrintWorkingDirectory);
            FtpStatusCode status =  getStatusDescription(request);
            DeveloperLogger.Debug(string.Format("Start FTP Print Working Directory:{0}", WebRequestMethods.Ftp.PrintWorkingDirectory));
            if (status != FtpStatusCode.PathnameCreated)
                return false;
            return true;
        }

        public bool Logout()
        {
            // Set before the request is built so that this PWD is the request created with
            // KeepAlive false.
            KeepAlive = false;
            FtpWebRequest request = createRequest(WebRequestMethods.Ftp.PrintWorkingDirectory);
            FtpStatusCode status = getStatusDescription(request);
            DeveloperLogger.Debug(string.Format("Start FTP Print Working Directory:{0}", WebRequestMethods.Ftp.PrintWorkingDirectory));
            if (status != FtpStatusCode.PathnameCreated)
                return false;
            return true;
        }

        public FtpStatusCode ChangeWorkingDirectory(string path)
        {
            uri = combine(uri, path);
            DeveloperLogger.Debug(string.Format("Change Working Directory ({0})" , uri));
            return PrintWorkingDirectory();
        }
        #endregion

        #region SETTING
        private FtpWebRequest createRequest(string method)
        {
            return createRequest(uri, method);
        }

        /// <summary>
        /// The uri parameter hides the field; callers pass either the field or an already combined
        /// path.
        /// </summary>
        private FtpWebRequest createRequest(string uri, string method)
        {
             // Throws UriFormatException before the try block on a malformed string.
             var requestUri = new Uri(uri);
            if (requestUri.ToString().Contains("#"))
            {
                requestUri = new Uri(requestUri.ToString().Replace("#", Uri.HexEscape('#')));
            }
              
            try
            {
                FtpWebRequest result = (FtpWebRequest)WebRequest.Create(requestUri);
                result.Credentials = new NetworkCredential(userName, password);
                result.Method = method;
                result.KeepAlive = KeepAlive;
                result.UseBinary = Binary;
                result.EnableSsl = EnableSsl;
                result.UsePassive = Passive;

                //ストリーム毎にかかる時間
                result.Timeout = Util.ApplicationConfig.NetworkTimtoutMs;
                // Both timeouts use NetworkTimtoutMs here; ListDirectory and UploadFile override
                // them after this returns.
                result.ReadWriteTimeout = Util.ApplicationConfig.NetworkTimtoutMs;
                return result;
            }
            catch
            {
                // Any failure while building the request is logged with its URI and rethrown
                // unchanged.
                DeveloperLogger.Debug(string.Format("Failed to create ftp directory. {0}",uri));
                throw;
            }
        }

        /// <summary>
        /// Calling GetResponse sends the request; the method returns the numeric StatusCode, not
        /// the description text, and disposes the response.
        /// </summary>
        private FtpStatusCode getStatusDescription(FtpWebRequest request)
        {
            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
            {
                DeveloperLogger.Debug(string.Format("Gets the latest status code sent from the FTP server {0}", response.StatusCode));
                return response.StatusCode;
            }
        }
        private string combine(string path1, string path2)
        {
            return Path.Combine(path1, path2).Replace(@"\", @"/");
        }
        #endregion
    }
}
