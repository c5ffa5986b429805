/*
 * Holds one delivery panel's settings as a LINQ to SQL row of DELIVER_PANEL_TABLE that WPF
 * bindings can watch. Name, Place, IpAddress, VersionType, FtpPort and CheckState raise
 * PropertyChanged through NotifyPropertyChanged on each set, but the user-name and password
 * properties do not. The Telnet and FTP passwords are stored only in their *Db columns, and the
 * plain TelnetPassword and FtpPassword properties encrypt on set and decrypt on get. The
 * parameterized constructor, copy and Clone choose VersionType from
 * ApplicationConfig.CurrentModeType instead of taking it from the source values.
 */
using FTPContentDistributor.Properties;
using FTPContentDistributor.Util;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace FTPContentDistributor.Model
{
    /// <summary>
    /// 配信パネルモデル
    /// </summary>
    [System.Data.Linq.Mapping.Table(Name = "DELIVER_PANEL_TABLE")]
    public class DeliverPanelData : ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// テーブル名
        /// </summary>
        public static string TableName = "DELIVER_PANEL_TABLE";

        /// <summary>
        /// MEDIA_KIND列名
        /// </summary>
        public static string ColumnNameMediaKind = "MEDIA_KIND";

        /// <summary>
        /// デフォルト(MediaKinds.USB(0))
        /// </summary>
        public static int DefaultMediaKind = (int)MediaKinds.USB;

        /// <summary>
        /// MediaKinds
        /// </summary>
        public enum MediaKinds
        {
            /// <summary>
            /// USB is pinned to 0, which is the value DefaultMediaKind holds, and SD follows
            /// implicitly as 1.
            /// </summary>
            USB = 0,
            SD,
        }

        /// <summary>
        /// ID(DB)
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.Data.Linq.Mapping.Column(Name = "ID", IsPrimaryKey = true, DbType = "INT")]
        public int? Id { get; set; }

        /// <summary>
        /// 名前
        /// </summary>
        private string name { get; set; }
        /// <summary>
        /// The private auto-property only backs the public one. NotifyPropertyChanged gets "Name"
        /// from CallerMemberName, so bindings receive the public property's name and not the
        /// backing member's.
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "NAME", DbType = "NVARCHAR ")]
        public string Name
        {
            get { return name; }
            set { name = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// 設置場所
        /// </summary>
        private string place { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "PLACE", DbType = "NVARCHAR ")]
        public string Place
        {
            get { return place; }
            set { place = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        private string ipAddress { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "IP_ADDRESS", DbType = "NVARCHAR ")]
        public string IpAddress
        {
            get { return ipAddress; }
            set { ipAddress = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Telnetユーザ名
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "TELNET_USER_NAME", DbType = "NVARCHAR ")]
        public string TelnetUserName { get; set; }

        /// <summary>
        /// Telnetパスワード(DB)
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "TELNET_USER_PASSWORD", DbType = "NVARCHAR ")]
        public string TelnetPasswordDb { get; set; }

        /// <summary>
        /// Telnetパスワード
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string TelnetPassword
        {
            get
            {
                // A null or empty column returns an empty string without calling DesDecrypto, so a
                // row with no stored password reads as blank.
                if (String.IsNullOrEmpty(TelnetPasswordDb)) return String.Empty;
                return CryptoUtility.DesDecrypto(TelnetPasswordDb);
            }
            set
            {
                // Every assignment, an empty string included, goes through DesEncrypto, so the
                // plain value is never kept on the object.
                TelnetPasswordDb = CryptoUtility.DesEncrypto(value);
            }
        }

        /// <summary>
        /// FTPユーザ名
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "FTP_USER_NAME", DbType = "NVARCHAR ")]
        public string FtpUserName { get; set; }

        /// <summary>
        /// FTPパスワード(DB)
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "FTP_USER_PASSWORD", DbType = "NVARCHAR ")]
        public string FtpPasswordDb { get; set; }

        /// <summary>
        /// FTPパスワード
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string FtpPassword
        {
            get
            {
                // Same scheme as TelnetPassword, applied to FtpPasswordDb.
                if (String.IsNullOrEmpty(FtpPasswordDb)) return String.Empty;
                return CryptoUtility.DesDecrypto(FtpPasswordDb);
            }
            set
            {
                FtpPasswordDb = CryptoUtility.DesEncrypto(value);
            }
        }

        /// <summary>
        /// バージョン(1:SDF, 2:SDFv2)
        /// </summary>
        private int version_Type { get; set; }
        /// <summary>
        /// Holds a DeliverPanelVersionType value as an int: 1 for SDF and 2 for SDFv2.
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "VERSION_TYPE", DbType = "INT ")]
        public int VersionType
        {
            get { return version_Type; }
            set { version_Type = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// FTPポート番号
        /// </summary>
        private int? ftpPort { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "FTP_PORT", DbType = "INT ")]
        public int? FtpPort
        {
            get { return ftpPort; }
            // Null is accepted here. The default constructor sets 21, but the parameterized
            // constructor and copy pass through whatever they receive, null included.
            set { ftpPort = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// 詳細設定チェックボックスのチェック状態
        ///  0:未チェック
        ///  1:チェック
        /// </summary>
        private int checkState { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "ADVANCED_SETTING_STATE", DbType = "INT")]
        public int CheckState
        {
            get { return checkState; }
            set { checkState = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeliverPanelData()
        {
            // Name, Place and IpAddress are left null here. No handler can be attached yet, so the
            // notifications raised by these setters reach nobody.
            TelnetUserName = string.Empty;
            // This goes through the encrypting setter, so TelnetPasswordDb ends up holding
            // DesEncrypto's result for an empty string.
            TelnetPassword = string.Empty;
            FtpUserName = Properties.Resources.DEFAULT_FTP_USER;
            FtpPassword = Properties.Resources.DEFAULT_FTP_PASSWORD;
            FtpPort = 21;
            // Unlike the parameterized constructor, the default one always sets SDF, whatever the
            // current mode is.
            VersionType = (int)DeliverPanelVersionType.SDF;
            CheckState = 0;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name"></param> 名前
        /// <param name="place"></param> 設置場所
        /// <param name="ipAddress"></param> IPアドレス
        /// <param name="telnetUserName"></param> Telnetユーザ名
        /// <param name="telnetPassword"></param> Telnetパスワード
        /// <param name="ftpUserName"></param> FTPユーザ名
        /// <param name="ftpPassword"></param> FTPパスワード
        /// <param name="ftpPort"></param> FTPポート番号
        /// <param name="checkBoxState"></param> 詳細設定チェックボックス
        public DeliverPanelData(string name, string place, string ipAddress, string telnetUserName, string telnetPassword, 
            string ftpUserName, string ftpPassword, int? ftpPort, int checkBoxState)
        {
            Name = name;
            Place = place;
            IpAddress = ipAddress;
            TelnetUserName = telnetUserName;
            // The setters encrypt these plain-text passwords on the way in.
            TelnetPassword = telnetPassword;
            FtpUserName = ftpUserName;
            FtpPassword = ftpPassword;
            FtpPort = ftpPort;
            CheckState = checkBoxState;

            // VersionType is not a parameter. It follows the application mode at construction
            // time: SDF for ModeType.Colorado2 and SDFv2 for every other mode.
            if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
            {
                VersionType = (int)DeliverPanelVersionType.SDF;
            }
            else
            {
                VersionType = (int)DeliverPanelVersionType.SDFv2;
            }
        }

        /// <summary>
        /// データ列のコピー
        /// </summary>
        /// <param name="data"></param> 配信パネルデータ 
        internal void copy(DeliverPanelData data)
        {
            // Id is not copied, so the target keeps its own database key.
            Name = data.Name;
            Place = data.Place;
            IpAddress = data.IpAddress;
            TelnetUserName = data.TelnetUserName;
            // Reading data.TelnetPassword decrypts the value and assigning it encrypts it again,
            // so the source's encrypted column is not copied directly.
            TelnetPassword = data.TelnetPassword;
            FtpUserName = data.FtpUserName;
            FtpPassword = data.FtpPassword;
            FtpPort = data.FtpPort;
            CheckState = data.CheckState;

            // The source's VersionType is ignored and reset from the current mode, the same way
            // the constructor sets it.
            if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
            {
                VersionType = (int)DeliverPanelVersionType.SDF;
            }
            else
            {
                VersionType = (int)DeliverPanelVersionType.SDFv2;
            }
        }

        #region INotifyPropertyChanged メンバ

        /// <summary>
        /// ICloneableインターフェースの実装
        /// </summary>
        /// <returns>COPYの配信パネルモデル</returns>
        public object Clone()
        {
            // Clone goes through the parameterized constructor, so the clone's VersionType comes
            // from the current mode, and the passwords are decrypted and then re-encrypted. The
            // object initializer sets Id after construction, so the clone maps to the same row.
            return new DeliverPanelData(this.Name, this.Place, this.IpAddress, this.TelnetUserName, this.TelnetPassword, 
                this.FtpUserName, this.FtpPassword, this.FtpPort, this.CheckState)
            {
                Id = this.Id
            };
        }

        /// <summary>
        /// INotifyPropertyChangedインターフェースの実装
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// バインディング情報変更通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="propertyName"></param>
        internal void NotifyPropertyChanged(object sender = null, [CallerMemberName] string propertyName = "")
        {
            // With no subscribers the event is null, so nothing is raised.
            if (this.PropertyChanged != null)
            {
                // A caller may raise the event on behalf of another sender. Otherwise the sender
                // is this object.
                sender = (sender == null) ? this : sender;
                this.PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }

    /// <summary>
    /// The version value of panels, reserves and export files: SDF is the Colorado2 generation,
    /// SDFv2 Topaz.
    /// </summary>
    public enum DeliverPanelVersionType
    {
        /// <summary>
        /// The values start at 1, so a VersionType of 0 matches neither member.
        /// </summary>
        SDF = 1,
        SDFv2 = 2,
    }
}
