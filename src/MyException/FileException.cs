using System;

namespace FTPContentDistributor.MyException
{
    /// <summary>
    /// A content file could not be read, written or checked.
    /// </summary>
    public class FileException : Exception
    {
        public FileException()
        {
        }

        public FileException(string message) : base(message)
        {
        }

        public FileException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
