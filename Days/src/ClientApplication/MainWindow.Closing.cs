using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdPageTransitions;
using Days.QueuedCommand;
using Days.Tools;
using Days.LrdUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Brushes = System.Windows.Media.Brushes;
using Forms = System.Windows.Forms;
using Size = System.Windows.Size;
using Rectangle = System.Drawing.Rectangle;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting;
using Microsoft.WindowsAPICodePack.Taskbar;
using System.Windows.Media;
using System.Reflection;
using System.Windows.Shapes;
using System.Threading.Tasks;
using System.Threading;

/////////////////////////////////////////////////////////////////////
namespace Days.ClientApplication
{
    public partial class MainWindow : Window, IDisposable
    {
        /// <summary>
        /// This is only the CLR wrapper. Bindings and animations set RoationPreviewProperty
        /// directly, so any logic placed in this getter or setter would be skipped for them.
        /// </summary>
        public double RoationPreview
        {
            get { return (double)this.GetValue(RoationPreviewProperty); }
            set { this.SetValue(RoationPreviewProperty, value); }
        }

        ///////////////
        ///  Load   ///
        ///////////////
        // Load時

        void Loaded_mainWindow(object sender, RoutedEventArgs e)
        {
            // Sidebarの検索パネルのイベント登録
            SearchGrid.MouseLeftButtonDown += SearchGrid_MouseLeftButtonDown;

            // Signals whoever waits on mainEnableEvent that the main window has loaded. This is
            // skipped when no event was created.
            if (ap.mainEnableEvent != null)
            {
                ap.mainEnableEvent.Set();
            }

            // The start culture (strLanguage) and the strings' provider the sidebar binds: App's
            // LoadCompleted is raised only by navigations, not for the StartupUri window.
            ap.Loaded_Complete(null, null);

            // Tablet 対応。マウスのリードボードエミュレーション機能をオフ
            HwndSource mainWinSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);

            // The window handle is non-zero only once the window's source exists, which holds by
            // Loaded. Any earlier, FromHwnd would give null here.
            mainWinSource.AddHook(WndProc);

            // 最大値、最小値を決める
            SetMinMaxInfo();

            //表示位置
            LayoutSetting Lay = (LayoutSetting)GD[LrdGlobalConst.LayoutSetting];

            // The saved position is used only if its 1x1 top-left point lies on some current
            // screen. Otherwise the window goes to 0,0 instead of a point no monitor shows.
            bool bValidPosition = false;
            // A failure in this block leaves Left, Top and pmain.IsExpand as they were. Size,
            // panes and everything after still load.
            try
            {
                Forms.Screen[] screens = Forms.Screen.AllScreens;
                // For example, a saved point of (-1900, 100) is accepted only while some monitor
                // extends to the left of the primary one.
                Rectangle currentPos = new Rectangle(new System.Drawing.Point((int)Lay.Window_Position_x, (int)Lay.Window_Position_y), new System.Drawing.Size(1, 1));

                // 範囲一致したら、基本保存位置を使用
                screens.ForEach(screenArea =>
                {
                    // AreaにWindowの基本左上が入っていたら、整合性あり
                    if (Rectangle.Intersect(currentPos, screenArea.Bounds) != Rectangle.Empty)
                    {
                        bValidPosition = true;
                    }
                });

                // 左上位置の記録位置/リセット
                if (bValidPosition)
                {
                    Left = Lay.Window_Position_x;
                    Top = Lay.Window_Position_y;
                }
                else
                {
                    Left = 0;
                    Top = 0;
                }

                pmain.IsExpand = Lay.Properties_Expand;

            }
            catch { }//IndexOutOfRangeException

            // Width and Height are set before maximizing, so they become the size the window
            // returns to when it is restored.
            Width = Lay.Window_Size_Width;
            Height = Lay.Window_Size_Height;
            if (Lay.winState == WindowState.Maximized)
                WindowState = System.Windows.WindowState.Maximized;
            // initPane is true only for the duration of this IsChecked assignment. It is lowered
            // right after.
            initPane = true;

            // サイドバーの展開状態
            ToolbarSidebar.IsChecked = Lay.Sideber_Opened;
            initPane = false;

