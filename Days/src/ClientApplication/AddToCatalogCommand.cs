/*
 * Undoable command that adds a set of assets to one album in the global database, removes them
 * again on undo and adds them back on redo. invoke must run first, because it stores the assets
 * the album actually accepted in add_assets, which undo needs. Undo and redo pass the asset sets
 * back and forth: each keeps the vector returned by the database call so the other can reverse it.
 * Both report the album through the SetNumberOfAssetUpdate callback and adjust thumbnail state in
 * the main window.
 */
using System;
using System.Collections.Generic;

using Days.LrdConstant;
using Days.LrdGlobalDataName;

namespace Days.ClientApplication
{
    #region Album
    public class AddToCatalogCommand : IUnRedoCommand, System.IDisposable
    {
        /// <summary>
        /// Called with the album ID after undo or redo has changed that album's assets.
        /// </summary>
        public delegate void SetNumberOfAssetUpdateHandler(LrdAlbumID id);

        public SetNumberOfAssetUpdateHandler SetNumberOfAssetUpdate;
        /// <summary>
        /// At first the assets to add; after undo it holds what RemoveAssets returned, which redo
        /// then adds again.
        /// </summary>
        ILrdAssetIDVector album_asset_vec;
        LrdAlbumID album_id;
        /// <summary>
        /// Assets that AddAssets reported as added; null until invoke or redo has run, so undo
        /// returns false before then.
        /// </summary>
        ILrdAssetIDVector add_assets;
        private bool disposed = false;
        /// <summary>
        /// Builds new vector and ID objects from the arguments; Dispose(bool) disposes these, not
        /// the caller's objects.
        /// </summary>
        public AddToCatalogCommand(ILrdAssetIDVector vec, LrdAlbumID id, SetNumberOfAssetUpdateHandler handle)
        {
            album_asset_vec = new ILrdAssetIDVector(vec);
            album_id = new LrdAlbumID(id.id);
            SetNumberOfAssetUpdate = handle;
        }

        /// <summary>
        /// Returns true only when AddAssets reports at least one asset added; an empty or null
        /// input vector returns false without opening the album.
        /// </summary>
        public bool invoke()
        {
            if ((album_id != null) && (album_asset_vec != null) && (album_asset_vec.Count > 0))
            {
                using (ILrdAssetAlbum album = LrdGlobalData.GetInstance().DB.GetAlbum(album_id))
                {
                    add_assets = album.AddAssets(album_asset_vec);
                    if (add_assets.Count == 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public bool undo()
        {
            var lrd_gd = LrdGlobalData.GetInstance();
            if ((album_id != null) && (add_assets!= null))
            {
                using (ILrdAssetAlbum album = lrd_gd.DB.GetAlbum(album_id))
                {
                    // The old vector is disposed before being replaced by the removed set, which
                    // redo will add back.
                    if (album_asset_vec != null)
                        album_asset_vec.Dispose();
                    album_asset_vec = album.RemoveAssets(add_assets);
                    if (SetNumberOfAssetUpdate != null)
                    {
                        SetNumberOfAssetUpdate(album_id);
                    }


                    // If the album sidebar is showing this very album, the removed items are also
                    // taken out of the visible list.
                    if ((LrdCurrentSideBar)lrd_gd[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.Album)
                    {
                        LrdAlbumID id = lrd_gd[LrdGlobalConst.LbName_ActiveAlbumID] as LrdAlbumID;
                        if (id == null || id != album_id) return true;
                        Commnad.LrdMenuCommand lrdMenuCommand = new Commnad.LrdMenuCommand();
                        var mw = System.Windows.Application.Current.MainWindow as MainWindow;
                        if (mw == null) return true;
                        lrdMenuCommand.removeFromListAction(lrd_gd.PL.FindItem(album_asset_vec), lrdMenuCommand, mw);
                    }
                    
                    // Outside the file-system view, the items just removed have their album marker
                    // hidden.
                    if ((LrdCurrentSideBar)lrd_gd[LrdGlobalConst.CurrentSideBar] != LrdCurrentSideBar.FileSystem)
                    {
                        List<LrdImageItem.ImageFile> lists = lrd_gd.PL.FindItem(add_assets);
                        lists.ForEach(p => p.HasAlbum = System.Windows.Visibility.Collapsed);
                    }
                    return true;
                }
            }
            return false;
        }
        public bool redo()
        {
            var lrd_gd = LrdGlobalData.GetInstance();
            if ((album_id != null) && (album_asset_vec != null))
            {
                using (ILrdAssetAlbum album = lrd_gd.DB.GetAlbum(album_id))
                {
                    // The previous added set is disposed before AddAssets replaces it.
                    if (add_assets != null)
                        add_assets.Dispose();
                    add_assets = album.AddAssets(album_asset_vec);
                    if (SetNumberOfAssetUpdate != null)
                    {
                        SetNumberOfAssetUpdate(album_id);
                    }
                    
                    // 画像追加後
                    if ((LrdCurrentSideBar)lrd_gd[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.Album)
                    {
                        LrdAlbumID id = lrd_gd[LrdGlobalConst.LbName_ActiveAlbumID] as LrdAlbumID;
                        if (id == null || id != album_id) return true;
                        Commnad.LrdMenuCommand lrdMenuCommand = new Commnad.LrdMenuCommand();
                        var mw = System.Windows.Application.Current.MainWindow as MainWindow;
                        if (mw == null) return true;
                        // Refreshes the thumbnail view only when this album is the one currently
                        // shown.
                        mw.UpdateThumbnailViewAddSearch();
                    }
                    if ((LrdCurrentSideBar)lrd_gd[LrdGlobalConst.CurrentSideBar] != LrdCurrentSideBar.FileSystem)
                    {
                        List<LrdImageItem.ImageFile> lists = lrd_gd.PL.FindItem(album_asset_vec);
                        // Marks the re-added items as belonging to an album again, the reverse of
                        // undo.
                        lists.ForEach(p => p.HasAlbum = System.Windows.Visibility.Visible);
                    }
                    return true;
                }
            }
            return false;
        }
        #region destructor
        public void dispose()
        {
            Dispose();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// SetNumberOfAssetUpdate is cleared on every call, but the owned objects are disposed only
        /// once, guarded by disposed. An ObjectDisposedException from one of them is caught and
        /// logged, and disposed then stays false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                SetNumberOfAssetUpdate = null;
                if (!this.disposed)
                {
                    if (disposing)
                    {
                        if (album_asset_vec != null)
                            album_asset_vec.Dispose();

                        if (album_id != null)
                            album_id.Dispose();

                        if (add_assets != null)
                            add_assets.Dispose();
                    }

                    this.disposed = true;
                }
            }
            catch (ObjectDisposedException)
            {
                System.Console.WriteLine("Dispose Error!");
            }
        }
        #endregion
    }

    #endregion
}
