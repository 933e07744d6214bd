// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.Upload.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // ContextMenu_mi_Click: another version's menu dispatcher (slide show, ICC/LUT, LrdProgramInfoTypeAssets … exist nowhere); no menu of this program names it.
        private async void ContextMenu_mi_Click(object sender, RoutedEventArgs e)
        {
            LrdMenuCommand sidebarctx = new LrdMenuCommand();
            // The sidebar is read once, before the await, so the elastic scrolling case acts on
            // the sidebar that was current when the menu was clicked.
            LrdConstant.LrdCurrentSideBar CurrentSideBar = (LrdConstant.LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];

            // A null or empty selection ends the handler before the menu's command name is read.
            Dictionary<string, LrdAssetID> item = await CreateSelectedItemDictironay(GetCommandTargetImageFile(sender, e));
            if (item == null || item.Count == 0)
                return;

            // A new command object is made for each click, and its handlers receive that same
            // object as their sender.
            ContextMenuName.ContextMenuCommand ctx = new ContextMenuName.ContextMenuCommand();
            ContextMenu ctxm = sender as ContextMenu;

            // The sender must be a ContextMenu whose DataContext is the command string. These
            // lines sit outside the try, so any other sender throws out of the handler.
            string cmd = (string)ctxm.DataContext;
            try
            {
                // Every case label is a Value field of a menu name constant, compared with cmd as
                // a string. A name that matches none of them falls to the default case and does
                // nothing.
                switch (cmd)
                {
                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_SLIDESHOW_START.Value:
                        // While the first slideshow toggle is disabled, the arguments carry null
                        // instead of the selection; the dynamic cast gives both arms of the
                        // conditional one type.
                        ctx.SlideShowClicked(ctx, new SlideShowEventArgs(!SlideShowToggle.IsEnabled ? (dynamic)null : item));
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.Tag_Command.Value:
                        ctx.RaisingFlagQuery(ctx, new ContextMenuName.ContextMenuEventArgs(item));
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_SLIDESHOW_START2.Value:
                        // This is the same as the first slideshow case, but it is gated by the
                        // second toggle.
                        ctx.SlideShowClicked(ctx, new SlideShowEventArgs(!SlideShowToggle2.IsEnabled ? (dynamic)null : item));
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_GOTO_NEXTASSET.Value:
                        // The four GoTo cases differ only in the CurrentIndexClick value passed:
                        // NEXT, PREVIOUS, FIRST or LAST.
                        ctx.SlideShow_GoTo(ctx, new SlideShowEventArgs(item), SideBarName.SideBarCommand.CurrentIndexClick.NEXT);
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_GOTO_PREVIOUSASSET.Value:
                        ctx.SlideShow_GoTo(ctx, new SlideShowEventArgs(item), SideBarName.SideBarCommand.CurrentIndexClick.PREVIOUS);
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_GOTO_FIRSTSELECTEDITEM.Value:
                        ctx.SlideShow_GoTo(ctx, new SlideShowEventArgs(item), SideBarName.SideBarCommand.CurrentIndexClick.FIRST);
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_GOTO_LASTSELECTEDITEM.Value:
                        ctx.SlideShow_GoTo(ctx, new SlideShowEventArgs(item), SideBarName.SideBarCommand.CurrentIndexClick.LAST);
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_IMCPROFILE_EMBEDDED.Value:
                        // The profile cases pass a profile kind string and a mode string.
                        // ICCPROFILE takes EMBEDDED, ASSIGN or CONVERT, and HSDPROFILE takes those
                        // three plus ICVT.
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "ICCPROFILE", "EMBEDDED");
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_IMCPROFILE_ASSIGN.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "ICCPROFILE", "ASSIGN");
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_IMCPROFILE_CONVERT.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "ICCPROFILE", "CONVERT");
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_LUTPROFILE_EMBEDDED.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "HSDPROFILE", "EMBEDDED");
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_LUTPROFILE_ASSIGN.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "HSDPROFILE", "ASSIGN");
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_LUTPROFILE_CONVERT.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "HSDPROFILE", "CONVERT");
                        break;

                    // This one label takes its constant from Days.LrdNameSpaceDefine instead of
                    // the longer namespace path used by the other cases.
                    case Days.LrdNameSpaceDefine.LrdConstantMenuName.View_LUTPROFILE_ICVT.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "HSDPROFILE", "ICVT");
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_PLACEMENT_ASSIGN_GPS.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "GPSPROFILE", "ASSIGN");

                        // The placement control is reached through dynamic, so its members are
                        // resolved only at run time. ASSIGN sets PLACEMENT_PLACEMENT to 2 and
                        // CLEAR sets it to 0; a missing member throws into the catch below.
                        dynamic reaspect = GetPlacementGPUControl(LrdGlobalData.GetInstance());
                        if (reaspect != null)
                            reaspect.GD.PLACEMENT_PLACEMENT = 2;
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_PLACEMENT_CONFIG_GPS.Value:
                        // Unlike the other metadata cases, the GPS config case passes a single
                        // string.
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), ".DAT");
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_PLACEMENT_CLEAR.Value:
                        ctx.SwitchingMetaData(ctx, new SlideShowEventArgs(item), "GPSPROFILE", "CLEAR");

                        // The CLEAR case looks up the placement control from GD, while the ASSIGN
                        // case passes LrdGlobalData.GetInstance().
                        dynamic reaspect2 = GetPlacementGPUControl(GD);
                        if (reaspect2 != null)
                            reaspect2.GD.PLACEMENT_PLACEMENT = 0;
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_UPLOAD_DIALOG.Value:
                        ctx.UploadClicked(ctx, new SlideShowEventArgs(item));
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.View_ELASTIC_SCROLLING.Value:
                        // The static elastic scrolling flag is flipped before it is read, so each
                        // click swaps between the two scroll setups below.
                        LrdGlobalData.ELASTIC_SCROLLING_TURN = !LrdGlobalData.ELASTIC_SCROLLING_TURN;
                        if (LrdGlobalData.ELASTIC_SCROLLING_TURN)
                        {
                            // With CanContentScroll false, WPF scrolls these viewers by pixels
                            // instead of by item. Vertical touch panning is turned on with a slow
                            // deceleration, and the off branch puts back item scrolling with
                            // panning off.
                            LrdSideBarScrollViewer.CanContentScroll = false;
                            LrdSideBarScrollViewer.PanningMode = PanningMode.VerticalOnly;
                            LrdSideBarScrollViewer.PanningDeceleration = 0.005;
                            _MainWrapPanel.LrdScrollViewer.CanContentScroll = false;
                        }
                        else
                        {
                            LrdSideBarScrollViewer.CanContentScroll = true;
                            LrdSideBarScrollViewer.PanningMode = PanningMode.None;
                            LrdSideBarScrollViewer.PanningDeceleration = 0.0d;
                            _MainWrapPanel.LrdScrollViewer.CanContentScroll = true;
                        }

                        // After the toggle, only the SHOW, SHOW2 and SHOW3 sidebars reset their
                        // scroll position and scroll unit.
                        switch (CurrentSideBar)
                        {
                            case LrdConstant.LrdCurrentSideBar.SHOW:
                            case LrdConstant.LrdCurrentSideBar.SHOW3:
                                {
                                    // ordinary_scroll ends as 15 × DPI_X when DPI_XY_MAX is above
                                    // 96 (a DPI_X of 1.25 gives 18, with the fraction cut off),
                                    // otherwise as 15 × 4 = 60. Elastic scrolling then replaces
                                    // either value with 6 × 8 = 48.
                                    int ordinary_scroll = 0;

                                    if (LrdGlobalData.WIN_OS_TYPE == "VISTA") ordinary_scroll = 80;

                                    // ordinary_scroll 80 or 64 or 60
                                    if (LrdGlobalData.DPI_XY_MAX > 96)

                                        ordinary_scroll = (int)(15.0 * (LrdGlobalData.DPI_X));
                                    else ordinary_scroll = (int)(15.0 * 4.0);

                                    string cmdstr = string.Empty;

                                    if (LrdGlobalData.ELASTIC_SCROLLING_TURN)
                                    {
                                        ordinary_scroll = (int)(6.0 * 8.0);
                                        cmdstr = "groups back";
                                    }
                                    else
                                    {
                                        cmdstr = "assets or groups";
                                    }

                                    // SHOW and SHOW3 share the calculation but reset different
                                    // viewers and panels: the first set for SHOW, the set ending
                                    // in 3 for SHOW3. Both put gDataTemplatePanelFirstIndex back
                                    // to 0.
                                    if (CurrentSideBar == LrdCurrentSideBar.SHOW)
                                    {
                                        LrdSideBarScrollViewer.ScrollToVerticalOffset(0);

                                        DataTemplateGridPanel.VerticalScrollOffset = 0;

                                        DataTemplateGridPanel.ScrollUnit = ordinary_scroll;

                                        GD[LrdGlobalConst.gDataTemplatePanelFirstIndex] = 0;
                                    }
                                    else if (CurrentSideBar == LrdCurrentSideBar.SHOW3)
                                    {
                                        LrdSideBarScrollViewer3.ScrollToVerticalOffset(0);

                                        DataTemplateGridPanel3.VerticalScrollOffset = 0;

                                        DataTemplateGridPanel3.ScrollUnit = ordinary_scroll;

                                        GD[LrdGlobalConst.gDataTemplatePanelFirstIndex] = 0;
                                    }

                                    // The trace names the scroll mode just chosen.
                                    Debug.WriteLine($"SHOW SideBar {cmdstr}");
                                }
                                break;
                            case LrdConstant.LrdCurrentSideBar.SHOW2:
                                {
                                    int ordinary_scroll = 0;

                                    if (LrdGlobalData.WIN_OS_TYPE == "VISTA") ordinary_scroll = 80;

                                    // ordinary_scroll 80 or 64 or 60
                                    if (LrdGlobalData.DPI_XY_MAX > 96)

                                        ordinary_scroll = (int)(15.0 * (LrdGlobalData.DPI_X));
                                    else ordinary_scroll = (int)(15.0 * 4.0);

                                    string cmdstr = string.Empty;

                                    if (LrdGlobalData.ELASTIC_SCROLLING_TURN)
                                    {
                                        ordinary_scroll = (int)(6.0 * 8.0);
                                        cmdstr = "hostvolumes back";
                                    }
                                    else
                                    {
                                        cmdstr = "listview_hostvolumes";
                                    }
                                    // SHOW2 also scrolls the list view's own viewer to the top.
                                    // Besides the first index, it resets LastFirstItemList to an
                                    // asset ID of 0.
                                    LrdSideBarScrollViewer2.ScrollToVerticalOffset(0);

                                    ListViewDataTemplateScrollViewer.ScrollToVerticalOffset(0);

                                    ListViewDataTemplateGridPanel.VerticalScrollOffset = 0;

                                    ListViewDataTemplateGridPanel.ScrollUnit = ordinary_scroll;

                                    GD[LrdGlobalConst.gDataTemplatePanelFirstIndex] = 0;

                                    GD[LrdGlobalConst.LastFirstItemList] = new LrdAssetID(0);

                                    Debug.WriteLine($"SHOW2 SideBar {cmdstr}");
                                }
                                break;
                            // For these sidebars, and for SECTION and any other value, the scroll
                            // viewer settings above still change, but no panel is reset.
                            case LrdConstant.LrdCurrentSideBar.EMPTY_THUMBNAIL_GENERATION_SIDEBAR:
                            case LrdConstant.LrdCurrentSideBar.EMPTY_THUMBNAIL_DOWNLOAD_SIDEBAR:
                            case LrdConstant.LrdCurrentSideBar.EMPTY_CACHE_GENERATION_SIDEBAR:
                            case LrdConstant.LrdCurrentSideBar.EMPTY_PLAY_GENERATION_SIDEBAR:
                            case LrdConstant.LrdCurrentSideBar.Null:
                                break;
                            case LrdConstant.LrdCurrentSideBar.SECTION:
                                break;
                            default:
                                break;
                        }
                        break;

                    case Days.LrdProgramInfoTypeAssets.Assets.LrdNameSpaceDefine.LrdConstantMenuName.New_SERVERSETTING.Value:
                        // The connection info read through _DB is handed to the dialog's CurrentDB
                        // before the dialog opens. ShowDialog blocks this handler until the modal
                        // window closes.
                        _DB rw = new _DB();
                        SettingWindow dialog = new SettingWindow();
                        dialog.CurrentDB.ConnectInfoUpdate(rw.ConnectInfoGetting());
                        dialog.ShowDialog();
                        break;

                    default:
                        break;
                }
            }
            catch
            {
                // An exception thrown by any case is swallowed here once the command name has been
                // written to the debug output.
                Debug.WriteLine($"Error is {cmd}");
            }
        }
    }
}
