/*
 * Opens, closes or refills the smart search bar above the thumbnail view in the main window. One
 * handler toggles it: when the bar is open and no catalog is being shown, it copies the chosen
 * asset types back into the Movies, Photos and Audios check boxes and refreshes the thumbnails.
 * Otherwise it grows the bar's grid row to 215 and fills SmartSearch with LrdSmartSearchControl
 * rows. Those rows are either a fixed default set chosen by the current side bar, or are rebuilt
 * from the criteria stored for a smart catalog read through GD.DB. Asset types travel as a bit
 * mask where 1 is photos, 2 is movies and 4 is audio.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shell;
using System.Windows.Threading;
using System.Windows.Interop;
using Days.JalveRio;

using static Days.LrdConstant.LrdGlobalConst;


using Microsoft.Win32;

using System.Runtime.CompilerServices;

using Days.LrdConstant;


namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {

        #region SmartSearch
        /// <summary>
        /// Serves both button clicks and calls that pass an LrdSmartCatalogID as sender. A catalog
        /// ID sender never closes the bar and always ends up loading a stored catalog. A Button
        /// sender outside the Search side bar gets the default rows instead.
        /// </summary>
        async private void SetSmartView(object sender, RoutedEventArgs e) {
            // The handler does no work while the import bar row has any height.
            if( ThumbnailViewPane.RowDefinitions[(int)LrdViewRowDefine.ImportBar].ActualHeight > 0 ) return;
            ClearSearchItem();
            // The register button and both labels start visible, and the branches below hide them
            // case by case.
            SmartRegister.Visibility = Visibility.Visible;
            CatalogText.Visibility = Visibility.Visible;
            PresetText.Visibility = Visibility.Visible;
            // When a catalog ID is the sender, only the register button is hidden and the two
            // labels stay visible.
            if (sender is LrdSmartCatalogID) {
                SmartRegister.Visibility = Visibility.Collapsed;
            } else {
                if( GD[LrdGlobalConst.CurrentSideBar] != null ) {
                    // In the BACKUP, FileSystem and NTRANS_LEARN side bars, the register button
                    // and both labels are hidden. The null check keeps these comparisons from
                    // running before a side bar has been recorded.
                    if( CurrentSideBarItem == LrdCurrentSideBar.BACKUP || CurrentSideBarItem == LrdCurrentSideBar.FileSystem ||  CurrentSideBarItem == LrdCurrentSideBar.NTRANS_LEARN) {
                        SmartRegister.Visibility = Visibility.Collapsed;
                        CatalogText.Visibility = Visibility.Collapsed;
                        PresetText.Visibility = Visibility.Collapsed;
                    }
                }
            }
            // This is the toggle rule: an open smart bar is closed by a click, but a catalog ID
            // sender always falls to the else branch so the bar is refilled rather than closed.
            if (CheckOpenedSmartSearchBar(LrdViewRowDefine.SmartSearchBar) && (sender is LrdSmartCatalogID) == false) {
                DisableChangeType(Visibility.Visible);

                // The bit mask is read before CloseSearchBar runs and then spread over the three
                // check boxes. For example, a mask of 5 (1 | 4) checks Photos and Audios and
                // unchecks Movies.
                int nowAssetType = LrdSmartSearchControl.GetSelectedAssetType();
                CloseSearchBar(false);
                // InitView is set false before each check box is changed and becomes true again
                // only after all three are set, just before the single explicit thumbnail update.
                InitView = false;
                if ((nowAssetType & 2) > 0) {
                    ShowMovies.IsChecked = true;
                } else {
                    ShowMovies.IsChecked = false;
                }
                InitView = false;
                if ((nowAssetType & 1) > 0) {
                    ShowPhotos.IsChecked = true;
                } else {
                    ShowPhotos.IsChecked = false;
                }
                InitView = false;
                if ((nowAssetType & 4) > 0) {
                    ShowAudios.IsChecked = true;
                } else {
                    ShowAudios.IsChecked = false;
                }
                InitView = true;

                this.updateThumbnailVideoPhotos();
                ResetViewScrollPosition();
            } else {
                // Captures the current asset filter bit mask, which is used below to preselect the
                // Type row with the same bits (2 movies, 1 photos, 4 audio).
                current_show_state = (int)GD[LrdGlobalConst.SELECTED_ASSET_CRITERIA];
                // The import history bar is closed first, so it is not left open beside the smart
                // bar.
                if (CheckOpenedSmartSearchBar(LrdViewRowDefine.ImportSearchBar)) {
                    OpenCloseImportHistorySearchBar(false);
                }
                SmartRegister.IsEnabled = true;
                // This mirrors the Visible call made on the closing path.
                DisableChangeType(Visibility.Hidden);
                // Grows the smart bar row from its present height to 215. The same 215 is stored
                // as SEARCH_BAR_CLOSING_HEIGHT in both fill paths below.
                ApplyGridLengthh(ThumbnailViewPane, ThumbnailViewPane.RowDefinitions[(int)LrdViewRowDefine.SmartSearchBar].ActualHeight, 215, (int)LrdViewRowDefine.SmartSearchBar);
                // Default rows are built only for a Button click outside the Search side bar.
                // Everything else, including clicks in the Search side bar and catalog ID senders,
                // loads a stored smart catalog.
                if (sender is Button && (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] != LrdCurrentSideBar.Search) {
                    // SetUpdateStop is paired with ResetUpdateStop in the finally block, so
                    // updates resume even when building a row throws.
                    LrdSmartSearchControl.SetUpdateStop();
                    try {
                        // The camera gear side bar gets only Maker and Model rows and hides the
                        // labels and the register button. Every other side bar gets Type, Maker,
                        // Model and Tags rows, all tied to catalog ID 0.
                        if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.CAMERA_GEAR) {
                            
                            LrdSmartSearchControl smartSearchMaker = new LrdSmartSearchControl(this.SmartSearch, Days.Properties.Resources.RES_strMaker, 0);
                            smartSearchMaker.SideVisible = Visibility.Collapsed;
                            LrdSmartSearchControl smartSearchModel = new LrdSmartSearchControl(this.SmartSearch, Days.Properties.Resources.RES_strModel, 0);
                            // Only the last row created has SideVisible set to Visible; here that
                            // row is Model.
                            smartSearchModel.SideVisible = Visibility.Visible;
                            CatalogText.Visibility = Visibility.Hidden;
                            PresetText.Visibility = Visibility.Hidden;
                            SmartRegister.Visibility = Visibility.Hidden;
                        } else {
                            // The Type row is preselected from current_show_state. For example, a
                            // state of 3 adds Video and then Image, but not AUDIO.
                            LrdSmartSearchControl smartSearchType = new LrdSmartSearchControl(this.SmartSearch, Days.Properties.Resources.RES_v03_strType, 0);
                            using (LrdAssetTypeVector type = new LrdAssetTypeVector()) {
                                if ((current_show_state & 2) > 0) {
                                    type.Add(LrdAssetType.Video);
                                }
                                if ((current_show_state & 1) > 0) {
                                    type.Add(LrdAssetType.Image);
                                }
                                if ((current_show_state & 4) > 0) {
                                    type.Add(LrdAssetType.AUDIO);
                                }
                                smartSearchType.SetAssetType(type);
                                smartSearchType.SideVisible = Visibility.Collapsed;
                            }
                            LrdSmartSearchControl smartSearchMaker = new LrdSmartSearchControl(this.SmartSearch, Days.Properties.Resources.RES_strMaker, 0);
                            smartSearchMaker.SideVisible = Visibility.Collapsed;
                            LrdSmartSearchControl smartSearchModel = new LrdSmartSearchControl(this.SmartSearch, Days.Properties.Resources.RES_strModel, 0);
                            smartSearchModel.SideVisible = Visibility.Collapsed;
                            LrdSmartSearchControl smartSearchTag = new LrdSmartSearchControl(this.SmartSearch, Days.Properties.Resources.RES_strTags, 0);
                            // Tags is the last default row, so it is the only one that shows its
                            // side element.
                            smartSearchTag.SideVisible = Visibility.Visible;
                        }
                        // This is stored inside the try, so if a row constructor throws one of the
                        // caught exceptions, the closing height is not recorded.
                        GD[LrdGlobalConst.SEARCH_BAR_CLOSING_HEIGHT] = 215f;
                    } catch (ILrdCoreException) {
                    } catch (NullReferenceException) {
                    } catch(InvalidOperationException){
                    } finally {
                        LrdSmartSearchControl.ResetUpdateStop();
                    }
                    // No catalog name applies to the default rows, so the preset label text is
                    // emptied.
                    PresetText.Text = string.Empty;
                } else {
                    // Old rows are removed first so the catalog's rows are not appended to them.
                    // The count test that marks the last row below also depends on starting from
                    // an empty list.
                    if (SmartSearch.Items.Count > 0) {
                        ClearSearchItem();
                        SmartSearch.Items.Clear();
                    }

                    // Set when no catalog ID came with the call and the one stored under
                    // SmartCatalogID is used instead. In that case each criterion row is tied to
                    // catalog ID 0 and the preset name is cleared.
                    bool useDefaultName = false;
                    
                    LrdSmartCatalogID id = sender as LrdSmartCatalogID;
                    if (id == null) {
                        SmartRegister.Visibility = Visibility.Visible;
                        id = GD[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;
                        useDefaultName = true;
                        if (id == null) {
                            // With no catalog ID from either source, the method returns here. The
                            // bar row has already been grown, and SearchTextArea is left
                            // untouched.
                            return;
                        }
                    }
                    // The catalog and its criteria list are disposed when this block exits, which
                    // happens only after every awaited row setter in the loop has finished.
                    using (var CurSmart = GD.DB.GetSmartCatalog(id))
                    using (var criterias = CurSmart.GetSmartCatalogCriterias())
                    {
                        GD[LrdGlobalConst.SEARCH_BAR_CLOSING_HEIGHT] = 215f;
                        // A catalog with no criteria gets a single Type row, tied to the catalog's
                        // own id and preselected from current_show_state. Because it is the only
                        // row, its side element is shown.
                        if (criterias.Count == 0) {
                            LrdSmartSearchControl smartSearchType = new LrdSmartSearchControl(this.SmartSearch, Days.Properties.Resources.RES_v03_strType, id.id);
                            using (LrdAssetTypeVector type = new LrdAssetTypeVector()) {
                                if ((current_show_state & 2) > 0) {
                                    type.Add(LrdAssetType.Video);
                                }
                                if ((current_show_state & 1) > 0) {
                                    type.Add(LrdAssetType.Image);
                                }
                                if ((current_show_state & 4) > 0) {
                                    type.Add(LrdAssetType.AUDIO);
                                }
                                smartSearchType.SetAssetType(type);
                            }
                            smartSearchType.SideVisible = Visibility.Visible;
                        } else {
                            // The catalog name fills the preset label, but it is cleared again
                            // inside the loop when useDefaultName is set.
                            string smartText = CurSmart.GetName();
                            PresetText.Text = smartText;
                            try {
                                foreach (var criteria in criterias)
                                {
                                    // Each pass reads the ID from SmartCatalogID again instead of
                                    // keeping the sender's ID, so the rows are tied to whatever is
                                    // stored there.
                                    id = GD[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;
                                    
                                    if (useDefaultName == true) {
                                        id = new LrdSmartCatalogID(0);
                                        PresetText.Text = string.Empty;
                                    }
                                    var type = criteria.GetCriteriaType();
                                    LrdSmartSearchControl search = null;
                                    // Each criterion type creates one row labelled with a resource
                                    // string and fills it from the criterion's data through an
                                    // awaited setter. GPS_RECORD and STILLSEQUENCE_TAG rows
                                    // receive no data, and NO_CRITERIA creates no row.
                                    switch (type) {
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.ALBUM:
                                            search = new LrdSmartSearchControl(this.SmartSearch, Days.Properties.Resources.RES_strAlbum, id.id);
                                            using (var albumIds = criteria.GetAlbumIDs()) {
                                                await search.SetAblumIDs(albumIds);
                                            }
                                            break;
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.TAG:
                                            var now_tag_name = criteria.GetTagName();
                                            // The tag row is labelled with the name converted from
                                            // the criterion's tag name. When that conversion gives
                                            // an empty name, the generic Tags label is used, and
                                            // the same label is passed to SetTags.
                                            var nameTag = LrdStringConvert.GetMetaDataIDToString(now_tag_name);
                                            if (nameTag == "") {
                                                nameTag = Days.Properties.Resources.RES_strTags;
                                            }
                                            search = new LrdSmartSearchControl(this.SmartSearch, nameTag, id.id);
                                            using (var tags = criteria.GetTagIDs()) {
                                                await search.SetTags(tags, nameTag, criteria.IncludeNotSet());
                                            }
                                            break;
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.TAKE_DATE:
                                            // Date rows are created with an empty label.
                                            search = new LrdSmartSearchControl(this.SmartSearch, "" , id.id);
                                            var betweens = criteria.GetBetweenDate();
                                            var from = betweens.GetFrom();
                                            // Only the year, month and day are taken from each end
                                            // of the range, so both DateTime values fall at
                                            // midnight.
                                            var fromDate = new DateTime(from.GetYear(), from.GetMonth(), from.GetDay());
                                            var to = betweens.GetTo();
                                            var toDate = new DateTime(to.GetYear(), to.GetMonth(), to.GetDay());
                                            await search.SetDate(fromDate, toDate);
                                            break;
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.COMMENT:
                                            search = new LrdSmartSearchControl(this.SmartSearch, Days.Properties.Resources.RES_strComment, id.id);
                                            var comment = criteria.GetComment();
                                            await search.SetText(comment, Days.Properties.Resources.RES_strComment);
                                            break;
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.FAVORITE:
                                            search = new LrdSmartSearchControl(this.SmartSearch, Days.Properties.Resources.RES_v03_strRating, id.id);
                                            // The favorite bit mask is passed to the row
                                            // unchanged; the frame rate flags below are handled
                                            // the same way.
                                            var favorites = criteria.GetFavoriteBitMask();
                                            await search.SetFavorite(favorites);
                                            break;
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.FILE_NAME:
                                            search = new LrdSmartSearchControl(this.SmartSearch, Days.Properties.Resources.RES_strFilenName, id.id);
                                            var fileName = criteria.GetFileName();
                                            await search.SetText(fileName, Days.Properties.Resources.RES_strFilenName);
                                            break;
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.TEXTSEARCH:
                                            search = new LrdSmartSearchControl(this.SmartSearch, Days.Properties.Resources.RES_v02_strFreeTex, id.id);
                                            var searchText = criteria.GetSearchText();
                                            await search.SetText(searchText, Days.Properties.Resources.RES_v02_strFreeTex);
                                            break;
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.GPS_RECORD:
                                            search = new LrdSmartSearchControl(this.SmartSearch, Days.Properties.Resources.RES_strSearchGps, id.id);
                                            break;
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.NO_CRITERIA:
                                            break;
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.EXTENSION_TAG: {
                                                var exts = Days.Properties.Resources.RES_v03_strExt;
                                                search = new LrdSmartSearchControl(this.SmartSearch, exts, id.id);
                                                using (var extNames = criteria.GetExtension()) {
                                                    await search.SetExts(extNames);
                                                }
                                            }
                                            break;
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.FRAME_SIZE: {
                                                var frameSizeName = Days.Properties.Resources.RES_v03_strFrameSize;
                                                search = new LrdSmartSearchControl(this.SmartSearch, frameSizeName, id.id);
                                                using (var frameSize = criteria.GetFrameSize()) {
                                                    await search.SetFrameSize(frameSize);
                                                }
                                            }
                                            break;
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.DATASIZE: {
                                                var dataSize = Days.Properties.Resources.RES_strSize;
                                                search = new LrdSmartSearchControl(this.SmartSearch, dataSize, id.id);
                                                // Size bounds and, below, duration bounds in seconds
                                                // reach the row as one lower/upper range.
                                                var lower = criteria.GetDataSizeLower();
                                                var upper = criteria.GetDataSizeUpper();
                                                await search.SetSizeRange(lower, upper);
                                            }
                                            break;
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.DURATION: {
                                                var duration = Days.Properties.Resources.RES_strDuraion;
                                                search = new LrdSmartSearchControl(this.SmartSearch, duration, id.id);
                                                var lower = criteria.GetDurationSecLower();
                                                var upper = criteria.GetDurationSecUpper();
                                                await search.SetDurationRange(lower, upper);
                                            }
                                            break;
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.FRAME_RATE: {
                                                var frameRate = Days.Properties.Resources.RES_v03_strFrameRate;
                                                search = new LrdSmartSearchControl(this.SmartSearch, frameRate, id.id);
                                                var frameRates = criteria.GetFrameRateFlags();
                                                await search.SetFrameRate(frameRates);
                                            }
                                            break;
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.ASSET_TYPES: {
                                                var type_name = Days.Properties.Resources.RES_v03_strType;
                                                search = new LrdSmartSearchControl(this.SmartSearch, type_name, id.id);
                                                using (var assetTypes = criteria.GetAssetTypes()) {
                                                    await search.SetAssetType(assetTypes);
                                                }                                           
                                            }
                                            break;
                                        case ILrdAssetSmartCatalogCriteria.SmartCatalogCriteriaType.STILLSEQUENCE_TAG:
                                            search = new LrdSmartSearchControl(this.SmartSearch, Days.Properties.Resources.RES_v07_strStillSequence, id.id);
                                            break;
                                    }
                                    // Every row starts with its side element collapsed. Once the
                                    // number of items in SmartSearch equals the criteria count,
                                    // the current row counts as the last one and is made visible;
                                    // with three criteria that each add a row, only the third
                                    // shows it.
                                    search.SideVisible = Visibility.Collapsed;
                                    if (this.SmartSearch.Items.Count == criterias.Count) {
                                        search.SideVisible = Visibility.Visible;
                                    }
                                }
                            } catch (ILrdCoreException) {
                            } catch (NullReferenceException) {
                            } catch (InvalidOperationException) {
                            } finally {
                                // The update stop is reset here, as in the default branch, whether
                                // or not the loop ran to the end.
                                LrdSmartSearchControl.ResetUpdateStop();
                            }
                        }
                    }
                }
                // Both fill paths end by emptying and disabling SearchTextArea. The closing path
                // and the early return above skip this step.
                SearchTextArea.Children.Clear();
                SearchTextArea.IsEnabled = false;
            }
        }

        #endregion

    }
}
