/*
 * Holds retry, power-on, timeout, panel-count and delivery-task settings as public fields that are
 * serialized to and from AppSettings.xml beside the executing assembly. GetInstance() loads a
 * shared instance once and falls back to default values when the file is missing or unreadable.
 * GetInstance(path) reloads from a given path and replaces the shared instance, so a failed load
 * leaves it null. SaveFile writes an instance back as UTF-8 with no byte-order mark. LoadFromXML
 * turns every error into null, while exceptions from SaveToXML reach the caller.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace FTPContentDistributor.Model
{
    public class AppSettings
    {
        // Retry
        public uint RetryCount = 3;

        public uint RetryDelayMs = 1000;

        // PowerOn
        public uint PowerOnRetryCount = 3;

        public uint PowerOnRetryDelayMs = 5000;

        public uint NetworkTimtoutMs = 5000;

        public uint FtpStreamWriteTimeoutMs = 50000;

        public uint NumberOfPanels = 2;

        public uint NumberOfDeliveryTasks = 4;

        /// <summary>
        /// XmlSerializer skips static fields, so this value is neither saved to nor read from the
        /// XML file.
        /// </summary>
        public static bool SettingVersionState = true;

        private static AppSettings instance = null;

        public static string PathAppSetting = string.Empty;

        public AppSettings()
        {
        }

        /// <summary>
        /// PathAppSetting stays empty until this method first runs, because setting it is a side
        /// effect of building the path.
        /// </summary>
        public static string AppSettingsPath()
        {
            string settingsPath =  System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "AppSettings.xml");

            PathAppSetting = settingsPath;
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "AppSettings.xml");
        }

        public static AppSettings GetInstance()
        {
            // After the first load the instance is reused, so later changes to the file are not
            // seen unless GetInstance(path) replaces it.
            if (instance == null)
            {
                try
                {
                    instance = LoadFromXML(AppSettingsPath(), typeof(AppSettings)) as AppSettings;
                }
                catch
                {
                }

                // The field initializer defaults apply when the file is absent or could not be
                // deserialized.
                if (instance == null)
                {
                    instance = new AppSettings();
                }
            }
            return instance;
        }

        public static AppSettings GetInstance(string inputPath)
        {
            if (inputPath == null)
            {
                return GetInstance();
            }

            try
            {
                // A failed load sets the shared instance to null, so the next parameterless
                // GetInstance call retries the default file.
                AppSettings.instance = LoadFromXML(inputPath, typeof(AppSettings)) as AppSettings;
            }
            catch
            {
                AppSettings.instance = null;
            }

            return AppSettings.instance;
        }

        public static bool SaveFile(AppSettings data, string outputPath = null)
        {
            if (outputPath == null)
            {
                outputPath = AppSettingsPath();
            }

            return SaveToXML(data, typeof(AppSettings), outputPath);
        }

        static private object LoadFromXML(string inputPath, Type type)
        {
            try
            {
                object result = null;

                if (type == null || inputPath == null)
                {
                    return null;
                }

                using (StreamReader sr = new StreamReader(inputPath, new UTF8Encoding(false)))
                {
                    XmlSerializer serializer = new XmlSerializer(type);
                    // XmlSerializer creates the object through the parameterless constructor, so a
                    // field missing from the XML keeps its initializer value.
                    result = serializer.Deserialize(sr);
                }

                return result;
            }
            catch
            {
                return null;
            }
        }

        static private bool SaveToXML(object obj, Type type, string outputPath)
        {
            if (obj == null || type == null || outputPath == null)
            {
                return false;
            }

            // The false argument overwrites any existing file rather than appending to it.
            using (StreamWriter sw = new StreamWriter(outputPath, false, new UTF8Encoding(false)))
            {
                XmlSerializer serializer = new XmlSerializer(type);
                serializer.Serialize(sw, obj);
            }

            return true;
        }
    }
}
