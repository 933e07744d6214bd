/*
 * Handles view-mode switching, drag-and-drop and layout sizing for the main window. UpdateViewMode
 * is the central path: it records the requested mode in the shared GD store, unhooks the window's
 * handlers from the page currently shown in pageViewMode, builds a new page for the mode, hooks
 * the same handlers to it, points GD.PL at its photo list, and then shows it. Pages report back
 * through these handlers, for example ViewLoaded_QueryData when their thumbnail window loads,
 * which chooses how to query the thumbnail data from the current sidebar item. Files dropped from
 * outside become a queued registration operation. The remaining members auto-scroll the album
 * sidebar during drags and switch resource-driven sizes between two layout types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Media;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Resources;
using System.Windows.Threading;

using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdPageTransitions;
using Days.LrdUtility;
using Days.QueuedCommand;

namespace Days.ClientApplication
{
    // Interaction logic for MainWindow.xaml
    public partial class MainWindow : Window, IDisposable
    {
        #region TestCode
        /// <summary>
        /// Handles the window's key presses. R and V return without doing anything. B calls
        /// ChangeColor only when both Ctrl and Shift are held.
        /// </summary>
        private void KeyDown_MainWindow(object sender, KeyEventArgs e)
        {
            // vertical test code
            if (e.Key == Key.R)
            {
                return;
            }
            if (e.Key == Key.V)
            {
                return;
            }
            if (e.Key == Key.B)
            {
                var Modifier = Keyboard.Modifiers;
                // The modifiers are tested bit by bit, so Ctrl+Shift+Alt+B also passes this check.
                if ((Modifier & (ModifierKeys.Control)) == ModifierKeys.Control
                    && (Modifier & (ModifierKeys.Shift)) == ModifierKeys.Shift)
                {
                    ChangeColor();
                }
            }
        }

        /// <summary>
        /// Switches the thumbnail area between the vertical and the normal layout. In vertical mode
        /// the preview is turned -90 degrees, the switch bar labels are hidden and the detail
        /// header height is 470 instead of 540.
        /// </summary>
        private void SetDisplayOrientation(bool bVertical)  // change compact display <-> vertical dislay
        {
            bVerticalType = bVertical;
            RoationPreview = bVertical ? -90 : 0;
            Visibility textVisible = bVertical ? Visibility.Collapsed : Visibility.Visible;

            foreach (var item in switchViewBar.Children)
            {
                // Only GarsavelRadioButton children get the label visibility. Any other child of
                // switchViewBar is skipped.
                var rb = item as GarsavelRadioButton;
                if (rb != null)
                {
                    rb.TextVisible = textVisible;
                }
            }
            GD[LrdGlobalConst.LrdThumbnailDetailHeaderHeight] = bVertical ? 470f : 540f;
        }
        #endregion

        /// <summary>
        /// Rebuilds the thumbnail page for the requested mode. A repeat request for the current
        /// mode is ignored once a page exists. In the search sidebar the mode is stored but no page
        /// is rebuilt. Any other mode value is shown as the plain thumbnail view.
        /// </summary>
        internal void UpdateViewMode(Days.LrdConstant.LrdViewMode strMode, System.DateTime date, bool bScrollToStartAsset)  // strMode (List/Detail/Timeline/Calendar)
        {
            // viewmode 중복 방지
            if (uPage != null && (Days.LrdConstant.LrdViewMode)GD[Days.LrdConstant.LrdGlobalConst.CurrentView] == strMode)
            {
                return;
            }

            // The mode and scroll flag are written before the search check below, so in the search
            // sidebar the stored mode can differ from the page that is showing.
            SetSelectionMode(false);
            GD[Days.LrdConstant.LrdGlobalConst.CurrentView] = strMode;
            GD[Days.LrdConstant.LrdGlobalConst.ScrollToStartAsset] = bScrollToStartAsset;

            if (CurrentSideBarItem == Days.LrdConstant.LrdCurrentSideBar.LrdCurrentSearch)
            {
                return;
            }
            // bViewModeCheck is true only while the combo index is being set here.
            bViewModeCheck = true;
            // Combo index order is thumbnail 0, detail 1, timeline 2, calendar 3. Unknown modes
            // fall back to 0, matching the default page built further down.
            switch (strMode)
            {
                case Days.LrdConstant.LrdViewMode.modeThumbnail:
                    ViewmodeChangeCombo.SelectedIndex = 0;
                    break;
                case Days.LrdConstant.LrdViewMode.modeThumbnailDetail:
                    ViewmodeChangeCombo.SelectedIndex = 1;
                    break;
                case Days.LrdConstant.LrdViewMode.modeTimeline:
                    ViewmodeChangeCombo.SelectedIndex = 2;
                    break;
                case Days.LrdConstant.LrdViewMode.modeCalendar:
                    ViewmodeChangeCombo.SelectedIndex = 3;
                    break;
                default:
                    ViewmodeChangeCombo.SelectedIndex = 0;
                    break;
            }
            bViewModeCheck = false;
            ClearPreview(false);
            if (RegisteredCheckBox.Visibility == Visibility.Visible)
            {
                RegisteredCheckBox.IsChecked = true;
            }
            ClearDisplayImportedItem();

            // The old page is found by type, and each type has its own set of handlers. Every -=
            // below must name the same handler method as the matching += in the creation branches,
            // or the old page keeps calling into the window.
            var control = pageViewMode.CurrentPage;
            // delete control in management system
            var tl = control as GarsavelTimelineView;
            if (tl != null)
            {
                tl.ThumbnailClicked -= new ClickedThumbnail(ClickedThumbnailProp);
                tl.DoubleClick -= new DoubleClickHandler(DoubleClickedImage);
                tl.KeyDownShowThumnail -= new KeyDownThumnailHandler(SetPreviewImage);
                tl.ListBox_DropItems_file -= new DropItemHandler(DropItemFromOutSide);
                tl.LoadedThumbNailWindow -= new LoadedThumbNailWindowHnadler(ViewLoaded_QueryData);
                tl.ProcessingKeyEvent -= new ProcessingKeyEventWithExternal(ProcessingKeyEvent);
            }
            else
            {
                var cal = control as LrdCalendarView;
                if (cal != null)
                {
                    cal.ListBox_DropItems_file -= new DropItemHandler(DropItemFromOutSide);
                    cal.LoadedThumbNailWindow -= new LoadedThumbNailWindowHnadler(ViewLoaded_QueryData);
                    cal.GetDateTimeFromNumber -= new GetDateTimeFromNumberHandler(GetDateTimeFromNumber);
                }
                else
                {
                    var th = control as LrdThumbnailView;
                    if (th != null)
                    {
                        th.ThumbnailClicked -= new ClickedThumbnail(ClickedThumbnailProp);
                        th.DoubleClick -= new DoubleClickHandler(DoubleClickedImage);
                        th.KeyDownShowThumnail -= new KeyDownThumnailHandler(SetPreviewImage);
                        th.ListBox_DropItems_file -= new DropItemHandler(DropItemFromOutSide);
                        th.LoadedThumbNailWindow -= new LoadedThumbNailWindowHnadler(ViewLoaded_QueryData);
                        th.ProcessingKeyEvent -= new ProcessingKeyEventWithExternal(ProcessingKeyEvent);
                    }
                    else
                    {
                        var td = control as LrdThumbnailDetailView;
                        if (td != null)
                        {
                            td.ThumbnailClicked -= new ClickedThumbnail(ClickedThumbnailProp);
                            // The detail view is hooked to DoubleClickedListView, not
                            // DoubleClickedImage, so it must be unhooked with that method.
                            td.DoubleClick -= new DoubleClickHandler(DoubleClickedListView);
                            td.LoadedThumbNailWindow -= new LoadedThumbNailWindowHnadler(ViewLoaded_QueryData);
                            td.KeyDownShowThumnail -= new KeyDownThumnailHandler(SetPreviewImage);
                            td.PreviewMouseLeftDown -= new LrdThumbnailDetailView.PreviewMouseLeftDownHandler(ListBoxItem_PreviewMouseLeftButtonDown);
                            td.PreviewMouseMoveD -= new LrdThumbnailDetailView.PreviewMouseLeftDownHandler(ListBoxItem_PreviewMouseMove);
                            td.PreviewMouseLeftUp -= new LrdThumbnailDetailView.PreviewMouseLeftUpHandler(ListBoxItem_PreviewMouseLeftUpSub);
                            td.DetailQueryContinueDrag -= new LrdThumbnailDetailView.DetailQueryContinueDragHandler(ListBoxItem_QueryContinueDrag);
                            td.OrderChange -= new LrdThumbnailDetailView.OrderChangeHnalder(CheckOrderParameter);
                            td.ListBox_DropItems_file -= new DropItemHandler(DropItemFromOutSide);
                            td.GetOrderSetting -= new LrdThumbnailDetailView.GetOrderSettingHandler(GetCurrentOrder);
                            td.ProcessingKeyEvent -= new ProcessingKeyEventWithExternal(ProcessingKeyEvent);

                            // Clearing every column's HeaderTemplate detaches the header content
                            // from the old detail view's grid.
                            foreach (var colInfo in td.DetailGridView.Columns)
                            {
                                colInfo.HeaderTemplate = null;
                            }
                        }
                    }
                }
            }
            // generate new user control screens
            if (strMode == Days.LrdConstant.LrdViewMode.modeTimeline)
            {
                // The timeline gets only the date part of the argument, so a time of day never
                // affects which day it opens on.
                var tml = new GarsavelTimelineView(date.Date);
                tml.ThumbnailClicked += new ClickedThumbnail(ClickedThumbnailProp);
                tml.DoubleClick += new DoubleClickHandler(DoubleClickedImage);
                tml.KeyDownShowThumnail += new KeyDownThumnailHandler(SetPreviewImage);
                tml.ListBox_DropItems_file += new DropItemHandler(DropItemFromOutSide);
                tml.LoadedThumbNailWindow += new LoadedThumbNailWindowHnadler(ViewLoaded_QueryData);
                tml.ProcessingKeyEvent += new ProcessingKeyEventWithExternal(ProcessingKeyEvent);

                uPage = tml;
                DisposePhotoList(tml.ImageLists);
            }
            else if (strMode == Days.LrdConstant.LrdViewMode.modeCalendar)
            {
                var cal = new LrdCalendarView();
                cal.ListBox_DropItems_file += new DropItemHandler(DropItemFromOutSide);
                cal.LoadedThumbNailWindow += new LoadedThumbNailWindowHnadler(ViewLoaded_QueryData);
                cal.GetDateTimeFromNumber += new GetDateTimeFromNumberHandler(GetDateTimeFromNumber);
                uPage = cal;
                DisposePhotoList(cal.ImageLists);
            }
            else if (strMode == Days.LrdConstant.LrdViewMode.modeThumbnailDetail)
            {
                var tmd = new LrdThumbnailDetailView();
                tmd.ThumbnailClicked += new ClickedThumbnail(ClickedThumbnailProp);
                tmd.DoubleClick += new DoubleClickHandler(DoubleClickedListView);
                tmd.LoadedThumbNailWindow += new LoadedThumbNailWindowHnadler(ViewLoaded_QueryData);
                tmd.KeyDownShowThumnail += new KeyDownThumnailHandler(SetPreviewImage);
                tmd.PreviewMouseLeftDown += new LrdThumbnailDetailView.PreviewMouseLeftDownHandler(ListBoxItem_PreviewMouseLeftButtonDown);
                tmd.PreviewMouseMoveD += new LrdThumbnailDetailView.PreviewMouseLeftDownHandler(ListBoxItem_PreviewMouseMove);
                tmd.PreviewMouseLeftUp += new LrdThumbnailDetailView.PreviewMouseLeftUpHandler(ListBoxItem_PreviewMouseLeftUpSub);
                tmd.DetailQueryContinueDrag += new LrdThumbnailDetailView.DetailQueryContinueDragHandler(ListBoxItem_QueryContinueDrag);
                // OrderChange is set with plain assignment here, replacing any delegate already on
                // the new view.
                tmd.OrderChange = new LrdThumbnailDetailView.OrderChangeHnalder(CheckOrderParameter);
                tmd.ListBox_DropItems_file += new DropItemHandler(DropItemFromOutSide);
                tmd.GetOrderSetting += new LrdThumbnailDetailView.GetOrderSettingHandler(GetCurrentOrder);
                tmd.ProcessingKeyEvent += new ProcessingKeyEventWithExternal(ProcessingKeyEvent);

                uPage = tmd;
                // If the detail view has no name scope, the method returns here and ShowPage is
                // never reached.
                var ns = NameScope.GetNameScope(uPage);
                if (ns == null)
                {
                    return;
                }
                ns.RegisterName("zoomSlider", zoomSlider);
                DisposePhotoList(tmd.ImageLists);
            }
            else // view list
            {
                var tm = new LrdThumbnailView();
                tm.ThumbnailClicked += new ClickedThumbnail(ClickedThumbnailProp);
                tm.DoubleClick += new DoubleClickHandler(DoubleClickedImage);
                tm.KeyDownShowThumnail += new KeyDownThumnailHandler(SetPreviewImage);
                tm.ListBox_DropItems_file += new DropItemHandler(DropItemFromOutSide);
                tm.LoadedThumbNailWindow += new LoadedThumbNailWindowHnadler(ViewLoaded_QueryData);
                tm.ProcessingKeyEvent += new ProcessingKeyEventWithExternal(ProcessingKeyEvent);

                uPage = tm;
                DisposePhotoList(tm.ImageLists);
            }

            // switch zoomSlider <-> calendarSlider by viewmode
            var ns2 = NameScope.GetNameScope(uPage);
            // With no name scope on the new page, the method stops before the slider swap and
            // before ShowPage, so the page is built but never displayed.
            if (ns2 == null)
            {
                return;
            }

            if (strMode == LrdViewMode.modeCalendar)
            {
                ns2.RegisterName("zoomSlider", calendarSlider);
                zoomSliderPanel.Visibility = Visibility.Collapsed;
                calendarSliderPanel.Visibility = Visibility.Visible;
            }
            else
            {
                ns2.RegisterName("zoomSlider", zoomSlider);
                zoomSliderPanel.Visibility = Visibility.Visible;
                calendarSliderPanel.Visibility = Visibility.Collapsed;
            }
            // The new page is shown only after its handlers, photo list and slider binding are all
            // in place.
            pageViewMode.ShowPage(uPage);
        }

        /// userControl 세팅시 이미 생성 된 PL 은 유지 할 필요가 없으므로 삭제
        private void DisposePhotoList(PhotoList pl)
        {
            if (GD.PL == null)
            {
                //PL이 없는경우 바로 넣어준다.
                GD.PL = pl;
                return;
            }
            GD.PL = pl;
        }

        // can be exported to Uicomponent
        internal DateTime GetDateTimeFromNumber(UInt64 i)
        {
            // Uses the current database when IsValidDB is true, and otherwise the shared GD.DB.
            var contentDB = (IsValidDB ? GetCurrentDB().get : GD.DB);
            DateTime calendarDate = new DateTime();
            // The asset ID, the asset and the time object are each released by using blocks, even
            // if building the DateTime throws.
            using (LrdAssetID assetID = new LrdAssetID(i))
            {
                using (ILrdAsset ass = contentDB.GetAsset(assetID))
                {
                    if (ass != null)
                    {
                        using (ILrdAssetTime tt = ass.GetShootDate())
                        {
                            calendarDate = new DateTime(tt.GetYear(), tt.GetMonth(), tt.GetDay());
                        }
                    }
                }
            }

            return calendarDate;
        }
        /// <summary>
        /// Called when a page's thumbnail window has loaded. The default arguments also let it be
        /// called with no arguments. It runs one of three queries based on the sidebar item and the
        /// stored search criteria.
        /// </summary>
        private void ViewLoaded_QueryData(object sender = null, RoutedEventArgs e = null)
        {
            try
            {
                // Stored search criteria in the library workplace refresh with the second argument
                // false. Any other non-duplicate case refreshes with true.
                if (GD[Days.LrdConstant.LrdGlobalConst.UISearchCriteria] != null && CurrentSideBarItem == Days.LrdConstant.LrdCurrentSideBar.LrdCurrentLibraryWorkplace)
                {
                    UpdateThumbnailViewFromChange(AssetCriteria, false);
                    return;
                }
                else if (CurrentSideBarItem == Days.LrdConstant.LrdCurrentSideBar.Duplicate)
                {
                    UpdatethumbanilDup(AssetCriteria);
                    return;
                }
                else
                {
                    UpdateThumbnailViewFromChange(AssetCriteria, true);
                    return;
                }
            }
            catch (ILrdCoreException)
            {
            }
        }

        //파일탐색기에서 가져올 경우
        private void DropItemFromOutSide(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var sc = (e.Data.GetData("Assets") as IEnumerable<UInt64>);
                if (sc != null)
                {
                    return;
                }

                sc = (e.Data.GetData("AssetsFolder") as IEnumerable<UInt64>);
                if (sc != null)
                {
                    return;
                }

                // The paths go in under the FilePath key, and registration runs as a queued
                // operation. Its start, progress and end callbacks drive the progress bar and
                // refresh the library.
                var droppedFilePaths = e.Data.GetData(DataFormats.FileDrop, true) as string[];
                var cmdArr = new Dictionary<LrdCopyParamType, object>();
                cmdArr.Add(LrdCopyParamType.FilePath, droppedFilePaths);
                var lrd = new LrddbRegisterFile(Days.Properties.Resources.RES_v03_strRegister, cmdArr, null);
                lrd.UIBegin += new UIBeginHandler(ProgressbarStart);
                lrd.UIUpdate += new UIUpdateHandler(UpdateLibrary);
                lrd.UIEnd += new UIEndHander(ProgressbarEnd);
                oTask.addOperation(lrd, null);
            }
        }

        // 앨범위치변경 (Sidebar 스크롤)
        #region Sidebar Scroll For DragDrop
        private void SidebarOever(object sender, DragEventArgs e)
        {
            if (AlbumScroll.VerticalOffset < 15)
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Entering the top edge during an album or asset drag starts a 500 ms timer that scrolls
        /// the album list up by 45 pixels each tick, about 90 pixels per second. Any running timer
        /// is stopped first, so only one scroll timer is ever active.
        /// </summary>
        private void SidebarUpEnter(object sender, DragEventArgs e)
        {
            if (sideTimer != null)
            {
                sideTimer.Stop();
                sideTimer = null;
            }

            // album grip drag or asset drag
            if (e.Data.GetDataPresent(typeof(LrdAlbumEditBox)) || e.Data.GetDataPresent("Assets"))
            {
                sideTimer = new DispatcherTimer();
                sideTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                sideTimer.Tick += new EventHandler(SideTimerUp_Tick);
                sideTimer.Start();
            }
        }

        private void SideTimerUp_Tick(object sender, EventArgs e)
        {
            var value = AlbumScroll.VerticalOffset;
            // ScrollViewer clamps the offset, so repeated ticks at the top just stay at zero.
            AlbumScroll.ScrollToVerticalOffset(value - 45);
        }

        /// <summary>
        /// Leaving the top edge stops and drops the scroll timer, if one is running.
        /// </summary>
        private void SidebarUpLeave(object sender, DragEventArgs e)
        {
            if (sideTimer != null)
            {
                sideTimer.Stop();
                sideTimer = null;
            }
        }

        /// <summary>
        /// Same as the top edge but scrolling down. The sidebar splitter is also sent behind the
        /// other panels with a z-index of -10 while the timer runs.
        /// </summary>
        private void SidebarDownEnter(object sender, DragEventArgs e)
        {
            if (sideTimer != null)
            {
                sideTimer.Stop();
                sideTimer = null;
            }

            // album grip drag or asset drag
            if (e.Data.GetDataPresent(typeof(LrdAlbumEditBox)) || e.Data.GetDataPresent("Assets"))
            {
                sideTimer = new DispatcherTimer();
                sideTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                sideTimer.Tick += new EventHandler(SideTimerDown_Tick);
                sideTimer.Start();

                // splitter disabled
                Panel.SetZIndex(sideSplit, -10);
            }
        }

        private void SideTimerDown_Tick(object sender, EventArgs e)
        {
            var value = AlbumScroll.VerticalOffset;
            AlbumScroll.ScrollToVerticalOffset(value + 45);
        }

        /// <summary>
        /// The splitter's z-index is set back to 10 only when a scroll timer was running. A leave
        /// with no active timer leaves the z-index unchanged.
        /// </summary>
        private void SidebarDownLeave(object sender, DragEventArgs e)
        {
            if (sideTimer != null)
            {
                sideTimer.Stop();
                sideTimer = null;

                // splitter disabled
                Panel.SetZIndex(sideSplit, 10);
            }
        }
        #endregion

        /// <summary>
        /// Opens the touch keyboard on touch only when the application resource
        /// "bool_touchOpenKeybord_exist" exists and is true. The null checks guard the cast.
        /// </summary>
        protected void MainWindow_touchdown(object sender, TouchEventArgs e)
        {
            if (Application.Current != null && Application.Current.Resources["bool_touchOpenKeybord_exist"] != null
                && (bool)Application.Current.Resources["bool_touchOpenKeybord_exist"])
            {
                TouchKeyborad.ShowKeyboard();
            }
        }

        /// <summary>
        /// Reads the layout type back from the album pane's first row height. 39 is the height set
        /// by SetSlateClamshellType(false), so any other value, including 26, returns true.
        /// </summary>
        internal bool IsClamshellMode()
        {
            if (AlbumPaneGrid.RowDefinitions[0].MinHeight == 39)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Rewrites application-wide resources that size sidebar labels, buttons, list rows and
        /// margins, so every element using them updates at once. True selects the compact set, with
        /// 24 px buttons and 26 px album rows. False selects the larger set, with 34 px buttons and
        /// 39 px album rows.
        /// </summary>
        internal void SetSlateClamshellType(bool bClamshell)
        {
            if (bClamshell)
            {
                // slate type
                Application.Current.Resources["SidebarLibrary_ItemLabel_Margin"] = new Thickness(19, 0, -1, 0);
                Application.Current.Resources["SidebarLibrary_ItemLabel_Margin2"] = new Thickness(19, 0, -1, 0);
                Application.Current.Resources["Sidebar_ItemLabel_Margin"] = new Thickness(0, 0, -1, 0);
                Application.Current.Resources["Sidebar_Expander_Margin"] = new Thickness(0, 0, 0, 0);
                Application.Current.Resources["SidebarLibrary_ItemLabel_MarginHelp"] = new Thickness(0, 0, 0, 0);
                // button_Size is stored as a string, while button_Size_int carries the same size
                // as a double. Both must change together.
                Application.Current.Resources["button_Size"] = "24.0";
                Application.Current.Resources["button_Size_int"] = 24.0;
                Application.Current.Resources["FavoriteImage_size"] = 10.0;
                Application.Current.Resources["FavoriteMargin"] = new Thickness(0, 0, 3, 0);
                Application.Current.Resources["TextSize"] = new GridLength(27, GridUnitType.Pixel);
                Application.Current.Resources["sliderButton"] = new GridLength(24, GridUnitType.Pixel);
                Application.Current.Resources["ListHeight"] = 26.0;
                Application.Current.Resources["MenuMargin"] = new Thickness(5, 5, 5, 0);
                Application.Current.Resources["expander_margin"] = new Thickness(0, 4, 0, 4);
                Application.Current.Resources["TakenDate_margin"] = new Thickness(0, 5, 5, 5);

                Application.Current.Resources["propBasicInfoHeight"] = new GridLength(162, GridUnitType.Pixel);
                Application.Current.Resources["TextSize_int"] = (double)27;

                // album pane height
                AlbumPaneGrid.RowDefinitions[0].MinHeight = 26;
                AlbumPaneGrid.RowDefinitions[1].MinHeight = 26;
            }
            else if (!bClamshell)
            {
                // clamshell type
                Application.Current.Resources["SidebarLibrary_ItemLabel_Margin"] = new Thickness(19, 10, -1, 10);
                Application.Current.Resources["SidebarLibrary_ItemLabel_Margin2"] = new Thickness(19, 5, -1, 5);
                Application.Current.Resources["Sidebar_ItemLabel_Margin"] = new Thickness(0, 10, -1, 10);
                Application.Current.Resources["Sidebar_Expander_Margin"] = new Thickness(0, 7, 0, 7);
                Application.Current.Resources["SidebarLibrary_ItemLabel_MarginHelp"] = new Thickness(0, 5, 0, 5);
                Application.Current.Resources["button_Size"] = "34.0";
                Application.Current.Resources["button_Size_int"] = 34.0;
                Application.Current.Resources["FavoriteImage_size"] = 18.0;
                Application.Current.Resources["FavoriteMargin"] = new Thickness(0, 0, 5, 0);
                Application.Current.Resources["TextSize"] = new GridLength(31, GridUnitType.Pixel);
                Application.Current.Resources["sliderButton"] = new GridLength(34, GridUnitType.Pixel);
                Application.Current.Resources["ListHeight"] = 34.0;
                Application.Current.Resources["MenuMargin"] = new Thickness(5, 10, 5, 10);
                Application.Current.Resources["expander_margin"] = new Thickness(0, 11, 0, 11);
                Application.Current.Resources["TakenDate_margin"] = new Thickness(0, 14, 5, 14); ;

                Application.Current.Resources["propBasicInfoHeight"] = new GridLength(190, GridUnitType.Pixel);
                Application.Current.Resources["TextSize_int"] = (double)31;

                // album pane height
                AlbumPaneGrid.RowDefinitions[0].MinHeight = 39;
                AlbumPaneGrid.RowDefinitions[1].MinHeight = 39;
            }

            // The gesture text is updated for the opposite of the flag, after the resources have
            // been set.
            UpdateInputGestureText(!bClamshell);
        }

        // when resize, thumbnailpane max size should be changed
        private async void ThumbPain_SizeChange(object sender, SizeChangedEventArgs e)
        {
            if (GD[LrdGlobalConst.ThumbanilPaneLoadedEndFlag] == null)
            {
                return;
            }
            double refValue = 0;
            if (!bVerticalType)
            {
                refValue = ThumbnailViewPane.ActualWidth - (double)PreviewGrid.ColumnDefinitions[0].MinWidth;
                PreviewGrid.ColumnDefinitions[1].MaxWidth = refValue;
            }
        }

        /// <summary>
        /// Stores the media settings in the shared GD store. The getter casts the stored value, so
        /// a value of another type throws, while null is returned as null.
        /// </summary>
        internal ILrdMediaApplicationSettings MediaApplicationSettings
        {
            get { return (ILrdMediaApplicationSettings)GD[Days.LrdConstant.LrdGlobalConst.MediaApplicationSettings]; }
            set { GD[Days.LrdConstant.LrdGlobalConst.MediaApplicationSettings] = value; }
        }
    }
}
