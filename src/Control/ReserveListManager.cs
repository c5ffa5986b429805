/*
 * Stores reservation slots in the SQLite database through LINQ to SQL and hands them to callers as
 * lists. Each read opens a fresh connection, optionally filters by the version type that matches
 * ApplicationConfig's current mode, and recomputes every row's IsEnabled in memory from its
 * version. GetNList then lays those rows into fixed slots 1 to MAX_NO and fills any gaps with
 * unsaved placeholders. Update inserts or overwrites one row and Delete removes rows by Id; both
 * log errors and report them as false. The table is created when GetInstance first builds the
 * shared instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTPContentDistributor.Model;
using System.Data.SQLite;
using System.Data.Linq;
using System.Windows;
using System.Data.Linq.Mapping;
using FTPContentDistributor.Log;
using FTPContentDistributor.Util;
using FTPContentDistributor.Properties;

namespace FTPContentDistributor.Control
{
	class ReserveListManager
	{
		private static ReserveListManager instance = null;

		/// <summary>
		/// Number of fixed slots; GetNList returns exactly this many entries, numbered 1 to MAX_NO.
		/// </summary>
		public const int MAX_NO = 7;
		/// <summary>
		/// Display names keyed by slot number, matching the No values 1 to MAX_NO that GetNList
		/// produces.
		/// </summary>
		public static Dictionary<int, String> ReserveNameDictionay = new Dictionary<int, string>
		{
			{1,Resources.RESERVE_NAME_1},
			{2,Resources.RESERVE_NAME_2},
			{3,Resources.RESERVE_NAME_3},
			{4,Resources.RESERVE_NAME_4},
			{5,Resources.RESERVE_NAME_5},
			{6,Resources.RESERVE_NAME_6},
			{7,Resources.RESERVE_NAME_7}
		};
		
		private ReserveListManager()
		{
			// Creates the ReserveData table keyed on its ID column before any query runs against
			// it.
			DatabaseUtility.CreateDatabase(DatabaseUtility.GetConnectionName(), typeof(ReserveData), "ID");
		}

		public static ReserveListManager GetInstance()
		{
			if (instance == null)
			{
				instance = new ReserveListManager();
			}
			return instance;
		}

		/// <summary>
		/// Returns the MAX_NO fixed slots for the current mode; with throwException false, rows
		/// lost to a read error turn into placeholder slots.
		/// </summary>
		public List<ReserveData> GetAllList(bool throwException = false)
		{	
			
			return GetNList(throwException);
		}

		/// <summary>
		/// Returns every stored row regardless of version type, ordered by Id, with no placeholders
		/// added.
		/// </summary>
		public List<ReserveData> GetAllListReserveData(bool throwException = false)
		{

			return GetNListAll(throwException);
		}

		/// <summary>
		/// Slots without an Id, which includes each placeholder GetNList made for a missing number.
		/// </summary>
		public List<ReserveData> GetUnUsedList()
		{
			return GetAllList()
				.FindAll(x => !x.Id.HasValue);
		}

		/// <summary>
		/// Slots backed by a stored row, recognised by having an Id.
		/// </summary>
		public List<ReserveData> GetUsedList()
		{
			return GetAllList()
				.FindAll(x => x.Id.HasValue);
		}

		/// <summary>
		/// Keeps the slots whose recomputed IsEnabled is DeliverComplete.
		/// </summary>
		public List<ReserveData> GetUnUsedListType()
		{
			return GetAllList()
				.FindAll(x => x.IsEnabled == (int)ReserveData.IsCheckType.DeliverComplete);
		}

		/// <summary>
		/// Reads only rows whose VersionType matches the current mode, SDFv2 in Topaz mode and SDF
		/// otherwise, ordered by Id. On an exception it logs and returns the rows read so far,
		/// unless throwException asks for a rethrow.
		/// </summary>
		private List<ReserveData> _GetAllList(bool throwException = false)
		{
			List<ReserveData> list = new List<ReserveData>();
			using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
			{
				try
				{
					using (SQLiteCommand cmd = new SQLiteCommand(con.OpenAndReturn()))
					{
						DataContext dc = new DataContext(con);
						var table = dc.GetTable<ReserveData>();
						IQueryable<ReserveData> query = null;
						if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
						{
							query = table.Where(x => x.VersionType == (int)DeliverPanelVersionType.SDFv2).OrderBy(x => x.Id);
							
						}
						else
						{
							query = table.Where(x => x.VersionType == (int)DeliverPanelVersionType.SDF).OrderBy(x => x.Id);
						}
						
						foreach (ReserveData data in query)
						{
							// IsEnabled is not taken from storage: a row of the mode's own version
							// becomes Enable and any other becomes DeliverComplete, so the value
							// depends on the mode at read time.
							if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
							{
								if (data.VersionType == (int)DeliverPanelVersionType.SDF)
								{
									data.IsEnabled = (int)ReserveData.IsCheckType.DeliverComplete;
								}
								else
								{
									data.IsEnabled = (int)ReserveData.IsCheckType.Enable;
								}
							}
							else
							{
								if (data.VersionType == (int)DeliverPanelVersionType.SDF)
								{
									data.IsEnabled = (int)ReserveData.IsCheckType.Enable;
								}
								else
								{
									data.IsEnabled = (int)ReserveData.IsCheckType.DeliverComplete;
								}
							}
							list.Add(data);
						}
					}
				}
				catch (Exception e)
				{
					DeveloperLogger.ErrorException("", e);
					if (throwException)
					{
						throw;
					}
				}
				return list;
			}

		}

		/// <summary>
		/// Same read and IsEnabled mapping as _GetAllList, but without the version filter, so rows
		/// of both versions come back and those of the other version are marked DeliverComplete.
		/// </summary>
		private List<ReserveData> _GetAllListCheck(bool throwException = false)
		{
			List<ReserveData> list = new List<ReserveData>();
			using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
			{
				try
				{
					using (SQLiteCommand cmd = new SQLiteCommand(con.OpenAndReturn()))
					{
						DataContext dc = new DataContext(con);
						var table = dc.GetTable<ReserveData>();
						IQueryable <ReserveData> query = table.OrderBy(x => x.Id);

						foreach (ReserveData data in query)
						{
							if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
							{
								if (data.VersionType == (int)DeliverPanelVersionType.SDF)
								{
									data.IsEnabled = (int)ReserveData.IsCheckType.DeliverComplete;
								}
								else
								{
									data.IsEnabled = (int)ReserveData.IsCheckType.Enable;
								}
							}
							else
							{
								if (data.VersionType == (int)DeliverPanelVersionType.SDF)
								{
									data.IsEnabled = (int)ReserveData.IsCheckType.Enable;
								}
								else
								{
									data.IsEnabled = (int)ReserveData.IsCheckType.DeliverComplete;
								}
							}
							list.Add(data);
						}
					}
				}
				catch (Exception e)
				{
					DeveloperLogger.ErrorException("", e);
					if (throwException)
					{
						throw;
					}
				}
				return list;
			}

		}

		/// <summary>
		/// Lays the current mode's rows into slots 1 to MAX_NO by their No. A number with no row
		/// gets a new ReserveData with no Id, IsEnabled ReserveComplete and that No, and rows whose
		/// No is outside 1 to MAX_NO are left out. Example: rows with No 2 and 5 give seven
		/// entries, and only slots 2 and 5 have an Id.
		/// </summary>
		private List<ReserveData> GetNList(bool throwException = false)
		{  
			//１～７の固定情報取得
			List<ReserveData> list = new List<ReserveData>();
			List<ReserveData> reserveList = _GetAllList(throwException);
			if (reserveList != null)
			{
				for (int no = 1; no <= MAX_NO; no++)
				{
					ReserveData data;
					if (reserveList.Any(t => t.No == no))
					{
						// Single throws if two rows share this No, and that exception is not
						// caught in this method.
						data = reserveList.Single(t => t.No == no);
					}
					else
					{
						data = new ReserveData();
						data.IsEnabled = (int)ReserveData.IsCheckType.ReserveComplete;
						data.No = no;
					}
					list.Add(data);
				}
			}
						
			return list;
		}

		/// <summary>
		/// Copies the unfiltered row list unchanged, in Id order.
		/// </summary>
		private List<ReserveData> GetNListAll(bool throwException = false)
		{
			List<ReserveData> list = new List<ReserveData>();
			List<ReserveData> reserveList = _GetAllListCheck(throwException);
			if (reserveList != null)
			{
				for (int i = 0; i < reserveList.Count; i++)
				{					
					list.Add(reserveList[i]);
				}
			}
			return list;
		}

		/// <summary>
		/// True when at least one reserve uses the content list. A database error is logged and
		/// reported as false.
		/// </summary>
		public bool IsReserved(int? contentsListId)
		{
			using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
			{
				ReserveData data = null;
				try
				{
					using (SQLiteCommand cmd = new SQLiteCommand(con.OpenAndReturn()))
					{
						DataContext dc = new DataContext(con);
						var table = dc.GetTable<ReserveData>();
						// Only existence matters; the first matching row, if any, decides the
						// result.
						data = table.Where(x => x.ContentsListId == contentsListId).AsEnumerable().FirstOrDefault();
					}
				}
				catch (Exception e)
				{
					DeveloperLogger.ErrorException("", e);
					return false;
				}
				if (data != null)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Saves one reserve, logging any database error and returning false for it. A row with an
		/// Id overwrites the stored row of that Id through copy. A row without one is inserted and
		/// then gets an Id written back, so a later Update of the same object overwrites it instead
		/// of inserting again.
		/// </summary>
		public bool Update(ReserveData data)
		{
			using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
			{
				try
				{
					using (SQLiteCommand cmd = new SQLiteCommand(con.OpenAndReturn()))
					{
						DataContext dc = new DataContext(con);
						Table<ReserveData> tbl = dc.GetTable<ReserveData>();
						if (data.Id.HasValue)
						{
							// Single throws when no stored row has this Id, and that exception
							// ends up as a false result.
							ReserveData record = tbl.Single(t => t.Id == data.Id);
							record.copy(data);
							dc.SubmitChanges();
						}
						else
						{
							tbl.InsertOnSubmit(data);
							dc.SubmitChanges();
							IQueryable<ReserveData> sorted = tbl.OrderBy(x => x.Id);
							// The new row's Id is taken as the largest Id in the table after the
							// insert.
							data.Id = sorted.Max(t => t.Id);
						}
					}
				}
				catch (Exception e)
				{
					DeveloperLogger.ErrorException("", e);
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Removes every row with the given Id; if none matches, nothing changes and the result is
		/// still true.
		/// </summary>
		public bool Delete(ReserveData data)
		{
			using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
			{
				try
				{
					using (SQLiteCommand cmd = new SQLiteCommand(con.OpenAndReturn()))
					{
						DataContext dc = new DataContext(con);
						Table<ReserveData> tbl = dc.GetTable<ReserveData>();

						var list = tbl.Where(x => x.Id == data.Id);
						tbl.DeleteAllOnSubmit(list);

						dc.SubmitChanges();
					}
				}
				catch (Exception e)
				{
					DeveloperLogger.ErrorException("", e);
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Runs ResetCollectionChanged on each stored row of the current mode and saves it. Rows
		/// are saved in Id order, and the method stops at the first failed Update, so the rows
		/// before it stay saved.
		/// </summary>
		public bool ClearAllPanal()
		{
			List<ReserveData> reserveDatas = _GetAllList();
			if (reserveDatas != null)
			{
				foreach (ReserveData reserveData in reserveDatas)
				{
					reserveData.ResetCollectionChanged();
					if (Update(reserveData) == false)
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
