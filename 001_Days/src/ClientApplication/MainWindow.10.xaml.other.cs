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
    }
}
