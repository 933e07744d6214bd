// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.ImportManager.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // SetImportedItemVisible: another version's marking of imported items (ILrdMediaDeviceNode.GetElement, CreateAndOpenDB, TREENODE/ASSETKIND criteria, PhotoList.SelectedRange exist nowhere); the list marks them when it reads a device (PhotoList.RefreshDevice), and its callers show or hide them with ChangeNonDisplayToImported (MainWindow.BackgroundTasks.cs).
        /// <summary>
        /// import中のサムネイルを表示する.
        /// </summary>
        /// <param name="bVisible">表示/非表示フラグ</param>
        private async void SetImportedItemVisible( bool bVisible )
        {
            //----------------------------------------------
            // Get current id.
            //----------------------------------------------
            var item = Sidebinding.treeview.Tree.SelectedItem as TreeNode;
            if( item == null )
            {
                return;
            }

            using( var dbelem = item.thisNode.GetElement() )
            using( var db = dbelem.CreateAndOpenDB() )
            using( var creator = db.GetAssetCriteriaCreator() )
            using( var cri0 = creator.TREENODE( new ILrdTreeNodePath( item.thisNode.GetURI() ) ) )
            using( var cri1 = creator.ASSETKIND( LrdAssetKind.Image ) )
            using( var criAnd = creator.And( cri0, cri1 ) )
            using( var ids = db.GetAssetIDs( criAnd, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY ) )
            {
                foreach( var id in ids )
                {
                    // The update runs at ApplicationIdle so marking many items does not block
                    // input handling.
                    Dispatcher.BeginInvoke( ( Action )delegate
                    {
                        var pl = GetCurrentPhotoList();
                        if( pl == null )
                        {
                            return;
                        }

                        var imgfile = pl.FindItem( id.id );
                        if( imgfile != null )
                        {
                            imgfile.checkItem = false;
                            imgfile.AlreadyImport = Visibility.Visible;
                        }
                    }, DispatcherPriority.ApplicationIdle );

                    // Yielding after each queued update lets the UI thread run between items
                    // instead of the loop queuing all of them at once.
                    await Task.Yield();
                }

                // This is queued after all per item updates at the same priority, so the counts
                // are computed once every mark has been applied.
                Dispatcher.BeginInvoke( ( Action )delegate
                {
                    var pl = GetCurrentPhotoList();
                    if( pl == null )
                    {
                        return;
                    }
                    CurrentPhotoListCheckedNumber = pl.CheckCount;
                    CurrentPhotoListSelectedNumber = pl.SelectedRange.Count();
                }, DispatcherPriority.ApplicationIdle );
            }
        }
    }
}
