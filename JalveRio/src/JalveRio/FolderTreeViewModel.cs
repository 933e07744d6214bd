/*
 * Builds a three-root folder tree for WPF binding over the media device manager. The favourite
 * root lists the favourite nodes, and the other two roots split devices by whether their root path
 * is a fixed drive. A folder's children are read on a worker task when Children is first read,
 * then added on the dispatcher that created the node. Each live node is registered by URI in the
 * shared dictionaries, and expanded nodes are tracked as open keys. Reveal runs on every added
 * node, expanding or selecting it according to SetLastOpenPath and SetFirstFolder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;

using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;

namespace Days.JalveRio
{
    /// <summary>
    /// The folder tree: three roots (favourite folders, this computer's drives, removable
    /// devices) filled from the media device manager. A node reads its child folders from its
    /// device node when the tree first shows them. Every node is registered by address in the
    /// dictionaries that LrdTreeViewCtrl shares.
    /// </summary>
    public class FolderTreeViewModel
    {
        /// <summary>
        /// Non-favourite nodes by URI; a later node with the same URI replaces the earlier one.
        /// </summary>
        private Dictionary<string, TreeNode> _nodes;
        /// <summary>
        /// The same folder can sit under several favourites, so each URI keeps a list.
        /// </summary>
        private Dictionary<string, List<TreeNode>> _favNodes;
        /// <summary>
        /// OpenKey strings of expanded nodes. The IsExpanded setter keeps it current and Reveal
        /// reads it.
        /// </summary>
        private List<string> _openPath = new List<string>();
        /// <summary>
        /// The folder still to be selected. It is cleared once matched, so only one node is ever
        /// selected for it.
        /// </summary>
        private string _firstFolder;

        public ObservableCollection<TreeNode> TreeContent { get; private set; }

        public FolderTreeViewModel(Dictionary<string, TreeNode> nodes, Dictionary<string, List<TreeNode>> favNodes)
        {
            _nodes = nodes;
            _favNodes = favNodes;
            TreeContent = new ObservableCollection<TreeNode>();
            // The roots are added in the order favourite, computer, removable, and each loads its
            // device-level children at once.
            TreeContent.Add(new TreeNode(this, LrdRootNodeType.LrdRootNodeTypeFavorite, global::JalveRio.Properties.Resources.RES_v03_strFavoriteFolder));
            TreeContent.Add(new TreeNode(this, LrdRootNodeType.LrdRootNodeTypeComputer, global::JalveRio.Properties.Resources.RES_v03_strComputer));
            TreeContent.Add(new TreeNode(this, LrdRootNodeType.LrdRootNodeTypeRemovableDevice, global::JalveRio.Properties.Resources.RES_v03_strRemoveableDevice));
            foreach (TreeNode root in TreeContent)
                root.UpdateChild();
        }

        /// <summary>
        /// Expands the folders on the way to uri and selects it as they appear.
        /// </summary>
        public void SetFirstFolder(string uri)
        {
            _firstFolder = uri;
            // Only nodes already in the tree are checked here; deeper ones are checked as AddChild
            // adds them.
            foreach (TreeNode root in TreeContent)
                foreach (TreeNode child in root.Children.ToList())
                    Reveal(child);
        }

        /// <summary>
        /// The nodes to open as they appear, each "IsFavorite::uri" (OpenNode's form).
        /// </summary>
        public void SetLastOpenPath(string[] paths)
        {
            // This replaces the list, dropping keys recorded so far. Top-level nodes were revealed
            // in the constructor, so call this before SetFirstFolder, whose pass re-checks them.
            _openPath = new List<string>(paths);
        }

        private static ILrdMediaDeviceManager Manager
        {
            // Null when no manager is stored under that name or it has another type; the loaders
            // then add nothing.
            get { return LrdGlobalData.GetInstance()[LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager; }
        }

        private void Register(TreeNode node)
        {
            // Each dictionary is locked because its holders share it. Favourite nodes accumulate
            // per URI, while other nodes overwrite.
            string uri = node.thisNode.GetURI();
            if (node.IsFavorite)
            {
                lock (_favNodes)
                {
                    if (!_favNodes.ContainsKey(uri))
                        _favNodes[uri] = new List<TreeNode>();
                    _favNodes[uri].Add(node);
                }
            }
            else
            {
                lock (_nodes)
                    _nodes[uri] = node;
            }
        }

        /// <summary>
        /// Opens a node found in the open list or on the way to the first folder, and selects the
        /// first folder itself.
        /// </summary>
        private void Reveal(TreeNode node)
        {
            // Roots and released nodes have no device node and are skipped.
            string uri = node.thisNode == null ? null : node.thisNode.GetURI();
            if (uri == null)
                return;
            // The open list applies to favourite nodes too, but the first folder is sought only
            // outside favourites.
            if (_openPath.Contains(node.OpenKey))
                node.IsExpanded = true;
            if (_firstFolder == null || node.IsFavorite)
                return;
            if (_firstFolder == uri)
            {
                node.IsSelected = true;
                _firstFolder = null;
            }
            else if (_firstFolder.StartsWith(uri.TrimEnd('/', '\\') + "/") || _firstFolder.StartsWith(uri.TrimEnd('/', '\\') + "\\"))
            {
                // The node's URI plus a separator is a prefix of the target, so expanding it lets
                // its children be read and revealed in turn. For example, C:\Photos opens for
                // C:\Photos\Trip, but C:\Photo does not. The match is case-sensitive.
                node.IsExpanded = true;
            }
        }

        /// <summary>
        /// A drive of this machine, by its root path.
        /// </summary>
        public class LogicalDriveInfo
        {
            public string Name { get; private set; }
            public DriveType DriveType { get; private set; }

            public LogicalDriveInfo(string path)
            {
                // Throws for a path with no drive root; LoadRoot treats that as removable.
                DriveInfo drive = new DriveInfo(Path.GetPathRoot(path));
                Name = drive.Name;
                DriveType = drive.DriveType;
            }

            public bool IsFixed
            {
                get { return DriveType == DriveType.Fixed; }
            }
        }

        public class TreeNode : INotifyPropertyChanged, IDisposable
        {
            /// <summary>
            /// A registry shared by all trees; a node leaves it only through Dispose.
            /// </summary>
            private static List<TreeNode> nodeList = new List<TreeNode>();

            private FolderTreeViewModel _model;
            private TreeNode _parent;
            private shared_ref<ILrdMediaDeviceNode> _shared;
            private ObservableCollection<TreeNode> _children = new ObservableCollection<TreeNode>();
            private bool _loaded;
            private bool _disposed;
            private bool _cancel;
            private ILrdCancelableGetNodes _getter;
            private bool _isExpanded;
            private bool _isSelected;
            private ulong _totalSize;
            /// <summary>
            /// The creating thread's dispatcher; LoadChildren posts found children to it.
            /// </summary>
            private Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

            public event PropertyChangedEventHandler PropertyChanged;

            public TreeNode()
            {
                lock (nodeList)
                    nodeList.Add(this);
            }

            /// <summary>
            /// _loaded is true, so reading Children on a root never starts a device read; roots are
            /// filled by UpdateChild.
            /// </summary>
            internal TreeNode(FolderTreeViewModel model, LrdRootNodeType rootType, string label) : this()
            {
                _model = model;
                RootNodeType = rootType;
                IsRootNode = true;
                IsFavorite = rootType == LrdRootNodeType.LrdRootNodeTypeFavorite;
                Label = label;
                _loaded = true;
            }

            /// <summary>
            /// A child takes its root type from its parent; LoadRoot and AddChild pass the parent's
            /// favourite flag.
            /// </summary>
            private TreeNode(FolderTreeViewModel model, TreeNode parent, ILrdMediaDeviceNode node, bool isFavorite) : this()
            {
                _model = model;
                _parent = parent;
                RootNodeType = parent.RootNodeType;
                TreeNodeNewSet(node, isFavorite);
            }

            /// <summary>
            /// Every node made and not yet disposed.
            /// </summary>
            public static List<TreeNode> GetNodeList()
            {
                lock (nodeList)
                    return nodeList.ToList();
            }

            /// <summary>
            /// Null for roots and after the last reference is dropped.
            /// </summary>
            public ILrdMediaDeviceNode thisNode { get; private set; }
            /// <summary>
            /// Holders of the node: 1 from TreeNodeNewSet, one more for each AddRefNode. At 0 the
            /// device node is released.
            /// </summary>
            public int nodeRefCount { get; private set; }
            public string Label { get; private set; }
            public bool IsFavorite { get; private set; }
            public bool IsRootNode { get; private set; }
            public LrdRootNodeType RootNodeType { get; private set; }
            public TreeViewItem TreeViewItem { get; set; }

            /// <summary>
            /// Child folders, read from the device node the first time the tree asks for them.
            /// </summary>
            public ObservableCollection<TreeNode> Children
            {
                get
                {
                    // The flag is set before loading, so only the first read starts a load. That
                    // read returns the collection still empty, and the children arrive later.
                    if (!_loaded)
                    {
                        _loaded = true;
                        LoadChildren();
                    }
                    return _children;
                }
            }

            public bool IsExpanded
            {
                get { return _isExpanded; }
                set
                {
                    _isExpanded = value;
                    // Removing before adding keeps at most one entry per key. Roots and released
                    // nodes are skipped because OpenKey needs thisNode.
                    if (_model != null && !IsRootNode && thisNode != null)
                    {
                        _model._openPath.Remove(OpenKey);
                        if (value)
                            _model._openPath.Add(OpenKey);
                    }
                    NotifyChanged("IsExpanded");
                }
            }

            public bool IsSelected
            {
                get { return _isSelected; }
                set
                {
                    _isSelected = value;
                    NotifyChanged("IsSelected");
                }
            }

            /// <summary>
            /// The open nodes, each "IsFavorite::uri", as SetLastOpenPath takes them.
            /// </summary>
            public IEnumerable<string> OpenNode
            {
                get { return _model == null ? Enumerable.Empty<string>() : _model._openPath.ToList(); }
            }

            internal string OpenKey
            {
                // For example "True::" followed by the URI, since a bool formats as True or False.
                get { return IsFavorite + "::" + thisNode.GetURI(); }
            }

            /// <summary>
            /// True stops the reading of child folders now running and keeps them unread.
            /// </summary>
            public bool ChildrenCreateCancel
            {
                set
                {
                    // A cancelled node also won't start a load, and results still pending are
                    // disposed. Setting false doesn't reload; UpdateChild does.
                    _cancel = value;
                    if (value)
                        CancelGetNodes();
                }
            }

            /// <summary>
            /// The folder's path on this machine.
            /// </summary>
            public string Path
            {
                // Throws NullReferenceException once thisNode is null.
                get { return DaysCore.ConvertURIToFilePath(thisNode.GetURI()); }
            }

            /// <summary>
            /// The device the node belongs to; null for the roots.
            /// </summary>
            public ILrdMediaDevice device
            {
                get
                {
                    ILrdMediaDeviceManager mm = Manager;
                    if (thisNode == null || mm == null)
                        return null;
                    return mm.GetDevice(thisNode.GetDeviceURI());
                }
            }

            /// <summary>
            /// The top node under the root that this node lies in, such as the favourite folder.
            /// </summary>
            public TreeNode RootTree
            {
                get
                {
                    TreeNode node = this;
                    // Walks up until the parent is a root; a root or top-level node returns
                    // itself.
                    while (node._parent != null && !node._parent.IsRootNode)
                        node = node._parent;
                    return node;
                }
            }

            /// <summary>
            /// A new reference to the device node, kept alive until it is disposed.
            /// </summary>
            public shared_ref<ILrdMediaDeviceNode> SharedNode
            {
                // Each call makes a separate reference for the caller to dispose. It is null
                // before TreeNodeNewSet.
                get { return _shared == null ? null : _shared.shared_copy(); }
            }

            /// <summary>
            /// Sets the device node this tree node stands for, as a live node.
            /// </summary>
            public void TreeNodeNewSet(ILrdMediaDeviceNode node, bool isFavorite = false)
            {
                // A null node leaves the tree node unchanged.
                if (node == null)
                    return;
                thisNode = node;
                _shared = shared_ref<ILrdMediaDeviceNode>.make_shared(node);
                // The count and disposed flag are reset, so a node can be given a new device node.
                nodeRefCount = 1;
                _disposed = false;
                IsFavorite = isFavorite;
                Label = node.GetDisplayName();
                if (_model != null)
                    _model.Register(this);
                NotifyChanged("Label");
            }

            public TreeNode AddRefNode()
            {
                // A node that has already been disposed is not checked for here.
                nodeRefCount++;
                return this;
            }

            public void SubRefNode()
            {
                // Calls after the count reaches zero are ignored.
                if (nodeRefCount == 0)
                    return;
                if (--nodeRefCount == 0)
                {
                    // After this, Path, OpenKey and GetDeviceMediaType throw
                    // NullReferenceException.
                    _shared.Dispose();
                    thisNode = null;
                }
            }

            /// <summary>
            /// Drops the tree's own reference. A node disposed twice throws.
            /// </summary>
            public void Dispose()
            {
                // ObjectDisposedException, named after Label.
                if (_disposed)
                    throw new ObjectDisposedException(Label);
                _disposed = true;
                // Cancels any running read. Because _disposed is now set, nodes it found are
                // disposed rather than added.
                CancelGetNodes();
                lock (nodeList)
                    nodeList.Remove(this);
                // Drops only the tree's reference; holders from AddRefNode keep the device node
                // alive.
                SubRefNode();
            }

            public LrdMediaDeviceType GetDeviceMediaType()
            {
                return thisNode.GetMediaDeviceType();
            }

            /// <summary>
            /// Files can be registered from a live folder, not from a root.
            /// </summary>
            public bool CanRegisterFiles()
            {
                return !IsRootNode && thisNode != null && nodeRefCount > 0;
            }

            public void CalTotalSize()
            {
                // Only resets the stored total.
                _totalSize = 0;
            }

            /// <summary>
            /// Adds the size of every file under the folder to size; unreadable folders are
            /// skipped.
            /// </summary>
            public void GetTotalSize(ref ulong size)
            {
                // An explicit stack walks the folders depth-first without recursion.
                Stack<DirectoryInfo> dirs = new Stack<DirectoryInfo>();
                dirs.Push(new DirectoryInfo(Path));
                while (dirs.Count > 0)
                {
                    DirectoryInfo dir = dirs.Pop();
                    try
                    {
                        // A folder that fails part-way keeps the sizes already added.
                        foreach (FileInfo file in dir.EnumerateFiles())
                            size += (ulong)file.Length;
                        foreach (DirectoryInfo sub in dir.EnumerateDirectories())
                            dirs.Push(sub);
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                    catch (IOException)
                    {
                    }
                }
            }

            public void SetTotalSize(ulong size)
            {
                _totalSize = size;
            }

            public void CancelGetNodes()
            {
                // A local copy is taken because the worker clears _getter when it finishes.
                ILrdCancelableGetNodes getter = _getter;
                if (getter != null)
                    getter.Cancel();
            }

            /// <summary>
            /// Reads the children again: a root from the device manager, a folder from its device
            /// node.
            /// </summary>
            public void UpdateChild()
            {
                // A copy is iterated so the list can be cleared afterwards, and already-disposed
                // children are skipped so Dispose doesn't throw.
                foreach (TreeNode child in _children.ToList())
                {
                    if (!child._disposed)
                        child.Dispose();
                }
                _children.Clear();
                // Clearing _cancel lets the reload run.
                _cancel = false;
                if (IsRootNode)
                    LoadRoot();
                else
                    LoadChildren();
            }

            private void LoadRoot()
            {
                ILrdMediaDeviceManager mm = Manager;
                if (mm == null)
                    return;

                // Favourite nodes come straight from the manager, and the vector is disposed after
                // its nodes are added.
                if (RootNodeType == LrdRootNodeType.LrdRootNodeTypeFavorite)
                {
                    using (ILrdMediaDeviceNodeVector favorites = mm.GetFavoriteNodes())
                    {
                        foreach (ILrdMediaDeviceNode node in favorites)
                            AddChild(node);
                    }
                    return;
                }

                using (ILrdMediaDeviceVector devices = mm.GetDevices())
                {
                    foreach (ILrdMediaDevice dev in devices)
                    {
                        // Each device's root node goes to exactly one of the two device roots. The
                        // root that doesn't keep a node disposes it.
                        ILrdMediaDeviceNode node = dev.GetRootNode();
                        bool isComputer;
                        try
                        {
                            isComputer = new LogicalDriveInfo(DaysCore.ConvertURIToFilePath(node.GetURI())).IsFixed;
                        }
                        catch (Exception)
                        {
                            // A device without a drive path (a camera) is removable.
                            isComputer = false;
                        }
                        // Fixed drives go under Computer. Removable, network and optical drives,
                        // and anything without a drive path, go under removable devices.
                        if (isComputer == (RootNodeType == LrdRootNodeType.LrdRootNodeTypeComputer))
                            AddChild(node);
                        else
                            node.Dispose();
                    }
                }
            }

            private void LoadChildren()
            {
                ILrdMediaDeviceNode node = thisNode;
                // A released or cancelled node reads nothing, and its children stay empty until
                // UpdateChild.
                if (node == null || _cancel)
                    return;

                // The device read runs off the UI thread. _getter is set while it runs so
                // CancelGetNodes can stop it.
                Task.Run(() =>
                {
                    List<ILrdMediaDeviceNode> found = new List<ILrdMediaDeviceNode>();
                    // An ILrdCoreException ends the read quietly, adding whatever was found before
                    // it, often nothing.
                    try
                    {
                        using (ILrdCancelableGetNodes getter = node.GetCancelableGetNodes())
                        {
                            _getter = getter;
                            using (ILrdMediaDeviceNodeVector nodes = getter.GetNodes())
                            {
                                if (nodes != null)
                                    found.AddRange(nodes);
                            }
                        }
                    }
                    catch (ILrdCoreException)
                    {
                    }
                    finally
                    {
                        _getter = null;
                    }
                    // Found nodes are handed back on the creating dispatcher. _cancel and
                    // _disposed are checked there, so nodes arriving after a cancel or dispose are
                    // disposed instead of added.
                    _dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (ILrdMediaDeviceNode child in found)
                        {
                            if (_cancel || _disposed)
                                child.Dispose();
                            else
                                AddChild(child);
                        }
                    }));
                });
            }

            private void AddChild(ILrdMediaDeviceNode node)
            {
                // The constructor registers the child. Reveal may then expand or select it, which
                // carries the first-folder walk one level deeper.
                TreeNode child = new TreeNode(_model, this, node, IsFavorite);
                _children.Add(child);
                if (_model != null)
                    _model.Reveal(child);
            }

            private void NotifyChanged(string prop)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
    }
}
