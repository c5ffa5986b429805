/*
 * An exception type for a failed delivery step, offering the standard Exception constructors,
 * including one that wraps the underlying cause as InnerException.
 */
using System;

namespace FTPContentDistributor.MyException
{
    /// <summary>
    /// A delivery step failed.
    /// </summary>
    public class DeliverException : Exception
    {
        public DeliverException()
        {
        }

        public DeliverException(string message) : base(message)
        {
        }

        public DeliverException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
