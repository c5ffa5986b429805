/*
 * Holds a contents list, its nullable ID and an array of file paths together.
 */
using FTPContentDistributor.Model;

namespace FTPContentDistributor
{
    class ContentAll
    {
        //コンテンツリスト情報
        public ContentsList contentsList;
        //コンテンツリストID
        public int? contentsListId;
        //ファイルパス
        public string[] files;
    }
}
