using System.Windows.Media.Imaging;
using FTPContentDistributor.Util;

namespace FTPContentDistributor
{
    /// <summary>
    /// A removable drive offered for storing a content list: its name, such as "E:\", and its
    /// icon.
    /// </summary>
    public class DriveList
    {
        public string Name { get; set; }
        public BitmapSource Icon { get; set; }

        /// <summary>
        /// The icon is converted here, so the dialog can bind it as a WPF image.
        /// </summary>
        public DriveList(string name, System.Drawing.Bitmap icon)
        {
            Name = name;
            Icon = ImageUtility.ConvertBitmapToBitmapSource(icon);
        }
    }
}
