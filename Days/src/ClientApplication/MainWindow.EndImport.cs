/*
 * Handles the main window's delete/trash command, starts a still-image save, inserts newly
 * imported assets into the displayed photo list, and registers or clears GPX data for the
 * selection. The delete handler uses the bDeleteProcessing flag to drop clicks that arrive while
 * one is still running. EndImportAction does its list work on a worker task and counts calls in
 * flight with _RegisterEndProcCount, so only the last one to finish refreshes the asset count on
 * the dispatcher. Most state is read from the shared GD store, keyed by LrdGlobalConst values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using Days.LrdImageItem;
using Days.LrdConstant;
using Days.Commnad;

using Days.LrdGlobalDataName;
using System.Threading.Tasks;
using Microsoft.WindowsAPICodePack.Shell;

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        private async void OnClickedEventHandlerAsync(object sender, RoutedEventArgs e)
        {
            // A click that arrives while an earlier one is still awaiting is ignored; the flag is
            // cleared in finally, so a swallowed exception does not block later deletes.
            if (bDeleteProcessing)
            {
                return;
            }

            bDeleteProcessing = true;
            try
            {

                LrdMenuCommand objMenu = new LrdMenuCommand();


                LrdCurrentSideBar cur = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
                // In the object view, a click that started on a Button acts on every checked item
                // of GD.PL rather than on the clicked target.
                if (cur == LrdCurrentSideBar.KEObject && e.OriginalSource is Button)
                {
                    // Keys are the string form of each asset id.
                    Dictionary<string, LrdAssetID> objDic = GD.PL.Where(p => p.checkItem == true).Select(p =>
                          new LrdAssetID(p.Guid.id)).ToDictionary(p => p.id.ToString());

                    objMenu.TrashClicked(objDic);
                }
                else
                {

                    // Other views build the target set from the sender and event arguments; a null
                    // or empty result does nothing.
                    Dictionary<string, LrdAssetID> objDic = await CreateSelectedItemDictironay(GetCommandTargetImageFile(sender, e));

                    if (objDic != null && objDic.Count > 0)
                    {
                        // In the trash the files are deleted (TrashCleanCommand); the facemark
                        // view does nothing; every other view sends them to the trash.
                        switch (cur)
                        {
                            case LrdCurrentSideBar.Trash:
                                objMenu.TrashCleanCommand(objDic);
                                break;
                            case LrdCurrentSideBar.KEFacemark:
                                break;
                            default:
                                objMenu.TrashClicked(objDic);
                                break;
                        }
                    }
                }
            }
            catch (ApplicationException)
            {
            }
            finally
            {
                bDeleteProcessing = false;
            }
        }

        private async void addCopyProgress()
        {
            StillType stillType = ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).stillType;

            // Runs SaveStillImageImp on a worker task with the still type read from the generic
            // page dialog, registered with GD.TaskStart under this method's name.
            await GD.TaskStart(Task.Factory.StartNew(SaveStillImageImp, stillType), System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private async void EndImportAction(object obj)
        {
            // Incremented before any work and decremented after EndCircle, so the counter tracks
            // how many import endings are still running.
            Interlocked.Increment(ref _RegisterEndProcCount);
            try
            {
                await Task.Factory.StartNew(o =>
                {
                    LrdViewMode viewMode = (LrdViewMode)GD[LrdGlobalConst.CurrentView];
                    LrdCurrentSideBar cur = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
                    showItem mode = (showItem)GD[LrdGlobalConst.kShowItemMode];

                    // The task stops unless the view is not the object view, the sidebar is
                    // Library or Folder, photos are shown, and the generic page's bOnlyNonDisplay
                    // is false. For example, Folder with ShowPhotos set and bOnlyNonDisplay false
                    // goes on to the copy list.
                    if ((viewMode == LrdViewMode.KEObjectView) ||
                        !((cur == LrdCurrentSideBar.KELibraly || cur == LrdCurrentSideBar.KEFolder) &&
                                  ((mode & showItem.ShowPhotos) == showItem.ShowPhotos && !((GenericPageDlg)(GD[LrdGlobalConst.GenericPage])).bOnlyNonDisplay)))
                    {
                        return;
                    }

                    // Only a copy-parameter dictionary is handled; any other argument ends the
                    // task quietly.
                    Dictionary<LrdCopyParamType, object> param = obj as Dictionary<LrdCopyParamType, object>;
                    if (param == null)
                    {
                        return;
                    }

                    ILrdAssetIDVector copyVec = param[LrdCopyParamType.KEAssetIDVector] as ILrdAssetIDVector;

                    if (copyVec == null || copyVec.Count <= 0)
                    {
                        return;
                    }

                    // In folder view with a smart catalog set, copyVec is narrowed to ids that
                    // match both the catalog's criteria and the copied ids, so only assets
                    // belonging to that folder are added.
                    if (cur == LrdCurrentSideBar.KEFolder)
                    {
                        LrdSmartCatalogID smartCatalogID = GD[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;
                        if (smartCatalogID != null)
                        {
                            ILrdContentDB db = GD.DB;
                            using (ILrdAssetSmartCatalog objCatalog = db.GetSmartCatalog(smartCatalogID))
                            {
                                using (ILrdAssetCriteria objCriteriaIn = objCatalog.GetAssetCriteria())
                                {
                                    copyVec = db.GetAssetIDs(db.GetAssetCriteriaCreator().And(objCriteriaIn,
                                       db.GetAssetCriteriaCreator().AssetIDs(copyVec)));
                                }
                            }
                        }
                    }

                    foreach (LrdAssetID id in copyVec)
                    {
                        // Ids already in the list are skipped, so a repeated notification adds no
                        // duplicates.
                        if (GD.PL.FindItem(id) == null)
                        {
                            ILrdAsset asset = GD.DB.GetAsset(id);
                            if (asset != null)
                            {
                                ILrdAssetTime sht = asset.GetShootDate();
                                // The shoot date is rebuilt to whole seconds; this value drives
                                // date-header grouping below.
                                DateTime dtime = new DateTime(
                                    sht.GetYear(),
                                    sht.GetMonth(),
                                    sht.GetDay(),
                                    sht.GetHour(),
                                    sht.GetMinute(),
                                    sht.GetSecond()
                                    );

                                ImageFile objImage = new ImageFile(id, dtime, GD.DB);


                                if (viewMode == LrdViewMode.KEDateView)
                                {
                                    // The date view inserts only while page 0 is shown; on any
                                    // other page, break ends the whole loop at the first new
                                    // asset.
                                    if (CurrentPage != 0)
                                    {
                                        break;
                                    }

                                    ImageFile first = GD.PL.FirstOrDefault();
                                    // A new header goes to index 0 when the list is empty or its
                                    // first item has another date; the image then lands at index
                                    // 1, right after that header. For example, a first item dated
                                    // 3 May and a new asset dated 4 May give a 4 May header at 0
                                    // and the image at 1.
                                    if (first == null || first.DTime.Date != dtime.Date)
                                    {
                                        ImageFile objImage1 = ImageFile.CreateDateTimeHeader(dtime, 1, 1);

                                        GD.PL.InsertItem(0, objImage1, Application.Current.Dispatcher);
                                    }

                                    GD.PL.InsertItem(1, objImage, Application.Current.Dispatcher);
                                }
                                else
                                {
                                    // Outside the date view, each new image goes right after the
                                    // current preview image.
                                    ImageFile objPos = GetPreviewImage();

                                    int iPos = (int)GD.PL.IndexOf(objPos);

                                    GD.PL.InsertItem(iPos + 1, objImage, Application.Current.Dispatcher);
                                }
                            }

                        }
                    }
                }, obj);

            }
            catch (InvalidOperationException) { }
            catch (ILrdCoreException) { }
            catch (ApplicationException) { }
            finally
            {
                // Runs after a completed, early-returned or swallowed-exception task alike.
                EndCircle();
            }

            // Only the call that brings the counter to zero posts InternalSetNumberOfAsset0. With
            // two imports ending, the first goes from 2 to 1 and skips; the second goes from 1 to
            // 0 and posts.
            if (Interlocked.Decrement(ref _RegisterEndProcCount) == 0)
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(InternalSetNumberOfAsset0));
            }
        }

        #region --- GPS　---- 
        private async void setGPS()
        {
            // Only Image-type ImageFile items are kept; the query is lazy and runs again for Count
            // and for each foreach.
            IEnumerable<ImageFile> vecEnumerabe = GetCurrentSelectionItems().OfType<ImageFile>();
            vecEnumerabe = vecEnumerabe.Where(p => p.AssetType == LrdAssetType.Image);

            int iCount = vecEnumerabe.Count();
            // With exactly one image, its GPX data is deleted directly; zero or several images
            // take the else branch.
            if (iCount == 1)
            {
                this.pmain.Delete_GPXData(null, null);

                //--- ロケーションマップを選択した場合 ---//
                if ((LrdViewMode)GD[LrdGlobalConst.CurrentView] == LrdViewMode.KEMapView)
                {
                    foreach (ImageFile tempImg in vecEnumerabe)
                    {
                        tempImg.ResetHaveGPS();
                    }
                }

            }
            else
            {
                LoadingMarker.Begin();

                Tuple<bool, bool> tpRet = null;
                try
                {
                    // RegisterGPXImp runs on a worker task over an array snapshot of the filtered
                    // selection.
                    tpRet = await GD.TaskStart(Task.Factory.StartNew(object2 => RegisterGPXImp(object2), vecEnumerabe.ToArray()), string.Empty);

                    // Item2 is RegisterGPXImp's result: true when a clip lost its GPX tag, which
                    // also shows the GPX-deleted notice below.
                    if (tpRet != null && tpRet.Item2)
                    {
                        SetNumberOfAsset(128);
                    }
                }
                catch
                {
                    // Any exception ends the method, but finally still runs first; tpRet stays
                    // null then, so only the loading marker is finished.
                    return;
                }
                finally
                {
                    // A GPX tag was removed (Item2)
                    if (tpRet != null && tpRet.Item2)
                    {
                        //--- ロケーションマップを選択した場合 ---//
                        if ((LrdViewMode)GD[LrdGlobalConst.CurrentView] == LrdViewMode.KEMapView)
                        {
                            foreach (ImageFile tempImg in vecEnumerabe)
                            {
                                tempImg.ResetHaveGPS();
                            }
                        }
                        LrdCreateMessagebox.createMessagebox(LrdCreateMessage.GPXDataDelete, null);
                    }
                    // Pairs with LoadingMarker.Begin on every path out of the try.
                    LoadingMarker.Finish();
                }
            }
        }
        #endregion
    }
}
