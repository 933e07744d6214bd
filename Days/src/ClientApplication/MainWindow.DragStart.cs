/*
 * Defines display and layout enumerations for the main window and the mouse/touch move handler
 * that starts dragging thumbnails out of the current list. The handler uses fields shared with the
 * rest of MainWindow. It acts only while _mouseDownItem is the moved image and no dragGhost
 * exists, compares the pointer with dragStartPos, and uses bDragStarted to block a second drag.
 * Once the pointer has moved far enough, it packs the selected assets and their file paths into a
 * DataObject, shows a DragAdorner, runs the drag and then clears that state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.ComponentModel;

using System.Windows.Threading;

using Days.LrdConstant;
using Days.Tools;

namespace Days.ClientApplication
{
    public partial class MainWindow : Window,System.IDisposable
    {
        /// <summary>
        /// Bit flags that can be combined; ShowAll is 1 | 2 | 4 = 7.
        /// </summary>
        internal enum showItem
        {
            noCondition = 0,
            ShowPhotos = (1 << 0),
            ShowMovie = (1 << 1),
            ShowAudio = (1 << 2),
            ShowAll = (ShowPhotos | ShowMovie | ShowAudio),
        };

        internal enum PreviewMode
        {
            Normal,
            FullScreen,
        }

        private enum UpdateColumn
        {
            AllFiles,
            Favorite,
            Trash,
            Album,
            Offline,
            Smart,
            Duplicate
        }
        private enum WidthArea
        {
            SideBar,
            Preview,
            Properites,
            Thumbnail,
            Search,
        }
        private delegate void ShowThumbnailHandler(object args, CancellationToken ct);

        #region Async void event handler for touch/mouse events
        /// <summary>
        /// async void because it awaits the dispatched drag; the drag starts only after the pointer
        /// has moved past the system's minimum drag distance from dragStartPos.
        /// </summary>
        private async void UIElement_OnMouseMove(object sender, InputEventArgs e)
        {
            var lbi = sender as System.Windows.Controls.Image;
            if (null == lbi) return;

            // If dragging and mouse location is on files listview,
            // start or continue file dragging
            if (dragGhost == null && _mouseDownItem == lbi)
            {
                try
                {
                    var file = lbi.DataContext as LrdImageItem.ImageFile;
                    if (file == null || file.Guid == null) return;
                    // Items cannot be dragged out of the STORE sidebar.
                    if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.STORE) return;

                    var pos = GetPostion(e, lbi);

                    // If touch is down, ensure we capture 
                    var t = e as TouchEventArgs;
                    // Capturing the touch keeps later move events coming to this image while the
                    // finger moves.
                    if (t != null)
                        t.TouchDevice.Capture(lbi);

                    ScrollViewer sv;
                    bool touch = false;
                    sv = VirtualTreeTools.FindVisualParent<ScrollViewer>(_mouseDownItem);
                    // While a touch is over the scroll viewer, vertical movement does not count,
                    // so a vertical swipe can scroll. With a minimum distance of 4 and a move of X
                    // 2, Y 20, a touch starts no drag but a mouse does.
                    touch = sv != null ? sv.AreAnyTouchesOver : false;

                    if (Math.Abs(pos.X - dragStartPos.X) > System.Windows.SystemParameters.MinimumHorizontalDragDistance
                                     || (!touch && Math.Abs(pos.Y - dragStartPos.Y) > System.Windows.SystemParameters.MinimumVerticalDragDistance))

                    {                        
                        ListBox ImageListView;
                        ImageListView = GetCurrentListBox();
                        // Falls back to the detail view's ListView when no thumbnail list box is
                        // current.
                        if (ImageListView == null)
                        {
                            ImageListView = uPage.FindName("DetailView") as ListView;
                            if (ImageListView == null) return;
                        }
                        // Move events can keep arriving while an earlier call is still awaiting
                        // the drag, so this flag stops a second drag from starting.
                        if (bDragStarted == true) return;
                        bDragStarted = true;

                        var layer = AdornerLayer.GetAdornerLayer(ImageListView);

                        var data = new DataObject();
                        using (ILrdAssetIDVector array = new ILrdAssetIDVector())
                        {
                            // Library entries are never dragged. If the grabbed item is not in the
                            // selection, it is added to both the drag list and the selection.
                            var items = ImageListView.SelectedItems.OfType<LrdImageItem.ImageFile>().Where(p => p.mediaType != LrdImageItem.MediaType.LIBRARY).ToList();
                            if (items.Count == 0 || !items.Contains(lbi.DataContext as LrdImageItem.ImageFile))
                            {
                                items.Add(lbi.DataContext as LrdImageItem.ImageFile);
                                ImageListView.SelectedItems.Add(lbi.DataContext as LrdImageItem.ImageFile);
                            }
                            var assets = GetDragIDList(items);

                            // The format name tells drop targets whether the assets come from the
                            // file-system view ("AssetsFolder") or another view ("Assets").
                            if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] != LrdCurrentSideBar.FileSystem)
                            {                                
                                data.SetData("Assets", assets);
                            }
                            else
                            {                               
                                data.SetData("AssetsFolder", assets);
                            }

                           GetDragIDAssetList(items, array);
                           int cnt = assets.Count();
                           ILrdStringVector fileList = null;
                           try
                           {
                               // Uses the current database's get value when there is one, and
                               // otherwise the window's DB.
                               fileList = (GetCurrentDB() == null)
                                      ? DB.GetDragPaths(array)
                                      : (((GetCurrentDB().get)) ?? DB).GetDragPaths(array);
                               // The FileDrop entry carries plain file paths so other applications
                               // can accept the drop.
                               data.SetData(DataFormats.FileDrop, fileList.ToArray());
                           }
                           catch
                           {
                           }
                           finally
                           {
                               // Runs even when the path lookup failed, so a ghost always exists.
                               // Its label is the number of paths, or "0" when there are none.
                               dragGhost = new DragAdorner(ImageListView, lbi, 0.7, dragStartPos, (fileList != null ? fileList.Count : 0).ToString());
                               if (fileList != null)
                                   fileList.Dispose();
                           }

                        }
   

                        layer.Add(dragGhost);
                        // DoDragDrop blocks until the drop ends, so awaiting the dispatched call
                        // makes the cleanup below run only after the drag is over.
                        await Application.Current.Dispatcher.BeginInvoke((Action)delegate
                        {
                            DragDrop.DoDragDrop(lbi, data, DragDropEffects.Move | DragDropEffects.Copy);
                        });

                        layer.Remove(dragGhost);

                        ClearMouseDownItem();
                        dragGhost = null;
                        bDragStarted = false;
                    }
                    // Marks the event handled for every move on the pressed item, whether or not a
                    // drag started.
                    e.Handled = true;
                }
                catch (System.NullReferenceException)   // 複数画像装填(Shift+選択で複数選択後にドラッグ等でたまに発生する）
                {
                    // Removes any ghost from its adorner layer and resets the flag so the next
                    // press can start a drag.
                    if (dragGhost != null)
                    {
                        var ghostLayer = AdornerLayer.GetAdornerLayer(dragGhost.AdornedElement);
                        if (ghostLayer != null) ghostLayer.Remove(dragGhost);
                        dragGhost = null;
                    }
                    bDragStarted = false;
                }
            }
        }

        #endregion
    }
}
