/*
 * Keeps a sidebar list of LrdAlbumEditBox entries in the expContent panel inside AlbumExpander.
 * Entries are built through NewItem, which routes each entry's rename, drop and mouse events back
 * into this control. A left press records a start point, and moving past the system drag distance
 * starts a drag that carries the entry itself. Dropping it on another entry of the same panel
 * moves it there and reports the full order as an ID vector, whose kind depends on which flag
 * method was called. Drops of other data go to DropItem, and import-log sections never drag or
 * reorder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Days.JalveRio
{
    /// <summary>
    /// A sidebar section (albums, smart catalogs or the import history) holding one
    /// LrdAlbumEditBox per entry, each with its ID in Tag. Albums and smart catalogs are put in
    /// order by dragging one entry onto another.
    /// </summary>
    public partial class LrdAlbumExpander : UserControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(LrdAlbumExpander));
        public static readonly DependencyProperty ImgProperty = DependencyProperty.Register("Img", typeof(string), typeof(LrdAlbumExpander));
        /// <summary>
        /// Visibility of the add button.
        /// </summary>
        public static readonly DependencyProperty VisProperty = DependencyProperty.Register("Vis", typeof(Visibility), typeof(LrdAlbumExpander), new PropertyMetadata(Visibility.Collapsed));

        public delegate void LostFocusEditboxEvent(object sender, RoutedEventArgs e);
        /// <summary>
        /// Called when an entry's name editing ends.
        /// </summary>
        public LostFocusEditboxEvent LostFocusEvent;

        public delegate void AddButtonClicked(object sender, LrdAlbumEditBox e);
        /// <summary>
        /// Raised with a new entry, for the owner to create what it stands for and set its Tag.
        /// </summary>
        public event AddButtonClicked ClickedAddButton;

        public delegate void DropItemsFromThumbnail(object sender, DragEventArgs e);
        public event DropItemsFromThumbnail DropItem;

        public delegate void ChangeItemOrderHandler(ILrdAlbumIDVector list);
        public event ChangeItemOrderHandler ChangeItemOrder;

        public delegate void ChangeSmartItemOrderHandler(ILrdSmartCatalogIDVector list);
        public event ChangeSmartItemOrderHandler ChangeSmartItemOrder;

        public delegate void DraggingHandler(bool bdrag);
        /// <summary>
        /// Called with true when an entry starts being dragged and false when the drag ends.
        /// </summary>
        public DraggingHandler Dragging;

        /// <summary>
        /// These flags are only ever set to true, and nothing here clears them.
        /// </summary>
        private bool _isAlbum;
        private bool _isSmart;
        private bool _isImport;
        private Point _dragStart;

        public LrdAlbumExpander(Window owner)
        {
            InitializeComponent();
        }

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public string Img
        {
            get { return (string)GetValue(ImgProperty); }
            set { SetValue(ImgProperty, value); }
        }

        public Visibility Vis
        {
            get { return (Visibility)GetValue(VisProperty); }
            set { SetValue(VisProperty, value); }
        }

        public bool IstSmartType
        {
            get { return _isSmart; }
        }

        public bool IsImportType
        {
            get { return _isImport; }
        }

        public void SetAlbumFlg()
        {
            _isAlbum = true;
        }

        public void SmartAlbumFlg()
        {
            _isSmart = true;
        }

        public void SetImportLogFlag()
        {
            _isImport = true;
        }

        public Expander GetExpander()
        {
            return AlbumExpander;
        }

        /// <summary>
        /// A new list of the panel's entries in display order, skipping any other child elements.
        /// </summary>
        public List<LrdAlbumEditBox> INItems()
        {
            return expContent.Children.OfType<LrdAlbumEditBox>().ToList();
        }

        /// <summary>
        /// Adds an entry at the end, showing name and count.
        /// </summary>
        public LrdAlbumEditBox AddItem<T>(string name, T id, int count)
        {
            LrdAlbumEditBox item = NewItem();
            item.AlbumName = name;
            item.Tag = id;
            item.SetCount(count);
            expContent.Children.Add(item);
            return item;
        }

        /// <summary>
        /// Inserts an empty entry at index; with raise, ClickedAddButton lets the owner create it.
        /// </summary>
        public LrdAlbumEditBox AddNewAlbum(bool raise = false, int index = 0)
        {
            LrdAlbumEditBox item = NewItem();
            // The index is clamped into 0..Count. With 3 entries, index 7 appends at position 3,
            // and -1 inserts at the front.
            expContent.Children.Insert(Math.Min(Math.Max(index, 0), expContent.Children.Count), item);
            // Expanding keeps the new entry visible, for example while its name is being edited
            // after AddButton_Click.
            AlbumExpander.IsExpanded = true;
            if (raise && ClickedAddButton != null)
                ClickedAddButton(this, item);
            return item;
        }

        /// <summary>
        /// The entry whose Tag equals id, or null.
        /// </summary>
        public LrdAlbumEditBox GetItem(object id)
        {
            // The match uses Equals on Tag, so id must be of the stored tag's type to match. A
            // null id never matches, and among duplicates the first wins.
            return INItems().FirstOrDefault(p => id != null && id.Equals(p.Tag));
        }

        public uint GetItemCount(LrdSmartCatalogID id)
        {
            LrdAlbumEditBox item = GetItem(id);
            uint count;
            // A missing entry, or count text that is not a whole number within uint, both give 0.
            if (item == null || !uint.TryParse(item.GetCount(), out count))
                return 0;
            return count;
        }

        public void DeleteItem(ulong id)
        {
            // Matching compares the unwrapped numbers, so id can hit an entry of any of the three
            // tag kinds. Every match is removed, and INItems returns a separate list, so removing
            // inside the loop leaves the enumeration intact.
            foreach (LrdAlbumEditBox item in INItems().Where(p => IdOf(p.Tag) == id))
                expContent.Children.Remove(item);
        }

        /// <summary>
        /// Tags of any other type, or a null tag, give null, which never equals a ulong in
        /// DeleteItem.
        /// </summary>
        private static ulong? IdOf(object tag)
        {
            if (tag is LrdAlbumID)
                return ((LrdAlbumID)tag).id;
            if (tag is LrdSmartCatalogID)
                return ((LrdSmartCatalogID)tag).id;
            if (tag is LrdImportLogID)
                return ((LrdImportLogID)tag).id;
            return null;
        }

        private LrdAlbumEditBox NewItem()
        {
            LrdAlbumEditBox item = new LrdAlbumEditBox();
            // The field is read when the event fires, so a LostFocusEvent assigned after the entry
            // was created still receives it.
            item.LostEditBoxEvent = (sender, e) =>
            {
                if (LostFocusEvent != null)
                    LostFocusEvent(sender, e);
            };
            item.DropItem += Item_DropItem;
            item.PreviewMouseLeftButtonDown += Item_PreviewMouseLeftButtonDown;
            item.PreviewMouseMove += Item_PreviewMouseMove;
            return item;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            // Index 0 puts the entry at the top, and raising first lets the owner set its Tag
            // before editing starts.
            AddNewAlbum(true, 0).EditNewFlag();
        }

        private void Item_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The point is taken relative to this control, the same frame PreviewMouseMove
            // measures against.
            _dragStart = e.GetPosition(this);
        }

        private void Item_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A TextBox source is skipped so that selecting text while renaming doesn't start a
            // drag.
            if (_isImport || e.LeftButton != MouseButtonState.Pressed || e.OriginalSource is TextBox)
                return;
            Vector move = e.GetPosition(this) - _dragStart;
            // A drag begins only when the move reaches the system minimum on either axis. With a
            // minimum of 4, a 3,3 move stays a click, while 5,0 starts a drag.
            if (Math.Abs(move.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(move.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            if (Dragging != null)
                Dragging(true);
            // DoDragDrop returns only after the drop or cancel, so Dragging(false) marks the
            // drag's real end.
            DragDrop.DoDragDrop((DependencyObject)sender, new DataObject(typeof(LrdAlbumEditBox), sender), DragDropEffects.Move);
            if (Dragging != null)
                Dragging(false);
        }

        private void Item_DropItem(object sender, DragEventArgs e)
        {
            LrdAlbumEditBox moved = e.Data.GetData(typeof(LrdAlbumEditBox)) as LrdAlbumEditBox;
            // Data without an entry, such as items dragged from elsewhere, is passed on through
            // DropItem.
            if (moved == null)
            {
                if (DropItem != null)
                    DropItem(sender, e);
                return;
            }

            LrdAlbumEditBox target = sender as LrdAlbumEditBox;
            // Reordering happens only within this section's own panel, so an entry dragged in from
            // another expander is ignored.
            if (target == null || moved == target || moved.Parent != expContent || _isImport)
                return;

            // The index is read before the removal. For A,B,C, dropping A on C gives index 2 and
            // then B,C,A. Dropping C on A gives index 0 and then C,A,B, so the entry lands after a
            // later target and before an earlier one.
            int index = expContent.Children.IndexOf(target);
            expContent.Children.Remove(moved);
            expContent.Children.Insert(index, moved);
            RaiseOrderChanged();
        }

        private void RaiseOrderChanged()
        {
            // The smart flag wins if both flags are set, and with neither flag nothing is raised.
            // The casts expect every Tag to be that section's ID type.
            if (_isSmart && ChangeSmartItemOrder != null)
            {
                using (var list = new ILrdSmartCatalogIDVector())
                {
                    foreach (LrdAlbumEditBox item in INItems())
                        list.Add((LrdSmartCatalogID)item.Tag);
                    // The vector is disposed when the handler returns, so handlers must copy what
                    // they need rather than keep the list.
                    ChangeSmartItemOrder(list);
                }
            }
            else if (_isAlbum && ChangeItemOrder != null)
            {
                using (var list = new ILrdAlbumIDVector())
                {
                    foreach (LrdAlbumEditBox item in INItems())
                        list.Add((LrdAlbumID)item.Tag);
                    ChangeItemOrder(list);
                }
            }
        }
    }
}
