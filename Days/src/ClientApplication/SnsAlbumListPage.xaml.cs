/*
 * Lets the user pick an upload destination for a set of assets. SnsAlbumListItem and
 * LrdServiceNames form the bindable list, and the page takes its instance from the
 * InstanceLrdServiceNames resource. InitializeUploadList counts the selected assets by type, notes
 * whether any is not a single file, and drops entries without a media source. It then keeps each
 * registered album whose uploader plugin matches by name and supports that mix, as tested by
 * CheckPluginSupport. One match opens the upload dialog directly, none leads to a prompt to
 * register an account, and several are left in the list for the user, whose choice or cancel is
 * reported through delegate fields set by the host.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

using Settings = Days.LrdGlobalDataName.LrdGlobalData;

namespace Days.ClientApplication
{
    using Days.JalveRio;
    using Days.LrdConstant;
    using Days.LrdGlobalDataName;
    using Days.LrdPlugIn;
    using System.Windows.Data;
    using System.Threading.Tasks;
    using System.Threading;
    using System.Windows.Interop;

    /// <summary>
    /// List entry. Name holds the album or plugin name used for matching, while VisibleName is the
    /// shown text. Only VisibleName raises PropertyChanged, so bindings see changes to it alone.
    /// </summary>
    public class SnsAlbumListItem
        : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The second argument becomes the display text and the third the matching name.
        /// </summary>
        public SnsAlbumListItem(ImageSource strImg, String strName, String match, String guid)
        {
            _Img = strImg;
            _Name = match;
            _VisibleName = strName;
            _Id = guid;
        }

        private string _Id;
        public string Id
        {
            get
            {
                return _Id;
            }

            set
            {
                _Id = value;
            }
        }

        private ImageSource _Img;
        public ImageSource Img
        {
            get
            {
                return _Img;
            }

            set
            {
                _Img = value;
            }
        }

        private string _Name;
        public String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }


        private string _VisibleName;
        public String VisibleName
        {
            get
            {
                return _VisibleName;
            }
            set
            {
                _VisibleName = value;
                NotifyPropertyChanged("VisibleName");
            }
        }

        private void NotifyPropertyChanged(String p)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }
    }

    public class LrdServiceNames : ObservableCollection<SnsAlbumListItem>
    {
        public void AddNewItem(String str, String sn, String mat, String id)
        {
            // The string is taken as a relative image URI.
            BitmapImage img = new BitmapImage(new Uri(str, UriKind.Relative));
            Add(new SnsAlbumListItem(img, sn, mat, id));
        }

        public void AddNewItem(ImageSource iso, String sn, String mat, String id)
        {
            Add(new SnsAlbumListItem(iso, sn, mat, id));
        }
    }

    /// <summary>
    /// SnsAlbumListPage.xaml の相互作用ロジック
    /// </summary>
    public partial class SnsAlbumListPage : UserControl
    {
        internal delegate void ShowUploadDialog(SnsAlbumListItem item);
        internal ShowUploadDialog ShowDialog;
        internal delegate void PopupClose();
        internal PopupClose ClosePop;
        internal delegate void AddNewServiceHandler(SnsAlbumListItem item, string context);
        internal AddNewServiceHandler AddNewService;

        /// <summary>
        /// Shared instances: GD supplies the asset database and the registered album page, and PIM
        /// the uploader plugins.
        /// </summary>
        private readonly LrdGlobalData GD = LrdGlobalData.GetInstance();
        private readonly LrdPlugInManager PIM = LrdPlugInManager.GetInstance();
        private LrdServiceNames SN;
        private LrdMessageBox lmsg_;
        /// <summary>
        /// Album count when the upload list was built; the polling task in WaringOpenUploadDialog
        /// compares against it to detect a newly registered album.
        /// </summary>
        private int currentRegisgeredCount;

        public SnsAlbumListPage()
        {
            InitializeComponent();

            // Uses the same collection instance the XAML binds to, so items added to SN appear in
            // the list.
            SN = (this.FindResource("InstanceLrdServiceNames") as ObjectDataProvider).Data as LrdServiceNames;
        }

        public void Initialize()
        {
            // With exactly one uploader plugin the choice is made at once. It is sent to
            // AddNewService with an empty id and context, and the popup is closed, but the list is
            // still filled below.
            System.Collections.Generic.IEnumerable<Dictionary<LrdPluginEnum, Object>> plist = PIM.GetPlugIns(LrdPlugInType.UpLoader);
            if (plist.Count() == 1)
            {
                if (AddNewService != null)
                {
                    AddNewService(new SnsAlbumListItem((ImageSource)plist.ElementAt(0)[LrdPluginEnum.Icon], (String)plist.ElementAt(0)[LrdPluginEnum.Name], (String)plist.ElementAt(0)[LrdPluginEnum.Name], string.Empty), string.Empty);

                }
                if (ClosePop != null)
                {
                    ClosePop();
                }
            }

            // When the list already holds as many entries as there are plugins, it is treated as
            // filled, so repeated calls add no duplicates.
            if (plist.Count() == SN.Count())
            {
                return;
            }

            foreach (Dictionary<LrdPluginEnum, Object> item in plist)
            {
                // Plugins without an icon or a name are left out of the list.
                if (item[LrdPluginEnum.Icon] != null && item[LrdPluginEnum.Name] != null)
                {
                    SnsAlbumListItem s = new SnsAlbumListItem((ImageSource)item[LrdPluginEnum.Icon], (String)item[LrdPluginEnum.Name], (String)item[LrdPluginEnum.Name], String.Empty);
                    SN.Add(s);
                }
            }
        }

        /// <summary>
        /// Returns the first uploader plugin whose name equals the album's Name and whose
        /// capability bits cover the selection, or null. Folder support is needed only when
        /// bFolderStructure is set, and multi-content support only when more than one asset was
        /// listed. A single asset needs support for its own type, since that type's count is 1.
        /// Several assets need support for every type present, so two images and a video need
        /// SupportMultiContent, SupportImageReady and SupportWmvMpgReady, but not audio support.
        /// </summary>
        private Dictionary<LrdPluginEnum, Object> CheckPluginSupport(SnsAlbumData item, 
            IEnumerable<Dictionary<LrdPluginEnum, Object>> plist, int totalCnt, int[] cntArray, bool bFolderStructure)
        {
            return (from p in plist
                    let bPath =
                       (bFolderStructure ? (((Int64)p[LrdPluginEnum.Capabilities] & (Int64)LrdPluginFileFolderType.SupportFolderStructure) > 0) : true)
                       let match = ((String)p[LrdPluginEnum.Name] == item.Name)
                       let bType = (totalCnt == 1) ? true : ((Int64)p[LrdPluginEnum.Capabilities] & (Int64)LrdPluginFileFolderType.SupportMultiContent) > 0
                       let bCount = (totalCnt == 1) ?
                          ((((Int64)p[LrdPluginEnum.Capabilities] & (Int64)LrdPluginFileFolderType.SupportImageReady) > 0) && cntArray[(int)LrdAssetType.Image] == 1) ||
                          ((((Int64)p[LrdPluginEnum.Capabilities] & (Int64)LrdPluginFileFolderType.SupportWmvMpgReady) > 0) && cntArray[(int)LrdAssetType.Video] == 1) ||
                          ((((Int64)p[LrdPluginEnum.Capabilities] & (Int64)LrdPluginFileFolderType.SupportAudioReady) > 0) && cntArray[(int)LrdAssetType.AUDIO] == 1)
                          :
                          true &&
                          ((((Int64)p[LrdPluginEnum.Capabilities] & (Int64)LrdPluginFileFolderType.SupportImageReady) > 0) || !(cntArray[(int)LrdAssetType.Image] > 0)) &&
                          ((((Int64)p[LrdPluginEnum.Capabilities] & (Int64)LrdPluginFileFolderType.SupportWmvMpgReady) > 0) || !(cntArray[(int)LrdAssetType.Video] > 0)) &&
                          ((((Int64)p[LrdPluginEnum.Capabilities] & (Int64)LrdPluginFileFolderType.SupportAudioReady) > 0) || !(cntArray[(int)LrdAssetType.AUDIO] > 0))
                       where match && bType && bCount
                           && bPath
                       select ((p) as Dictionary<LrdPluginEnum, Object>)).FirstOrDefault();
        }

        public bool InitializeUploadList(Dictionary<string, LrdAssetID> list)
        {
            // 接続しているサービスの一覧を取得
            IEnumerable<Dictionary<LrdPluginEnum, Object>> plist = PIM.GetPlugIns(LrdPlugInType.UpLoader);

            // Indexed by (int)LrdAssetType for Image, Video and Audio, so those values must fall
            // in 0 to 3 (Video 1, Image 2, AUDIO 3).
            int[] assetCntArray = new int[4];
            // Taken before entries without a media source are removed, so totalCnt and the type
            // counts still include those entries.
            int totalCnt = list.Count;
            Boolean bContainsFolder = false;
            List<String> deleteList = new List<string>();
            foreach (var item in list)
            {

                // The asset, its media and its source are each disposed by these using blocks once
                // examined.
                using (ILrdAsset asset = GD.DB.GetAsset(item.Value))
                {
                    LrdAssetType typeAsset = asset.GetAssetType();
                    if (typeAsset == LrdAssetType.Image)
                    {
                        assetCntArray[(int)LrdAssetType.Image]++;
                    }
                    else if (typeAsset == LrdAssetType.Video)
                    {
                        assetCntArray[(int)LrdAssetType.Video]++;
                    }
                    else if (typeAsset == LrdAssetType.AUDIO)
                    {
                        assetCntArray[(int)LrdAssetType.AUDIO]++;
                    }

                    using (ILrdMedia media = DaysCore.CreateMedia(asset))
                    {
                        using (ILrdMediaSource src = media.GetMediaSource())
                        {
                            if (src != null)
                            {
                                // Once any asset is not a single file the flag stays true, and
                                // plugins must then support folder structure.
                                bContainsFolder = bContainsFolder || !(bool)src.IsSingleFile();
                            }
                            else
                            {
                                // Collected and removed after the loop, because a Dictionary
                                // cannot be changed while it is being enumerated.
                                deleteList.Add(item.Key);
                            }
                        }
                    }

                }
            }

            foreach (String deleteKey in deleteList)
            {
                list.Remove(deleteKey);
            }

            // Remembers the album count so the polling in WaringOpenUploadDialog can tell when a
            // new album has been added.
            currentRegisgeredCount = (GD[LrdGlobalConst.SnsAlbumPage] as SnsAlbumPageDlg).lsSnsAlbum.Count;

            foreach (var item in (GD[LrdGlobalConst.SnsAlbumPage] as SnsAlbumPageDlg).lsSnsAlbum)
            {
                var determined = CheckPluginSupport(item, plist, totalCnt, assetCntArray, bContainsFolder);
                if (determined != null)
                {
                    
                    // Uses the matching plugin's icon together with the album's display name, name
                    // and ID.
                    SN.Add(new SnsAlbumListItem((BitmapImage)determined[LrdPluginEnum.Icon], item.DisplayName, item.Name, item.ID));
                }
            }

            // A single candidate skips the list: the upload dialog opens for it and false is
            // returned. True is returned only when several candidates are left for the user to
            // pick from.
            if (SN.Count == 1)
            {
                if (ShowDialog != null)
                {
                    ShowDialog(SN[0]);
                }
                return false;
            }
            // No candidate: a warning box offers to open the account settings through
            // WaringOpenUploadDialog, and EndCircle is called on the main window.
            if (SN.Count == 0)
            {
                lmsg_ = new LrdMessageBox(Properties.Resources.RES_strWarning,
                Properties.Resources.RES_strWarning_settguploadcaption,
                Properties.Resources.RES_strWaring_createuploaderpreset,
                System.Drawing.SystemIcons.Information, MessageBoxButton.OK,
                Properties.Resources.RES_strOpenSettings, Properties.Resources.Culture,
                null, null, true);
                
                lmsg_.Guidance += WaringOpenUploadDialog;
                lmsg_.Show();

                {
                    // Window に所属しない環境では何もしない
                    if (System.Windows.Application.Current != null)
                    {
                        MainWindow window =
                            System.Windows.Application.Current.MainWindow as MainWindow;

                        if (window != null)
                        {
                            window.EndCircle();
                        }
                    }
                }

                // The albums are checked again after the message box is shown, with the same
                // counts and folder flag.
                foreach (var item in (GD[LrdGlobalConst.SnsAlbumPage] as SnsAlbumPageDlg).lsSnsAlbum)
                {
                    var determined = CheckPluginSupport(item, plist, totalCnt, assetCntArray, bContainsFolder);
                    if (determined != null)
                    {

                        SN.Add(new SnsAlbumListItem((BitmapImage)determined[LrdPluginEnum.Icon], item.DisplayName, item.Name, item.ID));
                    }
                }


                // Still no candidate: a notice about unsupported files is shown only if albums
                // exist, and false is returned either way.
                if (SN.Count == 0)
                {
                    List<SnsAlbumData> data = (GD[LrdGlobalConst.SnsAlbumPage] as SnsAlbumPageDlg).lsSnsAlbum;
                    if (data.Count > 0)
                    {
                        LrdCreateMessagebox.createMessagebox(LrdCreateMessage.CreateAccountIsNoSupportFileInforamtion, null);
                    }
                    return false;
                }

                if (SN.Count > 0 && SN.Count == 1)
                {
                    if (ShowDialog != null)
                    {
                        ShowDialog(SN[0]);
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Starts a background task that polls every 250 ms until the album count exceeds
        /// currentRegisgeredCount and the newest album has a token, then opens the SNS settings on
        /// the main window. After MenuSettingSNS returns, the token is cancelled and the method
        /// waits up to five seconds for the task; exceptions from that wait are ignored. The token
        /// passed to StartNew only prevents a task that has not yet started, so the loop also
        /// checks IsCancellationRequested each round.
        /// </summary>
        private void WaringOpenUploadDialog()
        {
            MainWindow parent = (System.Windows.Application.Current.MainWindow) as MainWindow;

            CancellationTokenSource cts = new CancellationTokenSource();

            var task = Task.Factory.StartNew(() =>
            {
                // LRD Dlgが生成されたかどうか
                SnsAlbumPageDlg album;

                while (true)
                {
                    Thread.Sleep(250);
                    album = GD[LrdGlobalConst.SnsAlbumPage] as SnsAlbumPageDlg;
                    if (album.lsSnsAlbum.Count > currentRegisgeredCount)
                    {
                        // The last album is the one most recently added; the guard keeps the index
                        // at zero or above.
                        int idx = album.lsSnsAlbum.Count - 1 < 0 ? 0 : album.lsSnsAlbum.Count - 1;
                        if (!string.IsNullOrEmpty(album.lsSnsAlbum[idx].Token))
                        {
                            break;
                        }
                    }
                    if (cts.Token.IsCancellationRequested)
                    {
                        return;
                    }
                }
            }, cts.Token);

            if (parent == null)
            {
                return;
            }

            parent.MenuSettingSNS(null, null);
            
            cts.Cancel();
            try
            {
                task.Wait(new TimeSpan(0,0,0,5));
            }
            catch (AggregateException)
            {
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void OnSelectionChangedSns(object sender, SelectionChangedEventArgs e)
        {
            // Picking an entry closes the popup, reports the choice to AddNewService with an empty
            // context, then opens the upload dialog for it. A cleared selection (null) does
            // nothing.
            SnsAlbumListItem cs = CanSelectSnsItem.SelectedItem as SnsAlbumListItem;
            if (cs == null)
            {
                return;
            }
            if (ClosePop != null)
            {
                ClosePop();
            }
            if (AddNewService != null)
            {
                AddNewService(cs, String.Empty);
            }
            if (ShowDialog != null)
            {
                ShowDialog(cs);
            }
        }

        /// <summary>
        /// Cancel closes the popup and calls EndCircle on the main window without reporting
        /// anything to AddNewService.
        /// </summary>
        private void Button_Click_Cancel(object sender, RoutedEventArgs e)
        {
            if (ClosePop != null)
            {
                ClosePop();
            }

            // Window に所属しない環境では何もしない
            if (System.Windows.Application.Current != null)
            {
                MainWindow window =
                    System.Windows.Application.Current.MainWindow as MainWindow;

                if (window != null)
                {
                    window.EndCircle();
                }
            }
        }
    }
}
