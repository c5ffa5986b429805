/*
 * Tests the reserve slots kept by ReserveListManager, saving them the way the reserve dialog does:
 * edits go on a clone, copy brings them back, then Update writes them. GetAllList returns exactly
 * MAX_NO slots ordered by No from one, with a placeholder (no Id, state ReserveComplete) in every
 * slot that holds no saved reserve of the current mode. Each saved reserve carries its mode in
 * VERSIONTYPE, so switching the mode hides it without deleting it. Further tests cover the panel
 * id list's text form, IsReserved lookups by contents list and Delete. Every test that touches the
 * database calls TestDatabase.Fresh first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTPContentDistributor.Control;
using FTPContentDistributor.Model;
using FTPContentDistributor.Util;
using Xunit;

namespace FTPContentDistributor.Tests
{
    /// <summary>
    /// The reserve slots of the Reserve tab, saved as the reserve dialog and ReserveListControl do.
    /// </summary>
    public class ReserveListTests
    {
        /// <summary>
        /// What the Add button and ReserveSettingWindow do: the dialog edits a clone of a new
        /// reserve, OK copies the edits back, and the reserve is saved.
        /// </summary>
        private static ReserveData Save(int no, int? contentsListId, params int[] panelIds)
        {
            // The dialog works on a clone, so the original stays unchanged until OK.
            ReserveData data = new ReserveData();
            ReserveData edit = (ReserveData)data.Clone();
            edit.No = no;
            edit.Name = "Opening " + no;
            edit.ContentsListId = contentsListId;
            // Panel ids are kept in the order given; saving 4 then 2 must read back as 4, 2.
            foreach (int id in panelIds)
            {
                edit.PanelIds.Add(id);
            }
            // Hour and minute are strings, so the leading zero in "05" must survive the round
            // trip.
            edit.StartDateHour = "21";
            edit.StartDateMinute = "05";
            // Only Monday and Friday are set; the other five days keep their default false, which
            // a later test checks.
            edit.Monday = true;
            edit.Friday = true;
            // Without this copy, data would be saved as the blank reserve it was created as, since
            // the edits live only on the clone.
            data.copy(edit);
            Assert.True(ReserveListManager.GetInstance().Update(data));
            return data;
        }

        /// <summary>
        /// A slot with no saved reserve has a null Id and the ReserveComplete state instead of
        /// Enable.
        /// </summary>
        private static void AssertPlaceholder(ReserveData slot)
        {
            Assert.Null(slot.Id);
            Assert.Equal((int)ReserveData.IsCheckType.ReserveComplete, slot.IsEnabled);
        }

        [Fact]
        public void SevenSlotsComeBackWithEmptyOnesAsPlaceholders()
        {
            TestDatabase.Fresh();
            Save(3, 1, 1);

            List<ReserveData> slots = ReserveListManager.GetInstance().GetAllList();

            // The list length is MAX_NO however many reserves are saved; here only one is.
            Assert.Equal(ReserveListManager.MAX_NO, slots.Count);
            Assert.Equal(Enumerable.Range(1, ReserveListManager.MAX_NO), slots.Select(s => s.No));
            // No counts from one, so the reserve saved as No 3 sits at index 2 and is the only one
            // that is Enable.
            Assert.True(slots[2].Id.HasValue);
            Assert.Equal((int)ReserveData.IsCheckType.Enable, slots[2].IsEnabled);
            Assert.All(slots.Where(s => s.No != 3), AssertPlaceholder);
        }

        [Fact]
        public void SavedReserveKeepsItsPanelsTimeAndDaysAlsoAfterAnEdit()
        {
            TestDatabase.Fresh(ApplicationConfig.ModeType.Colorado2);
            // Slot 1, contents list 7, panels 4 then 2.
            Save(1, 7, 4, 2);

            ReserveData read = ReserveListManager.GetInstance().GetAllList()[0];
            Assert.Equal(new[] { 4, 2 }, read.PanelIds);
            Assert.Equal(new[] { "21", "05" }, new[] { read.StartDateHour, read.StartDateMinute });
            // Days are listed Sunday to Saturday, so Monday and Friday are the second and sixth
            // entries.
            Assert.Equal(new[] { false, true, false, false, false, true, false }, new[] { read.Sunday, read.Monday, read.Tuesday, read.Wednesday, read.Thursday, read.Friday, read.Saturday });
            Assert.Equal(7, read.ContentsListId);
            // Under the Colorado2 mode the reserve is stored with VERSIONTYPE 1; under Topaz it is
            // 2.
            Assert.Equal(1, Convert.ToInt32(TestDatabase.Scalar("SELECT VERSIONTYPE FROM RESERVE_TABLE")));

            // The Edit button: the dialog edits a clone of the listed reserve, OK copies it back.
            ReserveData edit = (ReserveData)read.Clone();
            edit.PanelIds.Remove(4);
            edit.StartDateMinute = "40";
            edit.Friday = false;
            edit.Sunday = true;
            read.copy(edit);
            // read already has its Id, so this Update changes the saved row, and the reserve stays
            // in slot 1.
            Assert.True(ReserveListManager.GetInstance().Update(read));

            ReserveData edited = ReserveListManager.GetInstance().GetAllList()[0];
            Assert.Equal(new[] { 2 }, edited.PanelIds);
            Assert.Equal("40", edited.StartDateMinute);
            // After the edit only Sunday and Monday remain set.
            Assert.Equal(new[] { true, true, false, false, false, false, false }, new[] { edited.Sunday, edited.Monday, edited.Tuesday, edited.Wednesday, edited.Thursday, edited.Friday, edited.Saturday });
        }

        [Fact]
        public void PanelsClearedAndSetBackAreKept()
        {
            // No database is opened, so this test needs no Fresh.
            ReserveData data = new ReserveData();
            data.PanelIds.Add(4);
            data.PanelIds.Add(2);
            string stored = data.PanelIdsData;

            // If setting PanelIdsData appended instead of replacing, the list would end up as 4,
            // 2, 4, 2.
            data.PanelIdsData = string.Empty;
            data.PanelIdsData = stored;

            Assert.Equal(new[] { 4, 2 }, data.PanelIds);
        }

        [Fact]
        public void ReservesOfTheOtherModeAreNotListed()
        {
            TestDatabase.Fresh(ApplicationConfig.ModeType.Topaz);
            Save(1, 1, 1);
            // Saved while the Topaz mode is current, so VERSIONTYPE is 2.
            Assert.Equal(2, Convert.ToInt32(TestDatabase.Scalar("SELECT VERSIONTYPE FROM RESERVE_TABLE")));

            ApplicationConfig.CurrentModeType = ApplicationConfig.ModeType.Colorado2;
            // The reserve is still stored but belongs to the other mode, so every slot shows as a
            // placeholder.
            Assert.All(ReserveListManager.GetInstance().GetAllList(), AssertPlaceholder);

            ApplicationConfig.CurrentModeType = ApplicationConfig.ModeType.Topaz;
            // Back in Topaz the same reserve shows again in slot 1.
            Assert.True(ReserveListManager.GetInstance().GetAllList()[0].Id.HasValue);
        }

        [Fact]
        public void IsReservedTellsWhetherAContentsListIsUsed()
        {
            TestDatabase.Fresh();
            Save(1, 5, 1);

            // IsReserved is true when any saved reserve uses that contents list id and false for
            // an id no reserve uses.
            Assert.True(ReserveListManager.GetInstance().IsReserved(5));
            Assert.False(ReserveListManager.GetInstance().IsReserved(6));

            // Two reserves may play the same list, on other days for example.
            Save(2, 5, 1);
            Assert.True(ReserveListManager.GetInstance().IsReserved(5));
        }

        [Fact]
        public void DeleteFreesTheSlot()
        {
            TestDatabase.Fresh();
            Save(2, 1, 1);
            // The reserve saved as No 2 is at index 1.
            ReserveData listed = ReserveListManager.GetInstance().GetAllList()[1];

            Assert.True(ReserveListManager.GetInstance().Delete(listed));

            Assert.All(ReserveListManager.GetInstance().GetAllList(), AssertPlaceholder);
            // The row is gone from the table, not only hidden from the list; COUNT comes back as a
            // long, hence 0L.
            Assert.Equal(0L, TestDatabase.Scalar("SELECT COUNT(*) FROM RESERVE_TABLE"));
        }
    }
}
