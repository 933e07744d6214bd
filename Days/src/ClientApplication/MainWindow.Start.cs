using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.QueuedCommand;

namespace Days.ClientApplication
{
    /// <summary>The OSD text sizes of the settings' view page (ViewPageDlg.OSDSize).</summary>
    internal enum OSD_SIZE
    {
        OSD_SIZE_S,
        OSD_SIZE_M,
        OSD_SIZE_L
    }

    /// <summary>Told by the menu commands which items they took out of the view.</summary>
    internal delegate void RemoveImageFileHandler(List<ImageFile> list);

    /// <summary>
    /// The start-up steps that the constructor and Loaded_mainWindow hand on, and the small members
    /// that the sidebar, the queued commands and the key bindings call.
    /// </summary>
    public partial class MainWindow : Window, IDisposable
    {
        /// <summary>
        /// End of the constructor, off the UI thread: opens the pipe that a second launch of the
        /// program talks to (RecieveEvent).
        /// </summary>
        private void xy()
        {
            SetupMulticamImportListener();
        }

        /// <summary>
        /// Posted by Loaded_mainWindow: commands and keys, the property pane and, once the App's
        /// tasks are done, the device listeners on the App's device manager (SetDeviceCallback), the
        /// sidebar with its folder tree; then the start view mode.
        /// </summary>
        private async void RestoreViewState()
        {
            InitializeMenu();
            InitPropertyPane();
            if (ap.initTask != null)
                await ap.initTask;
            await SetDeviceCallback();
            mm = GD[LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
            makeSideBar();
            UpdateTimecodeMode();
            RegisterFirstFolders();
        }

        /// <summary>
        /// The folders chosen in the first start's dialog (LrdSetUpFirstRegisterDialog) are
        /// registered with their subfolders, as the files opened from outside are in Loaded_mainWindow.
        /// </summary>
        private void RegisterFirstFolders()
        {
            List<string> folders = GD[LrdGlobalConst.PersistentFolder] as List<string>;
            if (folders == null || mm == null)
                return;
            GD[LrdGlobalConst.PersistentFolder] = null;
            List<ILrdMediaDeviceNode> nodes = new List<ILrdMediaDeviceNode>();
            foreach (var folder in folders)
            {
                var node = mm.GetDeviceNode(DaysCore.ConvertFilePathToURI(folder));
                if (node != null)
                    nodes.Add(node);
            }
            Dictionary<LrdCopyParamType, object> options = new Dictionary<LrdCopyParamType, object>() { { LrdCopyParamType.Recursive, true } };
            LrddbRegisterNode register = new LrddbRegisterNode(Properties.Resources.RES_v03_strRegister, options, null);
            register.UIBegin += ProgressbarStart;
            register.UIUpdate += UpdateLibrary2;
            register.UIEnd += ProgressbarEnd;
            oTask.addOperation(register, nodes);
        }

        /// <summary>Puts the tray icon that Loaded_mainWindow made on this window.</summary>
        private void AttachNotifyIcon()
        {
            LrdNotifyIcon notifyIcon = GD[LrdGlobalConst.notify] as LrdNotifyIcon;
            if (notifyIcon != null)
                notifyIcon.Attach(this);
        }

        /// <summary>Starts the thread that makes the assets' thumbnails.</summary>
        private void Void_ThumRegToAsset()
        {
            SetupThumbnailManager();
        }

        /// <summary>
        /// The cache that the import and register callbacks read: the imports per device (ProgressbarStart
        /// marks a running one, UnregisterImporting ends it).
        /// </summary>
        private void AddFormatCacheRegeist()
        {
            if (!(GD[LrdGlobalConst.WPF_IMPORTED_CACHE] is List<KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>>))
                GD[LrdGlobalConst.WPF_IMPORTED_CACHE] = new List<KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>>();
        }

        /// <summary>The user chose another language: the sidebar, the panes and the import history.</summary>
        private void ChangeCultureInfo(CultureInfo info)
        {
            RefreshAll_Language(info);
            ImportHistrory_ChangeCultureInfo(info);
        }

        /// <summary>
        /// End of a register or copy task (ProgressbarStart's pair): hides the library's progress
        /// bar, gives back the task's hold on its folder node and shows the new assets.
        /// </summary>
        internal void ProgressbarEnd(object obj, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action<object>((arg) =>
            {
                FolderTreeViewModel.TreeNode node = null;
                Dictionary<LrdCopyParamType, object> options = arg as Dictionary<LrdCopyParamType, object>;
                if (options != null && options.ContainsKey(LrdCopyParamType.Node))
                    node = options[LrdCopyParamType.Node] as FolderTreeViewModel.TreeNode;
                if (node != null)
                {
                    // The hold a task took with AddRefNode is given back; the tree's own stays.
                    if (node.nodeRefCount > 1)
                        node.SubRefNode();
                }
                CloseProgressAndUpdateThumbAndCount(arg);
            }), obj);
        }

        /// <summary>Shows the current page again and the sidebar's counts (after a register, an import).</summary>
        private void UpdateThumAndCount(object arg)
        {
            UpdateThumbnailViewForPageUpdate();
            SetNumberOfAsset();
        }

