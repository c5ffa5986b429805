// Replacement for the maker's UtilityLibrary assembly (namespace CommonUtility), which no
// registry serves: only the members that the program calls.
using System.Drawing;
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

        /// <summary>The shell icon of a file or drive, as a bitmap.</summary>
        public static Bitmap GetThumbnail(string path, ICON_SIZE size)
        {
            using (Icon icon = Icon.ExtractAssociatedIcon(path))
            {
                Bitmap bitmap = icon.ToBitmap();
                return size == ICON_SIZE.SHGFI_LARGEICON ? bitmap : new Bitmap(bitmap, 16, 16);
            }
        }
    }
}
