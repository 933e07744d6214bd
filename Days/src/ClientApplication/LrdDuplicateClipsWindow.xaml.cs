/*
 * Dialog that collects duplicate-clip search options, saves them in the layout setting and, on OK,
 * builds and configures a search executor. win_loaded restores the three saved integers in
 * LayoutSetting.DuplicateClips into the radio buttons and checkboxes, and Window_Closed writes the
 * current choices back with the same bit layout. OKButton_Click cancels any earlier executor and
 * creates a new one with a Dupsearch_Notify registered as its progress updater. It then turns the
 * controls into a search type, a criteria bit mask and an asset filter, and closes the dialog with
 * a true result. The executor and notifier are static, so they outlive the window; Executor and
 * Notify expose them, and ExeDispose releases both.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Days.LrdGlobalDataName;
using Days.LrdConstant;
using Days.Properties;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdDuplicateClipsWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdDuplicateClipsWindow : Window
    {
        /// <summary>
        /// Static so the running search survives the dialog closing, and a later OK can cancel it
        /// before replacing it.
        /// </summary>
        private static ILrdDuplicateSearchExecutor Exe = null;
        private static Dupsearch_Notify DupNotify;

        public LrdDuplicateClipsWindow()
        {
            InitializeComponent();
        }

        public ILrdDuplicateSearchExecutor Executor
        {
            get { return Exe; }
        }

        private void win_loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                // Lets the user drag the window by pressing on ResGrid.
                ResGrid.MouseLeftButtonDown += delegate(object s, MouseButtonEventArgs args) { DragMove(); };

                LrdGlobalData gd = LrdGlobalData.GetInstance();
                // The catalog choice is offered only when an album or album bin is the current
                // sidebar.
                CatalogRadio.IsEnabled = true;
                if (((LrdCurrentSideBar)gd[LrdGlobalConst.CurrentSideBar] != LrdCurrentSideBar.AlbumBin)
                    && ((LrdCurrentSideBar)gd[LrdGlobalConst.CurrentSideBar] != LrdCurrentSideBar.Album))
                {
                    CatalogRadio.IsEnabled = false;
                }

                // Declared outside the lookup so the restore step below can fall back to All clips
                // when neither an album nor a smart catalog is active.
                LrdAlbumID albumid = null;
                LrdSmartCatalogID smartcatalogid = null;
                {
                    albumid = gd[LrdGlobalConst.LbName_ActiveAlbumID] as LrdAlbumID;
                    if (albumid != null)
                    {
                        using (var alb = gd.DB.GetAlbum(albumid))
                        {
                            if (alb != null)
                            {
                                var albumName = alb.GetName();
                                CatalogRadio.Content = Days.Properties.Resources.RES_v07_strSelectedCatalog + " ( " + albumName + " )";

                            }
                        }
                    }
                    // Checked after the album, so when both IDs are set the radio label shows the
                    // smart catalog name.
                    smartcatalogid = gd[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;
                    if (smartcatalogid != null)
                    {
                        using (var smartcatalog = gd.DB.GetSmartCatalog(smartcatalogid))
                        {
                            if (smartcatalog != null)
                            {
                                var albumName = smartcatalog.GetName();
                                CatalogRadio.Content = Days.Properties.Resources.RES_v07_strSelectedCatalog + " ( " + albumName + " )";
                            }
                        }
                    }
                }


                {
                    Days.LrdGlobalDataName.LayoutSetting l = LrdGlobalData.GetInstance()[LrdGlobalConst.LayoutSetting] as LayoutSetting;
                    if (l != null)
                    {
                        // Expects exactly three entries: [0] search mode, [1] match-criteria flags
                        // and [2] search-scope flags. Any other shape keeps the XAML defaults.
                        int[] dupset = l.DuplicateClips;
                        if ((dupset == null) || (dupset.Count() != 3))
                        {
                            return;
                        }
                        
                        var matchsetting = dupset[0];
                        if (matchsetting == (int)0)
                        {
                            MatchSearchRadio.IsChecked = true;
                        }
                        else
                        {
                            LibrarySearchRadio.IsChecked = true;
                        }

                        // Bits are 1 name, 2 size, 4 modified date/time and 8 unique ID; for
                        // example, 11 checks name, size and unique ID.
                        var objectsetting = dupset[1];
                        if ((objectsetting & 1) > 0)
                        {
                            FileNameCheck.IsChecked = true;
                        }
                        if ((objectsetting & 2) > 0)
                        {
                            FileSizeCheck.IsChecked = true;
                        }
                        if ((objectsetting & 8) > 0)
                        {
                            UniqueIDCheck.IsChecked = true;
                        }
                        if ((objectsetting & 4) > 0)
                        {
                            ModifieddatetimeCheck.IsChecked = true;
                        }

                        var searchinsetting = dupset[2];
                        
                        // 4096 is independent of the scope bits, so 4097 restores both Hidden
                        // clips and Favorites.
                        if ((searchinsetting & 4096) > 0)
                        {
                            HiddenClips.IsChecked = true;
                        }

                        if ((searchinsetting & 1) > 0)
                        {
                            FavoritesRadio.IsChecked = true;
                        }
                        else if ((searchinsetting & 2) > 0)
                        {

                            // A saved catalog scope is used only if a catalog is active now;
                            // otherwise it falls back to All clips.
                            if ((albumid != null) || (smartcatalogid != null))
                                CatalogRadio.IsChecked = true;
                            else
                            {
                                AllClipRadio.IsChecked = true;
                            }
                        }
                        else
                        {
                            AllClipRadio.IsChecked = true;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /*-------------------------------------------------------------------
        *
        * Name		:: ExeDispose
        *
        *------------------------------------------------------------------*/
        internal void ExeDispose()
        {
            // Disposes the executor before its notifier, then clears both static references so the
            // next OK starts fresh.
            try
            {
                if (null != Exe)
                {
                    Exe.Dispose();
                }

                if (null != DupNotify)
                {
                    DupNotify.Dispose();
                }

                Exe = null;
                DupNotify = null;
            }
            catch (System.ObjectDisposedException)
            {
                ;
            }
            catch (System.NullReferenceException)
            {
                ;
            }
        }

        public Dupsearch_Notify Notify
        {
            get { return DupNotify; }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            LrdGlobalData gd = LrdGlobalData.GetInstance();
            try
            {
                // Cancels a search left from an earlier OK before a new executor replaces it; an
                // executor that is already disposed is ignored.
                if (null != Exe)
                {
                    Exe.Cancel();
                    Exe = null;
                }
            }
            catch (System.ObjectDisposedException)
            {
                ;
            }
            Exe = DaysCore.GetDuplicateSearchExecutor(gd.DB);
            // Owner may not be a MainWindow; in that case the notifier gets null and its Update
            // returns early.
            DupNotify = new Dupsearch_Notify(Exe, Owner as MainWindow);
            Exe.SetProgressUpdater(DupNotify);

            
            // AllMatch unless the library option is chosen.
            ILrdDuplicateSearchExecutor.SearchType st = ILrdDuplicateSearchExecutor.SearchType.AllMatch;
            if ((bool)LibrarySearchRadio.IsChecked)
            {
                st = ILrdDuplicateSearchExecutor.SearchType.Library;
            }

            // Uses the same bit values as the saved dupset[1]: name 0x01, size 0x02, modified 0x04
            // and unique ID 0x08, so name plus modified gives 0x05.
            uint type = 0x0;
            if ((bool)FileNameCheck.IsChecked)
            {
                type |= 0x01;
            }

            if ((bool)FileSizeCheck.IsChecked)
            {
                type |= 0x02;
            }

            if ((bool)ModifieddatetimeCheck.IsChecked)
            {
                type |= 0x04;
            }

            if ((bool)UniqueIDCheck.IsChecked)
            {
                type |= 0x08;
            }

            Exe.SetSearchType(st, type);

            // favb narrows the scope to favorites, an album or a smart catalog, and stays null for
            // All clips; nonvisible decides whether hidden clips are included.
            ILrdAssetCriteria favb = null;
            ILrdAssetCriteria nonvisible = null;
            try
            {
                using (var acc = gd.DB.GetAssetCriteriaCreator())
                {
                    var album = gd[LrdGlobalConst.LbName_ActiveAlbumID] as LrdAlbumID;

                    if (FavoritesRadio.IsChecked == true)
                    {
                        favb = acc.Favorite((uint)AssetFavoriteFilterType.FavoriteFilterList.FAVORITE, true);
                    }
                    else if (CatalogRadio.IsChecked == true)
                    {
                        // The active album takes precedence over a smart catalog here, while the
                        // label set in win_loaded shows the smart catalog when both are set.
                        if (album != null)
                        {
                            favb = acc.AlbumID(album);
                        }
                        else
                        {
                            var smartcatalogid = gd[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;
                            if (smartcatalogid != null)
                            {
                                using (var smartcatalog = gd.DB.GetSmartCatalog(smartcatalogid))
                                {
                                    favb = smartcatalog.GetAssetCriteria();
                                }
                            }
                        }
                    }

                    // When Hidden clips is unchecked, only displayed assets are kept; otherwise
                    // acc.Search is called with an empty argument.
                    nonvisible = HiddenClips.IsChecked == false
                        ? acc.NonDisplayFilter(ILrdAssetCriteriaCreator.NonDisplayFilterType.DISPLAY)
                        : acc.Search("");

                    // With no scope, the visibility criterion alone becomes the target. Otherwise
                    // both are combined with And, and the combined criterion is disposed right
                    // after being set.
                    if (null == favb)
                    {
                        Exe.SetSearchTarget(nonvisible);
                    }
                    else
                    {
                        using (var criteria = acc.And(favb, nonvisible))
                        {
                            Exe.SetSearchTarget(criteria);
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Both source criteria are disposed whatever happened above, after SetSearchTarget
                // has received them or their combination.
                if (null != favb)
                {
                    favb.Dispose();
                }
                if (null != nonvisible)
                {
                    nonvisible.Dispose();
                }
            }

            // Setting DialogResult closes the dialog and reports true to the ShowDialog caller,
            // even if building the target failed and the error was swallowed.
            DialogResult = true;
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            try
            {
                Days.LrdGlobalDataName.LayoutSetting l = LrdGlobalData.GetInstance()[LrdGlobalConst.LayoutSetting] as LayoutSetting;

                if (l != null)
                {
                    // Writes into the array held by LayoutSetting, so the next win_loaded sees the
                    // change without the property being reassigned.
                    int[] dupset = l.DuplicateClips;

                    if ((bool) MatchSearchRadio.IsChecked)
                    {
                        dupset[0] = (int) 0;
                    }
                    else
                    {
                        dupset[0] = (int)1;
                    }


                    int setting = 0;
                    if ((bool) FileNameCheck.IsChecked)
                    {
                        setting |= 1;
                    }
                    if ((bool) FileSizeCheck.IsChecked)
                    {
                        setting |= 2;
                    }
                    if ((bool) UniqueIDCheck.IsChecked)
                    {
                        setting |= 8;
                    }
                    if ((bool)ModifieddatetimeCheck.IsChecked)
                    {
                        setting |= 4;
                    }
                    dupset[1] = setting;

                    int SearchInSetting = 0;
                    // Hidden clips and the scope are packed into one integer; for example,
                    // Favorites with hidden clips stores 4097.
                    if ((bool)HiddenClips.IsChecked)
                    {
                        SearchInSetting |= 4096;
                    }
                    if ((bool)AllClipRadio.IsChecked)
                    {
                       SearchInSetting |= 0;
                    }
                    else if ((bool)FavoritesRadio.IsChecked)
                    {
                        SearchInSetting |= 1;
                    }
                    else if ((bool)CatalogRadio.IsChecked)
                    {
                        SearchInSetting |= 2;
                    }

                    dupset[2] = SearchInSetting;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// WPF toggles IsChecked before Click fires. If no checkbox in the group is left checked,
        /// the one just cleared is checked again, so at least one match criterion stays selected.
        /// </summary>
        private void libtype_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var chks = SeachModeGridinside.Children.OfType<CheckBox>();

                if (chks.FirstOrDefault(p => p.IsChecked == true) != null)
                    return;

                CheckBox chk = sender as CheckBox;
                chk.IsChecked = true;
            }
            catch (System.NullReferenceException)
            {
                ;
            }
        }
    }
}
