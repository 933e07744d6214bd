// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.AppMethod.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // sSetAlbumCount: no caller; another version's album tree (LrdCustomTreeViewItem exists nowhere); the sidebar's counts come from SetNumberOfAssetAlbumFromItem (albums) and SetNumberOfAssetSmart (smart catalogs).
        /// <summary>
        /// Counts run on SetNumberTF off the UI thread. SetCount is applied only when bUpdate is
        /// true, and the counts are still returned either way. Returns null when the smart sidebar
        /// is not built or when the task reports a failure.
        /// </summary>
        private async Task<Dictionary<LrdAlbumEditBox, ulong>> sSetAlbumCount(bool bUpdate)
        {
            if (Sidebinding == null || Sidebinding.smart == null)
            {
                return null;
            }

            // The item list is taken on the calling thread and passed in as the task state, so the
            // worker only uses this snapshot.
            List<LrdAlbumEditBox> items = Sidebinding.smart.INItems();

            var xtr = await GD.TaskStart(SetNumberTF.StartNew(
                o =>
            {
                List<LrdAlbumEditBox> ebList = o as List<LrdAlbumEditBox>;
                Dictionary<LrdAlbumEditBox, ulong> result = new Dictionary<LrdAlbumEditBox, ulong>();
                foreach (LrdAlbumEditBox box in ebList)
                {
                    // A box with no tree item, or a tree item with no Tag, is skipped and gets no
                    // entry in the result, so callers must not expect one key per box.
                    if (box.Tag == null) continue;
                    var xt = ((LrdCustomTreeViewItem)box.Tag).Tag;
                    if (xt == null) continue;
                    var count = ((LrdCustomTreeViewItem)box.Tag).GetAlbumCount(GD);
                    result[box] = count;
                }
                return result;
            }, items), MethodBase.GetCurrentMethod().Name);

            // Item1 set means the task did not yield a usable result, so no count is applied.
            if( xtr.Item1)
            {
                return null;
            }
            var counts = xtr.Item2;
            if(bUpdate)
            {
                // This runs after the await, so SetCount runs on the captured context, normally
                // the UI thread.
                foreach( var item in counts)
                {
                    item.Key.SetCount(item.Value);
                }
            }

            return counts;
        }
    }
}
