/*
 * Builds and adjusts the right-click menus for folders and for clips, and runs the multi-clip
 * property editor reached from them. Each time a menu opens, its handler stores the menu in CMenu,
 * reads the global sidebar state, the main window's tree selection and its preview image, and adds
 * or removes prebuilt items so the menu fits the current view. The clip menu also records the
 * selected assets in Tag and the full-screen flag in FullScreenMode. The command's CanExecute
 * check and the property editor both read that Tag selection, so a clip menu must have opened
 * before the editor runs. The editor loads metadata, rating and tags on background tasks, hands
 * each result back to the UI thread into a modal dialog, and on confirmation sends the changes
 * through the main window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using Microsoft.WindowsAPICodePack.Dialogs;
using Days.LrdConstant;
using Days.JalveRio;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;

namespace Days.ClientApplication
{
    public partial class LrdContentNormalR : System.Windows.ResourceDictionary
    {
        /// <summary>
        /// Global store read through its indexer; the current sidebar and the view page come from
        /// it, and so does the database used by the query helpers.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Taken from Item1 of the clip menu's Tag tuple each time that menu opens; it decides the
        /// preview header and whether sequence and property entries are offered.
        /// </summary>
        internal Boolean FullScreenMode = false;
        /// <summary>
        /// A new command is created on every clip-menu open, so the button always points at the
        /// instance bound most recently.
        /// </summary>
        internal static RoutedUICommand EditPropetiesCommandif = null;

        /// <summary>
        /// The menu whose Opened handler ran last; both open handlers overwrite it.
        /// </summary>
        private ContextMenu CMenu;

        public LrdContentNormalR() { }
        /// <summary>
        /// Selection from the last clip-menu open, stored as a dictionary of asset IDs;
        /// IsSelectedMultiClips and EditPropeties cast it back and treat a null or empty value as
        /// no selection.
        /// </summary>
        public Object Tag;

        private void ContextMenu_Opened_Folder(Object sender, RoutedEventArgs e)
        {
            CMenu = sender as ContextMenu;
            if (CMenu == null) return;
            // Folder menu is rebuilt per open: entries are only adjusted in the folder view (FileSystem);
            // on other sidebars the items keep whatever state the last open left them in.
            if (GD[LrdGlobalConst.CurrentSideBar] != null && (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.FileSystem)
            {
                MainWindow win = GetMainWindow();
                if (win != null)
                {
                    Object select = win.Sidebinding.treeview.Tree.SelectedItem;
                    if (select == null) return;
                    FolderTreeViewModel.TreeNode node = select as FolderTreeViewModel.TreeNode;
                    if (node == null) return;
                    var type = node.GetDeviceMediaType();
                    // Media reported as CD lose the register, export and open-with entries; any
                    // other media gets them back at fixed positions.
                    if (type == LrdMediaDeviceType.kLrdMediaDeviceType_CD)
                    {
                        if (CMenu.Items.Contains(RegisterForFolder))
                            CMenu.Items.Remove(RegisterForFolder);
                        if (CMenu.Items.Contains(Expo))
                            CMenu.Items.Remove(Expo);
                        if (CMenu.Items.Contains(OpenWithButtonFroFolder))
                            CMenu.Items.Remove(OpenWithButtonFroFolder);
                    }
                    else
                    {
                        // Insertion order matters: RegisterForFolder goes in at 0 first and shifts
                        // everything down, so Expo at 3 and then OpenWithButtonFroFolder at 4 land
                        // directly after each other in the shifted list.
                        if (!CMenu.Items.Contains(RegisterForFolder))
                            CMenu.Items.Insert(0, RegisterForFolder);
                        if (!CMenu.Items.Contains(Expo))
                            CMenu.Items.Insert(3, Expo);
                        if (!CMenu.Items.Contains(OpenWithButtonFroFolder))
                            CMenu.Items.Insert(4, OpenWithButtonFroFolder);
                    }
                }

                // True when the menu was opened on something other than a list entry. Only then
                // can image-specific entries appear, and only if the preview file is a picture.
                Boolean bNotListItem = !(CMenu.PlacementTarget is ListBoxItem);
                Boolean bImage = bNotListItem;
                if (bImage && win != null)
                {
                    var file = win.GetPreviewImage();
                    if (file == null || file.mediaType != MediaType.Picture)
                        bImage = false;
                }

                // Removed first so that addColorSpaceMenu appends it again after the overlay item,
                // keeping it last.
                if (CMenu.Items.Contains(ColorSpaceMenu2))
                    CMenu.Items.Remove(ColorSpaceMenu2);
                if (bImage)
                {
                    if (!CMenu.Items.Contains(MenuOverlay4Folder))
                        CMenu.Items.Add(MenuOverlay4Folder);
                    addColorSpaceMenu(CMenu, win, true);
                }
                else if (CMenu.Items.Contains(MenuOverlay4Folder))
                    CMenu.Items.Remove(MenuOverlay4Folder);

                // A menu opened on a list entry drops the still-image save. Otherwise that entry
                // is placed right after PreviewForFolder, and it is skipped if PreviewForFolder is
                // not in the menu.
                if (!bNotListItem)
                {
                    if (CMenu.Items.Contains(SaveStillImage4Folder))
                        CMenu.Items.Remove(SaveStillImage4Folder);
                }
                else if (!CMenu.Items.Contains(SaveStillImage4Folder))
                {
                    int index = CMenu.Items.IndexOf(PreviewForFolder);
                    if (index != -1)
                        CMenu.Items.Insert(index + 1, SaveStillImage4Folder);
                }
            }
            // Runs on every path that gets this far, including sidebars other than FileSystem. The
            // early returns for an empty or non-folder tree selection skip it.
            CMenu.Opacity = 1;
        }

        /// <summary>
        /// Toggles the main window between multi-selection and single-selection mode; does nothing
        /// if there is no main window.
        /// </summary>
        private void SelectMutlClipClick(Object sender, RoutedEventArgs e)
        {
            MainWindow win = GetMainWindow();
            if (win == null) return;
            if (!win.IsMultiSelection)
                win.SetSelectionMode(true);
            else
                win.SetSelectionMode(false);
        }

        /// <summary>
        /// Precondition: CMenu.Tag holds a tuple of (full-screen flag, selected assets by key,
        /// whether the multi-select toggle is offered). Unlike the folder menu, the item list is
        /// rebuilt from empty on every open.
        /// </summary>
        private void ContextMenu_Opened_normal(Object sender, RoutedEventArgs e)
        {
            CMenu = sender as ContextMenu;

            var info = CMenu.Tag as Tuple<bool, Dictionary<string, LrdAssetID>, bool>;
            Tag = info.Item2;
            FullScreenMode = info.Item1;

            MainWindow win = GetMainWindow();
            if (win != null)
            {
                // Binds the upload entry to the main window's upload command object; without a
                // main window it keeps its previous DataContext.
                UploadContext.DataContext = MainWindow.UpLoadCommandif;
            }

            UIStack.Items.Clear();

            // Each open adds one more binding to UIStack for the new command. EditPropeties runs
            // on execute, and IsSelectedMultiClips decides whether the entry is enabled.
            EditPropetiesCommandif = new RoutedUICommand();
            UIStack.CommandBindings.Add(new CommandBinding(
                EditPropetiesCommandif, EditPropeties, IsSelectedMultiClips));
            EditPropetiesButton.Command = EditPropetiesCommandif;
            EditPropetiesButton.CommandTarget = null;

            if (info.Item3)
            {
                UIStack.Items.Add(SelectMulti);
                if (win != null)
                {
                    // The header names the action the toggle will take, which is either releasing
                    // or entering touch multi-selection.
                    if (win.IsMultiSelection)
                        SelectMulti.Header = Properties.Resources.RES_v03_strModeTouchSelectionRelease;
                    else
                        SelectMulti.Header = Properties.Resources.RES_v03_strModeTouchSelection;
                }
            }

            Boolean bNotListItem = !(CMenu.PlacementTarget is ListBoxItem);
            Boolean bImage = bNotListItem;
            if (bImage && win != null)
            {
                var file = win.GetPreviewImage();
                if (file == null || file.mediaType != MediaType.Picture)
                    bImage = false;
            }

            // The offline sidebar gets only two entries and the restore entry, and image entries
            // are forced off.
            if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.Offline)
            {
                UIStack.Items.Add(SettingButton2);
                UIStack.Items.Add(SettingButto3n);
                UIStack.Items.Add(restoreOfflineButton);
                bImage = false;
            }
            else
            {
                UIStack.Items.Add(SettingButton0);
                if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.Album)
                {
                    UIStack.Items.Add(RemovefromAlbum);
                }
                UIStack.Items.Add(SettingButton2);
                UIStack.Items.Add(RotateContext);

                UIStack.Items.Add(SettingButton1);
                // The still-image save is offered only when the menu was not opened on a list
                // entry.
                if (bNotListItem)
                    UIStack.Items.Add(SaveStillImage);
                UIStack.Items.Add(UploadContext);
                UIStack.Items.Add(CopyButton);
                UIStack.Items.Add(ExpoButton);
                UIStack.Items.Add(SettingButto3n);
                // Sequence and property entries appear only in windowed mode on a list entry.
                // Creating a sequence also needs more than one asset, outside the Transfer
                // sidebar. For example, 3 selected clips in the Album view get "create"; 1 clip
                // gets only the property entry, which IsSelectedMultiClips then removes.
                if (!FullScreenMode && !bNotListItem)
                {
                    if (info.Item2.Count > 1
                        && (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] != LrdCurrentSideBar.Transfer)
                    {
                        SequenceClipButton.Header = Properties.Resources.RES_v07_strSetSequence;
                        SequenceClipButton.CommandParameter = "create";

                        UIStack.Items.Add(SequenceClipButton);
                    }
                    UIStack.Items.Add(EditPropetiesButton);
                }
            }

            if (FullScreenMode)
            {
                SettingButton1.Header = Properties.Resources.RES_strEndPreview;
            }
            else
            {
                SettingButton1.Header = Properties.Resources.RES_strdoPreview;
            }

            // With exactly one asset, the asset is looked up to decide on open-with and sequence
            // cancel. Both IDs are disposed by the using blocks.
            if (info.Item2.Count == 1)
            {
                using (LrdAssetID id = new LrdAssetID(info.Item2.ElementAt(0).Value.id))
                using (var asset = GD.DB.GetAsset(id))
                {
                    var playPath = DaysCore.ConvertURIToFilePath(asset.GetURI());

                    string ext = System.IO.Path.GetExtension(playPath);
                    try
                    {
                        FileAssociation fa = new FileAssociation();
                        // Looks up the application registered for the file's extension; an empty
                        // result means no open-with entry.
                        string path = fa.Get(ext);
                        if (!string.IsNullOrEmpty(path)
                            && (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] != LrdCurrentSideBar.Offline)
                        {
                            UIStack.Items.Add(OpenWithButton);
                        }

                        // A still-sequence clip gets the sequence entry relabelled as "cancel".
                        // The "create" branch needs more than one asset, so the entry is never
                        // added twice.
                        if (asset.GetClipType() == LrdClipType.ClipType_Still_Sequence)
                        {
                            SequenceClipButton.Header = Properties.Resources.RES_v07_strCancelSequence;
                            SequenceClipButton.CommandParameter = "cancel";

                            UIStack.Items.Add(SequenceClipButton);
                        }
                    }
                    catch (Win32Exception) { }
                    catch (ApplicationException) { }
                }
            }

            if (UIStack.Items.Contains(ColorSpaceMenu))
                UIStack.Items.Remove(ColorSpaceMenu);
            // Image entries go at the end, after a separator: the overlay submenu, then the
            // color-space submenu.
            if (bImage)
            {
                UIStack.Items.Add(new Separator());
                UIStack.Items.Add(MenuOverlay);
                addColorSpaceMenu(UIStack, win);
            }

            CMenu.Opacity = 1;
        }

        /// <summary>
        /// The parameter named UIStack is the target menu and hides the field of the same name.
        /// bFolder picks ColorSpaceMenu2 for the folder menu and ColorSpaceMenu for the clip menu.
        /// </summary>
        private void addColorSpaceMenu(ContextMenu UIStack, MainWindow win, bool bFolder=false)
        {
            MenuItem colorSpaceMenu = null;
            if (bFolder)
            {
                if (!UIStack.Items.Contains(ColorSpaceMenu2))
                    UIStack.Items.Add(ColorSpaceMenu2);
                colorSpaceMenu = ColorSpaceMenu2;
            }
            else
            {
                if (!UIStack.Items.Contains(ColorSpaceMenu))
                    UIStack.Items.Add(ColorSpaceMenu);
                colorSpaceMenu = ColorSpaceMenu;
            }
            // Subentries are rebuilt on every call. If there is no player instance the submenu
            // stays in the menu but empty.
            colorSpaceMenu.Items.Clear();

            var mitemstyle = win.TryFindResource("ContextColor");
            ILrdMediaPlayer player = win.GetPlayerInstance();
            if (player != null)
            {
                uint currentColorSpace = player.GetCurrentColorSpace();
                uint colorSpaceCount = player.GetColorSpaceCount();
                // One entry per color space reported by the player, with the index as both Tag and
                // CommandParameter. For example, a count of 3 with current space 1 gives entries
                // 0, 1 and 2, with entry 1 checked.
                for (uint i = 0; i < colorSpaceCount; i++)
                {
                    var colorSpaceName = player.GetColorSpaceName(i);

                    var mitem = new MenuItem();
                    mitem.Header = colorSpaceName;
                    mitem.Tag = i;
                    // If the "ContextColor" resource is missing or is not a Style, the cast yields
                    // null and the default style applies.
                    mitem.Style = mitemstyle as Style;
                    mitem.CommandParameter = i;
                    if (currentColorSpace == i)
                        mitem.IsChecked = true;

                    colorSpaceMenu.Items.Add(mitem);
                }
            }
        }

        /// <summary>
        /// Enabled only for more than one asset. With exactly one asset, the query also removes the
        /// property entry from the clip menu, so a single selection never shows it.
        /// </summary>
        private void IsSelectedMultiClips(Object sender, CanExecuteRoutedEventArgs e)
        {
            var IDList = Tag as Dictionary<string, LrdAssetID>;
            if (IDList == null || IDList.Count == 0)
            {
                e.CanExecute = false;
            }
            else if (IDList.Count > 1)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
                if (UIStack.Items.Contains(EditPropetiesButton))
                    UIStack.Items.Remove(EditPropetiesButton);
            }
        }

        /// <summary>
        /// Returns the application's main window only when it is of type MainWindow, otherwise
        /// null, including when no application exists.
        /// </summary>
        private MainWindow GetMainWindow()
        {
            if (Application.Current == null)
                return null;
            var win = Application.Current.MainWindow as MainWindow;
            if (win != null)
                return win;
            return null;
        }


        /// <summary>
        /// Reads the favorite rating for the assets on a task-factory task, with the vector passed
        /// as task state. GD.TaskStart wraps the result, labelled with this method's name, and
        /// callers read the rating from Item2.
        /// </summary>
        private Task<Tuple<Boolean, int>> GetRating(ILrdAssetIDVector assetIDs)
        {
            return GD.TaskStart(Task<int>.Factory.StartNew((arg) =>
            {
                var DB_ = GD.DB;
                var vecAssetID = arg as ILrdAssetIDVector;
                var result = DB_.GetAssetFavorite(vecAssetID);

                return result;
            }, assetIDs), System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Finds tags named after the metadata ID on the assets. It first uses the OperatorOr
        /// criterion and, if that yields exactly one tag, checks it again with OperatorAnd.
        /// </summary>
        private Task<Tuple<Boolean, ILrdTagIDVector>> GetMetaDataTagList(ILrdAssetIDVector assetIDs, CtsMetaDataId MetaID)
        {
            var arg = new Tuple<ILrdAssetIDVector, CtsMetaDataId>(assetIDs, MetaID);

            return GD.TaskStart(Task<ILrdTagIDVector>.Factory.StartNew((arg0) =>
            {
                Tuple<ILrdAssetIDVector, CtsMetaDataId> param = arg0 as Tuple<ILrdAssetIDVector, CtsMetaDataId>;
                var DB_ = GD.DB;

                string strID = LrdStringConvert.GetMetaDataIDString(param.Item2);
                var result = DB_.GetTagIDs(DB_.GetTagCriteriaCreator().And(
                    DB_.GetTagCriteriaCreator().AssetIDs(param.Item1, LrdArrayOperatorType.OperatorOr)
                    , DB_.GetTagCriteriaCreator().Name(strID)
                    ));

                if (result.Count == 1)
                {
                    var result2 = DB_.GetTagIDs(DB_.GetTagCriteriaCreator().And(
                        DB_.GetTagCriteriaCreator().AssetIDs(param.Item1, LrdArrayOperatorType.OperatorAnd)
                        , DB_.GetTagCriteriaCreator().Name(strID)
                        ));

                    // When the single tag fails the OperatorAnd check, an empty tag ID is
                    // appended, so the result has two entries. For example, creator X on two of
                    // three clips gives [X, empty] rather than [X].
                    if (result2.Count == 0)
                    {
                        LrdTagID addValue = new LrdTagID();
                        result.Add(addValue);
                    }
                }

                return result;
            }, arg), System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Normal tags on the assets: bCommon selects the OperatorAnd criterion, otherwise
        /// OperatorOr.
        /// </summary>
        private Task<Tuple<Boolean, ILrdTagIDVector>> GetTagList(ILrdAssetIDVector assetIDs, bool bCommon)
        {
            var arg = new Tuple<ILrdAssetIDVector, bool>(assetIDs, bCommon);

            return GD.TaskStart(Task<ILrdTagIDVector>.Factory.StartNew((arg0) =>
            {
                Tuple<ILrdAssetIDVector, bool> param = arg0 as Tuple<ILrdAssetIDVector, bool>;
                var DB_ = GD.DB;
                var op = param.Item2 ? LrdArrayOperatorType.OperatorAnd : LrdArrayOperatorType.OperatorOr;
                var result = DB_.GetTagIDs(DB_.GetTagCriteriaCreator().And(
                    DB_.GetTagCriteriaCreator().AssetIDs(param.Item1, op),
                    DB_.GetTagCriteriaCreator().RepresentType(ILrdAssetTag.LrdAssetTagRepresentTypeID.Normal)));

                return result;
            }, arg), System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Public entry to the editor; it uses the selection stored by the last clip-menu open.
        /// </summary>
        public void MultiClipEidtProperties()
        {
            EditPropeties(null, null);
        }
        private void EditPropeties(object sender, RoutedEventArgs e)
        {
            // The three metadata fields the dialog edits: device maker, device model and creator.
            var metaIDs = new[] { CtsMetaDataId.CtsMetaDataId_DeviceMakerName,CtsMetaDataId.CtsMetaDataId_DeviceModelName,CtsMetaDataId.CtsMetaDataId_Creator };

            var IDList = Tag as Dictionary<string, LrdAssetID>;
            if (IDList == null || IDList.Count == 0)
                return;

            var vecAssetID = new ILrdAssetIDVector(IDList.Values);

            var prop = new LrdupdateProperties();
            var win = GetMainWindow();
            if (win != null)
            {
                prop.SetAutoCompleteItemsSource = win.pmain.SetAutoCompleteItemsSource;
            }

            // With no main window the dialog has no owner and no autocomplete source.
            prop.Owner = win;
            prop.ShowLoading(true);

            // Filled on the UI thread as each metadata load arrives; later used to find the tag
            // IDs to clear. A field whose load had not arrived before the dialog closed has no
            // entry, and its clearing is skipped.
            var tagLists = new SortedList<CtsMetaDataId, ILrdTagIDVector>();
            foreach (var metaID in metaIDs)
            {
                // Each load finishes on a worker task, and its result is posted to the dispatcher
                // so that the dialog and tagLists are touched only on the UI thread. The lambda
                // captures the loop variable, which in C# is a fresh variable per iteration.
                GetMetaDataTagList(vecAssetID, metaID).ContinueWith((res) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action<ILrdTagIDVector>(arg =>
                    {
                        var metaTagList = arg;
                        tagLists.Add(metaID, metaTagList);
                        prop.SetValue(metaID, metaTagList);
                    }), res.Result.Item2);
                });
            }
            GetRating(vecAssetID).ContinueWith((res) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<int>(a =>
                {
                    int rating = a;
                    prop.SetRating(rating);
                }), res.Result.Item2);
            });
            // The common-tag query runs first, then the all-tags query, and both results reach the
            // UI thread together.
            GetTagList(vecAssetID, true).ContinueWith((resCommon) =>
            {
                GetTagList(vecAssetID, false).ContinueWith((resNotCommon) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action<Tuple<ILrdTagIDVector, ILrdTagIDVector>>(arg =>
                    {
                        var tagLists_ = arg;
                        // Removes common tags from the full list, leaving tags on only some
                        // assets. For example, A{a,b} and B{b,c} give common {b} and all {a,b,c},
                        // so the partial list is {a,c}.
                        foreach (var tag in tagLists_.Item2)
                        {
                            var index = tagLists_.Item1.IndexOf(tag);
                            if (index >= 0)
                                tagLists_.Item1.RemoveAt(index);
                        }
                        prop.SetTags(tagLists_.Item1, tagLists_.Item2);
                    }), new Tuple<ILrdTagIDVector, ILrdTagIDVector>(resNotCommon.Result.Item2, resCommon.Result.Item2));
                });
            });

            // Modal: the posted loads are delivered while the dialog pumps messages. Nothing is
            // written unless the dialog returns true.
            if (prop.ShowDialog() != true)
                return;

            foreach (var metaID in metaIDs)
            {
                if (prop.IsChanged(metaID))
                {
                    var value = prop.GetValue(metaID);
                    // A cleared field is applied by setting every previously loaded tag ID for
                    // that field to an empty string. A non-empty value is sent with ID 0.
                    if (value == null || value == String.Empty)
                    {
                        ILrdTagIDVector tagIDList = new ILrdTagIDVector();
                        if (tagLists.TryGetValue(metaID, out tagIDList))
                        {
                            foreach (var tagID in tagIDList)
                            {
                                var task = win.pmain.updateTag(String.Empty, (ulong)tagID.id, metaID);
                                task.ContinueWith((r) =>
                                {
                                    if (win != null)
                                        win.EndMetaTag(r.Result.Item2, metaID);
                                });
                            }
                        }
                    }
                    else
                    {
                        var task = win.pmain.updateTag(value, 0, metaID);
                        task.ContinueWith((r) =>
                        {
                            if (win != null)
                                win.EndMetaTag(r.Result.Item2, metaID);
                        });
                    }
                }
            }

            if (prop.IsChangedRating())
            {
                var nRant = prop.GetRating();
                // A rating of 0 removes the favorite and a positive rating sets it; negative
                // values change nothing.
                if (nRant == 0)
                {
                    win.pmain.DelFavoriteClick_Sub();
                }
                else if (nRant > 0)
                {
                    win.pmain.FavoriteClick_Sub(nRant);
                }
            }

            if (prop.IsChangedTags())
            {
                var changedTags = prop.GetChangedTags();
                if (changedTags != null && changedTags.Count > 0)
                {
                    List<string> addTags = new List<string>();
                    List<LrdTagID> removeIDs = new List<LrdTagID>();

                    // A changed entry can contribute both a text to add and an existing tag ID to
                    // remove. Removals are applied before additions.
                    foreach (var tag in changedTags)
                    {
                        if (tag.Tex != null && tag.Tex != String.Empty)
                            addTags.Add(tag.Tex);
                        var tagID = tag.Tag as LrdTagID;
                        if (tagID != null)
                        {
                            removeIDs.Add(tagID);
                        }
                    }

                    if (removeIDs.Count > 0)
                        win.pmain.RemoveTagFromAsset(removeIDs);
                    if (addTags.Count > 0)
                        win.pmain.SetTagListToAsset(addTags);

                }
            }
        }

        private void ContextNormal_KeyUp(Object sender, KeyEventArgs e)
        {

        }

        private void ContextMenuNormal_MouseUp(Object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Each time the overlay submenu opens, the zebra and audio-meter checks are synced from
        /// the view page; if there is no view page they stay as they were.
        /// </summary>
        private void MenuOverlay_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            ViewPageDlg view = (ViewPageDlg)GD[LrdGlobalConst.ViewPage];
            if (view != null)
            {
                this.MenuZebra.IsChecked = view.bShowZebra;
                this.MenuAudioLevelMeter.IsChecked = view.bDisplayAudioLevelOSD;
            }
        }
    }
}
