/*
 * Opens a TCP connection to a telnet host, then runs a prompt-driven login and exchanges text with
 * the host. The constructor tries to connect up to `retry` times, waiting `delayMs` between
 * attempts only after a timeout. During each attempt a background task checks the cancellation
 * token once a second and closes the socket if cancellation arrives before the attempt ends; the
 * `connectOrExit` flag, shared with that task, tells it to stop. After construction, `Login` and
 * `GetTelnetReturn` poll the socket through `ReadTelnet`, which strips telnet negotiation from the
 * text and answers it. `Close` or `Dispose` releases the stream and socket.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using FTPContentDistributor.MyException;
using FTPContentDistributor.Log;

namespace MinimalisticTelnet
{ 
    class TelnetConnection : IDisposable
    {
        TcpClient tcpSocket;
        /// <summary>
        /// Set only when `Connect` succeeds, so the cancel watcher and `Close` can find it null if
        /// no attempt got that far.
        /// </summary>
        NetworkStream networkStream = null;

        /// <summary>
        /// False while a connect attempt is running; the `finally` block sets it true when the
        /// attempt ends, whether it succeeded or failed, which ends the watcher task at its next
        /// one-second check.
        /// </summary>
        bool connectOrExit = false;

        int timeoutMs = 100;

        public TelnetConnection(string ipAddress, int Port, CancellationToken ct, int timeout, int retry, int delayMs)
        {
            timeoutMs = timeout;
            IPAddress iaddr = IPAddress.Parse(ipAddress);
            tcpSocket = new TcpClient();
            Action action = null;

            // With a `retry` of 0 or less the loop body never runs, so no connection is attempted
            // and no error is raised. For example, with `retry` = 3 and `delayMs` = 2000, attempts
            // 1 and 2 that time out each sleep 2 s, and a timeout on attempt 3 throws.
            for (int i =  1; i <= retry; i++)
            {
                if (ct.IsCancellationRequested)
                {
                    tcpSocket.Close();
                    CancelException ex = new CancelException();
                    throw ex;
                }

                try
                {
                    connectOrExit = false;

                    if (action == null)
                    {
                        // The watcher polls once a second for at most 20 s. If cancellation comes
                        // first, it closes the socket from another thread so that a blocked
                        // `Connect` is abandoned.
                        action = () => {
                            for (int index = 0; index < 20; index++)
                            {
                                Thread.Sleep(1000);

                                if (!connectOrExit && ct.IsCancellationRequested)
                                {
                                    DeveloperLogger.Debug("Telnet connection cancel detected!!");

                                    if (networkStream != null)
                                    {
                                        networkStream.Close();
                                    }
                                    tcpSocket.Close();
                                    return;
                                }

                                if (connectOrExit)
                                {
                                    DeveloperLogger.Debug("Telnet connection detected!!");
                                    return;
                                }
                            }
                        };
                    }
                    // The task is not awaited. It runs alongside the blocking `Connect` call
                    // below.
                    Task.Run(action);

                    DeveloperLogger.Debug("Connect the client to the TCP host using the specified IP address and port number!");
                    tcpSocket.Connect(iaddr, Port);

                    networkStream = tcpSocket.GetStream();

                    break;
                }
                catch (SocketException e)
                {
                    // Closing the socket from the watcher can surface as a socket error here, so a
                    // pending cancellation is reported as `CancelException` rather than as a
                    // network failure.
                    if (ct.IsCancellationRequested)
                    {
                        tcpSocket.Close();
                        CancelException ex = new CancelException();
                        throw ex;
                    }

                    DeveloperLogger.ErrorException("telnet login", e);

                    // A refused connection fails at once without retrying. Only `TimedOut` leads
                    // to another attempt, and any other socket error throws with the system
                    // message appended.
                    if (e.SocketErrorCode == SocketError.ConnectionRefused)
                    {
                        tcpSocket.Close();
                        NetworkException ex = new NetworkException(FTPContentDistributor.Properties.Resources.DELIVER_MSG_DETAIL_ERROR_TELNET_SETTING_OFF, e);
                        throw ex;
                    }
                    else if (e.SocketErrorCode == SocketError.TimedOut)
                    {
                        if (i == retry)
                        {
                            DeveloperLogger.ErrorException("Telnet connection error", e);

                            tcpSocket.Close();
                            NetworkException ex = new NetworkException(FTPContentDistributor.Properties.Resources.DELIVER_MSG_DETAIL_ERROR_TELNET_NOTHING, e);
                            throw ex;
                        }
                        else
                        {
                            DeveloperLogger.Debug("Wait");
                            Thread.Sleep(delayMs);
                        }
                    }
                    else
                    {
                        tcpSocket.Close();
                        NetworkException ex = new NetworkException(FTPContentDistributor.Properties.Resources.DELIVER_MSG_DETAIL_ERROR_TELNET + "[" + e.Message + "]", e);
                        throw ex;
                    }
                }
                finally
                {
                    connectOrExit = true;
                }
            }
        }

        /// <summary>
        /// Waits for the "Login:" prompt, sends the user name, waits for "Password:", sends the
        /// password, then collects the reply up to a line ending and returns it trimmed. The final
        /// read's success is not checked, so whatever text arrived within the polling window is
        /// returned.
        /// </summary>
        public string Login(string Username, string Password)
        {
            string s = string.Empty;

            // A false result covers both a prompt that never appeared and the host's "same time!"
            // message; both throw the same duplicate-login error.
            if (!GetTelnetReturn(ref s, "Login:"))
            {
                DeveloperLogger.Debug(string.Format("Telnet Login Error : Login -> After username({0}) : res = {1}", Username, s));
                NetworkException ex = new NetworkException(FTPContentDistributor.Properties.Resources.DELIVER_MSG_DETAIL_ERROR_TELNET_AUTH_DUPLICATE);
                throw ex;
            }

            WriteLine(Username);

            if (!GetTelnetReturn(ref s, "Password:"))
            {
                DeveloperLogger.Debug(string.Format("Telnet Login Error : Login -> After passwd(******) : res = {0}", s));
                NetworkException ex = new NetworkException(FTPContentDistributor.Properties.Resources.DELIVER_MSG_DETAIL_ERROR_TELNET_AUTH_DUPLICATE);
                throw ex;
            }

            WriteLine(Password);

            GetTelnetReturn(ref s, "\r\n");
            s = s.TrimEnd();

            return s;
        }

        /// <summary>
        /// Closes the stream before the socket. The exceptions caught here are written to the
        /// console and not rethrown.
        /// </summary>
        public void Close()
        {
            if (tcpSocket != null)
            {
                try
                {
                    networkStream.Close();
                    tcpSocket.Close();
                }
                catch (System.ArgumentNullException e)
                {
                    Console.WriteLine("ArgumentNullException: {0}", e);
                }
                catch (System.Net.Sockets.SocketException e)
                {
                    Console.WriteLine("SocketException: {0}", e);
                }
            }
        }

        public void WriteLine(string cmd)
        {
            Write(cmd + "\r\n");
        }

        /// <summary>
        /// Does nothing when the socket is not connected. Text is ASCII-encoded, so any non-ASCII
        /// character is sent as '?'.
        /// </summary>
        public void Write(string cmd)
        {
            if (!tcpSocket.Connected)
            {
                return;
            }

            byte[] buf = System.Text.Encoding.ASCII.GetBytes(cmd.Replace("\0xFF", "\0xFF\0xFF"));

            DeveloperLogger.Debug("Telnet Write" + buf);
            tcpSocket.GetStream().Write(buf, 0, buf.Length);
        }


        /// <summary>
        /// Resets `strReturn`, then makes up to 100 passes. Each pass drains whatever bytes are
        /// already buffered and sleeps 100 ms, so a prompt that never arrives gives up after
        /// roughly 10 s. Returns true once the collected text ends with `EndString`.
        /// </summary>
        public bool GetTelnetReturn(ref string strReturn, string EndString)
        {
            strReturn = string.Empty;

            bool result = false;

            int retryCount = 0;

            if (!tcpSocket.Connected)
            {
                DeveloperLogger.Debug(string.Format("GetTelnetReturn : !tcpSocket.Connected"));
                return false;
            }

            for (retryCount = 0; retryCount < 100; retryCount++)
            {
                StringBuilder sb = new StringBuilder();

                ReadTelnet(sb);
                strReturn += sb.ToString();

                if (strReturn.EndsWith(EndString))
                {
                    result = true;
                    break;
                }

                // Prompt matching is looser: the text is trimmed and compared case-insensitively,
                // so "login: " followed by a space matches "Login:". A reply ending in "same
                // time!" stops polling early with false.
                if (EndString.Equals("Login:") || EndString.Equals("Password:"))
                {
                    string narrow = string.Empty;
                    narrow = strReturn.Trim();

                    if (narrow.ToUpper().EndsWith(EndString.ToUpper()))
                    {
                        result = true;
                        break;
                    }
                    else if (narrow.EndsWith("same time!"))
                    {
                        DeveloperLogger.Debug(string.Format("GetTelnetReturn : Login Duplicate"));
                        break;
                    }
                }

                Thread.Sleep(100);
            }

            string resultText = (result == true) ? "Success" : "Fail";

            // Line breaks are escaped so the debug log entry stays on one line.
            string endStr = EndString.Replace("\r\n", "\\r\\n");
            string strRet = strReturn.Replace("\r\n", "\\r\\n");

            DeveloperLogger.Debug(string.Format("GetTelnetReturn finish, result = {0}, retrycount = {1}, EndString = {2}, strReturn = {3}", resultText, retryCount, endStr, strRet));

            return result;
        }

        public bool IsConnected
        {
            // Reflects `TcpClient.Connected`, which reports the state as of the last socket
            // operation, not a live check.
            get { return tcpSocket.Connected; }
        }

        /// <summary>
        /// Reads only while bytes are already buffered, so it returns at once when nothing has
        /// arrived. Plain bytes are appended as characters; an IAC (255) byte starts a telnet
        /// command sequence.
        /// </summary>
        void ReadTelnet(StringBuilder sb)
        {
            while (tcpSocket.Available > 0)
            {
                int input = tcpSocket.GetStream().ReadByte();
                switch (input)
                {
                    case -1:
                        break;
                    case (int)Verbs.IAC:
                        // interpret as command
                        int inputverb = tcpSocket.GetStream().ReadByte();
                        if (inputverb == -1) break;
                        switch (inputverb)
                        {
                            case (int)Verbs.IAC:
                                //literal IAC = 255 escaped, so append char 255 to string
                                sb.Append((char)inputverb);
                                break;
                            case (int)Verbs.DO:
                            case (int)Verbs.DONT:
                            case (int)Verbs.WILL:
                            case (int)Verbs.WONT:
                                // reply to all options with "WONT", unless it is Suppress Go Ahead (SGA)
                                int inputoption = tcpSocket.GetStream().ReadByte();
                                if (inputoption == -1) break;
                                tcpSocket.GetStream().WriteByte((byte)Verbs.IAC);
                                if (inputoption == (int)Options.SGA)
                                    tcpSocket.GetStream().WriteByte(inputverb == (int)Verbs.DO ? (byte)Verbs.WILL : (byte)Verbs.DO);
                                else
                                    tcpSocket.GetStream().WriteByte(inputverb == (int)Verbs.DO ? (byte)Verbs.WONT : (byte)Verbs.DONT);
                                tcpSocket.GetStream().WriteByte((byte)inputoption);
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        sb.Append((char)input);
                        break;
                }
            }
        }

        /// <summary>
        /// Telnet command byte values as defined by the telnet protocol. IAC prefixes each command.
        /// </summary>
        enum Verbs
        {
            WILL = 251,
            WONT = 252,
            DO = 253,
            DONT = 254,
            IAC = 255
        }

        enum Options
        {
            SGA = 3
        }

        /// <summary>
        /// Releases the stream and socket in the same way as `Close`, and only when called with
        /// `disposing` true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    networkStream.Close();
                    tcpSocket.Close();
                }
                catch (System.ArgumentNullException e)
                {
                    Console.WriteLine("ArgumentNullException: {0}", e);
                }
                catch (System.Net.Sockets.SocketException e)
                {
                    Console.WriteLine("SocketException: {0}", e);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }
    }
}
