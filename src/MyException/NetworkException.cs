using System;

namespace FTPContentDistributor.MyException
{
    /// <summary>
    /// A panel could not be reached over telnet or FTP.
    /// </summary>
    public class NetworkException : Exception
    {
        public NetworkException()
        {
        }

        public NetworkException(string message) : base(message)
        {
        }

        public NetworkException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
