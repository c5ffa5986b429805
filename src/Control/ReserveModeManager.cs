/*
 * Fires reservations at their scheduled times and hands them to the UI thread one at a time. A
 * DispatcherTimer ticks every TIMER_INTERVAL seconds on the UI thread. On each tick it enqueues
 * every enabled slot, and the daily power-control action, whose time of day falls in the span
 * since the previous tick. A background task polls the shared, locked queue every 100 milliseconds
 * and raises ReserveFired through the application dispatcher for each item. The constructor
 * chooses the starting mode and starts both, and Dispose cancels the task and stops the timer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Collections.Generic;
using FTPContentDistributor.Model;
using FTPContentDistributor.Util;
using FTPContentDistributor.Log;

namespace FTPContentDistributor.Control
{
	class ReserveModeManager: IDisposable
	{
		/// <summary>
		/// reserveDate carries either a ReserveData or a PowerControlData, depending on what was
		/// queued.
		/// </summary>
		public delegate void ReserveFiredDelegate(object sender, object reserveDate);

		public enum Mode
		{
			Normal = 0,
			Reserve = 1,
		};

		private const int TIMER_INTERVAL = 30;

		public event ReserveFiredDelegate ReserveFired;

		private static ReserveModeManager instance;

		/// <summary>
		/// Written by the UI-thread timer and DeliverNow and read by the background task; every
		/// access takes a lock on this queue.
		/// </summary>
		private Queue<object> reserveDateQueue = new Queue<object>();

		private Mode _mode;

		private DispatcherTimer dispatcherTimer;

		private CancellationTokenSource tokenSource;

		private ReserveModeManager()
		{
			dispatcherTimer = new DispatcherTimer(DispatcherPriority.Normal);
			dispatcherTimer.Interval = new TimeSpan(0, 0, TIMER_INTERVAL);
			dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);

			//モードを予約モードに
			SettingData setting = SettingManager.GetInstance().GetData();
			List<ReserveData> unused = ReserveListManager.GetInstance().GetUnUsedList();
			List<ReserveData> used = ReserveListManager.GetInstance().GetUsedList();
			// Reserve mode is chosen only when StartupReserveWindow is set, at least one slot is
			// stored (fewer than MAX_NO placeholders) and at least one stored slot is Enable;
			// otherwise the mode is Normal.
			if (unused != null && unused.Count < ReserveListManager.MAX_NO && setting.StartupReserveWindow )
			{
				int enabledCount = 0;

				for (int i = 0; i < used.Count; i++)
				{
					if (used[i].IsEnabled.Equals((int)ReserveData.IsCheckType.Enable))
					{
						enabledCount = enabledCount + 1;
					}
				}

				if (enabledCount > 0)
				{
					SetMode(Mode.Reserve);
				}
				else
				{
					SetMode(Mode.Normal);
				}
				
			}
			else
			{
				SetMode(Mode.Normal);
			}

				

			// Both start at the construction time, so the first tick only covers times after
			// construction.
			currentDate = prevDate= DateTime.Now;
			dispatcherTimer.Start();

			tokenSource = new CancellationTokenSource();
			// Taken once, since Dispose cancels the source and then disposes it.
			CancellationToken token = tokenSource.Token;
			Task.Factory.StartNew(() =>
			{
				while (true)
				{
					if (token.IsCancellationRequested)
					{
						return;
					}
					if (GetQueueCount() > 0)
					{
						object reserveData = Dequeue();
						// An item dequeued while nothing handles ReserveFired is dropped. The
						// handlers are read once, so an unsubscribe meanwhile cannot null them.
						ReserveFiredDelegate reserveFired = ReserveFired;
						if (reserveFired != null)
						{
							// Invoke blocks this task until the handlers finish on the UI thread,
							// so items are handled one after another in queue order.
							System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
							{
								reserveFired(this, reserveData);
							}));
						}
					}

					// Polling interval; a cancellation is noticed within about this long.
					Thread.Sleep(100);
				}
			}, token);
		}

		public static ReserveModeManager GetInstance()
		{
			if (instance == null)
			{
				instance = new ReserveModeManager();
			}
			return instance;
		}

		public Mode GetMode()
		{
			return _mode;
		}

		public void SetMode(Mode mode)
		{
			_mode = mode;
		}

		DateTime currentDate;
		DateTime prevDate;

		/// <summary>
		/// Queues a slot to fire at once, in either mode and without checking its days or
		/// IsEnabled.
		/// </summary>
		public void DeliverNow(ReserveData reserveData)
		{
			Enqueue(reserveData);
		}


		/// <summary>
		/// Fires whatever falls in the half-open span (prevDate, currentDate]. Example: with ticks
		/// at 09:59:40 and 10:00:10, a 10:00 slot fires on the second tick. The next span starts at
		/// 10:00:10 and leaves out 10:00:00, so the slot fires once. If the clock went back,
		/// currentDate is not after prevDate and nothing fires.
		/// </summary>
		void dispatcherTimer_Tick(object sender, EventArgs e)
		{
			currentDate = DateTime.Now;
			if (_mode == Mode.Reserve && currentDate.CompareTo(prevDate) > 0)
			{
				List<ReserveData> reserveDateList = ReserveListManager.GetInstance().GetAllList();
				foreach (ReserveData reserveData in reserveDateList)
				{
					// Today's date with the slot's hour and minute and zero seconds; a slot at
					// 00:00 crossed by a tick spanning midnight still fires for the new day.
					DateTime reserveTime = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, reserveData.StartDate.Hour, reserveData.StartDate.Minute, 0, 0);
					if ((currentDate.DayOfWeek == DayOfWeek.Sunday && reserveData.Sunday == true) || 
						(currentDate.DayOfWeek == DayOfWeek.Monday && reserveData.Monday == true) || 
						(currentDate.DayOfWeek == DayOfWeek.Tuesday && reserveData.Tuesday == true) || 
						(currentDate.DayOfWeek == DayOfWeek.Wednesday && reserveData.Wednesday == true) || 
						(currentDate.DayOfWeek == DayOfWeek.Thursday && reserveData.Thursday == true) || 
						(currentDate.DayOfWeek == DayOfWeek.Friday && reserveData.Friday == true) || 
						(currentDate.DayOfWeek == DayOfWeek.Saturday && reserveData.Saturday == true))
					{
						if (reserveTime.CompareTo(prevDate) > 0 && reserveTime.CompareTo(currentDate) <= 0 && reserveData.IsEnabled == (int)ReserveData.IsCheckType.Enable)
						{
							Enqueue(reserveData);
						}
					}
				}
			}
			SettingData setSettingData = SettingManager.GetInstance().GetData();
			if (setSettingData.PowerControlEnable == true)
			{
				if (currentDate.CompareTo(prevDate) > 0)
				{
					DateTime reserveTime = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, setSettingData.PowerControlDateHour, setSettingData.PowerControlDateMinutes, 0, 0);
					if (reserveTime.CompareTo(prevDate) > 0 && reserveTime.CompareTo(currentDate) <= 0)
					{
						PowerControlData data = new PowerControlData();
						data.Type = (PowerControlData.Types)setSettingData.PowerControlType;
						Enqueue(data);
					}
				}
			}
			// Updated in both modes, so times that passed while in Normal mode are not fired after
			// switching to Reserve.
			prevDate = currentDate;
		}


		private void Enqueue(object reserveData)
		{
			lock (reserveDateQueue)
				reserveDateQueue.Enqueue(reserveData);
		}

		private object Dequeue()
		{
			lock (reserveDateQueue)
				return reserveDateQueue.Dequeue();
		}

		private int GetQueueCount()
		{
			lock (reserveDateQueue)
				return reserveDateQueue.Count;
		}

		#region Dispose

		/// <summary>
		/// リソースの破棄
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// リソース破棄
		/// </summary>
		/// <param name="disposing">終了時にTrue、ガベージコレクション時はFalse</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// マネージオブジェクトの解放

				if (this.tokenSource != null)
				{
					// Cancel ends the polling loop at its next check.
					this.tokenSource.Cancel();
					this.tokenSource.Dispose();
				}

				if ((this.dispatcherTimer != null) && this.dispatcherTimer.IsEnabled)
					this.dispatcherTimer.Stop();
			}
		}

		#endregion
	}
}
