/*
 * Holds one named, ordered list of content file paths and maps it to the CONTENTS_LIST_TABLE
 * database table through LINQ to SQL attributes. The paths live in `filePathList`. The `Contents`
 * column is that list serialized as XML: it is rebuilt on every read, and setting it deserializes
 * a new list. The editing methods change the list directly, and `Select` and `Add` also forward
 * paths to the edit window view model `Ew`, which has to be set before either of them is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FTPContentDistributor.ViewModel;
using System.Xml.Serialization;
using System.IO;
using System.Data.Linq.Mapping;
using System.Windows;
using FTPContentDistributor.Model;
using FTPContentDistributor.Util;
using FTPContentDistributor.MyException;
using FTPContentDistributor.Log;

namespace FTPContentDistributor.Model
{
    [Table(Name = "CONTENTS_LIST_TABLE")]
    class ContentsList
    {
        public EditWindowViewModel Ew { get; set; }
        [Column(Name = "ID", IsPrimaryKey = true, DbType = "INT")]
        public int? Id { get; set; }
        [Column(Name = "NAME", DbType = "NVARCHAR")]
        public string Name { get; set; }
        [Column(Name = "KIND", DbType = "INT")]
        public int Kind { get; set; }
        [Column(Name = "LIST_ORDER", DbType = "INT")]
        public int Order { get; set; }
        /// <summary>
        /// The constructor starts this at the same value as `Order`.
        /// </summary>
        [Column(Name = "TOPAZ_LIST_ORDER", DbType = "INT")]
        public int TopazOrder { get; set; }
        private String _contents = string.Empty;
        [Column(Name = "CONTENTS", DbType = "NVARCHAR")]
        public String Contents
        {
            // An empty list gives an empty string. If serialization fails, the error is logged and
            // the previously cached XML is returned.
            get
            {
                try
                {
                    if (filePathList.Count != 0)
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(List<string>));

                        using (MemoryStream ms = new MemoryStream())
                        {
                            serializer.Serialize(ms, filePathList);
                            _contents = Encoding.UTF8.GetString(ms.ToArray());
                        }
                    }
                    else
                    {
                        _contents = string.Empty;
                    }
                }
                catch (Exception e)
                {
                    DeveloperLogger.ErrorException("", e);
                }

                return _contents;
            }
            set
            {
                try
                {
                    // Null or empty input clears the list. A value equal to the XML of the live
                    // list is skipped, so no new list is deserialized.
                    if (!string.IsNullOrEmpty(value))
                    {
                        // The comparison re-serializes the current list through the getter, so it
                        // checks against the live list rather than the cached string.
                        if (!Contents.Equals(value))
                        {
                            _contents = value;
                            XmlSerializer serializer = new XmlSerializer(typeof(List<string>));

                            using (MemoryStream ms = new MemoryStream())
                            {
                                byte[] buffer = Encoding.UTF8.GetBytes(_contents);
                                ms.Write(buffer, 0, buffer.Length);
                                ms.Seek(0, SeekOrigin.Begin);
                                // Replaces the list object. A list obtained earlier from
                                // `GetContents` still refers to the old list.
                                filePathList = (List<string>)serializer.Deserialize(ms);
                            }
                        }
                    }
                    else
                    {
                        // Clears the current list in place, so any caller holding that list
                        // reference sees it emptied too.
                        filePathList.Clear();
                    }

                }
                catch (Exception e)
                {
                    DeveloperLogger.ErrorException("", e);
                }
            }
        }
        public List<string> filePathList = new List<string>();

        public ContentsList() { }

        public ContentsList(
            EditWindowViewModel ew,
            string name,
            int kind,
            int order,
            List<string> filepathList)
        {
            Ew = ew;
            Name = name;
            Kind = kind;
            Order = order;
            TopazOrder = order;
            if (filepathList != null)
            {
                // The caller's list is stored by reference rather than copied. A null argument
                // keeps the empty default list.
                filePathList = filepathList;
            }
            IsEnabledState = true;
        }

        public void Select()
        {
            Ew.SetFileList(filePathList);
        }

        public void Add(string filepath, bool addView)
        {
            filePathList.Add(filepath);
            // A list of undecided kind takes the kind of the first file added to it.
            if (Kind == KIND_TBD)
            {
                Kind = FileUtility.GetKind(filepath);
            }
            if (addView)
            {
                Ew.AddContents(filepath);
            }
        }

        public void Update(List<string> filepaths)
        {
            // Stores the caller's list by reference.
            filePathList = filepaths;
        }

        internal void copy(ContentsList data)
        {
            Name = data.Name;
            Kind = data.Kind;
            // Copies through the XML form, so this object gets its own deserialized list, provided
            // its own list differs. Id and Ew are not copied.
            Contents = data.Contents;
            Order = data.Order;
            TopazOrder = data.TopazOrder;
            IsEnabledState = data.IsEnabledState;
        }

        public void Delete(List<int> indexes)
        {
            if (indexes == null)
            {
                return;
            }

            // Removal runs from the highest index down so that earlier removals don't shift later
            // ones. For example, [1, 3] removes 3 and then 1. The caller's index list is sorted in
            // place, and an out-of-range index throws from `RemoveAt`.
            indexes.Sort();
            indexes.Reverse();
            foreach (int index in indexes)
            {
                filePathList.RemoveAt(index);
            }
        }

        public List<string> GetContents()
        {
            // Returns the live list, not a copy.
            return filePathList;
        }

        public bool IsEnabledState;

        public int Size
        {
            get
            {
                return filePathList.Count;
            }
        }

        public const int MAX_LISTS = 50;
        public const int MAX_CONTENTS = 30;
        public const int KIND_ERR = -1;
        /// <summary>
        /// The placeholder kind that `Add` replaces with the kind of the first file added.
        /// </summary>
        public const int KIND_TBD = 0;
        public const int KIND_JPG = 1;
        public const int KIND_WMV = 2;
        public const int KIND_MP4 = 3;
        /// <summary>
        /// A Topaz list, which takes files of every kind.
        /// </summary>
        public const int KIND_ALL = 4;
    }
}