        /// <summary>
        /// Before a sidebar section opens: with bCancel the running view update stops; the item
        /// becomes the one selected entry of the sidebar.
        /// </summary>
        private Task PrepareNewSidebarItem(object item, bool bCancel)
        {
            if (bCancel)
                UpdateViewCancel();
            LrdAlbumTextBlock textBlock = item as LrdAlbumTextBlock;
            if (textBlock != null)
                textBlock.IsSelected = true;
            LrdAlbumEditBox editBox = item as LrdAlbumEditBox;
            if (editBox != null)
                editBox.IsSelected = true;
            ClearAndSetCurretSideBarItem(item);
            return Task.FromResult(true);
        }

        /// <summary>Debug trace of a sidebar handler's entry and exit.</summary>
        private void MethodInfo_CALL(string text, [CallerMemberName] string method = "")
        {
            System.Diagnostics.Debug.WriteLine(method + " call " + text);
        }

        private void MethodInfo_END(string text, [CallerMemberName] string method = "")
        {
            System.Diagnostics.Debug.WriteLine(method + " end " + text);
        }

        /// <summary>Ctrl+H: hides the selected items, or shows them again (ChangeNonDisplayCondition).</summary>
        private void SwitchNonDisplayItem(object sender, ExecutedRoutedEventArgs e)
        {
            List<ImageFile> images = GetCurrentSelectionItems().OfType<ImageFile>().ToList();
            switchItemVisibleTaskFactory.StartNew(ChangeNonDisplayCondition,
                new Tuple<Tuple<LrdCommandSource, ImageFile>, List<ImageFile>>(GetCommandTargetImageFile(sender, e), images));
        }

        /// <summary>The import bar counts of the current list, read when the imported items are shown or hidden.</summary>
        internal int CurrentPhotoListCheckedNumber;
        internal int CurrentPhotoListSelectedNumber;

        /// <summary>The whole size of the device or folder chosen for import (CalTotalSize) is what a bulk import takes.</summary>
        private void UpdateTotalSpace(ulong size)
        {
            importInfoParam.BulkItemSizeInt = size;
            importInfoParam.BulkItemSize = importInfoParam.GetSizeString(size);
        }

        /// <summary>Assets dropped on the favourites entry become favourites of the given level.</summary>
        private void DropItemInMyFraforiteSub(IEnumerable<ulong> ids, int favorite)
        {
            if (ids == null)
                return;
            using (var vector = new ILrdAssetIDVector(ids.Select(id => new LrdAssetID(id)).ToArray()))
                GD.DB.AddFavoriteAsset(vector, favorite);
            SetNumberOfAsset();
        }

        /// <summary>
        /// Sets the number of import logs the sidebar lists (settings, view page); true when it
        /// changed and the list was made again.
        /// </summary>
        private async Task<bool> UpdateSetHistory(uint count, bool force)
        {
            var page = GD[LrdGlobalConst.ViewPage] as ViewPageDlg;
            if (page == null || (page.TheNumberOfHistory == count && !force))
                return false;
            page.TheNumberOfHistory = count;
            await SetImportLogSelletedFromRect();
            return true;
        }

        /// <summary>Ejectif (the folder menu's Eject): ejects the device of the folder tree's selected node.</summary>
        private void EjectSelectedDevice(object sender, ExecutedRoutedEventArgs e)
        {
            var node = Sidebinding.treeview == null ? null : Sidebinding.treeview.Tree.SelectedItem as FolderTreeViewModel.TreeNode;
            if (node == null || node.thisNode == null)
                return;
            using (ILrdMediaDeviceCommand command = node.thisNode.GetCommand(LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_Eject, LrdMediaDeviceCommandSource.kLrdMediaDeviceCommandSource_Sidebar))
            using (ILrdMediaDeviceNodeVector vec = new ILrdMediaDeviceNodeVector())
            {
                vec.Add(node.thisNode);
                command.SetTarget(vec);
                if (command.CanExecute())
                    command.Execute(false);
            }
        }

        /// <summary>A tag was made: the import bar's tag lists offer it too, and the property pane shows it.</summary>
        private async void RefreshTagsAfterCreate()
        {
            await imTag0.Initialize();
            await imTag1.Initialize();
            await imTag2.Initialize();
            await imTag3.Initialize();
            await imTag4.Initialize();
            RefreshTagsAfterUpdate();
        }

        /// <summary>A tag's value changed: the property pane shows the selected assets again.</summary>
        private void RefreshTagsAfterUpdate()
        {
            List<LrdAssetID> ids = PropertiesPane.Tag as List<LrdAssetID>;
            if (ids != null)
                AssetSelectedPropDisplay(ids);
        }

        /// <summary>Before a snapshot: a playing player is paused, so the frame taken is the one shown.</summary>
        private void OnMediaPlayerStateCheck()
        {
            ILrdMediaPlayer player = GetPlayerInstance();
            if (player != null && player.GetState() == LrdMediaPlayerState.Play)
                player.Pause();
        }

        /// <summary>Debug trace of a player action's outcome.</summary>
        private void SetLogMessage(string text)
        {
            System.Diagnostics.Debug.WriteLine(text);
        }
    }
}
