using System;

namespace FTPContentDistributor.MyException
{
    /// <summary>
    /// A panel refused a command or answered with an unexpected value.
    /// </summary>
    public class PanelException : Exception
    {
        public PanelException()
        {
        }

        public PanelException(string message) : base(message)
        {
        }

        public PanelException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
