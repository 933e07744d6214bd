/*
 * A WPF user control that shows a folder tree from a FolderTreeViewModel and keeps two
 * address-keyed node tables: one node per address for ordinary nodes, and a list per address for
 * favorites. Lookups by address, with or without everything beneath it, read those tables under a
 * lock. Moving a pressed item vertically past the system threshold starts a copy-only drag with a
 * ghost adorner that follows the cursor until the drag ends. Right-clicks select the clicked node,
 * and a menu button picks between the item's context menu and the tree's. Teardown disposes nodes
 * reached through the generated containers, then every node in both tables, and clears them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using Days.LrdGlobalDataName;
using Days.LrdConstant;
using Days.Tools;
using System.ComponentModel;

namespace Days.JalveRio
{
	/// <summary>
	/// Interaction logic for LrdTreeViewCtrl.xaml
	/// </summary>
	public partial class LrdTreeViewCtrl : UserControl
	{
		/// <summary>
		/// Read only by ClearDispose(node), which fetches the media device manager from it.
		/// </summary>
		private LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// One address can hold several favorite nodes, so each value is a list.
        /// </summary>
        private Dictionary<string, List<FolderTreeViewModel.TreeNode>>? _FavNodeDictionary = new System.Collections.Generic.Dictionary<string, List<FolderTreeViewModel.TreeNode>>();
        /// <summary>
        /// Holds one node per address; this object is also the lock for FindNode and
        /// FindNodeIncludeChildren, even when the favorite table is read.
        /// </summary>
        private Dictionary<string, FolderTreeViewModel.TreeNode> _NodeDictionary = new System.Collections.Generic.Dictionary<string, FolderTreeViewModel.TreeNode>();

        public LrdTreeViewCtrl()
		{
			InitializeComponent();

            // Must follow InitializeComponent, because the named TreeView element used next is
            // only assigned by it.
            model = new FolderTreeViewModel(_NodeDictionary, _FavNodeDictionary!);
            
			this.DataContext = model;
            // SetTreeContent repeats this assignment.
            TreeView.ItemsSource = model.TreeContent;
		}

        private FolderTreeViewModel model;
        public FolderTreeViewModel Model
        {
            get 
            { 
                return model;
            }
        }

        public TreeView Tree
        {
            get
            {
                return TreeView;
            }
        }

        /// <summary>
        /// Exact-key lookup; an address with no entry yields null rather than an exception.
        /// </summary>
        public FolderTreeViewModel.TreeNode? FindNode(string url)
        {
            lock (_NodeDictionary)
            {
                if (_NodeDictionary.ContainsKey(url))
                {
                    return _NodeDictionary[url];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns an empty list, not null, when nothing matches; for favorites, every node in each
        /// matching address's list is added.
        /// </summary>
        public List <FolderTreeViewModel.TreeNode> ? FindNodeIncludeChildren(string url, bool bFavorite)
        {
            lock (_NodeDictionary)
            {
                var FilteredNodeURI = new List<FolderTreeViewModel.TreeNode>();
                string[] keys;

                if (bFavorite)
                {
                    // Keys are copied to an array so the query below enumerates a snapshot rather
                    // than the live key collection.
                    keys = _FavNodeDictionary!.Keys.ToArray();
                    
                } 
                else
                {
                    keys = _NodeDictionary.Keys.ToArray();
                }
                // The address and every key below it are returned: a search for "C:/A" returns
                // "C:/A/B" but not the sibling "C:/AB".
                var Query = from p in keys where p == url || p.StartsWith(url.TrimEnd('/') + "/", StringComparison.Ordinal) select p;

                if (Query.Count() == 0)
                {
                    return FilteredNodeURI;
                }

                foreach (var uri in Query)
                {
                    if (bFavorite)
                    {
                        FilteredNodeURI.AddRange(_FavNodeDictionary![uri].ToArray());
                    } else
                    {
                        FilteredNodeURI.Add(_NodeDictionary[uri]);
                    }
                }
                return FilteredNodeURI;
            }
        }

        public void SetTreeContent()
        {
            TreeView.ItemsSource = model.TreeContent;
        }

        /// <summary>
        /// Searches top-level items only, matching Label against a localized resource string:
        /// device selects the removable-device label, favorite the favorite-folder label, and any
        /// other value the computer label.
        /// </summary>
        public TreeViewItem? GetDeviceNode(LrdTreeNode nodeType)
        {
            IEnumerable<FolderTreeViewModel.TreeNode>? node = null;

            if (nodeType == LrdTreeNode.device)
            {
                node = from p in this.TreeView.Items.OfType<FolderTreeViewModel.TreeNode>()
                                  where p.Label == global::JalveRio.Properties.Resources.RES_v03_strRemoveableDevice
                                  select p;
            } else if(nodeType == LrdTreeNode.favorite)
            {
                node = from p in this.TreeView.Items.OfType<FolderTreeViewModel.TreeNode>()
                       where p.Label == global::JalveRio.Properties.Resources.RES_v03_strFavoriteFolder
                       select p;
            } else
            {
                node = from p in this.TreeView.Items.OfType<FolderTreeViewModel.TreeNode>()
                       where p.Label == global::JalveRio.Properties.Resources.RES_v03_strComputer
                       select p;
            }

            if (node.Count() > 0)
            {
                // Null is also returned when a match exists but its container has not been
                // generated yet.
                return this.TreeView.ItemContainerGenerator.ContainerFromItem(node.ElementAt(0)) as TreeViewItem;
            }            
            return null;            
        }

        void TreeViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records the pressed item and the press point relative to it; PreviewMouseMove
            // compares against both.
            dragItem = sender as TreeViewItem;
            dragStartPos = e.GetPosition(dragItem);                        
        }

        TreeViewItem dragItem;
        Point dragStartPos;        
        DragAdorner dragGhost;

        /// <summary>
        /// Blocks a second drag from starting while DoDragDrop is still running.
        /// </summary>
        bool bDragStarted = false;
        /// <summary>
        /// Timestamp of the last right-button event handled, used to ignore repeat deliveries of
        /// the same event.
        /// </summary>
        private int timestamp;

        void TreeViewItem_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (sender is not TreeViewItem)
                return;

            // Proceeds only while no ghost exists and the moving item is the one that was pressed.
            if ((dragGhost == null) && (dragItem == sender))
            {
                // Only vertical movement counts: if the press was at Y 10 and the threshold is 4,
                // moving to Y 15 (distance 5) starts a drag, while any horizontal move alone never
                // does.
                double yMoveDistance = Math.Abs(e.GetPosition((TreeViewItem)sender).Y - dragStartPos.Y);

                if (yMoveDistance > System.Windows.SystemParameters.MinimumVerticalDragDistance)
                {
                    if (bDragStarted)
                    {
                        return;
                    }

                    this.AllowDrop = true;
                    bDragStarted = true;

                    var node = dragItem.DataContext as FolderTreeViewModel.TreeNode; 
                    
					AdornerLayer layer = null;

                    layer = AdornerLayer.GetAdornerLayer(this);
                    dragGhost = new DragAdorner(this, dragItem, 0.7, dragStartPos, "");
                    layer.Add(dragGhost);

                    // We enable Drag & Drop in our treeView control......
                    DataObject dragData = new DataObject();

                    dragData.SetData("FolderItem", node);
                    // DoDragDrop blocks until the drop or cancel, so the cleanup below runs only
                    // after the drag has ended. Drop targets must read the node under the
                    // "FolderItem" format, and only Copy is offered.
                    DragDrop.DoDragDrop(dragItem, dragData, DragDropEffects.Copy);

                    // Removing the possibility of drop else it will crash our operation......
                    this.AllowDrop = false;
                    layer.Remove(dragGhost);
                    dragGhost = null;
                    // Clearing dragItem means a new button press is needed before another drag can
                    // start.
                    dragItem = null;
                    bDragStarted = false;
                }
            }
        }

        /// <summary>
        /// The item's own menu opens for a root favorite or for any node whose root type is
        /// Computer. Every other case, including a button outside any tree item, opens the tree's
        /// menu.
        /// </summary>
        private void ClickOpenMenu(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
            var visualTreeViewItem = VirtualTreeTools.FindVisualParent<TreeViewItem>(b);
            if (visualTreeViewItem is not null)
            {
                var node = visualTreeViewItem.DataContext as FolderTreeViewModel.TreeNode;
                if (node!=null)
                {

					if ((node.IsFavorite == true) && (node.IsRootNode))
					{
						visualTreeViewItem.ContextMenu.IsOpen = true;
                        return;
					}
					else if (node.RootNodeType == LrdRootNodeType.LrdRootNodeTypeComputer)
					{
						visualTreeViewItem.ContextMenu.IsOpen = true;
                        return;
					}
				}
            } 

            Tree.ContextMenu.IsOpen = true;
        }

        void TreeViewItem_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (dragGhost != null)
            {       
                // The cursor is read in screen coordinates and converted with PointFromScreen, so
                // the ghost's offsets are relative to this control.
                System.Drawing.Point piPoint = System.Windows.Forms.Cursor.Position;
                Point pWinPoint = this.PointFromScreen(new Point((double)(piPoint.X), (double)(piPoint.Y)));

                dragGhost.LeftOffset = pWinPoint.X;
                dragGhost.TopOffset = pWinPoint.Y;
            }
        }
        
        public void SetFirstFolder(string uri)
        {
            model.SetFirstFolder(uri);
        }

		// 우측 버튼 클릭 시 이벤트 핸들러
		protected void TreeView_rightButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (sender is not TreeViewItem)
				return;

			TreeViewItem targetContainer = sender as TreeViewItem;

			// A repeat delivery of the same input event, such as for an enclosing item, has the
			// same Timestamp and is skipped, so an outer item cannot take the selection when the
			// inner one was already selected and the event was left unhandled.
			if (timestamp == e.Timestamp)
			{
                return;
			}
			
			timestamp = e.Timestamp;

			FolderTreeViewModel.TreeNode dataContext = targetContainer.DataContext as FolderTreeViewModel.TreeNode;
            FolderTreeViewModel.TreeNode? selectedItem = Tree.SelectedItem as FolderTreeViewModel.TreeNode;  

			if (dataContext!=selectedItem)
			{
				// Selection goes through the node's IsSelected property, and the event is marked
				// handled only when the selection actually changes.
				dataContext.IsSelected = true;
                e.Handled = true;
            }
		} 

        protected void TreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is not TreeViewItem)
                return;

            TreeViewItem item = sender as TreeViewItem;

            FolderTreeViewModel.TreeNode node = item.DataContext as FolderTreeViewModel.TreeNode;
            if (node == null)
                return;
            // Gives the node a reference to its realized container; items whose DataContext is not
            // a TreeNode are skipped.
            node.TreeViewItem = item;
        }

        protected void TreeViewItem_RequestIntoView(object sender, RoutedEventArgs e)
        {
            // Marking RequestBringIntoView handled stops the enclosing scroll viewer from
            // scrolling when an item is selected or focused.
            e.Handled = true;
        }

        public void ClearDispose()
		{
            // Disposes nodes reachable through generated containers first, then every node in the
            // table, so a node can be disposed twice; ObjectDisposedException is swallowed per
            // entry so one failure does not stop the loop.
            ClearSelection(TreeView.Items, TreeView.ItemContainerGenerator);
            lock (_NodeDictionary)
            {
                foreach (var item in _NodeDictionary)
                {
                    try
                    {
                        if(item.Value!=null)
                        {
                            item.Value.Dispose();
                        }
                    } catch (ObjectDisposedException)
                    {
                    }
                }
                _NodeDictionary.Clear();
            }
            FavoriteNodeClearDispose();
		}

        public void CancelGetNodes()
        {
            var nodelist = FolderTreeViewModel.TreeNode.GetNodeList();
            // Each node in TreeNode's static node list is asked to cancel its pending child
            // loading.
            nodelist.ForEach(p => p.CancelGetNodes());
        }
        /// <summary>
        /// Disposes only the nodes under the computer item that have generated containers, leaving
        /// both tables untouched. It does nothing when that container is not realized, and a
        /// NullReferenceException during the walk is swallowed.
        /// </summary>
        public void ComputerNodeClearDispose()
        {
            try
            {
                // The computer node, whose children the Computer refresh rebuilds.
                var removableDeviceNode = GetDeviceNode(LrdTreeNode.computer);
                if (removableDeviceNode == null)
                    return;
                ClearSelection(removableDeviceNode.Items, removableDeviceNode.ItemContainerGenerator);
            }
            catch (NullReferenceException)
            {
            }
        }

        public void FavoriteNodeClearDispose()
        {
            lock (_FavNodeDictionary)
            {
                foreach (var item in _FavNodeDictionary)
                {
                    try
                    {
                        // The try covers a whole address, so an ObjectDisposedException skips the
                        // rest of that address's list but the loop continues with the next
                        // address.
                        if (item.Value != null)
                        {
                            foreach (var node in item.Value)
                            {
                                node.Dispose();

                            }
                        }
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
                
                _FavNodeDictionary.Clear();
            }    
        }
        
        /// <summary>
        /// Depth-first: each item's realized children are disposed before the item itself. Subtrees
        /// whose containers were never generated are not walked.
        /// </summary>
        private void ClearSelection(ItemCollection collection, ItemContainerGenerator generator)
        {
            if (collection != null && generator != null)
            {
                for (int index = 0; index < collection.Count; index++)
                {
                    var item = collection.GetItemAt(index) as FolderTreeViewModel.TreeNode;
                    if (item is not null)
                    {
                        var container = generator.ContainerFromItem(item) as TreeViewItem;
                        if (container is not null)
                        {
                            ClearSelection(container.Items, container.ItemContainerGenerator);
                        }
                        item.Dispose();
                    }

                }
            }
        }
        public void ClearDispose(FolderTreeViewModel.TreeNode node)
		{
            if (node == null)
                return;

            // A node with a zero nodeRefCount is left untouched.
            if (node.nodeRefCount == 0)
                return;

            string nodeURI = node.thisNode.GetURI();

            // Uses the favorite table when the node is a favorite; the node itself is included
            // when its own address is a key.
            var ChildrenNodeURI = FindNodeIncludeChildren(nodeURI, node.IsFavorite);
            ChildrenNodeURI.ForEach(p => p.Dispose());

            var MediaDeviceManager = GD[LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;

            if (MediaDeviceManager != null)
            {
                // Only when a device manager is registered is the node refilled from a freshly
                // fetched device node; otherwise it stays disposed.
                var newDevice = MediaDeviceManager.GetDeviceNode(nodeURI);
                node.TreeNodeNewSet(newDevice, node.IsFavorite);
            }
		}
	}
}
