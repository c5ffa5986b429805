/*
 * Defines an XML-serializable playlist with a version string, a declared content count, and
 * Content entries giving each item's number and file name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FTPContentDistributor.Model
{
    /// <summary>
    /// Playlist data
    /// </summary>
    public class PlayList
    {
        public PlayList()
        {
        }
        /// <summary>
        /// Each entry is copied into a new Content, so the playlist shares no objects with the
        /// source list. TotalContentNo is stored as given and is not checked against the list
        /// length.
        /// </summary>
        public PlayList(string playListVersion, int totalContentNo, List<Content> playList)
        {
            this.PlaylistVersion = playListVersion;
            this.TotalContentNo = totalContentNo;
            this.ContentList = new List<Content>();
            for (int ii = 0; ii < playList.Count; ii++)
            {
                Content content = new Content();
                content.ContentNo = playList[ii].ContentNo;
                content.ContentFileName = playList[ii].ContentFileName;
                this.ContentList.Add(content);
            }
        }


        public string PlaylistVersion;

        public int TotalContentNo;

        /// <summary>
        /// Entries are written as repeated sibling &lt;Content&gt; elements, with no wrapping list
        /// element.
        /// </summary>
        [XmlElement("Content")]
        public List<Content> ContentList;
    }

    [System.Serializable()]
    public class Content
    {
        public int ContentNo { get; set; }

        public string ContentFileName { get; set; }
    }
}
