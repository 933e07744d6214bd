// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.PreviewPlayer.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // DeleteAsync_Command: another version's handler (DBAssetApi, m_main_Days_, LrdRadiantMessageBox … exist nowhere); its command is bound to the main line's handler of the same job.
        /// <summary>
        /// 複数コピー削除のコマンド
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">RoutedEventArgsクラスのイベント引数</param>
        private async void DeleteAsync_Command(object sender, RoutedEventArgs e)
        {
            // GetCurrentSelectionItems supplies the selection; a null list ends the command before
            // any dialog is shown.
            var lst = GetCurrentSelectionItems();
            if (lst == null)
            {
                return;
            }

            // 確認
            Collection<ulong> lstItems = new Collection<ulong>();
            // lstItems gets every selected file's id, while nofFile counts only files whose
            // taskState is not CopyAsWaiting. For example, three files with one CopyAsWaiting give
            // a count of 3 and nofFile 2.
            uint nofFile = 0;
            IEnumerable<ImageFile> nofillst = lst.OfType<ImageFile>();
            // Items that are not ImageFile, or whose Guid is null, are neither counted nor
            // removed.
            foreach (ImageFile ifile in nofillst.Where(p => p.Guid != null))
            {
                lstItems.Add(ifile.Guid.id);
                if (ifile.taskState != TaskState.CopyAsWaiting)
                {
                    nofFile++;
                }
            }
            // The flag starts as the inverse of the stored CheckRemovingAssetDialog and is passed
            // by ref, so the dialog can change it.
            bool nofFileDialog = !((LayoutSetting)GD[LrdGlobalConst.LayoutSetting]).CheckRemovingAssetDialog;
            LrdDialogResult dr = LrdMessageDlg.ConfirmationCopyRemove(lstItems.Count(), nofFile, ref nofFileDialog);
            // Any result other than OK cancels: nothing is removed and the setting is left as it
            // was.
            if (dr != LrdDialogResult.OK)
            {
                return;
            }
            // チェックを入れた場合に設定値を更新する。
            var layoutSetting = (LayoutSetting)(GD[LrdGlobalConst.LayoutSetting]);
            // When the returned flag differs from the stored value, it is written to both the
            // in-memory LayoutSetting and the persisted user settings.
            if (nofFileDialog != layoutSetting.CheckRemovingAssetDialog)
            {
                layoutSetting.CheckRemovingAssetDialog = nofFileDialog;
                Properties.UserSetting.Default.CheckRemovingAssetDialog = nofFileDialog;
                Properties.UserSetting.Default.Save();
            }
            // The second Yes/No prompt appears only when nofFile is above zero; any answer but Yes
            // cancels.
            if (nofFile > 0)
            {
                /* nofFile値がAMにメッセージ表示を依頼したものが何か確認できる状態でないため、
                 * [RES_strMessageHaveAlreadyWrote]部のテキストで通知できるにとどまっている。 
                 */
                MessageBoxResult mdr = System.Windows.MessageBox.Show(Days.Properties.Resources.RES_strMessageHaveAlreadyWrote, Days.Properties.Resources.RES_strConfirmation, MessageBoxButton.YesNo);
                if (mdr != MessageBoxResult.Yes) {
                    return;
                }
            }

            // レスポンスが悪い事があるのでUIハングアップチェックは無効にしておく
            LrdUIHangChecker.SetEnableCheck(false);
            GC.WaitForFullGCComplete();
            LrdUIHangChecker.SetEnableCheck();
            // Finish is reached even if Remove throws, because the exception is caught and dropped
            // after the await.
            LoadingMarker.Begin();
            try
            {
                await Task.Factory.StartNew(delegate()
                {
                    // Remove runs on a worker thread with the ulong ids gathered above, so the UI
                    // thread is not blocked.
                    GD.PL.Remove(lstItems, true);
                });
            }
            catch
            {
            }
            // The count is read from GD.PL after removal, and the preview is cleared and refreshed
            // so that it stops showing a removed item.
            SetNumberOfAsset((uint)GD.PL.Count());
            GC.WaitForFullGCComplete();
            LoadingMarker.Finish();
            SetPreviewImage(null);
            UpdatePreview();
        }

        // GPX_delete_Command: another version's handler (DBAssetApi, m_main_Days_, LrdRadiantMessageBox … exist nowhere); its command is bound to the main line's handler of the same job.
        /// <summary>
        /// remove GPS data
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">RoutedEventArgsクラスのイベント引数</param>
        private async void GPX_delete_Command(object sender, RoutedEventArgs e)
        {
            List<ImageFile> imageFiles = new List<ImageFile>();
            // The live-capture match is added only when exactly one item is current; with none or
            // several, only layout tracks are reset.
            if (pmain.getCurrentList.Count == 1)
            {
                // The LiveCapture items of every GD.PL entry are searched, and those whose Guid
                // equals the single current id are kept.
                var ifile = GD.PL.SelectMany(p => p.LiveCapture)
                                     .Where(q => q.Guid != null)
                                     .Where(r => r.Guid == pmain.getCurrentList[0])
                                     .OfType<ImageFile>()
                                     .ToList();
                imageFiles.AddRange(ifile);
            }
            // Layout tracks are taken only when haveGps is true; null or false is skipped.
            imageFiles.AddRange(GD.PL.LayoutTracks.OfType<ImageFile>().Where(s => s.haveGps != null && s.haveGps.GetValueOrDefault(false) == true));
            try
            {
                await Task.Factory.StartNew(delegate()
                {
                    // Both resets run off the UI thread. An exception stops the loop and is
                    // caught, and ClearGpsInfo still runs.
                    foreach (ImageFile ifile in imageFiles)
                    {
                        ifile.ResetGpxLocation();
                        ifile.ResetHaveGPS();
                    }
                });
            }
            catch { }
            pmain.ClearGpsInfo();
        }

        // RegisterSnapshotEnd: another version's end of a snapshot's registration (GD.DC, ILrdContentDB.RegisterNas, MyMediaFile, LiveCaptureInfoImport exist nowhere); the snapshot's register task ends with ProgressbarEnd, as the other register tasks do.
        /// <summary>
        /// 登録終わり
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        protected async void RegisterSnapshotEnd(object obj, EventArgs e)
        {
            // obj must be an LrddbRegisterFile; any other sender throws here, outside the try.
            LrdOperationResult opr = ((LrddbRegisterFile)obj).OperationResult;
            try
            {
                await Task.Factory.StartNew(delegate()
                {
                    // On success, the Assets result must be an IList<ILrdAsset>; a null result or
                    // any other type shows the register-fail message.
                    if (!opr.bError)
                    {
                        var regResult = opr.GetResult(LrdResultType.Assets);
                        if (regResult == null)
                        {
                            LrdMessageDlg.Show(Days.Properties.Resources.RES_v03_strRegisterFail, LrdMessageLevel.Error);
                            // This return leaves only the delegate, so the GC signal and the count
                            // update at the end still run.
                            return;
                        }

                        var outAssets = regResult as IList<ILrdAsset>;
                        if (outAssets == null)
                        {
                            LrdMessageDlg.Show(Days.Properties.Resources.RES_v03_strRegisterFail, LrdMessageLevel.Error);
                            return;
                        }
                        // The foreach casts each element to LrdAsset; an element of another type
                        // throws, the outer catch takes the exception, and the remaining assets
                        // are skipped.
                        foreach (LrdAsset asset in outAssets)
                        {
                            MyMediaFile ifile = new MyMediaFile(asset);
                            // サムネイル作成予約し、保存しない
                            ifile.requestThumnailnUpdate(GD.DC.ThumbnailManager, false);
                            // アセットレジスト登録
                            ProcResultCode timeCode = GD.DB.RegisterNas(asset);
                            // A non-OK code disposes the new file, shows the code's name and
                            // continues with the next asset, so one failure does not stop the
                            // rest.
                            if (timeCode != ProcResultCode.OK)
                            {
                                ifile.Dispose();
                                LrdMessageDlg.Show(timeCode.ToString(), LrdMessageLevel.Error);
                                continue;
                            }

                            ifile.Guid = asset.GetGuid();
                            // Index 0 puts the new snapshot first in GD.PL.
                            GD.PL.Insert(0, ifile);
                            // The live-capture import runs as a separate task named "SnapShot"
                            // that this loop does not await.
                            GD.TaskStart(Task.Factory.StartNew(() =>
                            {
                                ILrdContentDB gDB = GD.DB;
                                // The LrdAssetID read from ifile.Guid is disposed once the import
                                // returns.
                                using (LrdAssetID  aid = ifile.Guid)
                                {
                                    Days.QueuedCommand.DaysCore.LiveCaptureInfoImport(gDB, aid.id);
                                }

                                System.GC.Collect();
                                System.GC.WaitForPendingFinalizers();
                            }
                                ), "SnapShot");
                        }
                    }
                    else
                    {
                        // Connection, login, initialisation and node errors show the fail message
                        // and return. Any other code, or a message that is not a ProcResultCode,
                        // reaches the same message below, so it is shown once on every failure
                        // path.
                        if ((opr.message != null) && (opr.message.GetType() == typeof(ProcResultCode)))
                        {
                            var pcr = (ProcResultCode)(opr.message);
                            if ((pcr == ProcResultCode.ERROR_NO_CONNECTION) || (pcr == ProcResultCode.ERROR_MAX_CONNECTION) ||
                                (pcr == ProcResultCode.ERROR_NOT_INIT) || (pcr == ProcResultCode.ERROR_NODE_ID) ||
                                (pcr == ProcResultCode.ERROR_NO_NETWORK) || (pcr == ProcResultCode.ERROR_NOT_LOGIN)
                            )
                            {
                                LrdMessageDlg.Show(Days.Properties.Resources.RES_v03_strRegisterFail, LrdMessageLevel.Error);
                                return;
                            }
                        }
                        LrdMessageDlg.Show(Days.Properties.Resources.RES_v03_strRegisterFail, LrdMessageLevel.Error);
                    }
                });
            }
            catch { }
            // These lines run after the worker finishes or fails, so the count includes any
            // snapshots inserted above.
            LrdTouchGC.Set();
            SetNumberOfAsset((uint)(GD.PL.Count()));
        }

        // Lines of ReleasePreviewImage: clears ImageFile.Result, which exists nowhere.
            // The result is cleared before the reference is dropped.
            previewImageFile.Result = null;
    }
}
