/*
 * Keeps the application settings as one SettingData row with Id 1 in the SQLite database. GetData
 * reads that row and falls back to a default SettingData when the row can't be read. Update
 * overwrites the row or inserts it as Id 1, so repeated saves keep a single row.
 */
using System;
using System.Linq;
using FTPContentDistributor.Model;
using System.Data.SQLite;
using System.Data.Linq;
using System.Windows;
using System.Data.Linq.Mapping;

using FTPContentDistributor.Util;
using FTPContentDistributor.Log;

namespace FTPContentDistributor.Control
{
	class SettingManager
	{
		private static SettingManager instance;

		private SettingManager()
		{
			DatabaseUtility.CreateDatabase(DatabaseUtility.GetConnectionName(), typeof(SettingData), null);
		}

		public static SettingManager GetInstance()
		{
			if (instance == null)
			{
				instance = new SettingManager();
			}
			return instance;
		}

		/// <summary>
		/// A failure of the row-1 query yields defaults through the inner catch. A failure outside
		/// that query, such as opening the connection, is logged and returns null unless
		/// throwException rethrows it.
		/// </summary>
		public SettingData GetData(bool throwException = false)
		{
			 SettingData data = null;
			using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
			{
				
				try
				{
					using (SQLiteCommand cmd = new SQLiteCommand(con.OpenAndReturn()))
					{
						DataContext dc = new DataContext(con);
						var table = dc.GetTable<SettingData>();
						try
						{
							data = table.Single(t => t.Id == 1);
						}
						catch
						{
							data = new SettingData();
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
				return data;
			}
		}

		public bool Update(SettingData data)
		{
			using (SQLiteConnection con = new SQLiteConnection(DatabaseUtility.GetConnectionName()))
			{
				try
				{
					using (SQLiteCommand cmd = new SQLiteCommand(con.OpenAndReturn()))
					{
						DataContext dc = new DataContext(con);
						Table<SettingData> tbl = dc.GetTable<SettingData>();
						if (data.Id.HasValue)
						{
							SettingData record = tbl.Single(t => t.Id == data.Id);
							record.copy(data);
							dc.SubmitChanges();
						}
						else
						{
							// An object without an Id is always stored as row 1, the row GetData
							// reads.
							data.Id = 1;
							tbl.InsertOnSubmit(data);
							dc.SubmitChanges();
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
	}
}
