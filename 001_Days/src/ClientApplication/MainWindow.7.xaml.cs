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
		/// Collects the GUIDs of the selected valid images and edits their shoot date together;
		/// nothing happens when there are none.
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

		private void CanEditShootDate(object sender, CanExecuteRoutedEventArgs e)
		{
			// Disabled in intersecting full screen or in the import-folder sidebar; otherwise
			// enabled for exactly one valid selected item.
			if (IsFullScreenAndIntersect || ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.LRD_IMPORT_FOLDER))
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
			DisplayChickSub();

			UpdateThumbnailView(null);

			SetNumberOfAsset(223);
		}

		/// <summary>
		/// Toggles the non-display filter; turning it on also clears the only-non-display filter,
		/// so the two flags are never both set by this path.
		/// </summary>
		private void DisplayChickSub()
		{
			if (GD[LrdGlobalConst.GenericPage] == null)
			{
				return;
			}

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
		/// Mirror of DisplayChickSub: turning on only-non-display clears the non-display flag.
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

		private void MenuSidebarClick(object sender, RoutedEventArgs e)
		{
			// The toolbar state is a case-insensitive string; null is treated like "false", and
			// any other value is left unchanged.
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
			if (this.MinWidth >= 980)
			{
				IsNormalScreen(sender, e);
			}
		}

		//Setting
		private void ShowSetting(ref SettingMenu window)
		{
			window.Owner = this;

			if (WindowState == WindowState.Maximized)
			{
				Screen nowScreen = ScreenClass.CurrentScreen(this);
				System.Drawing.Rectangle r = nowScreen.Bounds;

				WindowInteropHelper winHelper = new WindowInteropHelper(System.Windows.Application.Current.MainWindow);
				System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(winHelper.Handle);
				// Screen bounds are in device pixels while WPF uses units of 1/96 inch; e.g. at
				// 144 DPI the gain is 1.5, so a 1920 px wide screen spans 1280 units.
				double dpiGainX = 1.0;
				if (g.DpiX != 0.0f)
				{
					dpiGainX = g.DpiX / 96.0f;
				}

				window.Left = (r.Left / dpiGainX) + (r.Width / dpiGainX / 2) - (window.Width / 2);
				window.Top = (r.Top / dpiGainX) + (System.Windows.Forms.SystemInformation.CaptionHeight / dpiGainX);
			}
			else
			{
				double x = Left;
				double y = Top;

				x += (this.Width / 2.0);

				System.Windows.Point pos = new System.Windows.Point(x, y);
				window.Left = pos.X - (window.Width / 2);
				window.Top = pos.Y + System.Windows.Forms.SystemInformation.CaptionHeight + System.Windows.Forms.SystemInformation.FrameBorderSize.Height + 3;
			}

			var pageD = ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]);
			if (MediaApplicationSettings != null)
			{
				var v = MediaApplicationSettings.GetPosterFramePosition();
				// ulong.MaxValue from the settings means the poster frame is disabled; any other
				// value is stored as the frame number.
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
				swShowed = window;

				window.ShowDialog();

				// If ShowDialog throws, swShowed keeps the window because the catch does not clear
				// it.
				swShowed = null;
			}
			catch (Exception)
			{
			}

			// [RD] 設定ファイル保存
			var ls = new LrdSerialize();
			// Settings are saved even if the dialog failed or was cancelled.
			ls.SaveXml();

			window = null;

			// [RD] ドロップフレームの更新
			if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.LRD_IMPORT_FOLDER)
			{
				UpdateImportdestinationLabel();
			}

			bool nDrop = IsDropFrame();
			if (nDrop != GD.PL.GetDropFrame())
			{
				GD.PL.SetDropFrame(nDrop, GetViewdImageFile());
			}

			if (MediaApplicationSettings != null)
			{
				// A disabled poster frame is written back as ulong.MaxValue, matching how it was
				// read.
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
							// Runs on the UI context: the videos in view have their thumbnails
							// reset and queued first, then the remaining library videos are reset
							// in the background under addlock.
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

							GD.TaskStart(Task.Factory.StartNew((arg) =>
							{
								IEnumerable<ImageFile> list = arg as IEnumerable<ImageFile>;
								if (GD.PL == null || list == null)
								{
									return;
								}

								lock (GD.PL.addlock)
								{
									// GD.PL is checked again inside the lock because it may have
									// been cleared after the first check.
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

		private void UpdatePreviewForOSD(ILrdMediaPlayer player = null)
		{
			uint nSize = 0;
			// Any OSD size other than S or M maps to the large font; turning off the audio-level
			// OSD overrides the size with eNone.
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

			// Zebra and timecode are redrawn on the dispatcher because changing the OSD parameters
			// does not refresh the drawing.
			System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				UpdateZebra();

				// OSD設定では描画が更新されないため更新
				pmain.UpdateTimecode();
			}));
		}

		private void MenuSetting(PageType type)
		{
			var setting = new SettingMenu(type);

			// Tab変更による画面更新
			setting.UpdateViewForChangeSetting = UpdateThumbnailView;
			setting.UpdateCount = SetNumberOfAsset;
			setting.SetTheNumberOfPagMenu = SetTheNumberOfPageMain;
			setting.SetHistNumberOfSidebar = SetHistoryNumber;
			setting.UpdatePreviewWindow = UpdatePreviewForOSD;
			setting.SetFullScreenPosition = SetFullScreenPosition;

			ShowSetting(ref setting);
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
			// The redo index is cleared only when the history update reports success.
			if (!await UpdateSetHistory((uint)t, false))
			{
				return;
			}

			await Task.Factory.StartNew(() => ClearRedoIndex());
		}

		internal void SetTheNumberOfPageMain(int t)
		{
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

		private async void SearchOffline(object sender, RoutedEventArgs e)
		{
			await Task.Factory.StartNew(() =>
			{
				int nMaxReEncodeCount = 0;
				int nReEncodeRegisterCount = 0;
				ulong nCount = 0;

				// 登録できない場合
				if (!RegisterOfflineCheck(ref nMaxReEncodeCount, ref nCount, ref nReEncodeRegisterCount))
				{
					return;
				}

				// 再エンコードしていいか尋ねる
				if (!OpenCreatingOffline(nReEncodeRegisterCount + (int)nCount, ref nCount))
				{
					return;
				}

				//成功失敗問わず「保存確認」かつソースDBのあるフォルダに出力
				var ss1 = new Days.LrdGlobalDataName.LrdSerialize();
				// The settings XML is written beside the source database before registration,
				// whether it later succeeds or fails.
				ss1.SaveXml(current_db.get.GetPath());

				RegisterOfflineFile(nCount);
			});
		}

		private async void SearchDuplicate_Command(object sender, RoutedEventArgs e)
		{
			await Task.Factory.StartNew(() =>
				{
					var vecGuid = Dbmanager.DbGetDuplicateUMIDList();
					if (vecGuid.Count < 1)
					{
						//検索ヒット0件につき終了
						OpenDuplicateResult((uint)vecGuid.Count);
						return;
					}

					SetProgressBarMax(vecGuid.Count);
					SetProgressbarValue(0);

					//お気に入り情報取得 EMB file情報も削除候補になるので取得する
					var favInfo = Dbmanager.DbGetFavorite((int)DBFAVORITE.ID_SNS_FAVORITE_FILE);
					var EmbInfo = GD.live_bat.GetEmbInfoList();

					object lockObj = new object();
					int nCountDupAll = 0;
					int cnt = 0;
					GD.live_bat.BreakBat = false;
					int nCountProg = 0;
					UrlInfoPair pair = null;

					// Each iteration overwrites the shared pair through its out argument, so the
					// import after the loop uses whichever pair the last finishing iteration left.
					System.Threading.Tasks.Parallel.For(0, vecGuid.Count, i =>
					{
						// A non-zero result skips this UMID without counting it toward progress.
						if (Dbmanager.DbGetUrlList(vecGuid[i], out pair) != 0)
						{
							return;
						}
						Debug.Print("---" + Thread.CurrentThread.ManagedThreadId);
						// Progress is counted with Interlocked because iterations run
						// concurrently; only every 200th count updates the bar, e.g. counts 200,
						// 400, 600.
						Interlocked.Increment(ref nCountProg);
						if (nCountProg % 200 == 0)
						{
							SetProgressbarValue(nCountProg);
						}
						Debug.Print("---" + Thread.CurrentThread.ManagedThreadId);

						bool bEbms = true;
						bool bActive = false;
						bool bChangeStyle = false;
						//クラスで保持しているのでファイルの読み込みを行わないように
						var umidInfo = GD.live_bat.GetInfoList(vecGuid[i]);
						// With no cached record list, the UMID is still queued for master-DB
						// registration with an empty UrlInfo.
						if (umidInfo == null)
						{
							pair.raw.Add(vecGuid[i], new UrlInfo());
							return;
						}

						// The cancel check walks a snapshot copy so the cached list is not
						// enumerated directly while other work may touch it.
						var umidInfoCopy = umidInfo.ToList();
						foreach (var info in umidInfoCopy)
						{
							if (CancelOperationIfRequested(pair))
							{
								GD.live_bat.BreakBat = true;
								System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
								{
									System.Windows.Forms.MessageBox.Show(Days.Properties.Resources.strDBReady, "Essential", System.Windows.Forms.MessageBoxButtons.OK);
								}));
								return;
							}
						}

						// The comparison is against bool.ToString() of true, so strEssential must
						// read exactly "True" to count as the essential record.
						if (umidInfo.Count != 0 && umidInfo.Count(p => p.strEssential == bEbms.ToString()) > 0)
						{
							// Exactly one essential record takes the detailed branch; two or more
							// essential records make the UMID active and send it to master-DB
							// registration.
							if (umidInfo.Count(p => p.strEssential == bEbms.ToString()) == 1)
							{
								for (int a = 0; a < umidInfo.Count; a++)
								{
									//このUMIDはEBMSであるか
									if (umidInfo[a].strEssential == bEbms.ToString())
									{
										if (umidInfo.Count == 1)
										{
											if (GetMediaTypeFromFullpath(umidInfo[a].URL) == MediaType.LRD_MT_IMAGE)
											{
												try
												{
													// A file name split into exactly two numeric parts
													// by '-' with a 10-character second part is treated
													// as a web clip; e.g. "12-1234567890" matches and
													// "12-123" does not. A non-numeric part also marks
													// it for re-registration.
													if (Path.GetFileNameWithoutExtension(umidInfo[a].URL).Split('-').Count() == 2)
													{
														uint uNum;
														if (!uint.TryParse(Path.GetFileNameWithoutExtension(umidInfo[a].URL).Split('-')[0], out uNum) ||
															!uint.TryParse(Path.GetFileNameWithoutExtension(umidInfo[a].URL).Split('-')[1], out uNum))
														{
															Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 WEB切取り動画か");
															bChangeStyle = true;
															break;
														}

														//WEB切取り動画か
														if (Path.GetFileNameWithoutExtension(umidInfo[a].URL).Split('-')[1].Count() == 10)
														{
															Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 WEB切取り動画か");
															//UMIDの再登録　Type＝WebClip(21)
															bChangeStyle = true;
														}
													}
												}
												catch (Exception ex)
												{

												}
											}
										}
										else
										{
											//SFSすべての移行URL先にオリジナルMPGがあるならば
											pair.bFlagCreate = true;
											for (int u = 0; u < umidInfo.Count; u++)
											{
												//このUMIDは移行URL先に同名のMP4は存在するか
												if (System.IO.File.Exists(Common.Util.CHelper.ChangeOrgMP4(umidInfo[u].URL))
												|| System.IO.File.Exists(Common.Util.CHelper.ChangeOrgProxyMP4(umidInfo[u].URL)))
												{
													Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 同名のMP4は存在するか");
													pair.bFlagCreate = false;
													break;
												}
											}
											if (pair.bFlagCreate == true)
											{
												for (int u = 0; u < umidInfo.Count; u++)
												{
													//このUMIDの移行URL先はオリジナルMPGファイルであるか
													if (Common.Util.CHelper.ChangeSearchDbMpgToProxy(umidInfo[u].URL) == -1)
													{
														Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 オリジナルMPGファイルであるか");
														pair.bFlagCreate = false;
														break;
													}
												}
											}
											if (pair.bFlagCreate == true)
											{
												//そのオリジナルMPGファイルを移行元とする同名のオリジナルMP4（移行先）は存在しないか
												for (int u = 0; u < umidInfo.Count; u++)
												{
													if (System.IO.File.Exists(Common.Util.CHelper.ChangeOrgMP4(umidInfo[u].URL))
													|| System.IO.File.Exists(Common.Util.CHelper.ChangeOrgProxyMP4(umidInfo[u].URL)))
													{
														Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 同名のオリジナルMP4は存在しないか");
														pair.bFlagCreate = false;
														break;
													}
												}
												if (pair.bFlagCreate == true)
												{
													//そのオリジナルMPGファイルを移行元とする同名のMP4(codec=AVC1）が存在するなら削除しない
													for (int u = 0; u < umidInfo.Count; u++)
													{
														string strUri = Common.Util.CHelper.ChangeOrgMpg2AVC_MP4(umidInfo[u].URL);
														int nRet = -1;

														string strC;
														nRet = Common.Util.CHelper.GetCodec(strUri, out strC);

														if (nRet == 0)
														{
															if (strC == "avc1" && System.IO.File.Exists(strUri))
															{
																Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 avc1");
																pair.bFlagCreate = false;
																break;

															}
														}
													}
												}
											}

											if (pair.bFlagCreate == true)
											{
												//SFSすべての移行URL先にオリジナルMP4があるならば
												pair.bFlagDelete = true;
												for (int u = 0; u < umidInfo.Count; u++)
												{
													//移行URL先にオリジナルMP4は存在しないか
													String uriBase = "";
													String uriBaseExt = "";
													String Ext = "";
													Common.Util.CHelper.GetOPFileNameBase(umidInfo[u].URL, out uriBase);
													Common.Util.CHelper.ChangeOrgMP4Path(uriBase, out uriBaseExt);
													if (System.IO.File.Exists(uriBaseExt + ".mp4"))
													{
														Ext = ".mp4";
													}
													else if (System.IO.File.Exists(uriBaseExt + ".MP4"))
													{
														Ext = ".MP4";
													}
													else
													{
														Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 移行先にオリジナルMP4は存在しないか");
														pair.bFlagDelete = false;
														break;
													}
												}

												if (pair.bFlagDelete == true)
												{
													//そのオリジナルMPGファイルを移行元とする同名のWAV(codec=AVC1）が存在するなら削除しない
													for (int u = 0; u < umidInfo.Count; u++)
													{
														string strWavUri = Common.Util.CHelper.ChangeOrgMpg2WAV(umidInfo[u].URL);
														Debug.Print("---" + Thread.CurrentThread.ManagedThreadId);
														// Path checks and codec probing for this step run
														// under one lock shared by all parallel iterations.
														lock (lockObj)
														{

															//このUMIDの移行URL先はオリジナルMP4ファイルであるか
															string strUriBase;
															string strPath;
															string strPathEx;
															Common.Util.CHelper.GetOPFileNameBase(umidInfo[u].URL, out strUriBase);
															Common.Util.CHelper.ChangeOrgMP4Path(strUriBase, out strPath);
															if (System.IO.File.Exists(strPath + ".mp4"))
															{
																strPathEx = strPath + ".mp4";
															}
															else if (System.IO.File.Exists(strPath + ".MP4"))
															{
																strPathEx = strPath + ".MP4";
															}
															else
															{
																Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 移行URL先のオリジナルMP4ファイル");
																pair.bFlagDelete = false;
																break;
															}

															string strC;
															int nRet = Common.Util.CHelper.GetCodec(strPathEx, out strC);

															if (nRet == 0)
															{
																if (strC == "avc1" && System.IO.File.Exists(strWavUri))
																{
																	Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 avc1");
																	pair.bFlagDelete = false;
																	break;

																}

															}
															Debug.Print("---" + Thread.CurrentThread.ManagedThreadId);
														}
													}
												}
											}

											if (pair.bFlagCreate == true)
											{
												//UMIDの再登録　Type＝Offline(12)
												bChangeStyle = true;
											}

											if (pair.bFlagDelete == true)
											{
												bActive = true;
											}
										}
										break;
									}
								}
							}
							else
							{
								for (int a = 0; a < umidInfo.Count; a++)
								{
									//このUMIDはEBMSであるか
									if (umidInfo[a].strEssential == bEbms.ToString())
									{
										bActive = true;
										break;
									}
								}
							}

							//UMIDの再登録
							if (!bActive)
							{
								//Type＝Offline　or Type＝WebClip　で再登録
								if (umidInfo.Count == 1)
								{
									if (bChangeStyle)
									{
										//UMIDの再登録　Type＝Offline(12) OR Type＝WebClip(21)
										for (int a = 0; a < umidInfo.Count; a++)
										{
											if (umidInfo[a].strEssential == bEbms.ToString())
											{
												BatV4Info infoCur = umidInfo[a];
												pair.copy.Add(vecGuid[i], infoCur);

												break;
											}
										}

										CancelOperationIfRequestedAndAny(pair);
									}
									else
									{
										Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "MasterDBへ登録するデータを保持");
										//MasterDBへ登録するデータを保持
										pair.raw.Add(vecGuid[i], new UrlInfo());
									}
								}
								else
								{
									//SFSすべての移行URL先にオリジナルMPGがあるならば
									if (pair.bFlagCreate)
									{
										//Type＝Offlineで再登録
										BatV4Info infoCur = umidInfo[0];
										int nNum = 0;
										// Scans forward from the first record; when every
										// candidate fails, the first URL is converted to its
										// original and stored with type 12. If that conversion
										// fails the loop keeps spinning, since nNum no longer
										// grows past Count.
										while (nNum < umidInfo.Count)
										{
											Debug.Print("---" + Thread.CurrentThread.ManagedThreadId);
											lock (lockObj)
											{

												//Type＞Offlineの移行URL先のファイルの取得
												if (Dbmanager.DbIsFile(infoCur.URL) == 1
											  && null == Common.Util.CHelper.ChangeOrgIndex(infoCur.URL)
												&& 0 == Common.Util.CHelper.ChangeURLType(infoCur.URL, true)
												&& Common.Variable.CAcceptMedia.IsUseSaveInfoAssetThum(GetMediaTypeFromFullpath(infoCur.URL)))
												{
													infoCur.strTypeNumber = "1";
												}
												else
												{
													nNum++;
													if (nNum >= umidInfo.Count)
													{
														Debug.Print(pair.master.id.ToString() + " &" + pair.master.uri + " 説２ 移行URL先のファイルの候補たちの中に1レコードも該当がなかった場合");
														//説２ 移行URL先のファイルの候補たちの中に1レコードも該当がなかった場合
														//UMIDの再登録　Type＝Offline(12)
														string strOP;
														int nGetMPG2OP = Common.Util.CHelper.ChangeMpg2Org(umidInfo[0].URL, out strOP);

														if (nGetMPG2OP == 0)
														{
															infoCur.URL = strOP;
															infoCur.strTypeNumber = "12";
															break;
														}
													}
												}

												// umidInfo[nNum] is read after nNum may have reached
												// Count in the else branch.
												if (Dbmanager.DbIsFile(infoCur.URL) == 1
													&& 0 == Common.Util.CHelper.ChangeURLType(infoCur.URL, false)
													&& int.Parse(umidInfo[nNum].strTypeNumber) == 12)
												{
													break;
												}
												Debug.Print("---" + Thread.CurrentThread.ManagedThreadId);
											}
										}
									}
									else if (pair.bFlagDelete)
									{
										//Type＝WebClipで再登録
										for (int a = 0; a < umidInfo.Count; a++)
										{
											if (umidInfo[a].strEssential == bEbms.ToString())
											{
												BatV4Info infoCur = umidInfo[a];
												//UMIDの再登録　Type＞WebClip(21)
												pair.copy.Add(vecGuid[i], infoCur);

												break;
											}
										}
									}
									else
									{
										//MasterDBへ登録するデータを保持
										Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "MasterDBへ登録するデータを保持if (pair.bFlagCreate==false");
										pair.raw.Add(vecGuid[i], new UrlInfo());
									}

									CancelOperationIfRequestedAndAny(pair);
								}
							}
							else
							{
								//MasterDBへ登録するデータを保持
								Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "MasterDBへ登録するデータを保持bActive block");
								pair.raw.Add(vecGuid[i], new UrlInfo());
							}
						}
						else
						{
							//SFS移行済み/オフライン/ISDBによる取得
							if (umidInfo.Count != 0)
							{
								BatV4Info infoCur = umidInfo[0];

								// Index 0 is the starting record; only records 1 and up are
								// considered as replacement targets.
								for (int j = 1; j < umidInfo.Count; j++)
								{
									if (!bActive && !bChangeStyle)
									{
										//移行先のファイルの候補の総数取得する
										int nType = Common.Util.CHelper.ChangeURLType(umidInfo[j].URL, false);

										//移行URL先のファイルの取得
										if (((Dbmanager.DbIsFile(umidInfo[j].URL) == 1) || (umidInfo[j].strType == "オフライン")) && MediaType.LRD_MT_IMAGE != GetMediaTypeFromFullpath(umidInfo[j].URL))
										{
											//Typeの差し替え
											infoCur = umidInfo[j];

											// Type番号の差し替え
											int nTemp;
											bool bParse = int.TryParse(umidInfo[j].strTypeNumber, out nTemp);
											// A type number that does not parse falls back to 1
											// and so hits the default case, leaving the type
											// unchanged.
											switch ((bParse) ? nTemp : 1)
											{
												case (int)CHANGE_URL_TYPE.CU_FFS_SUB_ORG:
												case (int)CHANGE_URL_TYPE.CU_FFS_SUB_PROXY:
													infoCur.strTypeNumber = ((int)CHANGE_URL_TYPE.CU_FFS_MAIN).ToString();
													break;

												case (int)CHANGE_URL_TYPE.CU_AFS_THUMB_ORG:
												case (int)CHANGE_URL_TYPE.CU_AFS_THUMB_PROXY:
													infoCur.strTypeNumber = ((int)CHANGE_URL_TYPE.CU_AFS_MAIN).ToString();
													break;

												case (int)CHANGE_URL_TYPE.CU_OFF_SUB_ORG:
												case (int)CHANGE_URL_TYPE.CU_OFF_SUB_PROXY:
													infoCur.strTypeNumber = ((int)CHANGE_URL_TYPE.CU_OFF_MAIN).ToString();
													break;

												case (int)CHANGE_URL_TYPE.CU_OFF_SUB_UNKNOWN:
													infoCur.strTypeNumber = ((int)CHANGE_URL_TYPE.CU_OFF_UNKNOWN).ToString();
													break;

												default:
													break;
											}
										}
										else if (Dbmanager.DbIsFile(umidInfo[j].URL) != 1 && MediaType.LRD_MT_IMAGE != GetMediaTypeFromFullpath(umidInfo[j].URL) && !IsPathDirectory(umidInfo[j].URL))
										{
											//移行先のファイルの候補が1レコードも該当がなかった場合
											//UMIDの再登録　Type＝Offline
											string strURL;
											int nRetUri = CreateHrw2OfflineURL(umidInfo[j].URL, out strURL);

											//変換に失敗したら戻る
											if (nRetUri != 0)
											{
												// A failed offline URL conversion skips only this
												// record and moves on to the next one.
												continue;
											}
											infoCur = umidInfo[j];
											infoCur.URL = strURL;

											// Type番号の差し替え
											int nTemp;
											bool bParse = int.TryParse(umidInfo[j].strTypeNumber, out nTemp);
											switch ((bParse) ? nTemp : 1)
											{
												case (int)CHANGE_URL_TYPE.CU_FFS_UNKNOWN:
												case (int)CHANGE_URL_TYPE.CU_AFS_THUMB_UNKNOWN:
													infoCur.strTypeNumber = ((int)CHANGE_URL_TYPE.CU_OFF_UNKNOWN).ToString();
													break;

												default:
													break;
											}
										}
										else
										{
											//移行URL先のファイルの候補の中に1レコードも該当がない場合はMasterDBへ登録
											nType = -1;
											Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "MasterDBへ登録");
										}

										//移行先のファイルの候補の中に指定条件に該当するレコードが1つもなかった場合
										//＋指定条件のレコードが複数だった場合
										//あるいは　ISDB＝Yes以外、あるいはご指定のURLではない場合
										if (nType != -1)
										{
											pair.copy.Add(vecGuid[i], infoCur);

											CancelOperationIfRequestedAndAny(pair);
										}
									}
								}
							}
						}
						//------------------- キャンセル処理 ----------------------
						if (CancelOperationIfRequested(pair))
						{
							GD.live_bat.BreakBat = true;
							System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
							{
								System.Windows.Forms.MessageBox.Show(Days.Properties.Resources.strDBReady, "Essential", System.Windows.Forms.MessageBoxButtons.OK);
							}));
							return;
						}
					});

					RaiseProgressbarEnd();

					// The import runs only when something was collected; a non-END result reports
					// zero instead of the total.
					if (pair != null && (pair.raw.Count > 0 || pair.copy.Count > 0))
					{
						DBIMPORT_RESULT dbret = ImportSmartSearchUMIDDB2(sender, ref pair.copy, ref pair.raw);
						if (dbret == DBIMPORT_RESULT.DBIMPORT_END)
						{
							OpenDuplicateResult(pair.resultTotal);
						}
						else
						{
							OpenDuplicateResult((uint)0);
						}
					}
				}, TaskCreationOptions.LongRunning);
		}

		protected async void ImportSearch(object sender, RoutedEventArgs e)
		{
			// A true result from CheckImportDestination aborts the search.
			if (await CheckImportDestination())
			{
				return;
			}
			await Task.Yield();

			if (await GD.TaskStart(Task.Factory.StartNew(() =>
				  {
					  // 検索DirectoryPath
					  SmartSearchImportDB(sender);
				  }), System.Reflection.MethodBase.GetCurrentMethod().Name, true))
			{
				//検索終了
			}
		}

		private bool ShowSearchCalendar(ref LrdSearchSelectCalendarWindow window)
		{
			var p = historyCalenderShowButton.PointToScreen(new System.Windows.Point(0, 0));
			window.Owner = this;
			window.Left = p.X;
			window.Top = p.Y;

			// ShowDialog returns a nullable bool; .Value throws if it is ever null.
			return window.ShowDialog().Value;
		}

		protected void ImportHistoryCalendar(object sender, RoutedEventArgs e)
		{
			var calendarSelector = new LrdSearchSelectCalendarWindow();

			// An unset date, default(DateTime), falls back to today for the calendar.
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
			if (f == false)
			{
				// f false toggles the history bar between 250 px and closed and subscribes or
				// unsubscribes the culture handler to match; f true forces it closed without
				// changing the subscription.
				if (CheckOpenedSmartSearchBar(LrdConstant.LrdViewRowDefine.ImportSearchBar) == false)
				{
					// 開く処理
					historyCalenderShowButton.IsEnabled = true;
					ImportHistroy_textBox.IsEnabled = true;
					ImportHistroyCnacel.IsEnabled = true;
					ApplyGridLengthh(ThumbnailViewPane, ThumbnailViewPane.RowDefinitions[3].ActualHeight, 250, 3);
					CultureResources.UpdateCultureInfo += ImportHistrory_ChangeCultureInfo;
				}
				else
				{
					ApplyGridLengthh(ThumbnailViewPane, ThumbnailViewPane.RowDefinitions[3].ActualHeight, 0, 3);
					CultureResources.UpdateCultureInfo -= ImportHistrory_ChangeCultureInfo;

					// 有効か無効
					historyCalenderShowButton.IsEnabled = false;
					ImportHistroy_textBox.IsEnabled = false;
					ImportHistroyCnacel.IsEnabled = false;
				}
			}
			else
			{
				ThumbnailViewPane.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Pixel);

				// フィルター無し時に無効化
				historyCalenderShowButton.IsEnabled = false;
				ImportHistroy_textBox.IsEnabled = false;
				ImportHistroyCnacel.IsEnabled = false;
			}
		}

		private void OpenCloseDuplicateSearchBar(bool f = false)
		{
			if (f == true)
			{
				ApplyGridLengthh(ThumbnailViewPane, ThumbnailViewPane.RowDefinitions[4].ActualHeight, 70, 4);
			}
			else
			{
				ApplyGridLengthh(ThumbnailViewPane, ThumbnailViewPane.RowDefinitions[4].ActualHeight, 0, 4);
			}
		}

		protected void ImportSearchCancel_Click(object sender, RoutedEventArgs e)
		{
			OpenCloseImportHistorySearchBar();
		}

		private void OpenEdiusWorld(object sender, RoutedEventArgs e)
		{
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
			if (Sidebinding == null || Sidebinding.album == null)
			{
				return;
			}

			var edit = Sidebinding.album.AddNewAlbum(true, 0);
			edit.EditNewFlag();
		}

		private async void DeleteAlbumClick_Command(object sender, RoutedEventArgs e)
		{
			// 選択中のSmartAlbumを取得
			var list = new List<Days.JalveRio.FolderTreeViewModel.TreeNode>();
			// Only top-level tree items and their direct children are counted toward the number of
			// albums to delete.
			foreach (TreeViewItem item in Sidebinding.album.Tree.Items)
			{
				if (item != null)
				{
					Days.JalveRio.FolderTreeViewModel.TreeNode tn = item.DataContext as Days.JalveRio.FolderTreeViewModel.TreeNode;
					if (tn != null)
					{
						list.Add(tn);
					}
				}
			}

			int nDeleteNum = 0;
			foreach (var item in list)
			{
				if (item.deleteCheck != System.Windows.Forms.CheckState.Unchecked)
				{
					nDeleteNum++;
				}

				foreach (var child in item.Children)
				{
					if (child.deleteCheck != System.Windows.Forms.CheckState.Unchecked)
					{
						nDeleteNum++;
					}
				}
			}

			// レコード削除するか尋ねる
			if (OpenDeleteAlbum((uint)nDeleteNum))
			{
				foreach (var list1 in list)
				{
					// Every top-level node is passed to the delete call, not only the checked
					// ones.
					await DBSingleSmartAlbumDeleteItem(list1);
				}
			}
		}

		private void CanRegisterFiles(object sender, CanExecuteRoutedEventArgs e)
		{
			// In the import-folder sidebar the command stays enabled even in intersecting full
			// screen.
			if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.LRD_IMPORT_FOLDER)
			{
				e.CanExecute = true;
				return;
			}

			e.CanExecute = !IsFullScreenAndIntersect;
		}

		private void RegisterFiles(object sender, ExecutedRoutedEventArgs e)
		{
			bool useValidTreeSelectItem = false;
			var selectedTreeNode = default(Days.JalveRio.FolderTreeViewModel.TreeNode);

			// サイドバー＞インポート中はコンテキストメニュー以外を使用する
			if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.LRD_IMPORT_FOLDER)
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
				var itemOriginInfo = GetCommandTargetImageFile(sender, e);
				// From a context menu only the clicked item is registered; otherwise the current
				// selection plus the clicked item is used, so an item can appear twice.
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
						c.UIBegin += ProgressbarStart;
						c.UIUpdate += UpdateLibrary2;
						c.UIEnd += ProgressbarEnd;
						oTask.addOperation(c, registPaths);
					}
				}
			}
			else
			{
				// Outside the import-folder path, files are picked in a dialog and registered by
				// plain path; the dialog is always disposed, and core exceptions are swallowed.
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
						dic.Add(LrdCopyParamType.LRD_COPYPARAM_NORMALPATH, Dir);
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
