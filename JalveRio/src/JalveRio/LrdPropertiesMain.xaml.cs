/*
 * Shows the properties of the selected assets from a content database and lets the user edit the
 * clip name, maker, model and artist metadata, free tags, comment, star rating, the frame rate of
 * still sequences and GPX location data. SetAssetIDs records the selection and calls
 * LoadedControl. For one asset, LoadedControl_sub runs a chain of work items, most of them
 * checking the current token, on a static scheduler limited to one task at a time, each wrapped by
 * GD.TaskStart; after each await it fills the PropertyData bound as DataContext and builds child
 * elements on the UI thread. For several assets only the count and total size are shown. Before a
 * new load starts, queued items are removed from that scheduler, their count goes to GD.CdeDec,
 * and the previous token is cancelled. Edits are either written to the database here or handed to
 * the host through the public delegate fields, which the host assigns.
 */
using System;
using System.Collections.Generic;
using Microsoft.CSharp.RuntimeBinder;
using System.Text;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Days.LrdPlugIn;
using LrdCoreDotNet;

namespace Days.JalveRio
{
    /// <summary>
    /// LrdPropertiesMain.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdPropertiesMain : UserControl
    {
        /// <summary>
        /// Callback types for the public fields below; the control invokes them when an edit, a
        /// wait state or a message needs the host.
        /// </summary>
        public delegate void EditShootDateHandler(LrdAssetID assetId);
        public delegate void EndWaitingCircleHandler();
        public delegate void EndofCommentChange(object sender, RoutedEventArgs e);
        public delegate bool IsDropFrameHandler();
        public delegate void MetaEditEndHandler(List<LrdAssetID> list, CtsMetaDataId id);
        public delegate void SetClipNameHandler(string name, LrdAssetID id);
        public delegate void SetFavoriteHandler(int star, List<LrdAssetID> id);
        public delegate void SetHasGpsForDetailViewHandler(ulong id);
        public delegate void SetSequenceFrameRateHandler(ulong id, string text);
        public delegate void StartWaitingCircleHandler();
        /// <summary>
        /// Used two ways in this control. A null tag with text attaches that text as a tag to the
        /// given assets and yields its ID, which PropPaneEndTag checks against 0. An existing tag
        /// with an empty string removes that tag from the assets.
        /// </summary>
        public delegate Task<LrdTagID> TagEndofTagChange(LrdTagID tag, string text, ILrdAssetIDVector list);
        public delegate bool? createMessageboxHandler(Days.LrdConstant.LrdCreateMessage msg, string str);

        /// <summary>
        /// Host-assigned callbacks; where a call site tests one for null, leaving it unset just
        /// skips that notification.
        /// </summary>
        public EndofCommentChange CommentEnd;
        public TagEndofTagChange TagEnd;
        public MetaEditEndHandler MetaEditEnd;
        public SetFavoriteHandler SetFavorite;
        public SetClipNameHandler SetClipName;
        public EditShootDateHandler EditShootDate;
        public StartWaitingCircleHandler StartWaitingCircle;
        public EndWaitingCircleHandler EndWaitingCircle;
        public IsDropFrameHandler IsDropFrame;
        public createMessageboxHandler CreateMessageBox;
        public SetSequenceFrameRateHandler SetSequenceFrameRate;
        public SetHasGpsForDetailViewHandler SetHasGpsForDetailView;

        /// <summary>
        /// Fetched lazily by UpdateUpload_Main the first time share links are built.
        /// </summary>
        private Days.LrdPlugIn.LrdPlugInManager PIM;
        /// <summary>
        /// This control's own copy of the ID of the single shown asset, created in SetAssetIDs and
        /// disposed there and in HideProperties; null while several or no assets are selected.
        /// </summary>
        private LrdAssetID assetId;
        /// <summary>
        /// Set to false by SetAssetIDs. When true, LoadedControl hides the system rows and the
        /// video block for one asset, and the multi-asset block for several.
        /// </summary>
        private bool bImport;
        /// <summary>
        /// The very list object passed to SetAssetIDs, not a copy, so the Clear in HideProperties
        /// empties the caller's list as well.
        /// </summary>
        private List<LrdAssetID> InputAssets;
        /// <summary>
        /// Database read for asset details; SetAssetIDs falls back to GD.DB when no database is
        /// passed.
        /// </summary>
        private ILrdContentDB db;
        /// <summary>
        /// Token source of the load in progress; LoadedControl cancels the previous one and stores
        /// a new one for each single-asset load.
        /// </summary>
        System.Threading.CancellationTokenSource source;
        /// <summary>
        /// Factory over the shared scheduler, so the work items of LoadedControl_sub, UpdateTag,
        /// UpdateUpload_Main, UpdateTotalSize and DisplayMeta run one at a time in the order they
        /// are queued.
        /// </summary>
        TaskFactory propfactory = new TaskFactory(proptsche);
        /// <summary>
        /// The shared instance returned by GetInstance, supplying the default database, layout
        /// settings, the task wrapper and the counter used by the stop methods.
        /// </summary>
        Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();
        /// <summary>
        /// Lines of the detail list built by DisplayMeta. They are reset to null at the start of
        /// each load, so ClickCopyDetail copies nothing until DisplayMeta has finished.
        /// </summary>
        List<string> exif = null;
        /// <summary>
        /// Longest of five localized edit labels, chosen in SetCulture and measured in
        /// LoadedControl_sub to cap the label column of MakerStack.
        /// </summary>
        string EditItemMaxString = string.Empty;
        /// <summary>
        /// True while a new-tag box opened by NewCreateTag waits for input. NewCreateTag does
        /// nothing while it is set, the end handlers reset it, and tag labels read it through
        /// GetState.
        /// </summary>
        bool bCreating = false;
        /// <summary>
        /// Panel holding the new-tag box when the single-asset detail is hidden;
        /// MultiPropPaneEndTag returns at once when it is null.
        /// </summary>
        WrapPanel MultiPanel = null;

        /// <summary>
        /// Static, so every instance of this control queues onto the same scheduler with a
        /// concurrency level of 1, and a Cancel call from any instance acts on that shared queue.
        /// </summary>
        private static Days.Tools.LimitedConcurrencyLevelTaskScheduler proptsche
            = new Days.Tools.LimitedConcurrencyLevelTaskScheduler(1);
        /// <summary>
        /// Type icons created once when the class loads and shared by all instances; the first load
        /// stage picks one for dat.Img by asset type.
        /// </summary>
        private static BitmapFrame audioImg = BitmapFrame.Create(new Uri(GalsaVia.GarsavelIconResources.GarsavelAudioAssetPath));
        private static BitmapFrame videoImg = BitmapFrame.Create(new Uri(GalsaVia.GarsavelIconResources.GarsavelPropVideoPath));
        private static BitmapFrame stillImg = BitmapFrame.Create(new Uri(GalsaVia.GarsavelIconResources.GarsavelPropPhotoPath));

        /// <summary>
        /// Sets the resource culture first, so the labels read into names below come out in the new
        /// language. It then keeps the longest one for the column width measured later.
        /// </summary>
        public void SetCulture(CultureInfo cultrue)
        {
            global::JalveRio.Properties.Resources.Culture = cultrue;

            string[] names ={   global::JalveRio.Properties.Resources.RES_v03_strClipName,
                                global::JalveRio.Properties.Resources.RES_strMaker,
                                global::JalveRio.Properties.Resources.RES_strModel,
                                global::JalveRio.Properties.Resources.RES_v02_strArtist,
                                global::JalveRio.Properties.Resources.RES_v03_strFrameRate,};
            {
                EditItemMaxString = string.Empty;
                foreach (string name in names)
                {
                    // With <= a later label of equal length replaces an earlier one; for lengths
                    // 9, 5, 5, 6 and 9 the last label is kept.
                    if (EditItemMaxString.Length <= name.Length)
                    {
                        EditItemMaxString = name;
                    }
                }
            }
        }

        /// <summary>
        /// Binding source for the XAML, made the DataContext in the constructor; background work
        /// items write its properties directly.
        /// </summary>
        PropertyData dat = new PropertyData();
        /// <summary>
        /// SetCulture runs right after InitializeComponent, so EditItemMaxString is ready before
        /// any load measures it.
        /// </summary>
        public LrdPropertiesMain(CultureInfo culture)
        {
            InitializeComponent();
            SetCulture(culture);
            DataContext = dat;
            // The three metadata boxes share their handlers; GetMetaDataId later tells them apart
            // by reference and maps each to its metadata ID.
            List<LrdAutoCompleteBox> Metaedit = new List<LrdAutoCompleteBox>() { MakerEdit, ModelEdit, ArtistEdit };
            foreach (LrdAutoCompleteBox edit in Metaedit)
            {
                edit.LostFocus += new RoutedEventHandler(LostFocusTextBox);
                edit.GotFocus += new RoutedEventHandler(GotFocusTextBox);
                edit.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(Edit_KeyDown);
                // ContainedFilter is added to whatever filter the box already has, giving
                // substring matching for suggestions.
                edit.TextFilter = edit.TextFilter + ContainedFilter;
            }
            // The clip name box saves through LostClipTextBox and has no got-focus handler, so it
            // gets no suggestion list here.
            ClipEdit.LostFocus += new RoutedEventHandler(LostClipTextBox);
            ClipEdit.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(Edit_KeyDown);
        }
        /// <summary>
        /// Return or F2 commits the edit without moving focus, by calling the handler lost focus
        /// would call. The clip box goes to LostClipTextBox; the others go to LostFocusTextBox,
        /// which maps the sender to a metadata ID.
        /// </summary>
        void Edit_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.F2)
            {
                if (sender.Equals(ClipEdit))
                {
                    this.LostClipTextBox(ClipEdit, null);
                }
                else
                {
                    this.LostFocusTextBox(sender, (RoutedEventArgs)null);
                }
            }
        }
        /// <summary>
        /// Collects the suggestion list for one metadata kind. It takes every tag whose name is the
        /// string form of metaID and puts their values into a SortedSet, so duplicates collapse and
        /// entries come out sorted. It queries GD.DB, not db, and SetAutoCompleteItemsSource calls
        /// it from a background task.
        /// </summary>
        private SortedSet<String> CreateTagList(CtsMetaDataId metaID)
        {
            string tagName = LrdStringConvert.GetMetaDataIDString(metaID);
            SortedSet<String> lists = new SortedSet<String>();
            using (ILrdTagCriteriaCreator tComp = this.GD.DB.GetTagCriteriaCreator())
            using (ILrdTagCriteria tg = tComp.Name(tagName))
            using (ILrdTagIDVector tags = GD.DB.GetTagIDs(tg))
            {
                foreach (LrdTagID tag in tags)
                {
                    using (ILrdAssetTag iatag = this.GD.DB.GetTag(tag))
                    {
                        lists.Add(iatag.GetValue());
                    }
                }
            }
            return lists;
        }

        /// <summary>
        /// Case-insensitive substring match used as a suggestion filter. An empty search accepts
        /// every value; otherwise "can" accepts "Canon" but not "Nikon".
        /// </summary>
        private bool ContainedFilter(string serch, string value)
        {
            if (serch != string.Empty)
            {
                if (value.ToLower().IndexOf(serch.ToLower()) == -1)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Hands out the live selection list, not a copy.
        /// </summary>
        public List<LrdAssetID> getCurrentList { get { return this.InputAssets; } }
        /// <summary>
        /// Lets a caller commit a comment that is still being typed, by running the lost-focus
        /// handler while CommentBox has focus.
        /// </summary>
        public void CheckForcusControl()
        {
            if (CommentBox.IsFocused)
            {
                this.CommentBox_LostFocus(CommentBox, null);
            }
        }
        /// <summary>
        /// Number of selected assets as LoadedControl sees it: 1 picks the single-asset path, and
        /// any other value, 0 included, picks the multi-asset path.
        /// </summary>
        int assetCount = 1;
        /// <summary>
        /// True when the selection comes from GD.DB. Share links, albums, tags, maker, model and
        /// artist, the comment and the import rows are loaded only then.
        /// </summary>
        bool bDefaultDB = true;
        /// <summary>
        /// Entry point for a new selection. A null _db means GD.DB; another database replaces db
        /// only when its hash code differs from the current one's. The method then resets state,
        /// makes its own ID copy when exactly one asset is given, and starts LoadedControl, which
        /// returns here at its first await.
        /// </summary>
        public void SetAssetIDs(List<LrdAssetID> ids, ILrdContentDB _db)
        {
            if (_db == null)
            {
                // default db
                db = GD.DB;
                bDefaultDB = true;
            }
            else
            {
                // Hash codes decide whether the passed database counts as new; with an equal hash
                // code, db and bDefaultDB keep their values.
                if (db == null || db.GetHashCode() != _db.GetHashCode())
                {
                    db = null;
                    db = _db;
                    this.bDefaultDB = false;
                }
            }
            bImport = false;
            InputAssets = ids;
            assetCount = 1;
            if (assetId != null) assetId.Dispose();
            assetId = null;
            // Clearing the suggestion lists makes GotFocusTextBox load them again for the new
            // selection on the next focus.
            MakerEdit.ItemsSource = null;
            ModelEdit.ItemsSource = null;
            ArtistEdit.ItemsSource = null;

            // An empty list leaves assetCount at 0, which LoadedControl treats like several
            // assets. The one-asset ID copy made here is owned and disposed by this control, not
            // by the caller.
            if (ids.Count == 1)
            {
                // single asset
                assetId = new LrdAssetID(ids[0].id);
            }
            else
            {
                assetCount = ids.Count;
            }
            // Loading starts only after InputAssets, assetId and assetCount are all set, because
            // LoadedControl reads them.
            LoadedControl();
        }

        /// <summary>
        /// Stops any load and resets both state and UI to empty. Cancellation, null-reference and
        /// aggregate exceptions raised by the stop are swallowed.
        /// </summary>
        public void HideProperties()
        {
            if (this.source != null)
            {
                try
                {
                    this.sStop();
                }
                catch (OperationCanceledException)
                { }
                catch (NullReferenceException)
                { }
                catch (AggregateException)
                { }

            }
            // Clears the caller's list too, since InputAssets holds the same object.
            if (InputAssets != null)
                InputAssets.Clear();
            if (assetId != null) assetId.Dispose();
            assetId = null;

            // Resets the bound values first, then hides the multi block and system rows and
            // empties every generated panel.
            dat.ClearItem();
            MultiAsset.Visibility = Visibility.Hidden;
            dat.bSystem = Visibility.Collapsed;
            CommentBox.Text = "";
            AlbumContent.Text = "";
            AlbumContent.ToolTip = null;
            ShareColumn.Children.Clear();
            TagWrapPanel.Children.Clear();
            preStackDetail.Children.Clear();
            stackDetail.Children.Clear();
            stackDetailValue.Children.Clear();
            DetailExpand.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Releases only the token source; the ID copies are released in SetAssetIDs and
        /// HideProperties.
        /// </summary>
        public void Dispose()
        {
            if (source != null)
            {
                source.Dispose();
            }
        }
        /// <summary>
        /// Removes work items still queued on the shared scheduler, passes their count to
        /// GD.CdeDec, then cancels the token so a running item stops at its next check. It does not
        /// wait for that item.
        /// </summary>
        public void sStop()
        {
            if (source != null)
            {
                // The count returned by Cancel goes to GD.CdeDec only when it is above zero.
                int sRemoved = proptsche.Cancel();
                if (sRemoved > 0)
                {
                    GD.CdeDec(sRemoved);
                }
                source.Cancel();
            }
        }
        /// <summary>
        /// Works like sStop, but then blocks the caller until the scheduler's current task ends.
        /// Cancellation and aggregate exceptions from that wait are swallowed.
        /// </summary>
        public void StopWait()
        {
            if (source != null)
            {
                int sRemoved = proptsche.Cancel();
                if (sRemoved > 0)
                {
                    GD.CdeDec(sRemoved);
                }
                source.Cancel();
                // Read after Cancel, so this is the item already running, which removing queued
                // items cannot stop.
                Task backGround = proptsche.CurrentTask;
                try
                {
                    if (backGround != null)
                    {
                        backGround.Wait();
                    }
                }
                catch (AggregateException)
                {
                }
                catch (OperationCanceledException)
                {
                }
            }
        }
        /// <summary>
        /// Saves the expander state into the layout settings when the control unloads; IsExpand
        /// lets the host set it again.
        /// </summary>
        private void prop_unloaded(object sender, RoutedEventArgs e)
        {
            ((Days.LrdGlobalDataName.LayoutSetting)GD[Days.LrdConstant.LrdGlobalConst.LayoutSetting]).Properties_Expand = DetailExpand.IsExpanded;
        }

        public bool IsExpand
        {
            get
            {
                return this.DetailExpand.IsExpanded;
            }
            set
            {
                this.DetailExpand.IsExpanded = value;
            }
        }
        /// <summary>
        /// Chooses the display for the selection. For one asset it sets visibility by bImport and
        /// bDefaultDB, cancels the previous load, creates a new token source and awaits
        /// LoadedControl_sub. For several it shows the count and queues the total-size calculation.
        /// Because it is async void, it returns to SetAssetIDs at the first await, and the bare
        /// catch swallows exceptions from the sub.
        /// </summary>
        private async void LoadedControl()
        {
            if (assetCount == 1)
            {
                // one item
                dat.ClearItem();
                BasicInfo.Visibility = Visibility.Visible;
                MultiAsset.Visibility = Visibility.Hidden;
                PropDetail.Visibility = Visibility.Visible;
                DetailExpand.Visibility = Visibility.Visible;
                // With a non-default database the system rows collapse, but videoBase keeps its
                // previous visibility; only bImport collapses it.
                if (bImport || !bDefaultDB)
                {
                    dat.bSystem = Visibility.Collapsed;
                    if (bImport)
                    {
                        videoBase.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    videoBase.Visibility = Visibility.Visible;
                    FrameSizeValue.Visibility = Visibility.Visible;
                    dat.bSystem = Visibility.Visible;
                }
                try
                {
                    // Same cancel sequence as sStop, so the previous load's queued items are
                    // dropped before new ones are queued; the old source is replaced, not
                    // disposed.
                    if (source != null)
                    {
                        int sRemoved = proptsche.Cancel();
                        if (sRemoved > 0)
                        {
                            GD.CdeDec(sRemoved);
                        }
                        source.Cancel();
                    }
                    // A fresh source per load, so the token passed below belongs to this load
                    // alone and the next load can cancel it.
                    System.Threading.CancellationTokenSource cs = new System.Threading.CancellationTokenSource();
                    source = cs;

                    try
                    {
                        await LoadedControl_sub(this.source.Token);
                    }
                    catch
                    { }
                }
                catch (ApplicationException)
                { }
                catch (OperationCanceledException)
                { }
            }
            else
            {
                // multiple
                PropDetail.Visibility = Visibility.Hidden;
                // Several assets: the detail block is hidden, and an import selection shows
                // nothing of the multi block either.
                if (bImport)
                {
                    MultiAsset.Visibility = Visibility.Hidden;
                }
                else
                {
                    FrameSizeValue.Visibility = Visibility.Visible;
                    MultiAsset.Visibility = Visibility.Visible;
                    BasicInfo.Visibility = Visibility.Hidden;
                    dat.AssetCount = assetCount.ToString();
                    // The total size runs on the same one-slot scheduler with a new vector built
                    // from InputAssets, which UpdateTotalSize disposes. No token is passed, so
                    // this item has no cancellation check of its own.
                    await GD.TaskStart(propfactory.StartNew(new Action<object>(UpdateTotalSize), new ILrdAssetIDVector(this.InputAssets)), "");
                }
            }
        }

        /// <summary>
        /// Work item for the total size of several assets: it asks db for the sum and writes it to
        /// dat.TotalSize as formatted text. On a database error TotalSize keeps its previous value.
        /// </summary>
        private void UpdateTotalSize(object arg)
        {
            using (ILrdAssetIDVector ids = arg as ILrdAssetIDVector)
            {
                try
                {
                    ulong size = db.GetTotalSize(ids);
                    dat.TotalSize = Days.LrdUtility.LrdFileOperation.SizeToString(size);
                }
                catch (ILrdCoreException)
                { }
                catch (ApplicationException)
                { }
            }
        }

        /// <summary>
        /// Work item that opens the asset whose ID arrives boxed as a ulong. The temporary ID is
        /// disposed here; the returned asset belongs to the caller, and LoadedControl_sub disposes
        /// it in its finally.
        /// </summary>
        private ILrdAsset GetAssetFromId(object arg)
        {
            using (LrdAssetID id = new LrdAssetID((ulong)arg))
            {
                return db.GetAsset(id);
            }
        }

        /// <summary>
        /// Lets the host set the displayed star count without a database write.
        /// </summary>
        public void UpdateFavorite(Int32 n)
        {
            dat.MyFavoriteCount = n;
            return;
        }

        /// <summary>
        /// Recomputes the duration of the single shown asset. Since GetDurationString asks
        /// IsDropFrame, calling this after that answer changes refreshes the time code format. An
        /// empty result keeps the old Duration, and nothing happens while several assets are
        /// selected.
        /// </summary>
        public void UpdateTimecode()
        {
            if (this.assetId == null)
                return;

            using (LrdAssetID tId = new LrdAssetID(this.assetId.id))
            using (ILrdAsset tAsset = db.GetAsset(tId))
            using (ILrdMedia tMedia = DaysCore.CreateMedia(tAsset))
            {
                if (tMedia != null)
                {
                    using (ICtsVideoInfo vinfo = tMedia.GetVideoInfo())
                    using (ICtsAudioInfo ainfo = tMedia.GetAudioInfo())
                    {
                        string durationString = GetDurationString(vinfo, ainfo);
                        if (!string.IsNullOrEmpty(durationString))
                        {
                            dat.Duration = durationString;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Video info is preferred: with a nonzero frame rate numerator, DaysCore converts the
        /// total frame count to a time code, drop-frame when the host says so. Audio info is used
        /// only when vinfo is null and gives hh:mm:ss.cc from the sample count and sample rate. A
        /// zero numerator, a core error or two null arguments give an empty string.
        /// </summary>
        private string GetDurationString(ICtsVideoInfo vinfo, ICtsAudioInfo ainfo)
        {
            string durationString = String.Empty;
            if (vinfo != null)
            {
                try
                {
                    using (CtsFraction rate = vinfo.GetFrameRate())
                    {
                        if (rate.nNumerator != 0)
                        {
                            bool tIsDrop = false;
                            // Without a host callback the time code is built as non-drop-frame.
                            if (IsDropFrame != null)
                                tIsDrop = IsDropFrame();

                            durationString = DaysCore.ConvertFrame2TimeCodeString(vinfo.GetTotalFrames(), vinfo, tIsDrop);
                        }
                    }
                }
                catch (ILrdCoreException)
                {
                }
                catch (NullReferenceException)
                { }
            }
            else if (ainfo != null)
            {
                // Doubles keep the fraction: 1,000,000 samples at 48,000 per second give 20.8333
                // seconds.
                double temp = (double)ainfo.GetTotalSamples() / (double)ainfo.GetSamplesPerSec();
                // A TimeSpan tick is 100 ns, so seconds times 10,000,000 gives ticks; 20.8333 s
                // becomes 208,333,333 ticks.
                System.TimeSpan te = new System.TimeSpan((long)(temp * 10000000));
                // Hundredths come from milliseconds divided by 10, so the example reads
                // 00:00:20.83. TimeSpan.Hours excludes whole days, so only the hours within a day
                // appear.
                durationString = te.Hours.ToString("00") + ":" + te.Minutes.ToString("00") + ":" + te.Seconds.ToString("00") + "." + (te.Milliseconds / 10).ToString("00");
            }
            return durationString;
        }
        /// <summary>
        /// Adds the dropped assets to the album; the album line is updated when the shown asset was
        /// one of those the album took.
        /// </summary>
        public void AddAsset(LrdAlbumID albumId, ulong[] ids)
        {
            using (ILrdAssetIDVector vec = new ILrdAssetIDVector())
            using (ILrdAssetAlbum album = this.GD.DB.GetAlbum(albumId))
            {
                // Each dropped ID is wrapped in a new LrdAssetID and added to the vector handed to
                // the album.
                foreach (ulong id in ids)
                    vec.Add(new LrdAssetID(id));
                // AddAssets returns the IDs the album actually took; UpdateAlbum refreshes the
                // album line only if the shown asset is among them.
                using (ILrdAssetIDVector added = album.AddAssets(vec))
                    UpdateAlbum(added);
            }
        }

        /// <summary>
        /// Refreshes the album line when exactly one asset is shown and it appears in list. Album
        /// names are read from GD.DB, joined with ", " and trimmed of the trailing separator, and
        /// the result is set on the UI thread.
        /// </summary>
        public void UpdateAlbum(ILrdAssetIDVector list)
        {
            if (this.InputAssets.Count == 1)
            {
                LrdAssetID assetID = list.FirstOrDefault(p => p == this.InputAssets[0]);
                if (assetID != null)
                {
                    string text = string.Empty;
                    using (ILrdAsset _a = this.GD.DB.GetAsset(assetID))
                    using (ILrdAlbumIDVector albums = _a.GetAlbumIDs())
                    {
                        foreach (LrdAlbumID id in albums)
                        {
                            using (ILrdAssetAlbum album = this.GD.DB.GetAlbum(id))
                            {
                                text += album.GetName() + ", ";
                            }
                        }
                        // Names Trip and Family build "Trip, Family, ", which the two trims turn
                        // into "Trip, Family".
                        text = text.TrimEnd(' ').TrimEnd(',');

                        // BeginInvoke lets this method run from a worker thread; the lambda
                        // captures the finished text.
                        this.Dispatcher.BeginInvoke((Action)(() => AlbumContent.Text = text));
                    }
                }
            }
        }

        /// <summary>
        /// Loads the single shown asset in stages. Each stage is a lambda queued on the one-slot
        /// scheduler through GD.TaskStart and awaited, so the UI code after each await sees that
        /// stage's results. Every queued stage after the asset fetch checks ct, and a true Item1 or
        /// a null result ends the load. Order: asset, basic info and visibility, then for the
        /// default database share links, albums, tags, maker/model/artist and comment, then the
        /// file path, for the default database the import rows, and last the metadata. The finally
        /// disposes the asset on every path.
        /// </summary>
        private async Task LoadedControl_sub(System.Threading.CancellationToken ct)
        {
            // Nothing to load while several or no assets are selected.
            if (assetId == null)
                return;

            // The asset is opened on the scheduler too, so it queues behind any work still running
            // there.
            Tuple<bool, ILrdAsset> assetResult = await GD.TaskStart(
                propfactory.StartNew(new Func<object, ILrdAsset>(GetAssetFromId), assetId.id), "");
            ILrdAsset _a = assetResult.Item2;
            try
            {
                // A missing asset ends the load; the finally then has nothing to dispose.
                if (_a == null)
                    return;
                // Resets the new-tag flag and the copied detail text so nothing from the previous
                // asset carries over.
                bCreating = false;
                exif = null;

                // first stage
                float frameRate = 0f;
                // frameRate is written inside the first work item and read after its await to fill
                // FrameRateForSeq.
                try
                {
                    Tuple<bool, Tuple<Visibility, Visibility>> tvt = await GD.TaskStart(
                        propfactory.StartNew(new Func<object, Tuple<Visibility, Visibility>>((arg) =>
                        {
                            // Returning null here, as at every check in this lambda, makes the
                            // test after the await end the load.
                            if (ct.IsCancellationRequested)
                                return null;
                            // Defaults: the video block is shown and the frame size row stays
                            // hidden until a size is found.
                            Visibility videoVisibility = Visibility.Visible;
                            Visibility frameSizeVisibility = Visibility.Collapsed;
                            ILrdAsset asset = arg as ILrdAsset;
                            ILrdAssetReader reader = asset as ILrdAssetReader;
                            LrdAssetType assetType = reader.GetAssetType();
                            // Any type other than audio or video gets the still icon.
                            if (assetType == LrdAssetType.AUDIO)
                                dat.Img = audioImg;
                            else if (assetType == LrdAssetType.Video)
                                dat.Img = videoImg;
                            else
                                dat.Img = stillImg;

                            // Only still sequences show the editable frame rate row.
                            if (reader.GetClipType() == LrdClipType.ClipType_Still_Sequence)
                                dat.bSequence = Visibility.Visible;
                            else
                                dat.bSequence = Visibility.Collapsed;

                            using (ILrdMedia tMedia = DaysCore.CreateMedia(asset))
                            {
                                if (ct.IsCancellationRequested)
                                    return null;
                                if (tMedia != null)
                                {
                                    using (ILrdMediaSource mediaSource = tMedia.GetMediaSource())
                                    {
                                        // The media source name is preferred for the file name;
                                        // the asset name is used when there is no source.
                                        if (mediaSource != null)
                                            dat.FileName = mediaSource.GetSourceName();
                                        else
                                            dat.FileName = reader.GetName();
                                    }
                                    if (ct.IsCancellationRequested)
                                        return null;
                                    using (ILrdAssetTime lastWrite = reader.GetLastWriteDate())
                                    {
                                        dat.ModTime = lastWrite.GetTimeString();
                                    }
                                    // Shoot date and its edited flag are filled from this worker
                                    // thread.
                                    UpdateShootDateTime(asset);
                                    dat.MyFavoriteCount = reader.GetFavorite();
                                    dat.ClipName = reader.GetName();
                                    if (ct.IsCancellationRequested)
                                        return null;

                                    using (ICtsVideoInfo vinfo = tMedia.GetVideoInfo())
                                    {
                                        if (ct.IsCancellationRequested)
                                            return null;
                                        // Missing video info sends the asset down the audio
                                        // branch.
                                        if (vinfo != null)
                                        {
                                            // A frame size metadata item is shown as width x
                                            // height, for example 1920 x 1080, and makes its row
                                            // visible.
                                            CtsMetaData sizeMeta = tMedia.GetMetadata(CtsMetaDataId.CtsMetaDataId_FrameSize);
                                            if (sizeMeta != null)
                                            {
                                                using (SIZE tSize = sizeMeta.GetSIZE())
                                                {
                                                    dat.FrameSize = tSize.cx.ToString() + " x " + tSize.cy.ToString();
                                                    frameSizeVisibility = Visibility.Visible;
                                                }
                                            }
                                            try
                                            {
                                                using (CtsFraction rate = vinfo.GetFrameRate())
                                                {
                                                    if (rate.nNumerator != 0)
                                                    {
                                                        dat.Duration = GetDurationString(vinfo, null);
                                                        // A rate of 30000/1001 gives about 29.97.
                                                        frameRate = (float)rate.nNumerator / (float)rate.nDenominator;
                                                        // Interlaced material shows double the frame rate,
                                                        // so 29.97 appears as "59.94". With the ##.00
                                                        // format, a rate under 1 such as 0.5 prints as
                                                        // ".50".
                                                        if (vinfo.GetFieldOrder() == CtsField.CtsFieldProgressive)
                                                            dat.FrameRate = frameRate.ToString("##.00");
                                                        else
                                                            dat.FrameRate = (2f * frameRate).ToString("##.00");

                                                        // Field orders other than the three named leave
                                                        // FieldOrder as ClearItem left it.
                                                        CtsField field = vinfo.GetFieldOrder();
                                                        if (field == CtsField.CtsFieldProgressive)
                                                            dat.FieldOrder = global::JalveRio.Properties.Resources.RES_strProgressive;
                                                        else if (field == CtsField.CtsFieldLower)
                                                            dat.FieldOrder = global::JalveRio.Properties.Resources.RES_strLower;
                                                        else if (field == CtsField.CtsFieldUpper)
                                                            dat.FieldOrder = global::JalveRio.Properties.Resources.RES_strUpper;
                                                        dat.videostream = vinfo.GetVideoFormat();
                                                        videoVisibility = Visibility.Visible;
                                                    }
                                                    else
                                                    {
                                                        // A zero numerator, like a core error below, hides
                                                        // the video block.
                                                        videoVisibility = Visibility.Collapsed;
                                                    }
                                                }
                                            }
                                            catch (ILrdCoreException)
                                            {
                                                videoVisibility = Visibility.Collapsed;
                                            }
                                        }
                                        else
                                        {
                                            using (ICtsAudioInfo ainfo = tMedia.GetAudioInfo())
                                            {
                                                if (ct.IsCancellationRequested)
                                                    return null;
                                                if (ainfo != null)
                                                {
                                                    // Audio-only assets reuse the frame size row for the
                                                    // sample rate, for example 48000 followed by the Hz
                                                    // label, and the frame rate row for the channel
                                                    // count; the field order is blanked.
                                                    dat.Duration = GetDurationString(null, ainfo);
                                                    dat.FrameSize = ainfo.GetSamplesPerSec() + global::JalveRio.Properties.Resources.RES_v03_strHz;
                                                    frameSizeVisibility = Visibility.Visible;
                                                    dat.FrameRate = ainfo.GetChannels() + global::JalveRio.Properties.Resources.RES_v03_strCh;
                                                    dat.FieldOrder = string.Empty;
                                                    videoVisibility = Visibility.Visible;
                                                }
                                                else
                                                {
                                                    videoVisibility = Visibility.Collapsed;
                                                }
                                            }
                                        }
                                    }
                                    // The audio format is read for any media that has audio info,
                                    // video included.
                                    using (ICtsAudioInfo ainfo = tMedia.GetAudioInfo())
                                    {
                                        if (ainfo != null)
                                            dat.audiostream = ainfo.GetAudioFormat();
                                    }
                                    // The size is shown as the raw number from GetDataSize, with
                                    // no unit formatting.
                                    dat.FileSize = reader.GetDataSize().ToString();
                                }
                                else
                                {
                                    // Without a media object the video block is hidden; the icon
                                    // and sequence flag set above stay.
                                    videoVisibility = Visibility.Collapsed;
                                }
                            }
                            if (ct.IsCancellationRequested)
                                return null;
                            return new Tuple<Visibility, Visibility>(videoVisibility, frameSizeVisibility);
                        }), _a, ct),
                        System.Reflection.MethodBase.GetCurrentMethod().Name);

                    // A null tuple, a true Item1 or a null inner result ends the load here, before
                    // any UI is touched.
                    if (tvt == null || tvt.Item1 || tvt.Item2 == null)
                        return;
                    // Visibilities computed on the worker are applied here, after the await.
                    videoBase.Visibility = tvt.Item2.Item1;
                    FrameSizeValue.Visibility = tvt.Item2.Item2;
                    // The sequence rate box gets two decimals in the current culture, for example
                    // 29.97.
                    if (dat.bSequence == Visibility.Visible)
                        this.FrameRateForSeq.Text = string.Format("{0:F2}", frameRate);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (ApplicationException)
                {
                    return;
                }

                // UpdateUpload_Main is async void and not awaited. Its work item is queued ahead
                // of the album stage, and its buttons appear whenever that item completes. Outside
                // the default database the share column is just emptied.
                if (bDefaultDB)
                    this.UpdateUpload_Main((_a as ILrdAssetReader).GetID(), ct);
                else
                    this.ShareColumn.Children.Clear();

                try
                {
                    // The font of a default TextBlock is used to measure EditItemMaxString; that
                    // width plus 6 caps the label column of MakerStack, so a 90-pixel label allows
                    // 96.
                    TextBlock measure = new TextBlock();
                    var editText = new System.Windows.Media.FormattedText(
                                        EditItemMaxString,
                                        System.Globalization.CultureInfo.CurrentUICulture,
                                        System.Windows.FlowDirection.LeftToRight,
                                        new System.Windows.Media.Typeface(measure.FontFamily, measure.FontStyle, measure.FontWeight, measure.FontStretch),
                                        measure.FontSize,
                                        System.Windows.Media.Brushes.Black);
                    this.MakerStack.ColumnDefinitions[0].MaxWidth = editText.Width + 6;
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (ILrdCoreException)
                {
                    return;
                }
                catch (ApplicationException)
                {
                    return;
                }

                // second stage
                try
                {
                    // Album names come from GD.DB and are shown only for the default database.
                    if (bDefaultDB)
                    {
                        Tuple<bool, string> album = await this.GD.TaskStart(this.propfactory.StartNew(
                            new Func<object, string>((arg) =>
                            {
                                if (ct.IsCancellationRequested)
                                    return null;
                                // The asset and database travel as one tuple because the factory
                                // passes a single state object.
                                var t = arg as Tuple<ILrdAsset, ILrdContentDB>;
                                string temp = string.Empty;
                                using (ILrdAlbumIDVector albums = t.Item1.GetAlbumIDs())
                                {
                                    foreach (LrdAlbumID id in albums)
                                    {
                                        using (ILrdAssetAlbum albumItem = t.Item2.GetAlbum(id))
                                        {
                                            temp += albumItem.GetName() + ", ";
                                        }
                                    }
                                }
                                // Joined and trimmed as in UpdateAlbum, so "A, B, " becomes "A,
                                // B".
                                string string0 = temp.TrimEnd(' ');
                                string0 = string0.TrimEnd(',');
                                return string0;
                            }), new System.Tuple<ILrdAsset, ILrdContentDB>(_a, GD.DB), ct),
                            "Prop_Album");
                        // An empty name list is still shown, which clears the box, and it removes
                        // the tooltip.
                        if (album == null || album.Item2 == null || album.Item1)
                            return;
                        this.AlbumContent.Text = album.Item2;
                        this.AlbumContent.ToolTip = string.IsNullOrEmpty(album.Item2) ? null : album.Item2;
                    }
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (ILrdCoreException)
                {
                    return;
                }

                try
                {
                    if (bDefaultDB)
                    {
                        // Rebuilds the tag labels; false means the tag stage was stopped, which
                        // ends the load.
                        bool isSuccessful = await this.UpdateTag((_a as ILrdAssetReader).GetID(), ct);
                        if (!isSuccessful)
                            return;

                        // Tag IDs for maker, model and artist in that order; a slot stays 0 when
                        // the asset has no such tag.
                        ulong[] ids = new ulong[3];
                        bool canceled = await GD.TaskStart(this.propfactory.StartNew(new Action<object>((arg) =>
                        {
                            if (ct.IsCancellationRequested)
                                return;
                            var t = arg as Tuple<ILrdAsset, ILrdContentDB>;
                            // A criterion for this asset's own tags. Combined by And with each
                            // name criterion below, it finds only tags that are both on the asset
                            // and of that kind.
                            using (ILrdTagIDVector tagIds = t.Item1.GetTagIDs())
                            using (ILrdTagCriteriaCreator creator = t.Item2.GetTagCriteriaCreator())
                            using (ILrdTagCriteria idCrit = creator.TagIDs(tagIds))
                            {
                                // If several tags match, the first one is shown and its ID kept.
                                using (ILrdTagCriteria nameCrit = creator.Name("CtsMetaDataId_323"))
                                using (ILrdTagCriteria andCrit = creator.And(nameCrit, idCrit))
                                using (ILrdTagIDVector found = t.Item2.GetTagIDs(andCrit))
                                {
                                    if (found.Count > 0)
                                    {
                                        using (ILrdAssetTag tag = t.Item2.GetTag(found[0]))
                                        {
                                            dat.Maker = tag.GetValue();
                                            ids[0] = tag.GetID().id;
                                        }
                                    }
                                    else
                                    {
                                        dat.Maker = string.Empty;
                                    }
                                }
                                if (ct.IsCancellationRequested)
                                    return;
                                using (ILrdTagCriteria nameCrit = creator.Name("CtsMetaDataId_324"))
                                using (ILrdTagCriteria andCrit = creator.And(nameCrit, idCrit))
                                using (ILrdTagIDVector found = t.Item2.GetTagIDs(andCrit))
                                {
                                    if (found.Count > 0)
                                    {
                                        using (ILrdAssetTag tag = t.Item2.GetTag(found[0]))
                                        {
                                            dat.Model = tag.GetValue();
                                            ids[1] = tag.GetID().id;
                                        }
                                    }
                                    else
                                    {
                                        dat.Model = string.Empty;
                                    }
                                }
                                if (ct.IsCancellationRequested)
                                    return;
                                using (ILrdTagCriteria nameCrit = creator.Name("CtsMetaDataId_308"))
                                using (ILrdTagCriteria andCrit = creator.And(nameCrit, idCrit))
                                using (ILrdTagIDVector found = t.Item2.GetTagIDs(andCrit))
                                {
                                    if (found.Count > 0)
                                    {
                                        using (ILrdAssetTag tag = t.Item2.GetTag(found[0]))
                                        {
                                            dat.Artist = tag.GetValue();
                                            ids[2] = tag.GetID().id;
                                        }
                                    }
                                    else
                                    {
                                        dat.Artist = string.Empty;
                                    }
                                }
                                // Pauses the worker for 100 ms before the item ends; with a single
                                // slot, later queued items wait that long too.
                                System.Threading.Thread.Sleep(100);
                            }
                        }), new System.Tuple<ILrdAsset, ILrdContentDB>(_a, GD.DB), ct),
                            "Prop_Tag2");
                        // A stopped tag read ends the load before the boxes get IDs.
                        if (canceled)
                            return;
                        // A boxed ulong ID in each box's Tag tells LostFocusTextBox which tag to
                        // replace; 0 makes it create a new one.
                        this.MakerEdit.Tag = ids[0];
                        this.ModelEdit.Tag = ids[1];
                        this.ArtistEdit.Tag = ids[2];

                        // Comment
                        Tuple<bool, string> comment = await this.GD.TaskStart(this.propfactory.StartNew(
                            new Func<object, string>((arg) =>
                            {
                                if (ct.IsCancellationRequested)
                                    return null;
                                var asset = arg as ILrdAsset;
                                return (asset as ILrdAssetReader).GetComment();
                            }), _a, ct),
                            "Prop_Comment");
                        // Comment stage: the text is set under the same lock that
                        // CommentBox_LostFocus takes.
                        if (comment == null || comment.Item2 == null || comment.Item1)
                            return;
                        lock (this.CommentBox)
                        {
                            this.CommentBox.Text = comment.Item2;
                            // CommentBox.Tag holds its own copy of the shown asset's ID, so the
                            // previous copy is disposed before a new one is stored.
                            if (CommentBox.Tag != null && CommentBox.Tag is LrdAssetID)
                            {
                                (CommentBox.Tag as LrdAssetID).Dispose();
                            }
                            // assetId can be null by now if HideProperties ran during the await;
                            // then no ID is stored.
                            if (assetId != null)
                                CommentBox.Tag = new LrdAssetID(assetId.id);
                        }
                    }

                    // FileURI
                    Tuple<bool, string> uri = await GD.TaskStart(this.propfactory.StartNew(
                        new Func<object, string>((arg) =>
                        {
                            if (ct.IsCancellationRequested)
                                return null;
                            var asset = arg as ILrdAsset;
                            // DaysCore turns the stored URI into a file path; this stage runs for
                            // any database.
                            string temp = (asset as ILrdAssetReader).GetURI();
                            return
                                DaysCore.ConvertURIToFilePath(temp, false);
                        }), _a, ct),
                        "Prop_URI");
                    if (uri == null || uri.Item2 == null || uri.Item1)
                        return;

                    // The detail stacks are cleared only now, so the previous asset's rows stay
                    // visible until the path is known.
                    this.preStackDetail.Children.Clear();
                    this.stackDetail.Children.Clear();
                    this.stackDetailValue.Children.Clear();
                    // The path link appears only for a non-empty path.
                    if (!string.IsNullOrEmpty(uri.Item2))
                    {
                        LrdLinkString str = new LrdLinkString();
                        str.SetPath(uri.Item2);
                        str.Margin = new System.Windows.Thickness(0, 0, 0, -3);
                        this.preStackDetail.Children.Add(str);
                    }
                    // Theme brushes are resolved by hand through ProvideValue, because these
                    // elements are built in code.
                    DynamicResourceExtension textboder = new DynamicResourceExtension("Brush-Foreground-Default"),
                                            backborder = new DynamicResourceExtension("Brush-List-Border-Default");

                    if (bDefaultDB)
                    {
                        // FileName
                        Tuple<bool, string> importName = await GD.TaskStart(this.propfactory.StartNew(
                            new Func<object, string>((arg) =>
                            {
                                if (ct.IsCancellationRequested)
                                    return null;
                                var asset = arg as ILrdAsset;
                                return
                                    (asset as ILrdAssetReader).GetImportName();
                            }), _a, ct),
                            "Prop_ImportName");
                        if (importName == null || importName.Item2 == null || importName.Item1)
                            return;
                        // The import name row gets a top and a bottom border; the import date row
                        // below has only a bottom one and sits under it.
                        if (!string.IsNullOrEmpty(importName.Item2))
                        {
                            string name = global::JalveRio.Properties.Resources.RES_v03_strImportedName;
                            Border bd1 = new Border();
                            bd1.BorderThickness = new System.Windows.Thickness(0d, 1, 0d, 1);
                            bd1.SetValue(Control.BorderBrushProperty, backborder.ProvideValue(new Days.LrdUtility.ServiceProvider()));
                            TextBlock tb1 = new TextBlock();
                            tb1.SetValue(Control.ForegroundProperty, textboder.ProvideValue(new Days.LrdUtility.ServiceProvider()));
                            tb1.Height = 24;
                            tb1.Padding = new System.Windows.Thickness(5, 5, 0, 5);
                            bd1.Child = tb1;
                            tb1.Text = name + " : " + importName.Item2;
                            this.preStackDetail.Children.Add(bd1);
                        }

                        Tuple<bool, string> importDate = await GD.TaskStart(this.propfactory.StartNew(
                            new Func<object, string>((arg) =>
                            {
                                if (ct.IsCancellationRequested)
                                    return null;
                                var asset = arg as ILrdAsset;
                                ILrdAssetTime t;
                                // A missing import date gives an empty string, which adds no row.
                                t = (asset as ILrdAssetReader).GetImportDate();
                                return
                                    t != null ? t.GetTimeString() : string.Empty;
                            }), _a, ct),
                            "Prop_ImportDate");
                        if (importDate == null || importDate.Item2 == null || importDate.Item1)
                            return;
                        if (!string.IsNullOrEmpty(importDate.Item2))
                        {
                            string name = global::JalveRio.Properties.Resources.RES_v03_strImportedDate;
                            Border bd1 = new Border();
                            bd1.BorderThickness = new System.Windows.Thickness(0d, 0d, 0d, 1);
                            bd1.SetValue(Control.BorderBrushProperty, backborder.ProvideValue(new Days.LrdUtility.ServiceProvider()));
                            TextBlock tb1 = new TextBlock();
                            tb1.SetValue(Control.ForegroundProperty, textboder.ProvideValue(new Days.LrdUtility.ServiceProvider()));
                            tb1.Height = 24;
                            tb1.Padding = new System.Windows.Thickness(5, 5, 0, 5);
                            bd1.Child = tb1;
                            tb1.Text = name + " : " + importDate.Item2;
                            this.preStackDetail.Children.Add(bd1);
                        }
                    }

                    // Metadata is read only while a single asset is still set; HideProperties
                    // clears assetId.
                    if (assetId != null)
                    {
                        // DisplayMeta builds the detail grid, the GPS button and the copyable text
                        // from _a.
                        await this.DisplayMeta(_a, ct);
                    }
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (ApplicationException)
                {
                    return;
                }
            }
            finally
            {
                // Disposes the asset on every exit, including early returns and cancellation.
                if (_a != null)
                { ((IDisposable)_a).Dispose(); }
            }
        }
        /// <summary>
        /// A string list whose Add skips values already present. Add hides List&lt;string&gt;.Add,
        /// so only calls made through this type, as in DisplayMeta, drop duplicates.
        /// </summary>
        private class listString : System.Collections.Generic.List<String>
        {
            internal void Add(string str)
            {
                if (!this.Contains(str))
                {
                    base.Add(str);
                }
            }
        }

        #region Controls Action
        /// <summary>
        /// A frame rate picked from the combo box is applied the same way as typed text.
        /// </summary>
        private void SelectionChanged_FrameRate(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0] is ComboBoxItem)
                {
                    ChangeFrameRate((e.AddedItems[0] as ComboBoxItem).Content as string);
                }
            }
        }
        /// <summary>
        /// Return commits the typed rate at once.
        /// </summary>
        private void KeyDown_FrameRate(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.LostKeyBoard_FrameRate(sender, e);
            }
        }
        private void LostKeyBoard_FrameRate(object sender, RoutedEventArgs e)
        {
            ChangeFrameRate(this.FrameRateForSeq.Text);
        }
        /// <summary>
        /// Applies a new frame rate to a still sequence. The text must parse as a float from 1 to
        /// 120; otherwise the box is reset to the stored rate. Unless the typed text equals the
        /// stored rate in two-decimal form, the new value goes to the host and to the bound rate.
        /// Example: stored 30000/1001 shows "29.97"; typing "25" sets "25.00"; typing "200" brings
        /// back "29.97".
        /// </summary>
        private void ChangeFrameRate(string newText)
        {
            try
            {
                if (newText == null)
                {
                    return;
                }
                // Uses the first selected asset. With none selected the index throws
                // ArgumentOutOfRangeException, which the catch below takes as an
                // ArgumentException.
                LrdAssetID assetID = this.InputAssets[0];
                using (ILrdAsset pAsset = GD.DB.GetAsset(assetID))
                using (CtsFraction frameRate = (pAsset as ILrdAssetReader).GetFrameRate())
                {
                    String text = string.Empty;
                    float newValue = 0;
                    try
                    {
                        newValue = float.Parse(newText);
                        // Out-of-range values take the same FormatException path as text that does
                        // not parse.
                        if (newValue > 120f || newValue < 1f)
                            throw new System.FormatException();
                        text = String.Format("{0:F2}", newValue);
                    }
                    catch (FormatException)
                    {
                        this.FrameRateForSeq.Text = String.Format("{0:F2}", ((float)frameRate.nNumerator / (float)frameRate.nDenominator));
                        return;
                    }
                    catch (OverflowException)
                    {
                        this.FrameRateForSeq.Text = String.Format("{0:F2}", ((float)frameRate.nNumerator / (float)frameRate.nDenominator));
                        return;
                    }
                    String currentText = String.Format("{0:F2}", ((float)frameRate.nNumerator / (float)frameRate.nDenominator));
                    // Compared with the raw typed text, so "29.97" counts as unchanged while
                    // "29.970" does not.
                    if (currentText == newText)
                    {
                        return;
                    }
                    this.FrameRateForSeq.Text = text;
                    // text is already in two-decimal form, and {0:F2} leaves a string argument as
                    // it is.
                    if (this.SetSequenceFrameRate != null)
                        this.SetSequenceFrameRate(assetID.id, String.Format("{0:F2}", text));
                    // dat.FrameRate uses ##.00, so 25 shows as "25.00".
                    dat.FrameRate = newValue.ToString("##.00");
                }
            }
            catch (NullReferenceException)
            { }
            catch (ApplicationException)
            {

            }
            catch (ArgumentException)
            {

            }
        }
        #endregion
        /// <summary>
        /// Refreshes share links and tags when the asset named by id_, a boxed ulong, is the first
        /// selected one; other IDs are ignored. Neither refresh can be cancelled, and the tag task
        /// is not awaited.
        /// </summary>
        public void UpdateUpload(object id_)
        {
            if (this.InputAssets.Count > 0)
            {
                ulong id = (ulong)id_;
                LrdAssetID _id = InputAssets[0];
                if (id != _id.id)
                {
                    return;
                }
                this.UpdateUpload_Main(_id, new CancellationToken());
                var tag = this.UpdateTag(_id, System.Threading.CancellationToken.None);
            }
        }

        /// <summary>
        /// Queues a work item that opens the asset by ID in GD.DB and, if it has tags, keeps only
        /// those of representation type Normal. After the await it replaces the tag labels. Returns
        /// false when the item was stopped or yielded nothing.
        /// </summary>
        private async Task<bool> UpdateTag(LrdAssetID id, CancellationToken ct)
        {
            Tuple<bool, ILrdTagIDVector> result = await GD.TaskStart(this.propfactory.StartNew(
                    new Func<object, ILrdTagIDVector>((arg) =>
                    {
                        if (ct.IsCancellationRequested)
                            return null;
                        var t = arg as Tuple<ulong, ILrdContentDB>;
                        using (LrdAssetID assetID = new LrdAssetID(t.Item1))
                        using (ILrdAsset asset = t.Item2.GetAsset(assetID))
                        using (ILrdTagIDVector tagIds = asset.GetTagIDs())
                        {
                            // Criteria are built only when there are tags; an asset without tags
                            // returns a copy of its empty vector.
                            if (tagIds.Count > 0)
                            {
                                using (ILrdTagCriteriaCreator creator = t.Item2.GetTagCriteriaCreator())
                                using (ILrdTagCriteria typeCrit = creator.RepresentType(ILrdAssetTag.LrdAssetTagRepresentTypeID.Normal))
                                using (ILrdTagCriteria idCrit = creator.TagIDs(tagIds))
                                using (ILrdTagCriteria andCrit = creator.And(typeCrit, idCrit))
                                {
                                    return t.Item2.GetTagIDs(andCrit);
                                }
                            }
                            // A copy, so the result outlives the using block that disposes tagIds.
                            return new ILrdTagIDVector(tagIds);
                        }
                    }),
                    new Tuple<ulong, ILrdContentDB>(id.id, this.GD.DB), ct),
                    "Prop_Tag");

            if (result == null || result.Item2 == null || result.Item1)
                return false;

            // Existing labels are removed only once the new list is in hand.
            this.TagWrapPanel.Children.Clear();
            foreach (LrdTagID tagId in result.Item2)
            {
                using (var aTag = this.GD.DB.GetTag(tagId))
                {
                    LrdTagLabel cb = new LrdTagLabel(aTag.GetValue(), this.TagWrapPanel, 3);
                    // Labels ask GetState whether a new tag is being created.
                    cb.GetCreateState += new LrdTagLabel.GetCreateStateFromParent(GetState);
                    // Each label owns its own copy of the tag ID, which Delete_GPXData disposes
                    // when it removes the label.
                    cb.Tag = new LrdTagID(tagId.id);
                    cb.EndOfTextChange = PropPaneEndTag;
                    TagWrapPanel.Children.Add(cb);
                }
            }
            return true;
        }

        /// <summary>
        /// Builds one button per upload link stored on the asset. For every uploader plug-in it
        /// reads the asset's additional info under the plug-in's Match name. For each SNS album
        /// entry of that name, a non-empty link is kept with the plug-in type, album ID and asset
        /// ID. The buttons are created after the await.
        /// </summary>
        private async void UpdateUpload_Main(LrdAssetID AssetID, CancellationToken ct = default(CancellationToken))
        {
            // Old buttons are removed before the await, so the column stays empty while the links
            // are read.
            ShareColumn.Children.Clear();
            try
            {
                if (PIM == null)
                    PIM = Days.LrdPlugIn.LrdPlugInManager.GetInstance();
                // Plug-ins are listed on the calling thread and captured by the work item.
                IEnumerable<Dictionary<Days.LrdConstant.LrdPluginEnum, object>> plugIns =
                    PIM.GetPlugIns(Days.LrdConstant.LrdPlugInType.UpLoader);

                Tuple<bool, Dictionary<string, Tuple<Type, string, ulong>>> result = await GD.TaskStart(propfactory.StartNew(
                    new Func<object, Dictionary<string, Tuple<Type, string, ulong>>>((arg) =>
                    {
                        if (ct.IsCancellationRequested)
                            return null;
                        using (LrdAssetID assetID = new LrdAssetID((ulong)arg))
                        using (ILrdAsset asset = GD.DB.GetAsset(assetID))
                        {
                            var links = new Dictionary<string, Tuple<Type, string, ulong>>();
                            foreach (Dictionary<Days.LrdConstant.LrdPluginEnum, object> plugIn in plugIns)
                            {
                                // A plug-in's Match value names both its additional-info block and
                                // the SNS album entries it owns.
                                string match = (string)plugIn[Days.LrdConstant.LrdPluginEnum.Match];
                                ILrdAssetAdditionalInfo info = asset.GetAdditionalInfo(match);
                                if (info != null)
                                {
                                    List<Days.LrdGlobalDataName.SnsAlbumData> snsAlbums =
                                        ((Days.LrdGlobalDataName.SnsAlbumPageDlg)GD[Days.LrdConstant.LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;
                                    foreach (Days.LrdGlobalDataName.SnsAlbumData snsAlbum in snsAlbums.Where(p => p.Name == match))
                                    {
                                        // Inside the additional info, links are stored per album
                                        // ID.
                                        string link = info.Get(snsAlbum.ID);
                                        if (!string.IsNullOrEmpty(link))
                                        {
                                            links.Add(link, new Tuple<Type, string, ulong>(
                                                (Type)plugIn[Days.LrdConstant.LrdPluginEnum.Type], snsAlbum.ID, (ulong)arg));
                                        }
                                    }
                                }
                            }
                            return links;
                        }
                    }), AssetID.id, ct),
                    System.Reflection.MethodBase.GetCurrentMethod().Name);

                // A stopped item ends here; a null dictionary also means there is nothing to show.
                if (result.Item1)
                    return;
                var dic = result.Item2;
                if (dic == null)
                    return;
                foreach (var p in dic)
                {
                    // A plug-in instance is made per link through reflection and used dynamically.
                    // Plug-in types therefore need a public parameterless constructor and a
                    // GetPlugInIconSource method, or this throws at run time.
                    object service2 = Activator.CreateInstance(p.Value.Item1);
                    dynamic tService2 = service2;

                    FlatButton fb = new FlatButton() { ToolTip = p.Key, Margin = new Thickness(0, 0, 5, 0) };
                    fb.SetButtonImage(tService2.GetPlugInIconSource());
                    // The link itself is the button's Tags value as well as its tooltip.
                    fb.Tags = p.Key;
                    // The context menu carries the album ID, so deleteLink can find this button;
                    // the menu item carries the full tuple needed to clear the link.
                    ContextMenu cms = new ContextMenu() { Tag = p.Value.Item2 };
                    MenuItem mId = new MenuItem();
                    mId.Click += new RoutedEventHandler(this.deleteLink);
                    mId.Header = global::JalveRio.Properties.Resources.RES_v03_strDeleteLink;
                    cms.Items.Add(mId);
                    mId.Tag = p.Value;
                    fb.ContextMenu = cms;
                    fb.Clicked += new FlatButton.ClickedHandler(this.UploadContent_Clicked);
                    ShareColumn.Children.Add(fb);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (ILrdCoreException)
            {
            }
        }

        /// <summary>
        /// Clears an upload link. It opens the asset named in the tuple stored in the menu item's
        /// Tag and asks a fresh plug-in instance for its matched name. It then sets that album's
        /// entry in the additional info to an empty string and removes the first button whose menu
        /// carries the same album ID. If the asset has no such info, the button stays.
        /// </summary>
        private void deleteLink(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem tMenu = sender as System.Windows.Controls.MenuItem;
            Tuple<Type, string, ulong> key = tMenu.Tag as Tuple<Type, string, ulong>;
            using (LrdAssetID _aID = new LrdAssetID(key.Item3))
            using (ILrdAsset _a = GD.DB.GetAsset(_aID))
            {
                Object plugIn = Activator.CreateInstance(key.Item1);
                dynamic info = _a.GetAdditionalInfo(((dynamic)plugIn).GetPlugInMatchedName());
                if (info == null)
                {
                    return;
                }
                info.Set(key.Item2, string.Empty);
                // Buttons are matched by album ID alone, so only the first button with that ID is
                // removed.
                var eVal = ShareColumn.Children.OfType<FlatButton>().FirstOrDefault(p => p.ContextMenu.Tag as string == key.Item2);
                if (eVal == null)
                {
                    return;
                }
                ShareColumn.Children.Remove(eVal);
            }
        }

        /// <summary>
        /// Adds the label and value to dict only the first time a label is seen, but always returns
        /// "label : value". Two Model entries A then B keep A in dict and return both lines.
        /// </summary>
        string MakeMetaPropDataString(string item, string val, SortedDictionary<string, string> dict)
        {
            if (!dict.ContainsKey(item))
            {
                dict.Add(item, val);
            }
            return item + " : " + val;
        }
        /// <summary>
        /// Builds the metadata detail for the shown asset. The work item walks the media's metadata
        /// and formats each kind. It returns the latitude array, the text lines, a sorted
        /// label/value map, the start and end time codes, and whether a GPX location exists. After
        /// the await the UI adds a GPS button when both first array values are nonzero, one row
        /// pair per label, a measured column width and the copyable lines.
        /// </summary>
        private async Task DisplayMeta(ILrdAsset _a, System.Threading.CancellationToken ct)
        {
            try
            {
                if (ct.IsCancellationRequested)
                    return;
                Tuple<bool, Tuple<double[], List<string>, SortedDictionary<string, string>, Dictionary<string, string>, bool>> result =
                    await GD.TaskStart(propfactory.StartNew(
                    new Func<object, Tuple<double[], List<string>, SortedDictionary<string, string>, Dictionary<string, string>, bool>>(
                        (arg) =>
                        {
                            // After the null check, the worker disposes the asset before each of
                            // its returns.
                            ILrdAsset asset = arg as ILrdAsset;
                            if (asset == null)
                                return null;
                            if (ct.IsCancellationRequested)
                            {
                                asset.Dispose();
                                return null;
                            }
                            // langTemp takes the general lines and eTemp the time codes; both drop
                            // duplicate lines.
                            listString langTemp = new listString();
                            listString eTemp = new listString();
                            // Zeros by default, so without latitude metadata no GPS button is
                            // made.
                            double[] gpsFloat = new double[3];

                            SortedDictionary<string, string> dictionary = new SortedDictionary<string, string>();
                            Dictionary<string, string> meta_A_B = new Dictionary<string, string>();
                            // Read before any cancellation check; it decides whether the GPS
                            // button gets its GPX context menu.
                            bool hasGpx = asset.HaveGpxLocation();

                            using (ILrdMedia tMedia = DaysCore.CreateMedia(asset))
                            {
                                if (ct.IsCancellationRequested)
                                {
                                    asset.Dispose();
                                    return null;
                                }
                                using (CtsMetaDataIdVector metaIDs = tMedia.GetMetadataIdList())
                                {
                                    CtsMetaData latArray = tMedia.GetMetadata(CtsMetaDataId.CtsMetaDataId_LatitudeArray);
                                    if (latArray != null)
                                    {
                                        gpsFloat = latArray.GetArrayDouble();
                                    }
                                    CtsMetaData lonArray = tMedia.GetMetadata(CtsMetaDataId.CtsMetaDataId_LongitudeArray);
                                    if (lonArray != null)
                                    {
                                        lonArray.GetArrayDouble();
                                    }

                                    // Each item is handled in its own try, so an
                                    // ApplicationException or ArgumentException skips only that
                                    // item.
                                    foreach (CtsMetaDataId metaID in metaIDs)
                                    {
                                        try
                                        {
                                            if (ct.IsCancellationRequested)
                                            {
                                                asset.Dispose();
                                                return null;
                                            }
                                            CtsMetaData tMeta = tMedia.GetMetadata(metaID);
                                            if (tMeta == null)
                                                continue;

                                            switch (tMeta.type)
                                            {
                                                case CtsMetaDataType.CtsMetaDataType_String:
                                                    {
                                                        // Rating and type strings are left out; trailing
                                                        // carriage returns are cut from the rest.
                                                        if (CtsMetaDataId.CtsMetaDataId_Rating == metaID || CtsMetaDataId.CtsMetaDataId_Type == metaID)
                                                        {
                                                            continue;
                                                        }
                                                        if (!String.IsNullOrEmpty(tMeta.pszName))
                                                        {
                                                            langTemp.Add(MakeMetaPropDataString(
                                                                            tMeta.pszName,
                                                                            tMeta.GetString().TrimEnd('\r'),
                                                                            dictionary));
                                                        }
                                                        break;
                                                    }
                                                case CtsMetaDataType.CtsMetaDataType_Int32:
                                                    {
                                                        // Height, width and depth are left out here; the
                                                        // frame size has its own row.
                                                        if (CtsMetaDataId.CtsMetaDataId_Height == metaID ||
                                                            CtsMetaDataId.CtsMetaDataId_Width == metaID ||
                                                            CtsMetaDataId.CtsMetaDataId_Depth == metaID)
                                                        {
                                                            continue;
                                                        }
                                                        if (!String.IsNullOrEmpty(tMeta.pszName))
                                                        {
                                                            langTemp.Add(MakeMetaPropDataString(
                                                                            tMeta.pszName,
                                                                            tMeta.GetInt32().ToString(),
                                                                            dictionary));
                                                        }
                                                        break;
                                                    }
                                                case CtsMetaDataType.CtsMetaDataType_DateTime:
                                                    {
                                                        if (!String.IsNullOrEmpty(tMeta.pszName))
                                                        {
                                                            string t = null;
                                                            // Metadata ID 306 is printed in hexadecimal, so 255
                                                            // becomes "FF"; other date-time values print as
                                                            // decimal numbers.
                                                            if ((int)metaID == 306)
                                                                t = MakeMetaPropDataString(
                                                                            tMeta.pszName,
                                                                            tMeta.GetUInt32().ToString("X"),
                                                                            dictionary);
                                                            else
                                                                t = MakeMetaPropDataString(
                                                                        tMeta.pszName,
                                                                        tMeta.GetUInt32().ToString(),
                                                                        dictionary);
                                                            langTemp.Add(t);
                                                        }
                                                        break;
                                                    }
                                                case CtsMetaDataType.CtsMetaDataType_Fraction:
                                                    {
                                                        // Among signed fractions only DPI and aspect ratio
                                                        // are shown, as a three-decimal ratio (72/1 as
                                                        // "72.000"), and exposure time, as
                                                        // numerator:denominator such as "1:250"; the rest
                                                        // are dropped.
                                                        if (CtsMetaDataId.CtsMetaDataId_DPI == metaID ||
                                                            CtsMetaDataId.CtsMetaDataId_Asp == metaID)
                                                        {
                                                            if (!String.IsNullOrEmpty(tMeta.pszName))
                                                            {
                                                                CtsFraction f = tMeta.GetFraction();
                                                                langTemp.Add(MakeMetaPropDataString(
                                                                            tMeta.pszName,
                                                                            ((double)f.nNumerator / (double)f.nDenominator).ToString("0.000"),
                                                                            dictionary));
                                                            }
                                                        }
                                                        else if (CtsMetaDataId.CtsMetaDataId_ExposureTime == metaID)
                                                        {
                                                            if (!String.IsNullOrEmpty(tMeta.pszName))
                                                            {
                                                                CtsFraction ctTemp = tMeta.GetFraction();
                                                                langTemp.Add(MakeMetaPropDataString(
                                                                            tMeta.pszName,
                                                                            string.Format("{0}:{1}", ctTemp.nNumerator, ctTemp.nDenominator),
                                                                            dictionary));
                                                            }
                                                        }
                                                        break;
                                                    }
                                                case CtsMetaDataType.CtsMetaDataType_Int16:
                                                    {
                                                        if (!String.IsNullOrEmpty(tMeta.pszName))
                                                        {
                                                            langTemp.Add(MakeMetaPropDataString(
                                                                        tMeta.pszName,
                                                                        tMeta.GetInt16().ToString(),
                                                                        dictionary));
                                                        }
                                                        break;
                                                    }
                                                case CtsMetaDataType.CtsMetaDataType_UInt16:
                                                    {
                                                        if (!String.IsNullOrEmpty(tMeta.pszName))
                                                        {
                                                            langTemp.Add(MakeMetaPropDataString(
                                                                        tMeta.pszName,
                                                                        tMeta.GetUInt16().ToString(),
                                                                        dictionary));
                                                        }
                                                        break;
                                                    }
                                                case CtsMetaDataType.CtsMetaDataType_UFraction:
                                                    {
                                                        if (!String.IsNullOrEmpty(tMeta.pszName))
                                                        {
                                                            // Unsigned fractions show up to three decimals: 1/3
                                                            // as "0.333", 5/2 as "2.5".
                                                            CtsFraction tTmp = tMeta.GetFraction();
                                                            langTemp.Add(MakeMetaPropDataString(
                                                                        tMeta.pszName,
                                                                        ((double)tTmp.nNumerator / (double)tTmp.nDenominator).ToString("0.###"),
                                                                        dictionary));
                                                        }
                                                        break;
                                                    }
                                                case CtsMetaDataType.CtsMetaDataType_SIZE:
                                                    {
                                                        // Only an unnamed frame size item is listed, under
                                                        // the localized frame size label.
                                                        if (string.IsNullOrEmpty(tMeta.pszName) && tMeta.id == CtsMetaDataId.CtsMetaDataId_FrameSize)
                                                        {
                                                            SIZE tSize = tMeta.GetSIZE();
                                                            langTemp.Add(MakeMetaPropDataString(
                                                                    global::JalveRio.Properties.Resources.RES_strFrameSize,
                                                                    tSize.cx.ToString() + " x " + tSize.cy.ToString(),
                                                                    dictionary));
                                                        }
                                                        break;
                                                    }
                                                case CtsMetaDataType.CtsMetaDataType_TimeCode:
                                                    {
                                                        string temp = DaysCore.ConvertTimeCodeToString(tMeta.GetTimeCode());
                                                        if (!string.IsNullOrEmpty(temp))
                                                        {
                                                            string t = null;
                                                            // IDs 304 and 305 get the start and end time code
                                                            // labels; other time codes are dropped. They also go
                                                            // to meta_A_B, whose rows are listed ahead of the
                                                            // others.
                                                            if ((int)metaID == 304)
                                                            {
                                                                t = global::JalveRio.Properties.Resources.RES_strStartTimeCode;
                                                            }
                                                            else if ((int)metaID == 305)
                                                            {
                                                                t = global::JalveRio.Properties.Resources.RES_strEndTimeCode;
                                                            }
                                                            if (!string.IsNullOrEmpty(t))
                                                            {
                                                                if (!meta_A_B.ContainsKey(t))
                                                                    meta_A_B.Add(t, temp);
                                                                eTemp.Add(t + " : " + temp);
                                                            }
                                                        }
                                                        break;
                                                    }
                                            }
                                        }
                                        catch (ApplicationException)
                                        {
                                        }
                                        catch (System.ArgumentException)
                                        { }
                                    }
                                }
                                try
                                {
                                    // Video assets add a row for the stream format.
                                    if ((asset as ILrdAssetReader).GetAssetType() == LrdAssetType.Video)
                                    {
                                        using (ICtsVideoInfo tVideoInfo = tMedia.GetVideoInfo())
                                        {
                                            if (tVideoInfo != null)
                                            {
                                                string tFormat = tVideoInfo.GetVideoFormat();
                                                if (!string.IsNullOrEmpty(tFormat))
                                                {
                                                    string name = global::JalveRio.Properties.Resources.RES_v07_strVideoStreamType;
                                                    langTemp.Add(MakeMetaPropDataString(
                                                                name,
                                                                tFormat.TrimEnd('\r'),
                                                                dictionary));
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (ApplicationException)
                                {
                                }
                                catch (System.ArgumentException)
                                { }

                                // The lines are sorted, then the list is built as an empty first
                                // line, the time codes, the sorted lines and, for video, latitude
                                // and longitude.
                                langTemp.Sort();
                                List<String> strHavingTimeHours = new List<String>();
                                strHavingTimeHours.Add(string.Empty);
                                strHavingTimeHours.AddRange(eTemp);
                                strHavingTimeHours.AddRange(langTemp);

                                double lat = gpsFloat[0];
                                double lon = gpsFloat[1];
                                if ((asset as ILrdAssetReader).GetAssetType() == LrdAssetType.Video)
                                {
                                    strHavingTimeHours.Add(global::JalveRio.Properties.Resources.RES_strLatitude + " : " + lat);
                                    strHavingTimeHours.Add(global::JalveRio.Properties.Resources.RES_strLongitude + " : " + lon);
                                }
                                asset.Dispose();
                                return new Tuple<double[], List<string>, SortedDictionary<string, string>, Dictionary<string, string>, bool>(
                                    gpsFloat, strHavingTimeHours, dictionary, meta_A_B, hasGpx);
                            }
                        }), _a, ct), "Prop_Meta");

                // A stopped or empty result leaves the detail area as LoadedControl_sub cleared
                // it.
                if (result.Item1 || result.Item2 == null)
                    return;
                var tryRslt = result.Item2;
                // Both first values must be nonzero, so a coordinate of exactly 0 shows no GPS
                // button.
                if (tryRslt.Item1[0] != 0.0 && tryRslt.Item1[1] != 0.0)
                {
                    try
                    {
                        double lat = tryRslt.Item1[0];
                        double ver = tryRslt.Item1[1];
                        FlatButton m_btn2 = new FlatButton();
                        BitmapImage gpsImg = new BitmapImage(new System.Uri(GalsaVia.GarsavelIconResources.GarsavelPropGPSPath));
                        m_btn2.SetButtonImage(gpsImg);
                        m_btn2.Margin = new Thickness(0, 0, 5, 0);
                        m_btn2.Clicked += new FlatButton.ClickedHandler(this.GPSbuttonClicked);
                        m_btn2.ToolTip = global::JalveRio.Properties.Resources.RES_v02_strGoogleMap;
                        // Invariant culture keeps "." as the decimal mark, so the comma between
                        // the two values stays unambiguous; 35.5 and 139.25 give "35.5,139.25".
                        m_btn2.Tags = lat.ToString("0.######", CultureInfo.InvariantCulture) + "," + ver.ToString("0.######", CultureInfo.InvariantCulture);
                        // The GPS context menu is attached only when the asset has a GPX location.
                        if (tryRslt.Item5)
                        {
                            m_btn2.ContextMenu = this.TryFindResource("GpsContextMenu") as ContextMenu;
                        }
                        this.ShareColumn.Children.Add(m_btn2);
                    }
                    catch (System.FormatException)
                    { }
                }

                string tstr = string.Empty;
                // Time-code pairs come first, then the pairs copied from the sorted map.
                Dictionary<string, string>[] props = new Dictionary<string, string>[2];
                props[0] = tryRslt.Item4;
                props[1] = new Dictionary<string, string>(tryRslt.Item3);
                var hrow = new System.Windows.Thickness(0, 0, 0, 1);
                var titlep = new System.Windows.Thickness(5, 5, 0, 5);
                DynamicResourceExtension textboder = new DynamicResourceExtension("Brush-Foreground-Default"),
                                        backborder = new DynamicResourceExtension("Brush-List-Border-Default");
                // Label cells end up with this translucent white, because it is assigned after the
                // theme brush.
                var tForeground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(165, 255, 255, 255));

                foreach (var d in props)
                    foreach (var p in d)
                    {
                        Border tBorder0 = new Border();
                        tBorder0.BorderThickness = hrow;
                        tBorder0.SetValue(Control.BorderBrushProperty, backborder.ProvideValue(new Days.LrdUtility.ServiceProvider()));
                        TextBlock tText0 = new TextBlock();
                        tBorder0.Child = tText0;
                        tText0.SetValue(Control.ForegroundProperty, textboder.ProvideValue(new Days.LrdUtility.ServiceProvider()));
                        tText0.Text = p.Key;
                        tText0.Height = 24;
                        tText0.Padding = titlep;
                        tText0.Foreground = tForeground;
                        // The longest label is kept for measuring the column width.
                        if (tstr.Length < p.Key.Length)
                            tstr = p.Key;
                        tText0.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                        tText0.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                        Border tBorder = new Border();
                        tBorder.BorderThickness = hrow;
                        tBorder.SetValue(Control.BorderBrushProperty, backborder.ProvideValue(new Days.LrdUtility.ServiceProvider()));
                        TextBlock tText = new TextBlock();
                        tText.SetValue(Control.ForegroundProperty, textboder.ProvideValue(new Days.LrdUtility.ServiceProvider()));
                        tBorder.Child = tText;
                        tText.Text = p.Value;
                        tText.Height = 24;
                        tText.Padding = titlep;
                        tText.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                        tText.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                        tText0.TextTrimming = TextTrimming.CharacterEllipsis;
                        tText.TextTrimming = TextTrimming.CharacterEllipsis;
                        this.stackDetail.Children.Add(tBorder0);
                        this.stackDetailValue.Children.Add(tBorder);
                    }
                // Measured in Tahoma at the default size; the width plus 25 caps the label column.
                TextBlock temptb = new TextBlock()
                {
                    FontFamily = new System.Windows.Media.FontFamily("Tahoma")
                };

                var formatText = new System.Windows.Media.FormattedText(
                                    tstr,
                                    System.Globalization.CultureInfo.CurrentUICulture,
                                    System.Windows.FlowDirection.LeftToRight,
                                    new System.Windows.Media.Typeface(
                                        temptb.FontFamily,
                                        temptb.FontStyle,
                                        temptb.FontWeight,
                                        temptb.FontStretch),
                                    temptb.FontSize,
                                    System.Windows.Media.Brushes.Black);

                this.detailGrid.ColumnDefinitions[0].MaxWidth = formatText.Width + 25;
                // The copyable text is stored last, so ClickCopyDetail works only after a
                // completed run.
                this.exif = tryRslt.Item2;
            }
            catch (ILrdCoreException)
            {
            }
            catch (ApplicationException)
            {
            }
            catch (OperationCanceledException)
            { }
        }

        /// <summary>
        /// Opens the link in the button's Tag only if it parses as an absolute http or https URI;
        /// anything else is ignored. A failure to start the process is shown as a warning through
        /// CreateMessageBox.
        /// </summary>
        private void UploadContent_Clicked(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (null == button)
            {
                return;
            }
            try
            {
                Uri link;
                if (!Uri.TryCreate(button.Tag as string, UriKind.Absolute, out link) ||
                    (link.Scheme != Uri.UriSchemeHttp && link.Scheme != Uri.UriSchemeHttps))
                {
                    return;
                }
                var process = new System.Diagnostics.Process();
                process.StartInfo = new System.Diagnostics.ProcessStartInfo(link.AbsoluteUri);
                process.Start();
            }
            catch (System.Exception ex)
            {
                if (CreateMessageBox != null)
                    CreateMessageBox(Days.LrdConstant.LrdCreateMessage.Warning, ex.Message);
            }
        }

        /// <summary>
        /// Shows a newly attached GPX position for a single asset. It reuses the GPS button if one
        /// exists, found by its tooltip, or adds one, points it at lat,lon, and adds a label for
        /// the GPX tag.
        /// </summary>
        public void AddGpxInfo(double lat, double lon, ulong tagId)
        {
            try
            {
                if (InputAssets.Count() != 1)
                {
                    return;
                }
                FlatButton m_btn2 = null;
                bool bEx = false;
                foreach (var tElem in ShareColumn.Children)
                {
                    var fb = tElem as FlatButton;
                    if (fb.ToolTip as string == global::JalveRio.Properties.Resources.RES_v02_strGoogleMap)
                    {
                        m_btn2 = tElem as FlatButton;
                        bEx = true;
                        break;
                    }
                }
                double dLat = lat;
                double dVer = lon;
                if (m_btn2 == null)
                    m_btn2 = new FlatButton();
                BitmapImage gpsImg = new BitmapImage(new System.Uri(GalsaVia.GarsavelIconResources.GarsavelPropGPSPath));
                m_btn2.SetButtonImage(gpsImg);
                m_btn2.Margin = new Thickness(0, 0, 5, 0);
                m_btn2.Clicked += new FlatButton.ClickedHandler(this.GPSbuttonClicked);
                m_btn2.ToolTip = global::JalveRio.Properties.Resources.RES_v02_strGoogleMap;
                // Formatted the same invariant way as in DisplayMeta, so 35.5 and 139.25 give
                // "35.5,139.25".
                m_btn2.Tags = dLat.ToString("0.######", CultureInfo.InvariantCulture) + "," + dVer.ToString("0.######", CultureInfo.InvariantCulture);
                m_btn2.ContextMenu = this.TryFindResource("GpsContextMenu") as ContextMenu;
                if (!bEx)
                    this.ShareColumn.Children.Add(m_btn2);

                using (LrdTagID tag = new LrdTagID(tagId))
                using (ILrdAssetTag gpxTag = db.GetTag(tag))
                {
                    LrdTagLabel cb = new LrdTagLabel(gpxTag.GetValue(), TagWrapPanel, 3);
                    cb.GetCreateState += new LrdTagLabel.GetCreateStateFromParent(GetState);
                    cb.Tag = new LrdTagID(tagId);
                    cb.EndOfTextChange = PropPaneEndTag;
                    TagWrapPanel.Children.Add(cb);
                }
            }
            catch (FormatException)
            {
            }
        }

        /// <summary>
        /// Removes the GPX coordinates of the single shown asset. A worker started through
        /// Task.Factory, not the one-slot scheduler, deletes them, checks whether GPS data remains,
        /// reads the remaining latitude array and detaches the asset from its first tag in the
        /// "GPX" category. The UI then drops that tag's label and either removes the GPS button or
        /// points it at the remaining coordinates.
        /// </summary>
        public async void Delete_GPXData(object sender, RoutedEventArgs e)
        {
            if (InputAssets.Count != 1)
                return;
            FlatButton m_btn2 = null;
            foreach (var tElem in ShareColumn.Children)
            {
                var fb = tElem as FlatButton;
                if (fb.ToolTip as string == global::JalveRio.Properties.Resources.RES_v02_strGoogleMap)
                {
                    m_btn2 = tElem as FlatButton;
                    break;
                }
            }
            // Without a GPS button there is nothing to delete.
            if (m_btn2 == null)
                return;

            double[] ageo = null;
            Tuple<bool, ulong> t = await Task.Factory.StartNew(new Func<Tuple<bool, ulong>>(() =>
            {
                ulong gpxTagId = 0;
                bool hasGps = false;
                using (ILrdAsset asset = db.GetAsset(InputAssets[0]))
                {
                    asset.DeleteGpxCoordinate();
                    hasGps = (asset as ILrdAssetReader).HaveGpsLocation();
                    using (ILrdMedia media = DaysCore.CreateMedia(asset))
                    {
                        CtsMetaData coordinate = media.GetMetadata(CtsMetaDataId.CtsMetaDataId_LatitudeArray);
                        if (coordinate != null)
                            ageo = coordinate.GetArrayDouble();
                    }
                    using (ILrdTagIDVector tagIds = asset.GetTagIDs())
                    {
                        foreach (LrdTagID tagId in tagIds)
                        {
                            using (ILrdAssetTag tag = db.GetTag(tagId))
                            {
                                // Only the first GPX tag is detached; its ID selects the label to
                                // remove.
                                if (tag.GetCategoryName() == "GPX")
                                {
                                    tag.RemoveAsset((asset as ILrdAssetReader).GetID());
                                    gpxTagId = tagId.id;
                                    break;
                                }
                            }
                        }
                    }
                    return new Tuple<bool, ulong>(hasGps, gpxTagId);
                }
            }));
            bool tSet = t.Item1;
            ulong id = t.Item2;

            // Children that are not labels holding an LrdTagID throw inside the try and are
            // skipped by the empty catch.
            foreach (var tElem in TagWrapPanel.Children)
            {
                try
                {
                    LrdTagLabel label = tElem as LrdTagLabel;
                    if (((LrdTagID)label.Tag).id == id)
                    {
                        ((LrdTagID)label.Tag).Dispose();
                        TagWrapPanel.Children.Remove(label);
                        break;
                    }
                }
                catch
                { }
            }
            // No GPS data left: the button goes, the user is told, and the host refreshes the
            // asset's GPS state.
            if (!tSet)
            {
                ShareColumn.Children.Remove(m_btn2);
                if (CreateMessageBox != null)
                    CreateMessageBox(
                    Days.LrdConstant.LrdCreateMessage.GPXDataDelete, null);
                if (SetHasGpsForDetailView != null)
                    SetHasGpsForDetailView(InputAssets[0].id);
            }
            else
            {
                // GPS data still present: the button now points at the coordinates read after the
                // deletion, and its GPX menu is removed.
                m_btn2.Tags = ageo[0].ToString("0.######") + "," + ageo[1].ToString("0.######");
                m_btn2.ContextMenu = null;
                if (CreateMessageBox != null)
                    CreateMessageBox(
                    Days.LrdConstant.LrdCreateMessage.UsingEXIFGEOData, null);
            }
        }

        /// <summary>
        /// Opens a map search for the lat,lon text in the button's Tag; errors are shown as
        /// warnings.
        /// </summary>
        private void GPSbuttonClicked(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (null == button)
            {
                return;
            }
            try
            {
                string url = "http://maps.google.com/maps?q=" + button.Tag;
                var process = new System.Diagnostics.Process();
                process.StartInfo = new System.Diagnostics.ProcessStartInfo(url);
                process.Start();
            }
            catch (System.Exception ex)
            {
                if (CreateMessageBox != null)
                    CreateMessageBox(Days.LrdConstant.LrdCreateMessage.Warning, ex.Message);
            }
        }

        /// <summary>
        /// Hands the comment commit to the host under the same lock that LoadedControl_sub takes
        /// when it sets the text.
        /// </summary>
        private void CommentBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (CommentEnd != null)
            {
                TextBox ta = null;
                lock (ta = CommentBox)
                {
                    CommentEnd(sender, e);
                }
            }
        }

        public bool GetState()
        {
            return bCreating;
        }

        /// <summary>
        /// Opens an input box for a new tag in the clicked WrapPanel. Suggestions are the values of
        /// uncategorized tags in GD.DB, sorted and without duplicates. The end handler depends on
        /// whether the single-asset detail is visible: PropPaneEndTag, or MultiPropPaneEndTag with
        /// the panel kept in MultiPanel.
        /// </summary>
        public void NewCreateTag(object sender, MouseButtonEventArgs e)
        {
            if (!bCreating)
            {
                WrapPanel wrap = sender as WrapPanel;

                LrdTagLabel lb = new LrdTagLabel("", sender, 3);
                lb.GetCreateState += new LrdTagLabel.GetCreateStateFromParent(this.GetState);
                AutoCompleteBox autoBox = lb.GetTextBox() as AutoCompleteBox;
                // Set here and reset by the end handler; while it is true, further clicks do
                // nothing.
                bCreating = true;
                ILrdContentDB tagDB = GD.DB;
                ILrdTagIDVector tagIDs = tagDB.GetTagIDs();
                SortedSet<String> tagList = new SortedSet<String>();
                foreach (LrdTagID tagID in tagIDs)
                    try
                    {
                        ILrdAssetTag tag = tagDB.GetTag(tagID);
                        string temp = string.Empty;
                        if (tag.GetCategoryName() == string.Empty)
                        {
                            temp = tag.GetValue();
                        }
                        if (!tagList.Contains(temp))
                        {
                            tagList.Add(temp);
                        }
                    }
                    catch (ILrdCoreException)
                    {
                        // Tags that raise a core error are skipped.
                        continue;
                    }
                lb.SetItemSource(tagList);
                if (PropDetail.IsVisible)
                {
                    MultiPanel = null;
                    lb.EndOfTextChange = PropPaneEndTag;
                }
                else
                {
                    MultiPanel = wrap;
                    lb.EndOfTextChange = MultiPropPaneEndTag;
                }
                // The label's text box, not the label, is put into the panel; the end handler
                // swaps the label in later.
                wrap.Children.Add(autoBox);
                lb.Focus();
                Keyboard.Focus(lb);
            }
        }

        /// <summary>
        /// Ends editing of a tag box in TagWrapPanel; the box is removed and its position kept. For
        /// a new tag (bContain), the host attaches the text and the label is inserted there unless
        /// a label with the same text exists. For an existing tag, bContain puts the label back
        /// and, if the text changed, attaches the new text before removing the old tag; without
        /// bContain the tag is removed from the selection. bNext then opens another box.
        /// </summary>
        private async void PropPaneEndTag(AutoCompleteBox tb, LrdTagLabel lb, bool bContain, bool bNext)
        {
            AutoCompleteBox espBox = null;
            foreach (var p in TagWrapPanel.Children)
            {
                AutoCompleteBox bbox = p as AutoCompleteBox;
                if (bbox != null && tb == bbox)
                {
                    espBox = bbox;
                    break;
                }
            }
            // Boxes not found in TagWrapPanel change nothing, though bNext still opens a new box.
            if (espBox != null)
            {
                int index = TagWrapPanel.Children.IndexOf(tb as UIElement);
                try
                {
                    TagWrapPanel.Children.Remove(tb as UIElement);
                }
                catch (System.Windows.Markup.XamlParseException)
                { }
                if (bCreating)
                {
                    try
                    {
                        if (bContain)    // 新規tag
                        {
                            using (ILrdAssetIDVector InputIDs = new ILrdAssetIDVector())
                            {
                                foreach (LrdAssetID id in InputAssets)
                                {
                                    InputIDs.Add(id);
                                }
                                LrdTagID tag = null;
                                if (this.TagEnd != null)
                                    tag = await this.TagEnd(null, lb.Tex, InputIDs);
                                // An ID of 0 adds no label.
                                if (tag.id != 0)
                                {
                                    using (ILrdAssetTag otag = GD.DB.GetTag(tag))
                                    {
                                        // The label takes the value as read back from the
                                        // database.
                                        lb.Tex = otag.GetValue();
                                    }
                                    var query = TagWrapPanel.Children.OfType<LrdTagLabel>().FirstOrDefault(p => p.Tex == lb.Tex);
                                    if (query == null)
                                        TagWrapPanel.Children.Insert(index, lb);
                                    // The label keeps its own copy of the tag ID.
                                    lb.Tag = new LrdTagID(tag.id);
                                }
                            }
                        }
                    }
                    catch (ILrdCoreException)
                    { }
                    catch (NullReferenceException)
                    { }
                    // Reset even when the host call failed, so a new box can be opened.
                    bCreating = false;
                }
                else
                {
                    try
                    {
                        using (ILrdAssetIDVector InputIDs = new ILrdAssetIDVector())
                        {
                            foreach (LrdAssetID id in InputAssets)
                            {
                                InputIDs.Add(id);
                            }
                            if (bContain)    //tag移動
                            {
                                TagWrapPanel.Children.Insert(index, lb);

                                if (this.TagEnd != null && lb.Tag != null)
                                {
                                    ILrdAssetTag tWork = GD.DB.GetTag((LrdTagID)lb.Tag);
                                    if (tWork.GetValue() != lb.Tex)
                                    {
                                        // The new tag is attached first, then the old one is
                                        // removed, and the label takes the new ID.
                                        LrdTagID newTag = await this.TagEnd(null, lb.Tex, InputIDs);
                                        await this.TagEnd((LrdTagID)lb.Tag, string.Empty, InputIDs);
                                        lb.Tag = newTag;
                                    }
                                }
                            }
                            else    // tagの削除
                            {
                                // Empty text, or a label with no tag ID, changes nothing in the
                                // database.
                                if (lb.Tex != string.Empty && this.TagEnd != null && lb.Tag != null)
                                {
                                    await this.TagEnd((LrdTagID)lb.Tag, string.Empty, InputIDs);
                                }
                            }
                        }
                    }
                    catch (ILrdCoreException)
                    {

                    }
                    catch (NullReferenceException)
                    { }
                }
                // The box is emptied for reuse.
                tb.Text = "";
                tb = null;
            }
            if (bNext)
            {
                this.NewCreateTag(TagWrapPanel, null);
            }

        }
        /// <summary>
        /// Same box swap as PropPaneEndTag, for the multi-asset panel, but only the UI changes. The
        /// label is put back where the box was for a new or kept tag, and no database call is made
        /// here.
        /// </summary>
        private void MultiPropPaneEndTag(AutoCompleteBox tb, LrdTagLabel lb, bool bContain, bool bNext)
        {
            AutoCompleteBox espBox = null;
            WrapPanel wrap = null;
            if (MultiPanel != null)
                wrap = MultiPanel;
            else
            {
                return;
            }
            foreach (var p in wrap.Children)
            {
                AutoCompleteBox bbox = p as AutoCompleteBox;
                if (bbox != null && tb == bbox)
                {
                    espBox = bbox;
                    break;
                }
            }
            if (espBox != null)
            {
                int index = wrap.Children.IndexOf(tb as UIElement);
                wrap.Children.Remove(tb as UIElement);
                if (bCreating)
                {
                    try
                    {
                        if (bContain)    // 新規tag
                        {
                            wrap.Children.Insert(index, lb);
                        }
                    }
                    catch (ILrdCoreException)
                    {

                    }
                    catch (NullReferenceException)
                    {
                    }
                    bCreating = false;
                }
                else
                {
                    try
                    {
                        if (bContain)    //tag移動
                        {
                            wrap.Children.Insert(index, lb);
                        }
                    }
                    catch (ILrdCoreException)
                    {

                    }
                    catch (NullReferenceException)
                    {
                    }
                }
                tb.Text = "";
                tb = null;
            }
            if (bNext)
            {
                NewCreateTag(wrap, null);
            }
        }

        /// <summary>
        /// Removes each given tag from every selected asset through TagEnd, on a task started
        /// through Task.Factory. The lambda is async, so the task handed to GD.TaskStart ends at
        /// its first await while the removals continue. The vector copy of the selection is
        /// disposed after the loop.
        /// </summary>
        public void RemoveTagFromAsset(List<LrdTagID> list)
        {
            GD.TaskStart(Task.Factory.StartNew(new Func<object, Task>(async arg =>
            {
                var lst = arg as List<LrdTagID>;
                using (var InputIDs = new ILrdAssetIDVector(InputAssets))
                {
                    if (this.TagEnd != null)
                        foreach (var whatTag in lst)
                        {
                            await this.TagEnd(whatTag, string.Empty, InputIDs);
                        }
                }
            }), list)
                , System.Reflection.MethodBase.GetCurrentMethod().Name); }

        #region Controls
        /// <summary>
        /// Attaches each text as a tag to all selected assets through TagEnd, with the same timing
        /// as RemoveTagFromAsset.
        /// </summary>
        public void SetTagListToAsset(List<string> value)
        {
            GD.TaskStart(Task.Factory.StartNew(new Func<object, Task>(async (arg) =>
            {
                var val = arg as List<string>;
                using (var InputIDs = new ILrdAssetIDVector(InputAssets))
                {
                    if (this.TagEnd != null)
                        foreach (var text in val)
                        {
                            await this.TagEnd(null, text, InputIDs);
                        }
                }
            }), value)
                , System.Reflection.MethodBase.GetCurrentMethod().Name); }

        /// <summary>
        /// Shows the template's ExpandSite part and plays the shrink storyboard from PropDetail's
        /// resources; Handled stops the event from bubbling further.
        /// </summary>
        private void DetailExpand_Collapsed(object sender, RoutedEventArgs e)
        {
            var coverBG = DetailExpand.Template.FindName("ExpandSite", DetailExpand) as UIElement;
            if (coverBG == null)
                return;
            coverBG.Visibility = System.Windows.Visibility.Visible;
            Storyboard sb = (Storyboard)PropDetail.FindResource("expander_shri2");
            sb.Begin();
            e.Handled = true;
        }

        /// <summary>
        /// Same as the collapsed handler but with the expand storyboard; a missing template or part
        /// skips the animation.
        /// </summary>
        private void DetailExpand_Expanded(object sender, RoutedEventArgs e)
        {
            if (DetailExpand.Template == null)
                return;
            var coverBG = DetailExpand.Template.FindName("ExpandSite", DetailExpand) as UIElement;

            if (coverBG == null)
                return;

            coverBG.Visibility = System.Windows.Visibility.Visible;
            Storyboard sb = (Storyboard)PropDetail.FindResource("expander_exp2");
            sb.Begin();
            e.Handled = true;
        }

        /// <summary>
        /// A star click carries the rating as text in the image's Tag, for example "3". With more
        /// than 10 assets a waiting indicator is shown first.
        /// </summary>
        private void FavoriteClick(object sender, RoutedEventArgs e)
        {
            Image image = sender as Image;
            if (image == null)
                return;
            if (InputAssets.Count > 10)
                StartWaitingCircle();
            int star = int.Parse((string)image.Tag);
            FavoriteClick_Sub(star);
        }

        /// <summary>
        /// Writes the rating to all selected assets in GD.DB on a task started through
        /// Task.Factory, then updates the bound count and tells the host. The continuation hides
        /// the waiting indicator when more than 10 assets are selected.
        /// </summary>
        public void FavoriteClick_Sub(int star)
        {
            GD.TaskStart(Task.Factory.StartNew(() =>
            {
                using (ILrdAssetIDVector assetList = new ILrdAssetIDVector())
                {
                    foreach (LrdAssetID _id in this.InputAssets)
                    {
                        assetList.Add(_id);
                    }
                    GD.DB.AddFavoriteAsset(assetList, star);
                }
                this.dat.MyFavoriteCount = star;

                if (SetFavorite != null)
                    SetFavorite(star, this.InputAssets);
                return;
            }), System.Reflection.MethodBase.GetCurrentMethod().Name).ContinueWith((p) =>
            {
                // InputAssets.Count is read again here, after the task has ended.
                if (EndWaitingCircle != null && InputAssets.Count > 10)
                    EndWaitingCircle();
            });
        }

        /// <summary>
        /// Accepts an Image or a Button as sender.
        /// </summary>
        private void DelFavoriteClick(object sender, RoutedEventArgs e)
        {
            Image image = sender as Image;
            if (image == null && !(sender is Button))
                return;
            DelFavoriteClick_Sub();
        }

        /// <summary>
        /// Clears the rating by writing 0 for every selected asset, with the same waiting-indicator
        /// rule as FavoriteClick_Sub.
        /// </summary>
        public void DelFavoriteClick_Sub()
        {
            if (InputAssets.Count > 10)
                StartWaitingCircle();
            GD.TaskStart(Task.Factory.StartNew(() =>
            {
                int star = 0;
                using (ILrdAssetIDVector assetList = new ILrdAssetIDVector())
                {
                    foreach (LrdAssetID _id in this.InputAssets)
                    {
                        assetList.Add(_id);
                    }
                    GD.DB.AddFavoriteAsset(assetList, star);
                }

                this.dat.MyFavoriteCount = star;

                if (SetFavorite != null)
                    SetFavorite(star, this.InputAssets);
                return;
            })
                , System.Reflection.MethodBase.GetCurrentMethod().Name).ContinueWith(p =>
                {
                    if (EndWaitingCircle != null && InputAssets.Count > 10)
                        EndWaitingCircle();
                });
        }
        #region Menu Items
        private void ClickCopyName(Object sender, RoutedEventArgs args)
        {
            Clipboard.SetText(FileNametext.Text, TextDataFormat.Text);
        }
        private void ClickPaste(Object sender, RoutedEventArgs args)
        {
            CommentBox.Paste();
        }
        private void ClickCopy(Object sender, RoutedEventArgs args)
        {
            CommentBox.Copy();
        }
        private void ClickCut(Object sender, RoutedEventArgs args)
        {
            CommentBox.Cut();
        }
        /// <summary>
        /// Cut and copy need selected text; paste needs text on the clipboard.
        /// </summary>
        private void CxmOpened(Object sender, RoutedEventArgs args)
        {
            if (CommentBox.SelectedText == string.Empty)
            {
                cxmItemCut.IsEnabled = false;
                cxmItemCopy.IsEnabled = false;
            }
            else
            {
                cxmItemCut.IsEnabled = true;
                cxmItemCopy.IsEnabled = true;
            }
            if (Clipboard.ContainsText())
            {
                cxmItemPaste.IsEnabled = true;
            }
            else
            {
                cxmItemPaste.IsEnabled = false;
            }
        }

        /// <summary>
        /// Copies the detail lines, one per line; the list starts with an empty line, so the text
        /// begins with a line break. A COMException from the clipboard, such as when another
        /// process holds it, is swallowed.
        /// </summary>
        private void ClickCopyDetail(Object sender, RoutedEventArgs args)
        {
            try
            {
                if (this.exif == null)
                    return;
                string t = string.Empty;
                foreach (string s in exif)
                {
                    t += s + Environment.NewLine;
                }
                Clipboard.SetText(t, TextDataFormat.UnicodeText);
            }
            catch (System.Runtime.InteropServices.COMException)
            { }
        }

        #endregion
        #endregion

        /// <summary>
        /// Saves the clip name on a background task. Only the first selected asset is renamed.
        /// Empty text is refused, and for a single asset the box gets the previous name back. The
        /// continuation reports the IDs to the host as a file name edit, then disposes them.
        /// </summary>
        private void LostClipTextBox(object sender, RoutedEventArgs e)
        {
            LrdAutoCompleteBox tbox = sender as LrdAutoCompleteBox;
            if (tbox == null)
                return;
            // The text and a vector built from the selection are captured now, on the UI thread,
            // before the box can change.
            Tuple<LrdAutoCompleteBox, string, ILrdAssetIDVector> t1 =
                new Tuple<LrdAutoCompleteBox, string,ILrdAssetIDVector>
                (tbox, tbox.Text, new ILrdAssetIDVector(InputAssets));
            GD.TaskStart(
                Task.Factory.StartNew(
                    new Func<object, List<LrdAssetID>>(
                        (arg) =>
                        {
                            Tuple<LrdAutoCompleteBox, string,ILrdAssetIDVector> t2 =
                                arg as Tuple<LrdAutoCompleteBox, string,ILrdAssetIDVector>;
                            // An empty selection returns an empty list, so the host is told about
                            // no assets.
                            if (t2.Item3.Count == 0)
                                return new List<LrdAssetID>();
                            // do not allow to set null string in clip name
                            try
                            {
                                if (!string.IsNullOrEmpty(t2.Item2))
                                {
                                    using (ILrdAsset asset = GD.DB.GetAsset(t2.Item3[0]))
                                    {
                                        asset.SetName(t2.Item2);


                                        dat.ClipName = t2.Item2;
                                        if (SetClipName != null)
                                            SetClipName(t2.Item2, t2.Item3[0]);
                                    }
                                }
                                else
                                {
                                    // Restoring the text goes through the dispatcher because this
                                    // code runs on a worker thread.
                                    if (t2.Item3.Count == 1 && Application.Current != null)
                                        Application.Current.Dispatcher.BeginInvoke(
                                            new Action<LrdAutoCompleteBox, string>(
                                                (box, s) =>
                                                {
                                                    box.Text = s;
                                                }), t2.Item1, this.dat.ClipName);
                                }
                            }
                            catch (ILrdCoreException)
                            { }
                            return t2.Item3.ToList();
                        })
                        , t1).ContinueWith(
                (r) =>
                {
                    if (MetaEditEnd != null)
                        MetaEditEnd(r.Result, CtsMetaDataId.CtsMetaDataId_FileName);

                    foreach (LrdAssetID id in r.Result)
                    {
                        id.Dispose();
                    }
                }),
                System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Maps a metadata box to its ID; any other sender gets 0, which callers take as "not a
        /// metadata box".
        /// </summary>
        private CtsMetaDataId GetMetaDataId(object obj)
        {
            CtsMetaDataId result = 0;
            if (this.MakerEdit.Equals(obj))
            {
                result = CtsMetaDataId.CtsMetaDataId_DeviceMakerName;
            }
            else if (this.ModelEdit.Equals(obj))
            {
                result = CtsMetaDataId.CtsMetaDataId_DeviceModelName;
            }
            else if (this.ArtistEdit.Equals(obj))
            {
                result = CtsMetaDataId.CtsMetaDataId_Creator;
            }
            return result;
        }

        /// <summary>
        /// Commits a maker, model or artist edit. The box's Tag holds the current tag ID as a boxed
        /// ulong, or null for none, which becomes 0. updateTag does the database work. The
        /// continuation tells the host, disposes the returned IDs and reloads the suggestions when
        /// the new text is not among them.
        /// </summary>
        private void LostFocusTextBox(object sender, CtsMetaDataId metaID)
        {
            object tag = null;
            string txt = null;
            LrdAutoCompleteBox autoEdit = sender as LrdAutoCompleteBox;
            if (autoEdit != null)
            {
                tag = autoEdit.Tag;
                txt = (autoEdit as LrdAutoCompleteBox).Text;
            }
            ulong id = (tag == null) ?0: (ulong)tag;
            updateTag(txt, id, metaID)
                .ContinueWith(r =>
                {
                    if (MetaEditEnd != null)
                        MetaEditEnd(r.Result.Item2, metaID);
                    foreach (LrdAssetID i in r.Result.Item2)
                    {
                        i.Dispose();
                    }
                    if (autoEdit != null)
                    {
                        this.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            SortedSet<string> c = autoEdit.ItemsSource as SortedSet<string>;
                            // Only text missing from the suggestions triggers a reload.
                            if (c != null && !c.Contains(txt))
                                UpdateAutoCompleteItemsSource(autoEdit);
                        }));
                    }
                });
        }

        private void LostFocusTextBox(object sender, RoutedEventArgs e)
        {
            CtsMetaDataId metaID = this.GetMetaDataId(sender);
            if (metaID != 0)
            {
                this.LostFocusTextBox(sender, metaID);
            }
        }

        /// <summary>
        /// Loads suggestions on first focus; the empty set assigned first keeps a second focus from
        /// starting another load.
        /// </summary>
        private void GotFocusTextBox(object sender, RoutedEventArgs e)
        {
            LrdAutoCompleteBox autoBox = sender as LrdAutoCompleteBox;
            if (autoBox != null)
            {
                if (autoBox.ItemsSource == null)
                {
                    autoBox.ItemsSource = new SortedSet<string>();
                    UpdateAutoCompleteItemsSource(autoBox);
                }
            }
        }
        /// <summary>
        /// update autocomplet box that without getting focus.
        /// </summary>
        /// <param name="autoBox"></param>
        /// <param name="id"></param>
        public void SetAutoCompleteItemsSource(AutoCompleteBox autoBox, CtsMetaDataId id)
        {
            // CreateTagList runs on a background task, and the list reaches the box through the
            // dispatcher.
            if (autoBox != null)
                GD.TaskStart(Task.Factory.StartNew(
                arg =>
                {
                    Tuple<AutoCompleteBox, CtsMetaDataId> t = arg as Tuple<AutoCompleteBox, CtsMetaDataId>;
                    if (t == null)
                        return;
                    SortedSet<string> tagLists = CreateTagList(t.Item2);
                    Dispatcher.BeginInvoke(
                        new Action<AutoCompleteBox, SortedSet<String>>((box, tagLsts) =>
                        {
                            if (box != null)
                                box.ItemsSource = tagLsts;
                        })
                        , new object[] { t.Item1, tagLists }
                    );
                }, new Tuple<AutoCompleteBox, CtsMetaDataId>(autoBox, id)), "");
        }
        /// <summary>
        /// Ignores boxes that are not metadata boxes.
        /// </summary>
        private void UpdateAutoCompleteItemsSource(AutoCompleteBox autoBox)
        {
            if (autoBox == null)
            {
                return;
            }
            CtsMetaDataId metaID = this.GetMetaDataId(autoBox);
            if (metaID != 0)
            {
                SetAutoCompleteItemsSource(autoBox, metaID);
            }
        }
        /// <summary>
        /// Applies a metadata edit to all selected assets on a background task. Empty text with a
        /// tag ID removes the assets from that tag, and empty text with 0 does nothing. Text with 0
        /// creates a meta tag for them; text with an ID first removes them from the old tag, then
        /// creates the new one. A core error returns an empty list.
        /// </summary>
        public System.Threading.Tasks.Task<Tuple<bool, List<LrdAssetID>>> updateTag(string edit, ulong id, CtsMetaDataId mid)
        {
            // The vector is built on the calling thread from the current selection.
            Tuple<string, ulong, CtsMetaDataId, ILrdAssetIDVector> tt = 
                    new Tuple<string, ulong, CtsMetaDataId, ILrdAssetIDVector>(
                                                                        edit, 
                                                                        id,
                                                                        mid, 
                                                                new ILrdAssetIDVector(this.InputAssets));
            return
            GD.TaskStart<List<LrdAssetID>>(Task.Factory.StartNew(
                new Func<object, List<LrdAssetID>>(
                    (arg) =>
                    {
                        Tuple<string, ulong, CtsMetaDataId, ILrdAssetIDVector> p = arg as Tuple<string, ulong, CtsMetaDataId, ILrdAssetIDVector>;
                        if (p.Item1 == string.Empty)
                        {
                            ILrdAssetIDVector inputIDs2 = p.Item4;
                            if (p.Item2 != 0)
                            {
                                using (LrdTagID id2 = new LrdTagID(p.Item2))
                                using (ILrdAssetTag assetTag = GD.DB.GetTag(id2))
                                {
                                    assetTag.RemoveAssets(inputIDs2);
                                }
                            }
                            return inputIDs2.ToList();
                        }
                        else
                        {
                            // other case.
                            try
                            {
                                if (p.Item2 == 0)
                                {
                                    ILrdAssetIDVector inputIDs3 = p.Item4;
                                    {
                                        GD.DB.CreateMetaTag(p.Item3, p.Item1, inputIDs3);
                                    }
                                    return inputIDs3.ToList();
                                }
                                else
                                {
                                    ILrdAssetIDVector inputIDs4 = p.Item4;
                                    // remove old one.
                                    {
                                        using (LrdTagID id4 = new LrdTagID(p.Item2))
                                        using (ILrdAssetTag assetTag2 = GD.DB.GetTag(id4))
                                        {
                                            assetTag2.RemoveAssets(inputIDs4);
                                        }
                                    }
                                    // create new tag.
                                    using (LrdTagID id4 = GD.DB.CreateMetaTag(p.Item3, p.Item1, inputIDs4))
                                    { }
                                    return inputIDs4.ToList();
                                }
                            }
                            catch (ILrdCoreException)
                            {
                                var result = new List<LrdAssetID>();
                                return result;
                            }
                            finally
                            {
                                // On the non-empty path the vector is disposed here, after ToList
                                // has run.
                                p.Item4.Dispose();
                            }
                        }
                    }),
            tt), System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Shows the touch keyboard when the application's resource flag is true, then gives the
        /// touched TextBox focus.
        /// </summary>
        protected void Prop_touchdown(object sender, TouchEventArgs e)
        {
            if (
               (Application.Current != null && Application.Current.Resources["bool_touchOpenKeybord_exist"] != null) &&
                (bool)Application.Current.Resources["bool_touchOpenKeybord_exist"]
                )
            {
                Days.LrdUtility.TouchKeyborad.ShowKeyboard();
            }

            TextBox textBox = sender as TextBox;
            if (null != textBox)
            {
                FocusManager.SetFocusedElement(textBox, textBox);
                Keyboard.Focus(textBox);
            }
        }
        /// <summary>
        /// Fills the shoot date using the resource culture's "G" pattern, short date with long
        /// time. It sets IsOriginalTakenTime by comparing that date with what GetShootDate(true)
        /// returns. A core error leaves both unchanged.
        /// </summary>
        public void UpdateShootDateTime(ILrdAsset Asset)
        {
            if (Asset == null)
                return;

            //データを読み込んで表示
            try
            {
                using (ILrdAssetTime tt = (Asset as ILrdAssetReader).GetShootDate())
                {
                    DateTime temp = new DateTime(tt.GetYear(), tt.GetMonth(), tt.GetDay(), tt.GetHour(), tt.GetMinute(), tt.GetSecond());
                    dat.TakenTime = temp.ToString("G", global::JalveRio.Properties.Resources.Culture);
                    using (ILrdAssetTime notEditedTime = (Asset as ILrdAssetReader).GetShootDate(true))
                    {
                        dat.IsOriginalTakenTime = tt.IsEqualTimeSec(notEditedTime);
                    }
                }
            }
            catch (ILrdCoreException)
            { }
        }
        /// <summary>
        /// Shoot date editing is offered only for one asset with the system rows visible.
        /// </summary>
        private void TakenTime_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (EditShootDate != null && assetId != null)
            {
                if (this.dat.bSystem == Visibility.Visible)
                    this.EditShootDate(assetId);
            }
        }
        /// <summary>
        /// Same keyboard rule as Prop_touchdown, without moving focus.
        /// </summary>
        private void EditTouchDown(object sender, TouchEventArgs e)
        {
            if (
               (Application.Current != null && Application.Current.Resources["bool_touchOpenKeybord_exist"] != null) &&
                (bool)Application.Current.Resources["bool_touchOpenKeybord_exist"]
                )
            {
                Days.LrdUtility.TouchKeyborad.ShowKeyboard();
            }
        }
        /// <summary>
        /// Reacts only to duration changes of the single shown asset, and recomputes Duration from
        /// its video info.
        /// </summary>
        public void UpdateAssetListener(AssetChangeType type, ILrdAssetIDVector vec)
        {
            if ((vec == null) || (vec.Count == 0))
            {
                return;
            }
            if (this.InputAssets.Count != 1)
            {
                return;
            }
            AssetChangeType assetChangeType = type;
            if (assetChangeType != AssetChangeType.kLrsdMACTAssetDuration)
            {
                return;
            }
            LrdAssetID assetID = vec.FirstOrDefault(p => p == this.InputAssets[0]);
            if (assetID == null)
            {
                return;
            }
            using (ILrdAsset asset = this.GD.DB.GetAsset(assetID))
            using (ILrdMedia media = DaysCore.CreateMedia(asset))
            {
                using (ILrdMediaSource mediaSource = media.GetMediaSource())
                {
                    if (mediaSource == null)
                    {
                        return;
                    }
                    ICtsVideoInfo vinfo = media.GetVideoInfo();
                    using (vinfo)
                    {
                        this.dat.Duration = this.GetDurationString(vinfo, null);
                    }
                }
            }
        }
    }
}
