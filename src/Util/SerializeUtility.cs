using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using FTPContentDistributor.Log;
using FTPContentDistributor.Model;

namespace FTPContentDistributor.Util
{
    /// <summary>
    /// Reads and writes objects as UTF-8 XML files with XmlSerializer.
    /// </summary>
    public static class SerializeUtility
    {
        /// <summary>
        /// A missing or unreadable file gives null.
        /// </summary>
        public static object LoadFromXML(string inputPath, Type type)
        {
            try
            {
                using (StreamReader sr = new StreamReader(inputPath, new UTF8Encoding(false)))
                {
                    return new XmlSerializer(type).Deserialize(sr);
                }
            }
            catch (Exception ex)
            {
                DeveloperLogger.ErrorException(string.Empty, ex);
                return null;
            }
        }

        /// <summary>
        /// A failure gives a false result with the exception's message.
        /// </summary>
        public static CommonResult SaveToXML(object obj, Type type, string outputPath)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(outputPath, false, new UTF8Encoding(false)))
                {
                    new XmlSerializer(type).Serialize(sw, obj);
                }
                return new CommonResult(true);
            }
            catch (Exception ex)
            {
                DeveloperLogger.ErrorException(string.Empty, ex);
                return new CommonResult(false, ex.Message);
            }
        }
    }
}
