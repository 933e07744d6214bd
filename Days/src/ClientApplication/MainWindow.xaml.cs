/*
 * Switches the main window's sidebar section and reloads the thumbnails. A click on a fixed
 * section (all files, favorites, trash, offline, duplicates), an album or a smart album first goes
 * through CheckToNeedClearPreview. That method records the new section in CurrentSideBarItem and
 * clears the preview when the section changes. UpdateThumbanil then applies any pending view mode
 * held in PrevView before it redraws the thumbnails. Order is the sort order the view uses,
 * PreOrder the ordinary sections' order, and Reserve_Order holds PreOrder while the trash is
 * shown. The active album and smart album IDs live in GD, so clicking the album already shown
 * skips the reload.
 */
using Days.JalveRio;
using Days.LrdConstant;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using Forms = System.Windows.Forms;
using Days.LrdUtility;
using Days.LrdGlobalDataName;
using Days.LrdPageTransitions;
using Days.Tools;
using System.Windows.Controls.Primitives;
using Days.LrdImageItem;
using System.Runtime.CompilerServices;

namespace Days.ClientApplication
{
    public partial class MainWindow : Window, IDisposable
    {
        /// <summary>
        /// Win32 message IDs written in decimal: WM_COPYDATA is 0x4A, WM_DISPLAYCHANGE 0x7E and
        /// WM_SETTINGCHANGE 0x1A.
        /// </summary>
        public const int WMCopydata = 74;
        private const int WM_DISPLAYCHANGE = 126;
        private const int WM_SETTINGCHANGE = 26;
        /// <summary>
        /// Lower bounds for the window size and for the widths of the sidebar and the property
        /// pane.
        /// </summary>
        private const int DEF_MIN_WINDOW_HEIGHT = 780;
        private const int DEF_MIN_WINDOW_WIDTH = 980;
        private const int MIN_SIDEBAR_WIDTH = 150;
        private const int MIN_PROPPANE_WIDTH = 150;

        /// <summary>
        /// Name of a view mode still waiting to be applied. UpdateThumbanil parses it as an
        /// LrdViewMode name, ignoring case, and resets it to null once it is applied.
        /// </summary>
        private string PrevView;
        public bool bAddRemovingFavorite;
        private LrdProgressBar progress;
        private Task<Tuple<bool, List<LrdImportedHistoryTmp>>> tsk;
        private shared_ref<ILrdContentDB> current_db;
        private bool _TreeItemRefreshing;
        internal uint CurrentPage;
        private uint TotalCount;
        private LrdProgress progBar;
        private bool bCnagingFlag;
        private bool bCheckBypass;
        public static readonly RoutedCommand cmdDummy;
        /// <summary>
        /// Order drives the current view. Reserve_Order holds the ordinary sections' order while
        /// the trash is open. Folder_Order receives Order when the trash is left.
        /// </summary>
        private LrdAssetOrderSetting Order;
        private LrdAssetOrderSetting Folder_Order;
        private LrdAssetOrderSetting Reserve_Order;
        internal SettingMenu swShowed;
        private OfflineNotify offNotify;
        private LrdDuplicateClipsWindow DupSearchWindow;
        private bool bReEntrDeny;
        private static TaskScheduler ui_task;
        private bool bDeleteProcessing;
        internal RemoveImageFileHandler RemoveImageFile;
        internal ListBarUpdateHander ListBarUpDate;
        private LrdFullScreenWindow FullScreenWindow;
        private bool postFullScreenOperation;
        private ImageFile previewImageFile;
        internal bool bBypassSetPreviewImage;
        private Popup popSearch;
        private int current_show_state;
        internal ILrdAssetCriteria AssetCriteria;
        internal ThumbnailthreadClass thumclass;
        internal Thread thread;
        private double distWidth;
        private ColumnDefinition target;
        private bool initPane;
        private bool InitView;
        private double distHegiht;
        private RowDefinition rowtarget;
        private bool bTouchDownOperationButton;
        private ContextMenu menu;
        /// <summary>
        /// Set while a sidebar handler is switching sections; the handlers ignore further clicks
        /// until it is cleared.
        /// </summary>
        private bool bRunningMove2PrevAsync;
        private ModifierKeys MouseDownModifiers;
        private System.Windows.Controls.Image _mouseDownItem;
        private bool bDragStarted;
        private ulong preClickedItem;
        private Point dragStartPos;
        private DragAdorner dragGhost;
        private int nTouchDown;
        internal UserControl uPage;
        private bool bViewModeCheck;
        private DispatcherTimer sideTimer;
        private bool bVerticalType;
        private string strPropertyPaneChecked;
        private DeviceLister2 devl2;
        private DeviceNodeListener devlNode;
        private ILrdMediaDeviceManager mm;
        private ChangeListener listener;
        private bool Init_error;
        private bool disposed;
        private WindowState _prevWinState;
        private Task<ILrdMediaPlayer> m_Player;
        private LrdOperationTask oTask;
        private LrdOperationTask oTask_copy;
        private LrdOperationTask oTask_upload;
        private LrdOperationTask oTask_refresh;
        private LrdOperationTask playOpenTask;
        private LrdOperationTask bulkTask;
        private int bTouchDeviceExist;
        private bool bClosing;

