using System;
using System.Threading;
using ShowTask = System.Tuple<IGarsavelAssetCriteria, IGarsavelAssetCriteria>;
using ShowTaskB = System.Tuple<IGarsavelAssetCriteria, IGarsavelAssetCriteria, bool>;
using System.Windows;
using Days.GarsavelImageItem;
using System.Collections.Generic;
using Days.LrdConstant;
using Days.JalveRio;
using Days.GarsavelUtility;
using System.Linq;
using ShowTaskClear = System.Tuple<bool, IGarsavelAssetCriteria, IGarsavelAssetCriteria>;
using System.Windows.Controls;
using Days.Properties;
using System.Windows.Controls.Primitives;
using System.Threading.Tasks;
using System.Reflection;
using System.Globalization;
using ViewItemInfo = Days.ClientApplication.ViewItemInfoHelper;

namespace Days.ClientApplication
{
    public partial class MainWindow
    {

        private void ShowThumbnail_All(object args, CancellationToken ct)
        {
            try
            {
                ShowTask arg = args as ShowTask;
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                using (var viewCri = AllItemsMakeCriteria(arg))
                {
   

                    if (CurrentViewCriteria != null)
                    {
                        CurrentViewCriteria.Dispose();
                    }
                    CurrentViewCriteria = shared_ref<IGarsavelAssetCriteria>.make_shared(viewCri.CreateCopy());

                    MakeAssetView(viewCri, ct, GD.DB);
                    SetSpecifiedAsset(ct);
                    UpDateViewEvent.Set();
                }
              
            }
            catch (ApplicationException)
            {
            }


        }

        private void ShowThumbnail_Favorite(object args, CancellationToken ct)
        {
            try
            {
                ShowTask arg = args as ShowTask;
                using (var viewCri = MyFavoriteMakeCriteria(arg))
                {
                    if (CurrentViewCriteria != null)
                    {
                        CurrentViewCriteria.Dispose();
                    }
                    CurrentViewCriteria = shared_ref<IGarsavelAssetCriteria>.make_shared(viewCri.CreateCopy());

                    MakeAssetView(viewCri, ct, GD.DB);

                    SetSpecifiedAsset(ct);
                    UpDateViewEvent.Set();
                }

            }
            catch (ApplicationException)
            {
            }
        }

        private void ShowThumbnail_Trash(object args, CancellationToken ct)
        {
            IGarsavelAssetCriteria arg = args as IGarsavelAssetCriteria;
            try
            {
                using (var cri = GD.DB.GetAssetCriteriaCreator())
                using (var c1 = cri.NonDisplayFilter(IGarsavelAssetCriteriaCreator.NonDisplayFilterType.AI_NONDISP_BECAUSE_VOLUME_DELETED))
                using (var c2 = cri.NonDisplayFilter(IGarsavelAssetCriteriaCreator.NonDisplayFilterType.AI_NONDISP_BECAUSE_PHYSICALLY_DELETED))
                using (var c12 = cri.Or(c2, c1))
                using (var viewCri = cri.And(c12, arg))
                {
                    if (CurrentViewCriteria != null)
                    {
                        CurrentViewCriteria.Dispose();
                    }
                    CurrentViewCriteria = shared_ref<IGarsavelAssetCriteria>.make_shared(viewCri.CreateCopy());

                    MakeAssetView(viewCri, ct, GD.DB, false, false, true);
                    UpDateViewEvent.Set();
                }
            }
            catch (ApplicationException)
            {

            }
        }

        private void ShowThumbnail_Album(object args, CancellationToken ct)
        {
            try
            {
                ShowTask arg = args as ShowTask;

                GarsavelAlbumID album_id = (GarsavelAlbumID)GD[LrdGlobalConst.LbName_ActiveAlbumID];
                using (var viewCri = AlbumMakeCriteria(arg, album_id))
                {
                    if (CurrentViewCriteria != null)
                    {
                        CurrentViewCriteria.Dispose();
                    }
                    CurrentViewCriteria = shared_ref<IGarsavelAssetCriteria>.make_shared(viewCri.CreateCopy());

                    MakeAssetView(viewCri, ct, GD.DB);
                    SetSpecifiedAsset(ct);
                    UpDateViewEvent.Set();
                }
             
            }
            catch (ApplicationException)
            {

            }
        }

