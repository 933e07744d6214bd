/*
 * Lays out ItemsControl items as a vertically scrolling grid of equal-sized tiles, with support
 * for optional groups that each start on a new row, and keeps only the tiles near the visible area
 * as realized containers. Each measure pass computes the total extent from one measured sample per
 * item type (or tag), finds the visible index range, recycles containers outside that range and
 * generates those inside it; the following arrange pass places each realized container at the
 * rectangle computed from its index. Scrolling works in two ways: as the IScrollInfo of a
 * ScrollViewer, where the panel tracks the offset and shifts itself with a TranslateTransform, or
 * inside an ancestor ScrollViewer, where scroll events trigger a re-measure. Keyboard navigation
 * moves focus by tile, row, page, or to the ends of the list, and it skips items rejected by the
 * CanSelectObject delegate.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections;
using System.Linq;

using Days.Tools;

namespace Days.JalveRio
{
    /// <summary>
    /// 在原先 GarsavelVirtualizingTilePanel 基础上新增功能:
    /// 在 ScrollViewer 需要设置 PanningMode=VerticalOnly, CanContentScroll=true
    /// </summary>
    public class GarsavelVirtualizingTilePanelEx : VirtualizingPanel, System.Windows.Controls.Primitives.IScrollInfo
    {
        /// <summary> 
        /// 每次滚动长度, 参考 IScrollInfo.LineDown 注释 
        /// </summary>
        private const double _offsetLine = 16.0;

        /// <summary>
        /// 更新容器列表的事件
        /// </summary>
        public delegate void UpdateContainEventHandler(object sender, UpdateContainEventArgs e);

        /// <summary>
        /// 更新容器列表的事件, 在布局的 ArrangeOverride() 中引发
        /// </summary>
        public event UpdateContainEventHandler UpdateContainEvent;

        /// <summary>
        /// 返回列表上的所有对象, ItemsSource 绑定的首个列表
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<object> GetObjectList()
        {
            // Asks the owner's generator for this panel's own generator; when the panel is not
            // hosted by an ItemsControl there is none, so the caller gets null instead of a list.
            if (this.ItemContainerGenerator != null)
            {
                ItemContainerGenerator gen = 
                    this.ItemContainerGenerator.GetItemContainerGeneratorForPanel(this) as ItemContainerGenerator;
                if (gen != null)
                {
                    return gen.Items;
                }
            }
            return null;
        }

        /// <summary>
        /// 分组列表, Item1 表示组的首项索引, Item2 表示组内的项数
        /// </summary>
        private List<System.Tuple<int, int>> _groupedInfo = new List<System.Tuple<int, int>>();

        /// <summary>
        /// 缓存控件的计算尺寸, 如果需要调用 ResetArrange(), 
        /// 则之前缓存的计算尺寸不再使用
        /// </summary>
        private List<_extentInfo> _extentCache = new List<_extentInfo>();
        /// <summary>
        /// One cached extent result. An entry matches only when both the item count and the
        /// available width are the same; the available height is stored but never compared.
        /// </summary>
        private struct _extentInfo
        {
            internal int itemCount;
            internal Size availableSize;
            internal Size extentSize;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public GarsavelVirtualizingTilePanelEx()
        {
            // The same TranslateTransform instance is later updated by SetVerticalOffset, so the
            // panel scrolls by moving its own rendering rather than by arranging children at
            // shifted positions.
            RenderTransform = _trans;

            Loaded += GarsavelVirtualizingTilePanel_Loaded;
            Unloaded += GarsavelVirtualizingTilePanel_Unloaded;
            IsVisibleChanged += GarsavelVirtualizingTilePanel_IsVisibleChanged;
        }

        /// <summary>
        /// Detaches the ScrollChanged handler that the Loaded handler attached, using the cached
        /// ScrollViewer so that the handler is removed from the same instance it was added to.
        /// </summary>
        private void GarsavelVirtualizingTilePanel_Unloaded(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = GetScrollViewer();
            if (scrollViewer != null)
            {
                scrollViewer.ScrollChanged -= this.scroll_ScrollChanged;
            }
        }

        /// <summary>
        /// 分组列表, Item1 表示组的首项索引, Item2 表示组内的项数
        /// </summary>
        public List<System.Tuple<int, int>> GroupedInfo
        {
            get { return _groupedInfo; }
            // List<T> does not override Equals, so this compares references: assigning a new list
            // clears the extent cache and re-measures, but editing the current list in place does
            // neither, so callers replace the list to force a new layout.
            set 
            {
                if (!object.Equals(_groupedInfo, value))
                {
                    _extentCache.Clear();
                    _groupedInfo = value; 
                    InvalidateMeasure();
                }
            }
        }
        
        /// <summary>
        /// Subscribing here, instead of in the constructor, is needed because the ancestor
        /// ScrollViewer can only be found once the panel is in the visual tree.
        /// </summary>
        private void GarsavelVirtualizingTilePanel_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = GetScrollViewer();
            if (scrollViewer != null)
            {
                scrollViewer.ScrollChanged += this.scroll_ScrollChanged;
            }
        }

        private System.Windows.Controls.ListBox GetListBox()
        {
            if (_listbox == null)
            {
                _listbox = VirtualTreeTools.FindVisualParent<ListBox>(this);
            }
            return _listbox;
        }

        /// <summary>
        /// The first ScrollViewer found is cached for the panel's lifetime; a direct logical parent
        /// is preferred, otherwise the nearest visual ancestor is used.
        /// </summary>
        private ScrollViewer GetScrollViewer()
        {
            if (_scrollViewer == null)
            {
                if (this.Parent is ScrollViewer)
                {
                    _scrollViewer = this.Parent as ScrollViewer;
                }
                else
                {
                    _scrollViewer = VirtualTreeTools.FindVisualParent<ScrollViewer>(this);
                }
            }
            return _scrollViewer;
        }

        /// <summary>
        /// 使用独立 ScrollViewer 滚动条时通过重设 IsVisible 重新布局
        /// </summary>
        private void GarsavelVirtualizingTilePanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // With an external ScrollViewer (ScrollOwner null) the panel gets no IScrollInfo
            // calls, so becoming visible is the only prompt it gets to recompute the realized
            // range after being hidden.
            if (this.ScrollOwner == null && this.IsVisible)
            {
                this.InvalidateMeasure();
            }
        }

        // 监控与滚动条相关的变化重设布局
        void scroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // 增加 IsVisible 判断是否当前 Panel 可见
            if (this.IsVisible && this.ScrollOwner == null)
            {
                // Only vertical changes matter because the layout scrolls vertically; a horizontal
                // scroll leaves the realized range unchanged, so it does not cost a new measure
                // pass.
                if (e.VerticalChange != 0.0 ||
                    e.ExtentHeightChange != 0.0 ||
                    e.ViewportHeightChange != 0.0)
                {
                    this.InvalidateMeasure();
                }
            }
        }

        /// <summary>
        /// Returns the part of the content, in panel coordinates, that is on screen;
        /// GetVisibleRange and page navigation build on it. Rect.Empty means nothing is visible,
        /// either because the panel is hidden or because the ScrollViewer has no width yet.
        /// </summary>
        private Rect GetVisibleRect()
        {
            Rect ret = Rect.Empty;
            if (this.ScrollOwner != null)
            {
                // The offset is clamped to [0, extent height − viewport height] again here so that
                // a stale offset after the extent shrinks cannot produce a rectangle below the
                // content. For example, an extent of 500 and a viewport of 300 with a stored
                // offset of 400 gives a top of 200.
                Point vOffset = new Point(
                    _offset.X, Math.Max(0, Math.Min(_offset.Y, _extent.Height - _viewport.Height)));
                ret = new Rect(vOffset, _viewport);
            }
            else if(this.IsVisible)
            {
                ScrollViewer scrollViewer = GetScrollViewer();
                if (scrollViewer != null && scrollViewer.ViewportWidth > 0)
                {
                    // The ScrollViewer viewport is measured in scaled units, so dividing by the
                    // LayoutTransform scale gives its size in the panel's unscaled coordinates;
                    // without a ScaleTransform a 1:1 scale is used.
                    ScaleTransform scale = this.LayoutTransform as ScaleTransform;
                    if (scale == null) { scale = new ScaleTransform(1, 1); }
                    Rect rect = new Rect(
                        scrollViewer.Padding.Left,
                        scrollViewer.Padding.Top,
                        (double)scrollViewer.ViewportWidth / scale.ScaleX,
                        (double)scrollViewer.ViewportHeight / scale.ScaleY);
                    // Translating the ScrollViewer's origin into panel coordinates gives where the
                    // viewport currently sits over the content. Intersecting with the extent
                    // rectangle at the origin cuts off any part of the viewport outside the
                    // content.
                    Point ptOffset = scrollViewer.TranslatePoint(new Point(0, 0), this);
                    rect.Offset(ptOffset.X, ptOffset.Y);
                    ret = Rect.Intersect(new Rect(_extent), rect);
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the full scrollable size: width equals the available width, and height is the
        /// sum of rows × row height for each group, or for the whole list when there are no groups.
        /// The cache keeps at most two entries with the most recent first, so switching back and
        /// forth between two widths does not re-measure.
        /// </summary>
        private Size CalculateExtent(Size availableSize)
        {
            foreach (_extentInfo extentInfo in _extentCache)
            {
                if (extentInfo.availableSize.Width == availableSize.Width
                    && extentInfo.itemCount == GetItemCount())
                {
                    // Moves a hit to the front so that the least recently used entry is the one
                    // trimmed when a third result is added.
                    if (!_extentCache.First().Equals(extentInfo))
                    {
                        _extentCache.Remove(extentInfo);
                        _extentCache.Insert(0, extentInfo);
                    }
                    return extentInfo.extentSize;
                }
            }

            // Each group starts on a new row, so a group's height is its own row count × its tile
            // height. For example, with groups of 5 and 3 items, tiles 100×50 and width 300 there
            // are 3 columns, giving 2 rows + 1 row, for a height of 150.
            double totalHeight = 0.0;
            if (_groupedInfo != null && _groupedInfo.Count > 0)
            {
                foreach (System.Tuple<int, int> groupInfo in _groupedInfo)
                {
                    int iGroupBeginItemIndex = groupInfo.Item1; // 分组中的起始项索引
                    int itemCount = groupInfo.Item2;
                    Size itemSize = GetItemSize(iGroupBeginItemIndex, availableSize);
                    // A tile wider than the available width still counts as one column, so the row
                    // count can never come from a division by zero columns.
                    int columnCount = Math.Max(1, (int)Math.Floor(availableSize.Width / itemSize.Width));
                    int rowCount = (int)Math.Ceiling((double)itemCount / (double)columnCount);
                    totalHeight += itemSize.Height * rowCount;
                }
            }
            else
            {
                int itemCount = this.GetItemCount();
                if (itemCount > 0)
                {
                    Size itemSize = GetItemSize(0, availableSize);
                    int columnCount = Math.Max(1, (int)Math.Floor(availableSize.Width / itemSize.Width));
                    int rowCount = (int)Math.Ceiling((double)itemCount / (double)columnCount);
                    totalHeight += itemSize.Height * rowCount;
                }
            }
            Size ret = new Size(availableSize.Width, totalHeight);
            // A zero height (no items, or a tile that could not be measured yet) is not cached, so
            // the next measure pass tries again once containers can be generated.
            if (totalHeight > 0)
            {
                _extentInfo extentInfo;
                extentInfo.itemCount = this.GetItemCount();
                extentInfo.availableSize = availableSize;
                extentInfo.extentSize = ret;
                _extentCache.Insert(0, extentInfo);
                // Trims the cache back to two entries after the insert.
                if (_extentCache.Count > 2)
                {
                    _extentCache.Remove(_extentCache.Last());
                }
            }
            return ret;
        }

        /// <summary>
        /// Looked up once by reflection because UIElementCollection.RemoveNoVerify is non-public.
        /// Recycle uses it to take a recycled container out of the children without the usual
        /// public removal path.
        /// </summary>
        private static MethodInfo _RemoveNoVerify = typeof(UIElementCollection).GetMethod("RemoveNoVerify",
            BindingFlags.Instance | BindingFlags.NonPublic);

        public UIElementCollection VisualItems
        {
            get { return InternalChildren; }
        }

        /// <summary>
        /// The item count comes from the generator's Items when available, because InternalChildren
        /// holds only realized containers and would undercount a virtualized list.
        /// </summary>
        private int GetItemCount()
        {
            UIElementCollection items = this.InternalChildren;
            ItemContainerGenerator gen = this.ItemContainerGenerator as ItemContainerGenerator;
            int iItemCount = gen != null ? gen.Items.Count : this.InternalChildren.Count;
            return iItemCount;
        }

        /// <summary>
        /// Returns containers whose item index lies outside [first, last] to the recycling
        /// generator and removes them from InternalChildren. Containers that are not tied to an
        /// item (negative index) and the element that has keyboard focus are kept, so focus
        /// survives scrolling the focused tile out of view.
        /// </summary>
        private void Recycle(int first, int last)
        {
            UIElementCollection children = this.InternalChildren;
            IRecyclingItemContainerGenerator gen = 
                (IRecyclingItemContainerGenerator)(object)this.ItemContainerGenerator;
            int count = children.Count;
            // The cast assumes the focused element, when there is one, is a UIElement; it is only
            // compared by reference against children below.
            UIElement curFoucsElment = (UIElement)Keyboard.FocusedElement;
            // Must go in reverse!
            for (int index = count - 1; index >= 0; index--)
            {
                // A GeneratorPosition with offset 0 refers to the realized child at that index.
                // Walking from the end keeps the lower indices valid while higher children are
                // removed.
                GeneratorPosition gp = new GeneratorPosition(index, 0);
                int itemIndex = gen.IndexFromGeneratorPosition(gp);
                if (itemIndex >= 0)
                {
                    if (itemIndex < first || itemIndex > last)
                    {
                        // 当前被选中的元素不处理
                        if (curFoucsElment != children[index])
                        {
                            gen.Recycle(gp, 1);
                            // The generator is told first, then the visual child is removed, so
                            // the generator's realized-item bookkeeping and InternalChildren stay
                            // aligned index by index.
                            _RemoveNoVerify.Invoke(children, new object[] { children[index] });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set by MeasureOverride and read by ArrangeOverride, so arrange places exactly the range
        /// that measure realized; -1 means no measure has run yet.
        /// </summary>
        private int _firstItem = -1;
        private int _lastItem = -1;
        private Size _prevAvaSize = new Size();

        // 测量布局
        protected override Size MeasureOverride(Size availableSize)
        {
            // An infinite constraint falls back to the last computed extent; before any extent
            // exists that value is 0, which makes CalculateExtent cache nothing and GetVisibleRect
            // return empty.
            if (double.IsInfinity(availableSize.Width))
            {  // 当 ListBoxItem 左右滚动时 Width 无效, 需要修正
                availableSize.Width = ExtentWidth;
            }
            if (double.IsInfinity(availableSize.Height))
            {   // 当 ListBoxItem 上下滚动时 Height 无效, 需要修正
                availableSize.Height = ExtentHeight;
            }
            // The extent and viewport must be current before GetVisibleRange, because both the
            // visible rectangle and the tile positions are derived from them.
            UpdateScrollInfo(availableSize);

            int first, last;
            GetVisibleRange(out first, out last, availableSize);
            _firstItem = first;
            // Keeps the last index at least equal to the first, so that ArrangeOverride's loop and
            // its count of last − first + 1 never turn negative.
            _lastItem = Math.Max(_firstItem, last);

            UIElementCollection children = this.InternalChildren;
            IItemContainerGenerator gen = this.ItemContainerGenerator;
            // Recycling runs before generation, so containers for items that left the visible
            // range are returned and can be reused by the GenerateNext calls below. Extra
            // containers that GetItemSize realized earlier in this pass are also removed here if
            // they lie outside the range.
            Recycle(first, last);

            GeneratorPosition startPos = gen.GeneratorPositionFromIndex(first);
            // A non-zero offset means the first item is not realized and the position points just
            // after the realized child at Index, so the new child has to be inserted at Index + 1.
            int childIndex = (startPos.Offset == 0) ? startPos.Index : startPos.Index + 1;
            bool bNewlyRealized;
            using (gen.StartAt(startPos, GeneratorDirection.Forward, true))
            {
                for (int itemIndex = first; itemIndex <= last; itemIndex++, ++childIndex)
                {
                    // GenerateNext returns null once the generator runs past the end of Items,
                    // which can happen when the computed range is longer than the list.
                    UIElement child = gen.GenerateNext(out bNewlyRealized) as UIElement;
                    if (child == null)
                    {
                        break;
                    }
                    if (bNewlyRealized)
                    {
                        if (childIndex >= children.Count)
                        {
                            AddInternalChild(child);
                        }
                        else
                        {
                            InsertInternalChild(childIndex, child);
                        }
                        gen.PrepareItemContainer(child);
                    }
                    else
                    {
                        // A container that the generator already had can still be missing from
                        // InternalChildren, for example after a Remove in OnItemsChanged, so it is
                        // inserted and prepared again.
                        if (!children.Contains(child))
                        {
                            InsertInternalChild(childIndex, child);
                            gen.PrepareItemContainer(child);
                        }
                        
                        // When there is more than one group, the zero-size measure invalidates the
                        // previous result, so the second measure really runs with the current
                        // constraint instead of being skipped as unchanged.
                        if (_groupedInfo != null && _groupedInfo.Count > 1)
                        {
                            // 重新 Measure 解决问题1(Reset列表中任何异常操作会导致无限调用Measure)
                            child.Measure(new Size());
                            // 第一次都将高度设为0, 此时需要重新 Measure 才能解决问题2(显示Duplicated或折叠的Item)
                            child.Measure(availableSize);
                        }
                    }
                }
            }

            return availableSize;
        }

        // 排列布局
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Arrange may receive a different size than measure did, so the extent and viewport
            // are refreshed; re-applying the current offset then clamps it to the new extent and
            // updates the translate transform.
            UpdateScrollInfo(finalSize);
            SetVerticalOffset(VerticalOffset);

            ItemContainerGenerator gen = ItemContainerGenerator.GetItemContainerGeneratorForPanel(this) as ItemContainerGenerator;
            if (gen != null)
            {
                // Rectangles are computed in one pass for the whole realized range; each list
                // entry i belongs to item _firstItem + i.
                List<System.Tuple<int, Rect>> itemRectList = 
                    GetItemRect(_firstItem, _lastItem - _firstItem + 1, finalSize);
                for (int iItemIndex = _firstItem; iItemIndex <= _lastItem; iItemIndex++)
                {
                    int iRectListIndex = iItemIndex - _firstItem;
                    // The rectangle list can be shorter than the range (for instance when the
                    // index lies past the last group), so arranging stops at its end.
                    if (iRectListIndex > itemRectList.Count ||
                        iRectListIndex > itemRectList.Count - 1)
                    {
                        break;
                    }
                    UIElement child = gen.ContainerFromIndex(iItemIndex) as UIElement;
                    if (child != null)
                    {
                        // 需要初次确定滚动条的长度后重新调用 child.Measure 确定高度
                        Rect rect = itemRectList[iRectListIndex].Item2;
                        child.Arrange(rect);
                    }
                }

                // 如果选中的 Item 位于 [_firstItem, _lastItem] 范围外则手动 Arrange
                var uiChild = from p in InternalChildren.Cast<UIElement>() where p.IsFocused == true select p;
                // The focused container is kept by Recycle even when it is outside the range, so
                // it needs its own arrange here to stay at its correct grid position instead of a
                // stale one.
                UIElement firstUiChild = uiChild.FirstOrDefault();
                if (firstUiChild != null)
                {
                    // Its rectangle is computed against the stored extent rather than finalSize,
                    // which matches the extent UpdateScrollInfo just computed from finalSize.
                    int foucsItemIndex = gen.IndexFromContainer(firstUiChild);
                    if (foucsItemIndex < _firstItem || foucsItemIndex > _lastItem)
                    {
                        Rect rectChild = GetItemRect(foucsItemIndex);
                        firstUiChild.Arrange(rectChild);
                    }
                }
            }

            // Raised on every arrange, even when the range did not change, with the inclusive
            // first and last realized indices; both are -1 before the first measure.
            if (UpdateContainEvent != null)
            {
                UpdateContainEvent(this, new UpdateContainEventArgs(_firstItem, _lastItem));
            }
            return finalSize;
        }

        // items 发生值变化时清空对应的 internalChild
        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            // Add and Reset need no action because the next measure regenerates the visible range.
            // For Remove, Replace and Move the affected realized containers are taken out of
            // InternalChildren, starting at the generator position of the change.
            switch (args.Action) {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Reset:
                    break;
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    // 需要记录移除的元素, 仅在异步操作下需要, 暂时不需要
                    RemoveInternalChildRange(args.Position.Index, args.ItemUICount); 
                    break;
            }
        }

        #region OnKeyDown
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Prior:
                case Key.Next:
                case Key.End:
                case Key.Home:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    {
                        // The event is marked handled only when focus actually moved, so unhandled
                        // navigation (for example at the first item) can still bubble to the
                        // ListBox or ScrollViewer.
                        if (MoveKeyFocus(e.Key))
                        {
                            e.Handled = true;
                        }
                        break;
                    }
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// An index counts as selectable when it lies in [0, Items.Count − 1] and, if a
        /// CanSelectObject delegate is set, that delegate accepts the item; without a delegate
        /// every in-range item is selectable.
        /// </summary>
        private bool CanSelectItem(ItemContainerGenerator gen, int id)
        {
            // 控件直接设为 ScrollViewer 子控件时 OnItemsChanged 有可能未执行
            if (gen == null || id < 0 || id > gen.Items.Count() - 1)
            {
                return false;
            }

            if(CanSelectObject != null)
            {   // 是否能被选中由外部接口判断
                object objItem = gen.Items.ElementAt(id);
                return CanSelectObject(objItem);
            }
            return true;
        }

        /// <summary>
        /// Finds the index that Page Down (bNext true) or Page Up should focus, and may scroll
        /// along the way. With groups it searches realized tiles geometrically; without groups it
        /// works from row and column arithmetic. A result of -1 means nothing was found; any other
        /// result is clamped to a valid item index.
        /// </summary>
        private int GetNextPageImageIndex(ItemContainerGenerator gen, int index, bool bNext)
        {
            if (gen == null || index < 0 || index > gen.Items.Count() - 1)
            {
                return -1;
            }

            // Both search paths read the realized children, so the current item is first scrolled
            // into view and the layout is forced, which makes sure the children around it are
            // realized.
            Rect rectVis = GetVisibleRect(); // 当前的可见区域, 下面的操作需要滚动到能显示 index 的位置
            Rect rectItem = GetItemRect(index);
            if (!rectItem.IntersectsWith(rectVis))
            {
                BringIntoView(rectItem);
                UpdateLayout();
                rectVis = GetVisibleRect();
            }

            int iFoucs = -1; // 查找的选中项索引
            UIElementCollection cx = this.InternalChildren;   // 可见的 ListItems
            if (_groupedInfo != null && _groupedInfo.Count > 0)
            {
                if (bNext)
                {
                    /****** 向下翻页 ******/
                    // 分两种情况
                    // 1.第一次查找到当前直接下面不存在的情况则将当前选中的项滚动到顶部
                    // 2.因为滚动代价比较大避免第二次执行滚动(找到也执行下一次循环)
                    for (int i = 0; i < 2 && iFoucs < 0; ++i)
                    {
                        // The last child in InternalChildren is taken as the bottom-most realized
                        // tile; candidates are the items from index + 1 up to it.
                        UIElement uiEnd = cx[cx.Count - 1];       // 最后一个可见的 ListItem
                        int iEndIndex = gen.IndexFromContainer(uiEnd);  // 最后一个可见的 ListItem 的索引

                        // Rectangles are computed against the stored extent, the same coordinate
                        // space GetVisibleRect returns, so Top, Bottom and Left can be compared
                        // directly.
                        List<System.Tuple<int, Rect>> itemRectDownList = GetItemRect(index + 1, iEndIndex - index, _extent);
                        if (itemRectDownList.Count > 1)
                        {   // 纵坐标从大到小
                            // Reversed, the scan starts at the lowest row and moves right to left
                            // within each row, so the first acceptable tile is the one in the
                            // lowest fully visible row that lies closest to the current column, at
                            // or to its left.
                            itemRectDownList.Reverse();
                        }

                        Rect rectNextDown = new Rect();
                        foreach (var item in itemRectDownList)
                        {
                            int iCx = item.Item1;
                            Rect rectCx = item.Item2;
                            if (rectCx.Top == rectItem.Top)
                            {   // 相同行不算
                                break;
                            }

                            // The bottom is rounded up so that a tile ending a fraction of a pixel
                            // below the visible edge still counts as visible; tiles to the right
                            // of the current column are skipped so that focus does not drift
                            // rightwards.
                            if (rectCx.Bottom > Math.Ceiling(rectVis.Bottom) ||
                                rectCx.Left > rectItem.Left)
                            {
                                continue;
                            }

                            {
                                if(CanSelectItem(gen, iCx))
                                {
                                    iFoucs = iCx; // 下一行左边位置的相同 Item
                                    rectNextDown = rectCx;
                                    break;
                                }
                            }
                        }
                        // Scrolling to a rectangle that starts at the current item's bottom puts
                        // the row below it at the top of the viewport, so the second pass searches
                        // a full new page below the current row.
                        if (i == 0 && iFoucs < 0)
                        {   // 第一次查找未找到相同 Item 则清除到下一行
                            Rect rectScroll = new Rect(rectVis.Left, rectItem.Bottom, rectVis.Width, rectVis.Height);
                            BringIntoView(rectScroll);
                            UpdateLayout();
                            rectVis = GetVisibleRect();
                        }
                        else if (i == 1)
                        {   // 持续滚动能找到但第一次执行滚动后的布局不准确
                            // An unset rectangle is exactly default(Rect), which is how "no tile
                            // found" is recognised. The computed offset puts the found tile's
                            // bottom edge at the bottom of the viewport: current offset − viewport
                            // height + the tile bottom in ScrollViewer coordinates.
                            if (rectNextDown != default(Rect))
                            {
                                ScrollViewer sv = this.GetScrollViewer();
                                // 此时 rectNextDown 是窗口的绝对位置, 需要转换成相对 ScrollViewer 的位置
                                Point pt = this.TranslatePoint(rectNextDown.BottomLeft, sv);
                                sv.ScrollToVerticalOffset(sv.VerticalOffset - sv.ViewportHeight + pt.Y);
                            }
                        }
                    }
                }
                else
                {
                    /****** 向上翻页 ******/
                    for (int i = 0; i < 2 && iFoucs < 0; ++i)
                    {
                        // The first child in InternalChildren is taken as the top-most realized
                        // tile; candidates run in ascending order from it up to index − 1.
                        UIElement uiStart = cx[0];          // 第一个可见的 ListItem
                        int iStart = gen.IndexFromContainer(uiStart); // 第一个可见的 ListItem 的索引
                        List<System.Tuple<int, Rect>> itemRectUpList = 
                            GetItemRect(iStart, index - iStart, _extent);
                        Rect rectNextUp = new Rect();
                        foreach (var item in itemRectUpList)
                        {
                            int iCx = item.Item1;
                            Rect rectCx = item.Item2;
                            if (rectCx.Top == rectItem.Top)
                            {   // 相同行不算
                                break;
                            }

                            // A tile is rejected when it is above the visible top (rounded down),
                            // to the right of the current column, or not selectable. After a
                            // candidate has been found, the first rejected tile ends the scan,
                            // which keeps the search inside the top visible row.
                            if (rectCx.Top < Math.Floor(rectVis.Top) || rectCx.Left > rectItem.Left ||
                                !CanSelectItem(gen, iCx))
                            {
                                // 需要判断当前行是否有效, 否则会查找很大范围, 搜索到顶部等等
                                if (iFoucs >= 0)
                                {
                                    break;
                                }
                            }
                            else
                            {   // 第一个未使用情况要判断是否为最左侧的
                                // Scanning ascending, a Left that is not greater than the previous
                                // candidate's Left means a new row has started, so the candidate
                                // already held is the rightmost one in the top row that still lies
                                // at or left of the current column.
                                if (rectNextUp != default(Rect))
                                {
                                    if (rectCx.Left <= rectNextUp.Left)
                                    {
                                        break;
                                    }
                                }
                                // 未找到则填充为当前项, 避免 Up 方向后几项选择失败的问题
                                iFoucs = iCx;         
                                rectNextUp = rectCx;
                            }
                        }

                        // This rectangle's bottom equals the current item's bottom, so after
                        // scrolling the current row sits at the bottom of the viewport and the
                        // second pass searches the page above.
                        if (i == 0 && iFoucs < 0)
                        {
                            // 第一次查找未找到相同 Item 则清除到上一行
                            Rect rectScroll = new Rect(rectVis.Left, rectItem.Bottom - rectVis.Height, 
                                rectVis.Width, rectVis.Height);
                            BringIntoView(rectScroll);
                            UpdateLayout();
                            rectVis = GetVisibleRect();
                        }
                        else if (i == 1)
                        {   // 持续滚动能找到但第一次执行滚动后的布局不准确
                            // Adding the tile's top, in ScrollViewer coordinates, to the offset
                            // aligns the found tile with the top of the viewport.
                            if (rectNextUp != default(Rect))
                            {
                                ScrollViewer sv = GetScrollViewer();
                                Point pt = this.TranslatePoint(rectNextUp.TopLeft, sv);
                                // 滚动条向上滚动, 显示区域向下
                                sv.ScrollToVerticalOffset(sv.VerticalOffset + pt.Y);
                            }
                        }
                    }
                }
            }
            else
            {
                // 可见区域内可显示一个完整矩形则按照当前所在行的行数换算 -- 需要考虑滚动状态
                Size itemSize = GetItemSize(index, _extent);
                // iWrapRow is the number of tiles per row; iCurRow holds index % iWrapRow, the
                // position within the row, and iCurCol holds index / iWrapRow, the row number. For
                // example, with 4 per row index 10 gives position 2 in row 2.
                int iWrapRow = Math.Max(1, (int)Math.Floor(_extent.Width / itemSize.Width));
                int iCurRow = index % iWrapRow;
                int iCurCol = index / iWrapRow;
                if (bNext)
                {   // 判断是否能找到可选的 Item, 避免无限查找
                    UIElement uiEnd = cx[cx.Count - 1];
                    int iEnd = gen.IndexFromContainer(uiEnd);
                    // Walks up one row at a time from the last realized tile while staying below
                    // the current row. The first selectable tile that lies fully inside the
                    // visible rectangle picks that row, and focus goes to the same position within
                    // it; for example, iEnd 27 with 4 per row and position 2 gives 24 + 2 = 26.
                    while (iFoucs < 0 && iCurCol < iEnd / iWrapRow)
                    {
                        if (CanSelectItem(gen, iEnd))
                        {
                            Rect rectItemEnd = GetItemRect(iEnd);
                            if (rectVis.Contains(rectItemEnd))
                            {
                                iFoucs = iEnd - iEnd % iWrapRow + iCurRow;
                            }
                        }
                        iEnd -= iWrapRow;
                    }
                    // If no fully visible selectable row is found, focus jumps by one page of
                    // whole rows; for example, a visible height of 230 with 50-high tiles gives 4
                    // rows, so with 4 per row the target is index + 16.
                    if (iFoucs < 0)
                    {
                        int iPageRow = (int)(rectVis.Height / itemSize.Height);
                        iFoucs = index + iWrapRow * iPageRow;
                    }
                }
                else
                {   // 判断是否能找到可选的 Item, 避免无限查找
                    UIElement uiStart = cx[0]; // 第一个可见的 ListItem
                    int iStart = gen.IndexFromContainer(uiStart);
                    // The mirror of the Page Down search: walks down a row at a time from the
                    // first realized tile while staying above the current row, and takes the same
                    // position within the first row that has a fully visible selectable tile.
                    while (iFoucs < 0 && iCurCol > iStart / iWrapRow)
                    {
                        if (CanSelectItem(gen, iStart))
                        {
                            Rect rectItemStart = GetItemRect(iStart);
                            if (rectVis.Contains(rectItemStart))
                            {
                                iFoucs = iStart - iStart % iWrapRow + iCurRow;
                            }
                        }
                        iStart += iWrapRow;
                    }
                    if (iFoucs < 0)
                    {
                        // The page jump backwards can go negative; the clamp below then turns any
                        // negative result into -1 passing through unchanged only if it is below
                        // zero, since the clamp is applied only to non-negative values.
                        int iPageRow = (int)(rectVis.Height / itemSize.Height);
                        iFoucs = index - iWrapRow * iPageRow;
                    }
                }
            }
            if (iFoucs >= 0)
            {
                // Keeps a found index inside the list, for instance when index + a page of rows
                // runs past the last item.
                iFoucs = Math.Max(0, Math.Min(iFoucs, GetItemCount() - 1));
            }
            return iFoucs;
        }

        /// <summary>
        /// Turns a navigation key into a target index relative to the focused container, then
        /// focuses that item through FocusItem, scrolling it into view. It returns false when there
        /// is no focused element, no generator, or the focused element is not one of this panel's
        /// containers, so that the key goes on to other handlers.
        /// </summary>
        private bool MoveKeyFocus(Key key)
        {
            DependencyObject objFocused = Keyboard.FocusedElement as DependencyObject;
            if (objFocused == null)
            {
                return false;
            }

            ItemContainerGenerator gen = this.ItemContainerGenerator.GetItemContainerGeneratorForPanel(this) as ItemContainerGenerator;
            if (gen == null)
            {
                return false;
            }

            // IndexFromContainer returns -1 for elements that are not item containers, such as a
            // child control inside a tile.
            int iFocused = gen.IndexFromContainer(objFocused);
            if (iFocused < 0)
            {
                return false;
            }

            switch (key)
            {
                case Key.Prior:
                    iFocused = GetNextPageImageIndex(gen, iFocused, false);
                    break;
                case Key.Next:
                    iFocused = GetNextPageImageIndex(gen, iFocused, true);
                    break;
                // Home takes the first selectable item; if none is selectable the loop ends at the
                // item count, which the final clamp turns into the last index.
                case Key.Home:
                    iFocused = 0;
                    for (; iFocused < GetItemCount(); ++iFocused)
                    {
                        // 限定条件
                        if (CanSelectItem(gen, iFocused))
                        {
                            break;
                        }
                    }
                    break;
                // End takes the last selectable item; if none is selectable the loop ends at -1,
                // which the final clamp turns into 0.
                case Key.End:
                    iFocused = GetItemCount() - 1;
                    for (; iFocused >= 0; --iFocused)
                    {
                        // 限定条件
                        if (CanSelectItem(gen, iFocused))
                        {
                            break;
                        }
                    }
                    break;
                // Left steps back one index at a time past unselectable items; it can cross row
                // and group boundaries, since it follows item order rather than geometry.
                case Key.Left:
                    while(!CanSelectItem(gen, --iFocused))
                    {
                        if (iFocused < 0)
                        {
                            break;
                        }
                    }
                    break;
                case Key.Right:
                    // Right steps forward past unselectable items, stopping once the index reaches
                    // the item count; the final clamp then pulls it back to the last index.
                    while(!CanSelectItem(gen, ++iFocused ))
                    {
                        if (iFocused >= GetItemCount())
                        {
                            break;
                        }
                    }
                    break;
                case Key.Up:
                    if (_groupedInfo != null && _groupedInfo.Count > 0)
                    {
                        // A reversed copy is used so the groups can be walked from the last to the
                        // first without changing the shared GroupedInfo list.
                        var lstGroup = this._groupedInfo.ToList();
                        lstGroup.Reverse();

                        int iModColumn = -1; // 项在当前列的下标索引
                        foreach (var groupedInfo in lstGroup)
                        {
                            // 分组中的项数
                            int iGroupFirstItemIndex = groupedInfo.Item1;
                            int iItems = groupedInfo.Item2;
                            // The first group to match is the one holding focus; once iModColumn
                            // has been set, every earlier group is visited in turn to find a
                            // landing spot.
                            if (iModColumn >= 0 || (iFocused >= iGroupFirstItemIndex && iFocused < iGroupFirstItemIndex + iItems))
                            {
                                Size itemSize = GetItemSize(iGroupFirstItemIndex, _extent);
                                // 当前容器可分摊几列
                                int iWrapRow = Math.Max(1, (int)Math.Floor(_extent.Width / itemSize.Width));
                                if (iModColumn < 0)
                                {
                                    // iCount is the focused item's offset inside its group;
                                    // anything past the first row moves straight up one row, 4
                                    // indices with 4 tiles per row.
                                    int iCount = iFocused - iGroupFirstItemIndex;
                                    if (iCount > iWrapRow - 1)
                                    {
                                        iFocused -= iWrapRow;
                                        break;
                                    }
                                    iModColumn = iCount % iWrapRow;
                                }
                                else
                                {
                                    // 重定位
                                    iFocused = iGroupFirstItemIndex + iItems - 1;

                                    // 余数的下标索引
                                    int iModCount = iItems % iWrapRow;
                                    // iModCount is the number of tiles in the group's last row,
                                    // with a full row counting as iWrapRow instead of 0. For
                                    // example, 10 items with 4 per row leave 2 in the last row.
                                    if (iModCount == 0)
                                    {
                                        iModCount = iWrapRow;
                                    }
                                    // Moves left from the group's last item to the remembered
                                    // column. With 2 tiles in the last row, column 0 gives an
                                    // offset of 1 (second-to-last item) and column 1 gives 0;
                                    // columns beyond the short row give a negative offset and stay
                                    // on the last item.
                                    int iOffset = (iModCount - (iModColumn + 1));
                                    if (iOffset > 0)
                                    {
                                        iFocused = Math.Max(iGroupFirstItemIndex, iFocused - iOffset);
                                    }

                                    // 判断是否需要继续查找
                                    if (CanSelectItem(gen, iFocused))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        Size itemSize = GetItemSize(iFocused, _extent);
                        int iWrapRow = Math.Max(1, (int)Math.Floor(_extent.Width / itemSize.Width));
                        if ((iFocused - iWrapRow) >= 0)
                        {
                            iFocused -= iWrapRow;
                        }
                    }
                    break;
                case Key.Down:
                    if (_groupedInfo != null && _groupedInfo.Count > 0)
                    {
                        int iModColumn = -1; // 项在当前列的下标索引
                        foreach (var groupedInfo in _groupedInfo)
                        {
                            // 分组中的项数
                            int iGroupFirstItemIndex = groupedInfo.Item1;
                            int iItems = groupedInfo.Item2;
                            // Groups are walked in list order: first to find the group holding
                            // focus, then, once iModColumn is set, on to the following groups
                            // until a selectable landing item is found.
                            if (iModColumn >= 0 || (iFocused >= iGroupFirstItemIndex && iFocused < iGroupFirstItemIndex + iItems))
                            {
                                if (iModColumn < 0)
                                {
                                    int iCount = iFocused - iGroupFirstItemIndex;
                                    Size itemSize = GetItemSize(iGroupFirstItemIndex, _extent);
                                    int iWrapRow = Math.Max(1, (int)Math.Floor(_extent.Width / itemSize.Width));
                                    // True when the group has a row below the focused one. For
                                    // example, 10 items with 4 per row and iCount 5 give 5 > 3, so
                                    // focus moves by min(4, 4) to offset 9; iCount 9 gives 1 > 3,
                                    // which is false, so focus goes on to the next group.
                                    if (iItems - iCount > iWrapRow - (iCount % iWrapRow))
                                    {
                                        iFocused += Math.Min(iWrapRow, iItems - 1 - iCount);
                                        break;
                                    }
                                    // 重定位
                                    iModColumn = iCount % iWrapRow;
                                }
                                else
                                {
                                    // 重定位
                                    iFocused = iGroupFirstItemIndex + Math.Min(iModColumn, iItems - 1);

                                    // 判断是否需要继续查找
                                    if (CanSelectItem(gen, iFocused))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without groups, Up and Down move by exactly one row of tiles and stay
                        // put when that would leave the list.
                        Size itemSize = GetItemSize(iFocused, _extent);
                        int iWrapRow = Math.Max(1, (int)Math.Floor(_extent.Width / itemSize.Width));
                        // 即使获取焦点的项没环完整显示但列表总高度足够则可以调整到下一行
                        if (iFocused + iWrapRow < GetItemCount())
                        {
                            iFocused += iWrapRow;
                        }
                    }
                    break;
                default:
                    return false;
            }
            // All key paths are clamped here, so FocusItem receives a valid index whenever the
            // list is not empty.
            iFocused = Math.Max(0, Math.Min(iFocused, GetItemCount() - 1));
            
            // 限定条件
            {
                // When the final target is not selectable, the key is still reported as handled,
                // so focus stays where it is and the key does not bubble.
                if (CanSelectObject != null)
                {
                    object objItem = gen.Items.ElementAt(iFocused);
                    if (!CanSelectObject(objItem))
                    {
                        return true;
                    }
                }
                return FocusItem(iFocused, true);
            }
        }
        #endregion

        // 获取或判断能否获取列表的所有项
        public delegate bool _CanSelectObject(object obj);
        /// <summary>
        /// Maps an item to the key under which its measured tile size is cached; items that share a
        /// key are assumed to share a size. Without this delegate, or when it returns null, the
        /// item's runtime type is the key.
        /// </summary>
        public delegate object _GetObjectTag(object obj);
        public _GetObjectTag GetObjectTag;
        /// <summary>
        /// Decides which items keyboard navigation may land on; when it is null, every item is
        /// allowed.
        /// </summary>
        public _CanSelectObject CanSelectObject;

        /// <summary>
        /// 获取 index 位置output了节点, 滚动使其显示在output区, ListBoxItem 处于容器集合中
        /// </summary>
        public bool FocusItem(int index, bool bScroll)
        {
            // Focuses the container for the item at index, realizing it first if it is
            // virtualized. When bScroll is false the vertical offset from before the call is
            // restored afterwards, so focusing does not move the view. It returns the result of
            // UIElement.Focus, or false for an out-of-range index or a missing generator.
            if (index < 0 || index > GetItemCount() - 1)
            {
                return false;
            }

            ItemContainerGenerator container = this.ItemContainerGenerator.GetItemContainerGeneratorForPanel(this) as ItemContainerGenerator;
            if (container == null)
            {
                return false;
            }

            // 首次定位会滚动到前面, 需要固定 ScrollOffset 位置
            // 当目标项正好位于最后一行时, 会出现定位项上下均未显示异常
            double dOffset = -1.0;
            ScrollViewer scrollViewer = GetScrollViewer();
            // The offset is saved only when there is an external ScrollViewer to restore it on.
            if (!bScroll && scrollViewer != null)
            {   // 首次直接定位才需要
                dOffset = scrollViewer.VerticalOffset;
            }

            // 可见则直接获取引发定位操作, 不可见需要强制重载才能重新生成UI元素
            DependencyObject objChild = container.ContainerFromIndex(index);
            // A null container means the item is virtualized; bringing its computed rectangle into
            // view and forcing a layout makes MeasureOverride generate it.
            if (objChild == null)
            {
                Rect rect = GetItemRect(index);
                BringIntoView(rect);
                UpdateLayout();
                objChild = container.ContainerFromIndex(index);
            }

            bool bRet = false;
            UIElement uiChild = objChild as UIElement;
            if (uiChild != null)
            {
                bRet = uiChild.Focus();
            }

            // Restores the saved offset after Focus, because both BringIntoView and the focus
            // change can scroll the ScrollViewer.
            if (!bScroll && scrollViewer != null)
            {   // 直接定位时需滚动布局引发改变的偏移值
                scrollViewer.ScrollToVerticalOffset(dOffset);
            }
            return bRet;
        }

        /// <summary>
        /// 获取当前占据可视区域的起始和结束索引, 定位需要判断索引是否已虚化
        /// </summary>
        /// <param name="start">起始索引</param>
        /// <param name="end">结束索引(包含)</param>
        private void GetVisibleRange(out int start, out int end, Size availableSize)
        {
            // Defaults describe an empty range; with no items or no visible area the method
            // returns them unchanged, and MeasureOverride then generates nothing.
            start = 0;
            end = -1;

            int itemCount = GetItemCount();
            if (itemCount <= 0)
            {
                return;
            }

            Rect rect = GetVisibleRect();
            if (rect.IsEmpty)
            {
                return;
            }

            // Walks the groups, adding up their heights. The first group whose running bottom
            // reaches the visible top supplies start, and the first group (the same one or a later
            // one) whose running bottom reaches the visible bottom supplies end.
            if (_groupedInfo != null && _groupedInfo.Count > 0)
            {
                // 记录前n行之前的行已经确定了可视起始行
                bool bVisualWay = false;
                double total = 0.0;
                foreach (var groupedInfo in _groupedInfo)
                {
                    // 分组中的项数
                    int group_offset = groupedInfo.Item1; // 分组中的起始项索引
                    int itemCount_in_group = groupedInfo.Item2;
                    Size itemSize = GetItemSize(group_offset, availableSize);
                    // 当前容器可分摊几列
                    int columnCount = Math.Max(1, (int)Math.Floor(availableSize.Width / itemSize.Width));
                    // 至少一行
                    // 当前分组中行的数量
                    int rowCount = (int)Math.Ceiling((double)itemCount_in_group / (double)columnCount);
                    total += itemSize.Height * rowCount;

                    // 记录首行开始的行
                    if (!bVisualWay && total >= rect.Top)
                    {
                        // Worked example: a group of 4 rows, 50 high, ending at 400 with the
                        // visible top at 330 gives extra 70 and ceil(70 / 50) = 2 rows below, so 2
                        // rows lie above and start is the group offset + 2 × columns, the row at
                        // 300–350.
                        double extra_height = total - rect.Top;

                        // 计算包含空行间的高度方法:
                        // 算出剩余行数, 剩余行数 * 列数 + 本行可能剩余的列数
                        // 用于防止定位到下一行去
                        int rowRemainCount = rowCount - (int)Math.Ceiling(extra_height / itemSize.Height);

                        // 起始索引不能超过分组本身表示的范围
                        int temp_start = Math.Min(
                            itemCount_in_group, (rowRemainCount) * columnCount);
                        start = group_offset + temp_start;

                        bVisualWay = true;
                    }

                    // 一直计算到超过底部区域
                    if (bVisualWay && total >= rect.Bottom)
                    {
                        // With the visible bottom at 380 in the same group, extra is 20 and
                        // floor(20 / 50) = 0 rows are cut off, so end becomes the group's last
                        // item, capped at its item count.
                        double extra_height = total - rect.Bottom;
                        int rowRemainCount = rowCount - (int)Math.Floor(extra_height / itemSize.Height);
                        int temp_end = Math.Min(
                            itemCount_in_group, (rowRemainCount) * columnCount);
                        end = group_offset + temp_end - 1;
                        break;
                    }
                }
            }
            else
            {
                // Without groups: with tiles 100×50 and width 350 there are 3 columns, so a
                // visible rectangle from 120 to 320 gives start = floor(120 / 50) × 3 = 6 and end
                // = ceil(320 / 50) × 3 − 1 = 20, the complete rows overlapping the view.
                Size itemSize = GetItemSize(0, availableSize);
                if (itemSize.Width > 0 && itemSize.Height > 0)
                {
                    // 至少一行
                    int columnCount = Math.Max(1, (int)Math.Floor(availableSize.Width / itemSize.Width));
                    start = (int)Math.Floor(rect.Top / itemSize.Height) * columnCount;
                    end = (int)Math.Ceiling((rect.Top + rect.Height) / itemSize.Height) * columnCount - 1;
                }
            }

            // Results from groups that are never reached leave end at -1, so the range falls
            // through to the last item; otherwise end is capped at the last valid index.
            start = Math.Max(0, start);
            if (end <= start)
            {   // 当末尾行的尺寸比可视区域大则只显示末尾项
                end = itemCount - 1;
            }
            else
            {
                end = Math.Min(itemCount - 1, end);
            }
        }

        /// <summary>
        /// 获取区间内存在的 item
        /// </summary>
        /// <param name="itemIndex">区间的起始索引</param>
        /// <param name="itemCount">区间长度, 注意结束索引不能超过容器最大索引</param>
        public List<System.Tuple<int, Rect>> GetItemRect(int itemIndex, int itemCount, Size availableSize)
        {
            // Returns (index, rectangle) pairs for consecutive items starting at itemIndex, in
            // content coordinates. An out-of-range start gives an empty list.
            List<System.Tuple<int, Rect>> ret = new List<System.Tuple<int, Rect>>();
            if (itemIndex >= 0 && itemIndex < GetItemCount())
            {
                if (_groupedInfo != null && _groupedInfo.Count > 0)
                {
                    double total = 0.0;
                    // Groups are stacked in list order: total is the top of the current group, and
                    // items are placed only while their index falls inside it. For example, with
                    // groups (0, 5) and (5, 3), tiles 100×50 and width 300, item 6 becomes offset
                    // 1 in the second group at (100, 100).
                    foreach (var groupedInfo in _groupedInfo)
                    {
                        // 分组中的项数
                        int group_offset = groupedInfo.Item1;
                        int iCount = groupedInfo.Item2;
                        Size itemSize = GetItemSize(group_offset, availableSize);
                        // 当前容器可分摊几列
                        int iWrapRow = Math.Max(1, (int)Math.Floor(availableSize.Width / itemSize.Width));
                        while (ret.Count < itemCount && (itemIndex + ret.Count) < (group_offset + iCount))
                        {
                            // The offset inside the group gives the row (divide by tiles per row)
                            // and the column (remainder), which scale by the tile height and
                            // width.
                            int _item_offset = itemIndex + ret.Count - group_offset;
                            int _iWrapIndex = _item_offset / iWrapRow;
                            int _iWrap = _item_offset % iWrapRow;
                            Rect rect = new Rect(new Point(_iWrap * itemSize.Width,// Left
                                _iWrapIndex * itemSize.Height + total), itemSize);
                            ret.Add(new System.Tuple<int, Rect>(
                                itemIndex + ret.Count, rect));
                        }
                        // 至少一行
                        int iWrapRow2 = (int)Math.Ceiling((double)iCount / (double)iWrapRow);
                        // Full group height is added even when only part of the group was emitted,
                        // so later groups start below the whole group.
                        total += itemSize.Height * iWrapRow2;

                        if (ret.Count >= itemCount)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Without groups a single tile size, taken from item 0, is used for every
                    // item.
                    Size itemSize = GetItemSize(0, availableSize);
                    if (itemSize.Width > 0 && itemSize.Height > 0)
                    {
                        // 至少一行
                        int iWrapRow = Math.Max(1, (int)Math.Floor(availableSize.Width / itemSize.Width));
                        for (int i = 0; i < itemCount; ++i)
                        {
                            int _item_offset = itemIndex + i;
                            int _iWrapIndex = (int)(_item_offset / iWrapRow);
                            int _iWrap = _item_offset % iWrapRow;
                            Rect rect = new Rect(new Point(_iWrap * itemSize.Width, // Left 
                                _iWrapIndex * itemSize.Height), itemSize);
                            ret.Add(new System.Tuple<int, Rect>(
                                itemIndex + ret.Count, rect));
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns an empty default Rect (all zeros) when the index is out of range; the object
        /// overload below returns Rect.Empty instead, so the two signal "not found" differently.
        /// </summary>
        public Rect GetItemRect(int itemIndex, Size availableSize)
        {
            List<System.Tuple<int, Rect>> rectList = GetItemRect(itemIndex, 1, availableSize);
            if (rectList.Count > 0)
            {
                return rectList.First().Item2;
            }
            return new Rect();
        }

        public Rect GetItemRect(int itemIndex)
        {
            return GetItemRect(itemIndex, this._extent);
        }

        /// <summary>
        /// Looks up the item's index by equality in the generator's item list and measures against
        /// the stored extent; items not found give Rect.Empty.
        /// </summary>
        public Rect GetItemRect(object obj)
        {
            var items = this.GetObjectList();
            if (items != null)
            {
                int iIndex = items.IndexOf(obj);
                if (iIndex >= 0)
                {
                    return GetItemRect(iIndex, this._extent);
                }
            }
            return Rect.Empty;
        }

        // Destroy ItemSize
        // sDestroyIndex 会被先添加, 然后布局时从呈现的UI容器中移除，
        // 因此可以判断每项是否已经被 destroy
        //
        // 注意使用虚拟化模板后 item 被虚化了, 只能获取当前显示的 item
        // 因此动态获取 ItemSize(UI Container 首次构造是在 MeasureOverride() 中),
        // 不能直接用 ElementAt(index)
        private Size GetItemSize(int index, Size availableSize)
        {
            // Returns the measured size of the tile for the item at index, realizing its container
            // through the generator when it is not yet in the cache. Zero size is returned for a
            // missing generator, an out-of-range index or a null item, and callers that divide by
            // the width either check for zero or clamp the column count to at least 1.
            if (this.ItemContainerGenerator == null)
            {
                return new Size(0,0);
            }

            ItemContainerGenerator ig = this.ItemContainerGenerator.GetItemContainerGeneratorForPanel(this) 
                as ItemContainerGenerator;
            if (ig == null || ig.Items.Count <= 0 || index >= ig.Items.Count)
            {
                return new Size(0,0);
            }
            object item = ig.Items.ElementAt(index);
            if (item == null)
            {
                return new Size(0,0);
            }

            // The cache key defaults to the item's type, so every item of one type is assumed to
            // have the same tile size.
            object objTag = item.GetType();
            if (GetObjectTag != null)
            {
                object objRet = GetObjectTag(item);
                if (objRet != null)
                {
                    objTag = objRet;
                }
            }

            // A width change clears the whole cache since tile sizes may depend on width; the
            // cache belongs to this instance.
            if (_prevAvaSize.Width != availableSize.Width)
            {
                _dicItemSize.Clear();
                _prevAvaSize = availableSize;
            }
            else if (_dicItemSize.Contains(objTag))
            {
                return (Size)_dicItemSize[objTag];
            }

            Size retSize = new Size(0, 0);
            // A non-positive available size would constrain the tile to nothing, so the tile is
            // measured unconstrained to get its natural size.
            if (availableSize.Width <= 0 || availableSize.Height <= 0)
            {
                availableSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
            }

            UIElementCollection children = this.InternalChildren;
            IItemContainerGenerator gen = this.ItemContainerGenerator;

            GeneratorPosition startPos = gen.GeneratorPositionFromIndex(index);
            // Same position rule as in MeasureOverride: a non-zero offset means the item is not
            // realized and its container goes after the child at Index.
            int childIndex = (startPos.Offset == 0) ? startPos.Index : startPos.Index + 1;

            bool bNewlyRealized;
            using (gen.StartAt(startPos, GeneratorDirection.Forward, true))
            {
                UIElement child = gen.GenerateNext(out bNewlyRealized) as UIElement;
                if (child != null)
                {
                    if (bNewlyRealized)
                    {
                        if (childIndex >= children.Count)
                        {
                            AddInternalChild(child);
                        }
                        else
                        {
                            InsertInternalChild(childIndex, child);
                        }
                        gen.PrepareItemContainer(child);
                    }
                    else
                    {
                        if (!children.Contains(child))
                        {
                            InsertInternalChild(childIndex, child);
                            gen.PrepareItemContainer(child);
                        }
                        // Measuring with an empty size first makes the next Measure call run again
                        // even when the constraint equals the one used last time, so DesiredSize
                        // reflects the current content.
                        child.Measure(new Size());
                    }
                    child.Measure(availableSize);
                    retSize = child.DesiredSize;

                    // The size is cached under the key only after a real measure; if no container
                    // could be generated, zero is returned and nothing is cached.
                    _dicItemSize[objTag] = retSize;
                }
            }
            return retSize;
        }

        // 根据可用尺寸更新滚动范围和可视区域, 有变化时通知 ScrollOwner
        private void UpdateScrollInfo(Size availableSize)
        {
            // Both the extent and the viewport are compared with the stored values, and the
            // ScrollViewer is asked to re-read them only on a change, which avoids extra layout
            // passes.
            bool bChanged = false;
            Size extent = CalculateExtent(availableSize);
            if (extent != _extent)
            {
                _extent = extent;
                bChanged = true;
            }
            if (availableSize != _viewport)
            {
                _viewport = availableSize;
                bChanged = true;
            }
            if (bChanged && ScrollOwner != null)
            {
                ScrollOwner.InvalidateScrollInfo();
            }
        }

        // IScrollInfo 滚动信息, 参考 http://msdn.microsoft.com/zh-cn/library/ms751382.aspx
        // ExtentHeight - 沿 y 轴可滚动内容的子项的大小（单位为与 IScrollInfo 父类相同的坐标系统）
        // ExtentWidth - 沿 x 轴可滚动内容的子项的大小（单位为与 IScrollInfo 父类相同的坐标系统）。
        // ViewportHeight - 沿 y 轴可见内容的子项的大小（单位为与 IScrollInfo 父类相同的坐标系统）。
        // ViewportWidth - 沿 x 轴可见内容的子项的大小（单位为与 IScrollInfo 父类相同的坐标系统）。
        // HorizontalOffset - 沿 x 轴进行水平偏移，即滚动偏移。此属性由对 SetHorizontalOffset 的调用设置。
        // VerticalOffset - 沿 y 轴进行垂直滚动偏移。此属性由对 SetVerticalOffset 的调用设置。
        // CanHorizontallyScroll - 获取或设置一个值，该值指示通过水平输入是否可以滚动内容区域。该属性由设置主体（此处为 ScrollViewer）设置。
        // CanVerticallyScroll - 获取或设置一个值，该值指示通过垂直输入是否可以滚动内容区域。该属性由设置主体（此处为 ScrollViewer）设置。
        // ScrollOwner - 获取或设置一个值，该值指示内容的滚动主体。该属性由设置主体（此处为 ScrollViewer）设置。

        // ****-----------------------------------------------------------------------------------
        // Desired值决定了Scroll外围容器,用于判断是否以将其所有子ChildControl全部展开。
        // DesiredSize -> ExtentH/W -> Offset:定位 -> ViewportH/W + Offset定位 ->
        // -> 在Arrange阶段Children的全地址空间 -> ArrangeH/W
        // ****-----------------------------------------------------------------------------------
        // 当前行的信息
        public ScrollViewer ScrollOwner { get { return _owner; } set { _owner = value; } }
        /// <summary>
        /// These are set by the owning ScrollViewer; the layout itself only scrolls vertically and
        /// never reads them.
        /// </summary>
        public bool CanHorizontallyScroll { get { return _canHScroll; } set { _canHScroll = value; } }
        public bool CanVerticallyScroll { get { return _canVScroll; } set { _canVScroll = value; } }
        /// <summary>
        /// The extent height comes from CalculateExtent and the viewport equals the last available
        /// size, so the scroll bar range is extent height − viewport height.
        /// </summary>
        public double ExtentHeight { get { return _extent.Height; } }
        public double ExtentWidth { get { return _extent.Width; } }
        public double ViewportHeight { get { return _viewport.Height; } }
        public double ViewportWidth { get { return _viewport.Width; } }
        // 使当前列表中的指定元素可视
        public Rect MakeVisible(Visual visual, Rect rectangle) { return new Rect(); }
        // Scroll
        public void LineUp()
        {
            // Line scrolling moves by OffsetLine, 16 units adjusted for any ScaleTransform zoom;
            // SetVerticalOffset clamps the result.
            SetVerticalOffset(VerticalOffset - OffsetLine);
        }
        public void LineDown()
        {
            SetVerticalOffset(VerticalOffset + OffsetLine);
        }
        /// <summary>
        /// A page moves by one full viewport height; at the end of the content SetVerticalOffset
        /// clamps it to the last valid offset.
        /// </summary>
        public void PageUp()
        {
            SetVerticalOffset(VerticalOffset - ViewportHeight);
        }
        public void PageDown()
        {
            SetVerticalOffset(VerticalOffset + ViewportHeight);
        }
        public void MouseWheelUp()
        {
            // Both wheel directions ask for the vertical amount, as the layout scrolls only
            // vertically.
            SetVerticalOffset(VerticalOffset - GetOffsetWheel(true));
        }
        public void MouseWheelDown()
        {
            SetVerticalOffset(VerticalOffset + GetOffsetWheel(true));
        }
        public void LineLeft()
        {
            SetHorizontalOffset(HorizontalOffset - OffsetLine);
        }
        public void LineRight()
        {
            SetHorizontalOffset(HorizontalOffset + OffsetLine);
        }
        public void PageLeft()
        {
            SetHorizontalOffset(HorizontalOffset - ViewportWidth);
        }
        public void PageRight()
        {
            SetHorizontalOffset(HorizontalOffset + ViewportWidth);
        }
        public void MouseWheelLeft()
        {
            SetHorizontalOffset(HorizontalOffset - GetOffsetWheel(false));
        }
        public void MouseWheelRight()
        {
            SetHorizontalOffset(HorizontalOffset + GetOffsetWheel(false));
        }

        /// <summary>
        /// The offsets are read straight from the stored point; SetVerticalOffset is the only
        /// method that changes it.
        /// </summary>
        public double HorizontalOffset { get { return _offset.X; } }
        public double VerticalOffset { get { return _offset.Y; } }
        public void SetHorizontalOffset(double offset)
        {
        }
        // SystemInformation.MouseWheelScrollLines 受系统设置中 Scroll lines 值影响
        private double GetOffsetWheel(bool IsVertical)
        {
            // SystemInformation.MouseWheelScrollLines is -1 when the system is set to scroll a
            // page per notch, in which case one viewport is used; otherwise, for example, 3 lines
            // × 16 gives 48.
            if (System.Windows.Forms.SystemInformation.MouseWheelScrollLines != -1)
            {
                return OffsetLine * System.Windows.Forms.SystemInformation.MouseWheelScrollLines;
            }
            return IsVertical ? ViewportHeight : ViewportWidth;
        }
        /// <summary>
        /// Dividing by the scale keeps one line step the same on screen: at a ScaleY of 2 a line
        /// moves 8 units of unscaled content.
        /// </summary>
        public double OffsetLine
        {
            get
            {
                ScaleTransform scale = this.LayoutTransform as ScaleTransform;
                return _offsetLine / (scale == null ? 1 : scale.ScaleY);
            }
        }
        public void SetVerticalOffset(double offset)
        {
            // Clamps to [0, extent − viewport], and to 0 when everything fits. For example, an
            // extent of 1000, a viewport of 300 and a requested offset of 800 give 700.
            if (offset < 0 || _viewport.Height >= _extent.Height) { offset = 0; }
            else if (offset + _viewport.Height >= _extent.Height) { offset = _extent.Height - _viewport.Height; }
            // The change flag keeps repeated calls with the same offset, such as the one
            // ArrangeOverride makes on every pass, from triggering scroll-info and measure
            // invalidation each time.
            bool bOffsetChanged = (_offset.Y != offset); 
                _offset.Y = offset;
            
            // 在滚动了之后没有调用 InvalidateScrollInfo() 重新布局, 导致问题2+问题3
            if (ScrollOwner != null)
            {
                // 避免频繁引发布局导致滚动缓慢
                if(bOffsetChanged) ScrollOwner.InvalidateScrollInfo();
            }

            // The panel moves its own rendering up by the offset, so children keep their
            // content-coordinate rectangles from GetItemRect.
            _trans.Y = -offset;

            // When a ScaleTransform is present, the translation is multiplied by its ScaleY so
            // that the shift matches the scaled content.
            ScaleTransform scale = this.LayoutTransform as ScaleTransform;
            if (scale != null)
            {
                _trans.Y *= scale.ScaleY;
            }

            // Force us to realize the correct range
            if(bOffsetChanged) InvalidateMeasure();

        }

        /// <summary>
        /// Shared between the constructor, which installs it as RenderTransform, and
        /// SetVerticalOffset, which updates its Y.
        /// </summary>
        private TranslateTransform _trans = new TranslateTransform();
        private Size _extent = new Size(0, 0);  // 滚动内容总尺寸, 用于计算 Arrange 最终尺寸
        private Size _viewport = new Size(0, 0);
        private Point _offset = new Point(0, 0);

        /// <summary>
        /// Maps a size key (item type or GetObjectTag result) to a boxed Size; it is cleared by
        /// GetItemSize whenever the available width changes.
        /// </summary>
        private System.Collections.IDictionary _dicItemSize = new System.Collections.Hashtable();

        private ListBox _listbox = null;
        private ScrollViewer _scrollViewer = null;
        private ScrollViewer _owner;
        private bool _canHScroll = false;
        private bool _canVScroll = false;
    }
}