            // Sideber_Opened is compared ignoring case, while Properties_Opened below must be
            // exactly "true". finalSerialize writes both in lowercase.
            if (Lay.Sideber_Opened.ToLower() == "true")
            {
                this.DisplayGrid.ColumnDefinitions[0].Width = new GridLength(Lay.Sidebar_Width, GridUnitType.Pixel);
            }
            else
            {
                this.DisplayGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);

            }
            // The sidebar width is remembered even while the sidebar is collapsed. finalSerialize
            // saves this value whenever the column is closed.
            distWidthOrig[0] = Lay.Sidebar_Width;

            // Both heights being zero means no split was ever saved, so the XAML row heights and
            // expander states stay as designed.
            if (!(Lay.Sidebar_Library_Height == 0 && Lay.Sidebar_Folder_Height == 0))
            {
                sidebarHeight[0] = Lay.Sidebar_Library_Height;
                sidebarHeight[1] = Lay.Sidebar_Folder_Height;
                // The heights act as star weights. For example, 300 and 100 give the library row
                // three quarters of the shared space.
                LibraryRow.Height = new GridLength(sidebarHeight[0], GridUnitType.Star);
                FolderRow.Height = new GridLength(sidebarHeight[1], GridUnitType.Star);

                LibrarySidebar.IsExpanded = Lay.Sidebar_Library_Expand;
                NavigationinSidebar.IsExpanded = Lay.Sidebar_Folder_Expand;
            }

            // プロパティの展開状態
            initPane = true;
            ToolbarProperty.IsChecked = Lay.Properties_Opened;
            initPane = false;

