/*
 * Handles selection and pointer input for whichever list control the current page (uPage) hosts:
 * the thumbnail or timeline ListBox, or the DetailView ListView. The lookup helpers find the
 * active control by its XAML name in a fixed order, and most other methods go through
 * GetCurrentSelectionItems or through the ISelectedAssetList interface the page implements. The
 * preview mouse-down handler stores the modifier keys, the drag start point and a touch counter.
 * The mouse-up handlers read those fields to decide whether to collapse a multi-selection to one
 * item. Two quick taps on the same asset id within a 500 timestamp window open preview mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Shell;

using Days.Tools;
using Days.JalveRio;
using Days.LrdImageItem;
using Days.Properties;

namespace Days.ClientApplication
{
    #region Partial Class MainWindow : Window
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region ---- Private Methods ----

        #region Common

        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, InputEventArgs e)
        {
            // Clearing the flag on each press means ListBoxItem_PreviewMouseLeftUp skips only a
            // release that has no fresh press before it.
            postFullScreenOperation = false;

            // Modifiers are captured at press time, and ListBoxItem_PreviewMouseLeftUp compares
            // against this stored value, not against the keys held at release.
            MouseDownModifiers = System.Windows.Input.Keyboard.Modifiers;

            /* In Win8 WPF, when multi-touching, sender becomes null when MouseDown event is fired. */
            _mouseDownItem = sender as System.Windows.Controls.Image;
            if (_mouseDownItem == null) { return; }

            /* keep position for Drag&Drop support */
            dragStartPos = GetPostion(e, _mouseDownItem);

            // Null when there is no page or no list control is found. In that case the press
            // leaves the touch counter and the double-tap state unchanged.
            IList list = GetCurrentSelectionItems();
            if (list == null) { return; }

            ImageFile imgFile = _mouseDownItem.DataContext as ImageFile;
            if (imgFile == null) { return; }

            TouchEventArgs ee = e as TouchEventArgs;
            // Pressing with a plain mouse on an item that is already part of a multi-selection
            // marks the press handled, so the list keeps every selected item. The mouse-up handler
            // then clears the selection only if no drag started.
            if (list.Contains(imgFile) && list.Count > 1)
            {
                if (ee == null && nTouchDown == 0 &&
                    ((MouseDownModifiers & ModifierKeys.Control) != ModifierKeys.Control))
                {
                    /* do nothing if multi-selection is indicated by Control key */
                    e.Handled = true;
                }
            }
            else
            {
                // A touch press on an item outside the selection, while nothing is selected,
                // switches touch selection mode off.
                if (ee != null)
                {
                    if (list.Count == 0) { SetSelectionMode(false); }
                }
            }

            // With an empty selection the touch counter restarts from zero before the touch
            // increment below.
            if (list.Count == 0) { nTouchDown = 0; }

            if (ee != null)
            {
                /* When we double tap quickly for transition to preview mode,
                 * sender always becomes null on the 2nd PreviewMouseLeftUp event.
                 * So this case is treated on ListBoxItem_PreviewMouseLeftButtonDown event.
                 */
                if ((++nTouchDown) >= 1) nTouchDown = 1;

                if (imgFile != null && imgFile.Guid != null)
                {
                    // Counts as a double tap when the same asset id is tapped again within 500 of
                    // the previous timestamp (milliseconds for WPF input). For example, taps at
                    // 1000 and 1300 on the same id differ by 300, which is under 500, so preview
                    // opens.
                    if (Math.Abs(ee.Timestamp - _tmTouchDown) < 500 && preClickedItem == imgFile.Guid.id)
                    {
                        // Marking the press handled stops the list from processing it further
                        // while the preview switch starts.
                        e.Handled = true;
                        MoveToPreviewModeAsync(imgFile.Guid);
                    }

                    // Updated even after a double tap, so a third quick tap on the same item
                    // within 500 of the second also qualifies.
                    preClickedItem = imgFile.Guid.id;
                    _tmTouchDown = ee.Timestamp;
                }
            }
        }

        /// <summary>
        /// The mouse-up handlers call this, so _mouseDownItem only refers to an item under a press
        /// that is still in progress.
        /// </summary>
        private void ClearMouseDownItem()
        {
            _mouseDownItem = null;
        }

        private void ListBoxItem_TouchUp(object sender, TouchEventArgs e)
        {
        }

        /// <summary>
        /// A mouse event gives the pointer position relative to img and a touch event gives the
        /// touch point. Any other input type gives (0,0).
        /// </summary>
        private static Point GetPostion(InputEventArgs e, System.Windows.Controls.Image img)
        {
            MouseEventArgs e0 = e as MouseEventArgs;
            if (e0 != null) { return e0.GetPosition(img); }

            TouchEventArgs e1 = e as TouchEventArgs;
            if (e1 != null) { return e1.GetTouchPoint(img).Position; }

            return new Point();
        }

