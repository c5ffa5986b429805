/*
 * An exception type that lets a running task report that the user cancelled it, with the usual
 * three Exception constructors.
 */
using System;

namespace FTPContentDistributor.MyException
{
    /// <summary>
    /// The user cancelled a running task.
    /// </summary>
    public class CancelException : Exception
    {
        public CancelException()
        {
        }

        public CancelException(string message) : base(message)
        {
        }

        public CancelException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