            if (Lay.Properties_Opened == "true")
            {
                this.DisplayGrid.ColumnDefinitions[2].Width = new GridLength(Lay.Properties_Width, GridUnitType.Pixel);
                distWidthOrig[2] = Lay.Properties_Width;
            }
            else
            {
                this.DisplayGrid.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Pixel);
                distWidthOrig[2] = Lay.Properties_Width;

            }

            // The preview pane as finalSerialize saved it: its and the thumbnails' widths, and shown or not (Checked_Preview sizes it).
            distWidthOrig[1] = Lay.Preview_Width;
            distWidthOrig[3] = Lay.ThumbView_Width;
            if (Lay.Preview_Opened == "true") ToolbarPreview.IsChecked = "true";

            // ページ採用クリップ数 
            LrdGlobalDataName.ViewPageDlg Page = (LrdGlobalDataName.ViewPageDlg)GD[LrdGlobalConst.ViewPage];
            AssetCountOf1Page = Page.TheNumberOfClipsin1Page;

            // プレビューに使うイベントをグローバル変数に入れます
            GD[LrdGlobalConst.PreviewStilProcessingEvent] = this.PreviewEvent;

            // RestoreViewState is queued, not called. It runs after this handler returns and the
            // layout above has been set.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(RestoreViewState));

            Topmost = false;
            LrdNotifyIcon notifyIcon = new LrdNotifyIcon();
            GD[LrdGlobalConst.notify] = notifyIcon;
            // The icon is stored in GD before AttachNotifyIcon runs. Main_Closing later takes it
            // from there to detach it.
            Application.Current.Dispatcher.BeginInvoke(new Action(AttachNotifyIcon),
            new object[] { });

            // 条件検索やSort条件、表示条件を非表示にする
            ExpandSearch(true, true);

            #region BMレジューム部分
            Forms.Screen screen = ScreenClass.CurrentScreen(this);
            Rectangle rect = screen.Bounds;
            // True means portrait, that is, the screen is taller than wide. For example, 1080x1920
            // gives true.
            System.Boolean result = rect.Height > screen.Bounds.Width;
            SetDisplayOrientation(result);
            #region iPad対応（タブレットモードとノートPCモードの切り替え）
            // A null TabletMode means auto-detect from system metrics. True forces tablet layout
            // with bPCTypes false. False leaves bPCTypes at its current value.
            if (Lay.TabletMode == null)
            {
                //-----------------------------
                // タブレットかノートPCの切り替え判定を行う
                // SM_DIGITIZER
                // ゼロ以外の値はタッチ・ペン入力デバイスが存在する
                // 0 は入力デバイスが存在しない
                bTouchDeviceExist = NativeMethods.GetSystemMetrics((int)SystemMetrics.SM_DIGITIZER);
                // With no touch or pen digitizer, the machine is always treated as a PC, whatever
                // the slate mode reports.
                if (bTouchDeviceExist == 0)
                {
                    bPCTypes = true;
                }
                else
                {
                    //タブレットタイプのPCでのオンスクリーンキーボードの制御方法としてキーボードモードを調べてSystem.bool_touchOpenKeybord_existを切替ます
                    // SM_CONVERTIBLESLATEMODE
                    var flag = NativeMethods.GetSystemMetrics((int)SystemMetrics.SM_CONVERTABLESLATEMODE);

                    // A digitizer with slate-mode metric 0 selects the tablet layout and enables
                    // the on-screen keyboard resource.
                    if (flag == 0)
                    {
                        System.Windows.Application.Current.Resources["bool_touchOpenKeybord_exist"] = true;
                        bPCTypes = false;
                    }
                    else
                    {
                        bPCTypes = true;
                    }
                }
                //bPCTypes == falseのときiPadモードになる
                //-------------------------------
            }
            else if (Lay.TabletMode == true)
            {
                bPCTypes = false;
            }
            #endregion
            #endregion
            historyCalenderShowButton.IsEnabled = false;
            ImportHistroy_textBox.IsEnabled = false;
            ImportHistroyCnacel.IsEnabled = false;

            //操作用タスク
            oTask = new LrdOperationTask(operationTS);
            oTask_copy = new LrdOperationTask(operationCopyTS);
            oTask_upload = new LrdOperationTask(operationUploadTS);
            oTask_refresh = new LrdOperationTask(operationrefreshTS);
            playOpenTask = new LrdOperationTask(PlayTS);
            bulkTask = new LrdOperationTask(BulkTS);
            // Each queue is published in GD so other components use the same instance.
            // Main_Closing completes and cancels all of them.
            GD[LrdGlobalConst.RegisterQueue] = oTask;
            GD[LrdGlobalConst.CopyQueue] = oTask_copy;
            GD[LrdGlobalConst.UploadQueue] = oTask_upload;
            GD[LrdGlobalConst.RefreshQueue] = oTask_refresh;
            GD[LrdGlobalConst.PlayOpenQueue] = playOpenTask;
            GD[LrdGlobalConst.BulkVerifyDelQueue] = bulkTask;

            //オープン時に外部から選択した時　LrdGlobalConst.LrdOpenedFilePathsIDに格納されているのを
            //登録処理呼出す
            if (GD[LrdGlobalConst.LrdOpenedFilePathsID] != null)
            {
                List<string> FileList = GD[LrdGlobalConst.LrdOpenedFilePathsID] as List<string>;
                ILrdMediaDeviceManager MDM = GD[LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
                List<ILrdMediaDeviceNode> drNodeList = new List<ILrdMediaDeviceNode>();
                // Paths for which no device node is found are skipped without notice. The list may
                // end up empty and is queued regardless.
                foreach (var file in FileList)
                {
                    var devNode = MDM.GetDeviceNode(DaysCore.ConvertFilePathToURI(file));
                    if (devNode != null)
                    {
                        drNodeList.Add(devNode);
                    }
                }
                // Every file opened this way is registered with kConvFromNLE set.
                Dictionary<LrdCopyParamType, object> optionList = new Dictionary<LrdCopyParamType, object>() { { LrdCopyParamType.kConvFromNLE, true } };
                LrddbRegisterNode LrddbRegNode = new LrddbRegisterNode(Properties.Resources.RES_v03_strRegister, optionList, null);
                LrddbRegNode.UIBegin += ProgressbarStart;
                LrddbRegNode.UIUpdate += UpdateLibrary2;
                LrddbRegNode.UIEnd += ProgressbarEnd;
                oTask.addOperation(LrddbRegNode, drNodeList);
            }

            // This runs after the tablet decision above, so it receives the final bPCTypes.
            SetSlateClamshellType(bPCTypes);
            #region HardwareQSV/DXVA

            if (GD[LrdGlobalConst.PerformancePage] != null)
            {
                var data = GD[LrdGlobalConst.PerformancePage] as PerformanceDlg;
                if (data != null)
                {
                    state.SetQSVFlag(data.UseHardware);
                }
            }

            // This runs on the thread pool, so it must not touch UI elements directly.
            Task.Run(new Action(AddFormatCacheRegeist));

            //サムネール用のタスク開始
            Application.Current.Dispatcher.BeginInvoke(new Action(Void_ThumRegToAsset), new object[] { });
            #endregion
        }

        /// <summary>
        /// Returns m_Player.Result. Callers check m_Player for null first, as finalSerialize does.
        /// </summary>
        internal ILrdMediaPlayer GetPlayerInstance()
        {
            return m_Player.Result;
        }
        ///////////////
        ///  終了   ///
        ///////////////

        internal void finalSerialize(bool bError = false)
        {
            // Once Main_closed has cleared m_Player, nothing is saved at all, layout included.
            if (m_Player == null)
                return;
            ILrdMediaPlayer Player = GetPlayerInstance();
            float Volume;

            if (Player != null)
            {
                Volume = Player.GetAudioVolume();

                PlayerSetting LPlayer = GD[LrdGlobalConst.PlayerSetting] as PlayerSetting;
                if (LPlayer != null)
                {
                    LPlayer.Volume = Volume;
                }
            }

            LayoutSetting Lay = GD[LrdGlobalConst.LayoutSetting] as LayoutSetting;

            if (Lay != null)
            {
                // ウィンドウ位置
                Lay.Window_Position_x = Left;
                Lay.Window_Position_y = Top;
                // When maximized, Width and Height still hold the restore size, so reopening keeps
                // a normal size to return to. Otherwise the rendered size is stored.
                if (WindowState == System.Windows.WindowState.Maximized)
                {
                    Lay.Window_Size_Width = Width;
                    Lay.Window_Size_Height = Height;
                }
                else
                {
                    Lay.Window_Size_Width = ActualWidth;
                    Lay.Window_Size_Height = ActualHeight;
                }

                Lay.winState = WindowState;

                // サムネイルスライダの値
                Lay.ZoomSlider = this.zoomSlider.Value;

                // カレンダースライダの値
                Lay.CalendarSlider = this.calendarSlider.Value;

                // 表示方法
                Lay.CurrentView = ((LrdViewMode)GD[LrdGlobalConst.CurrentView]).ToString();

                // サイドバー
                {
                    LrdCurrentSideBar Item = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];

                    // Search, Sort and Filter are never saved as the current item. They are saved
                    // as All instead.
                    if ((Item == LrdCurrentSideBar.Search) || (Item == LrdCurrentSideBar.Sort) || (Item == LrdCurrentSideBar.Filter))
                        Lay.CurrentSelectedSideItem = LrdCurrentSideBar.All.ToString();
                    else
                        Lay.CurrentSelectedSideItem = Item.ToString();

                    // アルバム内容設定
                    if ((GD[LrdGlobalConst.LbName_ActiveAlbumID] != null) &&
                        (Lay.CurrentSelectedSideItem == LrdCurrentSideBar.Album.ToString()))
                    {
                        LrdAlbumID album = GD[LrdGlobalConst.LbName_ActiveAlbumID] as LrdAlbumID;

                        if (album != null)
                        {
                            // Albums and smart catalogs share CurrentSelectedAlbum. Only one of
                            // them applies, since each depends on the saved side item.
                            Lay.CurrentSelectedAlbum = album.id;
                        }
                    }
                    // スマートカタログ内容設定
                    if ((GD[LrdGlobalConst.SmartCatalogID] != null) &&
                        (Lay.CurrentSelectedSideItem == LrdCurrentSideBar.Smart.ToString()))
                    {
                        LrdSmartCatalogID smartcatalog = GD[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;

                        if (smartcatalog != null)
                        {
                            Lay.CurrentSelectedAlbum = smartcatalog.id;
                        }
                    }

                    // Folder選択状態
                    if (!bError)
                    {
                        if ((GD[LrdGlobalConst.CurrentItem] != null) &&
                            ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.FileSystem))
                        {
                            // Folder_selectedNode
                            var folder_selectgop = GD[LrdGlobalConst.CurrentItem];
                            if (folder_selectgop != null)
                            {
                                Days.JalveRio.FolderTreeViewModel.TreeNode folder_select = folder_selectgop as Days.JalveRio.FolderTreeViewModel.TreeNode;

                                if (folder_select != null)
                                {
                                    ILrdMediaDeviceNode folderDevNode = folder_select.thisNode;
                                    // The folder URI is saved only while the node still has
                                    // references. Otherwise the previously saved folder stays.
                                    if (folderDevNode != null && folder_select.nodeRefCount > 0)
                                        Lay.CurrentSelectedFolder = folderDevNode.GetURI();
                                }
                            }
                        }
                    }
                    else
                    {
                        // エラー時は、全てに戻して保存する
                        Lay.CurrentSelectedSideItem = LrdCurrentSideBar.All.ToString();
                        Lay.CurrentSelectedFolder = string.Empty;
                        Lay.LastOpenFolder = new string[] { "" };
                    }
                }

                // プロパティ
                if (this.DisplayGrid.ColumnDefinitions[2].ActualWidth > 0)
                {
                    Lay.Properties_Opened = "true";
                    Lay.Properties_Width = this.DisplayGrid.ColumnDefinitions[2].ActualWidth;
                }
                else
                {
                    Lay.Properties_Opened = "false";
                    Lay.Properties_Width = distWidthOrig[2];
                }

                // サイドバー
                if (this.DisplayGrid.ColumnDefinitions[0].ActualWidth > 0)
                {
                    Lay.Sideber_Opened = "true";
                    Lay.Sidebar_Width = this.DisplayGrid.ColumnDefinitions[0].ActualWidth;
                }
                else
                {
                    Lay.Sideber_Opened = "false";
                    Lay.Sidebar_Width = distWidthOrig[0];
                }

                // プレビューペイン
                if (this.PreviewGrid.ColumnDefinitions[1].ActualWidth > 0)
                {
                    Lay.Preview_Opened = "true";
                    Lay.Preview_Width = this.PreviewGrid.ColumnDefinitions[1].ActualWidth;
                    Lay.ThumbView_Width = this.PreviewGrid.ColumnDefinitions[0].ActualWidth;
                }
                else
                {
                    Lay.Preview_Opened = "false";
                    Lay.Preview_Width = distWidthOrig[1];
                    Lay.ThumbView_Width = distWidthOrig[3];
                }

                // This is a direct unboxing, so SELECTED_ASSET_CRITERIA must hold a boxed int or
                // an int-based enum.
                Lay.Photo_Video_flag = (int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA];
                Lay.Properties_Expand = this.pmain.IsExpand;
            }

            // Album expander展開状態記録
            if (Sidebinding.album != null)
            {
                Expander exp = Sidebinding.album.GetExpander();
                if (exp != null)
                {
                    Lay.Sidebar_Album_Expand = exp.IsExpanded;
                }
            }

            // SmartCatalog expander展開状態記録
            if (Sidebinding.smart != null)
            {
                Expander exp = Sidebinding.smart.GetExpander();
                if (exp != null)
                {
                    Lay.Sidebar_SmartAlbum_Expand = exp.IsExpanded;
                }
            }

            // History Import Expander 展開状態記録
            if (Sidebinding.history_import != null)
            {
                Expander exp = Sidebinding.history_import.GetExpander();
                if (exp != null)
                {
                    Lay.Sidebar_History_Expand = exp.IsExpanded;
                }
            }

            // Library
            Lay.Sidebar_Library_Expand = LibrarySidebar.IsExpanded;
            // The height of a collapsed expander is not measured. The last known height is saved
            // instead.
            if (LibrarySidebar.IsExpanded)
            {
                Lay.Sidebar_Library_Height = LibrarySidebar.ActualHeight;
            }
            else
            {
                Lay.Sidebar_Library_Height = sidebarHeight[0];
            }
            // Folder
            Lay.Sidebar_Folder_Expand = NavigationinSidebar.IsExpanded;
            if (NavigationinSidebar.IsExpanded)
            {
                Lay.Sidebar_Folder_Height = NavigationinSidebar.ActualHeight;
            }
            else
            {
                Lay.Sidebar_Folder_Height = sidebarHeight[1];
            }

            // アイテムの並べ替え順
            if (CurrentSideBarItem == LrdCurrentSideBar.FileSystem)
            {
                Lay.Order_number_folder = GetNumberFromID(Order);
                Lay.Order_number = GetNumberFromID(Reserve_Order);
            }
            else if (CurrentSideBarItem == LrdCurrentSideBar.History)
            {
                Lay.Order_number_folder = GetNumberFromID(Folder_Order);
                Lay.Order_number = GetNumberFromID(PreOrder);
            }
            else
            {
                Lay.Order_number_folder = GetNumberFromID(Folder_Order);


                if (CurrentSideBarItem == LrdCurrentSideBar.Sort)
                    Lay.Order_number = GetNumberFromID(LrdAssetOrderSetting.ORDER_DEFAULT);
                else
                    Lay.Order_number = GetNumberFromID(Order);
            }


            LrdThumbnailDetailView detail_Display = pageViewMode.CurrentPage as LrdThumbnailDetailView;

            if (detail_Display != null)
            {
                detail_Display.DetailSeri();
            }

            //メイン側シリアライズ部
            LrdSerialize LSer = new LrdSerialize();
            // Wait blocks the calling thread until the XML is written, so every setting changed
            // above must be set before this call.
            Task t = LSer.SaveXml();
            t.Wait();
        }
        ///////////////
        ///   Close ///
        ///////////////

        // デフォルトのWindow closingダイヤログ消去ハンドラ
        private void Main_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A forced close, a failed initialization, or a window without queues skips the
            // confirmation and all of the cleanup below.
            if ((bool)GD[LrdConstant.LrdGlobalConst.LrdForceCloseFlagID] || Init_error || oTask == null)
            {
                return;
            }

            // A pending bulk job adds no line to the message. If it is the only pending job, the
            // question is asked with an empty list.
            if (oTask.Count > 0 || oTask_copy.Count > 0 || oTask_upload.Count > 0 || bulkTask.Count > 0)
            {
                string message = String.Empty;
                if (oTask.Count > 0)
                {
                    message = Properties.Resources.RES_strRegisterFile + Environment.NewLine;
                }
                if (oTask_copy.Count > 0)
                {
                    message = message + Properties.Resources.RES_strCopyMenu + Environment.NewLine;
                }
                if (oTask_upload.Count > 0)
                {
                    message = message + Properties.Resources.RES_strUpload + Environment.NewLine;
                }

                bool? dialogResult = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.ConfirmEndBrowser, message);

                // Only an explicit false cancels the close. A null result counts as consent.
                if (dialogResult == false)
                {
                    e.Cancel = true;
                    return;
                }

            }
            bClosing = true;

            //操作取り消しキュー全中断
            if (oTask != null) oTask.SetCompleted();
            if (oTask_copy != null) oTask_copy.SetCompleted();
            if (oTask_upload != null) oTask_upload.SetCompleted();
            if (oTask_refresh != null) oTask_refresh.SetCompleted();
            if (playOpenTask != null) playOpenTask.SetCompleted();
            if (SystemTf != null) SystemTf.SetCompleted();

            // inport時のタスクキャンセル
            if (bulkTask != null) bulkTask.SetCompleted();

            if (oTask != null) oTask.CancelAll();
            if (oTask_copy != null) oTask_copy.CancelAll();
            if (oTask_upload != null) oTask_upload.CancelAll();
            if (oTask_refresh != null) oTask_refresh.CancelAll();
            if (playOpenTask != null) playOpenTask.Cancel();
            if (SystemTf != null) SystemTf.CancelAll();
            if (bulkTask != null) bulkTask.CancelAll();

            if (GD[LrdGlobalConst.notify] != null)
            {
                // 削除されるものを取得して停止
                LrdNotifyIcon notify2 = GD[LrdGlobalConst.notify] as LrdNotifyIcon;
                notify2.Detach();
                GD[LrdGlobalConst.notify] = null;
            }

            if (m_Player.Result.GetState() == LrdMediaPlayerState.Play)
                m_Player.Result.Stop();

            // BugID=187; Close直前にフルスクリーンにしてしまうと動かない。
            if (IsFullScreenMode())
                FullScreenWindow.Close();

            /////////////////////

            GD.EndFlag = true;  // 強制終了フラグ

            if (GD[LrdGlobalConst.PipServerEDIUS] != null)
            {
                ((PipeService)GD[LrdGlobalConst.PipServerEDIUS]).RecvEvent -= RecieveEvent;
            }

            if (thumclass != null)
            {
                // サムネイルスレッド終了待ち
                thumclass.CompleteAdding();
            }

            ImageFile.DisposeOfflineThread();

            // central業務待ち
            TaskWaitProcess();

            // バックアップキューの処理待ち
            GD.WaitForWaitingToRunTask();

            if (Sidebinding.treeview != null)
            {
                Sidebinding.treeview.CancelGetNodes();
            }

            // Serialization runs only after view tasks, the preview and the backup queue have been
            // waited on.
            finalSerialize();

            //プロパティパネルのサムネイルキャッシュ処理終了
            pmain.StopWait();

            //バックアップキュー完了待ち
            GD.WaitTask();

            // CancelWaitAll runs only when SystemTf reports that it can cancel.
            if (SystemTf.CanCancel())
            {
                //システム系操作キュー中断完了待ち
                SystemTf.CancelWaitAll();
            }

            UpdateViewCancelSync();

            if (GD[LrdGlobalConst.SelectedNode] != null)
            {
                var folderNode = GD[LrdGlobalConst.SelectedNode] as ILrdMediaDeviceNode;
                // A node already disposed elsewhere is ignored.
                try
                {
                    if (folderNode != null)
                    {
                        folderNode.Dispose();
                        folderNode = null;
                    }
                }
                catch (System.ObjectDisposedException)
                {
                }
            }


            if (GD.PL != null)
            {
                // Disposal of all PL entries gets at most 30000 ms (30 s) in total. On timeout, PL
                // is cleared anyway. The task is started through GD.TaskStart ahead of the next
                // GD.WaitTask call.
                GD.TaskStart(Task.Run(() =>
                {
                    // Gdがdisposeする
                    Task.WhenAll(GD.PL.Select(i => i.waitDispose())).Wait(30000);

                    GD.PL = null;
                }),
                MethodBase.GetCurrentMethod().Name);
            }

            //Timer系終了
            GD.WaitTask();
            pmain.Dispose();
            GD[LrdGlobalConst.SelectedNode] = null;
            //オフライン復帰ダイアログ削除
            if (offNotify != null)
            {
                offNotify.ExecCancel();
            }

            // Bug3581で急きょ対応 mediaP のオーナー shipが切れていなくて、プロセスが切れない場合があった。 切っても大丈夫。。はず。
            LrdPreviewForVideo vp = PreviewPane.Content as LrdPreviewForVideo;
            if(vp != null && vp.MediaplyerView != null)
            {
                vp.MediaplyerView.SetPlayer(null);
            }

            return;
        }


        ///////////////////
        /// サムネイル  ///
        ///////////////////
        #region ハンドラ
        void Thumbnail_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        // 枚数 - ボタンを押した時の処理
        void ZoomMinimumButton_Clicked(object sender, RoutedEventArgs e)
        {
            // Moves whichever slider is visible by a quarter step. The slider's own Minimum and
            // Maximum clamp the value.
            var slider = this.zoomSlider.IsVisible ? this.zoomSlider : this.calendarSlider;
            if (slider != null)
                slider.Value -= 0.25;
        }

        // 枚数 + ボタンを押した時の処理 
        void ZoomMaximumButton_Cliked(object sender, RoutedEventArgs e)
        {
            var slider = this.zoomSlider.IsVisible ? this.zoomSlider : this.calendarSlider;
            if (slider != null)
                slider.Value += 0.25;
        }

        void ZoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The latest zoom value is mirrored into GD for readers outside this window.
            GD[LrdGlobalConst.ZoomSliderValue] = e.NewValue;
        }
        #endregion

        #region 最大化最小化処理
        void OnMinimizeWindow(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        void OnMaximizeWindow(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == System.Windows.WindowState.Maximized)
                this.WindowState = System.Windows.WindowState.Normal;
            else
                this.WindowState = System.Windows.WindowState.Maximized;
        }

        // Window(UIFramework) Closed
        void Main_closed(object sender, EventArgs e)
        {
            // ここでの目的は、mediaplayの切断。これがないと他のプロセスのduplicate処理で失敗する。
            if (m_Player != null)
            {
                // The player is closed before it is disposed, and m_Player is cleared so
                // finalSerialize and GetPlayerInstance callers skip it afterwards.
                m_Player.Result.Close();
                m_Player.Result.Dispose();
                m_Player = null;
            }
            // Callbacks are disabled before Dispose and application shutdown.
            DaysCore.LrdCoreDisableCallbacks();//フレームアクセス用コールバック関数解除
            Dispose();
            Application.Current.Shutdown();
        }
        #endregion

        /// <summary>
        /// Cancels current view work, waits for the preview still-processing event, then drains the
        /// media scheduler. WaitOne has no timeout, so this blocks until that event is set.
        /// </summary>
        internal void TaskWaitProcess()
        {
            // Update Viewロックおよびキャンセル
            UpdateViewCancel();

            try
            {
                var tokenSource2 = GD[LrdGlobalConst.CurrentCancellationTokenSource] as CancellationTokenSource;
                if (tokenSource2 != null)
                    tokenSource2.Cancel();

                var preview_event = GD[LrdGlobalConst.PreviewStilProcessingEvent] as ManualResetEvent;

                if (preview_event != null)
                {
                    preview_event.WaitOne();
                }
            }
            catch (AggregateException)
            {
            }
            catch (OperationCanceledException)
            {
            }

            var preview_cts = (LimitedConcurrencyLevelTaskScheduler)GD[LrdGlobalConst.mediaTaskScheduler];
            if (preview_cts != null)
            {
                // Parallelism 0 keeps new work from starting while running items finish.
                // Afterwards it is set to 1.
                preview_cts.SetMaxParallelism(0);
                preview_cts.Cancel();

                // タイムアウト1000回目(おおよそ100秒) を過ぎたら処理をブレークします。
                int countDownTimeout = 0;
                // Polls every 100 ms, up to 1000 times, which is about 100 s at most before giving
                // up with items still running.
                while (preview_cts.GetProcessingCount() > 0)
                {
                    countDownTimeout++;
                    if (countDownTimeout > 1000)
                        break;
                    Thread.Sleep(100);
                }

                preview_cts.SetMaxParallelism(1);
            }

            ReleasePreviewImage(true);
        }

        /// <summary>
        /// Returns false when GD or the view-page settings are absent.
        /// </summary>
        public bool IsDropFrame()
        {
            bool bRet = false;

            if (GD != null && GD[LrdGlobalConst.ViewPage] != null)
            {
                bRet = ((ViewPageDlg)GD[LrdGlobalConst.ViewPage]).bDropFrame;
            }

            return bRet;

        }

        /////////////////////
        ///  Windows移動  ///
        /////////////////////

        #region FullScreenに伴う処理
        void LocationChange_mainWindow(object sender, EventArgs e)
        {
            checkIntersect();
        }
        void SizeChange_mainWindow(object sender, SizeChangedEventArgs e)
        {
            checkIntersect();
        }

        private void checkIntersect()
        {
            if (IsFullScreenMode())
            {

                Rectangle mainRect = new Rectangle((int)Left, (int)Top, (int)ActualWidth, (int)ActualHeight);
                // When maximized, Left and Top still hold the restore position, so the screen
                // bounds stand in for the window rectangle.
                if (this.WindowState == WindowState.Maximized)
                {
                    var currentScreen = ScreenClass.CurrentScreen(this);
                    mainRect = currentScreen.Bounds;
                }

                Rectangle FSRect = new Rectangle((int)FullScreenWindow.Left, (int)FullScreenWindow.Top, (int)FullScreenWindow.ActualWidth, (int)FullScreenWindow.ActualHeight);
                // Any overlap, even a single pixel, marks the full-screen window as above the
                // browser.
                if (mainRect.IntersectsWith(FSRect) == true)
                {
                    FullScreenWindow.IsAboveBrowser = true;
                }
                else
                {
                    FullScreenWindow.IsAboveBrowser = false;
                }
            }

        }
        #endregion

        /// <summary>
        /// The full-screen frame is tagged 1 and listed first. The preview pane is tagged 0 and is
        /// included only while visible.
        /// </summary>
        internal List<Tuple<int, System.Windows.Controls.Frame>> GetPreviewFrame()
        {
            var bRet = new List<Tuple<int, Frame>>();

            if (FullScreenWindow != null)
            {
                bRet.Add(new Tuple<int, Frame>(1, this.FullScreenWindow.FullScreenPreviewFrame));
            }

            if (PreviewPane != null && PreviewPane.IsVisible)
            {
                bRet.Add(new Tuple<int, Frame>(0, PreviewPane));
            }

            return bRet;
        }

        internal List<Tuple<int, Image>> GetImageControl()
        {
            var bRet = new List<Tuple<int, Image>>();

            // Only frames whose content is an LrdPreviewForStill yield an image. Null frames are
            // skipped.
            foreach (var item in GetPreviewFrame().Where(p => p.Item2 != null))
            {
                LrdPreviewForStill pnl = item.Item2.Content as LrdPreviewForStill;

                if (pnl != null)
                {
                    bRet.Add(new Tuple<int, Image>(item.Item1, pnl.PreviewPaneImage));
                }
            }

            return bRet;
        }

    }
}