#pragma warning disable 1998

        /// <summary>
        /// Forwards the move input unchanged to UIElement_OnMouseMove. Nothing is awaited, so the
        /// method completes synchronously.
        /// </summary>
        private async void ListBoxItem_PreviewMouseMove(object sender, InputEventArgs e)
        {
#pragma warning restore 1998

            UIElement_OnMouseMove(sender, e);
            return;
        }

        /// <summary>
        /// Yields the numeric ids of entries whose Guid is not invalidGuid, in list order.
        /// Evaluation is deferred until the caller enumerates, so the list is read as it is at that
        /// time.
        /// </summary>
        internal IEnumerable<ulong> GetDragIDList(IList list)
        {
            foreach (var item in list)
            {
                ImageFile img = item as ImageFile;
                if (img.Guid != LrdAssetID.invalidGuid) { yield return img.Guid.id; }
            }
        }

        /// <summary>
        /// Eager counterpart of GetDragIDList: appends the asset ID objects themselves to vec
        /// instead of their numeric ids.
        /// </summary>
        internal static void GetDragIDAssetList(IList list, ILrdAssetIDVector vec)
        {
            foreach (object item in list)
            {
                ImageFile img = item as ImageFile;
                if (img.Guid != LrdAssetID.invalidGuid) { vec.Add(img.Guid); }
            }
        }
        #endregion

        #region MainWindow::GetCurrentListBox() & Related

        /// <summary>
        /// Tries ThumbnailListbox, then TimelineListbox, then DetailView. Because ListView derives
        /// from ListBox, the detail view also qualifies. Returns null when there is no page or none
        /// of the names resolves.
        /// </summary>
        internal ListBox GetCurrentListBox()
        {
            if (uPage == null) return null;

            ListBox lb = uPage.FindName("ThumbnailListbox") as ListBox;
            if (lb == null) lb = uPage.FindName("TimelineListbox") as ListBox;
            if (lb == null) lb = uPage.FindName("DetailView") as ListView;

            return lb;
        }

        /// <summary>
        /// Only the two ListBox-based views are tried, so this returns null on the detail page or
        /// when the named control is not an LrdListBox.
        /// </summary>
        internal LrdListBox GetCurrentLrdListBox()
        {
            if (uPage == null) return null;

            LrdListBox lb = uPage.FindName("ThumbnailListbox") as LrdListBox;
            if (lb == null) lb = uPage.FindName("TimelineListbox") as LrdListBox;

            return lb;
        }

        internal LrdListView GetCurrentLrdListView()
        {
            if (uPage == null) return null;

            LrdListView lb = uPage.FindName("DetailView") as LrdListView;

            return lb;
        }

        /// <summary>
        /// Delegates to the page's ISelectedAssetList implementation, checking the ListBox form
        /// before the ListView form. Returns null when the page implements neither.
        /// </summary>
        internal object GetCurrentListObject()
        {
            object obj = GetCurrentViewObject();
            if (obj is ISelectedAssetList<ListBoxItem, ListBox>)
            {
                return (obj as ISelectedAssetList<ListBoxItem, ListBox>).GetListControl();
            }
            else if (obj is ISelectedAssetList<ListViewItem, ListView>)
            {
                return (obj as ISelectedAssetList<ListViewItem, ListView>).GetListControl();
            }
            return null;
        }

        /// <summary>
        /// Returns uPage as is, including null when no page is loaded.
        /// </summary>
        internal object GetCurrentViewObject()
        {
            UserControl lb = uPage;
            if (lb != null) return lb;

            return null;
        }

        internal PhotoList GetCurrentPhotoList()
        {
            object obj = GetCurrentViewObject();
            if (obj is ISelectedAssetList<ListBoxItem, ListBox>)
            {
                return (obj as ISelectedAssetList<ListBoxItem, ListBox>).GetPhotoList();
            }
            else if (obj is ISelectedAssetList<ListViewItem, ListView>)
            {
                return (obj as ISelectedAssetList<ListViewItem, ListView>).GetPhotoList();
            }
            return null;
        }

        /// <summary>
        /// Takes the first entry of the selection collection. That entry follows selection order,
        /// not necessarily the item's position in the view.
        /// </summary>
        internal ImageFile GetSelectedImageFile()
        {
            ImageFile imgFile = null;

            IList list = GetCurrentSelectionItems();
            if ((list != null) && (list.Count > 0))
            {
                imgFile = list[0] as ImageFile;
            }

            return imgFile;
        }

        /// <summary>
        /// ContainerFromItem returns null when no container has been generated for the item (for
        /// example, a virtualized item that is off-screen). So this can return null even when
        /// something is selected.
        /// </summary>
        internal ListBoxItem GetSelectedListBoxItem()
        {
            IList list = GetCurrentSelectionItems();
            if ((list == null) || (list.Count == 0)) { return null; }

            ListBox lb = GetCurrentListBox();
            if (lb == null) { return null; }

            return lb.ItemContainerGenerator.ContainerFromItem(list[0]) as ListBoxItem;
        }

        /// <summary>
        /// Returns the ListViewItem type when the page has a DetailView, otherwise the ListBoxItem
        /// type. A throwaway instance is created only to read its type.
        /// </summary>
        internal Type GetInterfaceType()
        {
            ListView lb = uPage.FindName("DetailView") as ListView;
            if (lb != null) { return new ListViewItem().GetType(); }
            else { return new ListBoxItem().GetType(); }
        }

        /// <summary>
        /// OfType skips entries that are not ImageFile. Each of the listed exceptions is caught, so
        /// any such failure reports false.
        /// </summary>
        internal bool IsContainMediaType(IList list, MediaType type)
        {
            if (list != null)
            {
                try
                {
                    ImageFile img = list.OfType<ImageFile>().FirstOrDefault(p => p.mediaType == type);
                    return img != null;
                }
                catch (ArgumentNullException) { }
                catch (InvalidCastException) { }
                catch (NullReferenceException) { }
            }

            return false;
        }

        /// <summary>
        /// Valid means the Guid is not invalidGuid and its id is non-zero. An entry with id 0
        /// therefore does not count.
        /// </summary>
        internal bool IsContainValidGuidImageFile(IList list)
        {
            if (list != null)
            {
                try
                {
                    ImageFile img = list.OfType<ImageFile>().FirstOrDefault(p => (p.Guid != LrdAssetID.invalidGuid && p.Guid.id != 0));
                    return img != null;
                }
                catch (ArgumentNullException) { }
                catch (InvalidCastException) { }
                catch (NullReferenceException) { }
            }

            return false;
        }

        /// <summary>
        /// Uses the same validity test as IsContainValidGuidImageFile. The result is assigned only
        /// after ToList completes, so if an exception is caught the method returns the empty list
        /// created above.
        /// </summary>
        internal List<ImageFile> GetValidGuidImageFiles(IList list)
        {
            List<ImageFile> imgFiles = new List<ImageFile>();
            if (list != null)
            {
                try
                {
                    imgFiles = list.OfType<ImageFile>().Where(p => (p.Guid != LrdAssetID.invalidGuid && p.Guid.id != 0)).ToList();
                }
                catch (ArgumentNullException) { }
                catch (InvalidCastException) { }
                catch (NullReferenceException) { }
            }

            return imgFiles;
        }

        /// <summary>
        /// Returns the ids from the page's selected list, or null when the page implements neither
        /// interface.
        /// </summary>
        internal IEnumerable<ulong> GetCurrentSelectedAssetIDs()
        {
            if (GetCurrentViewObject() is ISelectedAssetList<ListBoxItem, ListBox>)
            {
                var selectedList = this.GetCurrentViewObject() as ISelectedAssetList<ListBoxItem, ListBox>;
                if (selectedList == null) return null;

                return selectedList.GetSelectedList();
            }
            else if (GetCurrentViewObject() is ISelectedAssetList<ListViewItem, ListView>)
            {
                var selectedList = this.GetCurrentViewObject() as ISelectedAssetList<ListViewItem, ListView>;
                if (selectedList == null) return null;

                return selectedList.GetSelectedList();
            }
            return null;
        }

        /// <summary>
        /// Since GetCurrentListBox already tries DetailView, the fallback below is reached only
        /// when no list control was found. In that case the method returns null.
        /// </summary>
        internal IList GetCurrentSelectionItems()
        {
            if (uPage == null) return null;

            ListBox lb = GetCurrentListBox();
            if (lb != null) { return lb.SelectedItems; }

            ListView lb2 = uPage.FindName("DetailView") as ListView;
            if (lb2 == null) return null;

            return lb2.SelectedItems;
        }

        /// <summary>
        /// A calendar view supplies its own list. For other views, each viewed container's Content
        /// is cast to ImageFile, and Cast throws InvalidCastException if any Content is not an
        /// ImageFile.
        /// </summary>
        internal List<ImageFile> GetViewdImageFile()
        {
            object obj = GetCurrentViewObject();
            ISelectedAssetList<ListBoxItem, ListBox> list = obj as ISelectedAssetList<ListBoxItem, ListBox>;
            List<ImageFile> viewList = new List<ImageFile>();

            if (list != null)
            {
                LrdCalendarView view = list as LrdCalendarView;
                if (view != null)
                {
                    viewList = view.GetViewdImageFile();
                }
                else
                {
                    ListBoxItem[] viewedList = list.GetViewedList().ToArray();
                    viewList = viewedList.Select(i => i.Content).Cast<ImageFile>().ToList();
                }
            }
            else
            {
                ISelectedAssetList<ListViewItem, ListView> list2 = obj as ISelectedAssetList<ListViewItem, ListView>;
                if (list2 != null)
                {
                    ListViewItem[] viewedList = list2.GetViewedList().ToArray();
                    viewList = viewedList.Select(i => i.Content).Cast<ImageFile>().ToList();
                }
            }
            return viewList;
        }

        /// <summary>
        /// Passes bOnOff to the page's selection-changed switch. Has no effect when the page
        /// implements neither interface.
        /// </summary>
        internal void SwitchOnOffSelectionChanged(bool bOnOff)
        {
            object item = GetCurrentViewObject();
            if (item is ISelectedAssetList<ListBoxItem, ListBox>)
            {
                (item as ISelectedAssetList<ListBoxItem, ListBox>).SwitchSelectionChangedHandler(bOnOff);
            }
            else if (item is ISelectedAssetList<ListViewItem, ListView>)
            {
                (item as ISelectedAssetList<ListViewItem, ListView>).SwitchSelectionChangedHandler(bOnOff);
            }
        }
        #endregion

        #region MainWindow::SetSelectionItem()

        /// <summary>
        /// Returns false when either argument is null, when the image has no generated container,
        /// or when Focus itself fails.
        /// </summary>
        internal bool SetFocusItem(ItemsControl control, ImageFile img)
        {
            if (control == null || img == null) { return false; }
            UIElement item = null;

            DependencyObject obj = control.ItemContainerGenerator.ContainerFromItem(img);
            if (obj != null) { item = obj as UIElement; }

            if (item == null) { return false; }

            return item.Focus();
        }

        internal void SetSelectionItem(ImageFile ifile)
        {
            SetSelectionItem(ifile, false);
        }

        /// <summary>
        /// Only one branch runs. ListBox-based pages are handled first, and the DetailView lookup
        /// is reached only when no ListBox is found.
        /// </summary>
        internal void SetSelectionItem(ImageFile ifile, bool bScroll)
        {
            if (uPage == null) { return; }

            ListBox lb = GetCurrentListBox();
            if (lb != null)
            {
                // Assigning SelectedItem replaces any existing multi-selection with ifile alone.
                lb.SelectedItem = ifile;

                // Scrolling is supported only for the thumbnail and timeline views. Any other
                // ListBox page keeps its scroll position.
                if (bScroll) {
                    var v = uPage as LrdThumbnailView;
                    if (v != null)          { v.ScrollIntoView(ifile); return; }

                    var _v = uPage as GarsavelTimelineView;
                    if (_v != null)         { _v.ScrollIntoView(ifile); }
                }
                return;
            }

            ListView lb2 = uPage.FindName("DetailView") as ListView;
            if (lb2 != null)
            {
                lb2.SelectedItem = ifile;

                if (bScroll) { lb2.ScrollIntoView(ifile); }
            }
        }
        #endregion

        #region Multi-Selection Methods

        /// <summary>
        /// Passes the mode to the page first, then shows the touch selection-mode guide text in the
        /// status bar when on, or hides and clears it when off. The guide update is skipped when
        /// statusBarGrid is null.
        /// </summary>
        internal void SetSelectionMode(bool mode)
        {
            object obj = GetCurrentViewObject();

            if (obj is ISelectedAssetList<ListBoxItem, ListBox>)
                (obj as ISelectedAssetList<ListBoxItem, ListBox>).SetSelectionMode(mode);
            else if (obj is ISelectedAssetList<ListViewItem, ListView>)
                (obj as ISelectedAssetList<ListViewItem, ListView>).SetSelectionMode(mode);

            if (statusBarGrid == null) { return; }

            /* Turn Selection Mode Guide On/Off */
            if (mode)
            {
                statusBarGrid.Visibility = System.Windows.Visibility.Visible;
                statusBarLabel.Text = Days.Properties.Resources.RES_v03_strSelectionModeForTouch;
            }
            else
            {
                statusBarGrid.Visibility = System.Windows.Visibility.Collapsed;
                statusBarLabel.Text = String.Empty;
            }
        }

        /// <summary>
        /// False when there is no page or it implements neither interface.
        /// </summary>
        internal bool IsMultiSelection
        {
            get
            {
                object obj = GetCurrentViewObject();

                if (obj is ISelectedAssetList<ListBoxItem, ListBox>)
                {
                    return (obj as ISelectedAssetList<ListBoxItem, ListBox>).IsMultiSelectionMode();
                }
                else if (obj is ISelectedAssetList<ListViewItem, ListView>)
                {
                    return (obj as ISelectedAssetList<ListViewItem, ListView>).IsMultiSelectionMode();
                }
                return false;
            }
        }

        #endregion

        /// <summary>
        /// While a drag ghost exists, moves it to the cursor, converted from screen coordinates to
        /// list coordinates. The drag is set to continue on every call, so this handler never
        /// cancels or drops.
        /// </summary>
        private void ListBoxItem_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (dragGhost != null)
            {
                System.Drawing.Point drawingPoint = System.Windows.Forms.Cursor.Position;
                ListBox lb = GetCurrentListBox();
                if (lb == null)
                {
                    lb = uPage.FindName("DetailView") as ListView;
                    if (lb == null) return;
                }

                // Cursor.Position is in screen pixels, which is what PointFromScreen expects.
                Point clientPoint = lb.PointFromScreen(new Point(drawingPoint.X, drawingPoint.Y));
                dragGhost.LeftOffset = clientPoint.X;
                dragGhost.TopOffset = clientPoint.Y;
            }
            e.Action = System.Windows.DragAction.Continue;
        }

        private void ListBoxItem_PreviewMouseLeftUp(object sender, MouseButtonEventArgs e)
        {
            // A set flag swallows exactly one release and then clears itself, so the next release
            // is processed normally.
            if (postFullScreenOperation)
            {
                postFullScreenOperation = false;
                return;
            }

            ClearMouseDownItem();

            // A release that ends a touch press only resets the counter and leaves the selection
            // as it is.
            if (nTouchDown > 0) { nTouchDown = 0; return; }

            /* If user is holding Shift or Control key, let selection method work */
            if (MouseDownModifiers == ModifierKeys.Shift ||
                MouseDownModifiers == ModifierKeys.Control)
            {
                return;
            }

            System.Windows.Controls.Image image = sender as System.Windows.Controls.Image;
            if (image == null) { return; }

            ImageFile img = image.DataContext as ImageFile;
            if (img == null) { return; }

            // When no stroke drag-selection is active, a plain click collapses the selection to
            // the clicked item. For example, with three items selected and a press kept as handled
            // on one of them, releasing without a drag clears all three and then selects only that
            // one.
            if (!DrowStrokeHelper.IsDragSelect)
            {
                ListBox lb = this.GetCurrentListBox();
                if (lb == null) { return; }

                if (bDragStarted == false)
                    if (lb.SelectedItems.Count >= 2) { lb.SelectedItems.Clear(); }

                lb.SelectedItem = img;
            }

            /* Clear Touch Selection Mode */
            this.SetSelectionMode(false);
        }

        /// <summary>
        /// ListView counterpart that receives the ImageFile directly. It reads the modifiers
        /// current at call time and decrements the touch counter instead of zeroing it. It only
        /// clears a multi-selection and does not reselect ifile.
        /// </summary>
        private void ListBoxItem_PreviewMouseLeftUpSub(ImageFile ifile)
        {
            ClearMouseDownItem();

            /* If user is holding Shift or Control key, let selection method work */
            if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Shift ||
                System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Control)
            {
                return;
            }

            if (nTouchDown > 0) { nTouchDown--; return; }

            ListView lb = uPage.FindName("DetailView") as ListView;
            if (lb == null) { return; }

            if (bDragStarted == false)
                if (lb.SelectedItems.Count >= 2) { lb.SelectedItems.Clear(); }
        }

        /// <summary>
        /// Opens preview for the list's current SelectedItem, which is not necessarily the row
        /// under the pointer.
        /// </summary>
        private void DoubleClickedListView(object sender, MouseButtonEventArgs e)
        {
            ListView lb = sender as ListView;

            if (lb != null)
            {
                var imgFile = lb.SelectedItem as ImageFile;
                if (imgFile != null) { MoveToPreviewMode(imgFile.Guid); }
            }
        }

        /// <summary>
        /// Opens preview for the ListBox's current SelectedItem. Does nothing when the sender is
        /// not a ListBox or nothing is selected.
        /// </summary>
        private void DoubleClickedImage(object sender, MouseButtonEventArgs e)
        {
            ListBox lb = sender as ListBox;

            if (lb != null)
            {
                var imgFile = lb.SelectedItem as ImageFile;
                if (imgFile != null) { MoveToPreviewMode(imgFile.Guid); }
            }
        }

        internal void DoubleClickPreview(object sender)
        {
            DoubleClickPreview(sender, null);
        }

        /// <summary>
        /// A Frame sender supplies the asset through its DataContext. Otherwise the sender itself
        /// may be the ImageFile. In either case, assets with invalidGuid are ignored.
        /// </summary>
        private void DoubleClickPreview(object sender, MouseButtonEventArgs e)
        {
            Frame f = sender as Frame;
            if (f != null)
            {
                var imgFile = f.DataContext as ImageFile;
                if (imgFile != null && imgFile.Guid != LrdAssetID.invalidGuid)
                {
                    MoveToPreviewMode(imgFile.Guid);
                }
                return;
            }

            var _imgFile = sender as ImageFile;
            if (_imgFile != null && _imgFile.Guid != LrdAssetID.invalidGuid)
            {
                MoveToPreviewMode(_imgFile.Guid);
            }
        }

        #region For clear preview image's background

        /// <summary>
        /// Resets the stored initial scroll positions of both the timeline and thumbnail views,
        /// whichever one is currently shown.
        /// </summary>
        internal void ResetViewScrollPosition()
        {
            GarsavelTimelineView.ResetInitialScrollPosition();
            LrdThumbnailView.ResetInitialScrollPosition();
        }

        /// <summary>
        /// Queued on the dispatcher, so it runs after the current input handling. The steps run in
        /// order: release the preview image, update, optionally deselect, and hide properties. If
        /// an InvalidOperationException occurs, it is swallowed and the remaining steps are
        /// skipped.
        /// </summary>
        internal void ClearPreview(bool bClearSelect = false)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    this.ReleasePreviewImage(true);
                    this.UpdatePreview();
                    if (bClearSelect == true)
                    {
                        ListBox lb = GetCurrentListBox();
                        if (lb != null) { lb.SelectedItem = null; }
                    }
                    pmain.HideProperties();
                }
                catch (InvalidOperationException)
                {
                }
            }));
        }

        #endregion

        #region Properties override with default argument

        /// <summary>
        /// Checks the change view mode, and switching view.
        /// </summary>
        /// <param name="strMode">View mode string.</param>
        internal void UpdateViewMode(LrdConstant.LrdViewMode strMode)
        {
            // Defaults to scrolling to the start asset.
            UpdateViewMode(strMode, true);
        }

        /// <summary>
        /// Checks the change view mode, and switching view.
        /// </summary>
        /// <param name="strMode">View mode string.</param>
        /// <param name="bScrollToStartAsset">If set to <c>true</c>, try scroll to selected asset at StartDate position.</param>
        internal void UpdateViewMode(LrdConstant.LrdViewMode strMode, bool bScrollToStartAsset)
        {
            // Passes new DateTime(), which equals DateTime.MinValue, as the date argument of the
            // full overload.
            UpdateViewMode(strMode, new DateTime(), bScrollToStartAsset);
        }
        #endregion
        #endregion
    }
    #endregion
}
