// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.ImportHistory.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // TreeView_SelectedChanged_sub: another version's folder selection (server, network-storage and cache nodes, MediaDeviceStore, ETreeViewNodeType exist nowhere); the folder tree's selection opens the folder with ChangeSidebarSource (MainWindow.DeviceImport.cs).
        /// <summary>
        /// フォルダ内の画像をスライドビューに表示する(フォルダツリーのイベント)
        /// </summary>
        internal async void TreeView_SelectedChanged_sub(JalveRio.FolderTreeViewModel.TreeNode a)
        {
            // Runs on the calling thread before any work is queued, so it takes effect before the
            // media lookup starts.
            SetIsEnableFalse(true);
            // With the right side cast to object, == compares references, so CurrentTableName is
            // set only when GD holds that same string instance, not just an equal string.
            if (GD[LrdGlobalConst.RootFolder] == (object)a.ServerName.Name)
            {
                GD[LrdGlobalConst.CurrentTableName] = a.ServerName.Name;
            }
            // The lookup runs on LrdGlobalData.DBAccessScheduler. The method awaits the
            // ContinueWith task, so it completes only after the folder has been opened or skipped.
            await Task.Factory.StartNew(new Func<shared_ref<ILrdMarshalContentAccessA>>(() =>
                {
                    // ret stays null for any other node type and whenever a lookup fails; a null
                    // result makes the continuation open nothing.
                    shared_ref<ILrdMarshalContentAccessA> ret = null;
                    // サーバの場合
                    if (a.GetNodeType == JalveRio.ETreeViewNodeType.cacheFolder)
                    {
                        // Searches the global media store for the first registered media whose ID
                        // URI equals the node's MediaID.
                        var mds = LrdGlobalData.MediaDeviceStore;
                        ILrdMedia lred_media = null;

                        // If no media matches, lred_media stays null and the dispatched label
                        // update throws. Dispatcher.Invoke rethrows it here, the empty catch
                        // absorbs it, and ret stays null.
                        try
                        {
                            for (uint i = 0; i < mds.GetRegistedMediaListLength(); i++)
                            {
                                if (mds.GetRegistedMedia(i).GetMeidaIDURI() == a.MediaID)
                                {
                                    lred_media = mds.GetRegistedMedia(i);
                                    break;
                                }
                            }
                            // Invoke is synchronous, so the tab label and tooltip are set on the
                            // UI thread before the accessor is fetched.
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                TabLabel.Header = DaysCore.ConvertMediaIDToMediaString(lred_media.GetType());
                                TabLabel.ToolTip = a.MediaID;
                            }));

                            ret = lred_media.GetContentAccessor();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // ネットワークストレージの場合
                    else if (a.GetNodeType == JalveRio.ETreeViewNodeType.networkStore)
                    {
                        // This branch reads the store from GD under a string key; a missing or
                        // differently typed entry leaves ret null.
                        var mediaDeviceStore = GD["MediaDeviceStore"] as ILrdMediaDeviceStore;
                        if (mediaDeviceStore != null)
                        {
                            // The loop keeps going after a match, so when several media share the
                            // ID, the last match's label and accessor remain.
                            for (uint i = 0; i < mediaDeviceStore.GetRegistedMediaListLength(); i++)
                            {
                                var registedMedia = mediaDeviceStore.GetRegistedMedia(i);
                                if (registedMedia.GetMeidaIDURI() == a.MediaID)
                                {
                                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        TabLabel.Header = DaysCore.ConvertMediaIDToMediaString(registedMedia.GetType());
                                        TabLabel.ToolTip = registedMedia.GetMeidaIDURI();
                                    }));

                                    ret = registedMedia.GetContentAccessor();
                                }
                            }
                        }
                    }
                    // PCの場合
                    else if (a.GetNodeType == JalveRio.ETreeViewNodeType.computerName)
                    {
                        // PC nodes take the same path as cacheFolder nodes: first match by
                        // MediaID, label set on the UI thread, and exceptions absorbed.
                        var mds = LrdGlobalData.MediaDeviceStore;
                        ILrdMedia lred_media = null;

                        try
                        {
                            for (uint i = 0; i < mds.GetRegistedMediaListLength(); i++)
                            {
                                if (mds.GetRegistedMedia(i).GetMeidaIDURI() == a.MediaID)
                                {
                                    lred_media = mds.GetRegistedMedia(i);
                                    break;
                                }
                            }
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                TabLabel.Header = DaysCore.ConvertMediaIDToMediaString(lred_media.GetType());
                                TabLabel.ToolTip = a.MediaID;
                            }));
                            ret = lred_media.GetContentAccessor();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    return ret;
                }), default(CancellationToken), TaskCreationOptions.None, LrdGlobalData.DBAccessScheduler).ContinueWith(new Action<Task<shared_ref<ILrdMarshalContentAccessA>>>((t) =>
                {
                    // The folder opens only when both the wrapper and its get are non-null, and it
                    // opens with the media behind the found accessor.
                    if (t.Result != null && t.Result.get != null)
                    {
                        OpenIFolder_sub(a, t.Result.get.GetMedia());
                    }
                }));
        }
    }
}
