/*
 * Refreshes the window's displayed text after a culture change, step by step: the sidebar menus,
 * the main panel's culture, an open smart search view, the core language, the tree view, the map
 * view's media type, the selected thumbnail's properties and the pending operation's name. The two
 * GetText overloads return the name of an album or a smart catalog. The whole refresh sits in one
 * try block whose catch clauses drop every exception, so a failing step ends the refresh there and
 * nothing reaches the caller.
 */
using Days.JalveRio;
using Days.LrdGlobalDataName;
using Days.Properties;
using Microsoft.WindowsAPICodePack.Dialogs;
using Days.LrdConstant;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;



namespace Days.ClientApplication
{
    public partial class MainWindow : Window
    {

        private string GetText(ILrdAssetAlbum album)
        {
            return album.GetName();
        }
        private string GetText(ILrdAssetSmartCatalog album)
        {
            return album.GetName();
        }

        private async void RefreshAll_Language(CultureInfo cutl)
        {
            try
            {
                // Each sidebar menu refreshes its strings only when it is set; unset menus are
                // skipped.
                if (Sidebinding.allmenu != null)
                {
                    Sidebinding.allmenu.UpdateString();
                }

                if (Sidebinding.favoritemenu != null)
                {
                    Sidebinding.favoritemenu.UpdateString();
                }
                if (Sidebinding.trashmenu != null)
                {
                    Sidebinding.trashmenu.UpdateString();
                }
                if(Sidebinding.offline != null)
                {
                    Sidebinding.offline.UpdateString();
                }
                if(Sidebinding.duplicate != null)
                {
                    Sidebinding.duplicate.UpdateString();
                }

                this.pmain.SetCulture(cutl);

                if (CheckOpenedSmartSearchBar(LrdViewRowDefine.SmartSearchBar))
                {
                    this.SetSmartView(null, null);
                }

                // The core language change runs on a pool thread and is awaited before the tree
                // view is rebuilt, so the rebuild comes after the core change.
                await GD.TaskStart(Task.Run(() =>
                {
                    DaysCore.LrdCoreChangeLanguage(cutl.ToString());
                }), String.Empty);

                if (Sidebinding.treeview != null)
                {
                    // The old tree is cleared and disposed first, so MakeTreeView
                    // builds into an empty tree.
                    Sidebinding.treeview.ClearDispose();

                    MakeTreeView();
                }

                // The GD value stored under CurrentView is cast to LrdViewMode; the media type is
                // re-notified only in map view and only when GD.PL is set.
                if ((LrdViewMode)GD[LrdGlobalConst.CurrentView] == LrdViewMode.KEMapView)
                {
                    if (GD.PL != null)
                        GD.PL.NotifyMediaType();
                }

                var ids = GetCurrentSelectedAssetIDs();
                // The IDs are only tested for null; the properties are reloaded from the current
                // list box, not from these IDs.
                if (ids != null)
                {
                    this.ClickedThumbnailProp(GetCurrentListBox(), null);                
                }
                if( oTask != null )
                {
                    // Only the operation returned by PeekLrdOperation is renamed, and only when
                    // one is returned.
                    var lrdop = oTask.PeekLrdOperation();
                    if (lrdop != null)
                    {
                        lrdop.SetOperaionName(Properties.Resources.RES_v03_strRegister);
                    }
                }
                // When ap.bInitCulture is set, the value stored under LG is reset to All and the
                // thumbnails are updated.
                if (ap.bInitCulture)
                {
                    GD[LrdGlobalConst.LG] = LrdCurrentSideBar.All;
                    UpdateThumbnail.Update();
                }
            }
            catch (AggregateException)
            {
            }
            catch (ApplicationException)
            {
            }
            catch (NullReferenceException)
            {
            }
            catch (AccessViolationException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch
            {
            }
        }        
    }    
}
