/*
 * Background work for the main window: counting assets per album entry and smart catalog, copying
 * smart-catalog matches into an album, spreading checkbox state and enabling buttons, hiding and
 * restoring already-imported items, running duplicate searches, toggling non-display flags, and
 * editing asset tags, notes and frame rates. It also starts the thumbnail thread and the pipe
 * listener. Most methods take a single object argument and cast it back to the tuple or list they
 * expect. They share GD.PL, NonDisplayList, dblockobj and the event flags, and they send control
 * changes through Application.Current.Dispatcher. Undefining DEBUG removes calls marked
 * Conditional("DEBUG") from this file.
 */
#undef DEBUG
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using System.Windows.Resources;
using Microsoft.Win32;
using System.IO;

using Days.LrdImageItem;
using System.Threading;

using Days.LrdConstant;
using Days.LrdUtility;
using Days.LrdGlobalDataName;

using Days.Commnad;

using Microsoft.WindowsAPICodePack.Dialogs;
using System.ServiceModel;
using System.Threading.Tasks;

using Days.JalveRio;


using System.Windows.Forms.Integration;
using System.Runtime.InteropServices;

using Forms = System.Windows.Forms;

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>    
    public partial class MainWindow : Window, IDisposable
    {
        #region メソッド
        /// <summary>
        /// Builds a map from each album edit box to the number of assets that match both the smart
        /// catalog in the box's Tag and the criteria returned by ChangeNonDispCriteria(false). If a
        /// core exception occurs, the map is returned with only the boxes counted before it.
        /// </summary>
        private Dictionary<LrdAlbumEditBox, ulong> CalcNumberofAssetItemForAlbumDisp(Object arg)
        {
            Dictionary<LrdAlbumEditBox, ulong> setItem = new Dictionary<LrdAlbumEditBox, ulong>();

            try
            {
                using (ILrdAssetCriteriaCreator creator = DB.GetAssetCriteriaCreator())
                {
                    List<LrdAlbumEditBox> listItem = arg as List<LrdAlbumEditBox>;
                    foreach (var item in listItem)
                    {
                        LrdSmartCatalogID scId = item.Tag as LrdSmartCatalogID;
                        uint NumberOfAsset = 0;
                        // The partial criteria is rebuilt for every box because the using block
                        // disposes it at the end of each pass.
                        using (ILrdAssetCriteria partialDefined = ChangeNonDispCriteria(false))
                        {
                            using (ILrdAssetSmartCatalog sc = GD.DB.GetSmartCatalog(scId))
                            using (ILrdAssetCriteria cri = sc.GetAssetCriteria())
                            using (ILrdAssetCriteria ret = creator.And(cri, partialDefined))
                                NumberOfAsset = DB.GetCountOfAsset(ret);
                        }
                        // The uint count widens to the ulong value type; a box that appears twice
                        // in the list makes Add throw.
                        setItem.Add(item, NumberOfAsset);
                    }
                }
            }
            catch (ILrdCoreException)
            {
                // ignore
            }

            return setItem;
        }

        /// <summary>
        /// Thin wrapper over the database; the returned vector is disposable.
        /// </summary>
        private ILrdAlbumIDVector GetAlbumIDs()
        {
            return GD.DB.GetAlbumIDs();
        }


        private ILrdSmartCatalogIDVector GetSmartCatalogIDs()
        {
            return GD.DB.GetSmartCatalogIDs();
        }

        /// <summary>
        /// Despite the name, this turns both the import and register buttons off.
        /// </summary>
        private void ControlIconEnable()
        {
            this.Import.IsEnable = false;
            this.RegisterFilesButton.IsEnable = false;
        }

        /// <summary>
        /// アルバム内のアセット登録数をカウントして返却する
        /// </summary>
        /// <param name="arg"></param>
        private int CalculateNumberOfAssetsInAlbum(Object arg)
        {
            int result = 0;

            // Item1 is the target album and Item2 is the smart catalog whose matching assets are
            // copied into it.
            Tuple<LrdAlbumID, ILrdAssetSmartCatalog> tup = arg as Tuple<LrdAlbumID, ILrdAssetSmartCatalog>;

            try
            {
                using (ILrdAssetCriteria assetCriteria = tup.Item2.GetAssetCriteria())
                using (ILrdAssetIDVector assetIds = GD.DB.GetAssetIDs(assetCriteria))
                using (ILrdAssetAlbum xmp_album = GD.DB.GetAlbum(tup.Item1))
                {
                    // The matching assets are added to the album. The value returned is the number
                    // of matches, not the album's new total.
                    xmp_album.AddAssets(assetIds);

                    // Set only after AddAssets succeeds, so a core exception leaves the result at
                    // 0.
                    result = assetIds.Count;
                }
            }
            catch (ILrdCoreException )
            {
                // ignore
            }


            return result;
        }

        /// <summary>
        /// 画面の不要ファイル表示、重複ファイル表示設定を更新する
        /// </summary>
        /// <param name="arg"></param>
        private void CalculateDuplicateFile(Object arg)
        {
            try
            {
                // Stays raised while the update runs and is cleared in finally, even when the
                // method throws.
                this.bCnagingFlag = true;

                // チェックボックスの状態をPLの可視化対象オブジェクトにセット
                var tup = arg as Tuple<IList, ImageFile>;
                // Copies the reference item's tri-state check onto every item in the list in
                // parallel. bCheckItem gets the plain bool, with null counting as false.
                tup.Item1.Cast<ImageFile>().AsParallel().ForAll(p =>
                    {
                        p.checkItem = tup.Item2.checkItem;
                        p.bCheckItem = tup.Item2.checkItem ?? false;
                    });

                // ｇｕｉｄインスタンス名とGｕｉｄソースそれぞれをチェック済みのVectorから取得
                LrdAssetID[] ids = GD.PL.getArray().Where(r => r.Guid != null && r.Guid != 0 && (r.checkItem ?? false) == true)
                    .Select(r => r.Guid).ToArray();
                // The vector holds only checked items that have a non-zero Guid and drives both
                // the size check and the duplicate count.
                using (ILrdAssetIDVector guidvector = new ILrdAssetIDVector(ids))
                {
                    // Holding the database lock stops the current database from being switched
                    // while it is read.
                    lock (this.dblockobj)
                    {
                        if (this.GetCurrentDB() != null)
                        {
                            // The result decides whether the import button can be enabled.
                            bool enablity = importInfoParam.GetTotalAssetSize(this.GetCurrentDB().get, guidvector);

                            // ボタン類の描画を調整する
                            if (Application.Current != null)
                            {
                                // The button states are posted to the UI thread and applied later,
                                // using the enablity and ids values captured here.
                                Application.Current.Dispatcher.BeginInvoke(
                                  new Action(
                                    () =>
                                    {
                                        // In PhotoCutter view both buttons stay off whatever is
                                        // checked. In other views Register is on only when at
                                        // least one item is checked.
                                        if ((LrdViewMode)GD[LrdGlobalConst.CurrentView] == LrdViewMode.PhotoCutter)
                                        {
                                            this.RegisterFilesButton.IsEnable = false;
                                            this.Import.IsEnable = false;
                                        }
                                        else
                                        {
                                            this.Import.IsEnable = enablity;
                                            if (ids.Count() == 0)
                                            {
                                                this.RegisterFilesButton.IsEnable = false;
                                            }
                                            else
                                            {
                                                this.RegisterFilesButton.IsEnable = true;
                                            }
                                        }
                                    }));
                            }
                        }
                        else
                        {
                            // With no current database, duplicate counts are recalculated from
                            // every item that has a Guid (tmpIds) together with only the checked
                            // ones (guidvector).
                            LrdAssetID[] tmpIds = GD.PL.getArray().Where(p0 => p0.Guid != null && p0.Guid != 0).Select(p => p.Guid).ToArray();

                            using (var guidvectorOrg = new ILrdAssetIDVector(tmpIds))
                            {
                                // 重複カウントを行う
                                dupInfoParam.ChangeSelectedItem(GD.DB, guidvectorOrg, guidvector);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                this.bCnagingFlag = false;
            }
        }

        private void ChangeNonDisplayToImported(Object arg)
        {
            // true restores the hidden items and false hides the already-imported ones. The two
            // calls are meant to be used as a pair.
            if ((bool)arg)
            {
                if (this.NonDisplayList != null)
                {
                    // GD.PL is changed only on the UI thread, in both directions.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            foreach (var item in this.NonDisplayList)
                            {
                                // Items put back by other means are skipped, so no item is
                                // inserted twice.
                                if (!GD.PL.Contains(item.Item2))
                                {
                                    // The saved index is clamped to the current length. Example:
                                    // PL [A,B,C] with B hidden becomes [A,C]; restoring B inserts
                                    // it at min(1,2)=1, which gives [A,B,C] again.
                                    int num = Math.Min(item.Item1, GD.PL.Count);
                                    GD.PL.Insert(num, item.Item2);
                                }
                            }
                        }
                        // 取り消し操作と演算競合が発生してNonDisplayListに入れたファイルがGD.PLから消えている場合は（InvalidOperationException）,
                        // GD.PLがnullの場合は(NullReferenceException)があるため
                        catch (InvalidOperationException)
                        {
                            // ignore 何もしない
                        }
                        catch (NullReferenceException)
                        {
                            // ignore 何もしない
                        }
                    });

                    // Clears the saved state so that the next hide call captures a fresh list.
                    this.ClearDisplayImportedItem();
                }
            }
            else
            {
                // A second hide call while items are still hidden does nothing.
                if (this.NonDisplayList == null)
                {
                    this.NonDisplayList = new List<Tuple<int, ImageFile>>();

                    if (GD.PL.Count > 0)
                    {
                        try
                        {
                            ImageFile imgfile = GD.PL.First() as ImageFile;

                            // 先頭のファイルが動画の場合は撮影日毎に対象を集める
                            if (imgfile != null && imgfile.mediaType == MediaType.Movie)
                            {

                                // Movie lists are grouped by the calendar date of DTime, so each
                                // day is handled on its own.
                                var q = from p in GD.PL
                                        group p by p.DTime.Date into g
                                        select g;

                                foreach (var item in q)
                                {
                                    var p00 = from p in item
                                              where p.AlreadyImport == Visibility.Visible && !(p.mediaType == MediaType.Movie)
                                              select p;

                                    var p001 = p00.Select(val => new Tuple<int, ImageFile>(GD.PL.IndexOf(val), val)).ToList();

                                    // If every item in the day except one is an imported
                                    // non-movie, the day's first item is also hidden and put
                                    // first. Example: a day of 4 items with 3 imported stills
                                    // gives 3 == 4-1, so all 4 are hidden; with only 2 imported
                                    // stills the first item stays visible.
                                    if (p001.Count == item.Count() - 1)
                                    {
                                        var head_p001 = item.First();
                                        if (head_p001 != null)
                                            p001.Insert(0, new Tuple<int, ImageFile>(GD.PL.IndexOf(head_p001), head_p001));
                                    }

                                    this.NonDisplayList.AddRange(p001);
                                }
                            }
                            else
                            {
                                // For lists that do not start with a movie, every already-imported
                                // item is hidden. Its index is taken before anything is removed.
                                var f = GD.PL.Where(p => (Visibility)p.AlreadyImport == Visibility.Visible).Select(val => new Tuple<int, ImageFile>(GD.PL.IndexOf(val), val)).ToList();
                                this.NonDisplayList = f;
                            }

                            // 該当アイテムを表示対象から一時的に外す。
                            Application.Current.Dispatcher.Invoke(() =>
                                {
                                    // Removal happens only after the whole list is built, so the
                                    // saved indices still refer to the list as it was.
                                    foreach (var item in this.NonDisplayList)
                                    {
                                        GD.PL.Remove(item.Item2);
                                    }
                                });
                        }
                        // 取り消し操作と演算競合が発生して 先頭のファイルがGD.PLから消えている場合は（InvalidOperationException）,
                        // GD.PLがnullの場合は(NullReferenceException)があるため
                        catch (InvalidOperationException)
                        {
                            // ignore 何もしない
                        }
                        catch (NullReferenceException)
                        {
                            // ignore 何もしない
                        }
                    }
                }
            }

        }

        private Tuple<bool, LrdAlbumTextBlock> DupulicateCheck(Object arg)
        {
            // Item1 runs the search. Item2 is passed back unchanged so that the caller knows which
            // album block the result belongs to.
            var tup = arg as Tuple<ILrdDuplicateSearchExecutor, LrdAlbumTextBlock>;
            var executor = tup.Item1;

            try
            {
                // The event is reset before the search and set again in finally, so anything
                // waiting on it is released only when the search ends, even if it fails.
                this.DuplicateEventflag.Reset();
                // The progress object is taken before Execute. The result is true only when
                // current equals total afterwards, meaning the search ran to the end.
                var progress = executor.GetProgress();
                executor.Execute();
                return Tuple.Create(progress.GetTotal() == progress.GetCurrent(), tup.Item2);
            }
            catch
            {
                // ignore
            }
            finally
            {
                UpdateThumbnail.CancelUpdate();
                this.DuplicateEventflag.Set();
            }

            // Reached only when an exception occurs, and reports that the search did not complete.
            return Tuple.Create(false, tup.Item2);
        }

        /// <summary>
        /// Predicate that matches items whose tri-state check is explicitly true.
        /// </summary>
        private static bool ChangeNonDisplayToImported0(ImageFile p)
        {
            return p.checkItem == true;
        }

        /// <summary>
        /// Predicate that matches items whose non-display mark is Hidden.
        /// </summary>
        private static bool ChangeNonDisplayToImported1(ImageFile p)
        {
            return p.bNonDisplay == Visibility.Hidden;
        }

        private void ChangeNonDisplayCondition(Object arg)
        {
            var tuple = arg as Tuple<Tuple<LrdCommandSource, ImageFile>, List<ImageFile>>;
            if (tuple == null)
                return;

            List<ImageFile> selectedimages = tuple.Item2;
            if (selectedimages == null)
                return;

            // A plain left click acts only on the clicked item, whatever is selected.
            if (tuple.Item1.Item1 == LrdCommandSource.LeftMouseClick)
            {
                selectedimages = new List<ImageFile>();
                selectedimages.Add(tuple.Item1.Item2);
            }

            Visibility hideState = Visibility.Visible;

            var mouseselect = tuple.Item1.Item2;
            // With a clicked item, its current mark is passed on as hideState.
            if (mouseselect != null)
            {
                // マウスクリックした時に非表示設定を行う
                hideState = mouseselect.bNonDisplay;
            }
            else
            {

                // オレンジマーク・緑マークをクリックした時に非表示設定を行う
                var orangeHide = selectedimages.Where(p => p.bNonDisplay == Visibility.Visible);
                // Without a clicked item, the state is Visible only if all selected items are
                // Visible. Example: 3 selected with 2 Visible gives 2 != 3, so Hidden.
                hideState = orangeHide.Count() == selectedimages.Count ? Visibility.Visible : Visibility.Hidden;
            }

            List<LrdAssetID> hideAssetIDs = new List<LrdAssetID>();
            // A clicked item outside the selection is changed alone; otherwise the whole selection
            // is changed.
            if (mouseselect != null && !selectedimages.Contains(mouseselect))
            {
                hideAssetIDs.Add(mouseselect.Guid);
            }
            else
            {
                foreach (var selectedimage in selectedimages)
                {
                    hideAssetIDs.Add(selectedimage.Guid);
                }
            }
            {
                var result = Tuple.Create(hideState, hideAssetIDs);

                LrdMenuCommand cmd = new LrdMenuCommand();
                Task t;
                try
                {
                    // The command runs to completion on this thread. The criteria taken by
                    // getCurrentCriteria is released in finally even if the task fails.
                    t = cmd.ChangeNonDisplayCondition(result, this.getCurrentCriteria());
                    t.Wait();
                }
                finally
                {
                    this.releaseCurrentCriteria();
                }

                // The count update is posted to the UI thread only after the command has finished.
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(
                      () =>
                      {
                          InternalSetNumberOfAsset(223u);
                      }));
            }
        }

        private void SaveStillImageImp(object arg)
        {
            // Only the call that raises the counter from 0 to 1 saves. Example: two calls that
            // overlap see 1 and 2, so only the first saves, and each call decrements the counter
            // on the way out.
            if (Interlocked.Increment(ref _SnapShotCount) == 1)
            {
                this.SaveAsStillImage((StillType)arg);
            }

            Interlocked.Decrement(ref _SnapShotCount);
        }

        private void InternalSetNumberOfAsset()
        {
            this.SetNumberOfAsset(147u);
        }

        /// <summary>
        /// Predicate that matches items that have an asset Guid.
        /// </summary>
        private static bool SaveStillImageImp0(ImageFile p)
        {
            return p.Guid != null;
        }

        /// <summary>
        /// Takes an ImageFile array. For each item with an asset, it deletes the GPX coordinate and
        /// takes the asset out of its first tag in the GPX category. The result is true if any
        /// asset was taken out of such a tag.
        /// </summary>
        private bool RegisterGPXImp(object p)
        {
            ImageFile[] strlist = p as ImageFile[];
            bool ret = false;
            foreach (var item in strlist)
            {
                ILrdAsset asset = item.GetAsset();
                if (asset != null)
                {
                    // GPXタグも未取得の場合は念のためGPXの取り消し処理を実行しておく

                    asset.DeleteGpxCoordinate();

                    // Tag handles are disposed as the loop goes, including the one that is
                    // matched.
                    using (var tagID = asset.GetTagIDs())
                    {
                        foreach (var value in tagID)
                        {
                            using (var asseTag = this.GD.DB.GetTag(value))
                            {
                                if (asseTag.GetCategoryName() == "GPX")
                                {
                                    // GPXカテゴリのタグからアセットを外す。
                                    asseTag.RemoveAsset(asset.GetID());
                                    ret = true;
                                    break; // 内部ループのみを抜ける
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }

        private bool MergeImp(object p)
        {
            // This method disposes the id it is given, in finally, so the caller must not use the
            // id afterwards.
            var id = p as LrdImportLogID;
            
            bool ret = false;
            try
            {
               
                using (var ImportLog = DB.GetImportLog(id))
                {
                    // The result becomes true if the import log reports any of the three tags as
                    // not set. A core exception leaves it false.
                    bool found_shutter = ImportLog.IncludeNotSetTag("CtsMetaDataId_323");
                    if (found_shutter)
                    {
                        ret = true;
                    }

                    bool found_iso = ImportLog.IncludeNotSetTag("CtsMetaDataId_324");
                
                    if (found_iso)
                    {
                        ret = true;
                    }
                    
                    bool found_whitebalance = ImportLog.IncludeNotSetTag("CtsMetaDataId_308");
                    if (found_whitebalance)
                    {
                        ret = true;
                    }
                  
                }
            }
            catch (ILrdCoreException )
            {

            }
            finally {
                if (id != null) {
                    id.Dispose();
                }
            }




            return ret;
        }

    

        private void ApplyFrameRateForStillSequence(object arg)
        {
            try
            {
                // Item1 is the asset id and Item2 the frame-rate text, for example "59.94".
                var tuple_arg = arg as Tuple<ulong, string>;
                ulong id = tuple_arg.Item1; // AssetID
                string val = tuple_arg.Item2; // FrameRate


                // 取得したfpsをLRF内部形式でないといけないので、String->CtsFractionに変換する。
                using (LrdAssetID assetid = new LrdAssetID(id))
                using (ILrdAsset asset = GD.DB.GetAsset(assetid))
                using (ILrdStillSequcenceOperation stillOperator = asset.GetStillSequenceOperation())
                using (CtsFraction stillFrameRate = new CtsFraction())
                {
                    // Known rates map to exact fractions. NTSC-style rates use a denominator of
                    // 1001, so "29.97" becomes 30000/1001 rather than 2997/100.
                    switch (val.ToString())
                    {
                        case ("120.00"): stillFrameRate.nNumerator = 120; stillFrameRate.nDenominator = 1; break;
                        case ("119.88"): stillFrameRate.nNumerator = 120000; stillFrameRate.nDenominator = 1001; break;
                        case ("60.00"): stillFrameRate.nNumerator = 60; stillFrameRate.nDenominator = 1; break;
                        case ("59.94"): stillFrameRate.nNumerator = 60000; stillFrameRate.nDenominator = 1001; break;
                        case ("50.00"): stillFrameRate.nNumerator = 50; stillFrameRate.nDenominator = 1; break;
                        case ("30.00"): stillFrameRate.nNumerator = 30; stillFrameRate.nDenominator = 1; break;
                        case ("29.97"): stillFrameRate.nNumerator = 30000; stillFrameRate.nDenominator = 1001; break;
                        case ("25.00"): stillFrameRate.nNumerator = 25; stillFrameRate.nDenominator = 1; break;
                        case ("24.00"): stillFrameRate.nNumerator = 24; stillFrameRate.nDenominator = 1; break;
                        case ("23.98"): stillFrameRate.nNumerator = 24000; stillFrameRate.nDenominator = 1001; break;
                        case ("20.00"): stillFrameRate.nNumerator = 20; stillFrameRate.nDenominator = 1; break;
                        case ("15.00"): stillFrameRate.nNumerator = 15; stillFrameRate.nDenominator = 1; break;
                        default:
                            {
                                // Undefined.
                                var nval = float.Parse(val);
                                var mod_val = nval - (int)nval;
                                if (mod_val == 0)
                                {
                                    stillFrameRate.nNumerator = (int)nval;
                                    stillFrameRate.nDenominator = 1;
                                }
                                else
                                {
                                    stillFrameRate.nNumerator = (int)(nval * 100.0f);
                                    stillFrameRate.nDenominator = 100;
                                }
                            }
                            break;
                    }

                    // The fraction is written to the asset before the list item is updated. A
                    // parse failure in the default case therefore leaves both unchanged, and the
                    // error is swallowed by the outer catch.
                    stillOperator.SetFrameRate(stillFrameRate);

                    var t = GD.PL.FindItem(id);
                    if (t != null)
                    {
                        // The displayed text adds a "p" suffix to the raw value, for example
                        // "59.94p".
                        t.FrameRate = val + "p";
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Forwards a fixed code to SetNumberOfAsset.
        /// </summary>
        private void InternalSetNumberOfAsset0()
        {
            this.SetNumberOfAsset(128u);
        }

      
        /// <summary>
        /// Forwards the same code as InternalSetNumberOfAsset0.
        /// </summary>
        private void InternalSetNumberOfAsset1()
        {
            this.SetNumberOfAsset(128u);
        }

        private void ChangeAssetNoteText(object args)
        {
            // Item1 is the note text and Item2 the asset it is written to.
            var tup = args as Tuple<string, LrdAssetID>;
            var asset = GD.DB.GetAsset(tup.Item2);
            asset.SetComment(tup.Item1);
        }
        #endregion

        /// <summary>
        /// Idempotent. The worker object and its thread are each created only once, so repeated
        /// calls do not start a second thread.
        /// </summary>
        private void SetupThumbnailManager()
        {
            if (this.thumclass == null)
            {
                this.thumclass = new ThumbnailthreadClass();
            }
            if (this.thread == null)
            {
                this.thread = new System.Threading.Thread(thumclass.ThumbnailThread);
                this.thread.Name = LrdConstant.LrdConstantThread.LrdThreadNameIdleMakeThread;
                // As a background thread it does not keep the process alive at exit. STA apartment
                // and lowest priority are requested before Start, because neither can be changed
                // once the thread is running.
                this.thread.IsBackground = true;
                this.thread.TrySetApartmentState(System.Threading.ApartmentState.STA);
                this.thread.Priority = System.Threading.ThreadPriority.Lowest;
                this.thread.Start();
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the window from any area that passes this event through. DragMove
            // needs the left button to be held down.
            this.DragMove();
        }

        private void SetupMulticamImportListener()
        {
            // 外部アプリケーションからの受信用に、パイプサービスを別スレッドで開始する。
            this.ap.pipEDIUS = new PipeService();
            // The receive loop runs on its own background thread so that it does not block the UI
            // or delay exit.
            this.ap.wcfThreadEDIUS = new System.Threading.Thread(this.ap.pipEDIUS.StarRecieveServiceEDIUS);
            this.ap.wcfThreadEDIUS.IsBackground = true;
            this.ap.wcfThreadEDIUS.Start();
            // The service is also stored in the global data so that other code can reach it.
            this.GD[LrdGlobalConst.PipServerEDIUS] = this.ap.pipEDIUS;


            // Received messages are handled by RecieveEvent. The handler is attached only after
            // the thread has started.
            this.ap.pipEDIUS.RecvEvent += this.RecieveEvent;
        }

        private void UpdateTimecodeMode()
        {
            // スタート時の表示モードを通知する
            this.UpdateViewMode((LrdViewMode)this.GD[LrdGlobalConst.CurrentView]);

            if (this.GD != null && this.GD.PL != null)
                this.GD.PL.SetDropFrame(IsDropFrame());
        }
    }
}
