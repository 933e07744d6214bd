/*
 * Builds and tears down the main window. The constructor checks the global update flag and the
 * database, applies the colour theme and loads the XAML, and on an empty library shows a
 * first-registration dialog whose folders go into global data. It then connects the media
 * controller's change listener and starts the preview player on a background task. It restores
 * window geometry, sliders, view, sidebar, media-type filter and sort order from the saved layout
 * setting; launch-time library-interaction values in global data override the saved sidebar and
 * are cleared once read. Dispose releases events, token sources, the thumbnail thread, the tree
 * view, devices and the DB queue, guarded by the disposed flag, and SetMinMaxInfo clamps the
 * minimum size to the current screen.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.Tools;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows.Documents;

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window, IDisposable
    {
        #region private field
        // Private Property
        private Nullable<bool> bNon = null;
        private Nullable<bool> bOnlyNon = null;
        ImportHistoryList IHList = new ImportHistoryList();
        DateTime ImportHistStartDateTime = new DateTime();
        DateTime ImportHistEndDateTime = new DateTime();
        TaskFactory hists = new TaskFactory(bts3);
        CancellationTokenSource source = new CancellationTokenSource();
        object current_db_lock = new object();
        internal LrdOperationTask SystemTf = new LrdOperationTask(SystemTs);
        TaskFactory forDisposeTf = new TaskFactory(forDisposeTs);

        TaskFactory SystemTf2 = new TaskFactory(SystemTs2);
        public object dblockobj = new object();
        //
        //Paging
        internal uint AssetCountOf1Page = 30 * 1000;
        internal uint pagenum = 1;
        //

        //Task Cancel Behavior
        TaskFactory cancelTF = new TaskFactory(cancelShe);
        /// <summary>
        /// A ConcurrentDictionary lets cancellation sources be added and removed from several
        /// threads without extra locking.
        /// </summary>
        ConcurrentDictionary<int, CancellationTokenSource> tokenSourceQueue = new ConcurrentDictionary<int, CancellationTokenSource>();

        //Task queue for getting full metadata
        internal ConcurrentQueue<Task> tasks = new ConcurrentQueue<Task>();

        //UpdateView
        protected ManualResetEventSlim UpDateViewEvent = new ManualResetEventSlim(false);

        TaskFactory tf1 = new TaskFactory(bts1);
        Assembly myAssembly = Assembly.GetExecutingAssembly();

        #region SetNumberofAsset
        TaskFactory SetNumberTF = new TaskFactory(SetNumberTS);

        CancellationTokenSource TmpCTS = new CancellationTokenSource();


        #endregion

        #region SideBar
        TaskFactory smartTF = new TaskFactory(smartTS);
        internal SideBind Sidebinding = new SideBind();

        private double[] sidebarHeight = new double[] { 1.0, 1.0 };
        #endregion

        #region sort
        private bool bPCTypes = true;
        #endregion

        #region Progress Control
        TaskFactory importCheckTF = new TaskFactory(importCheck);
        #endregion

        #region List Expander
        TaskFactory switchItemVisibleTaskFactory = new TaskFactory(switchItemVisibleScheduler);
        #endregion

        //Task with task scheduler accessing Nereid DB
        TaskFactory CheckTaskFactory = new TaskFactory(CheckTask);

        //前回のオーダーオブジェクト
        LrdAssetOrderSetting PreOrder = LrdAssetOrderSetting.ORDER_DEFAULT;

        //duplicate check
        ManualResetEventSlim DuplicateEventflag = new ManualResetEventSlim(false);
        /// <summary>
        /// A scheduler limited to a concurrency level of 1 runs duplicate-check tasks one after
        /// another, never two at once.
        /// </summary>
        TaskFactory DupTaskFactory = new TaskFactory(new LimitedConcurrencyLevelTaskScheduler(1));

        //Preview
        TaskFactory PreviewTF = new TaskFactory(PreviewTS);
        /// <summary>
        /// Starts signalled, unlike UpDateViewEvent, so preview waiters pass until something resets
        /// it.
        /// </summary>
        ManualResetEvent PreviewEvent = new ManualResetEvent(true);
        internal bool bUpdatePreview = true;

        //Properties Pane
        internal LrdPropertiesMain pmain = new LrdPropertiesMain(Days.Properties.Resources.Culture);

        //WPF View
        private double[] distWidthOrig = new double[] { 250, 0.0, 250, 0.0, 345 };
        private bool bTypeUpdate = true;

        //Transfer 
        internal LrdUtility.ImportInfo importInfoParam = new LrdUtility.ImportInfo();

        //Same photo detection
        internal LrdUtility.DupsizeInfo dupInfoParam = new LrdUtility.DupsizeInfo();

        #region Touch
        private int _tmTouchDown = -1;
        private DispatcherTimer taptimer = new DispatcherTimer();
        #endregion

        /// <summary>
        /// Field initialisers run before the constructor body, so this captures the singleton's DB
        /// even when it is null; the constructor checks the singleton again before relying on it.
        /// </summary>
        ILrdContentDB DB = LrdGlobalData.GetInstance().DB;

        LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// Colour変更用
        /// </summary>
        bool bcolor = true;


        //Start slide show from Media Gallery
        string NotifyIconExe = LrdUtility.LrdFileOperation.GetApplicationPath() + "GvdService.exe";

        /// <summary>
        /// The constructor publishes this factory and its scheduler lctimp in global data so other
        /// code can queue media work on the same scheduler.
        /// </summary>
        TaskFactory lfactory = new TaskFactory(lctimp);

        /// <summary>
        /// Null when the running application is not of type App; the constructor then returns
        /// early, right after ChangeColor.
        /// </summary>
        App ap = Application.Current as App;
        #endregion

        #region public method
        /// <summary>
        /// Disposed as the last step of Dispose(true), after the devices and view criteria.
        /// </summary>
        public DBQueue db_queue = new DBQueue(5);
        #endregion

        #region constructor / distructer
        public MainWindow()
        {
            // With the update flag set, the constructor returns before ChangeColor and
            // InitializeComponent, so the window stays without its XAML content.
            if ((bool)GD[LrdGlobalConst.UPDATE]) return;

            // The theme is applied before InitializeComponent, so the window's XAML loads against
            // the freshly merged application dictionaries.
            ChangeColor();

            if (ap == null) return;

            try
            {
                // A missing database is turned into a NullReferenceException on purpose, so the
                // matching catch below flags the error and shuts the application down.
                if (LrdGlobalData.GetInstance().DB == null)
                    throw new NullReferenceException();
                // The asset count runs on the thread pool while InitializeComponent builds the UI;
                // t.Result further down blocks until the count is known.
                Task<bool> t = Task.Factory.StartNew<bool>(() =>
                {
                    return LrdGlobalData.GetInstance().DB.GetAssetIDs().Count == 0;
                });
                InitializeComponent();
                //ここでライブラリが０枚の時、ライブラリ登録を促すダイアログを作製する
                //この段階でGD[LrdGlobalConst.PersistentFolder]はnull

                //Register shared folder
                if (t != null && t.Result && GD[LrdGlobalConst.infomation] == null)
                {
                    LrdSetUpFirstRegisterDialog dialog = new LrdSetUpFirstRegisterDialog();
                    // While the dialog is open it owns error messages and mainEnableEvent is set;
                    // only an accepted dialog hands ownership back, resets the event and stores
                    // the folder list. A cancelled dialog leaves errorOwner on the dialog, the
                    // event set and no folders stored.
                    ap.errorOwner = dialog;
                    if (ap.mainEnableEvent != null)
                        ap.mainEnableEvent.Set();
                    bool? isFirst = dialog.ShowDialog();
                    if (isFirst == true)
                    {
                        ap.errorOwner = this;
                        ap.mainEnableEvent.Reset();
                        List<string> folderlist = dialog.FolderList;
                        GD[LrdGlobalConst.PersistentFolder] = folderlist;
                    }
                }
            }
            catch (XamlParseException)
            {
                // InitializeComponent failed to parse the XAML: show the init-error message, wait
                // for the app's init task, then shut down without going further.
                Init_error = true;
                LrdCreateMessagebox.createMessagebox(LrdCreateMessage.WindowInitError, null);
                ap.initTask.Wait();
                Application.Current.Shutdown();
                return;
            }
            catch(NullReferenceException)
            {
                Init_error = true;
                // A database that did not open ends App_startup before it starts initTask.
                if (ap.initTask != null)
                    ap.initTask.Wait();
                Application.Current.Shutdown();
                return;
            }
            // Width and height start at 0; only the non-maximized branch below sets a saved size,
            // so a maximized start keeps them at 0.
            this.Width = 0;
            this.Height = 0;

            listener = new ChangeListener(this);
            //Activate Check
            ILrdMediaController cont = GD[LrdGlobalConst.MediaController] as ILrdMediaController;
            // Without a media controller the constructor stops here, so the player, settings,
            // layout restore and event subscriptions below all depend on it.
            if (cont == null)
                return;
            cont.SetChangeListener(listener);

            //Create media player object for preview pane
            PlayerSetting ps = (PlayerSetting)GD[LrdGlobalConst.PlayerSetting]; 
            // m_Player is a Task that creates the player off the UI thread; ps is passed as the
            // task state, and a missing or wrong-typed setting leaves the player's volume as
            // created. UpdatePreviewForOSD is called even when creation returned null.
            m_Player = Task.Factory.StartNew(new Func<object, ILrdMediaPlayer>(
                (object arg)=>
                {
                    ILrdMediaPlayer player = DaysCore.LrdCreateMediaPlayer();
                    if (player != null)
                    {
                        PlayerSetting setting = arg as PlayerSetting;
                        if (setting != null)
                        {
                            player.SetAudioVolume(setting.Volume);
                        }
                    }
                    UpdatePreviewForOSD(player);
                    return player;
                }
            ), ps);

            // ThumbnailCreation Thread when database record is updated or registered.
            cont.StartThumbnailComplementer();

            //Application Settings
            MediaApplicationSettings = cont.GetApplicationSettings();
            // The controller's settings object is shared with the static ImageFile member, so
            // every ImageFile reads the same instance, and Dispose disposes it.
            LrdImageItem.ImageFile.MediaApplicationSettings = MediaApplicationSettings;

            //tasks
            GD[LrdGlobalConst.mediaTaskScheduler] = lctimp;
            GD[LrdGlobalConst.mediaTaskFactory] = lfactory;

            //transfer
            TransferGrid.DataContext = importInfoParam;
            // Binding the grids to the long-lived info objects lets their progress updates appear
            // without re-binding.
            DuplicateBarGrid.DataContext = dupInfoParam;

            //Taskbar
            GD[LrdGlobalConst.Taskbarcompletepercentage] = 1.0;

            //Preview
            LrdImageItem.ImageFile imgfilePreview = new LrdImageItem.ImageFile();
            // The preview pane starts bound to an empty ImageFile rather than null.
            this.PreviewPane.DataContext = imgfilePreview;

            LayoutSetting ls = (LayoutSetting)GD[LrdGlobalConst.LayoutSetting];
            //=====
            Left = ls.Window_Position_x;
            Top = ls.Window_Position_y;
            // A maximized start moves the window to the top-left of the current screen's working
            // area and keeps no saved size.
            if (ls.winState == WindowState.Maximized)
            {
                //
                System.Windows.Forms.Screen scr = ScreenClass.CurrentScreen(this);
                Left = scr.WorkingArea.Left;
                Top = scr.WorkingArea.Top;
                //
            }
            else
            {
                this.Width = ls.Window_Size_Width;
                this.Height = ls.Window_Size_Height;
            }
            zoomSlider.Value = ls.ZoomSlider;
            calendarSlider.Value = ls.CalendarSlider;

            //Set current view
            try
            {
                // Case-insensitive parse; an unknown or null saved name is swallowed and leaves
                // the current view as it already was in global data.
                GD[LrdGlobalConst.CurrentView] = (LrdViewMode)Enum.Parse(typeof(LrdViewMode), ls.CurrentView, true);
            }
            catch { }

            //iPhoto Like
            if (GD[LrdGlobalConst.LibraryInteractionType] != null)
            {
                string strType = (string)GD[LrdGlobalConst.LibraryInteractionType];
                if (strType == "catalog")
                {
                    try
                    {
                        GD[LrdGlobalConst.CurrentSideBar] = LrdCurrentSideBar.Album;
                        // The type is checked again inside; a missing or unparsable ID leaves the
                        // sidebar on Album with no active album set.
                        if (GD[LrdGlobalConst.LibraryInteractionIDString] != null && (string)GD[LrdGlobalConst.LibraryInteractionType] == "catalog")
                        {
                            // The ID string is parsed as an unsigned 64-bit number with the
                            // invariant culture, for example "42" becomes album ID 42.
                            GD[LrdGlobalConst.LbName_ActiveAlbumID] = new LrdAlbumID(UInt64.Parse((string)GD[LrdGlobalConst.LibraryInteractionIDString], CultureInfo.InvariantCulture));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (strType == "smartcatalog")
                {
                    try
                    {
                        GD[LrdGlobalConst.CurrentSideBar] = LrdCurrentSideBar.Smart;
                        if (GD[LrdGlobalConst.LibraryInteractionIDString] != null && (string)GD[LrdGlobalConst.LibraryInteractionType] == "smartcatalog")
                        {
                            // Unlike the catalog branch, this parse uses the current culture.
                            GD[LrdGlobalConst.SmartCatalogID] = new LrdSmartCatalogID(UInt64.Parse((string)GD[LrdGlobalConst.LibraryInteractionIDString]));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    // An unknown type string leaves the sidebar as it is, as a bad catalog ID does above.
                    try
                    {
                        GD[LrdGlobalConst.CurrentSideBar] = (LrdCurrentSideBar)Enum.Parse(typeof(LrdCurrentSideBar), strType, true);
                    }
                    catch (Exception)
                    {
                    }
                }

                try
                {
                    // A launch-time interaction always opens the thumbnail view, whatever view the
                    // layout setting restored above.
                    GD[LrdGlobalConst.CurrentView] = LrdViewMode.modeThumbnail;

                    if (GD[LrdGlobalConst.LibraryInteractionM] != null)
                    {
                        // The media string picks filter bits: "still" 1, "video" 2, "audio" 4; any
                        // other value or none gives 7, all three bits.
                        String mediastr = (String)GD[LrdGlobalConst.LibraryInteractionM];
                        if (mediastr == "still")
                        {
                            ls.Photo_Video_flag = 1;
                        }
                        else if (mediastr == "video")
                        {
                            ls.Photo_Video_flag = 2;
                        }
                        else if (mediastr == "audio")
                        {
                            ls.Photo_Video_flag = 4;
                        }
                        else
                        {
                            ls.Photo_Video_flag = 7;
                        }
                    }
                    else
                    {
                        ls.Photo_Video_flag = 7;
                    }

                    if (GD[LrdGlobalConst.LibraryInteractionO] != null)
                    {
                        GD[LrdGlobalConst.SortType] = GD[LrdGlobalConst.LibraryInteractionO];
                    }

                    // The consumed interaction values are cleared so a later read does not apply
                    // them a second time; LibraryInteractionType itself stays set.
                    if (GD[LrdGlobalConst.LibraryInteractionM] != null)
                    {
                        GD[LrdGlobalConst.LibraryInteractionM] = null;
                    }
                    if (GD[LrdGlobalConst.LibraryInteractionO] != null)
                    {
                        GD[LrdGlobalConst.LibraryInteractionO] = null;
                    }
                    if (GD[LrdGlobalConst.LibraryInteractionIDString] != null)
                    {
                        GD[LrdGlobalConst.LibraryInteractionIDString] = null;
                    }
                }
                catch (Exception)
                {
                    // Any failure in this block falls back to the All sidebar with all three media
                    // types shown.
                    GD[LrdGlobalConst.CurrentSideBar] = LrdCurrentSideBar.All;
                    ls.Photo_Video_flag = 7;
                }
            }
            else
            {
                try
                {
                    // The saved sidebar name is parsed case-insensitively, and Trash is replaced
                    // by All so startup never opens the trash; a bad name keeps the previous
                    // sidebar.
                    GD[LrdGlobalConst.CurrentSideBar] = (LrdCurrentSideBar)Enum.Parse(typeof(LrdCurrentSideBar), ls.CurrentSelectedSideItem, true);
                    if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.Trash)
                    {
                        GD[LrdGlobalConst.CurrentSideBar] = LrdCurrentSideBar.All;
                    }
                }
                catch (ArgumentException) { }


                // Album and smart-catalog restores both take their ID from the same saved
                // CurrentSelectedAlbum value.
                if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.Album)
                {
                    //前回選択されていたフォルダ状態で起動
                    GD[LrdGlobalConst.LbName_ActiveAlbumID] = new LrdAlbumID(ls.CurrentSelectedAlbum);
                }
                else if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.Smart)
                {
                    //前回選択されていたフォルダ状態で起動
                    GD[LrdGlobalConst.SmartCatalogID] = new LrdSmartCatalogID(ls.CurrentSelectedAlbum);
                }
            }

            //Default
            GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA] = 0;
            // Each bit of Photo_Video_flag checks one filter; for example 3 checks Photos and
            // Movies, and 7 checks all three.
            if ((ls.Photo_Video_flag & 1) == 1)
            {
                //InitView = falseはActivatedイベントの無効化のため
                InitView = false;
                ShowPhotos.IsChecked = true;
            }
            if ((ls.Photo_Video_flag & 2) == 2)
            {
                //InitView = falseはActivatedイベントの無効化のため
                InitView = false;
                ShowMovies.IsChecked = true;

            }
            if ((ls.Photo_Video_flag & 4) == 4)
            {
                //InitView = falseはActivatedイベントの無効化のため
                InitView = false;
                ShowAudios.IsChecked = true;
            }

            // A flag of 0 checks no box above, so ChageCheckAllMode sets the filters instead.
            if (ls.Photo_Video_flag == 0)
            {
                ChageCheckAllMode();
            }
            // イベントハンドラーは無効化からもう一度有効化
            // 前回のファイルタイプの設定はイベントは起こさないようにしておく
            InitView = true;
            //いったんここでソートが決まる。表示が有効なのは起動時は最後の地点
            Tuple<LrdDetailColumnID, LrdAssetOrderSetting> tmp = CheckIDFromNumber((ls.Order_number & 0xFFFF).ToString());
            bool bAscend = ((ls.Order_number & 0x10000000) == 0);

            //２回目以降使われる
            try
            {
                // The folder order ORs the looked-up order value with the same direction bit taken
                // from Order_number_folder; a failed cast leaves Folder_Order unchanged.
                Folder_Order = (LrdAssetOrderSetting)((int)CheckIDFromNumber((ls.Order_number_folder & 0xFFFF).ToString()).Item2 | (ls.Order_number_folder & 0x10000000));
            }
            catch (System.InvalidCastException) { }
            // Applies the restored sort column and direction taken from Order_number.
            CheckOrderParameter(tmp.Item1, false, bAscend);

            // xy runs on the thread pool and is not awaited, so the constructor carries on while
            // it runs.
            Task.Run(new Action(xy));
            
            
            ImageFile.CreateOfflineThread();

            // A class handler covers every ListBoxItem in the application, not only this window's,
            // and runs before instance handlers.
            EventManager.RegisterClassHandler(typeof(ListBoxItem),
                 Control.MouseLeftButtonDownEvent,
                 new RoutedEventHandler(Item_MouseLeftButtonDown));

            //Update Culture Info
            CultureResources.UpdateCultureInfo += ChangeCultureInfo;

            //Call when display setting is changed.
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);


            //Create Command Manager
            GD[LrdGlobalConst.LrdCommandMgr] = new LrdCommandMgr();
        }

        #region DisplayChange
        public void ChangeColor()
        {
            ResourceDictionary resdLight;
            ResourceDictionary brushLight;
            ResourceDictionary resd;
            ResourceDictionary brush;
            GalsaVia.GarsavelIconResources iconResources;

            // resdLight loads the dark colour file, while brushLight and brush load the same brush
            // file.
            resdLight = Application.LoadComponent(new Uri("/GalsaVia;component/GV_Colour_RD_dark.xaml", UriKind.Relative)) as ResourceDictionary;
            brushLight = Application.LoadComponent(new Uri("/GalsaVia;component/GV_Brush_RD.xaml", UriKind.Relative)) as ResourceDictionary;

            // Dictionaryの設定を読み込む    
            resd = Application.LoadComponent(new Uri("/GalsaVia;component/GV_Colour_RD.xaml", UriKind.Relative)) as ResourceDictionary;
            brush = Application.LoadComponent(new Uri("/GalsaVia;component/GV_Brush_RD.xaml", UriKind.Relative)) as ResourceDictionary;

            //IconResources
            iconResources = this.TryFindResource(@"IconResources") as GalsaVia.GarsavelIconResources;

            //メイン
            //!bcolor = ダーク : ブラック
            if (!bcolor)
            {
                // DictionaryをMergedDictionariesに登録
                // アプリ全体で参照可能となる
                Application.Current.Resources.MergedDictionaries.Add(resd);
                Application.Current.Resources.MergedDictionaries.Add(brush);
                Application.Current.Resources.MergedDictionaries.RemoveAt(4);
                Application.Current.Resources.MergedDictionaries.RemoveAt(3);
                bcolor = true;

                SolidColorBrush backGroundBrush;

                // The background is read again after the swap so it takes the brush from the newly
                // merged dictionaries; FindResource throws if the key is missing.
                backGroundBrush = FindResource("Brush-Background-Default") as SolidColorBrush;
                this.Background = backGroundBrush;

                iconResources.ChangeIconSet(0);

            }
            else
            {
                Application.Current.Resources.MergedDictionaries.Add(resdLight);
                Application.Current.Resources.MergedDictionaries.Add(brushLight);
                Application.Current.Resources.MergedDictionaries.RemoveAt(4);
                Application.Current.Resources.MergedDictionaries.RemoveAt(3);
                bcolor = false;
                SolidColorBrush backGroundBrush;

                backGroundBrush = FindResource("Brush-Background-Default") as SolidColorBrush;
                this.Background = backGroundBrush;
                iconResources.ChangeIconSet(1);
            }
        }
        #endregion

        private void Window_StateChanged(object sender, EventArgs e)
        {
            SetMinMaxInfo();
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            SetMinMaxInfo();

            //解像度によっては、Portrait表示に切り替える
            System.Windows.Forms.Screen scr = ScreenClass.CurrentScreen(this);
            // A working area taller than it is wide switches the layout to portrait.
            bool IsSmall = scr.WorkingArea.Width < scr.WorkingArea.Height ? true : false;
            SetDisplayOrientation(IsSmall);

            if (FullScreenWindow != null)
                FullScreenWindow.UpdateMinMaxValue(new System.Windows.Size(scr.WorkingArea.Width, scr.WorkingArea.Height));
        }

        private void Item_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            Control item = sender as Control;
            if (item == null) return; //Control以外の時
            LrdImageItem.ImageFile imgfile;
            imgfile = item.DataContext as LrdImageItem.ImageFile;
            // On a Border inside an item holding an ImageFile, outside full-screen mode, the press
            // is marked handled, so later handlers that skip handled events do not see it.
            if (!IsFullScreenMode() && (imgfile != null) && e.Source is System.Windows.Controls.Border)
            {
                e.Handled = true;
                return;
            }
        }
        //IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            try
            {
                //多重破棄を防止の為にフラグを持たせる
                if (!this.disposed)
                {
                    if (disposing)
                    {
                        //アンマネージのインスタンスを破棄する記述
                        tf1 = null;

                        #region TmpCTS
                        if (TmpCTS != null)
                            TmpCTS.Dispose();
                        #endregion

                        #region thumbnail
                        if (UpDateViewEvent != null)
                        {
                            UpDateViewEvent.Dispose();
                            UpDateViewEvent = null;
                        }

                        #endregion

                        #region DeviceLister2
                        if (devl2 != null)
                            devl2.Dispose();
                        #endregion

                        // Dispose decendant devices
                        if (mm != null)
                            mm.Dispose();

                        if (source != null)
                            source.Dispose();
                        if (MediaApplicationSettings != null)
                        {
                            MediaApplicationSettings.Dispose();
                        }

                        if (PreviewEvent != null)
                        {
                            PreviewEvent.Dispose();
                            PreviewEvent = null;
                        }

                        if (listener != null)
                        {
                            listener.Dispose();
                            listener = null;
                        }

                        if (DuplicateEventflag != null)
                        {
                            DuplicateEventflag.Dispose();
                            DuplicateEventflag = null;
                        }

                        TmpCTS = null;
                        devl2 = null;
                        source = null;
                        MediaApplicationSettings = null;

                        mm = null;

                        #region Thumbnail Thread
                        if (thread != null)
                        {
                            // result stays true only if all five joins time out.
                            bool result = true;

                            //GVF-833 Update アプリ再起動時、キャッシュ保持開放に備えて、Joinのみ追加
                            for (int i = 0; i < 5; i++)
                            {
                                // Up to five joins of one second each; after each timeout
                                // thumclass.CompleteAdding is called again. A successful join ends
                                // the loop, and after five timeouts (about 5 s) the thread is
                                // aborted.
                                if (!thread.Join(new TimeSpan(0, 0, 1)))
                                {
                                    thumclass.CompleteAdding();
                                }
                                else
                                {
                                    result = false;
                                    break;

                                }
                            }

                            if (result)
                            {
                                //GVF-833 Update アプリ再起動時、キャッシュ保持開放に備えて、Abort追加
                                thread.Abort();
                            }
                            thread = null;
                        }

                        //IDisposable
                        if (thumclass != null)
                        {
                            thumclass.Dispose();
                            thumclass = null;
                        }
                        #endregion

                        #region TreeView
                        if (Sidebinding.treeview != null)
                        {
                            Sidebinding.treeview.ClearDispose();
                            Sidebinding.treeview = null;
                        }
                        #endregion

                        #region DeviceNodeListener
                        // Only the local variable is nulled; the global-data entry still refers to
                        // the disposed manager.
                        if (GD[LrdGlobalConst.DeviceManager] != null)
                        {
                            ILrdMediaDeviceManager manager = (ILrdMediaDeviceManager)GD[LrdGlobalConst.DeviceManager];
                            manager.Dispose();
                            manager = null;
                        }

                        if (devlNode != null)
                            devlNode.Dispose();
                        #endregion

                        #region IDispose
                        this.devl2 = null;

                        this.devlNode = null;

                        if (CurrentViewCriteria != null)
                        {
                            CurrentViewCriteria.Dispose();
                            CurrentViewCriteria = null;
                        }

                        if (GD[LrdGlobalConst.CurrentMediaDeviceNode] != null)
                        {
                            // The entry is disposed only if it is a shared_ref of a device node;
                            // other types stored there are left alone.
                            shared_ref<ILrdMediaDeviceNode> device = GD[LrdGlobalConst.CurrentMediaDeviceNode] as shared_ref<ILrdMediaDeviceNode>;
                            if (device != null)
                                device.Dispose();
                        }
                        #endregion

                        db_queue.dispose();
                    }

                    disposed = true;
                }
            }
            catch (ObjectDisposedException) { Console.WriteLine("Dispose Error!!!!!!!!"); }
        }
        #region Window State
        private void SetMinMaxInfo()
        {
            //最小幅
            double minWidth = 980;             //Should be 1096 but had to set minumum Width to 980 temporarily for layout at lower spec monitors

            var screen = ScreenClass.CurrentScreen(this);

            var wih = new WindowInteropHelper(this);
            var graphics = Graphics.FromHwnd(wih.Handle);            // output access from window handle
            double minHeight = 780;

            if (graphics.DpiX > 0f)       // dpi better not be zero
            {
                // Pixels are converted by 96/DPI; for example, a 1280-pixel working area at 144
                // DPI gives 853.3, so the minimum width becomes 853.3.
                minWidth = Math.Min(minWidth, screen.WorkingArea.Width * (96f / graphics.DpiX));
            }
            else
            {
                // With no DPI reading, the cap falls back to the full screen bounds in raw pixels.
                minWidth = Math.Min(minWidth, screen.Bounds.Width);
            }

            if (graphics.DpiY > 0f)
            {
                minHeight = Math.Min(minHeight, screen.WorkingArea.Height * (96f / graphics.DpiY));
            }
            else
            {
                minHeight = Math.Min(minHeight, screen.Bounds.Height);
            }

            this.MinWidth = minWidth;
            this.MinHeight = minHeight;

            //Change property pane status
            if (this.MinWidth < 980)
            {
                this.NormalPanel.Visibility = Visibility.Collapsed;
                strPropertyPaneChecked = ToolbarProperty.IsChecked;
                ToolbarProperty.IsChecked = "false";
                if (WindowState != WindowState.Maximized)
                {
                    this.Width = this.MinWidth;
                }

            }
            else
            {
                this.NormalPanel.Visibility = Visibility.Visible;
                // On a wide screen again, the saved toggle state is restored once and then
                // cleared, so a second call does not overwrite a user change.
                if (strPropertyPaneChecked != null)
                    ToolbarProperty.IsChecked = strPropertyPaneChecked;
                strPropertyPaneChecked = null;
            }


            // Hack MainWindow width to cause repaint from maximized.
            // Happens under Windows 8.1 with secondary screen
            if (_prevWinState == WindowState.Maximized && this.WindowState == WindowState.Normal &&
                (this.ActualWidth == this.Width && this.ActualHeight == this.Height))
                this.Width -= 1;

            // Stored so the next call can tell it is returning from the maximized state.
            _prevWinState = this.WindowState;
        }
        #endregion
        #endregion

    }

}