        /// <summary>
        /// gdi32 DeleteObject frees a GDI handle such as an HBITMAP and returns false if the handle
        /// could not be freed.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);

        private void ChangeSelectSidebarItem(object sender, bool bNewValue)
        {
            // Only a true value resets the scroll position; false is ignored.
            if (bNewValue)
            {
                ResetViewScrollPosition();
            }
        }

        /// <summary>
        /// Makes item the current section, and clears the preview with ClearPreview(true) when it
        /// differs from the previous section.
        /// </summary>
        void CheckToNeedClearPreview(LrdCurrentSideBar item)
        {
            var prevlbl = CurrentSideBarItem;

            // Leaving the trash: PreOrder gets back the order stored on entry, and Folder_Order
            // takes whatever Order the trash was using.
            if (prevlbl == LrdCurrentSideBar.Trash)
            {
                PreOrder = Reserve_Order;
                Folder_Order = Order;
            }

            CurrentSideBarItem = item;
            // The fixed-section handlers only call this for a different section, so for them the
            // preview is always cleared.
            if (prevlbl != item)
            {
                ClearPreview(true);
            }
        }

        /// <summary>
        /// Applies a pending view mode first, then refreshes the thumbnails. dup selects the
        /// duplicate-clips refresh instead of the normal one.
        /// </summary>
        private void UpdateThumbanil(object e, bool b = false, bool dup = false)
        {
            if (PrevView != null)
            {
                // reSet is true only when GD reports a real view mode whose text equals PrevView.
                // Each sidebar handler stores null there just before calling this method.
                bool reSet = (GD[LrdGlobalConst.LbName_RealViewMode] != null) ? (((LrdViewMode)GD[LrdGlobalConst.LbName_RealViewMode]).ToString() == PrevView) : false;
                // GlobalOperationのLbName_ViewModeとLbName_RealViewModeの関係上、Nullになる事があり得るので、判定を入れた。もし、0以上の値を返すGD内のプロパティが使われる時は、ここに判定を追加する。
                // UpdateThumbanil()は0以上を返すプロパティだった際はそちらにセットされる。Nullになると、Enumのparseで落ちる為
                LrdViewMode tmp_mode = (LrdViewMode)Enum.Parse(typeof(LrdViewMode), PrevView, true);
                UpdateViewMode(tmp_mode);
                PrevView = null;

                // 変更するモードが当前モードと同じだった場合は、下の処理に繋げてリフレッシュを呼ぶようにする。
                // その際、UpdateViewModeの中でリフレッシュに計算量が掛かるため、計算量が掛からないようにbool値フラグを返すようにしている。
                // その為、リフレッシュを呼ばれるのは、特定のモードだけとなる。
                if (!reSet)
                {
                    // A mode switch to a different mode already refreshes inside UpdateViewMode,
                    // so the thumbnail refresh below would repeat that work.
                    return;
                }
            }

            // With null event args nothing is refreshed; every caller here passes its event args.
            if (e != null)
            {
                if (!dup)
                {
                    UpdateThumbnailView(AssetCriteria, b);
                }
                else
                {
                    UpdatethumbanilDup(AssetCriteria);
                }
            }
        }

