using System.Collections.Generic;
using System.Collections.ObjectModel;
using FTPContentDistributor.Model;

namespace FTPContentDistributor.Control
{
    /// <summary>
    /// The reserve list of the Reserve tab: the MAX_NO slots of ReserveListManager, empty slots
    /// included.
    /// </summary>
    public class ReserveListControl
    {
        private ObservableCollection<ReserveData> reserveList = new ObservableCollection<ReserveData>();

        /// <summary>
        /// The reserve grid's items, one per slot in No order.
        /// </summary>
        public ObservableCollection<ReserveData> List
        {
            get
            {
                return reserveList;
            }
        }

        public ReserveListControl()
        {
            Load();
        }

        /// <summary>
        /// Reads the slots again, so check marks are cleared.
        /// </summary>
        public void Load()
        {
            List<ReserveData> list = ReserveListManager.GetInstance().GetAllList();

            reserveList.Clear();
            foreach (ReserveData item in list)
            {
                reserveList.Add(item);
            }
        }

        /// <summary>
        /// Saves the reserve, adding it when it has no Id yet, and reads the slots again.
        /// </summary>
        public bool Update(ReserveData data)
        {
            if (ReserveListManager.GetInstance().Update(data))
            {
                Load();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes the reserve; its slot comes back empty at the next Load.
        /// </summary>
        public bool Remove(ReserveData data)
        {
            if (ReserveListManager.GetInstance().Delete(data))
            {
                reserveList.Remove(data);
                return true;
            }
            return false;
        }
    }
}
