using System;

namespace FTPContentDistributor.MyException
{
    /// <summary>
    /// An authentication with a panel's telnet or FTP server failed.
    /// </summary>
    public class AuthException : Exception
    {
        public AuthException()
        {
        }

        public AuthException(string message) : base(message)
        {
        }

        public AuthException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
