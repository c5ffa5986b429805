/*
 * Holds one row of a contents list for WPF binding: the kind icon and its visibility, the
 * identifying text fields, the colours, the total size and an enabled flag. Each setter returns
 * early when the new value equals the stored one. Some setters then call NotifyPropertyChanged,
 * which raises PropertyChanged with the calling property's name so that a bound view refreshes.
 * The icon visibility is set once, at construction, from the application's current mode.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FTPContentDistributor.ViewModel
{
    internal class ContentsListViewModel : INotifyPropertyChanged
    {
        private BitmapSource _kindImageSource;
        private int? _id;
        private string _title;
        private string _size;
        private string _reserved;
        private int _kind;
        private Brush _backgroundColor;
        private Brush _foregroundColor;
        private int _oreder;
        private string _totalSize;
        private Visibility _kindImageVis;
        private bool _isEnabledState;
        /// <summary>
        /// The image is stored through the property, so it passes through the equality check and
        /// the notification path, though no handler can be attached to this new object yet.
        /// </summary>
        public ContentsListViewModel(BitmapSource image)
        {
            KindImageSource = image;
            // The mode is read once, here, so the icon shows only in Colorado2 mode, and a later
            // mode change leaves this row's visibility as it was.
            if (Util.ApplicationConfig.CurrentModeType == Util.ApplicationConfig.ModeType.Colorado2)
            {
                KindIamgeVis = Visibility.Visible;
            }
            else
            {
                KindIamgeVis = Visibility.Collapsed;
            }
        }

        public BitmapSource KindImageSource
        {
            get => _kindImageSource;
            set
            {
                // This is the static object.Equals, so two nulls count as equal and a null on one
                // side counts as different, without throwing.
                if (Equals(value, _kindImageSource)) return;
                _kindImageSource = value;
                NotifyPropertyChanged();
            }
        }

        public Visibility KindIamgeVis
        {
            get => _kindImageVis;
            set
            {
                if (Equals(value, _kindImageVis)) return;
                _kindImageVis = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Id and the Title, Size, Kind and Oreder setters below store the value without raising
        /// PropertyChanged, so a bound view picks up a later change only when it reads the property
        /// again.
        /// </summary>
        public int? Id { get => _id; set { if (value == _id) return; _id = value;} }
        public string Title
        {
            get => _title;
            set
            {
                if (value == _title)
                    return;
                _title = value;
            }
        }
        public string Size
        {
            get => _size;
            set
            {
                if (value == _size)
                    return;
                _size = value;
            }
        }
        public string Reserved
        {
            get => _reserved;
            set
            {
                if (value == _reserved)
                    return;
                _reserved = value;
                NotifyPropertyChanged();
            }
        }

        public int Kind
        {
            get => _kind;
            set
            {
                if (value == _kind)
                    return;
                _kind = value;
            }
        }

        public int Oreder
        {
            get => _oreder;
            set
            {
                if (value == _oreder)
                    return;
                _oreder = value;
            }
        }

        public Brush ForegroundColor
        {
            get => _foregroundColor;
            set
            {
                if (Equals(value, _foregroundColor)) return;
                _foregroundColor = value;
                NotifyPropertyChanged();
            }
        }
        public Brush BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                if (Equals(value, _backgroundColor)) return;
                _backgroundColor = value;
                NotifyPropertyChanged();
            }
        }
        public string TotalSize
        {
            get => _totalSize;
            set
            {
                // String == compares contents, so assigning an equal but separate string instance
                // raises no event.
                if (value == _totalSize) return;
                _totalSize = value;
                NotifyPropertyChanged();
            }
        }
        public bool IsEnabledState
        {
            get => _isEnabledState;
            set
            {
                if (value == _isEnabledState) return;
                _isEnabledState = value;
                NotifyPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Nothing is raised while no handler is attached. CallerMemberName fills propertyName with
        /// the calling member's name, so setting TotalSize raises the event with "TotalSize". A
        /// null sender is replaced by this row.
        /// </summary>
        internal void NotifyPropertyChanged(object sender = null, [CallerMemberName]string propertyName =
        "")
        {
            if (PropertyChanged != null)
            {
                sender = sender ?? this;
                PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