        private void ShowThumbnail_Offline(object args, CancellationToken ct)
        {
            try
            {
                ShowTask arg = args as ShowTask;
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                if (offNotify == null)
                {
                    return;
                }
                List<GarsavelAssetID> assetList = offNotify.GetOfflineList();

                using (var viewCri = AssetItemsMakeCriteria(assetList, arg))
                {
                    MakeAssetView(viewCri, ct, GD.DB);

                    if (CurrentViewCriteria != null)
                    {
                        CurrentViewCriteria.Dispose();
                    }
                    CurrentViewCriteria = shared_ref<IGarsavelAssetCriteria>.make_shared(viewCri.CreateCopy());
                }
            }
            catch (NullReferenceException)
            {
            }
            catch (IGarsavelCoreException)
            {
            }
        }

        private void ShowThumbnail_Duplicate(object args, CancellationToken ct)
        {
            try
            {
                ShowTaskB arg = args as ShowTaskB;
                if (ct.IsCancellationRequested)
                {
                    return;
                }
                List<GarsavelAssetID> assetList = new List<GarsavelAssetID>();
                if (DupSearchWindow != null)
                {
                    Dupsearch_Notify dupNoti = DupSearchWindow.Notify;
                    assetList = dupNoti.DuplicateList;
                }
                using(var viewCri = AssetItemsMakeCriteria(assetList, new Tuple<IGarsavelAssetCriteria, IGarsavelAssetCriteria>(arg.Item1, arg.Item2)))
                {
                    MakeAssetView(viewCri, ct, GD.DB);

                    if (!arg.Item3)
                    {
                        foreach (var elem in GD.PL.getArray())
                        {
                            elem.checkItem = (bool?)elem.bCheckItem;
                            if (bClosing || ct.IsCancellationRequested)
                            {
                                return;
                            }

                        }
                    }
                    else
                    {
                        // チェック状態、選択状態をクリアする。（ビュー更新）
                        GD.DB.ClearCheckState();
                    }

                    // 選択アイテムを変更する。
                    GarsavelAssetID[] assetlist = GD.PL.getArray().Where(p => p.Guid != null && p.Guid != 0ul).Select(p => p.Guid).ToArray();
                    using(var assetIDList = new IGarsavelAssetIDVector(assetlist))
                    using (var sdList = new IGarsavelAssetIDVector())
                    {
                        dupInfoParam.ChangeSelectedItem(GD.DB, assetIDList, sdList); 
                    } 
                    if (CurrentViewCriteria != null)
                    {
                        CurrentViewCriteria.Dispose();
                    }
                    CurrentViewCriteria = shared_ref<IGarsavelAssetCriteria>.make_shared(viewCri.CreateCopy());
                }
            }
            catch (ArgumentException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            catch (IGarsavelCoreException)
            {
            }
            catch (NullReferenceException)
            {
            }

        }

        private void ShowThumbnail_SmartCatalog(object args, CancellationToken ct)
        {
            try
            {
                var arg = args as ShowTaskClear;
                var argNoClear = new ShowTask(arg.Item2, arg.Item3);

                if (arg.Item1)
                {

                    using (var viewCri = AllItemsMakeCriteria(argNoClear))
                    {
                        if (CurrentViewCriteria != null)
                        {
                            CurrentViewCriteria.Dispose();
                        }
                        CurrentViewCriteria = shared_ref<IGarsavelAssetCriteria>.make_shared(viewCri.CreateCopy());

                        MakeAssetView(viewCri, ct, GD.DB);

                        UpDateViewEvent.Set();
                    }
                }
                else
                {
                    GarsavelSmartCatalogID smartAlbumId = GD[LrdGlobalConst.SmartCatalogID] as GarsavelSmartCatalogID;

                    if (smartAlbumId != null)
                    {
                        using (var viewCri = SmartAlbumMakeCriteria(argNoClear, smartAlbumId))
                        {
                            if (CurrentViewCriteria != null)
                            {
                                CurrentViewCriteria.Dispose();
                            }
                            CurrentViewCriteria = shared_ref<IGarsavelAssetCriteria>.make_shared(viewCri.CreateCopy());

                            MakeAssetView(viewCri, ct, GD.DB);

                            SetSpecifiedAsset(ct);
                            UpDateViewEvent.Set();
                        }
                    }
                }
            }
            catch (ApplicationException)
            {

            }
        }


        private void ShowThumbnail_ImportLog(object args, CancellationToken ct)
        {
            try
            {

                GarsavelImportLogID logIndex = GD[LrdGlobalConst.ImportLogID] as GarsavelImportLogID;
                if (logIndex != null)
                {
                    var arg = args as ShowTask;
                    using (var viewCri = ImportLogIdMakeCriteria(arg, logIndex))
                    {
                        MakeAssetView(viewCri, ct, GD.DB, bImportLog:true);
                        SetSpecifiedAsset(ct);
                        UpDateViewEvent.Set();

                        if (CurrentViewCriteria != null)
                        {
                            CurrentViewCriteria.Dispose();
                        }
                        CurrentViewCriteria = shared_ref<IGarsavelAssetCriteria>.make_shared(viewCri.CreateCopy());
                    }

                }
            }
            catch (ApplicationException)
            {
            }
        }

        private void ShowThumbnail_System(object arg, CancellationToken ct)
        {
            var cri = arg as shared_ref<IGarsavelAssetCriteria>;
            if (cri == null || ct.IsCancellationRequested)
            {
                return;
            }
            using (var _cri = cri.Value.CreateCopy())
            {   
                MakeAssetView(_cri, ct, GD.DB, bSystem:true);
                UpDateViewEvent.Set();
            }
        }

        #region CalendarView
        private void MakeAssetView(IGarsavelAssetCriteria cri, CancellationToken ct, IGarsavelContentDB db, bool bSystem = false, bool bFromImportDevice = false, bool bTrash = false, bool bImportLog = false)
        {
            BeginInvokeMethod(() => LoadingMarker.Begin());
            try
            {
                LrdViewMode mode = (LrdViewMode)GD[LrdGlobalConst.CurrentView];

                if (mode == LrdViewMode.modeCalendar || mode == LrdViewMode.modeCalendar)
                {
                    using (var assetIDVec = ThumbnailViewGetAsset(cri, bTrash, bImportLog, ct, db))
                    {
                        if (ct.IsCancellationRequested)
                        {
                            return;
                        }
                        CalRefreshAsync(assetIDVec, ct, db, bSystem, bFromImportDevice);
                    }
                }
                else if (mode == LrdViewMode.modeTimeline)
                {
                    using (var aid_list = TimelineViewGetAsset(cri, bTrash, bImportLog, ct, db))
                    {
                        if (ct.IsCancellationRequested)
                        {
                            return;
                        }
                        CalRefreshAsync(aid_list, ct, db, bSystem, bFromImportDevice);
                    }
                }
                else
                {
                    // Calendar View
                    var stateFilter = bImportLog ? IGarsavelContentDB.AssetStateFilter.AI_FILTER_ALL :
                                      bTrash ? IGarsavelContentDB.AssetStateFilter.AI_FILTER_NONDISP_ONLY :
                                               IGarsavelContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY;

                    var totalCount = db.GetCountOfAsset(cri, stateFilter);
                    BeginInvokeMethod(() => HitCount.Text = totalCount.ToString(CultureInfo.CurrentCulture));

                    using (IGarsavelAssetCalendarDayVector list = db.GetCalendarDay(cri, stateFilter))
                    using (IGarsavelAssetIDTimeVector repIdList = new IGarsavelAssetIDTimeVector(list.Count))
                    {
                        foreach (var day in list)
                        {
                            IGarsavelAssetIDTime repId = DaysCore.GetRepresentativeAsset(day);
                            repIdList.Add(repId);
                        }

                        ViewItemInfo.SelectedItemInfo info = ViewItemInfo.GetSelectedItemInfo();
                        if (info != null && info.posInfo != null && info.posInfo.id != ulong.MaxValue)
                        {
                            using (var idVector = new IGarsavelAssetIDVector())
                            {
                                idVector.Add(new GarsavelAssetID(info.posInfo.id));
                                using (var creator = db.GetAssetCriteriaCreator())
                                using (var idCri = creator.AssetIDs(idVector))
                                using (var activeAsset = creator.And(idCri, cri))
                                using (var idTimeVector = db.GetAssetIDTimes(activeAsset, stateFilter))
                                {
                                    if (idTimeVector != null && idTimeVector.Count > 0)
                                    {
                                        repIdList.AddRange(idTimeVector);
                                    }
                                }
                            }
                        }

                        CalRefreshAsync(repIdList, ct, db, bSystem, bFromImportDevice , true);
                    }
                }
            }
            finally
            {
                if (!bFromImportDevice)
                {
                    LrdCurrentSideBar sideBarMode = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
                    if(sideBarMode != LrdCurrentSideBar.Trash || !IsTrashCleaning)
                    {
                        BeginInvokeMethod(() => LoadingMarker.Finish());
                    }
                }
            }
        }
        #endregion

        #region internal method

        internal void CalRefreshAsync(IGarsavelAssetIDTimeVector assetIDVec, CancellationToken ct, IGarsavelContentDB db, bool bSystem = false, bool bFromImportDevice = false, bool bClearNotify = false)
        {
            try
            {
                GD.PL.RefreshAsync(assetIDVec, ct, db, Application.Current.Dispatcher, bClearNotify, bSystem, bFromImportDevice);
            }
            catch (IGarsavelCoreException)
            {
            }
            catch (NullReferenceException)
            {

            }
        }

        internal void CalRefreshAsync(IGarsavelAssetIDTimeDayGroupVector list, CancellationToken ct, IGarsavelContentDB db, bool bSystem = false, bool bFromImportDevice = false, bool bClearNotify = false)
        {
            try
            {
                GD.PL.RefreshAsync(list, ct, db, Application.Current.Dispatcher, bClearNotify, bSystem, bFromImportDevice);
            }
            catch (IGarsavelCoreException)
            {
            }
            catch (NullReferenceException)
            {

            }
        }

        internal void CalRefreshDeviceAsync<T>(T list, CancellationToken ct, IGarsavelContentDB db, bool bClearNotify = false)
        {
            GD.PL.DeviceReadingProcess += ReadingProgress;
            CancellationTokenSource source = new CancellationTokenSource();
            try
            {
                Application.Current.Dispatcher.Invoke(new Action(delegate()
                {
                    if (!bClearNotify)
                    {
                        GD.PL.NoNotifyClear();
                    }
                    else
                    {
                        GD.PL.Clear();
                    }

                    progBar = new GarsavelProgress(Days.Properties.Resources.Culture, () =>
                    {
                        var bgList = GD.PL.RefreshDevice<T>(list, source.Token, db, GD.DB, Application.Current.Dispatcher);
                        try
                        {
                            if (source.Token.IsCancellationRequested)
                            {
                                return;
                            }
                            foreach (ImageFile image in bgList)
                            {
                                if (source.Token.IsCancellationRequested)
                                {
                                    return;
                                }
                                GD.PL.AddNoNotify(image);
                            }
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                SetImportedItemVisible(IsDisplayImportedItem);
                                GD.PL.ListUpdate();
                            }));
                        }
                        catch (IGarsavelCoreException)
                        {
                        }
                        finally
                        {
                            // cancelled photolist create because of received cancel request
                            // so do not add to sort UI, stop by call laster processing of progress bar.
                            if (source.Token.IsCancellationRequested)
                            {
                                foreach (ImageFile image in bgList)
                                {
                                    image.Dispose();
                                }
                            }
                            int cnt = bgList.Count();
                            ReadingProgress(cnt + 1, cnt);
                        }
                    }, source);

                    progBar.Cancel_button += prgCnancel;
                    progBar.Owner = this;

                    progBar.ShowPDialog();
                }));
            }
            catch (IGarsavelCoreException)
            {
            }
            finally
            {
                if(source != null)
                {
                    if (source.Token.IsCancellationRequested)
                    {
                        BeginInvokeMethod(() =>
                        {
                            GD.PL.ListUpdate();
                        });
                    }
                }

                GD.PL.DeviceReadingProcess -= ReadingProgress;
                BeginInvokeMethod(() =>
                {
                    ThumbnailPainGrid.Focus();
                });
            }
        }

        private void prgCnancel(object sender, RoutedEventArgs e)
        {
            var src = sender as CancellationTokenSource;
            if (src == null)
            {
                return;
            }
            try
            {
                src.Cancel();
            }
            catch
            {
            }
        }

        private void ReadingProgress(int current, int total)
        {
            if (progBar != null)
            {
                progBar.Progress(current, total);
            }
            if (current > total)
            {
                BeginInvokeMethod(() =>
                {
                    if (progBar != null)
                    {
                        progBar.Close();
                        progBar = null;
                    }
                });
            }

        }

        internal void BeginInvokeMethod(Action act)
        {
            if (Application.Current != null)
                Application.Current.Dispatcher.BeginInvoke(act);
        }

        internal void BeginInvokeMethod(Action<CancellationToken> act, CancellationToken ct)
        {
            if (Application.Current != null)
                Application.Current.Dispatcher.BeginInvoke(act, ct);
        }

        internal void BeginInvokeMethod<T>(Action<T> act, T arg)
        {
            if (Application.Current != null)
                Application.Current.Dispatcher.BeginInvoke(act, arg);
        }

        internal void InternalSetNumberOfAsset(uint UpdateFlag = uint.MaxValue)
        {
            SetNumberOfAsset(UpdateFlag);
        }


        internal LrdCurrentSideBar CurrentSideBarItem
        {
            get
            {
                return (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
            }
            set
            {
                GD[LrdGlobalConst.CurrentSideBar] = value;
            }
        }

        // Count numbers of assets
        internal void SetNumberOfAsset(uint UpdateFlag = uint.MaxValue)
        {
            Action<IGarsavelAssetCriteria, IGarsavelContentDB>[] updateCountFunc = new Action<IGarsavelAssetCriteria, IGarsavelContentDB>[]
            {
                async (cri, DB) =>
                {
                    var assetCount = await DB.GetCountOfAssetAsync(cri, IGarsavelContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY);
                    BeginInvokeMethod(() =>
                    {
                        this.txtTotalCountAll.Text = assetCount.ToString(); 
                        this.txtTotalCountAllMask.Visibility = Visibility.Hidden; 
                    });
                },
                async (cri, DB) =>
                {
                    var assetCount = await DB.GetCountOfAssetAsync(cri, IGarsavelContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY);
                    BeginInvokeMethod(() =>
                    { 
                        this.Sidebinding.favo.txtTotalCountAll.Text = assetCount.ToString(); 
                        this.Sidebinding.favo.txtTotalCountAllMask.Visibility = Visibility.Hidden; 
                    });
                },
                async (cri, DB) =>
                {
                    var assetCount = await DB.GetCountOfAssetAsync(cri, IGarsavelContentDB.AssetStateFilter.AI_FILTER_NONDISP_ONLY);
                    BeginInvokeMethod(() =>
                    {
                        this.Sidebinding.trash.TotalItemCount = assetCount;
                    });
                },
                async (cri, DB) =>
                {
                    var assetCount = await DB.GetCountOfAssetAsync(cri, IGarsavelContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY);
                    BeginInvokeMethod(() =>
                    { 
                        this.Sidebinding.album.txtTotalCountAll.Text = assetCount.ToString();
                        this.Sidebinding.album.txtTotalCountAllMask.Visibility = Visibility.Hidden; 
                    });
                },
                async (cri, DB) =>
                {
                    GarsavelAlbumID albumID = GD[LrdGlobalConst.LbName_ActiveAlbumID] as GarsavelAlbumID;
                    SetNumberOfAssetAlbumFromItem(albumID);
                },
                async(cri, DB) =>
                {
                    var count = await DB.GetCountOfAssetAsync(cri, IGarsavelContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY);
                    BeginInvokeMethod(() =>
                    {
                        this.Sidebinding.ivxt.count_label.Content = Days.Properties.Resources.lblInteVertest + "[" + count.ToString() + "]";
                        this.Sidebinding.ivxt.count_label.Visibility = Visibility.Visible;
                    });
                },
            };
            
            using (var cri = ChangeNonDispCriteria(bAll: false))
            {
                try
                {
                    if ((UpdateFlag & 0x01) > 0)
                    {
                        updateCountFunc[0](cri.CreateCopy(), GD.DB);
                    }
                    if ((UpdateFlag & 0x02) > 0)
                    {
                        updateCountFunc[1](cri.CreateCopy(), GD.DB);
                    }
                    if ((UpdateFlag & 0x04) > 0)
                    {
                        updateCountFunc[2](cri.CreateCopy(), GD.DB);
                    }
                    if ((UpdateFlag & 0x10) > 0)
                    {
                        updateCountFunc[3](cri.CreateCopy(), GD.DB);
                    }
                    if ((UpdateFlag & 0x40)  > 0)
                    {
                        updateCountFunc[4](null, GD.DB);
                    }
                    if ((UpdateFlag & 0x80) > 0)
                    {
                        updateCountFunc[5](cri.CreateCopy(), GD.DB);
                    }
                    if ((UpdateFlag & 0x200) > 0)
                    {
                        updateCountFunc[6](cri.CreateCopy(), GD.DB);
                    }
                }
                catch
                {
                    return;
                }
            }
        }

        internal async void SetNumberOfAssetAlbumFromItem(GarsavelAlbumID _id)
        {
            using (var cri = AlbumMakeCriteria(from: null,album_id: _id))
            {
                var assetCount = await GD.DB.GetCountOfAssetAsync(cri, IGarsavelContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY);

                BeginInvokeMethod(() => {  if (Sidebinding != null && Sidebinding.album != null) { Sidebinding.album.txtTotalCountAll.Text = assetCount.ToString(); } } );
            }
        }

        internal void SetNumberOfAssetImportHistory(GarsavelImportLogID id, GarsavelAlbumEditBox box)
        {
            GD.TaskStart(smartTF.StartNew((arg) => 
            {
                var argment = arg as Tuple<ulong, GarsavelAlbumEditBox>;
                using (var cri = DB.GetAssetCriteriaCreator())
                using (var logId = new GarsavelImportLogID(argment.Item1))
                using (var viewCri = cri.ImportLogID(logId))
                {
                    var assetCount = GD.DB.GetCountOfAsset(viewCri, IGarsavelContentDB.AssetStateFilter.AI_FILTER_ALL);
                    var result = new Tuple<uint, GarsavelAlbumEditBox>(assetCount, argment.Item2);
                    Application.Current.Dispatcher.BeginInvoke(new Action<Tuple<uint, GarsavelAlbumEditBox>>((a) =>
                    {
                        var smartBox = a.Item2;
                        smartBox.SetCount(a.Item1);
                    }),result);
                }
            },new Tuple<ulong,GarsavelAlbumEditBox>(id.id, box)),MethodBase.GetCurrentMethod().Name);
        }

        internal void SetUpdatingStringinSmartCatalogCountArea()
        {
            BeginInvokeMethod(() =>
            {
                if (Sidebinding != null && Sidebinding.smart != null)
                {
                    var items = Sidebinding.smart.INItems();
                    foreach (var elem in items)
                    {
                        elem.SetCount(Days.Properties.Resources.RES_v03_strUpdating);
                    }
                }
            });
        }
        internal async Task SetNumberOfAssetSmart(ulong id)
        {
            using (var cri = SmartAlbumMakeCriteria(null, new GarsavelSmartCatalogID(id)))
            {
                var count = await GD.DB.GetCountOfAssetAsync(cri, IGarsavelContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY);

                BeginInvokeMethod(() =>
                {
                    if (Sidebinding != null && Sidebinding.smart != null)
                    {
                        foreach (var smartBox in Sidebinding.smart.INItems())
                        {
                            var smartId = smartBox.Tag as GarsavelSmartCatalogID;
                            if (smartId != null && smartId.id == id)
                            {
                                smartBox.SetCount(count);
                            }
                        }
                    }
                });
            }
        }

        private async Task<string> GetAlbumName(IGarsavelAssetAlbum album)
        {
            string name;
            using (var cri = DB.GetAssetCriteriaCreator())
            using (album)
            using (var viewCri = cri.AssetAlbum(album))
            {
                IGarsavelStringVector resVec = await DB.GetAssetAlbumNameFilterByCriteriaAsync(viewCri);
                name = string.Join(Environment.NewLine, resVec); ;
            }
            return name;
        }
        #endregion
    }
}
