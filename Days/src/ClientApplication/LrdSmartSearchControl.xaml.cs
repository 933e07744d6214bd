using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Collections.Generic;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using System.Threading;
using Days.Tools;
using System.Threading.Tasks;
using System.Globalization;
using System.Linq;

namespace Days.ClientApplication
{
    public partial class LrdSmartSearchControl : UserControl, IDisposable
    {
        /// <summary>
        /// The key is the row position, meaning the index in the parent ListBox. Item1 picks And
        /// (true) or Or (false) in CriteriaMerge_, and Item2 is the row's own copy of its asset
        /// criteria, or null when the row adds no filter. The dictionary is shared by every row, so
        /// keys must match list indexes; SmartSearch_DeleteCondition renumbers them after a
        /// removal.
        /// </summary>
        private static SortedDictionary<int, Tuple<bool, ILrdAssetCriteria>> AllCriteria = new SortedDictionary<int, Tuple<bool, ILrdAssetCriteria>>(); //検索条件を維持
        /// <summary>
        /// Values are 1-based positions in insertItems, or 0 when the name is not in this row's
        /// list. DropdownOpened subtracts 1 and disables that entry in any open combo. Free text is
        /// never registered here, so it stays selectable in every row.
        /// </summary>
        private static Dictionary<LrdSmartCategory, int> SelectedCategory = new Dictionary<LrdSmartCategory, int>();//選択済みカテゴリを保存
        /// <summary>
        /// Id of the smart catalog the rows are saved into; 0 means none. With 0,
        /// SmartCatalogCriteriaSave does not write and CriteriaMerge passes true to
        /// UpdateThumbnailSmart. It is shared by all rows and overwritten by every constructor,
        /// which is why SmartSearch_AddNewCondition passes the current value on.
        /// </summary>
        private static ulong catalogID = 0;

        /// <summary>
        /// Visibility of the row's side element. SmartSearch_AddNewCondition and
        /// SmartSearch_DeleteCondition move it to whichever row is last after rows are appended or
        /// removed.
        /// </summary>
        public static readonly DependencyProperty SideVisibleProperty
            = DependencyProperty.Register(nameof(SideVisible), typeof(Visibility), typeof(LrdSmartSearchControl));

        /// <summary>
        /// Set by SetUpdateStop and cleared by ResetUpdateStop. While it is true, CriteriaMerge_
        /// returns null, so CriteriaMerge hands the main window a null criteria;
        /// SmartCatalogCriteriaSave still records the row's entry in svec but returns before
        /// writing the catalog.
        /// </summary>
        private static bool bUpdateStop = false;
        /// <summary>
        /// Set once in Smart_Loaded. The async Set* restores wait on it so they touch the row's
        /// controls only after the row is loaded into the list.
        /// </summary>
        private ManualResetEventSlim InitEvent;
        /// <summary>
        /// Set when a category branch has finished filling its choice list, or has given up on it.
        /// SetTags, SetExts, SetFrameSize, SetAblumIDs and the SelectedTags helpers wait for it
        /// before matching saved values against TagList items. Nothing here resets it, so after the
        /// first signal it stays set.
        /// </summary>
        private ManualResetEventSlim InitEvent2;
        /// <summary>
        /// Database that this row's queries go through; the constructor may swap in the import
        /// log's database.
        /// </summary>
        private ILrdContentDB db;

        /// <summary>
        /// Static schedulers with a concurrency of 1. Across all rows, choice-list loads run one at
        /// a time, and merges run one at a time in a separate queue.
        /// </summary>
        private static LimitedConcurrencyLevelTaskScheduler smartSearchTS = new LimitedConcurrencyLevelTaskScheduler(1);
        private static LimitedConcurrencyLevelTaskScheduler SmartUpdateTS = new LimitedConcurrencyLevelTaskScheduler(1);
        /// <summary>
        /// Per-instance factories over the shared schedulers: smartSearchTF runs choice-list loads
        /// and SmartUpdateTF runs CriteriaMerge_.
        /// </summary>
        private TaskFactory smartSearchTF = new TaskFactory(smartSearchTS);
        private TaskFactory SmartUpdateTF = new TaskFactory(SmartUpdateTS);
        /// <summary>
        /// Token source of this row's latest choice-list load. Each load cancels the previous one,
        /// keeps its own cts, and compares that cts with source after awaiting, so a superseded
        /// load drops its results. The load that still owns source at the end disposes it and sets
        /// it back to null.
        /// </summary>
        private CancellationTokenSource source = null; 

        /// <summary>
        /// Category names in combo order. SetCategory stores IndexOf + 1 of a name, so this order
        /// decides the 1-based indexes kept in SelectedCategory.
        /// </summary>
        private string[] insertItems;

        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// Byte range of a size row, inclusive at both ends (NotLess and NotGreater). The defaults
        /// 0 and long.MaxValue leave the range open until the user types bounds.
        /// </summary>
        private ulong SizeFrom = 0;
        private ulong SizeTo = long.MaxValue;
        /// <summary>
        /// Duration range in seconds, inclusive at both ends, built as hours*3600 + minutes*60 +
        /// seconds in Smart_TimeEdited.
        /// </summary>
        private ulong DurFrom = 0;
        private ulong DurTo = ulong.MaxValue;
        /// <summary>
        /// The category this row currently filters on. SmartSearch_DeleteCondition frees it in
        /// SelectedCategory, and ReSelectItem uses it to decide which tag list to reload.
        /// </summary>
        private LrdSmartCategory CurrentCategory = LrdSmartCategory.Text;
        /// <summary>
        /// default(DateTime) marks an unset date. Category_SelectionChange opens the calendar only
        /// when both dates are unset, and Calendar replaces an unset date with today.
        /// </summary>
        private DateTime SearchStartDate = new DateTime();//以前の選択の表示用
        private DateTime SearchEndDate = new DateTime();

        /// <summary>
        /// Returns the 1-based combo position recorded for category. A category with no entry
        /// throws KeyNotFoundException, which the catch turns into 0.
        /// </summary>
        internal int getSelectedCategory(LrdSmartCategory category)
        {
            try
            {
                return SelectedCategory[category];
            }
            catch
            {
                return 0;
            }
        }

        private void SetCatalogID(ulong id)
        {
            catalogID = id;
        }

        /// <summary>
        /// Static accessor so callers that hold no row can read the shared catalog id.
        /// </summary>
        internal static ulong GetCatalogID()
        {
            return catalogID;
        }

        private ManualResetEventSlim GetInitEvent()
        {
            return InitEvent;
        }

        /// <summary>
        /// Builds one condition row. box is the ListBox the row appends itself to; a null box
        /// leaves the row unparented, at position -1. select is the category name to preselect,
        /// matched against the combo names, and id becomes the shared catalogID.
        /// </summary>
        public LrdSmartSearchControl(
             System.Windows.Controls.ListBox box, string select, ulong id=0)
        {
            InitializeComponent();
            // Default database; only the import-log sidebar replaces it below.
            db = GD.DB;
            if (Application.Current != null)
            {
                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                // While the import-log sidebar is active, the main window's current database is
                // used if both it and its get value exist; otherwise GD.DB stays.
                if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.ImportLog)
                {
                    var ldb_ = mainWindow.GetCurrentDB();
                    if (ldb_ == null)
                    {
                        db = GD.DB;
                    }
                    else
                    {
                        db = ldb_.get ?? GD.DB;
                    }
                  
                } 
            }

            // This overwrites the static id for all rows, so every new row must be given the
            // current catalogID to keep saving into that catalog.
            SetCatalogID(id);

            // selectedIndex stays -1 unless select matches a combo name, and -1 leaves the combo
            // empty.
            int selectedIndex = -1;
            int curCount = -1;
            // The import-log sidebar gets an eight-entry category list and any other sidebar gets
            // eighteen entries. Combo indexes follow this array, so a fixed index such as
            // SelectedIndex 2 in DeleteCondition or 1 in SetDate refers to a different category
            // depending on which list was built.
            if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.ImportLog)
            {
                insertItems = new string[] {
                Properties.Resources.RES_strShootDate,
                Properties.Resources.RES_v02_strFreeTex,
                Properties.Resources.RES_strFilenName,
                Properties.Resources.RES_v03_strExt,
                Properties.Resources.RES_v03_strFrameSize,
                Properties.Resources.RES_v03_strFrameRate,
                Properties.Resources.RES_strDuraion,
                Properties.Resources.RES_strSize

                };
            }
            else
            {
                insertItems = new string[] {
                Properties.Resources.RES_v03_strRating,
                Properties.Resources.RES_strShootDate,
                Properties.Resources.RES_v02_strFreeTex,
                Properties.Resources.RES_strAlbum,
                Properties.Resources.RES_strComment,
                Properties.Resources.RES_strFilenName,
                Properties.Resources.RES_strSearchGps,
                Properties.Resources.RES_strTags,
                Properties.Resources.RES_v03_strType,
                Properties.Resources.RES_strMaker,
                Properties.Resources.RES_strModel,
                Properties.Resources.RES_v02_strArtist,
                Properties.Resources.RES_v03_strExt,
                Properties.Resources.RES_v03_strFrameSize,
                Properties.Resources.RES_v03_strFrameRate,
                Properties.Resources.RES_strDuraion,
                Properties.Resources.RES_v07_strStillSequence,
                Properties.Resources.RES_strSize
                };
            }

            // Each category is added as a TextBlock with this style, which is why the handlers
            // read names through (item as TextBlock).Text.
            var style = FindResource("SmartListTextBlox") as Style; // テキストプロパティを設定

            foreach (string item in insertItems)
            {
                TextBlock t = new TextBlock();
                t.Text = item;
                t.Style = style;
                // Items.Add returns the new item's index, which is kept when the item equals
                // select.
                curCount = CategolyCombo.Items.Add(t);
                if (item == select)
                    selectedIndex = curCount;
            }

            // Adding the row to box.Items makes box its Parent, which CurrentPostion needs. This
            // must therefore happen before the AllCriteria entry below is keyed.
            if (box != null)
            {
                box.Items.Add(this); //シグナル制御のため子コントロール追加後にコントロールがロード入れられる時に選択例外処理を入れる
            }

            // Reserves this row's key with the And flag and no criteria yet; with a null box the
            // key is -1. SortedDictionary.Add throws if that key is already taken.
            AllCriteria.Add(CurrentPostion(), new Tuple<bool, ILrdAssetCriteria>(true, null));

            // Both events are created before SelectedIndex is set, because setting it raises
            // Category_SelectionChange, which calls InitEvent2.Set().
            InitEvent = new ManualResetEventSlim(false);
            InitEvent2 = new ManualResetEventSlim(false);
            // When selectedIndex is not -1, this raises Category_SelectionChange synchronously, so
            // the preselected category is applied during construction.
            CategolyCombo.SelectedIndex = selectedIndex;
            string kiro = Properties.Resources.RES_v03_strKiro;
            string mega = Properties.Resources.RES_v03_strMega;
            string giga = Properties.Resources.RES_v03_strGiga;

            // Both unit combos hold kilo, mega and giga in that order. GetGreaterLessDialogText
            // and SetSizeRange rely on indexes 0, 1 and 2 meaning these three units.
            FromCom.Items.Add(kiro);
            FromCom.Items.Add(mega);
            FromCom.Items.Add(giga);

