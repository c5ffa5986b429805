using System.Collections.Generic;
using System.Linq;
using FTPContentDistributor.Control;
using FTPContentDistributor.Model;
using FTPContentDistributor.Properties;
using FTPContentDistributor.Util;
using Xunit;

namespace FTPContentDistributor.Tests
{
    /// <summary>
    /// The content lists of the Contents tab, stored and read as ContentsListControl does.
    /// </summary>
    public class ContentsListTests
    {
        /// <summary>
        /// What ContentsListControl.CreateContentsList saves: an empty list of the mode's kind.
        /// </summary>
        private static ContentsList Create(string name, params string[] files)
        {
            // This is the kind each mode gives a new list: TBD in Colorado2 and ALL otherwise.
            int kind = ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2 ? ContentsList.KIND_TBD : ContentsList.KIND_ALL;
            // The order number is count + 1, so the new list sorts last. A null Id makes Update
            // insert it.
            ContentsList list = new ContentsList(null, name, kind, ContentsListManager.GetInstance().GetAllList().Count + 1, new List<string>(files));
            Assert.True(ContentsListManager.GetInstance().Update(list));
            return list;
        }

        [Fact]
        public void NewListIsStoredAndReadBackWithItsFilesInOrder()
        {
            TestDatabase.Fresh();
            ContentsList list = Create("Morning");

            // Files dropped on the list are added one by one, then the list is saved again.
            foreach (string file in new[] { @"C:\media\c.jpg", @"C:\media\a.jpg", @"C:\media\b.jpeg" })
            {
                list.Add(file, false);
            }
            Assert.True(ContentsListManager.GetInstance().Update(list));

            ContentsList read = ContentsListManager.GetInstance().GetContentsList(list.Id);
            Assert.Equal("Morning", read.Name);
            // The list was created as TBD or ALL. Its files, all .jpg or .jpeg, make it read back
            // as KIND_JPG.
            Assert.Equal(ContentsList.KIND_JPG, read.Kind);
            Assert.Equal(new[] { @"C:\media\c.jpg", @"C:\media\a.jpg", @"C:\media\b.jpeg" }, read.filePathList);
            Assert.Contains(ContentsListManager.GetInstance().GetAllList(), l => l.Id == list.Id && l.filePathList.Count == 3);
        }

        [Fact]
        public void ListsSavedTogetherGetTheirOwnNewIds()
        {
            // What the Contents tab does after the lists are reordered: all lists saved at once.
            TestDatabase.Fresh();
            List<ContentsList> lists = ContentsListManager.GetInstance().GetAllList();
            lists.Add(new ContentsList(null, "Noon", ContentsList.KIND_TBD, 2, new List<string> { "n.jpg" }));
            lists.Add(new ContentsList(null, "Night", ContentsList.KIND_TBD, 3, new List<string> { "x.wmv" }));

            Assert.True(ContentsListManager.GetInstance().Update(lists));

            // GetAllList gave one list here, so three distinct ids show that each null-Id list got
            // its own new id on a shared save.
            Assert.Equal(3, lists.Select(l => l.Id).Distinct().Count());
            Assert.Equal("Noon", ContentsListManager.GetInstance().GetContentsList(lists[1].Id).Name);
            Assert.Equal("Night", ContentsListManager.GetInstance().GetContentsList(lists[2].Id).Name);
        }

        [Fact]
        public void ListEmptiedOrReplacedAndCopiedBackGetsItsFilesAgain()
        {
            ContentsList list = new ContentsList(null, "Morning", ContentsList.KIND_JPG, 1, new List<string> { "a.jpg", "b.jpg" });
            string saved = list.Contents;

            // Setting Contents replaces the file list rather than adding to it. Setting the empty
            // string and then the saved text gives back exactly the saved files.
            list.Contents = string.Empty;
            list.Contents = saved;
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, list.filePathList);

            // Update replaces the files, and the saved Contents text still restores the old ones.
            list.Update(new List<string> { "c.jpg" });
            list.Contents = saved;
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, list.filePathList);
        }

        [Fact]
        public void Colorado2DisablesMixedListsAfterTheUsableOnesAndGivesAllJpgListsTheJpgKind()
        {
            // Lists made in Topaz mode take any file, so they can mix stills and video.
            TestDatabase.Fresh(ApplicationConfig.ModeType.Topaz);
            Create("A mixed", "x.jpg", "y.wmv");
            // Upper-case .JPEG still counts as a still.
            Create("B stills", "p.jpg", "q.JPEG");

            ApplicationConfig.CurrentModeType = ApplicationConfig.ModeType.Colorado2;
            List<ContentsList> lists = ContentsListManager.GetInstance().GetAllList();

            // Usable lists come first and the mixed list goes last and disabled. An all-JPEG list
            // gets KIND_JPG.
            Assert.Equal(new[] { "B stills", Resources.DEFAULT_CONTENTSLIST_NAME, "A mixed" }, lists.Select(l => l.Name));
            Assert.Equal(new[] { true, true, false }, lists.Select(l => l.IsEnabledState));
            Assert.Equal(ContentsList.KIND_JPG, lists[0].Kind);
        }

        [Fact]
        public void Colorado2GivesAnEmptyTableTheDefaultList()
        {
            TestDatabase.Fresh(ApplicationConfig.ModeType.Colorado2);
            foreach (ContentsList list in ContentsListManager.GetInstance().GetAllList())
            {
                Assert.True(ContentsListManager.GetInstance().Delete(list));
            }
            // The table must be truly empty before the read below.
            Assert.Equal(0L, TestDatabase.Scalar("SELECT COUNT(*) FROM CONTENTS_LIST_TABLE"));

            // In Colorado2, reading an empty table stores the default list, so it has an Id and
            // one row exists afterwards.
            ContentsList only = Assert.Single(ContentsListManager.GetInstance().GetAllList());

            Assert.Equal(Resources.DEFAULT_CONTENTSLIST_NAME, only.Name);
            Assert.True(only.Id.HasValue);
            Assert.Equal(1L, TestDatabase.Scalar("SELECT COUNT(*) FROM CONTENTS_LIST_TABLE"));
        }

        [Fact]
        public void TakenNameGetsTheNextFreeNumber()
        {
            TestDatabase.Fresh();
            Create("Morning");
            Create("Morning (2)");

            // "Morning" and "Morning (2)" are taken, so the next free number is 3. A name not
            // taken comes back unchanged.
            Assert.Equal("Morning (3)", ContentsListManager.GetInstance().GetUniqueContentsListName("Morning"));
            Assert.Equal("Evening", ContentsListManager.GetInstance().GetUniqueContentsListName("Evening"));
        }
    }
}
