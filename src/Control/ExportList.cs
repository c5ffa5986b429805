/*
 * Holds a file path and a file name together as one public-field record.
 */
namespace FTPContentDistributor.Control
{
    class ExportList
    {
        public string FilePath;
        public string FileName;

        public ExportList(string filePath, string fileName)
        {
            FilePath = filePath;
            FileName = fileName;
        }
    }
}
