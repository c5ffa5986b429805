/*
 * Keeps an observable list of display wrappers in step with the panel manager singleton, and
 * drives panel load, update, delete, XML import and XML export. Deleting a panel also strips its
 * Id from every reservation. Import replaces all stored panels and clears panels from
 * reservations. It reports its outcome through the static MainWindow.impotType flag, the
 * ImportSumState field and thrown FileException.
 */
using FTPContentDistributor.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using FTPContentDistributor.Util;
using FTPContentDistributor.MyException;
using FTPContentDistributor.Properties;

namespace FTPContentDistributor.Control
{
    public class PanelListControl
    {
        /// <summary>
        /// Handed out as-is by GetList, so a handler attached in the constructor sees every Clear
        /// and Add made here.
        /// </summary>
        private ObservableCollection<DisplayPanelData> panelList = new ObservableCollection<DisplayPanelData>();

        /// <summary>
        /// Becomes true only when Import rejects a file for exceeding the panel limit, and false
        /// again after a completed import; other import failures leave it unchanged.
        /// </summary>
        public bool ImportSumState = false;

        public ObservableCollection<DisplayPanelData> GetList()
        {
            return panelList;
        }
        public PanelListControl() { }
        public PanelListControl(NotifyCollectionChangedEventHandler listChanged) {
            panelList.CollectionChanged += listChanged;
        }

        /// <summary>
        /// Returns false and leaves the current list untouched when the manager returns null;
        /// otherwise the list is cleared and refilled with one wrapper per stored panel.
        /// </summary>
        public bool Load()
        {
            List<DeliverPanelData> deliverList = DeliverPanelManager.GetInstance().GetAllList();
            if (deliverList != null)
            {
                panelList.Clear();

                foreach (DeliverPanelData item in deliverList)
                {
                    panelList.Add(new DisplayPanelData(item));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null Id marks a panel not yet in the list; any exception from the manager is turned
        /// into a false result.
        /// </summary>
        public bool Update(DisplayPanelData panel)
        {
            try
            {
                DeliverPanelData baseData = panel.GetBaseObject();

                if (DeliverPanelManager.GetInstance().Update(baseData))
                {
                    // 端末管理一覧から更新した場合はリストの新規行を追加しない。
                    if (panel.Id == null)
                    {
                        // The Id is read back from the base object after the manager call.
                        panel.Id = baseData.Id;
                        panelList.Add(panel);
                        // Load clears the list, so the panel added just above is replaced by fresh
                        // wrappers of every stored panel.
                        Load();
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// baseData.Id must have a value, since .Value is read while scanning reservations.
        /// </summary>
        public bool Remove(DisplayPanelData panel)
        {
            DeliverPanelData baseData = panel.GetBaseObject();
            if (DeliverPanelManager.GetInstance().Delete(baseData))
            {
                panelList.Remove(panel);

                // 削除した端末を予約一覧から削除する
                List<ReserveData> reserveAllList = ReserveListManager.GetInstance().GetAllList();
                bool removed;
                foreach (ReserveData item in reserveAllList)
                {
                    removed = false;
                    // The loop runs over a copy so PanelIds can be changed inside it. Each pass
                    // removes one occurrence, so duplicates are all removed: with PanelIds {3,5,3}
                    // and Id 3, passes one and two remove both 3s and pass three finds none.
                    ObservableCollection<int> tempIds = new ObservableCollection<int>(item.PanelIds);
                    foreach (int tempId in tempIds)
                    {
                        if(item.PanelIds.Contains( baseData.Id.Value))
                        {
                            removed = true;
                            item.PanelIds.Remove(baseData.Id.Value);
                        }
                    }
                    if(removed)
                    {
                        // Only reservations that actually lost an Id are written back.
                        ReserveListManager.GetInstance().Update(item);
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A null or empty result from the XML file is treated as an illegal file.
        /// </summary>
        public void Import(string loadFilePath)
        {
            List<DeliverPanelData> list = SerializeUtility.LoadFromXML(loadFilePath, typeof(List<DeliverPanelData>)) as List<DeliverPanelData>;
            if (list == null || list.Count == 0)
            {
                MainWindow.impotType = false;
                throw new FileException(Resources.IMPORT_MSG_ERROR_ILLEGAL_FILE);
            }

            int sdfCount = 0;
            int sdfv2Count = 0;
            int otherCount=0;
            for (int i = 0; i < list.Count; i++)
            {
                if(list[i].VersionType == (int)DeliverPanelVersionType.SDF)
                {
                    sdfCount++;
                }
                else if(list[i].VersionType == (int)DeliverPanelVersionType.SDFv2)
                {
                    sdfv2Count++;
                }
                else
                {
                    otherCount++;
                }    
            }
            // Each version count is checked on its own: with a limit of 10, eleven SDF entries
            // stop the import here, with no exception and nothing changed, so callers must inspect
            // ImportSumState.
            if(sdfCount > ApplicationConfig.NumberOfPanels)
            {
                MainWindow.impotType = false;
                ImportSumState = true;
                return;
            }
            else if(sdfv2Count > ApplicationConfig.NumberOfPanels)
            {
                MainWindow.impotType = false;
                ImportSumState = true;
                return;
            }
            else if(otherCount > ApplicationConfig.NumberOfPanels)
            {
                MainWindow.impotType = false;
                ImportSumState = true;
                return;
            }
            // 今の端末情報をクリアする
            if (DeliverPanelManager.GetInstance().Delete(null))
            {
                // 予約に登録している端末をクリアする
                bool cleared = ReserveListManager.GetInstance().ClearAllPanal();

                // 取り込み端末をシステムに登録する
                // They are registered even when a reserve kept its panels, since the stored
                // terminals are already gone; that failure is raised afterwards.
                foreach (DeliverPanelData deliverData in list)
                {
                    // Return values are ignored, and each entry keeps whatever Id it had in the
                    // file.
                    DeliverPanelManager.GetInstance().Update(deliverData);
                }
                if (!cleared)
                {
                    // Raised with an empty message after the new panels are already stored.
                    throw new FileException(string.Empty);
                }
                
                MainWindow.impotType = true;
                ImportSumState = false;
            }
            else
            {
                throw new FileException(Resources.IMPORT_MSG_ERROR_ILLEGAL_FILE);
            }
        }

        /// <summary>
        /// Writes the manager's stored panels, not panelList, and turns a failed save into a
        /// FileException carrying the result's message.
        /// </summary>
        public void Export(string saveFilePath)
        {
            List<DeliverPanelData> list = DeliverPanelManager.GetInstance().GetAllList();
            CommonResult result = SerializeUtility.SaveToXML(list, typeof(List<DeliverPanelData>), saveFilePath);
            if (!result.Result)
            {
                throw new FileException(result.Message);
            }
        }
    }
}
