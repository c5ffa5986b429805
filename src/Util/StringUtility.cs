using System.Collections.Generic;
using System.IO;
using System.Linq;
using FTPContentDistributor.Properties;

namespace FTPContentDistributor.Util
{
    public static class StringUtility
    {
        /// <summary>
        /// The name itself when no name in the list matches it (ignoring case), otherwise the
        /// name with the first free number: "name (2)", "name (3)", ...
        /// </summary>
        public static string GetUniqueListName(string name, List<string> names)
        {
            string uniqueName = name;
            for (int number = 2; names.Any(n => string.Equals(n, uniqueName, System.StringComparison.OrdinalIgnoreCase)); number++)
            {
                uniqueName = string.Format("{0} ({1})", name, number);
            }
            return uniqueName;
        }

        /// <summary>
        /// The message shown for a failed file operation: a full disk gets its own text.
        /// </summary>
        public static string GetIOExceptionErrorMessage(IOException ex)
        {
            // HRESULT 0x80070070 (ERROR_DISK_FULL) and 0x80070027 (ERROR_HANDLE_DISK_FULL)
            int code = ex.HResult & 0xFFFF;
            if (code == 0x70 || code == 0x27)
            {
                return Resources.MESSAGE_ERROR_DISKFULL;
            }
            return ex.Message;
        }
    }
}
