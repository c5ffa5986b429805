/*
 * Defines an XML-serializable catalog of supported models, made of a version string and a list of
 * series. Each series has a display name and model entries, and each entry's type is written as an
 * attribute while its name is written as element text. The copying constructor builds new series
 * and model objects, so the result shares none of them with its input.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FTPContentDistributor.Model
{

    /// <summary>
    /// model list
    /// </summary>
    public class SupportModel
    {
        /// <summary>
        /// Leaves ModelsList null; XmlSerializer calls this constructor when reading.
        /// </summary>
        public SupportModel()
        {
        }

        public SupportModel(string systemVersion, List<Models> modelList)
        {
            this.Version = systemVersion;
            this.ModelsList = new List<Models>();
            // For example, one source series with two models produces one new Models object
            // holding a fresh two-entry list.
            for (int ii = 0; ii < modelList.Count; ii++)
            {
                Models models = new Models();
                models.Series = modelList[ii].Series;
                models.DisplayName = modelList[ii].DisplayName;
                List<ModelList> list = new List<ModelList>();
                for (int jj = 0; jj < modelList[ii].ModelList.Count; jj++)
                {
                    ModelList model = new ModelList();
                    // Type and Value go through ToString(), so a null in the source throws
                    // NullReferenceException instead of copying null.
                    model.Type = modelList[ii].ModelList[jj].Type.ToString();
                    model.Value = modelList[ii].ModelList[jj].Value.ToString();
                    list.Add(model);
                }
                // Assigns the freshly built list rather than the source list, so later edits to
                // the input do not show through.
                models.ModelList = list;
                this.ModelsList.Add(models);
            }
        }

        /// <summary>
        /// Module version
        /// </summary>
        public string Version;

        /// <summary>
        /// 1 model
        /// </summary>
        [XmlElement("Models")]
        public List<Models> ModelsList;
    }

    /// <summary>
    /// Series
    /// </summary>
    [System.Serializable()]
    public class Models
    {
        /// <summary>
        /// Series
        /// </summary>
        public string Series;

        /// <summary>
        /// Display User 
        /// </summary>
        public string DisplayName;

        /// <summary>
        /// Model
        /// </summary>
        [XmlElement("Model")]
        public List<ModelList> ModelList;
    }

    /// <summary>
    /// model
    /// </summary>
    [System.Serializable()]
    public class ModelList
    {
        /// <summary>
        /// 0=DCHDCP/1=DCHDMX/2=DVMDCP
        /// </summary>
        [XmlAttribute(AttributeName = "type")]
        public string Type;

        /// <summary>
        /// model name
        /// </summary>
        [XmlText]
        public string Value;
    }
}