        /// <summary>
        /// Each fixed-section handler follows the same pattern: set the section, take PreOrder as
        /// Order, let CheckOrderParameter adjust it, prepare the sidebar item, then refresh.
        /// </summary>
        private async void ChangeThumbnailToAllfiles(object sender, RoutedEventArgs e)
        {
            MethodInfo_CALL("");
            // A click on the section already shown, or during another switch, is ignored.
            if (!bRunningMove2PrevAsync && CurrentSideBarItem != LrdCurrentSideBar.All)
            {
                CheckToNeedClearPreview(LrdCurrentSideBar.All);
                bRunningMove2PrevAsync = true;
                this.Order = this.PreOrder;
                CheckOrderParameter();
                PrepareNewSidebarItem(sender as UIElement, true);
                // Clearing the real view mode makes reSet false, so a pending PrevView ends the
                // refresh after its mode switch.
                GD[LrdGlobalConst.LbName_RealViewMode] = null;

                UpdateThumbanil(e);
                bRunningMove2PrevAsync = false;
            }
            MethodInfo_END("");
        }

        /// <summary>
        /// Same pattern as ChangeThumbnailToAllfiles, without the MethodInfo trace calls.
        /// </summary>
        private async void ChangeThumbnailToMyFavoriteOnly(object sender, RoutedEventArgs e)
        {
            if (!bRunningMove2PrevAsync && CurrentSideBarItem != LrdCurrentSideBar.Favorite)
            {
                CheckToNeedClearPreview(LrdCurrentSideBar.Favorite);
                bRunningMove2PrevAsync = true;
                this.Order = this.PreOrder;
                CheckOrderParameter();
                PrepareNewSidebarItem(sender as UIElement, false);
                GD[LrdGlobalConst.LbName_RealViewMode] = null;

                UpdateThumbanil(e);
                bRunningMove2PrevAsync = false;
            }
        }

        /// <summary>
        /// Entering the trash saves PreOrder in Reserve_Order, and CheckToNeedClearPreview restores
        /// it when the trash is left.
        /// </summary>
        private async void ChangeThumbnailToTrashBox(object sender, RoutedEventArgs e)
        {
            MethodInfo_CALL("");
            if (!bRunningMove2PrevAsync && CurrentSideBarItem != LrdCurrentSideBar.Trash)
            {
                CheckToNeedClearPreview(LrdCurrentSideBar.Trash);
                bRunningMove2PrevAsync = true;
                // The other sections' order (PreOrder) is kept in Reserve_Order while the trash shows its own
                // (delete date, CheckOrderParameter); leaving the trash puts it back (CheckToNeedClearPreview).
                this.Reserve_Order = this.PreOrder;
                this.Order = this.Reserve_Order;
                CheckOrderParameter();
                PrepareNewSidebarItem(sender as UIElement, true);
                GD[LrdGlobalConst.LbName_RealViewMode] = null;

                UpdateThumbanil(e);
                bRunningMove2PrevAsync = false;
            }
            MethodInfo_END("");
        }

        private async void ChangeThumbnailToOffLine(object sender, RoutedEventArgs e)
        {
            MethodInfo_CALL("");
            if (!bRunningMove2PrevAsync && CurrentSideBarItem != LrdCurrentSideBar.Offline)
            {
                CheckToNeedClearPreview(LrdCurrentSideBar.Offline);
                bRunningMove2PrevAsync = true;
                this.Order = this.PreOrder;
                CheckOrderParameter();
                PrepareNewSidebarItem(sender as UIElement, false);
                GD[LrdGlobalConst.LbName_RealViewMode] = null;

                UpdateThumbanil(e);
                bRunningMove2PrevAsync = false;
            }
            MethodInfo_END("");
        }

