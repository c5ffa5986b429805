using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FTPContentDistributor.ViewModel
{
    /// <summary>
    /// One file of the selected content list, as shown in the files pane.
    /// </summary>
    internal class ThumbnailViewModel : INotifyPropertyChanged
    {
        private string _number;

        public string Filepath { get; set; }

        /// <summary>
        /// The frame of the thumbnail, set by the S/M/L and orientation buttons.
        /// </summary>
        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>
        /// The 1-based position in the list, as text. Removing files takes this value minus one
        /// as the index in the list, so it is set again whenever the order changes.
        /// </summary>
        public string Number
        {
            get => _number;
            set
            {
                if (value == _number) return;
                _number = value;
                NotifyPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
