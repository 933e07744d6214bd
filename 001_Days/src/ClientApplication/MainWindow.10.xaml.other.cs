// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.10.xaml.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // CreateSelectedItemDictironay keyed by file name and filled on the dispatcher after it returns: the build keeps MainWindow.26.xaml.cs's, whose keys ("true", "0"..) LrdMenuCommand reads.
        /// <summary>
        /// Processing that adds to dictionary the ID of the movie that was selected
        /// </summary>
        /// <param name="inDat"></param>
        /// <returns></returns>
        internal async Task<Dictionary<string,LrdAssetID>> CreateSelectedItemDictironay(Tuple<LrdCommandSource, ImageFile> inDat)
        {
            Dictionary<string, LrdAssetID> dicDats = new Dictionary<string, LrdAssetID>();
            // With a highlighted item and a non-empty selection, the worker only queues the fill
            // on the dispatcher and returns, so the caller gets the dictionary before it holds any
            // entries. With no selection, or an item that is not highlighted, only the clicked
            // item is added, keyed by its file name.
            await Task.Factory.StartNew(() =>
            {   
                if (inDat != null && inDat.Item2 != null)
                {
                    var sel = pageViewMode.GetThumbnailSelectedItems();
                    if (sel != null && sel.Count>0 && inDat.Item2.bHighLightTB)
                    {
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            lock (sel)
                            {
                                foreach (var a in sel)
                                {
                                    ImageFile iFile = a.DataContext as ImageFile;
                                    // Keys are file names, so two selected items with the same
                                    // file name give one entry and the first one found wins. An
                                    // item whose DataContext is not an ImageFile throws here.
                                    if (dicDats.ContainsKey(iFile.Filename) == false)
                                    {
                                        if (dicDats.ContainsKey(iFile.Filename) == false)
                                        {
                                            dicDats.Add(iFile.Filename, iFile.Guid);
                                        }
                                    }
                                }
                            }
                        }));
                    }
                    else
                    {
                        if (dicDats.ContainsKey(inDat.Item2.Filename) == false)
                        {
                                dicDats.Add(inDat.Item2.Filename, inDat.Item2.Guid);
                        }
                    }
                }
            });
            return dicDats;
        }

        // OpenOperationPopupProcess, a context menu over HighLevelImageFile and Masters (which exist nowhere): the key, the thumbnail's menu icon and the preview's menu button open the main line's menu, SpecifiedContextEvent (MainWindow.26.xaml.cs).
        /// <summary>
        /// Display processing of pop-up operation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="dat"></param>
        /// <param name="bTouchDownEvent"></param>
        internal async void OpenOperationPopupProcess(object sender, ImageFile dat, bool bTouchDownEvent = false)
        {
            if (dat == null)
            {
                return;
            }
            // The short delay lets the click or touch that raised this call finish first, so that
            // the open-menu check below sees the state after that input.
            await Task.Delay(10);


            // A menu that is already open is left as is, so a second right-click or touch during
            // the short delay does not rebuild or replace it.
            if (Masters.Instance.IsContextMenuOpen()) //Already opened the context menu
            {
                return;
            }
            menu = HighLevelImageFile.GetContextMenu();
            if (menu.Template == null)
            {
                HighLevelImageFile.CreateMenu(menu);
            }

            Tuple<LrdCommandSource, ImageFile> mdat = new Tuple<LrdCommandSource, ImageFile>(LrdCommandSource.Menu, dat);
            // The dictionary can come back empty even when several thumbnails are selected,
            // because the multi-selection branch fills it in a dispatcher callback that runs only
            // after the await has returned. An empty result makes the shortcut text be cleared
            // below.
            var selectedDic = await CreateSelectedItemDictironay(mdat);
            SetShortcutText(menu,false);
            if(selectedDic.Count == 0)
            {
                // The shortcut text is first set and then cleared again when nothing was
                // collected, so the menu never shows shortcuts that have no items to act on.
                SetShortcutText(menu, true);
            }

            var list = HighLevelImageFile.UpdateMenu(menu, mdat, sender, this, selectedDic, bTouchDownEvent);
            if (list != null && list.Count > 0)
            {
                // Metadata key shortcuts are bound only when UpdateMenu returns at least one
                // entry. A null or empty list leaves the menu without those bindings.
                Masters.BindRelationalMetadataKeyShorCut(menu);
            }
        }
    }
}
