// Replacement for the maker's UtilityLibrary assembly (namespace UtilityLibrary.UIUtility),
// which no registry serves: only the members that the program calls.
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;

namespace UtilityLibrary.UIUtility
{
    /// <summary>A folder picker over the Windows Forms folder browser, owned by a WPF window.</summary>
    public class CommonOpenFileDialog
    {
        private readonly Window owner;

        public CommonOpenFileDialog(Window owner)
        {
            this.owner = owner;
        }

        public bool IsFolderPicker { get; set; }
        public string Title { get; set; }
        public string InitialDirectory { get; set; }
        public string DefaultDirectory { get; set; }
        public bool Multiselect { get; set; }
        public bool ShowPlacesList { get; set; }
        public string FileName { get; private set; }

        public bool? ShowDialog()
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.Description = this.Title;
                dialog.SelectedPath = string.IsNullOrEmpty(this.InitialDirectory) ? this.DefaultDirectory : this.InitialDirectory;
                var ownerWindow = new System.Windows.Forms.NativeWindow();
                if (this.owner != null)
                {
                    ownerWindow.AssignHandle(new WindowInteropHelper(this.owner).Handle);
                }
                try
                {
                    if (dialog.ShowDialog(ownerWindow) != System.Windows.Forms.DialogResult.OK)
                    {
                        return false;
                    }
                }
                finally
                {
                    ownerWindow.ReleaseHandle();
                }
                this.FileName = dialog.SelectedPath;
                return true;
            }
        }
    }

    /// <summary>Shuts down or restarts this computer.</summary>
    public static class PowerUtility
    {
        public static void Shutdown()
        {
            Process.Start("shutdown.exe", "/s /t 0");
        }

        public static void Reboot()
        {
            Process.Start("shutdown.exe", "/r /t 0");
        }
    }
}