        private async void ChangeThumbnailToDuplicateClips(object sender, RoutedEventArgs e)
        {
            MethodInfo_CALL("");
            if (!bRunningMove2PrevAsync && CurrentSideBarItem != LrdCurrentSideBar.Duplicate)
            {
                CheckToNeedClearPreview(LrdCurrentSideBar.Duplicate);
                bRunningMove2PrevAsync = true;
                this.Order = this.PreOrder;
                CheckOrderParameter();
                PrepareNewSidebarItem(sender as UIElement, false);
                GD[LrdGlobalConst.LbName_RealViewMode] = null;

                // dup is true, so the thumbnails come from UpdatethumbanilDup instead of the
                // normal view.
                UpdateThumbanil(e, false, true);
                bRunningMove2PrevAsync = false;
            }
            MethodInfo_END("");
        }

        /// <summary>
        /// Returns false for a sender that is not an LrdAlbumEditBox, and false after switching to
        /// a different album. It returns true when the clicked album is already active or its Tag
        /// is null.
        /// </summary>
        private bool AlbumTagClickedHook(object sender, MouseButtonEventArgs e)
        {
            var c = sender as LrdAlbumEditBox;
            if (null == c)
            {
                return false;
            }

            // Coming from another section, the album shown last is opened anew (as makeSideBar does at start).
            if (CurrentSideBarItem != LrdCurrentSideBar.Album) GD[LrdGlobalConst.LbName_ActiveAlbumID] = null;
            CheckToNeedClearPreview(LrdCurrentSideBar.Album);

            // The cast runs only when an album is active, because the null check short-circuits.
            // Example: album A is active and album B is clicked, so A differs from B and the view
            // reloads.
            if (GD[LrdGlobalConst.LbName_ActiveAlbumID] == null
                || (LrdAlbumID)GD[LrdGlobalConst.LbName_ActiveAlbumID] != (LrdAlbumID)c.Tag)
            {
                ClearPreview(true);

                if (c.Tag != null)
                {
                    // Unlike the fixed sections, Order is not reset from PreOrder before
                    // CheckOrderParameter runs.
                    CheckOrderParameter();
                    PrepareNewSidebarItem(c, true);

                    var aid = (LrdAlbumID)c.Tag;

                    // The new album is stored before the refresh, which reads it through
                    // AssetCriteria or GD.
                    GD[LrdGlobalConst.LbName_ActiveAlbumID] = (object)aid;
                    UpdateThumbanil(e);

                    return false;
                }
            }
            // CurrentSideBarItem is already set to Album here, even though nothing was reloaded.
            return true;
        }

        /// <summary>
        /// Same flow as AlbumTagClickedHook, but it keys on GD's SmartCatalogID and clears the
        /// preview after preparing the sidebar item.
        /// </summary>
        private bool SmartAlbumTagClickedHook(object sender, MouseButtonEventArgs e)
        {
            var c = sender as LrdAlbumEditBox;
            if (null == c)
            {
                return false;
            }

            if (CurrentSideBarItem != LrdCurrentSideBar.Smart) GD[LrdGlobalConst.SmartCatalogID] = null;
            CheckToNeedClearPreview(LrdCurrentSideBar.Smart);

            // Here CheckOrderParameter runs on every click, including a click on the smart album
            // already shown.
            CheckOrderParameter();

            if (GD[LrdGlobalConst.SmartCatalogID] == null
                || (LrdSmartCatalogID)GD[LrdGlobalConst.SmartCatalogID] != (LrdSmartCatalogID)c.Tag)
            {
                if (c.Tag != null)
                {
                    PrepareNewSidebarItem(c, true);
                    ClearPreview(true);

                    var sid = (LrdSmartCatalogID)c.Tag;
                    GD[LrdGlobalConst.SmartCatalogID] = (object)sid;
                    UpdateThumbanil(e);

                    return false;
                }
            }
            return true;
        }

    }
}
