/*
 * Brings an application window to the front through user32 calls, restoring it first when it is
 * minimized.
 */
using System;
using System.Runtime.InteropServices;

namespace FTPContentDistributor.Util
{
    public static class ViewUtility
    {
        /// <summary>
        /// The ShowWindow command that restores a minimized window.
        /// </summary>
        private const int SW_RESTORE = 9;

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Restores the window if it is minimized and brings it to the front.
        /// </summary>
        public static void ActiveWindow(IntPtr handle)
        {
            if (IsIconic(handle))
            {
                // Restores asynchronously, so the call does not wait on the window's own thread.
                ShowWindowAsync(handle, SW_RESTORE);
            }
            SetForegroundWindow(handle);
        }
    }
}
