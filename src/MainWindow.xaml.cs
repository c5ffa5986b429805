/*
 * Main window code-behind that manages contents lists of jpg, wmv and mp4 files, delivery
 * reservations and display panels. Actions on the contents tab go through ContentsListControl and
 * the EditWindowViewModel taken from the DataContext. The Reflesh callbacks and
 * RefleshContentsListTitleBar keep the title bar, buttons and thumbnails in step with the list
 * whose id is held in selectedContentsListID. Long work such as export, import, USB store, panel
 * connection checks and delivery runs as the BackgroundTask of a MessageWindow opened through the
 * private ShowDialog, which covers the window with an overlay while any dialog is up.
 * ReserveModeManager holds normal or reserve mode: ChangeModeUI redraws the reservation tab for
 * it, and tab changes ask before leaving reserve mode. Accepted file kinds, icons, order fields
 * and skin fork on ApplicationConfig.CurrentModeType, mainly Topaz against Colorado2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using FTPContentDistributor.Control;
using FTPContentDistributor.Model;
using FTPContentDistributor.Util;
using FTPContentDistributor.View;
using FTPContentDistributor.ViewModel;
using FTPContentDistributor.Log;
using FTPContentDistributor.Properties;
using FTPContentDistributor.MyException;
using Microsoft.Win32;
using UtilityLibrary.UIUtility;

namespace FTPContentDistributor
{
	// Content Distributor
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Static, so it is shared by all instances; it is replaced with an empty list whenever a
		/// contents list item gets focus and again after thumbnails are deleted.
		/// </summary>
		private static List<FileNameList> fileList = new List<FileNameList>();

		// Limits on the list
		public const int NAME_MAX_LENGTH = 32;
		/// <summary>
		/// NAME_MAX_LENGTH is the longest name accepted from the new-list and rename dialogs. This
		/// shorter limit only trims the current name prefilled into the rename box, so a
		/// 40-character name appears there as its first 28 characters.
		/// </summary>
		public const int NAME_INPUT_MAX_LENGTH = 28;

		// Definition of size of thumbnail display
		public const int GRID_SIZE_S = 0;
		public const int GRID_SIZE_M = 1;
		public const int GRID_SIZE_L = 2;

		// direction of screen configuration
		public const int ORIENTATION_L = 0; // Horizontal
		public const int ORIENTATION_P = 1; // vertical

		/// <summary>
		/// Grid size and orientation are kept here and passed together to ChangeGrid whenever
		/// either toggle changes. The grid starts large, and orientation starts at 0, which is
		/// ORIENTATION_L.
		/// </summary>
		public int selectedGridSize = GRID_SIZE_L;
		public int selectedOrientation;
		/// <summary>
		/// Id of the list shown in the right pane, or null when none is selected. Most contents-tab
		/// actions look the list up by this id and stop when the lookup returns null.
		/// </summary>
		private int? selectedContentsListID = null;

		private ContentsListControl contentsListControl;
		private EditWindowViewModel ew;
		private SolidColorBrush solidBrash;
		/// <summary>
		/// Set by ContentsList_GotFocus to the list item that last took focus. DoWork reads its
		/// Content, so the field must be set before DoWork runs.
		/// </summary>
		private ListViewItem item;


		/// <summary>
		/// Indices into ReserveList.Columns. ChangeModeUI shows the select-checkbox column in
		/// normal mode and the check-log column in reserve mode.
		/// </summary>
		private static int COLUMN_RESERVE_SELECT = 0;
		private static int COLUMN_RESERVE_CHECK_LOG = 1;



		/// <summary>
		/// Read once from ApplicationConfig when the window is built. Adding a panel compares the
		/// count of enabled panels with it, and the panel-limit messages show the same number.
		/// </summary>
		private int MAX_PANEL_COUNT = ApplicationConfig.NumberOfPanels;

		private PanelListControl panelListControl;

		public static bool impotType;

		private ReserveListControl reserveListControl;

		/// <summary>
		/// Foreground for labels of reservation entries that have an Id; Label_Loaded gives all
		/// other labels dark gray.
		/// </summary>
		private SolidColorBrush brushReserveListLabel = new SolidColorBrush(Color.FromRgb(70, 70, 70));
		/// <summary>
		/// Title background shared by every progress MessageWindow this class opens: import,
		/// export, USB store, connection check and delivery.
		/// </summary>
		private SolidColorBrush brushProgressTitle = new SolidColorBrush(Color.FromRgb(79, 178, 158));

		public MainWindow()
		{
			// The tab initialisers run in this order because InitializeReserveDeliverTab ends by
			// calling RefleshContentsListTitleBar. That call needs contentsListControl and ew,
			// which InitializeContentsListTab creates. The skin is applied last.
			InitializeComponent();

			this.InitializeContentsListTab();
			this.InitializeReserveDeliverTab();
			this.InitializePanelListTab();
			this.VersionSwitchSkin();

			// IsSynchronizedWithCurrentItem makes a tab selection also move the items view's
			// current item. Items_CurrentChanged therefore runs on each tab switch.
			this.TabControl1.Items.CurrentChanged += this.Items_CurrentChanged;
			this.TabControl1.IsSynchronizedWithCurrentItem = true;

			// The guidance dialog is opened from ContentRendered and not from the constructor.
			// This way its Owner is a window that has already been shown and drawn.
			this.ContentRendered += this.MainWindow_ContentRendered;

			// Starting in reserve mode opens the reservation tab (TabItem2) directly. Normal mode
			// starts on the contents tab (TabItem1).
			if (ReserveModeManager.GetInstance().GetMode() == ReserveModeManager.Mode.Normal)
			{
				this.TabControl1.SelectedItem = this.TabItem1;
			}
			else
			{
				this.TabControl1.SelectedItem = this.TabItem2;
			}
		}

		private void MainWindow_ContentRendered(object sender, EventArgs e)
		{
			this.CheckGuidance();
		}

		protected override void OnClosed(EventArgs e)
		{
			// The int casts truncate the size, so an ActualWidth of 1023.6 is saved as 1023.
			// WindowState is stored as its enum name, for example Maximized.
			SettingManager settingManager = SettingManager.GetInstance();
			SettingData settingData = settingManager.GetData(false);
			settingData.WindowWidth = (int)this.ActualWidth;
			settingData.WindowHeight = (int)this.ActualHeight;
			settingData.WindowResize = this.WindowState.ToString();
			settingManager.Update(settingData);

			base.OnClosed(e);
		}

		/// <summary>
		/// Create Content List Tab 
		/// </summary>
		private void InitializeContentsListTab()
		{
			AppSettings.GetInstance();

			// The XAML must supply an EditWindowViewModel as DataContext. Any other DataContext
			// makes the as-cast yield null, and the next line then throws.
			this.ew = this.DataContext as EditWindowViewModel;

			// Reflesh handles thumbnail changes inside the selected list, and RefleshContentsList
			// handles changes to the list of lists. Both cast their sender to EditWindowViewModel.
			this.ew.SetRefleshEvent(this.Reflesh);
			this.ew.SetContentsListRefleshEvent(this.RefleshContentsList);

			this.contentsListControl = new ContentsListControl(this.ew);

			this.solidBrash = new SolidColorBrush();
			solidBrash.Color = (Color)ColorConverter.ConvertFromString("#FFEDEDED");
			this.ContentsListBox.Background = this.solidBrash;

			// Applies the current grid size and orientation before any list is selected.
			this.ew.ChangeGrid(this.selectedGridSize, this.selectedOrientation);

			//Update number of lists
			this.ContentsListCount.Text = string.Format(Properties.Resources.CONTENTSLIST_COUNT, this.contentsListControl.GetCount());


			// Makes the first list current, scrolls it into view and copies the view's current
			// position into SelectedIndex, so the list view and its collection view agree. With no
			// lists, CurrentItem is null and the selection block below is skipped.
			this.ContentsListView.Items.MoveCurrentToFirst();
			this.ContentsListView.ScrollIntoView(this.ContentsListView.Items.CurrentItem);
			this.ContentsListView.SelectedIndex = this.ContentsListView.Items.CurrentPosition;
			this.ContentsListView.Focus();

			// A disabled first entry is left unselected. selectedContentsListID then keeps its
			// previous value, null at start-up, and the title bar shows the empty state.
			if (this.ContentsListView.Items.CurrentItem != null && ((ContentsListViewModel)this.ContentsListView.Items.CurrentItem).IsEnabledState)
			{
				this.selectedContentsListID = ((ContentsListViewModel)this.ContentsListView.Items.CurrentItem).Id;
				this.contentsListControl.SelectContentsList(this.selectedContentsListID);
				this.ew.FocusedIconImage(this.selectedContentsListID);
			}

			this.RefleshContentsListTitleBar();
		}

		#region Contents update processing when an event occurs

		/// <summary>
		/// Process to display after updating the thumbnail and title of the contents list
		/// </summary>
		private void Reflesh(object sender, EventArgs e)
		{
			// Returns early when no list is selected. The file paths are collected in the
			// thumbnails' current on-screen order and handed to the list's Update, so the
			// thumbnail in position 1 becomes the first stored path.
			ContentsList contentsList = this.contentsListControl.GetContentsList(this.selectedContentsListID);

			if (contentsList == null) return;

			ObservableCollection<ThumbnailViewModel> thumbnailViewModels = ((EditWindowViewModel)sender).ListBoxItemThumbnails;

			List<string> files = new List<string>();
			foreach (ThumbnailViewModel viewModel in thumbnailViewModels)
			{
				files.Add(viewModel.Filepath);
			}
			contentsList.Update(files);

			this.RefleshContentsListPane(contentsList);

		}

		/// <summary>
		/// Process to display after updating Contents title and thumbnail
		/// </summary>
		private void RefleshContentsList(object sender, EventArgs e)
		{
			// Update when dragging an item in the list pane of the contents tab
			if (this.contentsListControl != null)
			{
				// Walks the list view models in on-screen order and writes 1-based positions back.
				// Topaz mode stores them in TopazOrder and other modes in Order, so each mode
				// keeps its own ordering. Ids that no longer resolve are skipped and get no
				// number.
				ObservableCollection<ContentsListViewModel> contentsListViewModels = ((EditWindowViewModel)sender).ListViewItemContentsList;

				List<ContentsList> contentsLists = new List<ContentsList>();
				ContentsList contentsList;
				for (int i = 0; i < contentsListViewModels.Count; i++)
				{
					contentsList = this.contentsListControl.GetContentsList(contentsListViewModels[i].Id);
					if(contentsList != null)
					{
						if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
						{
							contentsList.TopazOrder = i + 1;
						}
						else
						{
							contentsList.Order = i + 1;
						}

						contentsLists.Add(contentsList);
					}
				}
				// All renumbered lists are saved in one call. e must be a
				// NotifyCollectionChangedEventArgs; the cast throws for any other EventArgs type.
				this.contentsListControl.Update(contentsLists);

				NotifyCollectionChangedEventArgs eventArgs = (NotifyCollectionChangedEventArgs)e;

				// When the change added an entry, the new row at NewStartingIndex is selected. Any
				// other action leaves the selection as it is.
				if (NotifyCollectionChangedAction.Add == eventArgs.Action)
				{
					int index = eventArgs.NewStartingIndex;
					ContentsListView.SelectedItem = contentsListViewModels[index];
				}

			}
		}

		/// <summary>
		/// Updates the display of the contents tab
		/// </summary>
		private void RefleshContentsListPane(ContentsList contentsList)
		{
			// SelectedIndex is saved before the update and restored after it, so the same row
			// stays selected. The list's icon focus is reapplied in between.
			int selectedIndex = this.ContentsListView.SelectedIndex;
			this.contentsListControl.Update(contentsList, true);
			this.ew.FocusedIconImage(this.selectedContentsListID);
			this.ContentsListView.SelectedIndex = selectedIndex;
		}

		/// <summary>
		/// Update title bar display 
		/// </summary>
		private void RefleshContentsListTitleBar()
		{
			// This local brush shadows the solidBrash field. It colours the title area, while the
			// field, holding the list-box background, is reused in the no-selection branch below.
			SolidColorBrush solidBrash = new SolidColorBrush();

			//Update number of lists
			this.ContentsListCount.Text = string.Format(Properties.Resources.CONTENTSLIST_COUNT, this.contentsListControl.GetCount());

			ContentsList contentsList = this.contentsListControl.GetContentsList(this.selectedContentsListID);
			if (contentsList != null)
			{
				// The icon and title colour are picked in this order: Topaz mode first, whatever
				// the kind, then wmv, jpg and mp4. An mp4 list reuses the wmv icon with its own
				// colour. Any other kind keeps the previous icon and leaves the new brush at the
				// default Color value.
				if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
				{
					this.ContentsListKindIcon.Source = ImageUtility.ConvertBitmapToBitmapSource(Properties.Resources.unknown_n);
					solidBrash.Color = (Color)ColorConverter.ConvertFromString("#FFE3E3E3");
				}
				else if (contentsList.Kind == ContentsList.KIND_WMV)
				{
					this.ContentsListKindIcon.Source = ImageUtility.ConvertBitmapToBitmapSource(Properties.Resources.wmv_yellow);
					solidBrash.Color = (Color)ColorConverter.ConvertFromString("#FFDAD9A9");
				}
				else if (contentsList.Kind == ContentsList.KIND_JPG)
				{
					this.ContentsListKindIcon.Source = ImageUtility.ConvertBitmapToBitmapSource(Properties.Resources.jpg_green);
					solidBrash.Color = (Color)ColorConverter.ConvertFromString("#FFC3DBC3");
				}
				else if (contentsList.Kind == ContentsList.KIND_MP4)
				{
					this.ContentsListKindIcon.Source = ImageUtility.ConvertBitmapToBitmapSource(Properties.Resources.wmv_yellow);
					solidBrash.Color = (Color)ColorConverter.ConvertFromString("#4E86B2");
				}

				this.ContentsTitleArea.Background = solidBrash;
				this.TextBlockListTitle.Text = contentsList.Name;

				// Sums the on-disk sizes of the files in the list. A path that cannot be read
				// throws inside the try and is skipped, so files of 2,000 and 3,000 bytes plus one
				// missing file give a total of 5,000.
				double totalFileSize = 0;
				for (int i = 0; i < contentsList.filePathList.Count; i++)
				{
					try
					{
						FileInfo fileInfo = new FileInfo(contentsList.filePathList[i]);
						totalFileSize = totalFileSize + fileInfo.Length;

					}
					catch { }
				}

				this.TextBlockTotalSize.Text = EditWindowViewModel.FileSize(totalFileSize);


				// An empty list disables thumbnail removal and shows the empty-list placeholder.
				if (contentsList.GetContents().Count == 0)
				{
					this.Button_Contents_Remove.IsEnabled = false;
					this.ViewboxNoContents.Visibility = Visibility.Visible;
				}
				else
				{
					this.Button_Contents_Remove.IsEnabled = true;
					this.ViewboxNoContents.Visibility = Visibility.Hidden;
				}

				// A disabled list greys out the thumbnail box, shows the placeholder and clears
				// the displayed files through CleanFileList.
				if (contentsList.IsEnabledState)
				{
					this.ContentsListBox.IsEnabled = true;
				}
				else
				{
					this.ViewboxNoContents.Visibility = Visibility.Visible;
					this.ContentsListBox.IsEnabled = false;
					this.ew.CleanFileList();
				}

				// Button states are set in layers. First all list-dependent buttons are turned on.
				// Reserve then stays on only while hasUnUsedList finds an unused reservation
				// entry. Next, an enabled but empty list turns off reserve, USB, distribute,
				// reload and export. Last, a disabled list turns every dependent button and
				// thumbnail removal off.
				this.SetContentsListDependButtonEnable(true);
				this.Button_Reserve.IsEnabled = this.hasUnUsedList();

				if (contentsList.IsEnabledState)
				{
					if (contentsList.GetContents().Count == 0)
					{
						this.Button_Reserve.IsEnabled = false;
						this.Button_UsbDeliver.IsEnabled = false;
						this.Button_Distribute.IsEnabled = false;
						this.Button_Contents_Reload.IsEnabled = false;
						this.Button_List_Export.IsEnabled = false;
					}
				}
				else
				{
					this.SetContentsListDependButtonEnable(false);
					this.Button_Contents_Remove.IsEnabled = false;
				}

			}
			else
			{
				// With no selected list the icon is removed, the title cleared and every
				// list-dependent button disabled. The list-box background is reset from the
				// solidBrash field set in InitializeContentsListTab.
				this.ContentsListKindIcon.Source = null;
				solidBrash.Color = (Color)ColorConverter.ConvertFromString("#FFE3E3E3");
				this.ContentsTitleArea.Background = solidBrash;
				this.TextBlockListTitle.Text = string.Empty;
			
				this.ContentsListBox.Background = this.solidBrash;

				this.TextBlockNoContents.Visibility = Visibility.Visible;
				this.Button_Contents_Remove.IsEnabled = false;
				this.SetContentsListDependButtonEnable(false);
			}

			// Runs in both branches so the icon focus follows selectedContentsListID, including
			// when it is null.
			this.ew.FocusedIconImage(this.selectedContentsListID);
		}

		private void SetContentsListDependButtonEnable(Boolean p)
		{
			// These are the ten buttons that act on a selected list, and p turns them all on or
			// off together. Callers then override single buttons, so this call has to come before
			// those overrides.
			this.Button_List_Copy.IsEnabled = p;
			this.Button_List_Remove.IsEnabled = p;
			this.Button_List_Rename.IsEnabled = p;
			this.Button_Distribute.IsEnabled = p;
			this.Button_UsbDeliver.IsEnabled = p;
			this.Button_Reserve.IsEnabled = p;
			this.Button_Contents_Add.IsEnabled = p;
			this.Button_Contents_Reload.IsEnabled = p;
			this.Button_List_Import.IsEnabled = p;
			this.Button_List_Export.IsEnabled = p;
		}


		private void RefleshContentsListReserveState()
		{
			this.ew.RefleshReserveState();
		}
		#endregion
		#region Thumbnail processing for content tab
		private void Contents_MouseDoubleClick(object sender, EventArgs e)
		{
			// Opens the double-clicked thumbnail's file with the program the shell associates with
			// its type. A file that no longer exists is ignored without a message, and a launch
			// failure is only logged.
			ListViewItem item = sender as ListViewItem;
			if (item != null)
			{
				string filepath = ((ThumbnailViewModel)item.Content).Filepath;
				if (!File.Exists(filepath))
				{
					return;
				}
				try
				{
					Process.Start(filepath);
				}
				catch (Exception ex)
				{
					DeveloperLogger.ErrorException("Viewer invoke error.", ex);
				}
			}
		}
		#endregion
		#region Processing of Contents List tab lists 
		private void ContentsList_GotFocus(object sender, EventArgs e)
		{
			
			// The static fileList is reset on every focus change, before the code checks whether
			// the focused item can be selected.
			fileList = new List<FileNameList>();
			

			item = sender as ListViewItem;

			// Focusing a disabled list leaves the previous selection and title bar untouched. For
			// an enabled list, the total size text from the view model is written last and
			// replaces the value RefleshContentsListTitleBar has just computed from the files.
			if (item != null && ((ContentsListViewModel)item.Content).IsEnabledState)
			{	
				this.selectedContentsListID = ((ContentsListViewModel)item.Content).Id;
				this.contentsListControl.SelectContentsList(this.selectedContentsListID);
				this.ew.FocusedIconImage(this.selectedContentsListID);	
				this.RefleshContentsListTitleBar();
				this.TextBlockTotalSize.Text = ((ContentsListViewModel)item.Content).TotalSize.ToString();
			}
		}

		private void DoWork()
		{
			// Repeats the selection steps of ContentsList_GotFocus for the item stored in the item
			// field, without the IsEnabledState test. Dispatcher.Invoke runs the body on the
			// window's thread and blocks the caller until it finishes.
			Dispatcher.Invoke((Action)(() =>
			{
				this.selectedContentsListID = ((ContentsListViewModel)item.Content).Id;
				this.contentsListControl.SelectContentsList(this.selectedContentsListID);
				this.ew.FocusedIconImage(this.selectedContentsListID);

				this.RefleshContentsListTitleBar();

				this.TextBlockTotalSize.Text = ((ContentsListViewModel)item.Content).TotalSize.ToString();

			}));
		}
		private void ContentsListViewItem_Drop(object sender, DragEventArgs e)
		{
			// Handles drops onto an entry in the list of lists; the target id comes from that
			// entry's view model. An item without a ContentsListViewModel, or a disabled list,
			// ignores the drop.
			string allowedJpgExtension = string.Empty;
			string allowedWmvExtension = string.Empty;
			bool extensionRestricted = false;

			ListViewItem item = sender as ListViewItem;
			ContentsListViewModel model = item.Content as ContentsListViewModel;
			if (model == null)
			{
				return;
			}
			int? destContenstListId = model.Id;

			if (model.IsEnabledState)
			{
				// In Topaz mode, a list already used by a US version reservation accepts only
				// files with the extension of its first file, or jpg or wmv when the list is
				// empty; extensionRestricted marks that this rule applies.
				if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
				{
					// The restriction comes from scanning every reservation for one that
					// references this list with the SDF version type. A reserved list starting
					// with photo.jpeg accepts .jpeg but not .jpg. A first file with any other
					// extension, such as .mp4, sets no restriction.
					ContentsList contentList = this.contentsListControl.GetContentsList(destContenstListId);
					ReserveListManager reservemanager = ReserveListManager.GetInstance();
					List<ReserveData> reservedatalist = reservemanager.GetAllListReserveData(false);

					for (int i = 0; i < reservedatalist.Count; i++)
					{
						if (contentList.Id.Equals(reservedatalist[i].ContentsListId))
						{
							if (reservedatalist[i].VersionType.Equals((int)DeliverPanelVersionType.SDF))
							{
								if (contentList.filePathList.Count > 0)
								{
									string filepath_Ext = Path.GetExtension(contentList.filePathList[0]).ToLower();
									if (filepath_Ext.Equals(".jpg"))
									{
										extensionRestricted = true;
										allowedJpgExtension = ".jpg";
									}
									else if (filepath_Ext.Equals(".jpeg"))
									{
										extensionRestricted = true;
										allowedJpgExtension = ".jpeg";
									}
									else if (filepath_Ext.Equals(".wmv"))
									{
										extensionRestricted = true;
										allowedWmvExtension = ".wmv";
									}
								}
								else
								{
									extensionRestricted = true;
									allowedWmvExtension = ".wmv";
									allowedJpgExtension = ".jpg";
								}
							}
						}
					}
				}

				// Two kinds of drag reach this handler. File paths dropped in the FileDrop format,
				// as Explorer provides, are handled here. Thumbnails dragged inside the
				// application arrive under the "GongSolutions.Wpf.DragDrop" format and are handled
				// in the else branch.
				string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
				if (files != null)
				{
					if (extensionRestricted)
					{
						// A file counts when its extension equals the first dropped file's and
						// also equals an allowed extension; every file must count. With only .jpg
						// allowed, a.jpg and b.jpg give 2 of 2 and are added, while a.jpg and
						// b.png give 1 of 2 and show the error. On an empty reserved list that
						// allows both, a.jpg and b.wmv also fail because b.wmv differs from the
						// first file.
						int matchCount = 0 ;
						string firstExtension= string.Empty;
						for (int i = 0; i < files.Length; i++)
						{
							firstExtension = Path.GetExtension(files[0].ToLower());
							if (firstExtension.Equals(Path.GetExtension(files[i]).ToLower()))
							{
								if (allowedJpgExtension.Equals(Path.GetExtension(files[i]).ToLower()))
								{
									matchCount++;
								}
								if (allowedWmvExtension.Equals(Path.GetExtension(files[i]).ToLower()))
								{
									matchCount++;
								}
							}
						}
						if (matchCount.Equals(files.Length))
						{
							this.AddContentsFiles(item, destContenstListId, files);
						}
						else
						{
							this.ShowErrorDialog(Properties.Resources.LISTOF_ALREADY_EXISTING_RESERVATION);
						}
					}
					else
					{
						this.AddContentsFiles(item, destContenstListId, files);
					}
				}
				else
				{
					// Internal drags carry ThumbnailViewModel objects, either singly or as a
					// collection. If a collection holds anything else, the whole drop is
					// abandoned.
					object dragData = e.Data.GetData("GongSolutions.Wpf.DragDrop");
					if (dragData != null)
					{
						List<string> fileList = new List<string>();
						if (dragData is IEnumerable)
						{
							foreach (object data in (dragData as IEnumerable))
							{
								ThumbnailViewModel viewModel = data as ThumbnailViewModel;
								if (viewModel != null)
								{
									fileList.Add(viewModel.Filepath);
								}
								else
								{
									return;
								}
							}
						}
						else
						{
							ThumbnailViewModel viewModel = dragData as ThumbnailViewModel;
							if (viewModel != null)
							{
								fileList.Add(viewModel.Filepath);
							}
						}

						{
							if (fileList.Count > 0)
							{
								// Thumbnails dropped onto the list they came from are ignored.
								// Otherwise their paths are added to the target list; the source
								// list is not changed here.
								if (this.selectedContentsListID != destContenstListId)
								{
									files = fileList.ToArray();

									// In Topaz mode the same extension count as for file drops is
									// run again. Other modes skip it and leave type checks to
									// AddContentsFiles.
									if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
									{
										if (!extensionRestricted)
										{
											this.AddContentsFiles(item, destContenstListId, files);
										}
										else
										{
											int matchCount = 0;
											string firstExtension = string.Empty;
											for (int i = 0; i < files.Length; i++)
											{
												firstExtension = Path.GetExtension(files[0].ToLower());
												if (firstExtension.Equals(Path.GetExtension(files[i]).ToLower()))
												{
													if (allowedJpgExtension.Equals(Path.GetExtension(files[i]).ToLower()))
													{
														matchCount++;
													}
													if (allowedWmvExtension.Equals(Path.GetExtension(files[i]).ToLower()))
													{
														matchCount++;
													}
												}
											}
											if (matchCount.Equals(files.Length))
											{
												this.AddContentsFiles(item, destContenstListId, files);
											}
											else
											{
												this.ShowErrorDialog(Properties.Resources.LISTOF_ALREADY_EXISTING_RESERVATION);
											}
										}
									}
									else
									{
										this.AddContentsFiles(item, destContenstListId, files);
									}

								}
							}
						}
					}

				}
			}
		}

		private void ContentsListBox_DragEnter(object sender, DragEventArgs e)
		{
			// A dragged contents-list entry gets no drop effect over the thumbnail box, and the
			// event is marked handled. Thumbnails and files fall through to the default handling.
			if (checkDragObjectType(e, typeof(ContentsListViewModel)))
			{
				e.Effects = DragDropEffects.None;
				e.Handled = true;
			}
		}

		private void ContentsListBox_DragOver(object sender, DragEventArgs e)
		{
			if (checkDragObjectType(e, typeof(ContentsListViewModel)))
			{
				e.Effects = DragDropEffects.None;
				e.Handled = true;
			}
		}

		private bool checkDragObjectType(DragEventArgs e, Type type)
		{
			// Looks for the given type in the drag data stored under the drag-drop library's
			// format key, either as a single object or among a collection's items. The test
			// compares exact runtime types, so a subclass of type does not match. Returns false
			// when that format is absent.
			bool found = false;
			object dragData = e.Data.GetData("GongSolutions.Wpf.DragDrop");
			if (dragData != null)
			{
				if (dragData is IEnumerable)
				{
					foreach (object data in (dragData as IEnumerable))
					{
						if (data.GetType() == type)
						{
							found = true;
							break;
						}
					}
				}
				else
				{
					if (dragData.GetType() == type)
					{
						found = true;
					}
				}
			}
			return found;

		}

		private void ListBox_Drop(object sender, DragEventArgs e)
		{
			// Handles drops on the thumbnail box, which add to the selected list. The Topaz
			// restriction is looked up as in ContentsListViewItem_Drop, but for
			// selectedContentsListID.
			string allowedJpgExtension = string.Empty;
			string allowedWmvExtension = string.Empty;

			bool extensionRestricted = false;

			if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
			{
				ContentsList contentList = this.contentsListControl.GetContentsList(this.selectedContentsListID);
				ReserveListManager reservemanager = ReserveListManager.GetInstance();
				List<ReserveData> reservedatalist = reservemanager.GetAllListReserveData(false);

				for (int i = 0; i < reservedatalist.Count; i++)
				{
					if (contentList.Id.Equals(reservedatalist[i].ContentsListId))
					{
						if (reservedatalist[i].VersionType.Equals((int)DeliverPanelVersionType.SDF))
						{
							if (contentList.filePathList.Count > 0)
							{
								string filepath_Ext = Path.GetExtension(contentList.filePathList[0]).ToLower();
								if (filepath_Ext.Equals(".jpg"))
								{
									extensionRestricted = true;
									allowedJpgExtension = ".jpg";
								}
								else if (filepath_Ext.Equals(".jpeg"))
								{
									extensionRestricted = true;
									allowedJpgExtension = ".jpeg";
								}
								else if (filepath_Ext.Equals(".wmv"))
								{
									extensionRestricted = true;
									allowedWmvExtension = ".wmv";
								}
							}
							else
							{
								extensionRestricted = true;
								allowedWmvExtension = ".wmv";
								allowedJpgExtension = ".jpg";
							}
						}
					}
				}
			}

			// Only FileDrop data is read here. An internal thumbnail drag has none, so files is
			// null and AddContentsFiles returns false without adding anything.
			string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
			int matchCount = 0;
			string firstExtension = string.Empty;

			if (extensionRestricted)
			{
				if (files != null)
				{
					firstExtension = string.Empty;
					for (int i = 0; i < files.Length; i++)
					{
						firstExtension = Path.GetExtension(files[0].ToLower());
						if (firstExtension.Equals(Path.GetExtension(files[i]).ToLower()))
						{
							if (allowedJpgExtension.Equals(Path.GetExtension(files[i]).ToLower()))
							{
								matchCount++;
							}
							if (allowedWmvExtension.Equals(Path.GetExtension(files[i]).ToLower()))
							{
								matchCount++;
							}
						}
					}
					if (matchCount.Equals(files.Length))
					{
						this.AddContentsFiles(files);
					}
					else
					{
						this.ShowErrorDialog(Properties.Resources.LISTOF_ALREADY_EXISTING_RESERVATION);
					}
				}
				else
				{
					this.AddContentsFiles(files);
				}

			}
			else
			{
				this.AddContentsFiles(files);
			}


		}

		#endregion
		/// <summary>
		/// Contents of content list to add contents
		/// </summary>
		private void AddContentsFiles(string[] files)
		{
			// Targets whichever list is selected. The boolean result is dropped, so callers learn
			// of a failure only through the dialogs AddContentsFiles queues.
			this.AddContentsFiles(this.selectedContentsListID, files);
		}

		/// <summary>
		/// Animation when contents folder object is dragged and dropped on the content list
		/// </summary>		
		private void AddContentsFiles(ListViewItem item, int? contentsListId, string[] files)
		{
			// The animation plays only when validation passed, which happens before the background
			// add has finished. 3,000 ms of 500 ms fades gives six passes.
			if (this.AddContentsFiles(contentsListId, files))
			{
				// Animation for object moving to contents addition
				// Fade in (0 to 1) repeated for 3 seconds
				DoubleAnimation doubleAnimation = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(500));
				doubleAnimation.RepeatBehavior = new RepeatBehavior(TimeSpan.FromMilliseconds(3000));
				item.BeginAnimation(ListViewItem.OpacityProperty, doubleAnimation);
			}
		}

		/// <summary>
		/// Contents of content list to add contents
		/// </summary>
		private bool AddContentsFiles(int? contentsListId, string[] files)
		{
			// The whole batch is validated before anything is added, and the method returns false
			// on the first problem. Each error dialog is queued with BeginInvoke, so it appears
			// after this method has returned, and Activate brings the window forward first. A null
			// array returns false directly. An empty array leaves kind at KIND_ERR and reports a
			// type mismatch.
			if (files != null)
			{
				//Determine if all types of files are the same
				int kind = ContentsList.KIND_ERR;
				foreach (string file in files)
				{
					// A folder anywhere in the batch rejects the whole drop with the file-type
					// message for the current mode.
					if (Directory.Exists(file))
					{
						Dispatcher.BeginInvoke((Action)(() =>
						{
							this.Activate();
							if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
							{
								this.ShowErrorDialog(Properties.Resources.MESSAGE_ERROR_FILETYPE_MISSMATCH_SELECT_TOPAZ);
							}
							else
							{
								this.ShowErrorDialog(Properties.Resources.MESSAGE_ERROR_FILETYPE_MISSMATCH_SELECT);
							}
						}));

						return false;
					}

					// FileUtility.IsMaxOver checks each file on its own. When it trips, its own
					// message is shown and the batch is dropped.
					CommonResult resultMaxOver = FileUtility.IsMaxOver(file);
					if (resultMaxOver.Result)
					{
						Dispatcher.BeginInvoke((Action)(() =>
						{
							this.Activate();
							this.ShowErrorDialog(resultMaxOver.Message);
						}));
						return false;
					}

					int fileKind = FileUtility.GetKind(file);
					// In Colorado2 mode every file must be wmv or jpg and all of one kind; a
					// mix, or any other kind, sets kind to KIND_ERR and stops the loop.
					if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
					{
						if (fileKind == ContentsList.KIND_JPG && kind == ContentsList.KIND_WMV)
						{ kind = ContentsList.KIND_ERR; break; }
						else if (fileKind == ContentsList.KIND_WMV && kind == ContentsList.KIND_JPG)
						{ kind = ContentsList.KIND_ERR; break; }
						else if (fileKind == ContentsList.KIND_WMV || fileKind == ContentsList.KIND_JPG)
						{ kind = fileKind; }
						else
						{ kind = ContentsList.KIND_ERR; break; }
					}
					else
					{
						// Outside Colorado2 the extension is the text after the last dot,
						// lower-cased. A name with no dot yields the whole path, which matches no
						// extension and marks the batch KIND_ERR. Otherwise kind ends as the kind
						// of the last file checked.
						string extension = file.Substring(file.LastIndexOf('.') + 1).ToLower();
						if (!(extension.Equals("jpg") || extension.Equals("jpeg") || extension.Equals("wmv") || extension.Equals("mp4")))
						{ kind = ContentsList.KIND_ERR; break; }
						else
						{ kind = fileKind; }
					}
				}

				// Colorado2 gets the jpg/wmv mismatch text; every other mode gets the Topaz text.
				if (kind == ContentsList.KIND_ERR)
				{
					if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
					{
						Dispatcher.BeginInvoke((Action)(() =>
						{
							this.Activate();
							this.ShowErrorDialog(Properties.Resources.MESSAGE_ERROR_FILETYPE_MISSMATCH_SELECT);
						}));
						return false;
					}
					else
					{
						Dispatcher.BeginInvoke((Action)(() =>
						{
							this.Activate();
							this.ShowErrorDialog(Properties.Resources.MESSAGE_ERROR_FILETYPE_MISSMATCH_SELECT_TOPAZ);
						}));
						return false;
					}
				}

				// A list id that no longer resolves ends the add without a message.
				ContentsList contentsList = this.contentsListControl.GetContentsList(contentsListId);
				if (contentsList == null) return false;

                // Topaz mode checks only the batch size. Other modes first compare the list's kind
                // with the new kind, so a wmv list refuses jpg files and a jpg list refuses wmv
                // files. Any other list kind, including KIND_TBD, goes straight on to the size
                // check.
                if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
                {
					// The whole batch is counted. A list holding 8 files with 3 more dropped
					// reaches 11 and is rejected if that exceeds ContentsList.MAX_CONTENTS, even
					// when some of the 3 would fit.
					if (contentsList.Size + files.Length > ContentsList.MAX_CONTENTS)
					{
						Dispatcher.BeginInvoke((Action)(() =>
						{
							this.Activate();
							this.ShowErrorDialog(string.Format(Properties.Resources.MESSAGE_ERROR_CONTENTS_MAX_OVER, ContentsList.MAX_CONTENTS));
						}));
						return false;
					}
				}
                else
                {
					// Can not mix Drive Board and Asf
					if (contentsList.Kind == ContentsList.KIND_WMV && kind == ContentsList.KIND_JPG)
					{
						Dispatcher.BeginInvoke((Action)(() =>
						{
							this.Activate();
							this.ShowErrorDialog(Properties.Resources.MESSAGE_ERROR_FILETYPE_MISSMATCH_WMV);
						}));
						return false;
					}
					else if (contentsList.Kind == ContentsList.KIND_JPG && kind == ContentsList.KIND_WMV)
					{
						Dispatcher.BeginInvoke((Action)(() =>
						{
							this.Activate();
							this.ShowErrorDialog(Properties.Resources.MESSAGE_ERROR_FILETYPE_MISSMATCH_JPG);
						}));
						return false;
					}
					else if (contentsList.Size + files.Length > ContentsList.MAX_CONTENTS)
					{
						Dispatcher.BeginInvoke((Action)(() =>
						{
							this.Activate();
							this.ShowErrorDialog(string.Format(Properties.Resources.MESSAGE_ERROR_CONTENTS_MAX_OVER, ContentsList.MAX_CONTENTS));
						}));
						return false;

					}

				}

				// The list takes the kind of the new files; for example adding wmv files to
				// an empty list of kind 0 makes it a wmv list.
				contentsList.Kind = kind;
				// The ContentAll object carries the list, its id and the paths to AddFiles, which
				// takes a single object parameter as a thread start routine.
				ContentAll ca = new ContentAll();
				ca.contentsList = contentsList;
				ca.contentsListId = contentsListId;
				ca.files = files;
		
				// IsBackground is false, so this foreground thread keeps the process alive until
				// it ends. The method returns true as soon as the thread starts, before any file
				// is in the list.
				Thread thread = new Thread(this.AddFiles)
				{
					IsBackground = false
				};
				thread.Start(ca);
				return true;
			}

			return false;

		}

		private void AddFiles(object Contents)
		{

			// The thread at once posts the work back to the window's dispatcher with BeginInvoke,
			// so the Add calls and redraws run on the UI thread. Add's second argument says
			// whether the target list is the one currently shown.
			this.Dispatcher.BeginInvoke((Action)(() =>
			{
				ContentAll ca = Contents as ContentAll;

				foreach (string file in ca.files)
				{
					ca.contentsList.Add(file, ca.contentsListId == this.selectedContentsListID);
				}

				// The pane and title bar are redrawn once after the whole batch is added, so the
				// count and total size cover every new file.
				this.RefleshContentsListPane(ca.contentsList);

				this.RefleshContentsListTitleBar();

			}));

		}



		private void Button_ContentsListNew_Click(object sender, RoutedEventArgs e)
		{
			Button button = e.OriginalSource as Button;
			if (button != null)
			{
				// The list limit is checked before the name dialog opens, so with MAX_LISTS lists
				// already present the dialog never appears.
				if (this.contentsListControl.GetCount() >= ContentsList.MAX_LISTS)
				{
					this.ShowErrorDialog(string.Format(Properties.Resources.MESSAGE_ERROR_CONTENTSLIST_MAX_OVER, ContentsList.MAX_LISTS));
					return;
				}

				InputListNameDialog nameWindow = new InputListNameDialog();
				nameWindow.InputContentListName.Text = Properties.Resources.DEFAULT_CONTENTSLIST_NAME;
				nameWindow.Owner = this;
                this.ShowDialog(nameWindow);

                try
				{
					// A blank or whitespace-only name creates nothing. Names longer than
					// NAME_MAX_LENGTH (32) are refused with a message.
					if (!string.IsNullOrWhiteSpace(nameWindow.InputName))
					{
						if (nameWindow.InputName.Length > NAME_MAX_LENGTH)
						{
							this.ShowErrorDialog(string.Format(Properties.Resources.MESSAGE_ERROR_LISTNAME_MAX_OVER, NAME_MAX_LENGTH));
							return;
						}

						this.contentsListControl.CreateContentsList(nameWindow.InputName);

						// The new list is selected by searching for an enabled list with the
						// entered name. If several lists share that name, the loop keeps going and
						// the last match is the one selected.
						for (int i = 0; i < this.contentsListControl.contentsLists.Count; i++)
						{
							if (this.contentsListControl.contentsLists[i].IsEnabledState && this.contentsListControl.contentsLists[i].Name.Equals(nameWindow.InputName))
							{
								this.SelectContentsList(i);
							}
						}
					}
				}
				catch (Exception ex)
				{
					DeveloperLogger.ErrorException("Add new content list.", ex);
				}
			}
		}

		private void Button_ContentsListRename_Click(object sender, RoutedEventArgs e)
		{
			Button button = e.OriginalSource as Button;
			if (button != null)
			{
				if (this.selectedContentsListID != null)
				{
					ContentsList contentsList = this.contentsListControl.GetContentsList(this.selectedContentsListID);

					if (contentsList == null)
					{
						return;
					}

					RenameListDialog renameListDialog = new RenameListDialog();

					renameListDialog.Owner = this;

					// The prefilled text and OriginalName are both the trimmed name, so a
					// 40-character name starts as its first 28 characters.
					string name = contentsList.Name.Length > NAME_INPUT_MAX_LENGTH ? contentsList.Name.Substring(0, NAME_INPUT_MAX_LENGTH) : contentsList.Name;

					renameListDialog.InputListRename.Text = name;
					renameListDialog.OriginalName = name;

					this.ShowDialog(renameListDialog);

					// A name that is not blank and is at most 32 characters renames the list
					// object directly. The pane and title bar are then redrawn.
					if (!string.IsNullOrWhiteSpace(renameListDialog.InputName))
					{
						if (renameListDialog.InputName.Length > NAME_MAX_LENGTH)
						{
							this.ShowErrorDialog(string.Format(Properties.Resources.MESSAGE_ERROR_LISTNAME_MAX_OVER, NAME_MAX_LENGTH));
							return;
						}

						if (!string.IsNullOrEmpty(renameListDialog.InputName))
						{
							contentsList.Name = renameListDialog.InputName;
							this.RefleshContentsListPane(contentsList);
							this.RefleshContentsListTitleBar();
						}
					}
				}
			}
		}

		private void Button_ContentsListDelete_Click(object sender, RoutedEventArgs e)
		{
			Button button = e.OriginalSource as Button;
			if (button != null)
			{
				if (this.selectedContentsListID != null)
				{
					ContentsList contentsList = this.contentsListControl.GetContentsList(this.selectedContentsListID);

					if (contentsList == null)
					{
						return;
					}

					using (MessageWindow confirmDialog = new MessageWindow())
					{
						string message = string.Format(Properties.Resources.MESSAGE_CONTENTSLIST_DELETE_CONFIRM, contentsList.Name);

						// If the list has a reservation, an extra warning line is appended to the
						// confirmation text.
						ReserveListManager reserveListManager = ReserveListManager.GetInstance();
						if (reserveListManager.IsReserved(this.selectedContentsListID))
						{
							//In the case of "delivery throwing"
							message += Environment.NewLine + Properties.Resources.MESSAGE_CONTENTSLIST_DELETE_CONFIRM_RESERVED;
						}

						confirmDialog.Owner = this;
						confirmDialog.Title = Properties.Resources.DIALOG_CONTENTSLIST_DELETE;
						confirmDialog.TextBlock_Message.Text = message;
						this.ShowDialog(confirmDialog);

						if (confirmDialog.DialogResult == true)
						{
							//Select an element before.
							int selecteIndex = this.ContentsListView.SelectedIndex;
							// The next selection is worked out before the delete. Deleting the
							// last of five rows (index 4) moves to index 3. Deleting index 2 keeps
							// index 2, which then shows the list that used to follow. With a
							// single row, nothing is decremented.
							if (this.ContentsListView.Items.Count > 1 && selecteIndex >= this.ContentsListView.Items.Count - 1)
							{
								selecteIndex--;
							}

							this.contentsListControl.DeleteContentsList(this.selectedContentsListID);
							// The control is recreated after the delete. The row at the chosen
							// index in ListViewItemContentsList is then tested, and a disabled row
							// sends the selection to index 0 instead.
							this.contentsListControl = new ContentsListControl(this.ew);

							if (this.ew.ListViewItemContentsList[selecteIndex].IsEnabledState)
							{
								this.ContentsListView.SelectedIndex = selecteIndex;
								this.ContentsListView.Focus();
								this.selectedContentsListID = this.ew.ListViewItemContentsList[selecteIndex].Id;
								this.contentsListControl.SelectContentsList(this.selectedContentsListID);
								this.RefleshContentsListTitleBar();
							}
							else
							{
								this.ContentsListView.SelectedIndex = 0;
								this.ContentsListView.Focus();
								this.selectedContentsListID = this.ew.ListViewItemContentsList[0].Id;
								this.contentsListControl.SelectContentsList(this.selectedContentsListID);
								this.RefleshContentsListTitleBar();
							}
						}
					}
				}
			}
		}

		private void Button_ContentsListCopy_Click(object sender, RoutedEventArgs e)
		{
			//・For versions of the Core Board, the maximum number of lists should be possible
			if (this.contentsListControl.GetCount() >= ContentsList.MAX_LISTS)
			{
				this.ShowErrorDialog(string.Format(Properties.Resources.MESSAGE_ERROR_CONTENTSLIST_MAX_OVER, ContentsList.MAX_LISTS));
				return;
			}

			// Copy returns the new list. Its 1-based Order gives the row to select, so Order 6
			// selects index 5.
			ContentsList contentsList = this.contentsListControl.Copy(this.selectedContentsListID);

			this.SelectContentsList(contentsList.Order - 1);

		}

		private void Button_ContentsListImport_Click(object sender, RoutedEventArgs e)
		{
			//For versions of the Core Board, the maximum number of lists should be possible
			if (this.contentsListControl.GetCount() >= ContentsList.MAX_LISTS)
			{
				this.ShowErrorDialog(string.Format(Properties.Resources.MESSAGE_ERROR_CONTENTSLIST_MAX_OVER, ContentsList.MAX_LISTS));
				return;
			}

			// The import runs in two passes. The first imports the chosen file into the default
			// import folder only to read its file names, and that folder is deleted afterwards.
			// The second imports into the folder the user picks and registers the lists through
			// ImportContents. isSame becomes false only in Colorado2 mode when the names do not
			// share one extension, and that blocks the second pass.
			bool isSame = true;

			//File selection from the list details of the contents distributor
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Title = Properties.Resources.CONTENTS_LIST_IMPORT_TITLE;
			openFileDialog.Filter = Properties.Resources.FILE_DIALOG_CONTENTS_LIST_FILTER;
			openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

			if (this.ShowDialog(openFileDialog) == true)
			{
				//Folder selection for the import destination
				CommonOpenFileDialog folderOpenDialog = new CommonOpenFileDialog(this);
				folderOpenDialog.IsFolderPicker = true;
				folderOpenDialog.Title = Properties.Resources.CONTENTS_LIST_IMPORT_FOLDER_TITLE;
				folderOpenDialog.InitialDirectory = ApplicationConfig.ContentsImportFolder;
				folderOpenDialog.DefaultDirectory = ApplicationConfig.ContentsImportFolder;
				folderOpenDialog.Multiselect = false;
				folderOpenDialog.ShowPlacesList = true;

				string checkPath = string.Empty;

				bool imported = false;
				using (MessageWindow window = new MessageWindow())
				{
					window.Owner = this;
					window.Label_Title.Content = Properties.Resources.CONTENTS_LIST_IMPORT_TITLE;
					window.Label_Title.Background = brushProgressTitle;
					window.TextBlock_Message.Text = Properties.Resources.CONTENTS_LIST_IMPORT_PROGRESS_TITLE;
					window.Button_OK.Visibility = Visibility.Collapsed;
					window.BackgroundTask += this.ImportContentsList;

					List<string> param = new List<string>();
					param.Add(openFileDialog.FileName);
					// This pass uses DefaultDirectory, set above from
					// ApplicationConfig.ContentsImportFolder, because the folder dialog has not
					// been shown yet.
					param.Add(folderOpenDialog.DefaultDirectory);
					this.ShowDialog(window, param);
					CommonResult commonResult = (CommonResult)window.BackgroundTaskResult;

					if (commonResult.Result)
					{
						// The folder returned in Message holds the imported list XML. It is loaded
						// here only to read FileNameList.
						ContentsExternalFile contentsExternalFile = SerializeUtility.LoadFromXML(Path.Combine(commonResult.Message, Path.GetFileName(ApplicationConfig.ContentsImportListXmlFile)), typeof(ContentsExternalFile)) as ContentsExternalFile;

						// In Colorado2 mode the imported files must all share the first file's
						// extension, and mp4 never counts, so one mp4 rejects the import.
						if(ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
						{
							string checkext = string.Empty;

							int matchCount = 0;
							// For a.jpg and b.wmv the first extension is jpg, and only a.jpg
							// matches. That gives 1 of 2, so isSame becomes false.
							for (int i = 0; i < contentsExternalFile.FileNameList.Count; i++)
							{ 
								if (i == 0)
								{
									checkext = contentsExternalFile.FileNameList[i].Substring(contentsExternalFile.FileNameList[i].LastIndexOf(".") + 1).ToLower();
								}
								if ((checkext != "mp4") && (checkext.Equals(contentsExternalFile.FileNameList[i].Substring(contentsExternalFile.FileNameList[i].LastIndexOf(".") + 1).ToLower())))
								{
									matchCount++;
								}
							}
							
							if (matchCount != contentsExternalFile.FileNameList.Count)
							{
								isSame = false;
							}
						}
						else
						{
							isSame = true;
						}
					}
					// The first pass's folder is kept in checkPath and deleted as soon as the
					// progress window has closed.
					checkPath = commonResult.Message;
				}

				FileUtility.DeleteDirectory(checkPath);

				if (isSame == false)
				{
					using (MessageWindow window = new MessageWindow())
					{
						window.Owner = this;
						window.TextBlock_Message.Text = Properties.Resources.MESSAGE_ERROR_FILETYPE_MISSMATCH_MIXED;
						window.Button_Cancel.Visibility = Visibility.Collapsed;
						window.ShowDialog();
					}
				}
				else
				{ 
				// The destination folder dialog opens only after the inspection pass has accepted
				// the file types.
				if (this.ShowDialog(folderOpenDialog) == true)
					{
						try
						{
							using (MessageWindow window = new MessageWindow())
							{
								window.Owner = this;
								window.Label_Title.Content = Properties.Resources.CONTENTS_LIST_IMPORT_TITLE;
								window.Label_Title.Background = brushProgressTitle;
								window.TextBlock_Message.Text = Properties.Resources.CONTENTS_LIST_IMPORT_PROGRESS_TITLE;
								window.Button_OK.Visibility = Visibility.Collapsed;
								window.BackgroundTask += this.ImportContentsList;

								List<string> param = new List<string>();
								param.Add(openFileDialog.FileName);
								param.Add(folderOpenDialog.FileName);
								this.ShowDialog(window, param);
								CommonResult commonResult = (CommonResult)window.BackgroundTaskResult;

								// If the second pass fails, its message is shown and the handler
								// returns. If it succeeds, ImportContents registers the lists and
								// returns the destination folder in Message.
								if (!commonResult.Result)
								{
									this.ShowErrorDialog(string.Format(Properties.Resources.CONTENTS_LIST_IMPORT_MSG_ERROR + Environment.NewLine + "{0}", commonResult.Message));
									return;
								}
								else
								{
									commonResult = this.contentsListControl.ImportContents(commonResult.Message);
									checkPath = commonResult.Message;
									imported = commonResult.Result;
								}
							}

							// After a successful import the user may open the destination folder
							// in the shell. SelectContentsList with no argument then selects the
							// last row.
							if (imported)
							{
								OpenFolderConfirmDialog openDialog = new OpenFolderConfirmDialog();
								openDialog.Owner = this;
								openDialog.TextBlock_FolderPath.Text = checkPath;

								if (this.ShowDialog(openDialog) == true)
								{
									Process.Start(checkPath);
								}

								this.SelectContentsList();
							}
						}
						catch (Exception ex)
						{
							this.ShowErrorDialog(string.Format(Properties.Resources.CONTENTS_LIST_IMPORT_MSG_ERROR + Environment.NewLine + "{0}", ex.Message));
						}
					}
				}
				

			}

		}

		private void Button_ContentsListExport_Click(object sender, RoutedEventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Title = Properties.Resources.CONTENTS_LIST_EXPORT_TITLE;
			// The suggested file name is the list name passed through GetWindowsFileName, with the
			// .clist extension added.
			saveFileDialog.FileName = FileUtility.GetWindowsFileName(this.contentsListControl.GetContentsList(this.selectedContentsListID).Name) + ".clist";

			saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
			saveFileDialog.Filter = Properties.Resources.FILE_DIALOG_CONTENTS_LIST_FILTER;

			if (this.ShowDialog(saveFileDialog) == true)
			{
				try
				{
					//If the returned path from FileOpenDialog is an incomplete path (excluding folder information), 
					//export can not be performed as folder information was not specified. (Because the path is 260 characters or more)
					if (saveFileDialog.FileName.Equals(Path.GetFileName(saveFileDialog.FileName)))
					{
						DeveloperLogger.Debug("Returned path that not contained folder information from FileOpenDialog. User may specify over 260 characters path. Failed to export.");
						throw new FileException(string.Empty);
					}

					using (MessageWindow window = new MessageWindow())
					{
						window.Owner = this;
						window.Label_Title.Content = Properties.Resources.CONTENTS_LIST_EXPORT_TITLE;
						window.Label_Title.Background = brushProgressTitle;
						window.TextBlock_Message.Text = Properties.Resources.CONTENTS_LIST_EXPORT_PROGRESS_TITLE;
						window.Button_OK.Visibility = Visibility.Collapsed;
						window.BackgroundTask += this.ExportContentsList;

						// ExportContentsList runs as the window's background task with the chosen
						// path. Its CommonResult comes back through BackgroundTaskResult.
						this.ShowDialog(window, saveFileDialog.FileName);
						CommonResult commonResult = (CommonResult)window.BackgroundTaskResult;

						if (!commonResult.Result)
						{
							this.ShowErrorDialog(string.Format(Properties.Resources.CONTENTS_LIST_EXPORT_MSG_ERROR + Environment.NewLine + "{0}", commonResult.Message));
						}
					}
				}
				catch (Exception exception)
				{
					this.ShowErrorDialog(string.Format(Properties.Resources.CONTENTS_LIST_EXPORT_MSG_ERROR + Environment.NewLine + "{0}", exception.Message));
				}
			}
		}

		private void Button_ContentsAdd_Click(object sender, RoutedEventArgs e)
		{
			// A list already holding MAX_CONTENTS files is refused before the dialog opens.
			// AddContentsFiles checks the total again for the chosen batch.
			string allowedJpgExtension = string.Empty;
			string allowedWmvExtension = string.Empty;

			OpenFileDialog openFileDialog = new OpenFileDialog();
			ContentsList contentsList = this.contentsListControl.GetContentsList(this.selectedContentsListID);
			if (contentsList == null) return;
			if (contentsList.Size >= ContentsList.MAX_CONTENTS)
			{
				this.ShowErrorDialog(string.Format(Properties.Resources.MESSAGE_ERROR_CONTENTS_MAX_OVER, ContentsList.MAX_CONTENTS));
				return;
			}

			bool extensionRestricted = false;
			// In Topaz mode the filter follows the same reservation-based restriction as drops:
			// the jpeg filter for a .jpg or .jpeg list, the wmv filter for a .wmv list, and the
			// general filter for an empty reserved list. With no restriction, the Topaz filter is
			// used with its third entry preselected.
			if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
			{ 
				ReserveListManager reservemanager = ReserveListManager.GetInstance();
				List<ReserveData> reservedatalist = reservemanager.GetAllListReserveData(false);

				for (int i = 0; i < reservedatalist.Count; i++)
				{
					if (contentsList.Id.Equals(reservedatalist[i].ContentsListId))
					{
						if (reservedatalist[i].VersionType.Equals((int)DeliverPanelVersionType.SDF))
						{
							if(contentsList.filePathList.Count>0)
							{
								string filepath_Ext= Path.GetExtension(contentsList.filePathList[0]).ToLower();
								if (filepath_Ext.Equals(".jpg"))
								{
									extensionRestricted = true;
									allowedJpgExtension = ".jpg";
									openFileDialog.Filter = Properties.Resources.FILE_DIALOG_JPEG_FILTER;

								}
								else if (filepath_Ext.Equals(".jpeg"))
								{
									extensionRestricted = true;
									allowedJpgExtension = ".jpeg";
									openFileDialog.Filter = Properties.Resources.FILE_DIALOG_JPEG_FILTER;
								}
								else if (filepath_Ext.Equals(".wmv"))
								{
									extensionRestricted = true;
									allowedWmvExtension = ".wmv";
									openFileDialog.Filter = Properties.Resources.FILE_DIALOG_WMV_FILTER;
								}
							}
							else
							{
								extensionRestricted = true;
								allowedJpgExtension = ".jpg";
								allowedWmvExtension = ".wmv";
								openFileDialog.Filter = Properties.Resources.FILE_DIALOG_FILTER;
							}
						}
					}
				}
			
					if (!extensionRestricted)
					{
						openFileDialog.FilterIndex = 3;
						openFileDialog.Filter = Properties.Resources.FILE_DIALOG_FILTER_TOPAZ;
					}
					
			}
			else
			{
				// Outside Topaz the filter follows the list kind: a wmv list offers wmv files, a
				// jpg list offers jpeg files, and any other kind gets the general filter.
				if (contentsList.Kind == ContentsList.KIND_WMV)
				{
					openFileDialog.Filter = Properties.Resources.FILE_DIALOG_WMV_FILTER;
				}
				else if (contentsList.Kind == ContentsList.KIND_JPG)
				{
					openFileDialog.Filter = Properties.Resources.FILE_DIALOG_JPEG_FILTER;
				}
				else
				{
					openFileDialog.Filter = Properties.Resources.FILE_DIALOG_FILTER;
				}
			}

			openFileDialog.Multiselect = true;

			if (this.ShowDialog(openFileDialog) == true)
			{
				if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
				{
					if (!extensionRestricted)
					{
						this.AddContentsFiles(openFileDialog.FileNames);
					}
					else
					{
						// The chosen files go through the same first-extension and
						// allowed-extension count as dropped files before AddContentsFiles sees
						// them.
						int matchCount = 0;
						string firstExtension = string.Empty;
						for (int i = 0; i < openFileDialog.FileNames.Length; i++)
						{
							firstExtension = Path.GetExtension(openFileDialog.FileNames[0].ToLower());
							if (firstExtension.Equals(Path.GetExtension(openFileDialog.FileNames[i]).ToLower()))
							{
								if (allowedJpgExtension.Equals(Path.GetExtension(openFileDialog.FileNames[i]).ToLower()))
								{
									matchCount++;
								}
								if (allowedWmvExtension.Equals(Path.GetExtension(openFileDialog.FileNames[i]).ToLower()))
								{
									matchCount++;
								}
							}
						}
						if (matchCount.Equals(openFileDialog.FileNames.Length))
						{
							this.AddContentsFiles(openFileDialog.FileNames);
						}
						else
						{
							this.ShowErrorDialog(Properties.Resources.LISTOF_ALREADY_EXISTING_RESERVATION);
						}
					}
					
				}
				else
				{
					this.AddContentsFiles(openFileDialog.FileNames);
				}
			}

		}

		private void Button_Distribute_Click(object sender, RoutedEventArgs e)
		{
			// A ReserveData holding only the selected list id is passed to DeliverSettingDialog
			// with no logs. DeliverNow runs only when that dialog returns true.
			ReserveData data = new ReserveData();
			data.ContentsListId = this.selectedContentsListID;

			DeliverSettingDialog deliverSettingDialog = new DeliverSettingDialog(data, null);
			deliverSettingDialog.Owner = this;

			if (this.ShowDialog(deliverSettingDialog) == true)
			{
				//In operation log, setting (NAS Play Edition) is required.
				data.nPlayFolder = deliverSettingDialog.nPlayFolder;
				ReserveModeManager.GetInstance().DeliverNow(data);
			}
		}

		private void Button_Reserve_Click(object sender, RoutedEventArgs e)
		{
			ReserveData data = new ReserveData();
			data.ContentsListId = this.selectedContentsListID;
			// Opens the reservation dialog for the selected list, then refreshes the reserve state
			// shown on the contents tab.
			this.Add_Delivery_Reserve(data);
			this.ew.RefleshReserveState();
		}

		private void Button_UsbDeliver_Click(object sender, RoutedEventArgs e)
		{
			// If no drive list is returned, or it is empty, the error is shown before the drive
			// dialog opens.
			List<DriveList> drives = FileUtility.GetDriveList();
			if (drives == null || drives.Count <= 0)
			{
				this.ShowErrorDialog(Properties.Resources.MESSAGE_ERROR_USB_NOT_EXIST);
				return;
			}

			SelectUSBDriveDialog usbSelectWindow = new SelectUSBDriveDialog(drives);
			usbSelectWindow.Owner = this;
			if (this.ShowDialog(usbSelectWindow) == true && usbSelectWindow.SelectedDrive != null)
			{
				using (MessageWindow window = new MessageWindow())
				{
					window.Owner = this;
					window.Label_Title.Content = Properties.Resources.CONTENTS_DELIVER_PROGRESS_TITLE;
					window.Label_Title.Background = brushProgressTitle;
					window.TextBlock_Message.Text = Properties.Resources.MESSAGE_PROGRESS_USB_DELIVER;
					window.Button_OK.Visibility = Visibility.Collapsed;
					window.BackgroundTask += this.StoreUSBDrive;

					// StoreUSBDrive receives the selected drive's Name as its parameter and runs
					// while the progress window is open.
					this.ShowDialog(window, usbSelectWindow.SelectedDrive.Name);
					CommonResult commonResult = (CommonResult)window.BackgroundTaskResult;

					if (!commonResult.Result)
					{
						this.ShowErrorDialog(string.Format("{0}", commonResult.Message));
					}
					else
					{
						this.ShowOkDialog(string.Format("{0}", Properties.Resources.MESSAGE_USB_DELIVER_COMPLETE));
					}
				}
			}
		}

		private object StoreUSBDrive(object sender, object param, CancellationToken cts)
		{
			try
			{
				// Any exception becomes a failed CommonResult with a generic message, so the
				// caller's cast of BackgroundTaskResult to CommonResult still holds.
				string driveName = param as string;

				Deliver deliver = new Deliver();
				return deliver.UsbStore(this.selectedContentsListID, driveName, cts);
			}
			catch (Exception ex)
			{
				DeveloperLogger.ErrorException(string.Empty, ex);
				return new CommonResult(false, Properties.Resources.MESSAGE_UNEXPECTED_ERROR);
			}
		}

		private object ExportContentsList(object sender, object param, CancellationToken cts)
		{
			try
			{
				// Any exception becomes a failed CommonResult carrying the exception text, which
				// the export handler then shows.
				string filepath = (string)param;
				return this.contentsListControl.Export(filepath, this.selectedContentsListID, cts);
			}
			catch (Exception ex)
			{
				DeveloperLogger.ErrorException(string.Empty, ex);
				return new CommonResult(false, ex.Message);
			}
		}

		private object ImportContentsList(object sender, object param, CancellationToken cts)
		{
			try
			{
				// param is the two-item list built by the import handler: first the .clist path,
				// then the destination folder.
				List<string> paramList = (List<string>)param;

				return this.contentsListControl.Import(paramList[0], paramList[1], cts);
			}
			catch (Exception ex)
			{
				DeveloperLogger.ErrorException(string.Empty, ex);
				return new CommonResult(false, ex.Message);
			}
		}

		private void Button_ContentsDelete_Click(object sender, RoutedEventArgs e)
		{
			IList items = this.ContentsListBox.SelectedItems;
			List<int> indexList = new List<int>();

			if (items == null || items.Count < 1)
			{
				return;
			}

			// Thumbnail numbers are 1-based text, so "3" becomes index 2. int.Parse throws on a
			// Number that is not numeric.
			foreach (ThumbnailViewModel viewModel in items)
			{
				indexList.Add(int.Parse(viewModel.Number) - 1);
			}

			ContentsList contentsList = this.contentsListControl.GetContentsList(this.selectedContentsListID);
			if (contentsList == null) return;

			using (MessageWindow window = new MessageWindow())
			{
				window.Owner = this;
				window.TextBlock_Message.Text = Properties.Resources.DIALOG_CONTENT_DELETE;
				this.ShowDialog(window);
				if (window.DialogResult == true)
				{
					//reset file list
					fileList = new List<FileNameList>();
					// The indices are collected before confirmation and deleted in one call, and
					// only after OK.
					contentsList.Delete(indexList);

					this.contentsListControl.SelectContentsList(this.selectedContentsListID);

					// Reset the kind when the list becomes empty
					if (contentsList.Size == 0)
					{
						contentsList.Kind = ContentsList.KIND_TBD;
						this.RefleshContentsListTitleBar();
					}

					this.RefleshContentsListPane(contentsList);
					this.RefleshContentsListTitleBar();
				}
			}
		}

		private void Button_ContentsReload_Click(object sender, RoutedEventArgs e)
		{
			// Reload selects the same list again and redraws the pane and title bar; it does not
			// change the list's files here.
			ContentsList contentsList = this.contentsListControl.GetContentsList(this.selectedContentsListID);
			if (contentsList == null) return;

			this.contentsListControl.SelectContentsList(this.selectedContentsListID);
			this.RefleshContentsListPane(contentsList);
			this.RefleshContentsListTitleBar();
		}

		private void ButtonOrientP_Checked(object sender, RoutedEventArgs e)
		{
			// The orientation toggles act as a radio pair, so checking one unchecks the other. The
			// null checks let this handler run while InitializeComponent is still creating
			// controls and before ew is set, since a Checked event can already fire then.
			if (this.ButtonOrientL != null)
			{
				this.ButtonOrientL.IsChecked = false;
			}

			this.selectedOrientation = ORIENTATION_P;

			if (this.ew != null)
			{
				this.ew.ChangeGrid(this.selectedGridSize, this.selectedOrientation);
				this.contentsListControl.SelectContentsList(this.selectedContentsListID);
			}
		}

		private void ButtonOrientL_Checked(object sender, RoutedEventArgs e)
		{
			if (this.ButtonOrientP != null)
			{
				this.ButtonOrientP.IsChecked = false;
			}

			this.selectedOrientation = ORIENTATION_L;

			if (this.ew != null)
			{
				this.ew.ChangeGrid(this.selectedGridSize, this.selectedOrientation);
				this.contentsListControl.SelectContentsList(this.selectedContentsListID);
			}
		}

		private void ButtonSizeS_Checked(object sender, RoutedEventArgs e)
		{
			// The three size toggles exclude each other in the same way as the orientation pair.
			if (this.ButtonSizeM != null)
			{
				this.ButtonSizeM.IsChecked = false;
			}

			if (this.ButtonSizeL != null)
			{
				this.ButtonSizeL.IsChecked = false;
			}

			this.selectedGridSize = GRID_SIZE_S;

			if (this.ew != null)
			{
				this.ew.ChangeGrid(this.selectedGridSize, this.selectedOrientation);
				this.contentsListControl.SelectContentsList(this.selectedContentsListID);
			}
		}

		private void ButtonSizeM_Checked(object sender, RoutedEventArgs e)
		{
			if (this.ButtonSizeS != null)
			{
				this.ButtonSizeS.IsChecked = false;
			}

			if (this.ButtonSizeL != null)
			{
				this.ButtonSizeL.IsChecked = false;
			}

			this.selectedGridSize = GRID_SIZE_M;

			if (this.ew != null)
			{
				this.ew.ChangeGrid(this.selectedGridSize, this.selectedOrientation);
				this.contentsListControl.SelectContentsList(this.selectedContentsListID);
			}

		}

		private void ButtonSizeL_Checked(object sender, RoutedEventArgs e)
		{
			if (this.ButtonSizeS != null)
			{
				this.ButtonSizeS.IsChecked = false;
			}

			if (this.ButtonSizeM != null)
			{
				this.ButtonSizeM.IsChecked = false;
			}

			this.selectedGridSize = GRID_SIZE_L;

			if (this.ew != null)
			{
				this.ew.ChangeGrid(this.selectedGridSize, this.selectedOrientation);
				this.contentsListControl.SelectContentsList(this.selectedContentsListID);
			}

		}

		private void ShowOkDialog(string message)
		{
			// Both message helpers hide Cancel so only OK remains. The error variant also writes
			// the text to the developer log.
			using (MessageWindow window = new MessageWindow())
			{
				window.Owner = this;
				window.TextBlock_Message.Text = message;
				window.Button_Cancel.Visibility = Visibility.Collapsed;

				this.ShowDialog(window);
			}
		}

		private void ShowErrorDialog(string message)
		{
			DeveloperLogger.Debug(message);

			using (MessageWindow window = new MessageWindow())
			{
				window.Owner = this;
				window.TextBlock_Message.Text = message;
				window.Button_Cancel.Visibility = Visibility.Collapsed;

				this.ShowDialog(window);
			}
		}

		/// <summary>
		/// Select the contents specified list. In case the value is out of range, specify the last element of the new content.
		/// </summary>
		private void SelectContentsList(int index = -1)
		{
			// The default of -1 selects the last row. The view must hold at least one item,
			// because the current item is cast and its Id read.
			if (index < 0)
			{
				index = this.ContentsListView.Items.Count - 1;
			}

			this.ContentsListView.Items.MoveCurrentToPosition(index);
			this.ContentsListView.ScrollIntoView(this.ContentsListView.Items.CurrentItem);
			this.ContentsListView.SelectedIndex = this.ContentsListView.Items.CurrentPosition;
			this.ContentsListView.Focus();

			this.selectedContentsListID = ((ContentsListViewModel)this.ContentsListView.Items.CurrentItem).Id;
			this.contentsListControl.SelectContentsList(this.selectedContentsListID);
			this.RefleshContentsListTitleBar();
		}

		#region Panel List Tab 

		private void InitializePanelListTab()
		{
			// The panel control gets PanelListCollectionChanged as its change callback before it
			// loads. The list view then binds to the collection GetList returns.
			this.panelListControl = new PanelListControl(this.PanelListCollectionChanged);
			this.panelListControl.Load();

			this.ListView_PanelList.DataContext = this.panelListControl.GetList();

			this.UpdatePanelControlButton();
		}

		private void PanelListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// The connection-check button follows whether any panel exists.
			// UpdatePanelControlButton later sets it from the checked count.
			this.Button_ConnectionCheck.IsEnabled = this.panelListControl.GetList().Count > 0;
		}

		private void Button_Panel_Add_Click(object sender, RoutedEventArgs e)
		{
			// Only enabled panels count toward MAX_PANEL_COUNT, so disabled entries do not block
			// adding.
			int panelCount = 0;
			ObservableCollection<DisplayPanelData> displayPanelDatas = this.panelListControl.GetList();

			for (int i = 0; i < displayPanelDatas.Count; i++)
			{
				if (displayPanelDatas[i].IsEnabled)
				{
					panelCount++;
				}
			}

			//In version Core Board, the maximum number of panels should be possible
			if (panelCount >= this.MAX_PANEL_COUNT)
			{
				using (MessageWindow window = new MessageWindow())
				{
					window.Owner = this;
					window.TextBlock_Message.Text = string.Format(Properties.Resources.MESSAGE_ERROR_PANEL_MAX, this.MAX_PANEL_COUNT);
					window.Button_Cancel.Visibility = Visibility.Collapsed;
					this.ShowDialog(window);
				}
				return;
			}

			DisplayPanelData data = new DisplayPanelData();
			PanelSettingWindow panelWindow = new PanelSettingWindow(data);
			panelWindow.Label_Title.Content = Properties.Resources.PANEL_SETTING_TITLE_ADD;
			panelWindow.Owner = this;
			// PanelSettingWindow works on the new DisplayPanelData object. The panel is saved
			// through Update only when the dialog returns true.
			if (this.ShowDialog(panelWindow) == true)
			{
				this.panelListControl.Update(data);
				this.UpdatePanelControlButton();
			}
		}

		private void Button_Panel_Import_Click(object sender, RoutedEventArgs e)
		{
			// If list is empty, import and exit
			if (DeliverPanelManager.GetInstance().GetAllList(false).Count == 0)
			{
				this.ImportPanelList();
				return;
			}

			// When panels already exist the import asks first; an empty list is imported without
			// asking.
			using (MessageWindow window = new MessageWindow())
			{
				window.Owner = this;
				window.TextBlock_Message.Text = Properties.Resources.MESSAGE_CONFIRM_PANEL_IMPORT;
				if (this.ShowDialog(window) == true)
				{
					this.ImportPanelList();
				}
			}
		}

		private void Button_Panel_Export_Click(object sender, RoutedEventArgs e)
		{
			if (this.panelListControl.GetList().Count > 0)
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Title = Properties.Resources.EXPORT_TITLE;
				saveFileDialog.FileName = "PanelList.pnl";
				saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
				saveFileDialog.Filter = Properties.Resources.FILE_DIALOG_PANEL_FILTER;

				if (this.ShowDialog(saveFileDialog) == true)
				{
					try
					{
						if (saveFileDialog.FileName.Equals(Path.GetFileName(saveFileDialog.FileName)))
						{
							DeveloperLogger.Debug("Returned path that not contained folder information from FileOpenDialog. User may specify over 260 characters path。 Failed to export.。");
							throw new FileException(string.Empty);
						}

						this.panelListControl.Export(saveFileDialog.FileName);
					}
					catch (Exception ex)
					{
						this.ShowErrorDialog(Properties.Resources.EXPORT_MSG_ERROR + Environment.NewLine + ex.Message);
					}
				}
			}
			else
			{
				this.ShowErrorDialog(Properties.Resources.EXPORT_MSG_ERROR_NON_PANEL);
			}
		}

		private void Button_ConnectionCheck_Click(object sender, RoutedEventArgs e)
		{
			Deliver deliver = new Deliver();

			// datalist is the collection the list view is bound to. Every panel's result is
			// cleared first, so only the panels checked now show fresh results.
			ObservableCollection<DisplayPanelData> datalist = this.ListView_PanelList.DataContext as ObservableCollection<DisplayPanelData>;

			ObservableCollection<DisplayPanelData> checkedDataList = new ObservableCollection<DisplayPanelData>();

			foreach (DisplayPanelData data in this.panelListControl.GetList())
			{
				data.CheckConnectionResult = string.Empty;
			}

			foreach (DisplayPanelData data in datalist)
			{
				if (data.IsChecked)
				{
					checkedDataList.Add(data);
				}
			}

			using (MessageWindow window = new MessageWindow())
			{
				// With no panel checked nothing runs. Otherwise ConnectionCheck receives the
				// checked panels, and the progress bar counts up to their number.
				if (checkedDataList.Count > 0)
				{
					window.Owner = this;
					window.Label_Title.Content = Properties.Resources.CONNECTION_CHECK_TITLE;
					window.Label_Title.Background = brushProgressTitle;
					window.TextBlock_Message.Text = Properties.Resources.MESSAGE_PROGRESS_CONNECTION_CHECK_PANEL;
					window.Button_OK.Visibility = Visibility.Collapsed;
					window.BackgroundTask += this.ConnectionCheck;
					window.Label_ProgressTitle.Content = Properties.Resources.PROGRESS_FINISH_CONNECTION_CHECK_PANEL;
					window.ProgressMax = checkedDataList.Count;

					this.ShowDialog(window, checkedDataList);
				}
			}
		}

		private void Button_Panel_Edit_Click(object sender, RoutedEventArgs e)
		{
			Button button = e.OriginalSource as Button;
			if (button != null)
			{
				ObservableCollection<DisplayPanelData> datalist = this.ListView_PanelList.DataContext as ObservableCollection<DisplayPanelData>;

				// Edit works on the first checked panel. UpdatePanelControlButton enables the Edit
				// button only when exactly one panel is checked.
				DisplayPanelData target = null;
				foreach (DisplayPanelData data in datalist)
				{
					if (data.IsChecked)
					{
						target = data;
						break;
					}
				}

				PanelSettingWindow panelWindow = new PanelSettingWindow(target);
				panelWindow.Label_Title.Content = Properties.Resources.PANEL_SETTING_TITLE_EDIT;
				panelWindow.Owner = this;
				if (this.ShowDialog(panelWindow) == true)
				{
					this.panelListControl.Update(target);
				}
			}
		}

		private void Button_Panel_Delete_Click(object sender, RoutedEventArgs e)
		{
			Button button = e.OriginalSource as Button;
			if (button != null)
			{
				ObservableCollection<DisplayPanelData> datalist = this.ListView_PanelList.DataContext as ObservableCollection<DisplayPanelData>;

				ObservableCollection<DisplayPanelData> deleteList = new ObservableCollection<DisplayPanelData>();

				string panelNames = string.Empty;
				foreach (DisplayPanelData data in datalist)
				{
					if (data.IsChecked)
					{
						// Names are joined one per line for the confirmation text, and the
						// trailing line break is trimmed, so panels A and B give "A\r\nB".
						panelNames += data.Name + "\r\n";
						deleteList.Add(data);
					}
				}
				panelNames = panelNames.TrimEnd('\r', '\n');

				if (deleteList.Count > 0)
				{
					using (MessageWindow confirm = new MessageWindow())
					{
						confirm.Owner = this;
						confirm.TextBlock_Message.Text = string.Format(Properties.Resources.MESSAGE_CONFIRM_PANEL_DELETE, panelNames);
						if (this.ShowDialog(confirm) == true)
						{
							foreach (DisplayPanelData data in deleteList)
							{
								this.panelListControl.Remove(data);
							}

							this.UpdatePanelControlButton();
						}
					}
				}
			}
		}

		private void Button_Panel_Log_Click(object sender, RoutedEventArgs e)
		{
			Button button = e.OriginalSource as Button;
			if (button != null)
			{
				ObservableCollection<DisplayPanelData> datalist = this.ListView_PanelList.DataContext as ObservableCollection<DisplayPanelData>;

				// The log viewer opens for the first checked panel, and that panel's Id must have
				// a value.
				DisplayPanelData target = null;
				foreach (DisplayPanelData data in datalist)
				{
					if (data.IsChecked)
					{
						target = data;
						break;
					}
				}

				LogViewerWindow logwindow = new LogViewerWindow();
				logwindow.Owner = this;
				logwindow.DisplayMode = LogViewerWindow.Mode.Panel;
				logwindow.Subject = target.Name;

				this.ShowDialog(logwindow, DeliverLogger.GetInstance().GetPanelLogList(target.Id.Value));
			}
		}

		private void UpdatePanelControlButton()
		{
			ObservableCollection<DisplayPanelData> datalist = this.ListView_PanelList.DataContext as ObservableCollection<DisplayPanelData>;

			// targetCount counts checked panels and disableCount counts disabled ones. With none
			// checked all four buttons are off. With one checked all four are on. With several
			// checked, only delete and connection check stay on.
			int targetCount = 0;
			int disableCount = 0;

			foreach (DisplayPanelData data in datalist)
			{
				if (data.IsChecked)
				{
					++targetCount;
				}

				if (!data.IsEnabled)
				{
					++disableCount;
				}
			}

			if (targetCount == 0)
			{
				//If nothing is selected
				this.Button_Panel_Delete.IsEnabled = false;
				this.Button_Panel_Log.IsEnabled = false;
				this.Button_Panel_Edit.IsEnabled = false;
				this.Button_ConnectionCheck.IsEnabled = false;
			}
			else if (targetCount == 1)
			{
				//Only info display
				this.Button_Panel_Delete.IsEnabled = true;
				this.Button_Panel_Log.IsEnabled = true;
				this.Button_Panel_Edit.IsEnabled = true;
				this.Button_ConnectionCheck.IsEnabled = true;
			}
			else
			{
				//Plural selection
				this.Button_Panel_Delete.IsEnabled = true;
				this.Button_Panel_Log.IsEnabled = false;
				this.Button_Panel_Edit.IsEnabled = false;
				this.Button_ConnectionCheck.IsEnabled = true;
			}


			//List allSelectCheckbox switch.
			{
				// The all-select box is ticked when checked plus disabled panels cover the whole
				// list, so 5 panels with 3 checked and 2 disabled tick it. Its Unchecked handler
				// is detached while the box is cleared. Otherwise the programmatic change would
				// call CheckAllPanel(false) and wipe the user's partial selection.
				int totalSelected = targetCount + disableCount;
				if (targetCount > 0)
				{
					if (totalSelected == datalist.Count && datalist.Count != 0)
					{
						this.CheckBox_AllSelect.IsChecked = true;
					}
					else
					{
						this.CheckBox_AllSelect.Unchecked -= this.CheckBox_AllPanel_Unchecked;
						this.CheckBox_AllSelect.IsChecked = false;
						this.CheckBox_AllSelect.Unchecked += this.CheckBox_AllPanel_Unchecked;
					}
				}
				else
				{
					this.CheckBox_AllSelect.Unchecked -= this.CheckBox_AllPanel_Unchecked;
					this.CheckBox_AllSelect.IsChecked = false;
					this.CheckBox_AllSelect.Unchecked += this.CheckBox_AllPanel_Unchecked;
				}

				// An empty panel list disables the all-select box.
				this.CheckBox_AllSelect.IsEnabled = (datalist.Count == 0) ? false : true;
			}
			//End List allSelectCheckbox Switch
		}

		private void CheckBox_PanelSelected_Checked(object sender, RoutedEventArgs e)
		{
			this.UpdatePanelControlButton();
		}

		private void CheckBox_PanelSelected_Unchecked(object sender, RoutedEventArgs e)
		{
			this.UpdatePanelControlButton();
		}

		private void CheckAllPanel(bool isCheck)
		{
			ObservableCollection<DisplayPanelData> datalist = this.ListView_PanelList.DataContext as ObservableCollection<DisplayPanelData>;

			foreach ( DisplayPanelData data in datalist)
			{
				// Select-all and clear-all skip disabled panels.
				if (data.IsChecked != isCheck)
				{
					if (data.IsEnabled)
					{
						data.IsChecked = isCheck;
					}
				}
			}
		}

		private void CheckBox_AllPanel_Checked(object sender, RoutedEventArgs e)
		{
			this.CheckAllPanel(true);
		}

		private void CheckBox_AllPanel_Unchecked(object sender, RoutedEventArgs e)
		{
			this.CheckAllPanel(false);
		}

		private void ImportPanelList()
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Title = Properties.Resources.IMPORT_TITLE;
			openFileDialog.Filter = Properties.Resources.FILE_DIALOG_PANEL_FILTER;
			if (this.ShowDialog(openFileDialog) == true)
			{
				try
				{
					// After Import, a true ImportSumState shows the panel-limit message. When it
					// is false, impotType decides: true reloads and rebinds the list, and false
					// shows the mismatch message.
					panelListControl.Import(openFileDialog.FileName);

					if(!panelListControl.ImportSumState)
					{
						if (impotType == true)
						{
							panelListControl.Load();

							ListView_PanelList.DataContext = panelListControl.GetList();

							UpdatePanelControlButton();
						}
						else
						{
							using (MessageWindow mw = new MessageWindow())
							{
								mw.Owner = this;
								mw.TextBlock_Message.Text = Properties.Resources.MESSAGE_ERROR_IMPORT_PANEL_MISSMATCH;
								mw.Button_Cancel.Visibility = Visibility.Collapsed;
								mw.ShowDialog();
							}
						}
					}
					else
					{
						using (MessageWindow window = new MessageWindow())
						{
							window.Owner = this;
							window.TextBlock_Message.Text = string.Format(Properties.Resources.MESSAGE_ERROR_PANEL_MAX, this.MAX_PANEL_COUNT);
							window.Button_Cancel.Visibility = Visibility.Collapsed;
							this.ShowDialog(window);
						}
					}
				}
				catch (Exception ex)
				{
					this.ShowErrorDialog(Properties.Resources.IMPORT_MSG_ERROR + ex.Message);
				}

			}
		}

		private object ConnectionCheck(object sender, object param, CancellationToken ct)
		{
			Deliver deliver = new Deliver();
			ObservableCollection<DisplayPanelData> panels = param as ObservableCollection<DisplayPanelData>;

			foreach (DisplayPanelData data in panels)
			{
				// Cancellation is checked before each panel. The 400 ms pause after each test sets
				// a floor of 0.4 s per panel, so five panels take at least 2 s.
				if (ct.IsCancellationRequested)
				{
					break;
				}

				bool connected = deliver.ConnectionTest(data, ct);
				Thread.Sleep(400);
				if (connected)
				{
					List<VersionTypeItem> versiontype_list = ApplicationConfig.versionTypeList;

					// The machine name reported by the test is matched against versionTypeList. In
					// Topaz mode the matching entry's VersionType must also equal "Topaz",
					// otherwise the panel is marked as a model mismatch. A connected panel whose
					// name matches no entry keeps the empty result set before the check.
					for (int i = 0; i < versiontype_list.Count; i++)
					{
						if (deliver.MachieName.Equals(versiontype_list[i].VersionName))
						{
							if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
							{
								if (versiontype_list[i].VersionType.Equals(ApplicationConfig.ModeType.Topaz.ToString()))
								{
									data.CheckConnectionResult = Properties.Resources.PANEL_CHECK_CONNECTION_OK;
								}
								else
								{
									data.CheckConnectionResult = Properties.Resources.MACHINE_MODEL_DOES_NOT_MATCH;
								}
							}
							else
							{ 
								data.CheckConnectionResult = Properties.Resources.PANEL_CHECK_CONNECTION_OK;
							}
						}
					}
				}
				else
				{
					data.CheckConnectionResult = Properties.Resources.PANEL_CHECK_CONNECTION_ERROR;
				}

				(sender as MessageWindow).Progress += 1;
			}

			return null;
		}
		#endregion
		#region Reserve Deliver Tab window

		private void InitializeReserveDeliverTab()
		{
			// One ReserveListControl is both the data context of ReserveList and the object
			// ChangeModeUI reloads.
			this.reserveListControl = new ReserveListControl();
			this.ReserveList.DataContext = this.reserveListControl;

			// Deliveries and power actions raised by ReserveModeManager are shown through
			// ReserveFired.
			ReserveModeManager.GetInstance().ReserveFired += ReserveFired;

			this.RefleshContentsListTitleBar();
		}

		private bool hasUnUsedList()
		{
			// Returns true when at least one unused reservation entry exists.
			List<ReserveData> reserveDataList = ReserveListManager.GetInstance().GetUnUsedList();

			return reserveDataList != null && reserveDataList.Count > 0;
		}

		private bool hasUsedList()
		{
			// Unused entries of both lists are added together and compared with MAX_NO. If MAX_NO
			// were 10, 6 plus 3 gives 9, which is below it and returns true.
			List<ReserveData> reserveDataList = ReserveListManager.GetInstance().GetUnUsedList();
			List<ReserveData> reserveDataListType = ReserveListManager.GetInstance().GetUnUsedListType();
			return (reserveDataList != null && (reserveDataList.Count + reserveDataListType.Count) < ReserveListManager.MAX_NO);
		}
		private bool? Add_Delivery_Reserve(ReserveData data)
		{
			bool? result;
			ReserveSettingWindow reserveSettingWindow = new ReserveSettingWindow(data);
			reserveSettingWindow.Owner = this;
			reserveSettingWindow.Title = Properties.Resources.RESERVE_SETTING_TITLE_ADD;

			// The dialog opens in Add mode. On OK the entry is saved, the contents title bar is
			// refreshed and the user is offered a switch into reserve mode.
			result = this.ShowDialog(reserveSettingWindow, ReserveSettingWindow.SettingMode.Add);

			if (result == true)
			{
				this.reserveListControl.Update(data);
				this.RefleshContentsListTitleBar();
				

				this.ConfirmChangeReserveMode();
			}

			return result;
		}
		#endregion

		/// <summary>
		/// Reserve Add button
		/// </summary>
		private void Button_Delivery_Reserve_Add_Click(object sender, RoutedEventArgs e)
		{
			// Adding from reserve mode first asks to return to normal mode; declining cancels the
			// add.
			if (ReserveModeManager.GetInstance().GetMode() == ReserveModeManager.Mode.Reserve)
			{
				using (MessageWindow window = new MessageWindow())
				{
					window.Owner = this;
					window.TextBlock_Message.Text = Properties.Resources.MESSAGE_CONFIRM_NORMAL_MODE_CHANGE;

					if (this.ShowDialog(window) != true)
					{
						return;
					}

					ReserveModeManager.GetInstance().SetMode(ReserveModeManager.Mode.Normal);
					this.ChangeModeUI();
				}
			}

			ReserveData data = new ReserveData();
			this.Add_Delivery_Reserve(data);
			this.ChangeModeUI();
		}

		/// <summary>
		/// End reserve mode button
		/// </summary>
		private void Button_End_ReserveMode_Click(object sender, RoutedEventArgs e)
		{
			ReserveModeManager.GetInstance().SetMode(ReserveModeManager.Mode.Normal);
			this.ChangeModeUI();
		}

		/// <summary>
		/// Start reserve mode button
		/// </summary>
		private void Button_Start_ReserveMode_Click(object sender, RoutedEventArgs e)
		{
			ReserveModeManager.GetInstance().SetMode(ReserveModeManager.Mode.Reserve);
			this.ChangeModeUI();
		}

		/// <summary>
		/// Copy the reserved list and add new reserved list button
		/// </summary>
		private void Button_AddReserve_Click(object sender, RoutedEventArgs e)
		{
			List<ReserveData> reserveDatas = ReserveListManager.GetInstance().GetUnUsedList();
			if (reserveDatas != null && reserveDatas.Count > 0)
			{
				// Unused entries are sorted by No ascending, and the lowest-numbered one is passed
				// to the add dialog.
				reserveDatas.Sort(delegate(ReserveData x, ReserveData y)
				{
					return x.No - y.No;
				});
				ReserveData data = reserveDatas[0];
				this.Add_Delivery_Reserve(data);
				this.ChangeModeUI();
			}
		}

		/// <summary>
		/// Edit button
		/// </summary>
		private void Button_Reserve_Edit_Click(object sender, RoutedEventArgs e)
		{
			ReserveListControl dataContext = this.ReserveList.DataContext as ReserveListControl;

			ReserveData target = null;
			// Edit, view and log all act on the first checked entry.
			foreach (ReserveData data in dataContext.List)
			{
				if (data.IsChecked)
				{
					target = data;
					break;
				}
			}

			ReserveSettingWindow reserveSettingWindow = new ReserveSettingWindow(target);
			reserveSettingWindow.Owner = this;
			reserveSettingWindow.Title = Properties.Resources.RESERVE_SETTING_TITLE_EDIT;

			if (this.ShowDialog(reserveSettingWindow, ReserveSettingWindow.SettingMode.Edit) == true)
			{
				this.reserveListControl.Update(target);
				this.RefleshContentsListTitleBar();

				this.ChangeModeUI();

				// Invoke at ContextIdle priority waits until higher-priority dispatcher work has
				// run, including the layout and render of the list ChangeModeUI just redrew. Only
				// then does it ask about reserve mode.
				Application.Current.Dispatcher.Invoke(() =>
				{
					this.ConfirmChangeReserveMode();
				}, System.Windows.Threading.DispatcherPriority.ContextIdle);
			}
		}

		/// <summary>
		/// View button
		/// </summary>
		private void Button_Reserve_View_Click(object sender, RoutedEventArgs e)
		{
			ReserveListControl dataContext = this.ReserveList.DataContext as ReserveListControl ;

			ReserveData target = null;
			foreach (ReserveData data in dataContext.List)
			{
				if (data.IsChecked)
				{
					target = data;
					break;
				}
			}

			ReserveSettingWindow reserveSettingWindow = new ReserveSettingWindow(target);
			reserveSettingWindow.Owner = this;
			reserveSettingWindow.Title = Properties.Resources.RESERVE_SETTING_TITLE_EDIT;

			this.ShowDialog(reserveSettingWindow, ReserveSettingWindow.SettingMode.View);
		}


		private void Button_Reserve_Delete_Click(object sender, RoutedEventArgs e)
		{
			ReserveListControl dataContext = this.ReserveList.DataContext as ReserveListControl;

			ObservableCollection<ReserveData> reserveDatas = new ObservableCollection<ReserveData>();
			foreach (ReserveData data in dataContext.List)
			{
				if (data.IsChecked)
				{
					reserveDatas.Add(data);
				}
			}

			using (MessageWindow confirmDialog = new MessageWindow())
			{
				confirmDialog.Owner = this;
				confirmDialog.TextBlock_Message.Text = string.Format(Properties.Resources.MESSAGE_CONFIRM_RESERVE_DELETE);
				if (this.ShowDialog(confirmDialog) == true)
				{
					// Each removed entry is unchecked first. The tab and contents title bar are
					// redrawn once, after all removals.
					foreach (ReserveData data in reserveDatas)
					{
						data.IsChecked = false;
						this.reserveListControl.Remove(data);
					}

					this.ChangeModeUI();
					this.RefleshContentsListTitleBar();
				}
			}
		}


		private void Button_Reserve_Deliver_Now_Click(object sender, RoutedEventArgs e)
		{
			ReserveListControl dataContext = this.ReserveList.DataContext as ReserveListControl;
			
			ObservableCollection<ReserveData> reserveDatas = new ObservableCollection<ReserveData>();
			foreach (ReserveData data in dataContext.List)
			{
				if (data.IsChecked)
				{
					// Entries without an Id are skipped. Each checked entry with an Id gets its
					// own DeliverNow call, in list order.
					if(data.Id != null)
						reserveDatas.Add(data);					
				}
			}

			foreach (ReserveData data in reserveDatas)
			{
				ReserveModeManager.GetInstance().DeliverNow(data);
			}
		}

		/// <summary>
		/// Server log button
		/// </summary>
		private void Button_Reserve_Log_Click(object sender, RoutedEventArgs e)
		{
			ReserveListControl dataContext = this.ReserveList.DataContext as ReserveListControl;

			ReserveData target = null;
			foreach (ReserveData data in dataContext.List)
			{
				if (data.IsChecked)
				{
					target = data;
					break;
				}
			}

			LogViewerWindow logwindow = new LogViewerWindow();
			logwindow.Owner = this;
			logwindow.DisplayMode = LogViewerWindow.Mode.Reserve;
			logwindow.Subject = target.Name;

			this.ShowDialog(logwindow, DeliverLogger.GetInstance().GetReserveLogList(target.Id.Value));
		}

		/// <summary>
		/// Redraw the reserve tab according to the mode
		/// </summary>
		private void ChangeModeUI()
		{
			// Reloads the entries and sets each toolbar button's visibility for the mode. In
			// reserve mode the select column is swapped for the check-log column. ItemsSource is
			// cleared and reassigned so the rows are regenerated, which makes their Loaded
			// handlers, which read the mode, run again.
			this.reserveListControl.Load();

			if (ReserveModeManager.GetInstance().GetMode() == ReserveModeManager.Mode.Normal)
			{
				this.Label_ReserveMode.Visibility = Visibility.Collapsed;
				this.Button_End_ReserveMode.Visibility = Visibility.Collapsed;
				this.Button_Start_ReserveMode.Visibility = Visibility.Visible;
				this.Button_Start_ReserveMode.IsEnabled = hasUsedList();
				Button_AddReserve.Visibility = Visibility.Visible;
				Button_AddReserve.IsEnabled = hasUnUsedList();
				Button_Reserve_Log.Visibility = Visibility.Visible;
				Button_Reserve_Delete.Visibility = Visibility.Visible;
				Button_Reserve_Edit.Visibility = Visibility.Visible;
				Button_Reserve_Deliver_Now.Visibility = Visibility.Visible;

				this.ReserveList.Columns[COLUMN_RESERVE_SELECT].Visibility = Visibility.Visible;
				this.ReserveList.Columns[COLUMN_RESERVE_CHECK_LOG].Visibility = Visibility.Collapsed;
			}
			else
			{
				this.Label_ReserveMode.Visibility = Visibility.Visible;
				this.Button_End_ReserveMode.Visibility = Visibility.Visible;
				this.Button_Start_ReserveMode.Visibility = Visibility.Collapsed;
				this.Button_Start_ReserveMode.IsEnabled = true;
				Button_AddReserve.Visibility = Visibility.Collapsed;
				Button_AddReserve.IsEnabled = true;
				Button_Reserve_Log.Visibility = Visibility.Collapsed;
				Button_Reserve_Delete.Visibility = Visibility.Collapsed;
				Button_Reserve_Edit.Visibility = Visibility.Collapsed;
				Button_Reserve_Deliver_Now.Visibility = Visibility.Collapsed;

				this.ReserveList.Columns[COLUMN_RESERVE_SELECT].Visibility = Visibility.Collapsed;
				this.ReserveList.Columns[COLUMN_RESERVE_CHECK_LOG].Visibility = Visibility.Visible;
			}

			// List redraw
			this.ReserveList.ItemsSource = null;
			this.ReserveList.ItemsSource = this.reserveListControl.List;

			this.UpdateReserveControlButton();
		}
		
		private void Button_For_Normal_Mode_Loaded(object sender, RoutedEventArgs e)
		{
			Button target = sender as Button;

			// In normal mode a row button is enabled when its entry has an Id. When the entry has
			// no Id, or Tag holds no entry, the button is disabled unless it is named
			// Button_Reserve_Edit, which keeps its state. In reserve mode these buttons are
			// collapsed.
			if (ReserveModeManager.GetInstance().GetMode() == ReserveModeManager.Mode.Normal)
			{
				ReserveData data = target.Tag as ReserveData;

				if (data != null)
				{
					if (data.Id == null)
					{
						if (target.Name != "Button_Reserve_Edit")
						{
							target.IsEnabled = false;

							return;
						}
					}
					else
					{
						target.IsEnabled = true;
						return;
					}
				}
				else
				{
					if (target.Name != "Button_Reserve_Edit")
					{
						target.IsEnabled = false;
						return;
					}
				}
			}
			else
			{
				target.Visibility = Visibility.Collapsed;
				return;
			}
		}

		private void Button_For_Reserve_Mode_Loaded(object sender, RoutedEventArgs e)
		{
			Button target = sender as Button;

			// Works the other way round from the normal-mode handler. The button is collapsed in
			// normal mode; in reserve mode it is enabled only for an entry with an Id.
			if (ReserveModeManager.GetInstance().GetMode() == ReserveModeManager.Mode.Normal)
			{
				target.Visibility = Visibility.Collapsed;
				return;
			}
			else
			{
				ReserveData data = target.Tag as ReserveData;

				if (data != null)
				{
					if (data.Id == null)
					{
						target.IsEnabled = false;
						return;
					}
					else
					{
						target.IsEnabled = true;
						return;
					}
				}
				else
				{
					target.IsEnabled = false;
					return;
				}
			}

		}

		private void ReserveList_Loaded(object sender, RoutedEventArgs e)
		{
			this.ChangeModeUI();
		}

		private void Label_Loaded(object sender, RoutedEventArgs e)
		{
			Label target = sender as Label;

			ReserveData data = target.Tag as ReserveData;

			// Labels of entries without an Id, or with no entry in Tag, are drawn dark gray.
			if (data != null)
			{
				if (data.Id == null)
				{
					target.Foreground = new SolidColorBrush(Colors.DarkGray);
				}
				else
				{
					target.Foreground = this.brushReserveListLabel;
				}
			}
			else
			{ 
				target.Foreground = new SolidColorBrush(Colors.DarkGray);
			}
		}

		private void CheckBox_Reserve_Loaded(object sender, RoutedEventArgs e)
		{
			CheckBox target = sender as CheckBox;

			ReserveData data = target.Tag as ReserveData;

			// The row checkbox is enabled only for an entry with an Id whose IsEnabled equals
			// IsCheckType.Enable. Both mode branches apply the same test.
			if (data != null)
			{
				if (data.Id == null)
				{
					target.IsEnabled = false;
					return;
				}
				else 
				{
					if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
					{
						if (data.IsEnabled == (int)ReserveData.IsCheckType.Enable)
						{
							target.IsEnabled = true;
							return;
						}
						else
						{
							target.IsEnabled = false;
							return;
						}
					}
					else 
					{
						if (data.IsEnabled == (int)ReserveData.IsCheckType.Enable)
						{
							target.IsEnabled = true;
							return;
						}
						else
						{
							target.IsEnabled = false;
							return;
						}
					}
				}
			}
			else
			{
				target.IsEnabled = false;
				return;
			}
		}

		private void ConfirmChangeReserveMode()
		{
			using (MessageWindow window = new MessageWindow())
			{
				window.Owner = this;
				window.TextBlock_Message.Text = Properties.Resources.MESSAGE_CONFIRM_RESERVE_MODE_CHANGE;

				// Accepting switches to reserve mode, redraws the reservation tab and moves to it.
				if (this.ShowDialog(window) == true)
				{
					ReserveModeManager.GetInstance().SetMode(ReserveModeManager.Mode.Reserve);
					this.ChangeModeUI();
					this.TabControl1.SelectedItem = this.TabItem2;
				}
			}
		}

		private void CheckBox_ReserveSelected_Checked(object sender, RoutedEventArgs e)
		{
			this.UpdateReserveControlButton();
		}

		private void CheckBox_ReserveSelected_Unchecked(object sender, RoutedEventArgs e)
		{
			this.UpdateReserveControlButton();
		}
		private void CheckBox_Reserve_AllSelect_Checked(object sender, RoutedEventArgs e)
		{
			this.CheckAllReserve(true);
		}

		private void CheckBox_Reserve_AllSelect_Unchecked(object sender, RoutedEventArgs e)
		{
			this.CheckAllReserve(false);
		}

		private void CheckAllReserve(bool isCheck)
		{
			ReserveListControl dataContext = this.ReserveList.DataContext as ReserveListControl;

			// Only entries with an Id and IsEnabled equal to Enable are changed, in either mode.
			foreach (ReserveData data in dataContext.List)
			{
				if (data.Id != null)
				{
					if (data.IsChecked != isCheck)
					{
						//With the version of Core Board, delivery completion setting can not be selected although it is not the reservation setting time.
						if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
						{
							if (data.IsEnabled == (int)ReserveData.IsCheckType.Enable)
							{
								data.IsChecked = isCheck;
							}
						}
						else
						{
							if (data.IsEnabled == (int)ReserveData.IsCheckType.Enable)
							{
								data.IsChecked = isCheck;
							}
						}
					}
				}
			}
		}

		private void Button_Reserve_Check_Log_Click(object sender, RoutedEventArgs e)
		{
			Button button = e.OriginalSource as Button;
			if (button != null)
			{
				// Row buttons carry their ReserveData in Tag, and the entry opens read-only in
				// View mode.
				ReserveData target = button.Tag as ReserveData;
				if (target != null)
				{
					ReserveSettingWindow reserveSettingWindow = new ReserveSettingWindow(target);
					reserveSettingWindow.Owner = this;
					reserveSettingWindow.Title = Properties.Resources.RESERVE_SETTING_TITLE_EDIT;
					this.ShowDialog(reserveSettingWindow, ReserveSettingWindow.SettingMode.View);
				}
			}
		}

		private void Button_Reserve_Check_Log_Loaded(object sender, RoutedEventArgs e)
		{
			Button button = e.OriginalSource as Button;
			if (button != null)
			{
				ReserveData target = button.Tag as ReserveData;
				if (target != null)
				{
					//Final delivery date -> Only when non display completion setting 
					if (target.Id != null)
					{
						// The button is visible only for an entry with an Id whose state is
						// neither DeliverComplete nor ReserveComplete. Every other case falls
						// through to collapsed.
						if (target.IsEnabled != (int)ReserveData.IsCheckType.DeliverComplete)
						{
							if (target.IsEnabled != (int)ReserveData.IsCheckType.ReserveComplete)
							{
								button.Visibility = Visibility.Visible;
								return;
							}
						}
					}
				}

				button.Visibility = Visibility.Collapsed;
			}
		}
		/// <summary>
		///List of reserve tabs "All selected" checkbox
		/// </summary>
		private void UpdateReserveControlButton()
		{
			ReserveListControl dataContext = this.ReserveList.DataContext as ReserveListControl;

			// Only entries with an Id are counted. A checked entry whose IsEnabled is Enable is a
			// target. An entry whose IsEnabled is anything else counts as disabled.
			// savedTargetCount counts targets that have an Id.
			int targetCount = 0;
			int savedTargetCount = 0;
			int disableCount = 0;
			foreach (ReserveData data in dataContext.List)
			{
				if (data.Id != null)
				{
					if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Topaz)
					{
						if (data.IsEnabled == (int)ReserveData.IsCheckType.Enable)
						{
							if (data.IsChecked)
							{
								targetCount++;

								if (data.Id != null)
								{
									savedTargetCount++;
								}
							}
						}
						else
						{
							disableCount++;
						}
					}
					else
					{
						if (data.IsEnabled == (int)ReserveData.IsCheckType.Enable)
						{
							if (data.IsChecked)
							{
								targetCount++;

								if (data.Id != null)
								{
									savedTargetCount++;
								}
							}
						}
						else
						{
							disableCount++;
						}
					}
				}
			}

			//If nothing is selected
			if (targetCount == 0)
			{
				this.Button_Reserve_Log.IsEnabled = false;
				this.Button_Reserve_Delete.IsEnabled = false;
				this.Button_Reserve_Edit.IsEnabled = false;
				this.Button_Reserve_Deliver_Now.IsEnabled = false;
			}
			else if (targetCount == 1)//Only info display
			{
				// With one target, Edit is enabled, and log, delete and deliver-now follow
				// savedTargetCount.
				this.Button_Reserve_Log.IsEnabled = savedTargetCount > 0;
				this.Button_Reserve_Delete.IsEnabled = savedTargetCount > 0;
				this.Button_Reserve_Edit.IsEnabled = true;
				this.Button_Reserve_Deliver_Now.IsEnabled = savedTargetCount > 0;
			}
			else//Plural selection
			{
				this.Button_Reserve_Log.IsEnabled = false;
				this.Button_Reserve_Delete.IsEnabled = savedTargetCount > 0;
				this.Button_Reserve_Edit.IsEnabled = false;
				this.Button_Reserve_Deliver_Now.IsEnabled = savedTargetCount > 0;
			}

			// List allSelectCheckbox switch

			int checkedTarget = (dataContext.List.Count - ReserveListManager.GetInstance().GetUnUsedList().Count);
			// The all-select range is every entry minus the unused ones: with 10 rows and 4 unused
			// it is 6. Then 2 disabled plus 4 checked reach 6 and tick the box. The Unchecked
			// handler is detached around the programmatic clearing, as on the panel tab.
			this.CheckBox_Reserve_AllSelect.IsEnabled = (checkedTarget == 0) ? false : true;

			int totalSelected = disableCount + targetCount;

			if (targetCount > 0)
			{
				if (totalSelected == checkedTarget && checkedTarget != 0)
				{
					this.CheckBox_Reserve_AllSelect.IsChecked = true;
				}
				else
				{
					this.CheckBox_Reserve_AllSelect.Unchecked -= this.CheckBox_Reserve_AllSelect_Unchecked;
					this.CheckBox_Reserve_AllSelect.IsChecked = false;
					this.CheckBox_Reserve_AllSelect.Unchecked += this.CheckBox_Reserve_AllSelect_Unchecked;
				}
			}
			else
			{
				this.CheckBox_Reserve_AllSelect.Unchecked -= this.CheckBox_Reserve_AllSelect_Unchecked;
				this.CheckBox_Reserve_AllSelect.IsChecked = false;
				this.CheckBox_Reserve_AllSelect.Unchecked += this.CheckBox_Reserve_AllSelect_Unchecked;
			}
		}

		#region Tab switching

		private bool? ConfirmNormalModeChange(TabItem tabItem)
		{
			bool? result = null;

			// Returns null when no question is needed, which is in normal mode or when the target
			// is the reservation tab. Otherwise it returns the user's answer.
			if (ReserveModeManager.GetInstance().GetMode() == ReserveModeManager.Mode.Reserve && tabItem != this.TabItem2)
			{
				result = this.ConfirmNormalModeChange();
			}

			return result;
		}

		private bool? ConfirmNormalModeChange()
		{
			bool? result = null;

			using (MessageWindow window = new MessageWindow())
			{
				window.Owner = this;
				window.TextBlock_Message.Text = Properties.Resources.MESSAGE_CONFIRM_NORMAL_MODE_CHANGE;
				result = this.ShowDialog(window);
			}

			return result;
		}

		private void OnTabControlMouseDown(object sender, InputEventArgs e)
		{
			TabItem tabItem = e.Source as TabItem;
			if (tabItem != null)
			{
				// true leaves reserve mode, selects the tab and marks the input handled. false
				// marks it handled, so the press does nothing. null lets the tab switch proceed
				// normally.
				bool? result = this.ConfirmNormalModeChange(tabItem);

				if (result == true)
				{
					ReserveModeManager.GetInstance().SetMode(ReserveModeManager.Mode.Normal);
					this.TabControl1.SelectedItem = tabItem;
					e.Handled = true;
				}
				else if (result == false)
				{
					e.Handled = true;
				}
			}
		}

		private void TabControl1_PreviewStylusDown(object sender, StylusDownEventArgs e)
		{
			// Stylus, touch and mouse presses all go through the same preview check.
			this.OnTabControlMouseDown(sender, e);
		}

		private void TabControl1_PreviewTouchDown(object sender, TouchEventArgs e)
		{
			this.OnTabControlMouseDown(sender, e);
		}

		private void TabControl1_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			this.OnTabControlMouseDown(sender, e);
		}

		private void Items_CurrentChanged(object sender, EventArgs e)
		{
			// Refreshes the reservation marks on the contents lists each time the contents tab
			// becomes current.
			if (this.TabControl1.SelectedItem == this.TabItem1)
			{
				this.RefleshContentsListReserveState();
			}
		}

		private void TabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Catches tab changes that did not come through a pointer press. After a confirmed
			// press the mode is already normal, so this returns null and does nothing. A refusal
			// puts the reservation tab back.
			if (e.AddedItems != null && e.AddedItems.Count > 0)
			{
				TabItem tabItem = e.AddedItems[0] as TabItem;
				if (tabItem != null)
				{
					bool? result = this.ConfirmNormalModeChange(tabItem);

					if (result == true)
					{
						ReserveModeManager.GetInstance().SetMode(ReserveModeManager.Mode.Normal);
						this.TabControl1.SelectedItem = tabItem;
					}
					else if (result == false)
					{
						this.TabControl1.SelectedItem = this.TabItem2;
					}
				}
			}
		}

		#endregion

		public void SetSize(double width, double height)
		{
			// Column widths are scaled by the ratio of new to old width before Width changes, so
			// going from 1000 to 1200 scales every column by 1.2.
			this.ChangeGridColumnWidth(this.Width, width);
			this.Width = width;
			this.Height = height;
		}

		/// <summary>
		/// Show the startup guidance text unless the user turned it off
		/// </summary>
		private void CheckGuidance()
		{
			// fileTime starts as now and is replaced by the guidance file's last write time.
			// notDisplay is honoured only once a previous showing has stored
			// StartupNoticeWindowInfo.
			string guidanceFilePath = string.Empty;
			DateTime fileTime = DateTime.Now;
			bool notDisplay = false;

			SettingManager settingManager = SettingManager.GetInstance();
			SettingData settingData = settingManager.GetData(false);

			if (!string.IsNullOrEmpty(settingData.StartupNoticeWindowInfo))
			{
				notDisplay = settingData.StartupNoticeWindowNotDisplay;
			}

			try
			{
				string guidanceFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), ApplicationConfig.StartupMessage);
				// The culture-specific StartupMessage_<culture>.txt in the StartupMessage folder
				// beside the executable is preferred, with StartupMessage.txt as the fallback. If
				// neither exists, nothing is shown.
				guidanceFilePath = Path.Combine(guidanceFolder, ApplicationConfig.StartupMessage + "_" + ApplicationConfig.CurrentCulture + ".txt");
				if (!File.Exists(guidanceFilePath))
				{
					guidanceFilePath = Path.Combine(guidanceFolder, ApplicationConfig.StartupMessage + ".txt");
					if (!File.Exists(guidanceFilePath))
					{
						return;
					}
				}

				if (!string.IsNullOrEmpty(settingData.StartupNoticeWindowInfo))
				{
					// The stored value is parsed only as a test. A value that is not a date throws
					// into the catch, which resets fileTime to now.
					DateTime.Parse(settingData.StartupNoticeWindowInfo);
				}

				// The round trip through ToString and Parse drops fractions of a second, matching
				// the string saved below.
				fileTime = DateTime.Parse(File.GetLastWriteTime(guidanceFilePath).ToString());
			}
			catch
			{
				fileTime = DateTime.Now;
				DeveloperLogger.Debug("Error guidance file gotten time. (DB has no definite information yet.)");
			}

			if (notDisplay)
			{
				return;
			}

			string guidanceText = null;
			try
			{
				using (StreamReader reader = new StreamReader(guidanceFilePath))
				{
					string line;
					// Each line gets Environment.NewLine appended, so the text ends with a line
					// break. An empty file leaves guidanceText null, and then nothing is shown.
					while ((line = reader.ReadLine()) != null)
					{
						guidanceText = guidanceText + line + Environment.NewLine;
					}
				}
			}
			catch (Exception ex)
			{
				DeveloperLogger.ErrorException("Error guidance file StreamReader", ex);
				return;
			}

			if (guidanceText == null)
			{
				DeveloperLogger.Debug("Error guidance file read");
				return;
			}

			NoticeMessageWindow noticeWindow = new NoticeMessageWindow();
			noticeWindow.Owner = this;
			noticeWindow.GuidanceText.Text = guidanceText;
			noticeWindow.CheckBoxGuidance.IsChecked = notDisplay;
			this.ShowDialog(noticeWindow);

			// The checkbox choice and the file time are saved after the dialog closes. A null
			// IsChecked keeps the previous opt-out.
			settingData.StartupNoticeWindowNotDisplay = noticeWindow.CheckBoxGuidance.IsChecked ?? notDisplay;
			settingData.StartupNoticeWindowInfo = fileTime.ToString();
			settingManager.Update(settingData);
		}

		#region Delivery

		private void CountDeliverTaskByStatus(List<Task> taskList, out int waitingTaskCount, out int runningTaskCount, out int finishedTaskCount)
		{
			// Created tasks count as waiting. Running, WaitingForActivation and WaitingToRun count
			// as running. Any other status, such as RanToCompletion, Faulted or Canceled, counts
			// as finished.
			waitingTaskCount = runningTaskCount = finishedTaskCount = 0;

			foreach (Task task in taskList)
			{
				if (task.Status == TaskStatus.Created)
				{
					waitingTaskCount++;
				}
				else if (task.Status == TaskStatus.Running || task.Status == TaskStatus.WaitingForActivation || task.Status == TaskStatus.WaitingToRun)
				{
					runningTaskCount++;
				}
				else
				{
					finishedTaskCount++;
				}
			}
		}

		private void StartDeliverTask(List<Task> taskList, int waitingTaskCount, int runningTaskCount)
		{
			int maxTaskCount = ApplicationConfig.NumberOfDeliveryTasks;
			// Starts as many waiting tasks as free slots allow. With NumberOfDeliveryTasks at 3,
			// one running and five waiting, two start. When running tasks already fill the slots,
			// startCount is zero or below and the loop ends at once.
			int startCount = Math.Min(maxTaskCount - runningTaskCount, waitingTaskCount);
			int startedCount = 0;

			foreach (Task task in taskList)
			{
				if (startedCount >= startCount)
				{
					break;
				}

				if (task.Status == TaskStatus.Created)
				{
					// After Start, the loop polls for Running up to 300 times at 10 ms, about 3 s.
					// Once the task is seen running it sleeps another 100 ms. A task that finishes
					// before it is seen Running keeps the loop going for the full 3 s.
					task.Start();

					// Wait until the task is running
					for (int i = 0; i < 300; i++)
					{
						if (task.Status == TaskStatus.Running)
						{
							Thread.Sleep(100);
							break;
						}
						Thread.Sleep(10);
					}

					startedCount++;
				}
			}
		}

		private object Deliver(object sender, object param, CancellationToken ct)
		{
			ReserveData data = param as ReserveData;
			List<DeliverLogData> result = new List<DeliverLogData>();
			List<Task> taskList = new List<Task>();

			try
			{
				// Panel ids are copied and sorted, so tasks are created and started in ascending
				// id order. Each panel gets its own Deliver instance and Task.
				List<int> panelIds = data.PanelIds.ToList();
				panelIds.Sort();

				if (panelIds.Count > 0)
				{
					foreach (int panelId in panelIds)
					{
						Deliver deliver = new Deliver();
						Task task = new Task(() =>
						{
							// Each task inserts its panel's row at the top of the window's
							// DeliverInfoList through that window's dispatcher. SendToPanel then
							// reports progress through the window's two callbacks.
							MessageWindow messageWindow = sender as MessageWindow;
							DeliverPanelData panelData = DeliverPanelManager.GetInstance().GetPanelData(panelId);
							MessageWindow.DeliverInfo deliverInfo = new MessageWindow.DeliverInfo(panelId, panelData.Name, string.Empty);

							messageWindow.Dispatcher.BeginInvoke((Action)(() =>
							{
								messageWindow.DeliverInfoList.Insert(0, deliverInfo);
							}));

							// Several tasks add to this shared result list while running in
							// parallel, so each adds under its lock.
							DeliverLogData log = deliver.SendToPanel(data, panelId, ct, messageWindow.onProgressMessageUpdated, messageWindow.onProgressPercentUpdated);
							lock (result)
							{
								result.Add(log);
							}

							// Progress is raised through a blocking Invoke on the window's
							// dispatcher, once per finished panel.
							messageWindow.Dispatcher.Invoke(() =>
							{
								messageWindow.Progress += 1;
							});
						}, ct);

						taskList.Add(task);
					}

					// Polls every 100 ms and starts waiting tasks as slots free up, until every
					// task has a finished status.
					while (true)
					{
						int waitingTaskCount = 0;
						int runningTaskCount = 0;
						int finishedTaskCount = 0;

						this.CountDeliverTaskByStatus(taskList, out waitingTaskCount, out runningTaskCount, out finishedTaskCount);
						this.StartDeliverTask(taskList, waitingTaskCount, runningTaskCount);

						if (finishedTaskCount == taskList.Count)
						{
							break;
						}

						Thread.Sleep(100);
					}
				}
				else
				{
					// With no panels, a single not-delivered result is returned after a 400 ms
					// pause.
					result.Add(new Deliver().GetNotDeliverPanelResult(data));
					Thread.Sleep(400);
				}
			}
			catch (Exception ex)
			{
				// Errors are logged, and whatever logs were collected so far are still returned.
				DeveloperLogger.ErrorException(string.Empty, ex);
			}

			return result;
		}

		private object ControlPower(object sender, object param, CancellationToken ct)
		{
			try
			{
				PowerControlData data = param as PowerControlData;

				// The countdown text depends on the type; any other type gets an empty message.
				string message = string.Empty;
				if (data.Type == PowerControlData.Types.Shutdown)
				{
					message = Properties.Resources.MESSAGE_COUNTDOWN_SHUTDOWN;
				}
				else if (data.Type == PowerControlData.Types.Reboot)
				{
					message = Properties.Resources.MESSAGE_COUNTDOWN_REBOOT;
				}

				// Count down 30 seconds
				int count = 0;
				// Counts down 30 seconds, showing 30, 29 and so on down to 1, once per second. The
				// text is formatted inside a blocking Invoke, so count is read before it
				// increments. Cancelling leaves count below 30, and no power action is taken.
				while (count < 30)
				{
					Application.Current.Dispatcher.Invoke(() =>
					{
						(sender as MessageWindow).TextBlock_Message.Text = string.Format(message, 30 - count);
					});

					if (ct.IsCancellationRequested)
					{
						break;
					}

					Thread.Sleep(1000);
					count++;
				}

				// Only a countdown that reached 30 leads to the shutdown or reboot call.
				if (count >= 30)
				{
					if (data.Type == PowerControlData.Types.Shutdown)
					{
						PowerUtility.Shutdown();
					}
					else if (data.Type == PowerControlData.Types.Reboot)
					{
						PowerUtility.Reboot();
					}
				}
			}
			catch (Exception ex)
			{
				DeveloperLogger.ErrorException(string.Empty, ex);
			}

			return null;
		}

		private void ReserveFired(object sender, object data)
		{
			// A ReserveData opens a delivery progress window that runs Deliver, with one progress
			// step per panel and the panel list shown. Redeliveries use their own title and
			// message.
			if (data is ReserveData)
			{
				ReserveData reserveData = data as ReserveData;

				using (MessageWindow window = new MessageWindow())
				{
					string title = Properties.Resources.CONTENTS_DELIVER_PROGRESS_TITLE;
					string message = Properties.Resources.CONTENTS_DELIVER_PROGRESS_MESSAGE;

					if (reserveData.IsReDeliver)
					{
						title = Properties.Resources.CONTENTS_REDELIVER_PROGRESS_TITLE;
						message = Properties.Resources.CONTENTS_REDELIVER_PROGRESS_MESSAGE;
					}

					window.Owner = this;
					window.Label_Title.Content = title;
					window.Label_Title.Background = this.brushProgressTitle;
					window.TextBlock_Message.Text = string.Format(message, reserveData.ContentsListName);
					window.Button_OK.Visibility = Visibility.Collapsed;
					window.BackgroundTask += this.Deliver;
					window.Label_ProgressTitle.Content = Properties.Resources.PROGRESS_FINISH_DELIVER_PANEL;
					window.ProgressMax = reserveData.PanelIds.Count;
					window.IsListShowing = true;

					this.ShowDialog(window, reserveData);

					List<DeliverLogData> deliverLogs = window.BackgroundTaskResult as List<DeliverLogData>;

					//Normal log output
					if (!reserveData.Id.HasValue)
					{
						// For a ReserveData without an Id, DeliverSettingDialog is opened with the
						// delivery logs after the progress window closes.
						DeliverSettingDialog deliverSettingDialog = new DeliverSettingDialog(reserveData, deliverLogs);
						deliverSettingDialog.Owner = this;
						this.ShowDialog(deliverSettingDialog);
					}
				}
			}
			else if (data is PowerControlData)
			{
				PowerControlData powerControlData = data as PowerControlData;

				using (MessageWindow window = new MessageWindow())
				{
					window.Owner = this;
					window.Label_Title.Content = Properties.Resources.APPLICATION_TITLE;
					window.Button_OK.Visibility = Visibility.Collapsed;
					window.BackgroundTask += this.ControlPower;
					window.IsSpinnerShowing = false;

					// ActiveWindow gets the application main window's handle before the countdown
					// window opens without a spinner.
					HwndSource hwndSource = (HwndSource)PresentationSource.FromVisual(Application.Current.MainWindow);
					ViewUtility.ActiveWindow(hwndSource.Handle);

					this.ShowDialog(window, powerControlData);
				}
			}
		}

		#endregion

		private void Button_Setting_Click(object sender, RoutedEventArgs e)
		{
			// In normal mode the settings open at once. In reserve mode they open only after the
			// user confirms leaving it, and then the mode is set back to normal and the
			// reservation tab is redrawn.
			bool canOpenSetting = ReserveModeManager.GetInstance().GetMode() == ReserveModeManager.Mode.Normal
				|| (ReserveModeManager.GetInstance().GetMode() == ReserveModeManager.Mode.Reserve && this.ConfirmNormalModeChange() == true);

			if (canOpenSetting)
			{
				if (ReserveModeManager.GetInstance().GetMode() == ReserveModeManager.Mode.Reserve)
				{
					ReserveModeManager.GetInstance().SetMode(ReserveModeManager.Mode.Normal);
					this.ChangeModeUI();
				}

				Button button = e.OriginalSource as Button;
				if (button != null)
				{
					SettingManager settingManager = SettingManager.GetInstance();
					SettingData settingData = settingManager.GetData(false);

					string copyright = "-";
					object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
					if (attributes != null && attributes.Length > 0)
					{
						copyright = ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
					}

					ApplicationSettingWindow settingWindow = new ApplicationSettingWindow();
					settingWindow.Owner = this;
					settingWindow.CheckBox_StartUp.IsChecked = settingData.StartupNoticeWindowNotDisplay;
					settingWindow.CheckBox_Reserve.IsChecked = settingData.StartupReserveWindow;
					settingWindow.CheckBox_PowerControlEnable.IsChecked = settingData.PowerControlEnable;

					if (settingData.PowerControlType == (int)PowerControlData.Types.Shutdown)
					{
						settingWindow.RadioButton_Shutdown.IsChecked = true;
					}
					else if (settingData.PowerControlType == (int)PowerControlData.Types.Reboot)
					{
						settingWindow.RadioButton_Reboot.IsChecked = true;
					}

					if (settingData.StartUpPowerSupply == 1)
					{
						settingWindow.CheckBox_PowerSupply.IsChecked = true;
					}

					// Hours and minutes are formatted with two digits before being used as the
					// selected value, so 7 becomes "07".
					settingWindow.ComboBox_PowerControl_Hour.SelectedValue = settingData.PowerControlDateHour.ToString("D2");
					settingWindow.ComboBox_PowerControl_Minutes.SelectedValue = settingData.PowerControlDateMinutes.ToString("D2");
					settingWindow.CheckBox_StartupWhenLogOn.IsChecked = settingData.StartupWhenLogOn;
					settingWindow.CheckBox_AdjustPanelDate.IsChecked = settingData.AdjustPanelDate;
					settingWindow.AppInfo.Text = string.Concat(Properties.Resources.APPLICATION_TITLE, "  Ver ", Assembly.GetExecutingAssembly().GetName().Version, Environment.NewLine, copyright);

					this.ShowDialog(settingWindow);
				}

				this.ew.FocusedIconImage(this.selectedContentsListID);
			}

			// These reloads run whether or not the settings window opened. The skin is reapplied,
			// the lists are reloaded with GetAllList(true), and the contents and panel tabs are
			// rebuilt before the reservation tab is redrawn.
			this.VersionSwitchSkin();
			ContentsListManager.GetInstance().GetAllList(true);
			this.InitializeContentsListTab();
			this.InitializePanelListTab();
			this.ChangeModeUI();
		}

		/// <summary>
		/// Switch the skin according to the mode
		/// </summary>
		private void VersionSwitchSkin()
		{
			SolidColorBrush tabBrush = new SolidColorBrush();

			// Colorado2 loads the TabStyle and Images dictionaries with its own tab colour. Every
			// other mode loads the Topaz dictionaries and colour and shows Topaz_ListImage. Each
			// call appends its dictionaries to MergedDictionaries.
			if (ApplicationConfig.CurrentModeType == ApplicationConfig.ModeType.Colorado2)
			{
				string tabStylePath = "../ResourceDictionary/TabStyle.xaml";
				string imagesPath = "../ResourceDictionary/Images.xaml";
				ResourceDictionary tabStyle = Application.LoadComponent(new Uri(tabStylePath, UriKind.Relative)) as ResourceDictionary;
				ResourceDictionary images = Application.LoadComponent(new Uri(imagesPath, UriKind.Relative)) as ResourceDictionary;
				this.Resources.MergedDictionaries.Add(tabStyle);
				this.Resources.MergedDictionaries.Add(images);

				tabBrush.Color = (Color)ColorConverter.ConvertFromString("#FF6FA6D3");
				this.TabItem1.Background = tabBrush;
				this.TabItem2.Background = tabBrush;
				this.TabItem3.Background = tabBrush;
				this.TabControl1.Background = tabBrush;
				this.SettingBackGround.Background = tabBrush;
				this.ExitBackGround.Background = tabBrush;

				this.TextBlockNoContents.Text = Properties.Resources.MESSAGE_DRAG_AND_DROP_HERE;
				this.Topaz_ListImage.Visibility = Visibility.Collapsed;
				return;
			}

			string topazTabStylePath = "../ResourceDictionary/Topaz_TabStyle.xaml";
			string topazImagesPath = "../ResourceDictionary/Topaz_Images.xaml";
			ResourceDictionary topazTabStyle = Application.LoadComponent(new Uri(topazTabStylePath, UriKind.Relative)) as ResourceDictionary;
			ResourceDictionary topazImages = Application.LoadComponent(new Uri(topazImagesPath, UriKind.Relative)) as ResourceDictionary;
			this.Resources.MergedDictionaries.Add(topazTabStyle);
			this.Resources.MergedDictionaries.Add(topazImages);

			tabBrush.Color = (Color)ColorConverter.ConvertFromString("#5FBFCD");
			this.TabItem1.Background = tabBrush;
			this.TabItem2.Background = tabBrush;
			this.TabItem3.Background = tabBrush;
			this.TabControl1.Background = tabBrush;
			this.SettingBackGround.Background = tabBrush;
			this.ExitBackGround.Background = tabBrush;

			this.TextBlockNoContents.Text = Properties.Resources.MESSAGE_DRAG_AND_DROP_HERE_TOPAZ;
			this.Topaz_ListImage.Visibility = Visibility.Visible;
		}

		private void Button_App_Exit_Click(object sender, RoutedEventArgs e)
		{
			Button button = e.OriginalSource as Button;
			if (button != null)
			{
				// Closing runs OnClosed, which saves the window size and state.
				this.Close();
			}
		}

		/// <summary>
		/// Show a dialog with the overlay displayed over the main window
		/// </summary>
		private bool? ShowDialog(object window, object param = null)
		{
			bool? result = null;

			// The Canvas_Hollow overlay stays visible for the whole modal call and is hidden after
			// it returns.
			this.Canvas_Hollow.Visibility = Visibility.Visible;

			// Each dialog type is shown through its own ShowDialog overload, with the branches
			// tested in order. A MessageWindow or ReserveSettingWindow without param, like any
			// other Window, falls through to the plain Window.ShowDialog branch. An object
			// matching no branch gives null.
			if (window is MessageWindow && param != null)
			{
				result = (window as MessageWindow).ShowDialog(param);
			}
			else if (window is OpenFileDialog)
			{
				result = (window as OpenFileDialog).ShowDialog();
			}
			else if (window is SaveFileDialog)
			{
				result = (window as SaveFileDialog).ShowDialog();
			}
			else if (window is ReserveSettingWindow && param != null)
			{
				result = (window as ReserveSettingWindow).ShowDialog((ReserveSettingWindow.SettingMode)param);
			}
			else if (window is LogViewerWindow && param != null)
			{
				// The parameter is expected to be the log list; anything else reaches the viewer
				// as null through the as-cast.
				result = (window as LogViewerWindow).ShowDialog(param as List<DeliverLogData>);
			}
			else if (window is CommonOpenFileDialog)
			{
				result = (window as CommonOpenFileDialog).ShowDialog();
			}
			else if (window is OpenFolderConfirmDialog)
			{
				result = (window as OpenFolderConfirmDialog).ShowDialog();
			}
			else if (window is NoticeMessageWindow)
			{
				result = (window as NoticeMessageWindow).ShowDialog();
			}
			else if (window is Window)
			{
				result = (window as Window).ShowDialog();
			}

			this.Canvas_Hollow.Visibility = Visibility.Collapsed;

			return result;
		}

		private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Zero widths are skipped, so the ratio never divides by zero or scales columns to
			// zero.
			if (e.WidthChanged && e.NewSize.Width > 0 && e.PreviousSize.Width > 0)
			{
				this.ChangeGridColumnWidth(e.PreviousSize.Width, e.NewSize.Width);
			}
		}

		private void ChangeGridColumnWidth(double previousWindowWidth, double newWindowWidth)
		{
			double ratio = newWindowWidth / previousWindowWidth;
			this.ChangeGridColumnWidth(this.ListView_PanelList, ratio);
			this.ChangeGridColumnWidth(this.ReserveList, ratio);
		}

		private void ChangeGridColumnWidth(DataGrid dataGrid, double ratio)
		{
			foreach (DataGridColumn column in dataGrid.Columns)
			{
				// Each column is scaled by ratio and clamped between its MinWidth and MaxWidth,
				// then set in pixels. A 100-pixel column scaled by 1.2 becomes 120 unless MaxWidth
				// is smaller.
				double width = column.Width.Value;
				double newWidth = width * ratio;
				newWidth = Math.Min(newWidth, column.MaxWidth);
				newWidth = Math.Max(newWidth, column.MinWidth);
				column.Width = new DataGridLength(newWidth, DataGridLengthUnitType.Pixel);
			}
		}

		private void Window_SourceInitialized(object sender, EventArgs e)
		{
			double workAreaWidth = SystemParameters.WorkArea.Width;
			double workAreaHeight = SystemParameters.WorkArea.Height;

			// A window larger than the work area in either direction is moved to the top-left
			// corner.
			if (this.Width > workAreaWidth || this.Height > workAreaHeight)
			{
				this.Left = 0;
				this.Top = 0;
			}
		}

		private void AdjustWindowSize()
		{
			double scaleX = 1;
			double scaleY = 1;
			int width = Convert.ToInt32(this.Width);
			int height = Convert.ToInt32(this.Height);
			int minWidth = Convert.ToInt32(this.MinWidth);
			int minHeight = Convert.ToInt32(this.MinHeight);

			PresentationSource source = PresentationSource.FromVisual(this);
			if (source != null)
			{
				// TransformFromDevice holds the inverse DPI scale. At 150 % it is about 0.667, so
				// a width of 1200 becomes 800, and the minimum sizes shrink the same way. Without
				// a PresentationSource the sizes are only rounded to whole numbers.
				scaleX = source.CompositionTarget.TransformFromDevice.M11;
				scaleY = source.CompositionTarget.TransformFromDevice.M22;
				width = (int)(this.Width * scaleX);
				height = (int)(this.Height * scaleY);
				minWidth = (int)(this.MinWidth * scaleX);
				minHeight = (int)(this.MinHeight * scaleY);
			}

			this.Width = width;
			this.Height = height;
			this.MinWidth = minWidth;
			this.MinHeight = minHeight;
		}
	}
}
