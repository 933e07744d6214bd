/*
 * Sets up a context menu each time it opens, from a tuple stored in the menu's Tag: a full-screen
 * flag, the selected assets keyed by string, and whether to offer multi-selection. The opened
 * handler stores the asset dictionary in the Tag field, then sets item visibility and headers. It
 * asks the database whether any selected asset came from the file-import plugin, and if so
 * disables the delete item. The multi-select click toggles the main window's selection mode, and
 * the header shown for that item changes at the next opening.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Days.LrdGlobalDataName;

namespace Days.ClientApplication
{
    public partial class LrdContextTrashboxR : ResourceDictionary
    {
        /// <summary>
        /// Shared instance; its DB member answers the import-origin query when the menu opens.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        internal bool FullScreenMode;
        ContextMenu CMenu;
        /// <summary>
        /// Holds Item2 of the menu's tuple; GetDeleteFileMenuHeader reads it, so it must be set by
        /// the opened handler first.
        /// </summary>
        object Tag = null;

        private void ContextMenu_Opened_normal(object sender, RoutedEventArgs e)
        {
            CMenu = sender as ContextMenu;
            try     //null 방어
            {
                // If the menu's Tag is not exactly this tuple type, res is null and the next line
                // throws a NullReferenceException, which is caught below and skips all item setup.
                Tuple<bool, Dictionary<string, LrdAssetID>, bool> res = CMenu.Tag as Tuple<bool, Dictionary<string, LrdAssetID>, bool>;
                Tag = res.Item2;

                FullScreenMode = res.Item1;

                if (res.Item3)
                {
                    SelectMulti.Visibility = Visibility.Visible;
                    // Returning here also skips the preview header, the delete item setup and the
                    // opacity reset further down.
                    if (System.Windows.Application.Current == null)
                    {
                        return;
                    }

                    MainWindow win = System.Windows.Application.Current.MainWindow as MainWindow;
                    if (win != null)
                    {
                        if (win.IsMultiSelection)
                        {
                            SelectMulti.Header = Days.Properties.Resources.RES_v03_strModeTouchSelectionRelease;
                        }
                        else
                        {
                            SelectMulti.Header = Days.Properties.Resources.RES_v03_strModeTouchSelection;
                        }
                    }
                }
                else
                {
                    SelectMulti.Visibility = Visibility.Collapsed;
                }

                if (FullScreenMode)
                    SettingButton1.Header = Days.Properties.Resources.RES_strEndPreview;
                else
                    SettingButton1.Header = Days.Properties.Resources.RES_strdoPreview;

                // 원본 가져오기는 제한사항이 있으므로, DeleteFileMenu.Header의 스트링 값을 정한 후 원본 가져오기 가능한 사항을 파악하여
                // 별개의 DeleteFileMenu.IsEnabled false 옵션을 체크해준다.
                DeleteFileMenu.Header = GetDeleteFileMenuHeader();
                // Re-enabled on every opening, because an earlier opening may have disabled it.
                DeleteFileMenu.IsEnabled = true;

                Dictionary<string, LrdAssetID> selAF = Tag as Dictionary<string, LrdAssetID>;

                // An empty selection skips the database query, so the delete item stays enabled.
                if (selAF.Select(p => p.Value).Count() > 0)
                {
                    using (ILrdAssetIDVector selIDs = new ILrdAssetIDVector(selAF.Select(p => p.Value).ToArray()))
                    {
                        //원본 가져오기 플러그인에서 가져온 파일의 경우만 비활성화한다.
                        bool isImportFilePluginProc = GD.DB.IsIncludeImportProcessType(selIDs, ILrdImportLog.LrdImportLogProcessType.IMPORT_FILE_PLUGIN);

                        if (isImportFilePluginProc)
                        {
                            DeleteFileMenu.IsEnabled = false;
                        }
                    }
                }
            }
            catch (NullReferenceException) { }
            catch (ILrdCoreException) { }

            // Runs after either catch, so the menu still becomes fully opaque after a failure.
            if (CMenu != null)
            {
                CMenu.Opacity = 1.0;
            }
        }

        private string GetDeleteFileMenuHeader()
        {
            Dictionary<string, LrdAssetID> selAF = Tag as Dictionary<string, LrdAssetID>;
            int dataCount = 0;
            int albumCount = 0;

            // A null dictionary throws here, and the opened handler catches it.
            dataCount = selAF.Count;

            // albumCount is never changed from zero, so only the last branch runs: with 3 selected
            // assets, dataCount is 3, albumCount is 0, and the plain file-delete header is
            // returned.
            if (0 < albumCount && 0 < dataCount)
            {
                return Days.Properties.Resources.RES_v03_strDeleteFileAndAlbum;
            }
            else if (0 < albumCount)
            {
                return Days.Properties.Resources.RES_v03_strDeleteAlbum;
            }
            else
            {
                return Days.Properties.Resources.RES_v03_strDeleteFile;
            }
        }

        private void SelectMutlClipClick(object sender, RoutedEventArgs e)
        {
            if (System.Windows.Application.Current == null)
            {
                return;
            }

            MainWindow win = System.Windows.Application.Current.MainWindow as MainWindow;
            if (win == null)
            {
                return;
            }
            
            // Flips the window's mode; the menu's header reflects the new mode only when it next
            // opens.
            if (!win.IsMultiSelection) { win.SetSelectionMode(true); }
            else { win.SetSelectionMode(false); };
        }
    }
}