            ToCom.Items.Add(kiro);
            ToCom.Items.Add(mega);
            ToCom.Items.Add(giga);
            // For a row created preselected on size, the selection handler ran before these unit
            // entries existed. The default unit, mega at index 1, is therefore set again here.
            if (Properties.Resources.RES_strSize == select)
            {
                FromCom.SelectedIndex = 1;
                ToCom.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Makes category this row's current one and registers its 1-based combo position in
        /// SelectedCategory if it is not registered yet. A category whose name is not in
        /// insertItems, such as one absent from the import-log list, is registered as 0.
        /// </summary>
        internal void SetCategory(LrdSmartCategory category)
        {
            string CategoryName = string.Empty;
            if (LrdSmartCategory.Album == category)
            {
                CategoryName = Properties.Resources.RES_strAlbum;
            }
            else if (category == LrdSmartCategory.Favorite)
            {
                CategoryName = Properties.Resources.RES_v03_strRating;
            }
            else if (LrdSmartCategory.Date == category)
            {
                CategoryName = Properties.Resources.RES_strShootDate;
            }
            else if (LrdSmartCategory.Text == category)
            {
                CategoryName = Properties.Resources.RES_v02_strFreeTex;
            }
            else if (LrdSmartCategory.Comment == category)
            {
                CategoryName = Properties.Resources.RES_strComment;
            }
            else if (LrdSmartCategory.File == category)
            {
                CategoryName = Properties.Resources.RES_strFilenName;
            }
            else if (LrdSmartCategory.Gps == category)
            {
                CategoryName = Properties.Resources.RES_strSearchGps;
            }
            else if (LrdSmartCategory.Tag == category)
            {
                CategoryName = Properties.Resources.RES_strTags;
            }
            else if (LrdSmartCategory.Type == category)
            {
                CategoryName = Properties.Resources.RES_v03_strType;
            }
            else if (LrdSmartCategory.Maker == category)
            {
                CategoryName = Properties.Resources.RES_strMaker;
            }
            else if (LrdSmartCategory.Model == category)
            {
                CategoryName = Properties.Resources.RES_strModel;
            }
            else if (LrdSmartCategory.Artist == category)
            {
                CategoryName = Properties.Resources.RES_v02_strArtist;
            }
            else if (LrdSmartCategory.Extension == category)
            {
                CategoryName = Properties.Resources.RES_v03_strExt;
            }
            else if (LrdSmartCategory.FrameSize == category)
            {
                CategoryName = Properties.Resources.RES_v03_strFrameSize;
            }
            else if (LrdSmartCategory.FrameRate == category)
            {
                CategoryName = Properties.Resources.RES_v03_strFrameRate;
            }
            else if (LrdSmartCategory.Duration == category)
            {
                CategoryName = Properties.Resources.RES_strDuraion;
            }
            else if (LrdSmartCategory.DataSize == category)
            {
                CategoryName = Properties.Resources.RES_strSize;
            }
            else if (LrdSmartCategory.Seq == category)
            {
                CategoryName = Properties.Resources.RES_v07_strStillSequence;
            }
        

            // Example: in the full list RES_strAlbum is at index 3, so Album is stored as 4. A
            // name that IndexOf cannot find gives -1 + 1 = 0.
            int currentSelected = insertItems.ToList().IndexOf(CategoryName) + 1;
            // An existing entry is kept, so the first position registered for a category wins.
            if (!SelectedCategory.ContainsKey(category))
            {
                SelectedCategory.Add(category, currentSelected);
            }

            CurrentCategory = category;
        }

        /// <summary>
        /// Reacts to a new category in the combo. It unregisters the previous category, resets the
        /// overlay panels and runs the branch for the new one. Each branch either stores this row's
        /// criteria (through StoreCriteria and CriteriaMerge, plus SmartCatalogCriteriaSave) or
        /// starts a background load of the choice list. The method is async void, so callers are
        /// not told when the branches that await have finished.
        /// </summary>
        private async void Category_SelectionChange(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null && e.AddedItems.Count != 0)//選択取消で変わってしまうので取消の場合は何もしない
            {
                // Clears the choice list so the old category's items cannot be matched or selected
                // while the new one loads.
                TagList.DataContext = null;
                try
                {
                    // Finds which category the previous text belonged to and frees it in
                    // SelectedCategory, so other rows may pick it again. Free text is never
                    // registered, so its branch has nothing to remove.
                    if (e.RemovedItems.Count != 0)
                    {
                        // A removed item that is not a TextBlock gives null here and then a
                        // NullReferenceException, caught below, which skips the unregistering.
                        var Text = (e.RemovedItems[0] as TextBlock).Text; //前回選択アイテム
                        if (Text == Properties.Resources.RES_v03_strRating)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.Favorite);
                        }
                        else if (Text == Properties.Resources.RES_strShootDate)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.Date);
                        }
                        else if (Text == Properties.Resources.RES_v02_strFreeTex)
                        {
                        }
                        else if (Text == Properties.Resources.RES_strAlbum)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.Album);
                        }
                        else if (Text == Properties.Resources.RES_strComment)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.Comment);
                        }
                        else if (Text == Properties.Resources.RES_strFilenName)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.File);
                        }
                        else if (Text == Properties.Resources.RES_strSearchGps)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.Gps);
                        }
                        else if (Text == Properties.Resources.RES_strTags)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.Tag);
                        }
                        else if (Text == Properties.Resources.RES_strMaker)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.Maker);
                        }
                        else if (Text == Properties.Resources.RES_strModel)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.Model);
                        }
                        else if (Text == Properties.Resources.RES_v02_strArtist)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.Artist);
                        }
                        else if (Text == Properties.Resources.RES_v03_strExt)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.Extension);
                        }
                        else if (Text == Properties.Resources.RES_v03_strFrameSize)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.FrameSize);
                        }
                        else if (Text == Properties.Resources.RES_v03_strFrameRate)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.FrameRate);
                        }
                        else if (Text == Properties.Resources.RES_strDuraion)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.Duration);
                        }
                        else if (Text == Properties.Resources.RES_strSize)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.DataSize);
                        }
                        else if (Text == Properties.Resources.RES_v03_strType)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.Type);
                        }
                        else if (Text == Properties.Resources.RES_v07_strStillSequence)
                        {
                            SelectedCategory.Remove(LrdSmartCategory.Seq);
                        }
                    }
                }
                catch (InvalidCastException) { }
                catch (NullReferenceException) { }
           
                // One smart-catalog creator serves every branch. The finally at the end disposes
                // it, including on the early returns of the list-loading branches.
                ILrdAssetSmartCatalogCriteriaCreator creator = db.GetAssetSmartCatalogCriteriaCreator();
                
                // AddedItems[0] is the newly chosen TextBlock, and its text picks the branch.
                string Itemstring = (e.AddedItems[0] as TextBlock).Text;
                CancellationTokenSource cts = null;
                // Sends all four overlay panels to the back; the chosen branch raises its own
                // panel to 100.
                Panel.SetZIndex(SearchText, 0);
                Panel.SetZIndex(FavoriteList, 0);
                Panel.SetZIndex(GreaterLessDialog, 0);
                Panel.SetZIndex(DurationSearchDialog, 0);
                
                try
                {
                    // GPS: the catalog gets a has-location criteria, while the live filter is a
                    // free-text search for the GPS tag resource string.
                    if (Itemstring == Properties.Resources.RES_strSearchGps)
                    {
                        CategolyCombo.Text = Properties.Resources.RES_strSearchGps;
                        // The catalog criteria is handed to svec, which keeps it, so it is not
                        // disposed here.
                        var svec = creator.HaveGpsLocation(); //位置情報があるアイテムを検索条件に設定
                        SmartCatalogCriteriaSave(svec);

                        string gps = Properties.Resources.RES_strSearchGps_tag;
                        using (var d = db.GetAssetCriteriaCreator())
                        {
                            using (var tmp = d.Search(gps))
                            {
                                // StoreCriteria takes a copy, so disposing tmp at the end of the
                                // using is fine.
                                StoreCriteria(tmp);
                                CriteriaMerge();
                            }
                        }
                        // The rows below depend on the rows above, so they are reloaded after this
                        // row changes.
                        BackItemCheck();

                        SetCategory(LrdSmartCategory.Gps);
                    }
                    else if (Itemstring == Properties.Resources.RES_v07_strStillSequence)
                    {
                        // Still sequence: the catalog and the live filter both use the same clip
                        // type.
                        CategolyCombo.Text = Properties.Resources.RES_v07_strStillSequence;
                        var svec = creator.ClipType(LrdClipType.ClipType_Still_Sequence);
                        SmartCatalogCriteriaSave(svec);

                        using (var d = db.GetAssetCriteriaCreator())
                        {
                            using (var tmp = d.ClipType(LrdClipType.ClipType_Still_Sequence))
                            {
                                StoreCriteria(tmp);
                                CriteriaMerge();
                            }
                        }
                        BackItemCheck();

                        SetCategory(LrdSmartCategory.Seq);
                    }
                    else if (Itemstring == Properties.Resources.RES_strModel || Itemstring == Properties.Resources.RES_strMaker || Itemstring == Properties.Resources.RES_v02_strArtist || Itemstring == Properties.Resources.RES_strTags || Itemstring == Properties.Resources.RES_v03_strExt)
                    {
                        // Tag-like categories load their choices through TagChange. TagChange is
                        // async void and may return at its first await, so the next call stores
                        // the criteria for whatever TagList has selected at that moment.
                        TagChange((e.AddedItems[0] as TextBlock).Text);
                        TagList_SelectionChange(null, e);
                    }   
                    else if (Itemstring == Properties.Resources.RES_v03_strType)
                    {
                        //以下タグコントロールのタグ取得処理
                        if (source != null)
                        {
                            source.Cancel(true);
                        }
                        // This load becomes the row's current one. Any earlier load was just
                        // cancelled, and it drops its results once it sees that source has
                        // changed.
                        cts = new CancellationTokenSource();
                        source = cts;
                        try
                        {
                            // tmp_list is bound to TagList at once but filled only after the
                            // background step, so the list shows its entries all together.
                            // work_list is the list the background step fills.
                            var tmp_list = new TagClassList();
                            TagList.DataContext = null;
                            TagList.DataContext = tmp_list;
                            var work_list = new TagClassList();
                            // TagIDs 0, 1 and 2 are the values that TagList_SelectionChange maps
                            // to Video, Image and Audio.
                            var action = new Action<object>(arg =>
                            {
                                TagClass tagClass = null;
                                tagClass = new TagClass(Properties.Resources.RES_v02_strMovie, 0);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v02_strPhoto, 1);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v03_strAudio, 2);
                                work_list.Add(tagClass);
                            });
                            // Runs on the one-at-a-time scheduler. A true result, or a newer load
                            // having replaced source, ends the handler here without filling the
                            // list. The finally below still sets InitEvent2, and the outer finally
                            // disposes creator.
                            var tmp_bool = await GD.TaskStart(smartSearchTF.StartNew(action, source.Token), "");
                            if (tmp_bool || source != cts)
                            {
                                return;
                            }
                            foreach (var item in work_list)
                            {
                                tmp_list.Add(item);
                            }
                        }
                        finally
                        {
                            // Releases restores that wait on InitEvent2, also on the early return.
                            InitEvent2.Set();
                        }

                        // Registers Type and stores the criteria for the current selection, which
                        // is empty right after the list was rebuilt.
                        SetCategory(LrdSmartCategory.Type);
                        TagList_SelectionChange(null, e);
                    }
                    else if (Itemstring == Properties.Resources.RES_v03_strFrameRate)
                    {
                        //以下タグコントロールのタグ取得処理
                        if (source != null)
                        {
                            source.Cancel(true);
                        }
                        cts = new System.Threading.CancellationTokenSource();
                        source = cts;
                        try
                        {
                            var tmp_list = new TagClassList();
                            TagList.DataContext = null;
                            TagList.DataContext = tmp_list;
                            var work_list = new TagClassList();
                            // Frame-rate choices carry one bit each as TagID: 1, 2, 4 and so on up
                            // to 2048 for the rates, then 536870912 (bit 29) and 1073741824 (bit
                            // 30) for the photo and other entries. TagList_SelectionChange ORs the
                            // selected bits into one mask, and SelectedTags splits a mask back
                            // into entries.
                            var action = new Action<object>(aarg =>
                            {
                                TagClass tagClass = null;
                                tagClass = new TagClass(Properties.Resources.RES_v03_FrameRate_60p, 1);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v03_FrameRate_5994p, 2);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v03_FrameRate_5994i, 4);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v03_FrameRate_50p, 8);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v03_FrameRate_50i, 16);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v03_FrameRate_30p, 32);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v03_FrameRate_2997p, 64);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v03_FrameRate_25p, 128);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v03_FrameRate_24p, 256);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v03_FrameRate_2398p, 512);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v03_FrameRate_15p, 1024);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v03_FrameRate_12p, 2048);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v02_strPhoto, 536870912);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v03_strSelectOther, 1073741824);
                                work_list.Add(tagClass);
                            });
                            var tmp_bool = await GD.TaskStart(smartSearchTF.StartNew(action, source.Token), "");
                            if (tmp_bool || source != cts)
                            {
                                return;
                            }
                            foreach (var item in work_list)
                            {
                                tmp_list.Add(item);
                            }
                        }
                        finally
                        {
                            InitEvent2.Set();
                        }
                        SetCategory(LrdSmartCategory.FrameRate);
                        TagList_SelectionChange(null, e);
                    }
                    else if (Itemstring == Properties.Resources.RES_v03_strFrameSize)
                    {
                        //以下タグコントロールのタグ取得処理
                        if (source != null)
                        {
                            source.Cancel(true);
                        }
                        cts = new CancellationTokenSource();
                        source = cts;
                        try
                        {
                            var tmp_list = new TagClassList();
                            TagList.DataContext = null;
                            TagList.DataContext = tmp_list;
                            var work_list = new TagClassList();
                            // All three frame-size choices have TagID 0. They are told apart by
                            // TagName, which TagList_SelectionChange and SetFrameSize compare
                            // against the 4K, HD and SD resource names.
                            var action = new Action<object>(arg =>
                            {
                                TagClass tagClass = null;
                                tagClass = new TagClass(Properties.Resources.RES_v03_strSelect4K, 0);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v03_strSelectHD, 0);
                                work_list.Add(tagClass);

                                tagClass = new TagClass(Properties.Resources.RES_v03_strSelectSD, 0);
                                work_list.Add(tagClass);
                            });
                            var tmp_bool = await GD.TaskStart(smartSearchTF.StartNew(action, source.Token), "");
                            if (tmp_bool || source != cts)
                            {
                                return;
                            }
                            foreach (var item in work_list)
                            {
                                tmp_list.Add(item);
                            }
                        }
                        finally
                        {
                            InitEvent2.Set();
                        }

                        SetCategory(LrdSmartCategory.FrameSize);
                        TagList_SelectionChange(null, e);
                    }
                    
                    else if (Itemstring == Properties.Resources.RES_strAlbum)
                    {
                        //以下タグコントロールのタグ取得処理
                        if (source != null)
                        {
                            source.Cancel(true);
                        }
                        cts = new CancellationTokenSource();
                        source = cts;
                       
                        try
                        {
                            TagList.DataContext = null;
                            var tmp_list = new TagClassList();
                            var work_list = new TagClassList();
                            TagList.DataContext = tmp_list;

                            // Reads every album's name and id from GD.DB, not from this row's db,
                            // in the background. TagID carries the album id that
                            // TagList_SelectionChange and SetAblumIDs use.
                            var action = new Action<object>(arg =>
                            {
                                var albumIDs = GD.DB.GetAlbumIDs();
                                foreach (LrdAlbumID id in albumIDs)
                                {
                                    var album = GD.DB.GetAlbum(id);
                                    TagClass tagClass = new TagClass(album.GetName(), id.id);
                                    work_list.Add(tagClass);
                                }
                            });
                            var tmp_bool = await GD.TaskStart(smartSearchTF.StartNew(action, source.Token), "");
                            if (tmp_bool || source != cts)
                            {
                                return;
                            }
                            foreach (var item in work_list)
                            {
                                tmp_list.Add(item);
                            }
                        }
                        catch (OperationCanceledException)
                        { }
                        finally
                        {
                            InitEvent2.Set();
                            // Disposes the token source only if no newer load has replaced it; a
                            // newer load owns and disposes its own.
                            if (source != null && source == cts)
                            {
                                source.Dispose();
                                source = null;
                            }
                        }
                   
                        SetCategory(LrdSmartCategory.Album);
                        TagList_SelectionChange(null, e);
                    }
                    else if (Itemstring == Properties.Resources.RES_strFilenName)
                    {
                        // File name, comment and free text share the SearchText box, which is
                        // brought to the front, and they apply its current text at once.
                        Panel.SetZIndex(SearchText, 100);
                        SetCategory(LrdSmartCategory.File);
                        TextSearch(Itemstring);
                    } 
                    else if(Itemstring == Properties.Resources.RES_strComment)
                    {
                        Panel.SetZIndex(SearchText, 100);
                        SetCategory(LrdSmartCategory.Comment);
                        TextSearch(Itemstring);
                    }
                    else if (Itemstring == Properties.Resources.RES_v02_strFreeTex)
                    {
                        Panel.SetZIndex(SearchText, 100);
                        // Free text sets the category directly rather than through SetCategory, so
                        // it is never added to SelectedCategory.
                        CurrentCategory = LrdSmartCategory.Text;
                        TextSearch(Itemstring);
                    }
                    else if (Itemstring == Properties.Resources.RES_v03_strRating)
                    {
                        // Rating: shows the favorite list, hides the size and duration dialogs,
                        // and applies the list's current selection.
                        Panel.SetZIndex(FavoriteList, 100);
                        FavoriteList.Visibility = Visibility.Visible;
                        DurationSearchDialog.Visibility = Visibility.Hidden;
                        GreaterLessDialog.Visibility = Visibility.Hidden;
                        // Null arguments are fine, because the handler reads only
                        // FavoriteList.SelectedItems.
                        FavoriteList_SelectionChange(null, null);
                        SetCategory(LrdSmartCategory.Favorite);

                    }
                    else if (Itemstring == Properties.Resources.RES_strShootDate)
                    {
                        // When both dates are default(DateTime), the row has no range yet and the
                        // calendar opens. Otherwise the earlier range is applied again without
                        // asking.
                        if(SearchStartDate == new DateTime() && SearchEndDate == new DateTime())
                        {
                            // Calendar also stores the criteria and reloads the rows below.
                            Calendar();
                        }
                        else
                        {
                            SetListDate();
                        }
                        
                        // Registered once the criteria is stored, also when the calendar was
                        // cancelled.
                        SetCategory(LrdSmartCategory.Date);
                    }
                    else if (Itemstring == Properties.Resources.RES_strSize)
                    {
                        // Size: shows the size dialog. A unit combo still at -1 defaults to index
                        // 1, mega.
                        GreaterLessDialog.Visibility = Visibility.Visible;
                        DurationSearchDialog.Visibility = Visibility.Hidden;
                        FavoriteList.Visibility = Visibility.Hidden;
                        Panel.SetZIndex(GreaterLessDialog, 100);
                        if (FromCom.SelectedIndex == -1)
                        {
                            FromCom.SelectedIndex = 1;
                        }
                        if (ToCom.SelectedIndex == -1)
                        {
                            ToCom.SelectedIndex = 1;
                        }
                        // Cancels any running choice-list load, which then drops its results when
                        // it sees source changed.
                        if (source != null)
                        {
                            source.Cancel(true);
                        }
                        cts = new CancellationTokenSource();
                        source = cts;
                        try
                        {
                            // With no sender, the handler skips parsing and stores the range
                            // already in SizeFrom and SizeTo, which is 0 to long.MaxValue for a
                            // fresh row.
                            Samrt_GLTextChanged(null, null);
                        }
                        catch (OperationCanceledException) { }
                        catch (NullReferenceException) { }
                        catch (InvalidOperationException) { }
                        finally
                        {
                            // Releases restores waiting on InitEvent2, since this category has no
                            // choice list to load.
                            InitEvent2.Set();
                            if (source != null && source == cts)
                            {
                                source.Dispose();
                                source = null;
                            }
                        }
                        SetCategory(LrdSmartCategory.DataSize);
                    }
                    else if(Itemstring == Properties.Resources.RES_strDuraion)
                    {
                        // Duration follows the size pattern with the duration dialog and
                        // DurFrom/DurTo, which are 0 to ulong.MaxValue for a fresh row.
                        DurationSearchDialog.Visibility = Visibility.Visible;
                        GreaterLessDialog.Visibility = Visibility.Hidden;
                        FavoriteList.Visibility = Visibility.Hidden;
                        Panel.SetZIndex(DurationSearchDialog, 100);
                        if (source != null)
                        {
                            source.Cancel(true);
                        }
                        cts = new CancellationTokenSource();
                        source = cts;
                        try
                        {
                            Smart_TimeEdited(null, null);
                        }
                        catch (OperationCanceledException) { }
                        catch (NullReferenceException) { }
                        catch (InvalidOperationException) { }
                        finally
                        {
                            InitEvent2.Set();
                            if (source != null && source == cts)
                            {
                                source.Dispose();
                                source = null;
                            }
                        }
                        SetCategory(LrdSmartCategory.Duration);
                        // Each time box is given a reference to the other one.
                        FromTextD.otherBox = ToTextD;
                        ToTextD.otherBox = FromTextD;
                    }
                    
                }
                catch (ILrdCoreException){}
                catch (ArgumentException) { }
                finally
                {
                    // creator is disposed on every path out of the try.
                    if (creator != null)
                    {
                        creator.Dispose();
                    }
                }
            }   
        }

        /// <summary>
        /// Runs once the row is in the visual tree. It selects the row and focuses the search box
        /// while the row is in a ListBox, then always sets InitEvent, which releases the waiting
        /// Set* restores.
        /// </summary>
        private void Smart_Loaded(object sender, RoutedEventArgs e)
        {
            ListBox list = this.Parent as ListBox;
            if (list != null)
            {
                list.SelectedItem = this; //コントロールがロードされた後、シグナルの通知ができるようになるので、選択状態をここでセット
                SearchText.Focus();
            }
            InitEvent.Set();
        }

        private void Smart_Unloaded(object sender, RoutedEventArgs e)
        {
        }
        public Visibility SideVisible
        {
            get { return (Visibility)GetValue(SideVisibleProperty); }
            set { SetValue(SideVisibleProperty, value); }
        }
        /// <summary>
        /// Turns the size dialog into criteria. With a text-box sender whose Tag is "From" or "To",
        /// it parses that box into SizeFrom or SizeTo; invalid input has its non-digits stripped
        /// and returns without storing anything. With a null sender it only stores the current
        /// range. The result is the inclusive range SizeFrom &lt;= size &lt;= SizeTo, built once
        /// for the catalog and once for the live filter.
        /// </summary>
        private void Samrt_GLTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox bx = sender as TextBox;

            using (ILrdAssetCriteriaCreator creator = db.GetAssetCriteriaCreator())
            {
                using (ILrdAssetSmartCatalogCriteriaCreator scCreather = db.GetAssetSmartCatalogCriteriaCreator())
                {
                    bool bUnknown = false;
                    try
                    {
                        if (bx != null)
                        {
                            if ((string)bx.Tag == "From")
                            {
                                ulong size = 0;
                                // Passes the box and its unit combo too, because the parser may
                                // switch the combo to a unit typed into the text.
                                bool ret = GetGreaterLessDialogText(bx.Text, FromText, FromCom, out size);
                                if (!ret)
                                {
                                    // Example: "1.5G" fails to parse and the text becomes "15",
                                    // with the caret at the end. Setting Text raises TextChanged
                                    // again, which then parses "15" with the combo's unit.
                                    Regex rgx = new Regex("[^0-9]");
                                    var res = rgx.Replace(bx.Text, "");
                                    bx.Text = res;
                                    bx.CaretIndex = bx.Text.Length;
                                    return;
                                }
                                SizeFrom = size;
                            }
                            else if ((string)bx.Tag == "To")
                            {
                                ulong size = 0;
                                bool ret = GetGreaterLessDialogText(bx.Text, ToText, ToCom, out size);
                                if (!ret)
                                {
                                    Regex rgx = new Regex("[^0-9]");
                                    var res = rgx.Replace(bx.Text, "");
                                    bx.Text = res;
                                    bx.CaretIndex = bx.Text.Length;
                                    return;
                                }
                                SizeTo = size;
                            }
                        }
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        bUnknown = true;
                    }
                    catch (NullReferenceException)
                    {
                        bUnknown = true;
                    }
                    // Text left by one of the caught exceptions is also reduced to digits. Unlike
                    // the invalid-input path, the method then goes on to store the range.
                    if (bUnknown)
                    {
                        Regex rgx = new Regex("[^0-9]");
                        var res = rgx.Replace(bx.Text, "");
                        bx.Text = res;
                    }

                    // The catalog criteria goes into svec, which keeps it. The asset criteria
                    // below are disposed here because StoreCriteria keeps its own copy.
                    ILrdAssetSmartCatalogCriteria cri_sc = scCreather.DataSizeRange(SizeFrom, SizeTo);
                    SmartCatalogCriteriaSave(cri_sc);
                    // Example: From 1 MB and To 2 GB give 1048576 <= size <= 2147483648.
                    using (ILrdAssetCriteria cri_from = creator.DataSize(SizeFrom, 
                        LrdCoreDotNet.AssetCompareFlag.AssetCompareFlag_NotLess))
                    {
                        using (ILrdAssetCriteria cri_to = creator.DataSize(SizeTo, 
                            LrdCoreDotNet.AssetCompareFlag.AssetCompareFlag_NotGreater))
                        {
                            using (ILrdAssetCriteria cri_all = creator.And(cri_from, cri_to))
                            {
                                StoreCriteria(cri_all);
                                CriteriaMerge();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reparses the matching text box when its unit combo changes, so the value is rescaled to
        /// the new unit. The combo's Name must be "ToCom" or "FromCom".
        /// </summary>
        private void Smart_GLSelectionChanged(object sender, RoutedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo != null)
            {
                if (combo.Name == "ToCom")
                {
                    Samrt_GLTextChanged(ToText, null);
                }
                else if (combo.Name == "FromCom")
                {
                    Samrt_GLTextChanged(FromText, null);
                }
            }
        }

        /// <summary>
        /// Parses a size typed into a text box into bytes. A K, M or G anywhere in the upper-cased
        /// text picks the unit, sets com to index 0, 1 or 2, and trailing K, M, G or B letters are
        /// trimmed. Plain digits use the unit shown in com, and an empty box means 0 for FromText
        /// or long.MaxValue for ToText. Returns false for text that is only a unit letter, contains
        /// any other letter, or leaves a number that does not parse.
        /// </summary>
        private bool GetGreaterLessDialogText(string sizeString, TextBox bx, ComboBox com, out ulong result)
        {
            string sizeStr = String.Empty;
            result = 0;
            sizeString = sizeString.ToUpper();
            int power = 1;

            // The KB test adds nothing beyond the K test. A lone "K" carries no number and fails.
            if (sizeString.IndexOf("K") != -1 || sizeString.IndexOf("KB") != -1)
            {
                if (sizeString.Length == 1)
                {
                    return false;
                }
                // Example: "10KB" trims to "10" with power 1, giving 10 * 1024 = 10240.
                sizeStr = sizeString.TrimEnd(new char[] { 'K', 'B' });

                com.SelectedIndex = 0;
            }
            else if (sizeString.IndexOf("M") != -1 || sizeString.IndexOf("MB") != -1)
            {
                if (sizeString.Length == 1)
                {
                    return false;
                }
                // Example: "5M" trims to "5" with power 2, giving 5 * 1048576 = 5242880.
                sizeStr = sizeString.TrimEnd(new char[] { 'M', 'B' });
                com.SelectedIndex = 1;
                power = 2;
            }
            else if (sizeString.IndexOf("G") != -1 || sizeString.IndexOf("GB") != -1)
            {
                if (sizeString.Length == 1)
                {
                    return false;
                }
                sizeStr = sizeString.TrimEnd(new char[] { 'G', 'B' });
                com.SelectedIndex = 2;
                power = 3;
            }
            else if (ulong.TryParse(sizeString, out ulong parsedValue) || string.IsNullOrEmpty(sizeString)) //sizestringが空の場合はv03_strKiro判定が通り設定が正しくなくなるので
            {
                var unit = ((string)com.SelectedValue);
                sizeStr = sizeString;

                if (!string.IsNullOrEmpty(sizeString))
                {
                    if (unit == Properties.Resources.RES_v03_strMega)
                    {
                        power = 2;
                    }
                    else if (unit == Properties.Resources.RES_v03_strGiga)
                    {
                        power = 3;
                    }
                }
                else
                {
                    // The box name decides which open end an empty box stands for; a box with any
                    // other name leaves result at 0.
                    if(bx.Name == "FromText")
                    {
                        result = (ulong)0;
                    }
                    else if(bx.Name == "ToText")
                    {
                        result = long.MaxValue;
                    }
                    
                    return true;
                }
            }
            else
            {
                return false;
            }

            // Example: "5KM" trims only trailing K and B letters, so "5KM" stays and fails here.
            if (!ulong.TryParse(sizeStr, out result))
            {
                return false;
            }
            // Math.Pow gives 1024, 1048576 or 1073741824 for power 1, 2 or 3. Example: "3" with
            // giga selected gives 3 * 1073741824 = 3221225472.
            result = (ulong)Math.Pow(1024d, power) * result;
            return true;
        }

        /// <summary>
        /// Duration counterpart of Samrt_GLTextChanged. A time box with Tag "From" or "To" sets
        /// DurFrom or DurTo in seconds from the event's hour, minute and second. A null sender, as
        /// used by the category handler and SetDurationRange, only stores the current range. Both
        /// ends are inclusive.
        /// </summary>
        private void Smart_TimeEdited(object sender, LrdTimeEditedEventArgs e)
        {
            LrdTimeEditBox bx = sender as LrdTimeEditBox;
            using (ILrdAssetCriteriaCreator creator = db.GetAssetCriteriaCreator())
            {
                using (ILrdAssetSmartCatalogCriteriaCreator scCreather = db.GetAssetSmartCatalogCriteriaCreator())
                {
                    if (bx != null)
                    {
                        if ((string)bx.Tag == "From")
                        {
                            // Example: 1 h 2 min 5 s gives 3600 + 120 + 5 = 3725.
                            DurFrom = (ulong)e.hour * 60 * 60 + (ulong)e.minute * 60 + (ulong)e.second;
                        }
                        else if ((string)bx.Tag == "To")
                        {
                            DurTo = (ulong)e.hour * 60 * 60 + (ulong)e.minute * 60 + (ulong)e.second;
                        }
                    }

                    ILrdAssetSmartCatalogCriteria cri_sc = scCreather.DurationSecRange(DurFrom, DurTo);
                    SmartCatalogCriteriaSave(cri_sc);
                    using (ILrdAssetCriteria cri_from = creator.DurationSec(DurFrom,
                        LrdCoreDotNet.AssetCompareFlag.AssetCompareFlag_NotLess))
                    {
                        using (ILrdAssetCriteria cri_to = creator.DurationSec(DurTo,
                            LrdCoreDotNet.AssetCompareFlag.AssetCompareFlag_NotGreater))
                        {
                            using (ILrdAssetCriteria cri_all = creator.And(cri_from, cri_to))
                            {
                                StoreCriteria(cri_all);
                                CriteriaMerge();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends a new empty row that inherits catalogID; its select argument "" matches no
        /// category. If this row was the last one before the append, the side element moves from
        /// this row to the new one. The new row is then selected and scrolled into view.
        /// </summary>
        private void SmartSearch_AddNewCondition(object sender, RoutedEventArgs e)
        {
            ListBox list = this.Parent as ListBox;
            if (list != null)
            {
                int index = list.Items.IndexOf(this);
                if (index == -1)
                {
                    return;
                }
                LrdSmartSearchControl control = new LrdSmartSearchControl(list, "", catalogID);
                // After the append the new row sits at Count - 1, so index + 1 == Count - 1 means
                // this row was directly above it, that is, the previous last row.
                if (index + 1 == list.Items.Count - 1)
                {
                    SideVisible = Visibility.Collapsed;
                    control.SideVisible = Visibility.Visible;
                }
                // Selects the new row now; the new row's Smart_Loaded selects it again and sets
                // its InitEvent once it is loaded.
                list.SelectedItem = control;
                // ScrollIntoView is called on the nearest ListBox up the visual tree.
                ListBox parentList = VirtualTreeTools.FindVisualParent<ListBox>(this);
                if (parentList != null)
                {
                    parentList.ScrollIntoView(control);
                }
            }
        }

        /// <summary>
        /// Removes this row. Its category is freed first, and a row that is alone in the list is
        /// cleared instead of removed. Otherwise its entries are dropped from AllCriteria and svec,
        /// the catalog is rewritten, the rows below reload and the filter is rebuilt. The remaining
        /// keys are then renumbered, and the row leaves the list and is disposed.
        /// </summary>
        private void SmartSearch_DeleteCondition(object sender, RoutedEventArgs e)
        {
            ListBox list = this.Parent as ListBox;
            if (list != null)
            {
                if (SelectedCategory.ContainsKey(CurrentCategory))
                {
                    SelectedCategory.Remove(CurrentCategory);
                }
                if (list.Items.Count == 1)
                {
                    // Clearing the text and switching the category both run their handlers.
                    // StoreCriteria(null) afterwards leaves the row adding no filter to the merge.
                    SearchText.Text = string.Empty;
                    CategolyCombo.SelectedIndex = 2;
                    StoreCriteria(null);
                    CriteriaMerge();
                    return;
                }
                // With bRemove the key is deleted without a new entry being added.
                // SmartCatalogCriteriaSave with no argument does the same in svec and rewrites the
                // catalog while this row still has its position.
                StoreCriteria(null, true);
                int index = list.Items.IndexOf(this);
                SmartCatalogCriteriaSave();
                BackItemCheck();
                CriteriaMerge();

                //削除後に位置キーを詰め直す
                int count = 0;
                // This adds to the repacking comment above. Example: keys 0 and 2 left after
                // deleting row 1 become 0 and 1, matching the list indexes once this row leaves
                // the list.
                var newCriteria = new SortedDictionary<int, Tuple<bool, ILrdAssetCriteria>>();
                foreach (KeyValuePair<int, Tuple<bool, ILrdAssetCriteria>> smart in AllCriteria)
                {
                    newCriteria.Add(count, smart.Value);
                    count++;
                }
                lock (AllCriteria)
                {
                    AllCriteria = newCriteria;
                }

                count = 0;
                // svec is renumbered the same way, so catalog keys keep matching row positions.
                var newSvec = new SortedDictionary<int, ILrdAssetSmartCatalogCriteria>();
                foreach (KeyValuePair<int, ILrdAssetSmartCatalogCriteria> item in svec)
                {
                    newSvec.Add(count, item.Value);
                    count++;
                }
                svec = newSvec;

                if (list.Items.Contains(this))
                {
                    list.Items.Remove(this);
                }
                // A count equal to the old index means the removed row was the last one, so the
                // row that is now last shows the side element.
                if (list.Items.Count == index)
                {
                    (list.Items[index - 1] as LrdSmartSearchControl).SideVisible = Visibility.Visible;
                }
                // Dispose releases only the two wait events.
                Dispose();
            }
        }

        /// <summary>
        /// A click selects the row. A click on a date row outside any combo, button or text block
        /// reopens the calendar; clicks on those controls are left to them.
        /// </summary>
        private void SmartSearch_PreviewMouseup(object sender, RoutedEventArgs e)
        {
            ListBox list = this.Parent as ListBox;
            if (list != null)
            {
                list.SelectedItem = this;
                if (e.Source is ComboBox || e.Source is Button || e.Source is TextBlock)
                {
                    return;
                }
                if (CategolyCombo.Text == Properties.Resources.RES_strShootDate)
                {
                    Calendar();
                }
            }
        }

        /// <summary>
        /// Reloads the choices of a tag-like row, because they depend on the rows above, and then
        /// asks the next row to do the same. Through BackItemCheck this walks down to the end of
        /// the list. Rows of other categories keep their criteria and only pass the request on.
        /// </summary>
        internal void ReSelectItem()
        {
            if (CurrentCategory == LrdSmartCategory.Tag)
            {
                TagChange(Properties.Resources.RES_strTags);
            }
            else if (CurrentCategory == LrdSmartCategory.Maker)
            {
                TagChange(Properties.Resources.RES_strMaker);
            }
            else if (CurrentCategory == LrdSmartCategory.Model)
            {
                TagChange(Properties.Resources.RES_strModel);
            }
            else if (CurrentCategory == LrdSmartCategory.Artist)
            {
                TagChange(Properties.Resources.RES_v02_strArtist);
            }
            else if (CurrentCategory == LrdSmartCategory.Extension)
            {
                TagChange(Properties.Resources.RES_v03_strExt);
            }
            BackItemCheck();
        }

        /// <summary>
        /// Rebuilds the choice list of a tag-like category. The background step works out the
        /// sidebar scope and the AND of the criteria of every row above this one. It then collects
        /// either the file extensions of the matching assets or the tags with this metadata name
        /// found on them, plus whether any matching asset lacks such a tag. Back on the UI thread,
        /// the sorted names go into a fresh list bound to TagList, with an Unknown entry added when
        /// some asset has no tag; results of a superseded or cancelled load are dropped.
        /// </summary>
        private async void TagChange(string Itemstring)
        {
            // Cancels this row's earlier load before starting this one.
            if (source != null)
            {
                source.Cancel(true);
            }
            ILrdAssetCriteria SideBarCriteria = null;
            ILrdAssetCriteria PreCriteria = null;
            bool bTrash = false;
            bool bImportlog = false;
            string metaName = string.Empty;
            if (Itemstring == Properties.Resources.RES_v03_strExt)
            {
                SetCategory(LrdSmartCategory.Extension);
                // "ext" marks an extension load, for which the background step lists extensions
                // instead of tags.
                metaName = "ext";
            }
            else
            {
                if (Itemstring == Properties.Resources.RES_strModel)
                {
                    SetCategory(LrdSmartCategory.Model);
                }
                else if (Itemstring == Properties.Resources.RES_strMaker)
                {
                    SetCategory(LrdSmartCategory.Maker);
                }
                else if (Itemstring == Properties.Resources.RES_v02_strArtist)
                {
                    SetCategory(LrdSmartCategory.Artist);
                }
                else if (Itemstring == Properties.Resources.RES_strTags)
                {
                    SetCategory(LrdSmartCategory.Tag);
                }
                // The other categories look up tags named by their metadata id string.
                metaName = LrdStringConvert.GetMetaDataIDString(Itemstring);
            }
            // This load's own token source, compared with source later to tell whether a newer
            // load replaced it.
            var cts = new CancellationTokenSource();
            source = cts;

            try
            {
                try
                {
                    var func = new Func<object, Tuple<bool, SortedDictionary<string, TagClass>>>(arg =>
                    {
                        string name = arg as string;
                        bool bNotSet = false;
                        var tags = new SortedDictionary<string, TagClass>();

                        // Collects the distinct extensions of the given assets; the first TagClass
                        // for a name is kept, with TagID 0.
                        var addExtensions = new Action<ILrdAssetIDVector>(assetIDs =>
                        {
                            using (ILrdStringVector exts = db.GetExtensions(assetIDs))
                            {
                                foreach (string ext in exts)
                                {
                                    try
                                    {
                                        var tagClass = new TagClass(ext, 0);
                                        if (!tags.ContainsKey(ext))
                                        {
                                            tags.Add(ext, tagClass);
                                        }
                                    }
                                    catch (ILrdCoreException) { }
                                }
                            }
                        });
                        // Collects distinct tag values. When two tag ids share a value only the
                        // first id is kept, so selecting that value matches only that id.
                        var addTags = new Action<ILrdTagIDVector>(tagIDs =>
                        {
                            foreach (LrdTagID tagID in tagIDs)
                            {
                                try
                                {
                                    ILrdAssetTag tag = db.GetTag(tagID);
                                    var tagClass = new TagClass(tag.GetValue(), tagID.id);
                                    if (!tags.ContainsKey(tag.GetValue()))
                                    {
                                        tags.Add(tag.GetValue(), tagClass);
                                    }
                                }
                                catch (ILrdCoreException) { }
                            }
                        });

                        try
                        {
                            // Sidebar scope: favorites and the active album become an asset
                            // criteria ANDed with the rows above, while trash and the import log
                            // only change the state filter.
                            if (GD[LrdGlobalConst.CurrentSideBar] != null)
                            {
                                var sideBar = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
                                if (sideBar == LrdCurrentSideBar.Favorite)
                                {
                                    using (ILrdAssetCriteriaCreator c = GD.DB.GetAssetCriteriaCreator())
                                    {
                                        SideBarCriteria = c.Favorite(1, true);
                                    }
                                }
                                else if (sideBar == LrdCurrentSideBar.Album)
                                {
                                    if (GD[LrdGlobalConst.LbName_ActiveAlbumID] != null)
                                    {
                                        // The album scope applies only when an active album id is
                                        // set.
                                        var albumID = GD[LrdGlobalConst.LbName_ActiveAlbumID] as LrdAlbumID;
                                        using (ILrdAssetCriteriaCreator c = GD.DB.GetAssetCriteriaCreator())
                                        {
                                            SideBarCriteria = c.AlbumID(albumID);
                                        }
                                    }
                                }
                                else if (sideBar == LrdCurrentSideBar.Trash)
                                {
                                    bTrash = true;
                                }
                                else if (sideBar == LrdCurrentSideBar.ImportLog)
                                {
                                    bImportlog = true;
                                }
                            }

                            // The import log uses NormalMask, trash shows only trashed assets, and
                            // every other sidebar uses AI_FILTER_DISP_ONLY.
                            var filter = ILrdContentDB.AssetStateFilter.NormalMask;
                            if (!bImportlog)
                            {
                                filter = bTrash ? ILrdContentDB.AssetStateFilter.TrashOnly : ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY;
                            }

                            //自分より前の条件を絞り込み条件にする
                            ListBox list = this.Parent as ListBox;
                            if (list != null)
                            {
                                try
                                {
                                    // Only keys below this row's position count. Example: for row
                                    // 2, the criteria of rows 0 and 1 are ANDed, and rows whose
                                    // criteria is null are skipped.
                                    int position = list.Items.IndexOf(this);
                                    using (ILrdAssetCriteriaCreator creator = db.GetAssetCriteriaCreator())
                                    {
                                        for (int i = 0; i < position; ++i)
                                        {
                                            lock (AllCriteria)
                                            {
                                                if (AllCriteria.ContainsKey(i))
                                                {
                                                    var criteria = AllCriteria[i];
                                                    if (criteria.Item2 != null)
                                                    {
                                                        if (PreCriteria == null)
                                                        {
                                                            // The first criteria is copied, so PreCriteria can
                                                            // be disposed in the finally without touching the
                                                            // stored entry.
                                                            PreCriteria = criteria.Item2.CreateCopy();
                                                        }
                                                        else
                                                        {
                                                            PreCriteria = creator.And(PreCriteria, criteria.Item2);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (ILrdCoreException) { }
                            }

                            // Returns null when the row's current token source reports
                            // cancellation; the caller then returns without touching the list.
                            if (source.Token.IsCancellationRequested)
                            {
                                return null;
                            }

                            using (ILrdTagCriteriaCreator tagCreator = db.GetTagCriteriaCreator())
                            {
                                // Extension branch: the asset set is the sidebar scope AND the
                                // rows above, or whichever of the two exists. With neither, a null
                                // scope is passed.
                                if (name == "ext")
                                {
                                    if (PreCriteria != null)
                                    {
                                        if (SideBarCriteria != null)
                                        {
                                            using (ILrdAssetCriteriaCreator c = db.GetAssetCriteriaCreator())
                                            using (ILrdAssetCriteria both = c.And(SideBarCriteria, PreCriteria))
                                            using (ILrdAssetIDVector ids = db.GetAssetIDs(both, filter))
                                            {
                                                addExtensions(ids);
                                            }
                                        }
                                        else
                                        {
                                            using (ILrdAssetIDVector ids = db.GetAssetIDs(PreCriteria, filter))
                                            {
                                                addExtensions(ids);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        using (ILrdAssetIDVector ids = db.GetAssetIDs(SideBarCriteria, filter))
                                        {
                                            addExtensions(ids);
                                        }
                                    }
                                }
                                else
                                {
                                    // Tag branch: the tag ids with this name on assets in scope.
                                    // IncludeNotSetAssetTag reports whether any asset in the same
                                    // scope has no such tag, which adds the Unknown entry.
                                    using (ILrdTagCriteria nameCriteria = CreateCriteriaNrmalTagOrGpxTag(name, tagCreator))
                                    {
                                        if (PreCriteria != null)
                                        {
                                            if (SideBarCriteria != null)
                                            {
                                                using (ILrdAssetCriteriaCreator c = db.GetAssetCriteriaCreator())
                                                using (ILrdAssetCriteria both = c.And(SideBarCriteria, PreCriteria))
                                                using (ILrdTagCriteria assetCriteria = tagCreator.AssetCriteria(both, bTrash))
                                                using (ILrdTagCriteria andCriteria = tagCreator.And(assetCriteria, nameCriteria))
                                                using (ILrdTagIDVector ids = db.GetTagIDs(andCriteria))
                                                {
                                                    bNotSet = db.IncludeNotSetAssetTag(name, both, filter);
                                                    addTags(ids);
                                                }
                                            }
                                            else
                                            {
                                                using (ILrdTagCriteria assetCriteria = tagCreator.AssetCriteria(PreCriteria, bTrash))
                                                using (ILrdTagCriteria andCriteria = tagCreator.And(assetCriteria, nameCriteria))
                                                using (ILrdTagIDVector ids = db.GetTagIDs(andCriteria))
                                                {
                                                    bNotSet = db.IncludeNotSetAssetTag(name, PreCriteria, filter);
                                                    addTags(ids);
                                                }
                                            }
                                        }
                                        else if (SideBarCriteria != null || bTrash)
                                        {
                                            // Trash has no sidebar criteria but still needs the
                                            // trash flag, so it takes this branch with a null
                                            // scope.
                                            bNotSet = db.IncludeNotSetAssetTag(name, SideBarCriteria, filter);
                                            using (ILrdTagCriteria assetCriteria = tagCreator.AssetCriteria(SideBarCriteria, bTrash))
                                            using (ILrdTagCriteria andCriteria = tagCreator.And(nameCriteria, assetCriteria))
                                            using (ILrdTagIDVector ids = db.GetTagIDs(andCriteria))
                                            {
                                                addTags(ids);
                                            }
                                        }
                                        else
                                        {
                                            // With no scope at all, every tag with this name is
                                            // listed.
                                            bNotSet = db.IncludeNotSetAssetTag(name, null, filter);
                                            using (ILrdTagIDVector ids = db.GetTagIDs(nameCriteria))
                                            {
                                                addTags(ids);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (ILrdCoreException) { }
                        // bNotSet stays false after a core error, and tags holds whatever was
                        // collected before the error.
                        return new Tuple<bool, SortedDictionary<string, TagClass>>(bNotSet, tags);
                    });

                    // Runs on the one-at-a-time scheduler with metaName as argument, and
                    // GetTagResult unwraps the result. A null result or a newer load ends the
                    // method here.
                    var result = await GD.TaskStart(smartSearchTF.StartNew(func, metaName, source.Token), "").ContinueWith(GetTagResult);
                    if (result == null || source != cts)
                    {
                        return;
                    }
                    // The list is rebuilt as a new TagClassList, so any earlier selection in
                    // TagList is lost.
                    var tag_list = new TagClassList();
                    TagList.DataContext = null;
                    TagList.DataContext = tag_list;
                    // Entries come out ordered by name because tags is a SortedDictionary keyed by
                    // the name.
                    if (result.Item2 != null)
                    {
                        foreach (KeyValuePair<string, TagClass> pair in result.Item2)
                        {
                            tag_list.Add(pair.Value);
                        }
                    }
                    if (result.Item1)
                    {
                        // ulong.MaxValue marks the Unknown entry. TagList_SelectionChange turns it
                        // into a NotSetTag criteria, and SetTags looks it up by this id.
                        tag_list.Add(new TagClass(Properties.Resources.RES_v02_strUnknown, ulong.MaxValue));
                    }
                }
                catch (ILrdCoreException) { }
                catch (OperationCanceledException) { }
            }
            finally
            {
                // Both scope criteria belong to this load and are disposed here whatever the
                // outcome.
                if (SideBarCriteria != null)
                {
                    SideBarCriteria.Dispose();
                }
                if (PreCriteria != null)
                {
                    PreCriteria.Dispose();
                }
                // InitEvent2 is set on every exit, so waiting restores go on even when the load
                // was dropped.
                InitEvent2.Set();
                if (source != null && source == cts)
                {
                    source.Dispose();
                    source = null;
                }
            }
        }

        /// <summary>
        /// Unwraps the tag result. When the first item is true it also sets InitEvent2, so restores
        /// waiting for the list are not left blocked.
        /// </summary>
        private Tuple<bool, SortedDictionary<string, TagClass>> GetTagResult(Task<Tuple<bool, Tuple<bool, SortedDictionary<string, TagClass>>>> task)
        {
            if (task.Result.Item1)
            {
                InitEvent2.Set();
            }
            return task.Result.Item2;
        }

        /// <summary>
        /// An empty name and "GPX" are treated as one group, ORed so that tags of either name are
        /// listed together. Any other name matches only itself.
        /// </summary>
        private ILrdTagCriteria CreateCriteriaNrmalTagOrGpxTag(string name, ILrdTagCriteriaCreator creator)
        {
            if (name == string.Empty || name == "GPX")
            {
                using (ILrdTagCriteria normal = creator.Name(""))
                {
                    using (ILrdTagCriteria gpx = creator.Name("GPX"))
                    {
                        // The two intermediate criteria are disposed after Or returns; the Or
                        // result goes to the caller, which disposes it through its using.
                        return creator.Or(normal, gpx);
                    }
                }
            }
            return creator.Name(name);
        }

        internal LrdSmartCategory GetCurrentCategory()
        {
            return CurrentCategory;
        }

        /// <summary>
        /// Builds a rating filter from FavoriteList's selection. Each selected item's Tag is a
        /// number n: the catalog gets a bit mask with bit n set for each item, and the live filter
        /// is the OR of Favorite(n). Example: Tags "2" and "5" give the mask 4 | 32 = 36. With
        /// nothing selected the mask is 0 and the criteria is null, so the row filters nothing.
        /// </summary>
        private void FavoriteList_SelectionChange(object sender, SelectionChangedEventArgs e)
        {
            ILrdAssetCriteria preCri = null;
            int index = 0;
            foreach (ListBoxItem item in FavoriteList.SelectedItems)
            {
                // int.Parse throws on a Tag that is not a number.
                index |= 1 << int.Parse((string)item.Tag);
                using (var g = GD.DB.GetAssetCriteriaCreator())
                {
                    int favorite = int.Parse((string)item.Tag);
                    using (ILrdAssetCriteria cri = g.Favorite(favorite))
                    {
                        if (preCri != null)
                        {
                            preCri = g.Or(preCri, cri);
                        }
                        else
                        {
                            preCri = cri.CreateCopy();
                        }
                    }
                }
            }
            using (ILrdAssetSmartCatalogCriteriaCreator creator = GD.DB.GetAssetSmartCatalogCriteriaCreator())
            {
                ILrdAssetSmartCatalogCriteria svec = creator.FavoriteBitMask(Convert.ToUInt32(index));
                SmartCatalogCriteriaSave(svec);
            }
            try
            {
                // StoreCriteria keeps a copy, so preCri is disposed in the finally, which also
                // reloads the rows below.
                StoreCriteria(preCri);
                CriteriaMerge();
            }
            catch (ILrdCoreException) { }
            finally
            {
                if (preCri != null)
                {
                    preCri.Dispose();
                }
                BackItemCheck();
            }
        }

        /// <summary>
        /// Event entry point. The category handler passes its own combo event, whose added item is
        /// the category TextBlock. TagList's own selection events carry TagClass items, which are
        /// not TextBlocks, so in that case the category is read from the combo text.
        /// </summary>
        private void TagList_SelectionChange(object sender, SelectionChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            var itemstring = string.Empty;
            if (e.AddedItems.Count > 0)
            {
                var item = e.AddedItems[0];
                var text = item as TextBlock;
                if (text != null)
                {
                    itemstring = text.Text;
                }
            }
            if (string.IsNullOrEmpty(itemstring)) {
                itemstring = CategolyCombo.Text;
            }
            TagList_SelectionChange(itemstring);
        }

        /// <summary>
        /// Stores the criteria for the selected choices of category cuText in two forms: a catalog
        /// criteria for svec, which keeps it, and an asset criteria for the live filter, disposed
        /// after StoreCriteria has taken its copy. Afterwards the rows below reload.
        /// </summary>
        private void TagList_SelectionChange(string cuText)
        {
            using (ILrdAssetSmartCatalogCriteriaCreator creator = db.GetAssetSmartCatalogCriteriaCreator())
            {
                try
                {
                    if (cuText == Properties.Resources.RES_strAlbum)
                    {
                        var tag_list = new List<string>();
                        using (ILrdAssetCriteriaCreator c1 = db.GetAssetCriteriaCreator())
                        {
                            using (ILrdAlbumIDVector vec = new ILrdAlbumIDVector())
                            {
                                // TagID holds the album id here, as filled in by the album branch
                                // of Category_SelectionChange.
                                foreach (TagClass item in (TagList.SelectedItems))
                                {
                                    vec.Add(new LrdAlbumID(item.TagID));
                                    tag_list.Add(item.TagName);
                                }
                                ILrdAssetSmartCatalogCriteria svec = creator.AlbumIDs(vec);
                                SmartCatalogCriteriaSave(svec);

                                using (ILrdAssetCriteria criteria = c1.AlbumIDs(vec))
                                {
                                    StoreCriteria(criteria);
                                    CriteriaMerge();
                                }
                            }
                        }
                    }
                    else if (cuText == Properties.Resources.RES_v03_strExt)
                    {
                        List<string> tag_list = new List<string>();
                        using (ILrdAssetCriteriaCreator c1 = db.GetAssetCriteriaCreator())
                        {
                            // Extensions are matched by name.
                            foreach (TagClass item in TagList.SelectedItems)
                            {
                                tag_list.Add(item.TagName);
                            }
                            using (ILrdStringVector vec = new ILrdStringVector(tag_list))
                            {
                                ILrdAssetSmartCatalogCriteria svec = creator.Extension(vec);
                                SmartCatalogCriteriaSave(svec);

                                using (ILrdAssetCriteria criteria = c1.Extension(vec))
                                {
                                    StoreCriteria(criteria);
                                    CriteriaMerge();
                                }
                            }
                        }
                    }
                    else if (cuText == Properties.Resources.RES_v03_strFrameSize)
                    {
                        List<SIZE> tag_list = new List<SIZE>();
                        using (ILrdAssetCriteriaCreator c1 = db.GetAssetCriteriaCreator())
                        {
                            foreach (TagClass item in TagList.SelectedItems)
                            {
                                // Each choice expands to its list of frame sizes. Selecting HD
                                // alone yields five entries, and 4K plus SD yields six.
                                if (item.TagName == Properties.Resources.RES_v03_strSelect4K)
                                {
                                    SIZE size = new SIZE();
                                    size.cx = 4096;
                                    size.cy = 2160;
                                    tag_list.Add(size);

                                    size = new SIZE();
                                    size.cx = 3840;
                                    size.cy = 2160;
                                    tag_list.Add(size);
                                }
                                else if (item.TagName == Properties.Resources.RES_v03_strSelectHD)
                                {
                                    SIZE size = new SIZE();
                                    size.cx = 1920;
                                    size.cy = 1080;
                                    tag_list.Add(size);

                                    size = new SIZE();
                                    size.cx = 1440;
                                    size.cy = 1080;
                                    tag_list.Add(size);

                                    size = new SIZE();
                                    size.cx = 1280;
                                    size.cy = 720;
                                    tag_list.Add(size);

                                    size = new SIZE();
                                    size.cx = 1280;
                                    size.cy = 1080;
                                    tag_list.Add(size);

                                    size = new SIZE();
                                    size.cx = 960;
                                    size.cy = 720;
                                    tag_list.Add(size);
                                }
                                else if (item.TagName == Properties.Resources.RES_v03_strSelectSD)
                                {
                                    SIZE size = new SIZE();
                                    size.cx = 720;
                                    size.cy = 486;
                                    tag_list.Add(size);

                                    size = new SIZE();
                                    size.cx = 720;
                                    size.cy = 480;
                                    tag_list.Add(size);

                                    size = new SIZE();
                                    size.cx = 720;
                                    size.cy = 576;
                                    tag_list.Add(size);

                                    size = new SIZE();
                                    size.cx = 640;
                                    size.cy = 480;
                                    tag_list.Add(size);
                                }
                            }
                            // An empty selection gives an empty size vector, which is stored as
                            // well.
                            using (SIZEVector vec = new SIZEVector(tag_list))
                            {
                                ILrdAssetSmartCatalogCriteria svec = creator.FrameSize(vec);
                                SmartCatalogCriteriaSave(svec);

                                using (ILrdAssetCriteria criteria = c1.FrameSize(vec))
                                {
                                    StoreCriteria(criteria);
                                    CriteriaMerge();
                                }
                            }
                        }
                    }
                    else if (cuText == Properties.Resources.RES_v03_strFrameRate)
                    {
                        using (ILrdAssetCriteriaCreator c1 = db.GetAssetCriteriaCreator())
                        {
                            // ORs the selected bit ids. Example: 60p (1) and 24p (256) give 257,
                            // and an empty selection gives 0.
                            uint framerate_sc = 0;

                            foreach (TagClass item in TagList.SelectedItems)
                            {
                                framerate_sc |= (uint)item.TagID;
                            }
                            ILrdAssetSmartCatalogCriteria svec = creator.FrameRate(framerate_sc);
                            SmartCatalogCriteriaSave(svec);

                            using (ILrdAssetCriteria criteria = c1.FrameRate(framerate_sc))
                            {
                                StoreCriteria(criteria);
                                CriteriaMerge();
                            }
                        }
                    }
                    else if (cuText == Properties.Resources.RES_v03_strType)
                    {
                        ILrdAssetCriteria last_criteria = null;
                        using (var vec = new LrdAssetTypeVector())
                        {
                            try
                            {
                                using (var creator1 = db.GetAssetCriteriaCreator())
                                {
                                    foreach(TagClass item in TagList.SelectedItems)
                                    {
                                        // TagID 0 becomes Video, 1 becomes Image, and anything
                                        // else, such as the Audio entry's 2, becomes AUDIO. The
                                        // catalog gets the type list and the live filter gets the
                                        // OR of each type's criteria.
                                        var at = LrdAssetType.AUDIO;
                                        if (item.TagID == 0)
                                        {
                                            at = LrdAssetType.Video;
                                        }
                                        else if (item.TagID == 1)
                                        {
                                            at = LrdAssetType.Image;
                                        }
                                        vec.Add(at);
                                        if (last_criteria == null)
                                        {
                                            last_criteria = creator1.AssetType(at);
                                        }
                                        else
                                        {
                                            using (var tmp1 = creator1.AssetType(at))
                                            {
                                                last_criteria = creator1.Or(tmp1, last_criteria);
                                            }
                                        }
                                    }
                                    // With nothing selected, last_criteria stays null, so the row
                                    // filters nothing while the catalog gets an empty type list.
                                    var smart_vec = creator.AssetType(vec);
                                    SmartCatalogCriteriaSave(smart_vec);
                                    StoreCriteria(last_criteria);
                                    CriteriaMerge();
                                }
                            }
                            finally
                            {
                                // The combined type criteria is disposed here, after StoreCriteria
                                // has copied it.
                                if (last_criteria != null)
                                {
                                    last_criteria.Dispose();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other category is a tag category named by its metadata id string.
                        string gmtype = LrdStringConvert.GetMetaDataIDString(cuText);
                        //以下タグを選択する処理
                        if(CurrentCategory==LrdSmartCategory.Date)
                        {
                            // A date row's criteria comes from SetListDate. Returning here keeps
                            // TagList events from overwriting it, and also skips the reload of the
                            // rows below.
                            return;
                        }
                        List<string> tag_list = new List<String>();
                        using (ILrdAssetCriteriaCreator c1 = db.GetAssetCriteriaCreator())
                        {
                            using (ILrdTagIDVector vec = new ILrdTagIDVector())
                            {
                                bool bUnknown = false;
                                foreach (TagClass item in TagList.SelectedItems)
                                {
                                    // The Unknown entry is not a real tag id. It becomes the
                                    // bUnknown flag, and the filter becomes the selected tags OR
                                    // the assets without this tag.
                                    if (item.TagID == ulong.MaxValue)
                                    {
                                        bUnknown = true;
                                    }
                                    else
                                    {
                                        vec.Add(new LrdTagID(item.TagID));
                                        tag_list.Add(item.TagName);
                                    }
                                }
                                ILrdAssetSmartCatalogCriteria svec = creator.TagIDs(vec, gmtype, bUnknown);
                                SmartCatalogCriteriaSave(svec);

                                if (vec.Count > 0)
                                {
                                    using (ILrdAssetCriteria tmp = c1.TagIDs(vec))
                                    {
                                        using (ILrdAssetCriteria tmp1 = c1.NotSetTag(gmtype))
                                        {
                                            if (bUnknown)
                                            {
                                                using (ILrdAssetCriteria criteria = c1.Or(tmp, tmp1))
                                                {
                                                    StoreCriteria(criteria);
                                                }
                                            }
                                            else
                                            {
                                                StoreCriteria(tmp);
                                            }
                                            CriteriaMerge();
                                        }
                                    }
                                }
                                else
                                {
                                    // No real tag selected: Unknown alone filters for assets
                                    // without the tag, and an empty selection stores TagIDs built
                                    // from an empty vector.
                                    if (bUnknown)
                                    {
                                        using (ILrdAssetCriteria tmp = c1.NotSetTag(gmtype))
                                        {
                                            StoreCriteria(tmp);
                                        }
                                    }
                                    else
                                    {
                                        using (ILrdAssetCriteria tmp = c1.TagIDs(vec))
                                        {
                                            StoreCriteria(tmp);
                                        }
                                    }
                                    CriteriaMerge();
                                }
                            }
                        }
                    }
                    // Runs after every branch except the date return.
                    BackItemCheck();
                }
                catch(ILrdCoreException) { }
                catch (InvalidOperationException) { }
            }
        }

        private void SearchText_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Every keystroke applies the text again for the row's current category. For a non-text
        /// category nothing is stored, but the rows below still reload.
        /// </summary>
        private void SearchText_Textchange(object sender, TextChangedEventArgs e)
        {
            TextSearch(CategolyCombo.Text);
        }

        /// <summary>
        /// For file name, comment or free text, stores the same search text as a catalog criteria
        /// and as a live asset criteria; an empty box is passed on as is. The finally reloads the
        /// rows below even after a core error.
        /// </summary>
        private void TextSearch(string curText)
        {
            using (ILrdAssetSmartCatalogCriteriaCreator creator = db.GetAssetSmartCatalogCriteriaCreator())
            {
                try
                {
                    if(curText== Properties.Resources.RES_strFilenName)
                    {
                        // The same SearchText value feeds both criteria, so a saved catalog can
                        // restore what was typed.
                        var svec = creator.FileName(SearchText.Text);
                        SmartCatalogCriteriaSave(svec);

                        using (ILrdAssetCriteriaCreator creator1 = db.GetAssetCriteriaCreator())
                        {
                            string filename = string.Empty;
                            filename = SearchText.Text;
                            using (ILrdAssetCriteria criteria = creator1.FileName(filename))
                            {
                                StoreCriteria(criteria);
                                CriteriaMerge();
                            }
                        }
                    }
                    else if (curText == Properties.Resources.RES_strComment)
                    {
                        var svec = creator.Comment(SearchText.Text);
                        SmartCatalogCriteriaSave(svec);
                        using (ILrdAssetCriteriaCreator creator1 = db.GetAssetCriteriaCreator())
                        {
                            string filename = string.Empty;
                            filename = SearchText.Text;
                            using (ILrdAssetCriteria criteria = creator1.Comment(filename))
                            {
                                StoreCriteria(criteria);
                                CriteriaMerge();
                            }
                        }
                    }
                    else if (curText == Properties.Resources.RES_v02_strFreeTex)
                    {
                        var svec = creator.Search(SearchText.Text);
                        SmartCatalogCriteriaSave(svec);
                        using (ILrdAssetCriteriaCreator creator1 = db.GetAssetCriteriaCreator())
                        {
                            string filename = string.Empty;
                            filename = SearchText.Text;
                            using (ILrdAssetCriteria criteria = creator1.Search(filename))
                            {
                                StoreCriteria(criteria);
                                CriteriaMerge();
                            }
                        }
                    }
                }
                catch (ILrdCoreException){ }
                finally
                {
                    BackItemCheck();
                }
            }
        }

        /// <summary>
        /// Asks the next row, if any, to reload. ReSelectItem ends by calling this method on that
        /// row, so the reload cascades to the last row, which has no next row and ends the chain.
        /// </summary>
        private void BackItemCheck()
        {
            ListBox list = this.Parent as ListBox;
            if (list != null)
            {
                try
                {
                    var nextIndex = list.Items.IndexOf(this);
                    if (nextIndex < list.Items.Count - 1)
                        (list.Items[nextIndex+1] as LrdSmartSearchControl).ReSelectItem();
                }
                catch (ArgumentOutOfRangeException) { }
                catch (NullReferenceException) { }
            }
        }

        /// <summary>
        /// Opens the date-range dialog starting from the stored range, or from today for an unset
        /// date, and applies the result. On OK the dialog's dates are kept; on cancel, or when
        /// there is no main window, only unset dates become today, so an existing range survives.
        /// Either way the range is applied and the rows below reload. Returns whether the dialog
        /// ended with OK.
        /// </summary>
        private bool Calendar()
        {
            bool bOk = false;
            try
            {
                LrdSearchSelectCalendarWindow win = new LrdSearchSelectCalendarWindow();
                if(SearchStartDate!=new DateTime())
                {
                    win.SetStartDate(SearchStartDate);
                }
                else
                {
                    win.SetStartDate(DateTime.Today);
                }
                if (SearchEndDate != new DateTime())
                {
                    win.SetEndDate(SearchEndDate);
                }
                else
                {
                    win.SetEndDate(DateTime.Today);
                }
                bOk = ShowSearchCalendar(ref win);
                if (bOk)
                {
                    SearchStartDate = win.StartDate();
                    SearchEndDate = win.EndDate();
                }
                else
                {
                    DateTime currentDate = DateTime.Today;
                    if (SearchStartDate == new DateTime())
                    {
                        SearchStartDate = currentDate;
                    }
                    if (SearchEndDate == new DateTime())
                    {
                        SearchEndDate = currentDate;
                    }
                }

                SetListDate();
            }
            finally
            {
                BackItemCheck();
            }
            return bOk;
        }

        /// <summary>
        /// Shows the range as two lines in TagList, the second indented by four spaces, using the
        /// short date pattern "d" of the resource culture. It then stores a between-dates catalog
        /// criteria and, as the live filter, a free-text search.
        /// </summary>
        private  void SetListDate()
        {
            TagList.DataContext = null;
            List<string> list = new List<string>();
            list.Add(Properties.Resources.RES_v02_strFrom
                   + " " + SearchStartDate.ToString("d", Properties.Resources.Culture));
            list.Add("    " + Properties.Resources.RES_v02_strTo
                + " " + SearchEndDate.ToString("d", Properties.Resources.Culture));
            TagList.DataContext = list;

            using (ILrdAssetSmartCatalogCriteriaCreator gd = db.GetAssetSmartCatalogCriteriaCreator())
            {
                // Year, month and day are passed separately, so the time part of the dates plays
                // no role here.
                ILrdAssetSmartCatalogCriteria svec = gd.BetweenDate(
                    SearchStartDate.Year, SearchStartDate.Month, SearchStartDate.Day,
                    SearchEndDate.Year, SearchEndDate.Month, SearchEndDate.Day);
                SmartCatalogCriteriaSave(svec);
            }
            {
                String s1 = Properties.Resources.RES_strSearchTag_date;
                using (var c = db.GetAssetCriteriaCreator())
                {
                    // The range is formatted with the resource format string, filled with the six
                    // date parts in the current culture, and appended to the date tag prefix.
                    string s2 = string.Format(CultureInfo.CurrentCulture, Properties.Resources.RES_SEARCH_strSelectData,
                       SearchStartDate.Year,
                       SearchStartDate.Month,
                       SearchStartDate.Day,
                       SearchEndDate.Year,
                       SearchEndDate.Month,
                       SearchEndDate.Day);
                    String tag = s1 + s2;
                    using (ILrdAssetCriteria cri = c.Search(tag))
                    {
                        StoreCriteria(cri);
                        CriteriaMerge();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the dialog modally, owned by the main window and placed at this row's top-left
        /// screen point. Returns false without showing it when there is no application or no main
        /// window.
        /// </summary>
        private bool ShowSearchCalendar(ref LrdSearchSelectCalendarWindow window)
        {
            if (Application.Current == null)
            {
                return false;
            }
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow == null)
            {
                return false;
            }

            //位置を合わせて表示する。
            var point = PointToScreen(new System.Windows.Point(0, 0));
            window.Owner = Application.Current.MainWindow;
            window.Left = point.X;
            window.Top = point.Y;
            var IsOk = window.ShowDialog();
            return IsOk.Value;
        }

        /// <summary>
        /// Replaces this row's AllCriteria entry with a copy of cri, always with the And flag; a
        /// null cri means no filter. With bRemove it only deletes the entry. The caller keeps
        /// ownership of cri. Does nothing when the row has no position or the application is gone.
        /// </summary>
        private void StoreCriteria(ILrdAssetCriteria cri, bool bRemove = false)
        {
            if (Application.Current == null || CurrentPostion() == -1)
            {
                return;
            }
            lock (AllCriteria)
            {
                int key = CurrentPostion();
                if (AllCriteria.ContainsKey(key))
                {
                    AllCriteria.Remove(key);
                }
                bool Sign = true;
                if (!bRemove)
                {
                    AllCriteria.Add(key, new Tuple<bool, ILrdAssetCriteria>(Sign, cri == null ? null : cri.CreateCopy()));
                }
            }
        }

        /// <summary>
        /// 更新を停止(検索条件の保存と絞り込み実行を停止する)
        /// </summary>
		internal static void SetUpdateStop()
        {
            bUpdateStop = true;
        }

        /// <summary>
        /// 更新停止を解除(検索条件の保存と絞り込み実行を再開する)
        /// </summary>
		internal static void ResetUpdateStop()
        {
            bUpdateStop = false;
        }

        /// <summary>
        /// Rebuilds the combined filter and hands it to the main window. The merge runs on the
        /// one-at-a-time update scheduler with GD's token; a row without a position, or a true
        /// first item in the result, ends the method early. The main window's old criteria is
        /// disposed and replaced by a copy of the merge, and the merge itself is disposed in the
        /// finally; a null merge clears the main window's criteria. Thumbnails are refreshed with
        /// true only when no catalog is set.
        /// </summary>
        private async void CriteriaMerge()
        {
            var CT = GD.GetToken();

            if (CurrentPostion() == -1)
            {
                return;
            }
            var tmp = await GD.TaskStart(SmartUpdateTF.StartNew(CriteriaMerge_, CT), "");

            if (tmp.Item1)
            {
                return;
            }
            try
            {
                if (Application.Current == null)
                {
                    return;
                }
                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                if (mainWindow == null)
                {
                    return;
                }
                if (mainWindow.AssetCriteria != null)
                {
                    mainWindow.AssetCriteria.Dispose();
                }
                if (tmp.Item2 != null)
                {
                    mainWindow.AssetCriteria = tmp.Item2.CreateCopy();
                }
                else
                {
                    mainWindow.AssetCriteria = null;
                }
                mainWindow.UpdateThumbnailSmart(catalogID == 0 ? true : false);
            }
            catch (ApplicationException) { }
            finally
            {
                if (tmp.Item2 != null)
                {
                    tmp.Item2.Dispose();
                }
            }
            return;
        }

        /// <summary>
        /// Combines every row's entry in ascending key order, so row 0 comes first. Null entries
        /// are skipped and the first non-null one is copied. Example: rows 0 (file name), 1 (null)
        /// and 2 (rating) give And(copy of row 0, row 2). Returns null while bUpdateStop is set or
        /// when no row has criteria; runs under the AllCriteria lock.
        /// </summary>
        private ILrdAssetCriteria CriteriaMerge_()
        {
            if (bUpdateStop)
            {
                return null;
            }
            ILrdAssetCriteria ret = null;
            lock (AllCriteria)
            {
                using (ILrdAssetCriteriaCreator creator = db.GetAssetCriteriaCreator())
                {
                    foreach (KeyValuePair<int, Tuple<bool, ILrdAssetCriteria>> smart in AllCriteria)
                    {
                        // True joins with And and false with Or; the first non-null criteria
                        // starts the result either way.
                        if (smart.Value.Item1)//And
                        {
                            if (ret == null)
                            {
                                if (smart.Value.Item2 != null)
                                {
                                    ret = smart.Value.Item2.CreateCopy();
                                }
                            }
                            else if (smart.Value.Item2 != null)
                            {
                                ret = creator.And(ret, smart.Value.Item2);
                            }
                        }
                        else //Or
                        {
                            if (ret == null)
                            {
                                if (smart.Value.Item2 != null)
                                {
                                    ret = smart.Value.Item2.CreateCopy();
                                }
                            }
                            else if (smart.Value.Item2 != null)
                            {
                                ret = creator.Or(ret, smart.Value.Item2);
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// The row's index in its parent ListBox, or -1 when it is not in one; this is the key into
        /// AllCriteria and svec.
        /// </summary>
        private int CurrentPostion()
        {
            int key = -1;
            ListBox list = this.Parent as ListBox;
            if (list != null)
            {
                key = list.Items.IndexOf(this);
            }

            return key;
        }

        /// <summary>
        /// Catalog criteria per row position, the counterpart of AllCriteria. Entries are stored as
        /// given, not copied, and ClearCriteria disposes them. Key -1 is used briefly by the static
        /// SmartCatalogCriteriaSave for the sidebar scope.
        /// </summary>
        private static SortedDictionary<int, ILrdAssetSmartCatalogCriteria> svec = new SortedDictionary<int, ILrdAssetSmartCatalogCriteria>();
        /// <summary>
        /// Sets this row's svec entry, or removes it when cri is null. When a catalog is set and
        /// updates are not stopped, it then rewrites the whole catalog from svec in key order and
        /// refreshes the catalog's asset count. Nothing is recorded under the import-log sidebar or
        /// for a row without a position.
        /// </summary>
        private void SmartCatalogCriteriaSave(ILrdAssetSmartCatalogCriteria cri = null)
        {
            if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.ImportLog)
            {
                return;
            }
            int key = CurrentPostion();

            if (key == -1)
            {
                return;
            }
            if (svec.ContainsKey(key))
            {
                svec.Remove(key);
            }

            // From here on svec holds cri and the caller must not dispose it.
            if (cri != null)
            {
                svec.Add(key, cri);
            }

            if (bUpdateStop)
            {
                return;
            }
            // Example: entries at keys 0 and 2 are written as a two-item vector in that order.
            if (catalogID != 0)
            {
                using (LrdSmartCatalogID id = new LrdSmartCatalogID(catalogID))
                {
                    using (ILrdAssetSmartCatalog smartCatalog = GD.DB.GetSmartCatalog(id))
                    {
                        using (ILrdAssetSmartCatalogCriteriaVector vec = new ILrdAssetSmartCatalogCriteriaVector())
                        {
                            foreach (KeyValuePair<int, ILrdAssetSmartCatalogCriteria> item in svec)
                            {
                                vec.Add(item.Value);
                            }
                            smartCatalog.SetSmartCatalogCriterias(vec);
                        }
                    }
                }

                if (Application.Current == null)
                {
                    return;
                }
                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                if (mainWindow == null)
                {
                    return;
                }
                // Refreshes the catalog's asset count in the main window.
                mainWindow.SetNumberOfAssetSmart(catalogID);
            }
        }

        /// <summary>
        /// Persists all rows to catalog cid. For the favourites and album sidebars, the sidebar
        /// scope is first added under key -1 so that it is saved ahead of every row.
        /// </summary>
        public static void SmartCatalogCriteriaSave(LrdSmartCatalogID cid)
        {
            var GD = LrdGlobalData.GetInstance();
            // Without a sidebar value no scope entry is added, and only the row entries are
            // written.
            if (GD[LrdGlobalConst.CurrentSideBar] != null)
            {
                var tmp_currentSC = (LrdCurrentSideBar)(GD[LrdGlobalConst.CurrentSideBar]);
                using (ILrdAssetSmartCatalogCriteriaCreator creator = GD.DB.GetAssetSmartCatalogCriteriaCreator())
                {
                    int tmp_key;
                    switch (tmp_currentSC)
                    {
                        case LrdCurrentSideBar.Favorite:
                            {
                                ILrdAssetSmartCatalogCriteria cri = creator.FavoriteBitMask(Convert.ToUInt32(62));
                                tmp_key = -1;
                                svec.Add(tmp_key, cri);
                                break;
                            }
                        case LrdCurrentSideBar.Album:
                            {
                                // With no active album the vector stays empty, and the album
                                // criteria is stored anyway.
                                using (var tmpvec = new ILrdAlbumIDVector())
                                {
                                    // 再収集モード中になるとnullになるので回避
                                    if (GD[LrdGlobalConst.LbName_ActiveAlbumID] != null)
                                    {
                                        var albumid = GD[LrdGlobalConst.LbName_ActiveAlbumID] as LrdAlbumID;
                                        if (albumid != null)
                                        {
                                            tmpvec.Add(albumid);
                                        }
                                    }
                                    ILrdAssetSmartCatalogCriteria cri = creator.AlbumIDs(tmpvec);
                                    svec.Add(-1, cri);
                                }
                                break;
                            }
                        default:
                            break;
                    }
                }
            }

            // From here on every row edit writes through to this catalog via the instance
            // SmartCatalogCriteriaSave.
            catalogID = cid.id;
            using (ILrdAssetSmartCatalog c1 = LrdGlobalData.GetInstance().DB.GetSmartCatalog(cid))
            {
                using (ILrdAssetSmartCatalogCriteriaVector vec = new ILrdAssetSmartCatalogCriteriaVector())
                {
                    foreach (KeyValuePair<int, ILrdAssetSmartCatalogCriteria> item in svec)
                    {
                        vec.Add(item.Value);
                    }
                    c1.SetSmartCatalogCriterias(vec);
                }
            }

            if (Application.Current == null)
            {
                return;
            }
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow == null)
            {
                return;
            }
            mainWindow.SetNumberOfAssetSmart(cid.id);
            // The scope entry is removed after writing, so later writes made by rows contain only
            // row entries.
            if (svec.ContainsKey(-1))
            {
                svec.Remove(-1);
            }
        }

        /// <summary>
        /// Resets the state that all rows share: no catalog, every stored criteria disposed, and
        /// the three static collections emptied. Rows still on screen keep their own fields.
        /// </summary>
        internal static void ClearCriteria()
        {
            catalogID = 0;
            foreach (KeyValuePair<int, Tuple<bool, ILrdAssetCriteria>> smart in AllCriteria)
            {
                if (smart.Value.Item2 != null)
                {
                    smart.Value.Item2.Dispose();
                }
            }
            AllCriteria.Clear();
            SelectedCategory.Clear();

            foreach (KeyValuePair<int, ILrdAssetSmartCatalogCriteria> sm in svec)
            {
                if (sm.Value != null)
                {
                    if (sm.Value != null)
                    {
                        sm.Value.Dispose();
                    }
                }
            }
            svec.Clear();
        }

        /// <summary>
        /// Disables, in this open dropdown, each category registered in SelectedCategory, including
        /// this row's own current category. Containers that are not generated yet come back null
        /// and are skipped.
        /// </summary>
        private void DropdownOpened(object sender, EventArgs e)
        {
            foreach (KeyValuePair<LrdSmartCategory, int> kv in SelectedCategory)
            {
                DependencyObject obj = CategolyCombo.ItemContainerGenerator.ContainerFromIndex(kv.Value - 1);
                if (obj != null) {
                    ((ComboBoxItem)obj).IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Re-enables every entry when the dropdown closes, so the disabling lasts only while it is
        /// open.
        /// </summary>
        private void DropdownClosed(object sender, EventArgs e)
        {
            for (int i = 0; i < CategolyCombo.Items.Count; ++i)
            {
                ComboBoxItem item = (ComboBoxItem)CategolyCombo.ItemContainerGenerator.ContainerFromIndex(i);
                if (item != null)
                {
                    item.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Restores a rating selection from a catalog mask once the row has loaded. The wait runs
        /// on a pool thread so the UI thread is not blocked. Bits map in reverse: 32 selects the
        /// first list item and so on down to 1 for the sixth; for example, mask 36 selects items 0
        /// and 3. Exceptions, such as from a list with fewer items, are swallowed.
        /// </summary>
        internal async Task SetFavorite(ulong bitMask)
        {
            await Task.Run(() => { InitEvent.Wait(); });

            try
            {
                if ((bitMask & 32) > 0)
                {
                    FavoriteList.SelectedItems.Add(FavoriteList.Items[0]);
                }
                if ((bitMask & 16) > 0)
                {
                    FavoriteList.SelectedItems.Add(FavoriteList.Items[1]);
                }

                if ((bitMask & 8) > 0)
                {
                    FavoriteList.SelectedItems.Add(FavoriteList.Items[2]);
                }
                if ((bitMask & 4) > 0)
                {
                    FavoriteList.SelectedItems.Add(FavoriteList.Items[3]);
                }

                if ((bitMask & 2) > 0)
                {
                    FavoriteList.SelectedItems.Add(FavoriteList.Items[4]);
                }
                if ((bitMask & 1) > 0)
                {
                    FavoriteList.SelectedItems.Add(FavoriteList.Items[5]);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Restores a tag selection. It waits for the row to load and for InitEvent2, then finds
        /// the TagList entries with the saved ids, plus the Unknown entry when bUnknown is set, and
        /// adds them to the selection. When none match, the criteria is stored through
        /// TagList_SelectionChange(name) for the current selection.
        /// </summary>
        internal async Task SetTags(ILrdTagIDVector vec, string name, bool bUnknown)
        {
            // Works on a copy so the caller's vector stays its own; the background step disposes
            // the copy when it finishes.
            using (var vec_ = new ILrdTagIDVector(vec))
            {
                await Task.Run(() =>
                {
                    InitEvent.Wait();
                    // Polls in 10 ms steps so the wait also ends once GD.EndFlag turns true, even
                    // if InitEvent2 is never set.
                    while (!InitEvent2.Wait(TimeSpan.FromMilliseconds(10)) && !GD.EndFlag)
                    {
                    }
                });

                var func = new Func<object, List<TagClass>>(arg =>
                {
                    Tuple<bool, ILrdTagIDVector> tuple = arg as Tuple<bool, ILrdTagIDVector>;
                    var tmp_list = new List<TagClass>();
                    try
                    {
                        foreach (LrdTagID item in tuple.Item2)
                        {
                            // Looks ids up among TagList's current items; an id that is no longer
                            // listed is skipped.
                            var tmp_tagClass = TagList.Items.OfType<TagClass>().FirstOrDefault(p => p.TagID == item.id);
                            if (tmp_tagClass != null)
                            {
                                tmp_list.Add(tmp_tagClass);
                            }
                        }
                        if (tuple.Item1)
                        {
                            var tag = TagList.Items.OfType<TagClass>().FirstOrDefault(p => p.TagID == ulong.MaxValue);
                            if (tag != null)
                            {
                                tmp_list.Add(tag);
                            }
                        }
                    }
                    finally
                    {
                        if (tuple.Item2 != null)
                        {
                            tuple.Item2.Dispose();
                        }
                    }
                    return tmp_list;
                });
                var tmp = await GD.TaskStart(Task.Factory.StartNew(func, new Tuple<bool, ILrdTagIDVector>(bUnknown, vec_), GD.GetToken()), "");
                // A true first item from TaskStart skips the selection.
                if (!tmp.Item1)
                {
                    if (tmp.Item2.Count > 0)
                    {
                        foreach (TagClass item in tmp.Item2)
                        {
                            TagList.SelectedItems.Add(item);
                        }
                    }
                    else
                    {
                        // None of the saved ids is listed, so the criteria is stored for the
                        // current selection through the string overload.
                        TagList_SelectionChange(name);
                    }
                }
            }
        }

        /// <summary>
        /// Extension counterpart of SetTags: saved extensions are matched to entries by name. With
        /// no match, the extension criteria is stored from the current selection.
        /// </summary>
        internal async Task SetExts(ILrdStringVector vec)
        {
            using (ILrdStringVector vec_ = new ILrdStringVector(vec))
            {
                await Task.Run(() =>
                {
                    InitEvent.Wait();
                    while (!InitEvent2.Wait(TimeSpan.FromMilliseconds(10)) && !GD.EndFlag)
                    {
                    }
                });

                var func = new Func<object, List<TagClass>>(arg =>
                {
                    ILrdStringVector names = arg as ILrdStringVector;
                    try
                    {
                        var tmp_list = new List<TagClass>();
                        foreach (string name in names)
                        {
                            var tmp_tagClass = TagList.Items.OfType<TagClass>().FirstOrDefault(p => p.TagName == name);
                            if (tmp_tagClass != null)
                            {
                                tmp_list.Add(tmp_tagClass);
                            }
                        }
                        return tmp_list;
                    }
                    finally
                    {
                        if (names != null)
                        {
                            names.Dispose();
                        }
                    }
                });
                var tmp = await GD.TaskStart(Task.Factory.StartNew(func, vec_, GD.GetToken()), "");
                if (!tmp.Item1)
                {
                    if (tmp.Item2.Count > 0)
                    {
                        foreach (TagClass item in tmp.Item2)
                        {
                            TagList.SelectedItems.Add(item);
                        }
                    }
                    else
                    {
                        TagList_SelectionChange(Properties.Resources.RES_v03_strExt);
                    }
                }
            }
        }

        /// <summary>
        /// Frame-size counterpart of SetTags: each saved size is mapped back to its 4K, HD or SD
        /// entry, and each entry is selected once. Example: 1920x1080 and 1280x720 both select HD,
        /// which is added a single time.
        /// </summary>
        internal async Task SetFrameSize(SIZEVector vec)
        {
            using (SIZEVector vec_ = new SIZEVector(vec))
            {
                await Task.Run(() =>
                {
                    InitEvent.Wait();
                    while (!InitEvent2.Wait(TimeSpan.FromMilliseconds(10)) && !GD.EndFlag)
                    {
                    }
                });

                var func = new Func<object, List<TagClass>>(arg =>
                {
                    SIZEVector sizes = arg as SIZEVector;
                    try
                    {
                        List<TagClass> tmp_list = new List<TagClass>();
                        foreach (SIZE item in sizes)
                        {
                            string tag = string.Empty;
                            if (item.cx == 4096 || item.cx == 3840)
                            {
                                tag = Properties.Resources.RES_v03_strSelect4K;
                            }
                            else if (item.cx == 1920 || item.cx == 1440 || item.cx == 1280 || item.cy == 960)
                            {
                                tag = Properties.Resources.RES_v03_strSelectHD;
                            }
                            else if (item.cx == 720)
                            {
                                tag = Properties.Resources.RES_v03_strSelectSD;
                            }
                            var tmp_tagClass = TagList.Items.OfType<TagClass>().FirstOrDefault(p => p.TagName == tag);
                            if (tmp_tagClass != null)
                            {
                                // Skips a group that an earlier size has already added.
                                if (tmp_list.FirstOrDefault(p => tmp_tagClass.TagName == p.TagName) == null)
                                {
                                    tmp_list.Add(tmp_tagClass);
                                }
                            }
                        }
                        return tmp_list;
                    }
                    finally
                    {
                        if (sizes != null)
                        {
                            sizes.Dispose();
                        }
                    }
                });

                var tmp = await GD.TaskStart(Task.Factory.StartNew(func, vec_, GD.GetToken()), "");
                if (!tmp.Item1)
                {
                    if (tmp.Item2.Count > 0)
                    {
                        foreach (TagClass item in tmp.Item2)
                        {
                            TagList.SelectedItems.Add(item);
                        }
                    }
                    else
                    {
                        TagList_SelectionChange(Properties.Resources.RES_v03_strFrameSize);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the search text once the row is loaded. Assigning Text raises TextChanged, which
        /// applies the text through TextSearch with the combo's category.
        /// </summary>
        internal async Task SetText(string text, string category)
        {
            await Task.Run(() => { InitEvent.Wait(); });

            SearchText.Text = text;
        }

        /// <summary>
        /// Restores a date range. The dates are set before the combo index, so if selecting the
        /// second entry raises Category_SelectionChange, the handler finds a range and applies it
        /// through SetListDate instead of opening the calendar. The range display is then set again
        /// here.
        /// </summary>
        internal async Task SetDate(DateTime start, DateTime end)
        {
            await Task.Run(() => { InitEvent.Wait(); });

            SearchStartDate = start;
            SearchEndDate = end;

            TagList.DataContext = null;
            List<string> items = new List<string>();
            CategolyCombo.SelectedIndex = 1;
            items.Add(Properties.Resources.RES_v02_strFrom
                + " " + SearchStartDate.ToString("d", Properties.Resources.Culture));
            items.Add("    " + Properties.Resources.RES_v02_strTo
                + " " + SearchEndDate.ToString("d", Properties.Resources.Culture));
            TagList.DataContext = items;
        }

        /// <summary>
        /// Restores a size range, showing each bound in the largest unit that divides it exactly.
        /// 2147483648 shows as 2 GB, 1572864 as 1536 KB because it is not a whole number of MB, and
        /// 0 as 0 GB. A bound that is not a multiple of 1024 leaves the box and unit unchanged.
        /// </summary>
        internal async Task SetSizeRange(ulong fsize, ulong tsize)
        {
            await Task.Run(() => { InitEvent.Wait(); });

            SizeFrom = fsize;
            if (fsize % 1073741824 == 0)
            {
                FromText.Text = (fsize / 1073741824).ToString();
                FromCom.SelectedIndex = 2;
            }
            else if (fsize % 1048576 == 0)
            {
                FromText.Text = (fsize / 1048576).ToString();
                FromCom.SelectedIndex = 1;
            }
            else if (fsize % 1024 == 0)
            {
                FromText.Text = (fsize / 1024).ToString();
                FromCom.SelectedIndex = 0;
            }

            SizeTo = tsize;
            if (tsize % 1073741824 == 0)
            {
                ToText.Text = (tsize / 1073741824).ToString();
                ToCom.SelectedIndex = 2;
            }
            else if (tsize % 1048576 == 0)
            {
                ToText.Text = (tsize / 1048576).ToString();
                ToCom.SelectedIndex = 1;
            }
            else if (tsize % 1024 == 0)
            {
                ToText.Text = (tsize / 1024).ToString();
                ToCom.SelectedIndex = 0;
            }
            // With null arguments the handler skips parsing and stores the current SizeFrom and
            // SizeTo.
            Samrt_GLTextChanged(null, null);
        }

        /// <summary>
        /// Restores a duration range by splitting seconds into hours, minutes and seconds. Example:
        /// 3725 gives 1, 2 and 5.
        /// </summary>
        internal async Task SetDurationRange(ulong fdur, ulong tdur)
        {
            await Task.Run(() => { InitEvent.Wait(); });

            DurFrom = fdur;
            ulong tmp_hour = fdur / 3600;
            ulong tmp_min_sec = fdur % 3600;
            ulong tmp_min = tmp_min_sec / 60;
            ulong tmp_sec = tmp_min_sec % 60;
            FromTextD.SetNewTime((int)tmp_hour, (int)tmp_min, (int)tmp_sec);

            DurTo = tdur;
            tmp_hour = tdur / 3600;
            tmp_min_sec = tdur % 3600;
            tmp_min = tmp_min_sec / 60;
            tmp_sec = tmp_min_sec % 60;
            ToTextD.SetNewTime((int)tmp_hour, (int)tmp_min, (int)tmp_sec);
            Smart_TimeEdited(null, null);
        }

        /// <summary>
        /// Restores an album selection by album id. Here the waits for the load and for InitEvent2
        /// happen inside the background step, with no timeout and no EndFlag check. With no match,
        /// nothing is stored.
        /// </summary>
        internal async Task SetAblumIDs(ILrdAlbumIDVector vec)
        {
            using (ILrdAlbumIDVector vec_ = new ILrdAlbumIDVector(vec))
            {
                ((TagClassList)TagList.DataContext).Count();
                var func = new Func<object, List<TagClass>>(arg =>
                {
                    ILrdAlbumIDVector ids = arg as ILrdAlbumIDVector;
                    var tmp_list = new List<TagClass>();
                    try
                    {
                        // These waits block the pool thread running this step, not the UI thread.
                        InitEvent.Wait();
                        InitEvent2.Wait();

                        foreach (LrdAlbumID item in ids)
                        {
                            var tmp_tagClass = TagList.Items.OfType<TagClass>().FirstOrDefault(p => p.TagID == item.id);
                            if (tmp_tagClass != null)
                            {
                                tmp_list.Add(tmp_tagClass);
                            }
                        }
                    }
                    finally
                    {
                        if (ids != null)
                        {
                            ids.Dispose();
                        }
                    }
                    return tmp_list;
                });
                var tmp = await GD.TaskStart(Task.Factory.StartNew(func, vec_, GD.GetToken()), "");

                if (!tmp.Item1)
                {
                    if (tmp.Item2.Count > 0)
                    {
                        foreach (TagClass item in tmp.Item2)
                        {
                            TagList.SelectedItems.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Background step of SetFrameRate. After both waits it tests each of the 32 low bits and
        /// picks the entry whose TagID equals that bit. Example: 257 picks the 60p (1) and 24p
        /// (256) entries. A clear bit gives 0, which no frame-rate entry uses.
        /// </summary>
        private List<TagClass> SelectedTags(object arg)
        {
            List<TagClass> list = new List<TagClass>();
            try
            {
                // arg must be a boxed ulong; anything else throws InvalidCastException, and the
                // list comes back empty.
                ulong framerates = (ulong)arg;
                InitEvent.Wait();
                InitEvent2.Wait();

                for (int i = 0; i < 32; ++i)
                {
                    ulong flag = (framerates & ((ulong)1 << i));
                    var tmp_tagClass = TagList.Items.OfType<TagClass>().FirstOrDefault(p => p.TagID == flag);
                    if (tmp_tagClass != null)
                    {
                        list.Add(tmp_tagClass);
                    }
                }
            }
            catch (InvalidCastException) { }
            return list;
        }
        /// <summary>
        /// Restores frame-rate choices from a saved bit mask; with no match nothing is stored.
        /// </summary>
        internal async Task SetFrameRate(ulong bit)
        {
            var tmp = await GD.TaskStart(Task.Factory.StartNew(SelectedTags, bit, GD.GetToken()), "");
            if (!tmp.Item1)
            {
                if (tmp.Item2.Count > 0)
                {
                    foreach (TagClass item in tmp.Item2)
                    {
                        TagList.SelectedItems.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Restores type choices. The vector is copied for the background step, which disposes the
        /// copy.
        /// </summary>
        internal async Task SetAssetType(LrdAssetTypeVector vec)
        {
            var tmp = await GD.TaskStart(Task.Factory.StartNew(SelectedTags_, new LrdAssetTypeVector(vec), GD.GetToken()), "");
            if (!tmp.Item1)
            {
                if (tmp.Item2.Count > 0)
                {
                    foreach (TagClass item in tmp.Item2)
                    {
                        TagList.SelectedItems.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Background step of SetAssetType; it waits for the load and for InitEvent2 before
        /// matching.
        /// </summary>
        private List<TagClass> SelectedTags_(object arg)
        {
            LrdAssetTypeVector vec = arg as LrdAssetTypeVector;
            var list = new List<TagClass>();
            try
            {
                InitEvent.Wait();
                InitEvent2.Wait();
                foreach (LrdAssetType item in vec)
                {
                    // The type list's TagIDs are LrdAssetType minus 1 (Movie 0, Photo 1, Audio 2).
                    var tmp_tagClass = TagList.Items.OfType<TagClass>().FirstOrDefault(p => p.TagID == (ulong)(int)item - 1);
                    if (tmp_tagClass != null)
                    {
                        list.Add(tmp_tagClass);
                    }
                }
            }
            catch (InvalidCastException) { }
            finally
            {
                if (vec != null)
                {
                    vec.Dispose();
                }
            }
            return list;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Disposes only the two wait events, and only once. Any later Wait call on them throws
        /// ObjectDisposedException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (InitEvent != null)
                    {
                        InitEvent.Dispose();
                    }
                    if (InitEvent2 != null)
                    {
                        InitEvent2.Dispose();
                    }
                }

                disposed = true;
            }
        }
        bool disposed = false;

        /// <summary>
        /// Shows the touch keyboard when the application resource bool_touchOpenKeybord_exist
        /// exists and is true.
        /// </summary>
        protected void smart_touchdown(object sender, TouchEventArgs e)
        {
            if (Application.Current != null &&
          Application.Current.Resources["bool_touchOpenKeybord_exist"] != null &&
          ((bool)Application.Current.Resources["bool_touchOpenKeybord_exist"]))
            {
                TouchKeyborad.ShowKeyboard();
            }

        }

        /// <summary>
        /// Reports which asset types the search is limited to. Returns 0 when there is no main
        /// window, and 7, with all three bits set, when no row uses the type category.
        /// </summary>
        internal static int GetSelectedAssetType()
        {
            MainWindow main = Application.Current.MainWindow as MainWindow;
            if (main == null)
            {
                return 0;
            }
            // Reads the rows of the main window's SmartSearch list; foreach casts every item there
            // to LrdSmartSearchControl.
            var items = main.SmartSearch.Items;
            int ret = 0;

            // The first row with the asset-type category decides. The mask uses 2 for video, 1 for
            // image and 4 for audio.
            // Its TagIDs are LrdAssetType minus 1, as the type list builds them.
            foreach (LrdSmartSearchControl item in items)
            {
                if (item.GetCurrentCategory() == LrdSmartCategory.Type)
                {
                    var tags = item.TagList.SelectedItems.OfType<TagClass>();
                    foreach (var tag in tags)
                    {
                        if (tag.TagID == (ulong)LrdAssetType.Video - 1)
                        {
                            ret |= 2;
                        }
                        else if (tag.TagID == (ulong)LrdAssetType.Image - 1)
                        {
                            ret |= 1;
                        }
                        else if (tag.TagID == (ulong)LrdAssetType.AUDIO - 1)
                        {
                            ret |= 4;
                        }
                    }
                    // Only the first type row counts, and a type row with nothing selected gives
                    // 0.
                    return ret;
                }
            }

            return 7;
        }
    }
}
