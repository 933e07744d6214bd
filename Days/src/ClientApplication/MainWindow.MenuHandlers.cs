/*
 * Holds the main window's menu and command handlers: editing a shoot date, the two hide filters,
 * the sidebar, preview and property pane toggles, the settings dialog, the OSD, the import-history
 * calendar and search bars, help links, new albums and file registration. The handlers share state
 * kept in GD under LrdGlobalConst keys (GenericPage, ViewPage, CurrentSideBar), which the settings
 * pages and the menu checks read and write. ShowSetting must load the poster-frame position into
 * the generic page before the dialog opens, because after it closes the page value is compared
 * with the player setting to decide whether thumbnails are rebuilt. File registration goes through
 * oTask as queued commands whose UI events drive the progress bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Management;
using System.ServiceModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using System.Web;

using System.Windows.Forms;

using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using System.Drawing;

using System.Windows.Shell;

using System.Diagnostics;
using System.Runtime.InteropServices;

using Days.LrdUtility;
using Days.Tools;

using Days.JalveRio;
using Days.LrdImageItem;
using Days.SettingWindow;

using Days.LrdConstant;
using Days.LrdGlobalDataName;

using Days.QueuedCommand;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;

using System.Reflection;

namespace Days.ClientApplication
{
	/// <summary>
	/// MainWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Collects the selected items that carry a valid asset GUID and wraps their GUIDs in an
		/// ILrdAssetIDVector, which is disposed when the using block ends. The vector goes to the
		/// overload of EditShootDate. When no item qualifies, nothing happens.
		/// </summary>
		private void EditShootDate(object sender, RoutedEventArgs e)
		{
			List<ImageFile> ImageFiles = GetValidGuidImageFiles(GetCurrentSelectionItems());
			if (ImageFiles != null && ImageFiles.Count > 0)
			{
				using (var vec = new ILrdAssetIDVector(ImageFiles.Select(p => { return p.Guid; }).ToArray()))
				{
					EditShootDate(vec);
				}
			}
		}

		/// <summary>
		/// Returning early leaves CanExecute at its default of false. This happens while full
		/// screen intersects or while the file-system sidebar is active. Otherwise the command is
		/// enabled only for a selection of exactly one item that holds a valid GUID image file.
		/// </summary>
		private void CanEditShootDate(object sender, CanExecuteRoutedEventArgs e)
		{
			if (IsFullScreenAndIntersect || ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.FileSystem))
			{
				return;
			}

			var values = GetCurrentSelectionItems();
			if (IsContainValidGuidImageFile(values) && values.Count == 1)
			{
				e.CanExecute = true;
			}
		}

		// UI表示変更
		private void DisplayChick(object sender, RoutedEventArgs e)
		{
			// The flag is flipped first so that the thumbnail refresh and the asset count that
			// follow see the new filter state.
			DisplayChickSub();

			UpdateThumbnailView(null);

			SetNumberOfAsset(223);
		}

		/// <summary>
		/// Toggles bNonDisplay on the generic page and mirrors it in MenuDisplay. Switching it on
		/// also clears bOnlyNonDisplay and its menu check, so both filters are never left on
		/// together. Switching it off leaves the other flag as it is. Example: with false/true it
		/// becomes true/false, and with true/false it becomes false/false. Does nothing when no
		/// generic page is stored.
		/// </summary>
		private void DisplayChickSub()
		{
			if (GD[LrdGlobalConst.GenericPage] == null)
			{
				return;
			}

			// Both flags are read before anything changes, so the branch below works on the old
			// state.
			bool bOld = ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).bNonDisplay;
			bool bOldOs = ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).bOnlyNonDisplay;

			if (bOld)
			{
				MenuDisplay.IsChecked = false;
				((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).bNonDisplay = false;
				return;
			}

			else
			{
				MenuDisplay.IsChecked = true;
				((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).bNonDisplay = true;
				if (bOldOs)
				{
					MenuOnlyDisplay.IsChecked = false;
					((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).bOnlyNonDisplay = false;
				}
			}
		}

		// 未使用Onlyチェック時
		private void DisplayOnlyChick(object sender, RoutedEventArgs e)
		{
			DisplayOnlyCheckSub();

			UpdateThumbnailView(null);

			SetNumberOfAsset(223);
		}

		/// <summary>
		/// Mirrors DisplayChickSub with the roles swapped: turning bOnlyNonDisplay on switches
		/// bNonDisplay and MenuDisplay off, and turning it off touches nothing else.
		/// </summary>
		private void DisplayOnlyCheckSub()
		{
			if (GD[LrdGlobalConst.GenericPage] == null)
			{
				return;
			}

			if (GD[LrdGlobalConst.GenericPage] == null)
			{
				return;
			}
			bool bOldOs = ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).bOnlyNonDisplay;
			bool bOld = ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).bNonDisplay;

			if (bOldOs)
			{
				MenuOnlyDisplay.IsChecked = false;
				((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).bOnlyNonDisplay = false;
				return;
			}
			else
			{
				MenuOnlyDisplay.IsChecked = true;
				((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).bOnlyNonDisplay = true;
				if (bOld)
				{
					MenuDisplay.IsChecked = false;
					((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).bNonDisplay = false;
				}
			}
		}

		/// <summary>
		/// IsChecked on these toolbar items is a string. It is compared without regard to case, so
		/// "True" becomes "false", and "false" or null becomes "true". Any other text is left
		/// unchanged. MenuPreviewClick and MenuPropertyClick follow the same rule.
		/// </summary>
		private void MenuSidebarClick(object sender, RoutedEventArgs e)
		{
			if (string.Compare(ToolbarSidebar.IsChecked, "true", true, CultureInfo.CurrentCulture) == 0)
			{
				ToolbarSidebar.IsChecked = "false";
			}
			else if ((string.Compare(ToolbarSidebar.IsChecked, "false", true, CultureInfo.CurrentCulture) == 0) || (ToolbarSidebar.IsChecked == null))
			{
				ToolbarSidebar.IsChecked = "true";
			}
		}

		private void MenuPreviewClick(object sender, RoutedEventArgs e)
		{
			if (string.Compare(ToolbarPreview.IsChecked, "true", true, CultureInfo.CurrentCulture) == 0)
			{
				ToolbarPreview.IsChecked = "false";
			}
			else if ((string.Compare(ToolbarPreview.IsChecked, "false", true, CultureInfo.CurrentCulture) == 0) || (ToolbarPreview.IsChecked == null))
			{
				ToolbarPreview.IsChecked = "true";
			}
		}

		private void MenuPropertyClick(object sender, RoutedEventArgs e)
		{
			if (string.Compare(ToolbarProperty.IsChecked, "true", true, CultureInfo.CurrentCulture) == 0)
			{
				ToolbarProperty.IsChecked = "false";
			}
			else if ((string.Compare(ToolbarProperty.IsChecked, "false", true, CultureInfo.CurrentCulture) == 0) || (ToolbarProperty.IsChecked == null))
			{
				ToolbarProperty.IsChecked = "true";
			}
		}

		private void CanShowProperty(object sender, CanExecuteRoutedEventArgs e)
		{
			// IsNormalScreen is consulted only when MinWidth is at least 980; below that,
			// CanExecute keeps its default.
			if (this.MinWidth >= 980)
			{
				IsNormalScreen(sender, e);
			}
		}

		//Setting
		private void ShowSetting(ref SettingMenu window)
		{
			// Positions the settings dialog, shows it modally and then applies its results. It
			// saves settings to XML, refreshes the import-destination label, the drop-frame state
			// and movie poster-frame thumbnails. The dialog is passed by ref so that the caller's
			// variable is set to null after it closes.
			window.Owner = this;

			// When maximized, the dialog is centred on the screen that holds this window, one
			// caption height below its top. Screen bounds are in device pixels and are divided by
			// DpiX/96. Example: at 144 DPI the gain is 1.5, so a screen 2880 wide at Left 0 has
			// its centre at 960 units.
			if (WindowState == WindowState.Maximized)
			{
				Screen nowScreen = ScreenClass.CurrentScreen(this);
				System.Drawing.Rectangle r = nowScreen.Bounds;

				WindowInteropHelper winHelper = new WindowInteropHelper(System.Windows.Application.Current.MainWindow);
				System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(winHelper.Handle);
				double dpiGainX = 1.0;
				// A zero DpiX keeps the gain at 1.0, which avoids dividing by zero.
				if (g.DpiX != 0.0f)
				{
					dpiGainX = g.DpiX / 96.0f;
				}

				window.Left = (r.Left / dpiGainX) + (r.Width / dpiGainX / 2) - (window.Width / 2);
				window.Top = (r.Top / dpiGainX) + (System.Windows.Forms.SystemInformation.CaptionHeight / dpiGainX);
			}
			else
			{
				// In a normal window the dialog is centred on this window's horizontal middle and
				// placed below the caption, the frame border and 3 more units. Example: Left 100,
				// Width 800 and dialog width 400 give window.Left = 100 + 400 - 200 = 300.
				double x = Left;
				double y = Top;

				x += (this.Width / 2.0);

				System.Windows.Point pos = new System.Windows.Point(x, y);
				window.Left = pos.X - (window.Width / 2);
				window.Top = pos.Y + System.Windows.Forms.SystemInformation.CaptionHeight + System.Windows.Forms.SystemInformation.FrameBorderSize.Height + 3;
			}

			// ulong.MaxValue from the player settings means the poster frame is disabled. Any
			// other value is stored on the page as an int frame number.
			var pageD = ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]);
			if (MediaApplicationSettings != null)
			{
				var v = MediaApplicationSettings.GetPosterFramePosition();
				bool bEnable = !((ulong)v == ulong.MaxValue);
				pageD.bEnablePosterFrame = bEnable;
				if (bEnable)
				{
					pageD.nPosterFrame = (int)v;
				}
			}

			// [RD] 設定表示
			try
			{
				// swShowed refers to the dialog only while ShowDialog is running.
				swShowed = window;

				window.ShowDialog();

				swShowed = null;
			}
			catch (Exception)
			{
			}

			// [RD] 設定ファイル保存
			var ls = new LrdSerialize();
			// Reached whether ShowDialog returned normally or threw.
			ls.SaveXml();

			window = null;

			// [RD] ドロップフレームの更新
			if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.FileSystem)
			{
				UpdateImportdestinationLabel();
			}

			// SetDropFrame runs only when the setting differs from what GD.PL reports, and it
			// receives the viewed image files.
			bool nDrop = IsDropFrame();
			if (nDrop != GD.PL.GetDropFrame())
			{
				GD.PL.SetDropFrame(nDrop, GetViewdImageFile());
			}

			if (MediaApplicationSettings != null)
			{
				// The page state is encoded back into the same form: MaxValue when disabled,
				// otherwise nPosterFrame. The rest runs only if this differs from the player's
				// position. The new value is set on a background task, and the continuation then
				// runs on the UI thread captured here.
				ulong nTempPosterFrame = ulong.MaxValue;
				if (pageD.bEnablePosterFrame)
				{
					nTempPosterFrame = (ulong)pageD.nPosterFrame;
				}

				if (nTempPosterFrame != MediaApplicationSettings.GetPosterFramePosition())
				{
					GD.TaskStart(Task.Factory.StartNew((arg) =>
					{
						var x = (ulong)arg;
						MediaApplicationSettings.SetPosterFramePosition(x);
					}, nTempPosterFrame), MethodBase.GetCurrentMethod().Name)
						.ContinueWith((Task<bool> res) =>
						{
							// Movies in the current view get their thumbnails reset and their
							// paths refreshed first, then go back to thumclass for regeneration.
							var videoList = GetViewdImageFile().Where(p => p != null && p.mediaType == MediaType.Movie);

							if (videoList != null && videoList.Count() > 0)
							{
								foreach (var s in videoList)
								{
									s.ResetBitmapThumbanil(false);
									s.ThumbNailpathUpdate();
								}

								if (thumclass != null)
								{
									thumclass.AddList(videoList.ToList(), true);
								}
							}

							// videoList is passed as task state, so the parallel pass below resets
							// only movies that are not in the current view.
							GD.TaskStart(Task.Factory.StartNew((arg) =>
							{
								IEnumerable<ImageFile> list = arg as IEnumerable<ImageFile>;
								if (GD.PL == null || list == null)
								{
									return;
								}

								lock (GD.PL.addlock)
								{
									// Checked again after taking addlock, because the first check
									// ran without the lock.
									if (GD.PL == null)
									{
										return;
									}

									GD.PL.AsParallel()
										.Where(p => p != null && p.mediaType == MediaType.Movie && !list.Contains(p))
										.ForAll(item =>
										{
											if (item != null)
											{
												item.ResetBitmapThumbanil(false);
											}
										});
								}
							}, videoList), MethodBase.GetCurrentMethod().Name);
						}, TaskScheduler.FromCurrentSynchronizationContext());
				}
			}
		}

		/// <summary>
		/// Maps the ViewPage OSD size to a font size: S gives small, M gives medium and any other
		/// value gives large. eNone overrides this when the audio-level OSD is turned off. The
		/// parameters go to the given player, or to GetPlayerInstance() when none is given.
		/// </summary>
		private void UpdatePreviewForOSD(ILrdMediaPlayer player = null)
		{
			uint nSize = 0;
			if (((ViewPageDlg)GD[LrdGlobalConst.ViewPage]).OSDSize == (int)OSD_SIZE.OSD_SIZE_S)
			{
				nSize = (uint)LrdVideoOverlayOsdstring.EOSDFontSize.eSmallSize;
			}
			else if (((ViewPageDlg)GD[LrdGlobalConst.ViewPage]).OSDSize == (int)OSD_SIZE.OSD_SIZE_M)
			{
				nSize = (uint)LrdVideoOverlayOsdstring.EOSDFontSize.eMediumSize;
			}
			else
			{
				nSize = (uint)LrdVideoOverlayOsdstring.EOSDFontSize.eLargeSize;
			}

			if (((ViewPageDlg)GD[LrdGlobalConst.ViewPage]).bDisplayAudioLevelOSD == false)
			{
				nSize = (uint)LrdVideoOverlayOsdstring.EOSDFontSize.eNone;
			}

			if (player == null)
			{
				GetPlayerInstance().SetOSDParameter((uint)((ViewPageDlg)GD[LrdGlobalConst.ViewPage]).OSDPosition, nSize, IsDropFrame(), 0, 0);
			}
			else
			{
				player.SetOSDParameter((uint)((ViewPageDlg)GD[LrdGlobalConst.ViewPage]).OSDPosition, nSize, IsDropFrame(), 0, 0);
			}

			// BeginInvoke only queues the redraw, so this method returns before the zebra and the
			// timecode are drawn.
			System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				UpdateZebra();

				// OSD設定では描画が更新されないため更新
				pmain.UpdateTimecode();
			}));
		}

		private void MenuSetting(PageType type)
		{
			// Opens the settings dialog on the given tab. The callbacks are wired before it is
			// shown so that its pages can refresh the main window while it is still open.
			var setting = new SettingMenu(type);

			// Tab変更による画面更新
			setting.UpdateViewForChangeSetting = UpdateThumbnailView;
			setting.UpdateCount = SetNumberOfAsset;
			setting.SetTheNumberOfPagMenu = SetTheNumberOfPageMain;
			setting.SetHistNumberOfSidebar = SetHistoryNumber;
			setting.UpdatePreviewWindow = UpdatePreviewForOSD;
			setting.SetFullScreenPosition = SetFullScreenPosition;

			// ShowSetting returns only after the modal dialog has closed and its settings have
			// been applied, so the steps below see the final values.
			ShowSetting(ref setting);
			// Tags renamed or deleted on the Tag page (TagPage) leave the properties pane: it shows the selected clips again.
			RefreshTagsAfterUpdate();
			// フルスクリーン表示があった場合、最前面に置く
			if (FullScreenWindow != null)
			{
				FullScreenWindow.Topmost = true;
			}
		}

		private void MenuSettingGeneric(object sender, RoutedEventArgs e)
		{
			MenuSetting(PageType.Generic);
		}

		private void MenuSettingView(object sender, RoutedEventArgs e)
		{
			MenuSetting(PageType.View);
		}

		private void MenuSettingImport(object sender, RoutedEventArgs e)
		{
			MenuSetting(PageType.Import);
		}

		private void MenuSettingTag(object sender, RoutedEventArgs e)
		{
			MenuSetting(PageType.Tag);
		}

		internal void MenuSettingSNS(object sender, RoutedEventArgs e)
		{
			MenuSetting(PageType.SnsAlbum);
		}

		private void MenuSettingHardware(object sender, RoutedEventArgs e)
		{
			MenuSetting(PageType.Performance);
		}

		internal async void SetHistoryNumber(int t)
		{
			// UpdateSetHistory lists the import logs again when their number changed.
			if (!await UpdateSetHistory((uint)t, false))
			{
				return;
			}

		}

		internal void SetTheNumberOfPageMain(int t)
		{
			// Called back from the settings dialog with the page size chosen there.
			AssetCountOf1Page = (uint)t;
		}

		private void MenuAbout(object sender, RoutedEventArgs e)
		{
			var windows = new AboutDialog();
			windows.Owner = this;
			windows.ShowDialog();
		}

		private void MenuNewSearch(object sender, RoutedEventArgs e)
		{
			ButtonClickSearch();
		}

		private bool ShowSearchCalendar(ref LrdSearchSelectCalendarWindow window)
		{
			// The calendar's top-left corner is placed on the calendar button's top-left corner in
			// screen coordinates. The dialog's result is returned as a bool.
			var p = historyCalenderShowButton.PointToScreen(new System.Windows.Point(0, 0));
			window.Owner = this;
			window.Left = p.X;
			window.Top = p.Y;

			return window.ShowDialog().Value;
		}

		protected void ImportHistoryCalendar(object sender, RoutedEventArgs e)
		{
			var calendarSelector = new LrdSearchSelectCalendarWindow();

			// An unset end of the range (default DateTime) is shown as today.
			if(ImportHistStartDateTime != default(DateTime))
			{
				calendarSelector.SetStartDate(ImportHistStartDateTime);
			}
			else
			{
				calendarSelector.SetStartDate(DateTime.Today);
			}

			if (ImportHistEndDateTime != default(DateTime))
			{
				calendarSelector.SetEndDate(ImportHistEndDateTime);
			}
			else
			{
				calendarSelector.SetEndDate(DateTime.Today);
			}

			bool? bRet = ShowSearchCalendar(ref calendarSelector);
			// The stored range changes, and the search date is updated, only when the calendar
			// returns true.
			if (bRet != true)
			{
				return;
			}

			ImportHistStartDateTime = calendarSelector.StartDate();
			ImportHistEndDateTime = calendarSelector.EndDate();

			UpdateImportHistorySearchDate();
		}

		private void OpenCloseImportHistorySearchBar(bool f = false)
		{
			// With f false the bar toggles. A closed bar is resized from its ActualHeight to 250,
			// its controls are enabled and it subscribes to culture changes. An open bar is
			// resized to 0, unsubscribes and is disabled. With f true the row is set to 0 at once
			// and disabled, and the subscription is left as it is.
			if (f == false)
			{
				if (CheckOpenedSmartSearchBar(LrdConstant.LrdViewRowDefine.ImportSearchBar) == false)
				{
					// 開く処理
					historyCalenderShowButton.IsEnabled = true;
					ImportHistroy_textBox.IsEnabled = true;
					ImportHistroyCnacel.IsEnabled = true;
					ApplyGridLengthh(ThumbnailViewPane, ThumbnailViewPane.RowDefinitions[(int)LrdViewRowDefine.ImportSearchBar].ActualHeight, 250, (int)LrdViewRowDefine.ImportSearchBar);
					// Paired with the unsubscribe in the closing branch, so the handler stays
					// attached only while the bar is open.
					CultureResources.UpdateCultureInfo += ImportHistrory_ChangeCultureInfo;
				}
				else
				{
					ApplyGridLengthh(ThumbnailViewPane, ThumbnailViewPane.RowDefinitions[(int)LrdViewRowDefine.ImportSearchBar].ActualHeight, 0, (int)LrdViewRowDefine.ImportSearchBar);
					CultureResources.UpdateCultureInfo -= ImportHistrory_ChangeCultureInfo;

					// 有効か無効
					historyCalenderShowButton.IsEnabled = false;
					ImportHistroy_textBox.IsEnabled = false;
					ImportHistroyCnacel.IsEnabled = false;
				}
			}
			else
			{
				ThumbnailViewPane.RowDefinitions[(int)LrdViewRowDefine.ImportSearchBar].Height = new GridLength(0, GridUnitType.Pixel);

				// フィルター無し時に無効化
				historyCalenderShowButton.IsEnabled = false;
				ImportHistroy_textBox.IsEnabled = false;
				ImportHistroyCnacel.IsEnabled = false;
			}
		}

		private void OpenCloseDuplicateSearchBar(bool f = false)
		{
			// true resizes the duplicate bar row to 70, and false resizes it to 0. Both start from
			// its current ActualHeight.
			if (f == true)
			{
				ApplyGridLengthh(ThumbnailViewPane, ThumbnailViewPane.RowDefinitions[(int)LrdViewRowDefine.DuplicateBar].ActualHeight, 70, (int)LrdViewRowDefine.DuplicateBar);
			}
			else
			{
				ApplyGridLengthh(ThumbnailViewPane, ThumbnailViewPane.RowDefinitions[(int)LrdViewRowDefine.DuplicateBar].ActualHeight, 0, (int)LrdViewRowDefine.DuplicateBar);
			}
		}

		protected void ImportSearchCancel_Click(object sender, RoutedEventArgs e)
		{
			OpenCloseImportHistorySearchBar();
		}

		private void OpenEdiusWorld(object sender, RoutedEventArgs e)
		{
			// Each link handler passes a resource string to Process.Start.
			string sUrl = Days.Properties.Resources.RES_strUriEdiurWorld;
			System.Diagnostics.Process.Start(sUrl);
		}

		private void OpenDaysInformation(object sender, RoutedEventArgs e)
		{
			string sUrl = Days.Properties.Resources.RES_strUriInformation;
			System.Diagnostics.Process.Start(sUrl);
		}

		private void OpenHelpPage(object sender, RoutedEventArgs e)
		{
			string sUrl = Days.Properties.Resources.RES_strHttpHelp;
			System.Diagnostics.Process.Start(sUrl);
		}

		private void MenuNewAblum(object sender, RoutedEventArgs e)
		{
			// Needs the sidebar's album view. The new album is added and immediately put into name
			// editing.
			if (Sidebinding == null || Sidebinding.album == null)
			{
				return;
			}

			var edit = Sidebinding.album.AddNewAlbum(true, 0);
			edit.EditNewFlag();
		}

		private void CanRegisterFiles(object sender, CanExecuteRoutedEventArgs e)
		{
			// Always enabled in the file-system sidebar. Elsewhere it is enabled unless full
			// screen intersects.
			if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.FileSystem)
			{
				e.CanExecute = true;
				return;
			}

			e.CanExecute = !IsFullScreenAndIntersect;
		}

		private void RegisterFiles(object sender, ExecutedRoutedEventArgs e)
		{
			// There are two paths. In the file-system sidebar, with a tree node that accepts files
			// and a non-empty selection, the selected assets are registered into that node. In
			// every other case a file picker is shown instead. In the sidebar, a missing node, a
			// node that refuses files or a null selection ends the method silently.
			bool useValidTreeSelectItem = false;
			var selectedTreeNode = default(Days.JalveRio.FolderTreeViewModel.TreeNode);

			// サイドバー＞インポート中はコンテキストメニュー以外を使用する
			if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.FileSystem)
			{
				var selectedItem = Sidebinding.treeview.Tree.SelectedItem;
				if (selectedItem == null)
				{
					return;
				}

				selectedTreeNode = selectedItem as Days.JalveRio.FolderTreeViewModel.TreeNode;
				if (selectedTreeNode == null)
				{
					return;
				}

				if (selectedTreeNode.CanRegisterFiles() == false)
				{
					return;
				}

				var values = GetCurrentSelectionItems();
				if (values == null)
				{
					return;
				}

				// 選択されている場合
				if (values.Count > 0)
				{
					useValidTreeSelectItem = true;
				}
			}

			if (useValidTreeSelectItem)
			{
				IList target = null; ;
				// When the command came from the menu, the target is only the item carried by the
				// command. From any other source it is the current selection, with that item
				// appended.
				var itemOriginInfo = GetCommandTargetImageFile(sender, e);
				if (itemOriginInfo == null || itemOriginInfo.Item1 != LrdCommandSource.Menu)
				{
					target = GetCurrentSelectionItems();
				}
				else
				{
					target = new List<ImageFile>();
				}

				if (itemOriginInfo != null)
				{
					target.Add(itemOriginInfo.Item2);
				}

				if (target == null)
				{
					return;
				}

				if (target.Count == 0)
				{
					return;
				}

				// 対象パス項目からGUIDの取得
				List<LrdAssetID> selectedTreeNodeAssetList = target.OfType<ImageFile>().Select(p => { return p.Guid; }).ToList();
				if (selectedTreeNodeAssetList == null || selectedTreeNodeAssetList.Count == 0)
				{
					return;
				}

				using (var vec = new ILrdAssetIDVector(selectedTreeNodeAssetList))
				{
					if (current_db != null && current_db.get != null)
					{
						var registPaths = current_db.get.GetURIList(vec).ToArray();

						// [RD] TagPanelからTagの情報を取得
						var tagsList = new List<Tuple<LrdImportTag, ulong>>();
						var tagsChild = new List<LrdCreateTagControl>();
						VirtualTreeTools.FindVisualChild(TransferGrid, tagsChild);
						foreach (var s in tagsChild)
						{
							var pair = s.GetTagSetting();
							tagsList.Add(new Tuple<LrdImportTag, ulong>(pair.Item1, pair.Item2));
						}

						var dic = new Dictionary<LrdCopyParamType, object>();
						dic.Add(LrdCopyParamType.Taglist, tagsList);
						dic.Add(LrdCopyParamType.Node, selectedTreeNode);
						var c = new LrddbRegisterFileCommand(Properties.Resources.RES_v03_strRegister, dic);
						// UI handlers are attached before queuing so that start, update and end
						// reach the progress bar.
						c.UIBegin += ProgressbarStart;
						c.UIUpdate += UpdateLibrary2;
						c.UIEnd += ProgressbarEnd;
						oTask.addOperation(c, registPaths);
					}
				}
			}
			else
			{
				// A multiselect file picker. Its chosen paths are queued as one LrddbRegisterFile
				// command. The dialog is disposed in finally on every path.
				var dlg = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog();
				try
				{
					dlg.EnsureReadOnly = true;
					dlg.IsFolderPicker = false;
					dlg.AllowNonFileSystemItems = false;
					dlg.Multiselect = true;
					dlg.Title = Properties.Resources.RES_strRegisterFile;

					var res = dlg.ShowDialog();
					if (res == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
					{
						var regist = dlg.FileNames;

						string[] Dir = regist.ToArray();

						var dic = new Dictionary<LrdCopyParamType, object>();
						dic.Add(LrdCopyParamType.FilePath, Dir);
						var c = new LrddbRegisterFile(Properties.Resources.RES_v03_strRegister, dic);
						c.UIBegin += ProgressbarStart;
						c.UIUpdate += UpdateLibrary;
						c.UIEnd += ProgressbarEnd;
						oTask.addOperation(c);
					}
				}
				catch (ILrdCoreException)
				{
				}
				finally
				{
					dlg.Dispose();
				}
			}
		}
	}
}
