/*
 * Extends the stored panel record with state used only on screen: a check-box flag, an enabled
 * flag, and the text of the last connection check with a brush chosen from it. Every setter raises
 * a change notification through the base NotifyPropertyChanged(this, name). Setting the result
 * also raises a notification for the brush, so bound colours refresh. Instances built from a
 * DeliverPanelData work out IsEnabled from the install mode and version type, and Clone goes
 * through that same constructor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using FTPContentDistributor.Properties;
using FTPContentDistributor.Util;

namespace FTPContentDistributor.Model
{
    public class DisplayPanelData : DeliverPanelData, ICloneable
    {
        #region カラー
        private Brush brushOK = new SolidColorBrush(Color.FromRgb(105, 189, 171));
        private Brush brushError = new SolidColorBrush(Color.FromRgb(202, 121, 121));
        #endregion

        private string checkConnectionResult;
        private bool isChecked;
        private bool isEnabled;

        #region プロパティ Property

        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
                NotifyPropertyChanged("IsChecked");
            }
        }
        /// <summary>
        /// レイアウトリスト画面で有効にするかどうか
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
                NotifyPropertyChanged("IsEnabled");
            }
        }
        public string CheckConnectionResult
        {
            get
            {
                return checkConnectionResult;
            }
            set
            {
                checkConnectionResult = value;
                //ラベルとボタンの色
                NotifyPropertyChanged("CheckConnectionResult");
                // CheckConnectionColor has no setter, so this notification is the only thing that
                // makes bindings re-read it when the result changes.
                NotifyPropertyChanged(this, ClassUtility.GetPropertyName(() => CheckConnectionColor));
            }
        }

        public Brush CheckConnectionColor
        {
            get
            {
                // This is an exact string match against the localized OK text. Null, empty or any
                // other text gives the error brush.
                if (CheckConnectionResult == Resources.PANEL_CHECK_CONNECTION_OK)
                {
                    return brushOK;
                }
                return brushError;
            }
        }



        #endregion

        public DisplayPanelData()
        {
            // Only this constructor enables the panel by default. The string-id constructor leaves
            // IsEnabled false.
            IsEnabled = true;
        }
        public DisplayPanelData(string id, string name, string place, string ipAddress, string telnetUserName, string telnetPassword,
            string ftpUserName, string ftpPassword, int prot, int checkState)
            : base(name, place, ipAddress, telnetUserName, telnetPassword, ftpUserName, ftpPassword, prot, checkState)
        {
            // int.Parse throws on a non-numeric or empty id, so construction fails rather than
            // falling back to a default.
            Id = int.Parse(id);
        }

        /// <summary>
        /// IsEnabled depends on the install mode: in Colorado2 mode only SDF panels are enabled,
        /// otherwise only Topaz (SDFv2) panels. CheckConnectionResult and IsChecked are not taken from
        /// data.
        /// </summary>
        public DisplayPanelData(DeliverPanelData data)
        {
            Id = data.Id;
            Name = data.Name;
            Place = data.Place;
            IpAddress = data.IpAddress;
            TelnetUserName = data.TelnetUserName;
            TelnetPassword = data.TelnetPassword;
            FtpUserName = data.FtpUserName;
            FtpPassword = data.FtpPassword;
            VersionType = data.VersionType;
            FtpPort = data.FtpPort;
            CheckState = data.CheckState;
            
            // Example: in Colorado2 mode a panel whose VersionType is SDFv2 is disabled, while
            // outside that mode the same panel is enabled.
            if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
            {
                if (data.VersionType == (int)DeliverPanelVersionType.SDF)
                {
                    IsEnabled = true;
                }
                else
                {
                    IsEnabled = false;
                }
            }
            else
            {
                if (data.VersionType == (int)DeliverPanelVersionType.SDFv2)
                {
                    IsEnabled = true;
                }
                else
                {
                    IsEnabled = false;
                }
            }
        }

        public object Clone()
        {
            // Rebuilding through the copy constructor recomputes IsEnabled from the current mode
            // and leaves IsChecked false. Only the connection result is carried over explicitly.
            var result = new DisplayPanelData(base.Clone() as DeliverPanelData);

            result.CheckConnectionResult = CheckConnectionResult;
            return result;
        }

        internal void copy(DisplayPanelData data)
        {
            base.copy(data);
            // IsChecked and IsEnabled keep their current values on this instance.
            CheckConnectionResult = data.CheckConnectionResult;
        }

        /// <summary>
        /// プロパティの変更通知
        /// </summary>
        /// <param name="propertyName"></param>
        internal void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // When called with no argument, CallerMemberName fills in the calling member's name.
            this.NotifyPropertyChanged(this, propertyName);
        }

        /// <summary>
        /// DeliverPanelDataのオブジェクトを取得
        /// 設定画面用
        /// </summary>
        /// <returns></returns>
        public DeliverPanelData GetBaseObject()
        {
            // Gives settings code a plain record without the display-only state. Id is assigned
            // here and the remaining fields come from copy.
            var result = new DeliverPanelData();
            result.Id = this.Id;
            result.copy(this);
            return result;
        }
    }
}
