// Replacement for the maker's UtilityLibrary assembly (namespace CommonUtility), which no
// registry serves: only the members that the program calls.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace CommonUtility
{
    /// <summary>A TextBox that takes letters and digits only.</summary>
    public class AlphaNumericTextBox : TextBox
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            e.Handled = !Regex.IsMatch(e.Text, "^[A-Za-z0-9]*$");
            base.OnPreviewTextInput(e);
        }
    }

    public static class SystemUtil
    {
        public enum ICON_SIZE
        {
            SHGFI_LARGEICON,
            SHGFI_SMALLICON,
        }

        private const uint SHGFI_ICON = 0x100;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>The shell icon of a file or drive, as a bitmap.</summary>
        public static Bitmap GetThumbnail(string path, ICON_SIZE size)
        {
            SHFILEINFO info = new SHFILEINFO();
            uint flags = SHGFI_ICON | (size == ICON_SIZE.SHGFI_LARGEICON ? 0x0u : 0x1u);
            SHGetFileInfo(path, 0, ref info, (uint)Marshal.SizeOf(info), flags);
            try
            {
                using (Icon icon = Icon.FromHandle(info.hIcon))
                {
                    return icon.ToBitmap();
                }
            }
            finally
            {
                DestroyIcon(info.hIcon);
            }
        }
    }
}
