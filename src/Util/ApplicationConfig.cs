using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using FTPContentDistributor.Model;

namespace FTPContentDistributor.Util
{
    /// <summary>
    /// One display model of the model list: its name and the series (a ModeType name) it
    /// belongs to.
    /// </summary>
    public class VersionTypeItem
    {
        public string VersionName { get; set; }

        public string VersionType { get; set; }
    }

    /// <summary>
    /// The application's mode, folders and file names, the model list read from Targetmodel.xml,
    /// and the numbers kept in AppSettings.xml.
    /// </summary>
    public static class ApplicationConfig
    {
        /// <summary>
        /// The target model families; their names are also the series names of the model list.
        /// </summary>
        public enum ModeType
        {
            Topaz,
            Colorado2,
            Woods,
        }

        public static ModeType CurrentModeType { get; set; }

        private static string ExeFolder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FTPContentDistributor");

        public static string DatabasePath
        {
            get { return Path.Combine(DataFolder, "FTPContentDistributor.db"); }
        }

        public static string ContentsImportFolder
        {
            get { return Path.Combine(DataFolder, "Contents"); }
        }

        public static string ContentsImportListXmlFile
        {
            get { return Path.Combine(DataFolder, "ContentsList.xml"); }
        }

        public static string PlayListExportXmlFile
        {
            get { return Path.Combine(DataFolder, "PlayList.xml"); }
        }

        public static string ModelTypePath
        {
            get { return Path.Combine(ExeFolder, "Targetmodel.xml"); }
        }

        /// <summary>
        /// The folder beside the exe that holds the notice shown at start, and its file name.
        /// </summary>
        public const string StartupMessage = "StartupMessage";

        public static string CurrentCulture
        {
            get { return CultureInfo.CurrentUICulture.Name; }
        }

        public static string ModelTopaz = string.Empty;

        public static string ModelColorado2 = string.Empty;

        public static List<string> TopazName = new List<string>();

        public static List<string> Colorado2Name = new List<string>();

        public static List<VersionTypeItem> versionTypeList = new List<VersionTypeItem>();

        public static int RetryCount
        {
            get { return (int)AppSettings.GetInstance().RetryCount; }
        }

        public static int RetryDelayMs
        {
            get { return (int)AppSettings.GetInstance().RetryDelayMs; }
        }

        public static int NumberOfPanels
        {
            get { return (int)AppSettings.GetInstance().NumberOfPanels; }
        }

        public static int NumberOfDeliveryTasks
        {
            get { return (int)AppSettings.GetInstance().NumberOfDeliveryTasks; }
        }

        public static int FtpStreamWriteTimeout
        {
            get { return (int)AppSettings.GetInstance().FtpStreamWriteTimeoutMs; }
        }

        public static int NetworkTimtoutMs
        {
            get { return (int)AppSettings.GetInstance().NetworkTimtoutMs; }
        }

        public static void CreateApplicationFolders()
        {
            Directory.CreateDirectory(DataFolder);
            Directory.CreateDirectory(ContentsImportFolder);
        }

        /// <summary>
        /// Reads the model list: the display name of each series, the model names of the Topaz
        /// and Colorado2 series, and every model with its series.
        /// </summary>
        public static void XmlVersion()
        {
            SupportModel supportModel = (SupportModel)SerializeUtility.LoadFromXML(ModelTypePath, typeof(SupportModel));
            versionTypeList = new List<VersionTypeItem>();
            TopazName = new List<string>();
            Colorado2Name = new List<string>();
            foreach (Models models in supportModel.ModelsList)
            {
                List<string> names = models.ModelList.Select(m => m.Value).ToList();
                versionTypeList.AddRange(names.Select(name => new VersionTypeItem { VersionName = name, VersionType = models.Series }));
                if (models.Series == ModeType.Topaz.ToString())
                {
                    ModelTopaz = models.DisplayName;
                    TopazName.AddRange(names);
                }
                else if (models.Series == ModeType.Colorado2.ToString())
                {
                    ModelColorado2 = models.DisplayName;
                    Colorado2Name.AddRange(names);
                }
            }
        }
    }
}
