/*
 * Describes a named set of external files for XML serialization. It keeps only bare file names,
 * plus a version code chosen from the current application mode.
 */
using System.Collections.Generic;
using System.IO;
using FTPContentDistributor.Util;

namespace FTPContentDistributor.Model
{
    /// <summary>
    /// external file list 
    /// </summary>
    public class ContentsExternalFile
    {
        /// <summary>
        /// Leaves FileNameList null; the serializer uses this constructor.
        /// </summary>
        public ContentsExternalFile()
        {

        }
        public ContentsExternalFile(string name, List<string> fileList)
        {
            // Topaz mode selects SDFv2, and every other mode selects SDF.
            if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
            {
                this.VersionType = (int)DeliverPanelVersionType.SDFv2;
            }
            else
            {
                this.VersionType = (int)DeliverPanelVersionType.SDF;
            }
            this.Name = name;
            this.FileNameList = new List<string>();

            foreach (var item in fileList)
            {
                // GetFileName drops the directory, so "C:\\data\\clip.mp4" is stored as "clip.mp4"
                // and two paths with the same name become duplicate entries.
                this.FileNameList.Add(Path.GetFileName(item));
            }
        }

        /// <summary>
        /// 1=SingleContent /2=Multi_Content
        /// </summary>
        public int VersionType;

        public string Name;

        /// <summary>
        ///  external file list 
        /// </summary>
        public List<string> FileNameList;
    }
}
