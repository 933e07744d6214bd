/*
 * A WPF user control base for thumbnail list views that wires its own routed input events (key,
 * drop, drag-over, double-click) and hands each one to an optional delegate field filled in by
 * other code. Handlers are attached in the constructor, detached on Unloaded and attached again on
 * Loaded. Selection changes reach the click and key callbacks, and when the selected item
 * disappears from the list, keyboard focus is moved back onto a remaining item through the tile
 * panel. Derived classes also get helpers that build a drag-selection rectangle from the stored
 * start point `_position` and place it into a combined geometry.
 */
namespace Days.ClientApplication
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Linq;
    using Days.JalveRio;
    using Days.Tools;
    using Days.LrdImageItem;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// DoubleClickHandler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DoubleClickHandler(object sender, MouseButtonEventArgs e);
    /// <summary>
    /// LoadedThumbNailWindowHnadler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void LoadedThumbNailWindowHnadler(object sender = null, RoutedEventArgs e = null);
    /// <summary>
    /// DropItemHandler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DropItemHandler(object sender, DragEventArgs e);
    /// <summary>
    /// ClickedThumbnail
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ClickedThumbnail(object sender, System.Windows.Controls.SelectionChangedEventArgs e);
    /// <summary>
    /// KeyDownThumnailHandler
    /// </summary>
    /// <param name="item"></param>
    public delegate void KeyDownThumnailHandler(ImageFile item);
    /// <summary>
    /// ProcessingKeyEventWithExternal
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <returns></returns>
    public delegate bool ProcessingKeyEventWithExternal(object sender, KeyEventArgs e);

    /// <summary>
    /// LrdThumbnailViewBase
    /// </summary>
    public class LrdThumbnailViewBase : UserControl
    {
        /// <summary>
        /// Callback slots set from elsewhere in the assembly; every use checks for null first, so a
        /// slot left null just skips that step.
        /// </summary>
        internal DoubleClickHandler DoubleClick = null;
        internal LoadedThumbNailWindowHnadler LoadedThumbNailWindow = null;
        internal DropItemHandler ListBox_DropItems_file = null;
        internal ClickedThumbnail ThumbnailClicked = null;
        internal KeyDownThumnailHandler KeyDownShowThumnail = null;
        internal ProcessingKeyEventWithExternal ProcessingKeyEvent = null;

        /// <summary>
        /// Selected index recorded at the end of the last completed selection change, -1 before
        /// any; focus recovery starts searching from here.
        /// </summary>
        private int _prevSelectedIndex = -1;
        // サムネールタブの表示エリア
        protected Point _position = new Point(0, 0);


        /// <summary>
        /// Initializes a new instance of the <see cref="LrdThumbnailViewBase"/> class.
        /// </summary>
        public LrdThumbnailViewBase()
        {
            // Subscribing here makes the handlers work before the first Loaded; load later clears
            // and re-adds them.
            this.Loaded += new RoutedEventHandler(load);
            this.Unloaded += new RoutedEventHandler(unload);
            this.PreviewKeyDown += new KeyEventHandler(ThumnailListBox_KeyDown);
            this.Drop += new DragEventHandler(ListBox_DropItems);
            this.MouseDoubleClick += new MouseButtonEventHandler(ThumbNail_MouseDoubleClick);
            this.DragOver += new DragEventHandler(ThumbNail_DragMove);
        }

        /// <summary>
        /// イベント終了.
        /// </summary>
        /// <param name="sender"> 呼出しもと </param>
        /// <param name="e">引数</param>
        private void unload(object sender, RoutedEventArgs e)
        {
            // New delegates for the same method and target compare equal, so each removal drops
            // the matching subscription; Loaded stays attached so the control can rewire itself
            // when shown again.
            this.Unloaded -= new RoutedEventHandler(unload);
            this.PreviewKeyDown -= new KeyEventHandler(ThumnailListBox_KeyDown);
            this.Drop -= new DragEventHandler(ListBox_DropItems);
            this.MouseDoubleClick -= new MouseButtonEventHandler(ThumbNail_MouseDoubleClick);
            this.DragOver -= new DragEventHandler(ThumbNail_DragMove);
        }

        /// <summary>
        /// イベント登録.
        /// </summary>
        /// <param name="sender"> 呼出しもと </param>
        /// <param name="e">引数</param>
        private void load(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps each handler attached once, whether the earlier subscription
            // came from the constructor or a previous Loaded.
            this.unload(sender, e);
            this.Unloaded += new RoutedEventHandler(unload);
            this.PreviewKeyDown += new KeyEventHandler(ThumnailListBox_KeyDown);
            this.Drop += new DragEventHandler(ListBox_DropItems);
            this.MouseDoubleClick += new MouseButtonEventHandler(ThumbNail_MouseDoubleClick);
            this.DragOver += new DragEventHandler(ThumbNail_DragMove);
        }

        /// <summary>
        /// ThumnailListBox_KeyDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThumnailListBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // PreviewKeyDown tunnels, so this runs before the child list box sees the key; when
            // the callback returns true, marking it handled stops the list box's own key
            // processing.
            if (this.ProcessingKeyEvent != null && this.ProcessingKeyEvent(sender, e))
            {
                e.Handled = true;
            }
            return;
        }

        /// <summary>
        /// ファイルの入力処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_DropItems(object sender, DragEventArgs e)
        {
            // With no callback set, a drop is left unhandled here.
            if (this.ListBox_DropItems_file != null)
            {
                this.ListBox_DropItems_file(sender, e);
            }
        }


        /// <summary>
        /// 選択が変わったとき
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected void base_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If sender is not a ListBox, listBox is null and the NullReferenceException is
            // swallowed below, so the handler does nothing and `_prevSelectedIndex` keeps its old
            // value.
            try
            {
                // ２重呼び状態
                var mainWin = Application.Current.MainWindow as MainWindow;
                // While the main window's bypass flag is set, everything is skipped, including the
                // index update at the end.
                if (mainWin != null && mainWin.bBypassSetPreviewImage)
                {
                    return;
                }

                var listBox = sender as ListBox;
                var curItem = listBox.SelectedItem;
                var curImageItem = curItem as ImageFile;
                var curItems = listBox.SelectedItems;

                // ThumbnailClicked receives every change, while KeyDownShowThumnail runs only when
                // the newly selected item is an ImageFile.
                if (this.ThumbnailClicked != null)
                {
                    this.ThumbnailClicked(sender, e);
                }

                if (this.KeyDownShowThumnail != null && curImageItem != null)
                {
                    this.KeyDownShowThumnail(curImageItem);
                }

                // フォーカスが消される場合の処理
                if (listBox.SelectedIndex == -1 && e.RemovedItems != null)
                {
                    // フォーカスの立て直しを実行する.
                    if (listBox.Items.Count > 0)
                    {
                        // A removed item still present in Items was only deselected; focus is
                        // rebuilt only when it was taken out of the list. An empty RemovedItems
                        // throws ArgumentOutOfRangeException here, which is caught below.
                        if (listBox.Items.Contains(e.RemovedItems[0]) == false)
                        {
                            var panel = this.GetPanel(listBox);
                            if (panel != null)
                            {
                                bool FinfLoop = false;

                                // Asks the panel to focus each index from the previous selection
                                // upward until FocusItem reports success; e.g. previous index 3
                                // with 5 items left tries 3, then 4.
                                for (int ii = this._prevSelectedIndex;
                                    ii < listBox.Items.Count && FinfLoop == false;
                                    ii++)
                                {
                                    // フォーカスを再生成する
                                    var focusElement = (UIElement)Keyboard.FocusedElement;
                                    FinfLoop = panel.FocusItem(ii, false);
                                }
                                if (FinfLoop == false)
                                {
                                    // If no index from the previous position onward took focus,
                                    // the last item is used.
                                    panel.FocusItem(listBox.Items.Count - 1, false);
                                }
                            }
                        }
                    }

                    // ウィンドウが終了してるときは中断
                    if (Application.Current == null)
                    {
                        return;
                    }

                    // SelectionModeをNormalにする
                    if (mainWin != null)
                    {
                        // Runs whenever the selection has become empty with items removed, whether
                        // or not focus recovery ran above.
                        mainWin.SetSelectionMode(false);
                    }
                }
                // Stored only when no earlier return or exception occurred, so a skipped or failed
                // change keeps the older index.
                this._prevSelectedIndex = listBox.SelectedIndex;
            }
            catch (System.NullReferenceException)
            {
            }
            catch (System.ApplicationException)
            {
            }
            catch (System.ArgumentOutOfRangeException)
            {
            }
        }

        /// <summary>
        /// 指定したリストボックスのパネルを取得.
        /// </summary>
        /// <param name="box">リストボックス</param>
        /// <returns>見つかったVirtualizingTilePanelを戻す.</returns>
        private GarsavelVirtualizingTilePanelEx GetPanel(ListBox box)
        {
            // Searches the list box's visual tree for the tile panel; the caller handles a null
            // result by skipping focus recovery.
            return VirtualTreeTools.FindVisualChild<GarsavelVirtualizingTilePanelEx>(box);
        }



        /// <summary>
        /// サムネイルダブルクリック
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ThumbNail_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The sender is not used: the list and item are read from the main window's current
            // list, so the double-click acts on whatever that list has selected.
            if (Application.Current == null)
            {
                return;
            }
            var win = Application.Current.MainWindow as MainWindow;
            if (win == null)
            {
                return;
            }
            var currentPanel = win.GetCurrentListObject();
            if (currentPanel == null)
            {
                return;
            }

            // 表示されているリストビューをとる
            var currentListBox = currentPanel as ListBox;
            if (currentListBox == null)
            {
                return;
            }

            // クリックされているアイテムを取る
            var currentItem = currentListBox.SelectedItem as ImageFile;
            if (currentItem == null)
            {
                return;
            }

            // マーカー追加アイテムは処理しない
            if (currentItem.ImlogID != null)
            {
                return;
            }

            // ContainerFromItem returns null when no container has been generated for the item,
            // for example when it is virtualized out of view.
            var currentViewItem = currentListBox.ItemContainerGenerator.ContainerFromItem(currentItem) as ListBoxItem;
            if (currentViewItem == null)
            {
                return;
            }

            // マウスポインタの場所を取得
            var mouseLocation = e.GetPosition(currentViewItem);

            // クリックされた場所の要素を取得
            var result = VisualTreeHelper.HitTest(currentViewItem, mouseLocation);

            if (result != null)
            {
                if (this.DoubleClick != null)
                {
                    this.DoubleClick(currentPanel, e);
                }
            }
        }

        /// <summary>
        /// サムネイルドラック＆ドロップ
        /// </summary>
        /// <param name="sender">イベントオブジェクト</param>
        /// <param name="e">DragEventArgsオブジェクト</param>
        private void ThumbNail_DragMove(object sender, DragEventArgs e)
        {
            // Only file drops show the copy cursor; anything else shows no-drop, and marking
            // handled keeps child controls from overriding the effect.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }

            e.Handled = true;
        }

        #region 空白範囲を作る処理
        /// <summary>
        /// ドラッグ開始位置と指定位置で囲まれた矩形を作る
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        protected RectangleGeometry GetDrawGetGometry(Point point)
        {
            // A start point of (0,0) means no drag is in progress, so a drag that really starts at
            // the origin also yields an empty rectangle.
            if (_position.X == 0 && _position.Y == 0)
            {
                return new RectangleGeometry(new Rect(0, 0, 0, 0));
            }

            // 指定矩形領域が拡大された長方形を作る
            if (Math.Abs(point.X - _position.X) > (SystemParameters.MinimumHorizontalDragDistance + 8) ||
                Math.Abs(point.Y - _position.Y) > (SystemParameters.MinimumVerticalDragDistance + 8))
            {
                // Taking the smaller coordinate and the absolute distance normalizes drags in any
                // direction into a rectangle with non-negative size.
                double x = (_position.X < point.X) ? _position.X : point.X;
                double y = (_position.Y < point.Y) ? _position.Y : point.Y;
                double width = Math.Abs(point.X - _position.X);
                double height = Math.Abs(point.Y - _position.Y);
                Rect rect = new Rect(x, y, width, height);

                return new RectangleGeometry(rect);
            }

            // 矩形領域を作る
            return new RectangleGeometry(new Rect(0, 0, 0, 0));
        }

        /// <summary>
        /// 枠線を描く処理
        /// </summary>
        /// <param name="point">
        /// マウス位置
        /// </param>
        /// <param name="ScreenArea">画面領域</param>
        protected Rect DrawStroke(Point point, CombinedGeometry ScreenArea)
        {
            // ドラッグされない
            if (point == default(Point))
            {
                // A default point marks the end of dragging and clears the shared drag-select
                // flag; the rectangle is still rebuilt below.
                DrowStrokeHelper.IsDragSelect = false;
            }
            var wid = GetDrawGetGometry(point);
            // Replacing Geometry2 updates the caller's combined shape in place; the returned
            // bounds are a zero-size rect at the origin when below the threshold.
            ScreenArea.Geometry2 = wid;
            return wid.Rect;
        }

        #endregion

    }
}
