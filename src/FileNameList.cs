/*
 * Pairs an integer file number with a file name; the fields start as 0 and null.
 */
namespace FTPContentDistributor
{
    public class FileNameList
    {
        //ファイル番号
        public int fileNumber;
        //ファイル名
        public string fileName;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FileNameList()
        {
        }
    }
}
