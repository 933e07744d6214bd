/*
 * Handles part of the main window: the sidebar expanders resize their grid rows with short
 * animations, asset filters are built from global settings, a window hook follows tablet and dock
 * mode changes, commands from other processes are acted on, and import progress is shown. State is
 * shared through the global data store GD and through fields: sidebarHeight keeps row heights
 * between collapse and expand, and rowtarget and distHegiht carry values from ApplyGridLengthh2 to
 * its completion handler. The callbacks that may run off the UI thread hand their work to the
 * dispatcher before they touch any control. ProgressbarImport closes an import: it resets the
 * progress bar and the transfer grids that the other progress methods update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Runtime.InteropServices;
using Days.LrdConstant;
using Days.LrdUtility;
using Microsoft.WindowsAPICodePack.Shell;


namespace Days.ClientApplication
{
	using Days.JalveRio;
	using System.Windows.Media.Animation;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Diagnostics;
	using Days.LrdGlobalDataName;
	using Days.Properties;
	using System.Windows.Media.Effects;
	using Days.Tools;
	using System.Threading;
	using System.Windows.Interop;
	using System.Windows.Threading;
	using System.Runtime.InteropServices.ComTypes;
	using System.Globalization;
	using LrdImageItem;

	public partial class MainWindow : Window, IDisposable
	{
		/// <summary>
		/// Copies the edit box's tag to its context menu, so the menu's commands can read which
		/// item was right-clicked. The types are tried in order: album, then smart catalog, then
		/// import log. Any other tag leaves the menu's tag unchanged.
		/// </summary>
		private void AlbumTagRightClick(object sender, MouseButtonEventArgs e) {
			var edit_box = sender as LrdAlbumEditBox;
			if(edit_box == null) return;

			var album_id = edit_box.Tag as LrdAlbumID;
			if(album_id != null) {
				edit_box.ContextMenu.Tag = album_id;
				return;
			}
			var smartcatalog_id = edit_box.Tag as LrdSmartCatalogID;
			if(smartcatalog_id != null) {
				edit_box.ContextMenu.Tag = smartcatalog_id;
				return;
			}
			var importlog_id = edit_box.Tag as LrdImportLogID;
			if(importlog_id != null) {
				edit_box.ContextMenu.Tag = importlog_id;
			}
		}

		/// <summary>
		/// Gives null when bPass is set or when no type flag is stored.
		/// </summary>
		private static ILrdAssetCriteria GetShowPhotoMovieFlag(bool bPass) {
			if(bPass) return null;

			var global_data = LrdGlobalData.GetInstance();
			if(global_data[LrdGlobalConst.SELECTED_ASSET_CRITERIA] == null) return null;

			// Bit 1 selects photos, bit 2 movies and bit 4 audio, as the check boxes set them. A flag
			// of 5, for example, yields photo OR audio.
			int show_flag = (int)global_data[LrdGlobalConst.SELECTED_ASSET_CRITERIA];
			using(var creator = global_data.DB.GetAssetCriteriaCreator()) {
				ILrdAssetCriteria photo_criteria = null;
				ILrdAssetCriteria movie_criteria = null;
				ILrdAssetCriteria audio_criteria = null;
				if((show_flag & 1) > 0) {
					photo_criteria = creator.AssetType(LrdAssetType.Image);
				}
				if((show_flag & 2) > 0) {
					movie_criteria = creator.AssetType(LrdAssetType.Video);
				}
				if((show_flag & 4) > 0) {
					audio_criteria = creator.AssetType(LrdAssetType.AUDIO);
				}
				// No known bit set, for example a flag of 0 or 8, falls back to image and video
				// joined with And, not Or.
				if(photo_criteria == null && movie_criteria == null && audio_criteria == null) {
					photo_criteria = creator.AssetType(LrdAssetType.Image);
					movie_criteria = creator.AssetType(LrdAssetType.Video);
					return creator.And(photo_criteria, movie_criteria);
				}

				// The criteria that are set are folded left with Or. A flag of 7 gives
				// Or(Or(photo, movie), audio); a flag of 2 gives the movie criterion alone, with
				// no Or.
				var criteria_list = new ILrdAssetCriteria[] { photo_criteria, movie_criteria, audio_criteria };
				ILrdAssetCriteria result = null;
				foreach(var one in criteria_list) {
					if(one == null) continue;
					if(result == null) {
						result = one;
					} else {
						result = creator.Or(result, one);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// With bPassNonParam, NON_DISPLAY Or DISPLAY is returned, which matches assets in either
		/// display state. Otherwise the GenericPage dialog stored in global data decides, so that
		/// entry must be set. bOnlyNonDisplay takes precedence over bNonDisplay, and when neither
		/// is set only displayed assets match.
		/// </summary>
		internal static ILrdAssetCriteria ChangeNonDispCriteria(bool bPassNonParam = false) {
			var global_data = LrdGlobalData.GetInstance();
			ILrdAssetCriteria criteria = null;
			if(bPassNonParam) {
				using(var creator = global_data.DB.GetAssetCriteriaCreator()) {
					criteria = creator.NonDisplayFilter(ILrdAssetCriteriaCreator.NonDisplayFilterType.NON_DISPLAY);
					criteria = creator.Or(criteria, creator.NonDisplayFilter(ILrdAssetCriteriaCreator.NonDisplayFilterType.DISPLAY));
				}
				return criteria;
			}

			using(var creator = global_data.DB.GetAssetCriteriaCreator()) {
				var page_dlg = (GenericPageDlg)global_data[LrdGlobalConst.GenericPage];
				if(page_dlg.bOnlyNonDisplay) {
					criteria = creator.NonDisplayFilter(ILrdAssetCriteriaCreator.NonDisplayFilterType.NON_DISPLAY);
				} else if(((GenericPageDlg)global_data[LrdGlobalConst.GenericPage]).bNonDisplay) {
					criteria = creator.NonDisplayFilter(ILrdAssetCriteriaCreator.NonDisplayFilterType.NON_DISPLAY);
					criteria = creator.Or(criteria, creator.NonDisplayFilter(ILrdAssetCriteriaCreator.NonDisplayFilterType.DISPLAY));
				} else {
					criteria = creator.NonDisplayFilter(ILrdAssetCriteriaCreator.NonDisplayFilterType.DISPLAY);
				}
			}
			return criteria;
		}

		/// <summary>
		/// The splitter is disabled while the folder pane is collapsed. Row heights are saved only
		/// while the library is expanded, so Folder_Expanded can bring them back. Row 1 is then
		/// animated from its current height down to 0.
		/// </summary>
		protected void Folder_Collapsed(object sender, RoutedEventArgs e) {
			if(LibrarySidebar == null || sideSplit == null) return;

			sideSplit.IsEnabled = false;
			if(LibrarySidebar.IsExpanded) {
				sidebarHeight[0] = AlbumPaneGrid.RowDefinitions[0].ActualHeight;
				sidebarHeight[1] = AlbumPaneGrid.RowDefinitions[1].ActualHeight;
			}
			if(!LibrarySidebar.IsExpanded) {
				LibrarySidebar.IsExpanded = true;
			}
			ApplyGridLengthh2(AlbumPaneGrid, AlbumPaneGrid.RowDefinitions[1].ActualHeight, 0, 1, NavigationinSidebar);
			LibraryRow.Height = new GridLength(1, GridUnitType.Star);
		}

		/// <summary>
		/// Row 0 gets back its saved height as a star weight, and row 1 is animated from 0 up to
		/// its saved height.
		/// </summary>
		protected void Folder_Expanded(object sender, RoutedEventArgs e) {
			if(LibrarySidebar == null || sideSplit == null) return;

			sideSplit.IsEnabled = true;
			LibraryRow.Height = new GridLength(sidebarHeight[0], GridUnitType.Star);
			ApplyGridLengthh2(AlbumPaneGrid, 0, sidebarHeight[1], 1, NavigationinSidebar);
		}

		/// <summary>
		/// Expander events bubble up, so only events whose source is LibrarySidebar itself are
		/// handled.
		/// </summary>
		protected void Library_Collapsed(object sender, RoutedEventArgs e) {
			if(NavigationinSidebar == null) return;

			var expander = e.Source as Expander;
			if(expander == null) return;
			if(expander.Name != "LibrarySidebar") return;

			// A library row under 30 px is not collapsed. The heights are saved and the expander
			// is opened again, so a 20 px row stays as it is.
			if(AlbumPaneGrid.RowDefinitions[0].ActualHeight < 30) {
				sidebarHeight[0] = AlbumPaneGrid.RowDefinitions[0].ActualHeight;
				sidebarHeight[1] = AlbumPaneGrid.RowDefinitions[1].ActualHeight;
				LibrarySidebar.IsExpanded = true;
				return;
			}
			if(NavigationinSidebar.IsExpanded) {
				sidebarHeight[0] = AlbumPaneGrid.RowDefinitions[0].ActualHeight;
				sidebarHeight[1] = AlbumPaneGrid.RowDefinitions[1].ActualHeight;
			}
			if(!NavigationinSidebar.IsExpanded) {
				NavigationinSidebar.IsExpanded = true;
			}
			ApplyGridLengthh2(AlbumPaneGrid, AlbumPaneGrid.RowDefinitions[0].ActualHeight, 0, 0, LibrarySidebar);
			FolderRow.Height = new GridLength(1, GridUnitType.Star);
			// While the library is collapsed the splitter is sent behind the other elements;
			// Library_Expanded puts it back at z-index 1.
			Panel.SetZIndex(sideSplit, -100);
		}

		protected void Library_Expanded(object sender, RoutedEventArgs e) {
			if(NavigationinSidebar == null) return;

			var expander = e.Source as Expander;
			if(expander == null) return;
			if(expander.Name != "LibrarySidebar") return;

			// Row 0 is animated back only when the navigation expander is open; otherwise just its
			// star weight is restored.
			if(NavigationinSidebar.IsExpanded) {
				ApplyGridLengthh2(AlbumPaneGrid, 0, sidebarHeight[0], 0, LibrarySidebar);
				FolderRow.Height = new GridLength(sidebarHeight[1], GridUnitType.Star);
			} else {
				LibraryRow.Height = new GridLength(sidebarHeight[0], GridUnitType.Star);
			}
			Panel.SetZIndex(sideSplit, 1);
		}

		internal LrdProgressBar GetLibraryProgressBar() {
			return RegProgressbar;
		}

		/// <summary>
		/// Animates one row from origHeigh to _distHegiht pixels over 100 ms at 60 frames per
		/// second. FillBehavior.Stop drops the animated value when the animation ends, so the
		/// completion handler has to set the final height itself. rowtarget and distHegiht hold
		/// only the values of the most recent call.
		/// </summary>
		private void ApplyGridLengthh2(Grid grid, double origHeigh, double _distHegiht, int RowNo, Expander exp) {
			var animation = new GridLengthAnimation();
			animation.tag = exp;
			animation.Completed += AnimiationCompletedHeigth2;
			animation.FillBehavior = FillBehavior.Stop;
			distHegiht = _distHegiht;
			animation.From = new GridLength(origHeigh, GridUnitType.Pixel);
			animation.To = new GridLength(_distHegiht, GridUnitType.Pixel);
			Timeline.SetDesiredFrameRate(animation, 60);
			animation.Duration = new Duration(TimeSpan.FromMilliseconds(100));
			rowtarget = grid.RowDefinitions[RowNo];
			rowtarget.BeginAnimation(RowDefinition.HeightProperty, animation);
		}

		private void AnimiationCompletedHeigth2(object sender, EventArgs e) {
			// The pixel target is used as a star weight. A target of 0 gives 0* and hides the row;
			// 250 gives 250*, which shares space in proportion with the other star rows.
			rowtarget.Height = new GridLength(distHegiht, GridUnitType.Star);

			var animation = sender as GridLengthAnimation;
			if(animation == null) return;

			// The expander that was passed to ApplyGridLengthh2 has its IsExpanded flipped.
			var expander = animation.tag as Expander;
			if(expander != null) {
				if(expander.IsExpanded) {
					expander.IsExpanded = false;
					return;
				}
				expander.IsExpanded = true;
			}
		}

		#region DisplayChanged - IME使用中のキーボード開閉の不具合対策(WM_SETTINGCHANGE/WM_DISPLAYCHANGEのフック処理)

		/// <summary>
		/// Window message hook. For WM_SETTINGCHANGE, lParam points to the name of the setting that
		/// changed. A TabletMode that is fixed in the layout settings disables this handling. The
		/// method returns zero and leaves handled false, so default processing still runs.
		/// </summary>
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
			switch(msg) {
			case WM_SETTINGCHANGE:
				//以下の処理は不要に感じるが、以下入れとかないと何かがどんなタイミングで反応して、勝手に項目変えられている時がある
				//こいつは本当にソフトキーボードのバグだが、こっち側が反応してくれてしまっている
				if(lParam == System.IntPtr.Zero) break;
				// TabletModeを決めていたらreturn
				if(GD[LrdGlobalConst.LayoutSetting] != null) {
					var gd_settings = (LayoutSetting)GD[LrdGlobalConst.LayoutSetting];
					if(gd_settings.TabletMode.HasValue) break;
				}

				// PtrToStringUni reads a null-terminated UTF-16 string from the pointer.
				var readvalue = Marshal.PtrToStringUni(lParam);
				if(readvalue.CompareTo("ConvertibleSlateMode") == 0) { //タブレットモード
					// A value of 0 for SM_CONVERTIBLESLATEMODE means slate mode, so the window
					// switches to the tablet layout. The keyboard resource is always set to the
					// opposite of bPCTypes.
					if(NativeMethods.GetSystemMetrics(NativeMethods.SM_CONVERTIBLESLATEMODE) == 0) {
						bPCTypes = false;
						System.Windows.Application.Current.Resources["bool_touchOpenKeybord_exist"] = true;
					} else {
						//タブレットモード -> PC
						bPCTypes = true;
						System.Windows.Application.Current.Resources["bool_touchOpenKeybord_exist"] = false;
					}
				} else if(readvalue.CompareTo("SystemDockMode") == 0) {
					if(NativeMethods.GetSystemMetrics(NativeMethods.SM_SYSTEMDOCKED) != 0) { //PCモード
						bPCTypes = true;
						System.Windows.Application.Current.Resources["bool_touchOpenKeybord_exist"] = false;
					} else { //タブレットモード
						bPCTypes = false;
						System.Windows.Application.Current.Resources["bool_touchOpenKeybord_exist"] = true;
					}
				}
				// Any other setting name leaves bPCTypes as it was, but the layout is still
				// applied with it.
				SetSlateClamshellType(bPCTypes);
				break;

			case WM_DISPLAYCHANGE:
				break;
			}

			return IntPtr.Zero;
		}
		#endregion


		/// <summary>
		/// Dispatches on obj.Command. Every branch returns, and an unknown command does nothing.
		/// TestAlive and changeSettings are handled on the calling thread; changeSettings reads the
		/// settings XML again.
		/// </summary>
		internal void RecieveEvent(SendObject obj)
		{
			if(obj == null) return;

			if(obj.Command == LrdMessage.TestAlive) {
				return;
			}

			if(obj.Command == LrdMessage.changeSettings) {
				var ret = new LrdSerialize();
				ret.ReadXml();

				return;
			}

			if(obj.Command == LrdMessage.CALL_IMAGE_AT_SELECTEDTHUM) {
				// Invoke waits for the UI thread. Each ID is tried in turn until the current
				// view's ScrollIntoView reports success. A view of neither list type ignores the
				// command.
				Application.Current.Dispatcher.Invoke(() => {
					var list_share = new List<ulong>();

					list_share = obj.SendListUInt;

					// 渡されたList<LrdAssetID>の内、見つかった最初の1つを表示する

					if(GetCurrentViewObject() is ISelectedAssetList<ListBoxItem, ListBox>) {
						foreach(var asset_id in list_share) {
							if((GetCurrentViewObject() as ISelectedAssetList<ListBoxItem, ListBox>).ScrollIntoView(asset_id))
								break;
						}
					} else if(GetCurrentViewObject() is ISelectedAssetList<ListViewItem, ListView>) {
						foreach(var asset_id in list_share) {
							if((GetCurrentViewObject() as ISelectedAssetList<ListViewItem, ListView>).ScrollIntoView(asset_id))
								break;
						}
					}
				});
				return;
			}
			if(obj.Command == (LrdMessage)LrdMessage.BOOTfromEDIUS) {
				var gd_params = obj.SendList;
				// Expects exactly four entries: sidebar type, numeric id, asset id and
				// media type. Any other count is ignored.
				if(gd_params == null || gd_params.Count != 4) {
					return;
				}
				var gd_paramtype1 = gd_params[0];
				if(gd_paramtype1 == "catalog") {
					try {
						GD[LrdGlobalConst.CurrentSideBar] = LrdCurrentSideBar.Album;
						if(gd_params[1] != String.Empty) {
							GD[LrdGlobalConst.LbName_ActiveAlbumID] = new LrdAlbumID(UInt64.Parse(gd_params[1], CultureInfo.InvariantCulture));
						}
					} catch(Exception) { }
				} else if(gd_paramtype1 == "smartcatalog") {
					try {
						GD[LrdGlobalConst.CurrentSideBar] = LrdCurrentSideBar.Smart;
						if(gd_params[1] != String.Empty) {
							GD[LrdGlobalConst.SmartCatalogID] = new LrdSmartCatalogID(UInt64.Parse(gd_params[1], CultureInfo.InvariantCulture));
						}
					} catch(Exception) { }
				} else {
					// The name is matched without regard to case; an unknown name leaves the sidebar as it is.
					try {
						GD[LrdGlobalConst.CurrentSideBar] = (LrdCurrentSideBar)Enum.Parse(typeof(LrdCurrentSideBar), gd_paramtype1, true);
					} catch(Exception) { }
				}
				// The asset ID is stored for the view to scroll to, and the stored selection is
				// cleared so it does not compete with that target.
				if(gd_params[2] != String.Empty) {
					GD[LrdGlobalConst.ScrollTargetAssetId] = gd_params[2];
					ViewItemInfoHelper.SetSelectedItemInfo(null);
				}
				// BeginInvoke runs this after RecieveEvent has returned. Without stored type
				// criteria the block returns at once, and finally still clears Topmost.
				Application.Current.Dispatcher.BeginInvoke(new Action(() => {
					// Topmost is set briefly so the window comes in front, then cleared at the end
					// even when a step below throws or returns early.
					Topmost = true;
					try {
						if(GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] == null)
							return;

						// All type check boxes are cleared first. Then "still", "video" or "audio"
						// checks exactly one box, and an empty or unknown value checks all of
						// them.
						ChangeUncheckAllMode();

						if(gd_params[3] == String.Empty) {
							ChageCheckAllMode();
						}
						else if(gd_params[3] == "still") {
							InitView = false;
							ShowPhotos.IsChecked = true;
						}
						else if(gd_params[3] == "video") {
							InitView = false;
							ShowMovies.IsChecked = true;
						}
						else if(gd_params[3] == "audio") {
							InitView = false;
							ShowAudios.IsChecked = true;
						}
						else {
							ChageCheckAllMode();
						}

						if(WindowState == System.Windows.WindowState.Minimized)
							WindowState = System.Windows.WindowState.Normal;

						if(IsFullScreenMode())
							FullScreenWindow.Close();

						ChangeCurrentSidebarItem();
						GD[LrdGlobalConst.CURRENT_GRIDVIEW_MODE] = LrdCurrentSideBar.Null;
						// No current page, so UpdateViewMode builds the view anew even in the mode it shows, and its Loaded fills it with the new section.
						uPage = null;
						InitView = true;
						UpdateViewMode(LrdViewMode.modeThumbnail);

						// SetForegroundWindow may not bring the window forward on its own. When
						// the foreground window belongs to another thread, the two threads' input
						// is attached just for BringWindowToTop and detached in finally, even if
						// that call throws.
						Process myProcess = Process.GetCurrentProcess();
						if(myProcess != null) {
							//SetForegroundWindow APIを呼ぶ。 
							NativeMethods.SetForegroundWindow(myProcess.MainWindowHandle);
							//プロセスIDに対応するスレッドIDを取得する。 
							uint topthread_processid = 0;
							uint attach_thread_id = NativeMethods.GetWindowThreadProcessId(myProcess.MainWindowHandle, out topthread_processid);

							//一番手前のウィンドウを取得する。 
							uint focus_thread_id = NativeMethods.GetWindowThreadProcessId(NativeMethods.GetForegroundWindow(), out topthread_processid);

							//スレッドのインプット状態を結び付ける。 
							if(attach_thread_id == focus_thread_id) {
								NativeMethods.BringWindowToTop(myProcess.MainWindowHandle); // 現在のスレッドと同じ場合はこの処理のみで済む
							} else {
								NativeMethods.AttachThreadInput(attach_thread_id, focus_thread_id, true);
								try {
									NativeMethods.BringWindowToTop(myProcess.MainWindowHandle);
								} finally {
									NativeMethods.AttachThreadInput(attach_thread_id, focus_thread_id, false);
								}
							}
						}
					} catch { } finally {
						Topmost = false;
					}
				}));
				return;
			}
			// Raises the window, restores it if minimized, holds Topmost for 50 ms on the UI
			// thread, then drops it so the window does not stay above others.
			if(obj.Command == (LrdMessage)LrdMessage.StartBrowser) {
				Application.Current.Dispatcher.BeginInvoke(new Action(() => {
					Topmost = true;
					if(WindowState == System.Windows.WindowState.Minimized)
						WindowState = System.Windows.WindowState.Normal;
					Thread.Sleep(50);
					Topmost = false;
				}));
				return;
			}
			if(obj.Command == LrdMessage.InsertNewDeviceSelect) {
				// "/import <path>" of a second launch: open the device in the folder tree and import from it.
				Application.Current.Dispatcher.BeginInvoke(new Action(() => {
					if(WindowState == System.Windows.WindowState.Minimized)
						WindowState = System.Windows.WindowState.Normal;
					Activate();
					string path = obj.SendData as string;
					if(Sidebinding.treeview == null || path == null) return;
					Sidebinding.treeview.SetFirstFolder(DaysCore.ConvertFilePathToURI(path));
					ImportDevice(this, EventArgs.Empty);
				}));
				return;
			}
			return;
		}


		#region Importing from card reader, iPhone ...

		/// <summary>
		/// Starts the loading animation, shows the progress grid in place of the transfer grid, and
		/// sets the text with the source's Tag and a count of "0".
		/// </summary>
		internal void ImportingLabel(object tup) {
			LoadingMarker.Begin();

			TransferProgressGrid.Visibility = Visibility.Visible;
			TransferGrid.Visibility = Visibility.Hidden;

			string ProgBarText = string.Format(Days.Properties.Resources.Culture, Days.Properties.Resources.RES_strImportProgress, ImportSourceText.Tag);
			string ProgBarCountText = string.Format(Days.Properties.Resources.Culture, Days.Properties.Resources.RES_strImportProgressNumber, "0");

			if(tup != null) {
				var list = tup as List<Tuple<LrdImportTag, ulong>>;
				string res = string.Empty;

				// Entries are read in order, and each one takes the next label: maker, model,
				// artist, tags, rating.
				string[] tagNames = new string[]{
					 Days.Properties.Resources.RES_strMaker,
					 Days.Properties.Resources.RES_strModel,
					 Days.Properties.Resources.RES_v02_strArtist,
					 Days.Properties.Resources.RES_strTags,
					 Days.Properties.Resources.RES_v03_strRating,
				};
				int FieldIndex = 0;

				foreach(var one in list) {
					// Item2 of 0 means auto-detect. In the tags and rating positions it is not
					// listed, but the index still moves on. For example, maker 0 and model 12 give
					// "  Maker : AutoDetect,  Model : <tag 12 value>".
					if(one.Item2 == 0) { //自動
						//リストに表示しない
						if(FieldIndex == 3 || FieldIndex == 4) {
							// のでインデックスを補正
							FieldIndex++;
						} else {
							res += "  " + tagNames[FieldIndex++] + " : " + Days.Properties.Resources.RES_v02_strAutoDetect + ",";
						}
						continue;
					}
					// A Favorites entry shows a star and a count with no comma after it. Other
					// entries look up their tag value in the database by ID.
					if(one.Item1 == LrdImportTag.Favorites) {
						res += "  " + tagNames[FieldIndex++] + " : " + "★" + " x " + one.Item2;
						continue;
					}

					using(var t = new LrdTagID(one.Item2))
					using(var tag = GD.DB.GetTag(t)) {
						res += "  " + tagNames[FieldIndex++] + " : " + tag.GetValue() + ",";
					}
				}
				// Removes every trailing comma left by the last entry.
				tagList.Text = res.TrimEnd(",".ToCharArray());
			}
			ProgressLabel.Text = ProgBarText;
			ProgressPercentLabel.Text = ProgBarCountText;
		}

		/// <summary>
		/// Takes either a register or a copy executor with a name, and reads its counts on the
		/// calling thread. The UI then shows, for example, "name:3/10" with Maximum 10 and Value 3.
		/// The progress field is checked on the UI thread because ProgressbarImport may have set it
		/// to null.
		/// </summary>
		internal void UpdateLibrary_CopyRegister(object argo, EventArgs e) {
			Tuple<string, ulong, ulong> args = null;

			var _Param_RegistResult = argo as Tuple<string, ILrdRegisterExecutor>;
			if(_Param_RegistResult != null) {
				args = new Tuple<string, ulong, ulong>(_Param_RegistResult.Item1, _Param_RegistResult.Item2.GetNumberOfFile(), _Param_RegistResult.Item2.GetNumberOfProcessedFile());
			}

			if(args == null) {
				var _Param_CopyExecuter = argo as Tuple<string, ILrdCopyExecuter>;
				if(_Param_CopyExecuter != null) {
					args = new Tuple<string, ulong, ulong>(_Param_CopyExecuter.Item1, _Param_CopyExecuter.Item2.GetNumberOfFile(), _Param_CopyExecuter.Item2.GetNumberOfProcessedFile());
				}
			}

			Application.Current.Dispatcher.BeginInvoke((Action<object>)((object arg) => {
				var args1 = arg as Tuple<string, ulong, ulong>;
				var num_all = args1.Item2;
				var num_processed = args1.Item3;
				if(progress == null) return;
				progress.Maximum = num_all;
				progress.Value = num_processed;
				progress.Text = args1.Item1 + ":" + num_processed + "/" + num_all;
			}), args);
		}

		/// <summary>
		/// The bar runs from 0 to 1 and its value is Item2 divided by Item3; for example, 5 and 10
		/// give 0.5. Only the name is shown as text.
		/// </summary>
		internal void UpdateLibrary_CopyRegister2(object argo, EventArgs e) {
			Tuple<string, UInt32, UInt32> args = null;
			var _Param_RegistResult = argo as Tuple<string, UInt32, UInt32>;
			if(_Param_RegistResult != null) {
				args = new Tuple<string, UInt32, UInt32>(_Param_RegistResult.Item1, _Param_RegistResult.Item2, _Param_RegistResult.Item3);
			}

			Application.Current.Dispatcher.BeginInvoke((Action<object>)((object arg) => {
				var args1 = arg as Tuple<string, UInt32, UInt32>;
				var num_all = args1.Item2;
				var num_processed = args1.Item3;
				if(progress == null) return;
				progress.Maximum = 1;
				progress.Value = (float)num_all / (float)num_processed;
				progress.Text = args1.Item1;
			}), args);
		}

		/// <summary>
		/// Acts only while a cancel-tracking device is stored. Its URI is looked up in the status
		/// list, and the text is shown only when the entry found has Item1 true. FirstOrDefault
		/// gives the default pair when nothing matches, and that default is tested before use.
		/// </summary>
		internal void UpdateLibrary_CopyRegister_ForImportBar(object argo, EventArgs e) {
			Application.Current.Dispatcher.BeginInvoke((Action<object>)((object arg) => {
				var args = argo as Tuple<string, string>;
				if(GD[LrdGlobalConst.CdeInCancel] != null) {
					var stat = GD[LrdGlobalConst.CdeStatus] as List<KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>>;
					var target = GD[LrdGlobalConst.CdeInCancel] as shared_ref<ILrdMediaDeviceNode>; 

					if(target == null || target.get == null)
						return;
					string hash = target.get.GetURI();
					if(stat == null)
						return;
					var curnt = stat.FirstOrDefault(k => k.Key == hash);

					if(stat != null && stat.Count > 0) {
						if(!curnt.Equals(default(KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>))) {
							if(curnt.Value.Item1) {
								ProgressPercentLabel.Text = args.Item2;
								LoadingMarker.Begin();
							}
						}
					}
				}
			}), argo);
		}

		/// <summary>
		/// Same lookup as above, using the backup device node and the imported cache. The ratio is
		/// formatted as a percentage: 3 and 8 give 0.375, which shows as "37.50 %".
		/// </summary>
		internal void UpdateLibrary_CopyRegister_ForImportBar2(object argo, EventArgs e) {
			Application.Current.Dispatcher.BeginInvoke((Action<object>)((object arg) => {
				var args = argo as Tuple<string, uint, uint>;
				if(GD[LrdGlobalConst.LRD_MEDIA_DEVICE_NODE_SHARED_BACUP] != null) {
					var stat = GD[LrdGlobalConst.WPF_IMPORTED_CACHE] as List<KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>>;

					var target = GD[LrdGlobalConst.LRD_MEDIA_DEVICE_NODE_SHARED_BACUP] as shared_ref<ILrdMediaDeviceNode>; 
					if(target == null || target.get == null)
						return;
					string hash = target.get.GetURI();
					if(stat == null)
						return;
					var curnt = stat.FirstOrDefault(k => k.Key == hash);

					if(stat != null && stat.Count > 0) {
						if(!curnt.Equals(default(KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>))) {
							if(curnt.Value.Item1) {
								ProgressPercentLabel.Text = ((double)args.Item2 / (double)args.Item3).ToString("#0.00 %");
								LoadingMarker.Begin();
							}
						}
					}
				}
			}), argo);
		}

		/// <summary>
		/// CdeAdd runs on the calling thread and is paired with CdeDec(1) in finally on the UI
		/// thread, so the counter is restored even when a step throws.
		/// </summary>
		internal void ProgressbarImport(object obj, EventArgs e) {
			GD.CdeAdd();
			Application.Current.Dispatcher.BeginInvoke((Action<object>)((object arg) => {
				FolderTreeViewModel.TreeNode source_node = null;
				try {
					ILrdMediaDeviceNode device_node = null;
					// Without parameters (the import wizard started nothing) the device shown is meant.
					var copy_params = arg as Dictionary<LrdCopyParamType, object> ?? new Dictionary<LrdCopyParamType, object>();
					if(copy_params.ContainsKey(LrdCopyParamType.Node)) {
						source_node = copy_params[LrdCopyParamType.Node] as FolderTreeViewModel.TreeNode;
					}
					if(source_node != null) {
						device_node = source_node.thisNode;
					}
					if(progress != null) {
						progress.Visibility = Visibility.Collapsed;
						progress = null;
					}
					// The transfer grid comes back only when no node was passed or when the
					// finished import is the one for the stored backup device.
					if(GD[LrdGlobalConst.LRD_MEDIA_DEVICE_NODE_SHARED_BACUP] != null) {
						var target = GD[LrdGlobalConst.LRD_MEDIA_DEVICE_NODE_SHARED_BACUP] as shared_ref<ILrdMediaDeviceNode>;
						if(target != null && (device_node == null || target.get.GetURI() == device_node.GetURI())) {
							TransferProgressGrid.Visibility = Visibility.Hidden;
							TransferGrid.Visibility = Visibility.Visible;
						}
					}
					UpdateThumAndCount(arg);

					// The import counts as not canceled unless the parameters say otherwise.
					bool not_canceled = true;
					if(copy_params.ContainsKey(LrdCopyParamType.Canceled)) {
						not_canceled = !(bool)copy_params[LrdCopyParamType.Canceled];
					}
					ImportCancelfromTask(device_node, not_canceled);
					SetImportLogSelletedFromRect();
				} catch {
				} finally {
					// SubRefNode is called on the node taken from the parameters whether or not
					// the steps above succeeded.
					if(source_node != null) {
						source_node.SubRefNode();
					}
					GD.CdeDec(1);
				}
			}), obj);
		}

		#endregion

	}
}
