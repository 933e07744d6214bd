// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.Panes.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // CreateSelectedItemDictironay keyed by file name and filled on the dispatcher after it returns: the build keeps MainWindow.ContextMenu.cs's, whose keys ("true", "0"..) LrdMenuCommand reads.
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

        // OpenOperationPopupProcess, a context menu over HighLevelImageFile and Masters (which exist nowhere): the key, the thumbnail's menu icon and the preview's menu button open the main line's menu, SpecifiedContextEvent (MainWindow.ContextMenu.cs).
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

        // EndOfTextChanged: another version's tag edit (Days.Reality, GetMetaEditor, LrdString exist nowhere); the property pane's tags are saved by UpdateUserTag (MainWindow.ImportLogList.cs).
        /// <summary>
        /// When the properties text fucos is lost
        /// </summary>
        /// <param name="tagid"></param>
        /// <param name="text"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public async Task<LrdTagID> EndOfTextChanged(LrdTagID tagid, string text, ILrdAssetIDVector list)
        {
            AckTextChange();
            // A null list returns the tag unchanged, after the text change has already been
            // acknowledged.
            if (list == null)
                return tagid;
            await Task.Factory.StartNew(() =>
            {
                ILrdPeriod p = null;
                try
                {
                    // Creator, description (also Field14) and event name (also Field19) share one
                    // pattern: the first id opens the editor and keeps the returned period in p,
                    // and every other id is closed and reopened with its own editor. Other tag ids
                    // write nothing, but the method still returns tagid.
                    if (tagid == Days.Reality.LrdTagID.CTS_TAGID_Creator)
                    {
                        for (int count = 0; count < list.Count; count++)
                        {
                            LrdAssetID id = list[count];
                            using (var editor = GD.DB.GetMetaEditor())
                            {
                                if (count == 0)
                                {
                                    editor.Open(id, false);
                                    p = editor.SetString(Days.Reality.CtsMetaDataId.METAID_Creator, new LrdString(text), editor.Root);
                                }
                                else
                                {
                                    editor.Close();
                                    editor.Open(id, false);
                                    editor.SetString(Days.Reality.CtsMetaDataId.METAID_Creator, new LrdString(text), editor.Root);
                                }
                                editor.Close();
                            }
                            // This runs once per id inside the loop and passes the whole list each
                            // time, so with 3 ids the thumbnails are refreshed 3 times.
                            EndMetaTag(list.Select(i => new LrdAssetID(i.id)).ToList(), Days.Reality.CtsMetaDataId.METAID_Creator);
                        }
                    }
                    else if (tagid == Days.Reality.LrdTagID.CTS_TAGID_Description || tagid == Days.Reality.LrdTagID.CTS_TAGID_Field14)
                    {
                        for (int count = 0; count < list.Count; count++)
                        {
                            LrdAssetID id = list[count];
                            using (var editor = GD.DB.GetMetaEditor())
                            {
                                if (count == 0)
                                {
                                    editor.Open(id, false);
                                    p = editor.SetString(Days.Reality.CtsMetaDataId.METAID_Description, new LrdString(text), editor.Root);
                                }
                                else
                                {
                                    editor.Close();
                                    editor.Open(id, false);
                                    editor.SetString(Days.Reality.CtsMetaDataId.METAID_Description, new LrdString(text), editor.Root);
                                }
                                editor.Close();
                            }
                            EndMetaTag(list.Select(i => new LrdAssetID(i.id)).ToList(), Days.Reality.CtsMetaDataId.METAID_Description);
                        }
                    }
                    else if (tagid == Days.Reality.LrdTagID.CTS_TAGID_EventName || tagid == Days.Reality.LrdTagID.CTS_TAGID_Field19)
                    {
                        for (int count = 0; count < list.Count; count++)
                        {
                            LrdAssetID id = list[count];
                            using (var editor = GD.DB.GetMetaEditor())
                            {
                                if (count == 0)
                                {
                                    editor.Open(id, false);
                                    p = editor.SetString(Days.Reality.CtsMetaDataId.METAID_EventName, new LrdString(text), editor.Root);
                                }
                                else
                                {
                                    editor.Close();
                                    editor.Open(id, false);
                                    editor.SetString(Days.Reality.CtsMetaDataId.METAID_EventName, new LrdString(text), editor.Root);
                                }
                                editor.Close();
                            }
                            EndMetaTag(list.Select(i => new LrdAssetID(i.id)).ToList(), Days.Reality.CtsMetaDataId.METAID_EventName);
                        }
                    }
                }
                finally
                {
                    // Only the period from the first id is kept, and it is disposed after all ids
                    // are written, even when a write throws.
                    if (p != null)
                        p.Dispose();
                }
            });
            return tagid;

        }

        // Lines of UnChecked_ImportBar: writes a key of another version (Masters.LastButtonOperation exists nowhere, and nothing reads it).
            GD[(LrdGlobalConst)Masters.LastButtonOperation] = null;

        // LoseFocusCommentBoxOfProperties: another version's comment handler (AckTextChange, TextBoxEx exist nowhere; its body saves nothing); the property pane's comment is saved on lost focus by Comment_TextChanged's work (ChangeAssetNoteText).
        /// <summary> 
        /// Top level operation is executed when the focus is removed from the camera model name when thumbnail view and thumbnail view mode.
        /// </summary> 
        /// <param name="sender"></param> 
        /// <param name="e"></param> 
        private async void LoseFocusCommentBoxOfProperties(object sender, RoutedEventArgs e)
        {

            AckTextChange();
            await Task.Factory.StartNew(() =>
            {
                TextBoxEx tbordateEx = sender as TextBoxEx;
                if (tbordateEx == null)
                    return;
            });
        }
    }
}
