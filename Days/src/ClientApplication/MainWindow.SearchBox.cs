/*
 * Partial MainWindow code that runs the search box, the smart search bar, the preview pane,
 * full-screen placement and the property pane. The search area is a panel of small TextBoxes,
 * autocomplete boxes and favourite chips: clicks add a box, arrow and Backspace keys move focus
 * between boxes or remove a chip, and every text change rebuilds AssetCriteria from all children
 * and refreshes the thumbnails. ClearSearchItem disposes that criteria, and several cancel and
 * close paths call it. The shared GD dictionary carries settings (view page, layout, smart album
 * edit, import log) between these handlers. The lazily built popSearch popup holds the
 * search-choice page, and ExpandSearch will not collapse the search column while that popup is
 * open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Threading.Tasks;
using System.Linq.Expressions;
using System.Windows.Input.Manipulations;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using System.Windows.Shell;
using System.Windows.Threading;
using System.IO;
using System.Xml.Serialization;

using Days.Tools;
using Microsoft.WindowsAPICodePack.Shell;

using Rectangle = System.Windows.Shapes.Rectangle;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;
using DataGrid = System.Windows.Controls.DataGrid;
using NForm = System.Windows.Forms;
using OleDb = System.Data.OleDb;

using Days.LrdUtility;
using Days.JalveRio;
using DaysCoreDotNet;
using Days.LrdImageItem;
using GalsaVia;

using System.Runtime.InteropServices;
using System.Management;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.Properties;

namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        #region Zebra
        /// <summary>
        /// Applies the view page's zebra settings (on/off, under and over levels and colours) to
        /// each media player preview that is showing. The full-screen frame is included only in
        /// full-screen mode. Previews that are not LrdMediaPlayerView are skipped. Nothing happens
        /// if the view page entry in GD is null.
        /// </summary>
        private void UpdateZebra()
        {
            LrdGlobalDataName.ViewPageDlg vpdlg = (LrdGlobalDataName.ViewPageDlg)GD[LrdConstant.LrdGlobalConst.ViewPage];
            if (vpdlg == null) return;

            LrdPreviewForVideo[] targets = new LrdPreviewForVideo[] { (IsFullScreenMode() ? (FullScreenWindow.FullScreenPreviewFrame.Content as LrdPreviewForVideo) : null), (PreviewPane.Content as LrdPreviewForVideo) };

            foreach (LrdPreviewForVideo lpv in targets)
            {
                if (lpv == null) continue;

                LrdMediaPlayerView v = lpv.ViewElement as LrdMediaPlayerView;
                if (v == null) continue;

                v.SetZebraParam(vpdlg.bShowZebra, vpdlg.nZebraUnder, vpdlg.nZebraOver, vpdlg.clrZebraUnder, vpdlg.clrZebraOver);
            }
        }
        #endregion

        /// <summary>
        /// List View で選択位置のイメージファイルを保存して
        /// プレビュー領域に反映する。
        /// </summary>
        /// <param name="ifile"></param>
        public void SetSelectionItemToList(ImageFile ifile)
        {
            // Selecting the item that is already previewed, matched by Guid, is ignored so the
            // preview is not reloaded. A null ifile still goes through to SetSelectionItem.
            if ((previewImageFile != null) && (ifile != null) && (ifile.Guid == previewImageFile.Guid))
            {
                return; //do not re-entry
            }
            SetSelectionItem(ifile, true);
        }

        #region SubMenu
        /// <summary>
        /// Keeps the loaded page's DataContext in step with PreviewPane's. An empty page context is
        /// filled straight from the pane. An existing ImageFile is replaced only when its Guid or
        /// media differs, so the same file in the same media does not rebind.
        /// </summary>
        private void PreviewFrame_Loaded(object sender, NavigationEventArgs e)
        {
            FrameworkElement fe = PreviewPane.Content as FrameworkElement;

            if (fe == null) return;

            ImageFile ifile = fe.DataContext as ImageFile;
            if (ifile == null)
            {
                fe.DataContext = PreviewPane.DataContext;
                return;
            }

            ImageFile paneFile = PreviewPane.DataContext as ImageFile;
            if (paneFile == null) return;

            if (ifile.Guid != paneFile.Guid || 
                ifile.media != paneFile.media)
            {
                fe.DataContext = PreviewPane.DataContext;
            }
        }
        #endregion

        /// <summary>
        /// コンテンツDBがオフラインだったことを示すサムネイルを表示する
        /// </summary>
        internal void SetNoImage()
        {
            // Builds a placeholder ImageFile from the offline icon with MediaType.AnalyzeFailed. A
            // fresh LrdAssetID gives it an identity that matches no real asset before it goes to
            // the preview.
            var bitmap = BitmapFrame.Create(new Uri(GarsavelIconResources.GarsavelOfflineImagePath));
            ImageFile ifile = new ImageFile(bitmap, MediaType.AnalyzeFailed);
            ifile.Guid = new LrdAssetID();

            SetPreviewImage(ifile);
        }

        #region FullScreen
        /// <summary>
        /// Moves the full-screen window to a point and saves it in the layout settings. The point
        /// (10,10), also used when _pos is null, means "top-left of the screen the main window is
        /// on". bRecu limits the position check to one retry.
        /// </summary>
        private void SetFullScreenPosition(object _pos, bool bRecu = false)
        {
            Point pos;
            try
            {
                if (_pos != null)
                {
                    pos = (Point)_pos;
                }
                else
                {
                    pos = new Point(10, 10);
                }
            }
            catch (NullReferenceException)
            {
                // If the unboxing throws NullReferenceException, the main window's own top-left is
                // used.
                pos = new Point(this.Left, this.Top);
            }

            if (FullScreenWindow != null)
            {
                FullScreenWindow.Topmost = false;
                // The window is minimised while Top and Left change and then restored to Normal,
                // so it reappears at the new place.
                FullScreenWindow.WindowState = WindowState.Minimized;

                // Example: a null _pos gives (10,10), which is swapped here for the current
                // screen's Bounds.Left and Bounds.Top, such as (1920,0) for a second monitor on
                // the right.
                if (pos.X == 10 && pos.Y == 10)
                {
                    System.Windows.Forms.Screen m_TargetScreen = ScreenClass.CurrentScreen(Application.Current.MainWindow);
                    System.Drawing.Rectangle MainDisplayBounds = m_TargetScreen.Bounds;

                    pos.X = MainDisplayBounds.Left;
                    pos.Y = m_TargetScreen.Bounds.Top;
                }

                FullScreenWindow.Top = pos.Y;
                FullScreenWindow.Left = pos.X;

                FullScreenWindow.StartPos = new POINT((int)pos.X, (int)pos.Y);

                FullScreenWindow.WindowState = WindowState.Normal;

                // If restoring the window left Top different from the requested Y, the move is run
                // once more with bRecu true, so this can recurse at most one level.
                if (!bRecu && FullScreenWindow.Top != pos.Y)
                {
                    SetFullScreenPosition(new Point(pos.X, pos.Y), true);
                }
                
                FullScreenWindow.Topmost = false;

                // After the move the player redraws its current frame, so the moved window shows
                // the frame again.
                if (m_Player != null && m_Player.Result != null)
                    m_Player.Result.RedrawCurrentFrame();
            }

            checkIntersect();

            LayoutSetting lsetting = (LayoutSetting)GD[LrdConstant.LrdGlobalConst.LayoutSetting];

            if (lsetting == null)
            {
                return;
            }

            // The point still equals (10,10) only when no full-screen window exists or the screen
            // itself starts there. Any other position is saved truncated to int.
            if (pos == new Point(10, 10))
            {
                lsetting.FullScreenPositionX = 10;
                lsetting.FullScreenPositionY = 10;
            }
            else
            {
                lsetting.FullScreenPositionX = (int)pos.X;
                lsetting.FullScreenPositionY = (int)pos.Y;
            }
        }
        #endregion

        private void PreviewPane_VisibleChange(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Acts only on a hidden-to-visible change. Setting DataContext to null before the
                // file forces the bindings to refresh even when the file object is the same. Null
                // content, bad casts and invalid operations are swallowed.
                if ((bool)e.OldValue == false && (bool)e.NewValue == true)
                {
                    var ifile =GetPreviewImage();
                    var operater = PreviewPane.Content as FrameworkElement;
                    operater.DataContext = null;
                    operater.DataContext = ifile;
                }
            }
            catch (NullReferenceException)
            {
            }
            catch (InvalidCastException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        #region MenuButton
        private void Button_Click_Search(object sender, System.Windows.RoutedEventArgs e)
        {
            ButtonClickSearch(); 
        }

        /// <summary>
        /// Opens the search column with animation and drops any current criteria. It then runs the
        /// search-area click logic without an event, which adds a fresh input box.
        /// </summary>
        private void ButtonClickSearch()
        {
            ExpandSearch(true, false);
            ClearSearchItem();
            SearchTextArea.IsEnabled = true;

            SerchMouseLeftDown(null, null);
        }

        /// <summary>
        /// Reads the ActualHeight of the given ThumbnailViewPane row: zero counts as closed and any
        /// other height as open.
        /// </summary>
        internal bool CheckOpenedSmartSearchBar(LrdViewRowDefine i)
        {
            bool check = false;
            if (ThumbnailViewPane.RowDefinitions[(int)i].ActualHeight == 0)
            {
                check = false;
            }
            else
            {
                check = true;
            }
            return check;
        }

        /// <summary>
        /// Only Visibility.Hidden fades switchViewBar out; Visible and Collapsed both fade it in.
        /// The target is set on the shared storyboard resource before each Begin.
        /// </summary>
        private void DisableChangeType(System.Windows.Visibility flag)
        {
            if (flag == System.Windows.Visibility.Hidden)
            {
                Storyboard storyboard = this.TryFindResource("OpacityTo0") as Storyboard;
                Storyboard.SetTarget(storyboard, switchViewBar);
                storyboard.Begin();
            }
            else
            {
                Storyboard storyboard = this.TryFindResource("OpacityTo1") as Storyboard;
                Storyboard.SetTarget(storyboard, switchViewBar);
                storyboard.Begin();
            }
        }

        /// <summary>
        /// Completion handlers set Opacity at the end of the fades, so the bar keeps the final
        /// value after the storyboard.
        /// </summary>
        private void Complete_OpacityTo0(object sender, dynamic e)
        {
            switchViewBar.Opacity = 0;
        }

        private void Complete_OpacityTo1(object sender, EventArgs e)
        {
            switchViewBar.Opacity = 1;
        }

        /// <summary>
        /// InitView is cleared only when a media-type toggle actually changes. If all three are
        /// already checked, InitView and the toggles stay as they are.
        /// </summary>
        private void ChageCheckAllMode()
        {
            if (ShowPhotos.IsChecked != true)
            {
                InitView = false;
                ShowPhotos.IsChecked = true;
            }
            if (ShowMovies.IsChecked != true)
            {
                InitView = false;
                ShowMovies.IsChecked = true;
            }
            if (ShowAudios.IsChecked != true)
            {
                InitView = false;
                ShowAudios.IsChecked = true;
            }
        }

        /// <summary>
        /// Mirror of ChageCheckAllMode: InitView is cleared only for toggles that were checked and
        /// are now unchecked.
        /// </summary>
        private void ChangeUncheckAllMode()
        {
            if (ShowPhotos.IsChecked == true)
            {
                InitView = false;
                ShowPhotos.IsChecked = false;
            }
            if (ShowMovies.IsChecked == true)
            {
                InitView = false;
                ShowMovies.IsChecked = false;
            }
            if (ShowAudios.IsChecked == true)
            {
                InitView = false;
                ShowAudios.IsChecked = false;
            }
        }

        /// <summary>
        /// With f false the smart search row is animated from its current height to 0. With f true
        /// it is set to 0 pixels at once. Both paths clear the criteria and smart search items,
        /// re-enable the text area and drop the smart album being edited from GD.
        /// </summary>
        private void CloseSearchBar(bool f = false)
        {
            if (!f)
            {
                ApplyGridLengthh(ThumbnailViewPane, ThumbnailViewPane.RowDefinitions[(int)LrdViewRowDefine.SmartSearchBar].ActualHeight, 0d, (int)LrdViewRowDefine.SmartSearchBar);
                ClearSearchItem();
                SmartSearch.Items.Clear();
                SearchTextArea.IsEnabled = true;

                GD[LrdGlobalConst.LRD_G_SMARTALBUM_EDIT] = null;
                return;
            }

            ThumbnailViewPane.RowDefinitions[(int)LrdViewRowDefine.SmartSearchBar].Height = new GridLength(0, GridUnitType.Pixel);
            ClearSearchItem();
            SmartSearch.Items.Clear();
            SearchTextArea.IsEnabled = true;

            GD[LrdGlobalConst.LRD_G_SMARTALBUM_EDIT] = null;
        }

        /// <summary>
        /// Smart Search の Cancel button の処理を行う
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SmartSearchCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel leaves smart search through SetSmartView with no sender or arguments.
            SetSmartView(null, null);
        }

        /// <summary>
        /// Smart Search の Save(register) button の処理を行う
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SmartSearchSave_Click(object sender, RoutedEventArgs e)
        {
            // An empty preset name only shows the no-name warning; nothing is created.
            if (PresetText.Text == string.Empty)
            {
                LrdCreateMessagebox.createMessagebox(LrdCreateMessage.SaveSmartSearchNoNameWarning, null);
                return;
            }
            if (this.Sidebinding != null && this.Sidebinding.smart != null)
            {
                try
                {
                    // SmartRegister works as a guard against double registration: a disabled
                    // button returns at once, and this method does not re-enable it.
                    if (!SmartRegister.IsEnabled) return;
                    SmartRegister.IsEnabled = false;
                    var newItem = this.Sidebinding.smart.AddNewAlbum(false);
                    newItem.Value = PresetText.Text;
                    newItem.AlbumName = PresetText.Text;

                    var menu = this.Resources["SmartContextMenu"] as ContextMenu;
                    newItem.ContextMenu = menu;
                    newItem.MouseLeftDownBridge += SmartAlbumTagClickedHook;
                    newItem.SelectedChanged += ChangeSelectSidebarItem;

                    // The new catalog ID goes on both the sidebar item and its context menu, so
                    // menu commands can find which smart catalog they act on.
                    LrdSmartCatalogID id = this.GD.DB.CreateSmartCatalog(PresetText.Text);

                    newItem.Tag = id;
                    newItem.ContextMenu.Tag = id;

                    LrdSmartSearchControl.SmartCatalogCriteriaSave(id);
                    // After the criteria are saved, the order of all sidebar smart items is
                    // written to the DB. Each item's Tag must be a LrdSmartCatalogID or the cast
                    // fails.
                    var col = this.Sidebinding.smart.INItems();

                    {
                        // DBのSmartアルバムの並び順に反映
                        using (var v = new ILrdSmartCatalogIDVector())
                        {
                            foreach (var item in col)
                            {
                                v.Add((LrdSmartCatalogID)item.Tag);
                            }

                            GD.DB.SetSmartCatalogOrder(v);
                        }
                    }

                    // Acts as a click on the new album, so it becomes the selected sidebar item.
                    // Core exceptions from any step are swallowed.
                    SmartAlbumTagClickedHook(newItem, null);
                }
                catch (ILrdCoreException ex)
                { }
            }
        }

        #endregion

        #region Search
        /// <summary>
        /// Before a new input box is added, blank or whitespace-only TextBoxes are removed.
        /// Cast&lt;TextBox&gt; throws InvalidCastException when any child is not a TextBox. Because
        /// ToArray casts every child before the loop, one such child means no blank box is removed
        /// and the catch path runs.
        /// </summary>
        private void SerchMouseLeftDown(object sender, MouseEventArgs e)
        {
            try
            {

                IEnumerable<TextBox> boxs = ((System.Windows.Controls.Panel)SearchTextArea).Children.Cast<TextBox>();
                foreach (var v in boxs.Where(p => p != null).ToArray())
                {
                    if (string.IsNullOrEmpty(v.Text) || string.IsNullOrWhiteSpace(v.Text))
                    {
                        SearchTextArea.Children.Remove(v);
                    }
                }
            }
            catch (InvalidCastException)
            {
                // Each autocomplete box is replaced by a plain TextBox that keeps its text, the
                // search style and the KeyUp handler; the replacement gets no PreviewKeyDown,
                // LostFocus or TextChanged handler.
                LrdAutoCompleteBox[] afs = SearchTextArea.Children.OfType<LrdAutoCompleteBox>().ToArray();

                foreach (LrdAutoCompleteBox af in afs)
                {
                    LrdAutoCompleteBox acb = af;

                    if (acb == null) return;

                    SearchTextArea.Children.Remove(acb);

                    TextBox newTextBox = new TextBox();
                    newTextBox.Text = acb.Text;
                    newTextBox.Style = this.FindResource("MainSerchTextStyle") as Style;
                    newTextBox.KeyUp += SerchBox_KeyUp;
                    SearchTextArea.Children.Add(newTextBox);
                }

                LrdSearchFavorite[] fv = SearchTextArea.Children.OfType<LrdSearchFavorite>().ToArray();
                // On the catch path a new box is added only when favourite chips exist and no
                // autocomplete box was replaced. Without chips nothing is added, and the event is
                // not marked handled.
                if (fv.Count() != 0)
                {
                    if (afs.Count() == 0)
                    {
                        AddNewSearchItem();
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                    }

                }
                return;

            }
            // On the normal path a new box is always added and the click is marked handled, so it
            // goes no further.
            AddNewSearchItem();
            if (e != null)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// A click on the search area does what SerchMouseLeftDown does, then opens the list of
        /// search choices (favourite, tag, album, comment, GPS) under the area. The popup and its
        /// page are made at the first click. The popup stays open until the page loses focus or
        /// the window takes the mouse (Mainwindow_GetMousecapture).
        /// </summary>
        private void SearchGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SerchMouseLeftDown(sender, e);

            if (popSearch == null)
            {
                popSearch = new Popup();

                Frame frame = new Frame();
                popSearch.Child = frame;
                popSearch.AllowsTransparency = true;

                // The page gets the same key and text handlers as the inline boxes, so text typed
                // in the popup rebuilds the same criteria. NewItemCreate lets the page add boxes
                // to SearchTextArea.
                SearchListPage page = new SearchListPage(frame, SearchTextArea, popSearch);
                page.TextKeyUp += SerchBox_KeyUp;
                page.PreviewTextKeyDown += SerchBox_PreviewKeyDown;
                page.TextChange += TextChangedEvent;
                page.NewItemCreate = AddNewSearchItem;

                frame.Navigate(page);
                popSearch.PlacementTarget = SearchTextArea;
            }
            popSearch.IsOpen = true;
        }

        /// <summary>
        /// Each new box starts with the space-tag resource text, and the caret is put at 0 so
        /// typing goes in front of it. Its handlers give it arrow navigation, chip removal, removal
        /// when left blank and a criteria rebuild on every change.
        /// </summary>
        internal void AddNewSearchItem()
        {
            TextBox newItem = new TextBox();
            Style uiStyles = this.FindResource("MainSerchTextStyle") as Style;
            newItem.Style = uiStyles;

            newItem.Text += Days.Properties.Resources.RES_strSearchTag_space;
            newItem.KeyUp += SerchBox_KeyUp;
            newItem.PreviewKeyDown += SerchBox_PreviewKeyDown;
            newItem.LostFocus += SerchTextLostFocus;
            newItem.TextChanged += TextChangedEvent;
            SearchTextArea.Children.Add(newItem);
            newItem.CaretIndex = 0;
            newItem.Focus();
        }

        /// <summary>
        /// A box that loses focus while empty or whitespace-only is removed, so abandoned boxes do
        /// not stay in the area.
        /// </summary>
        private void SerchTextLostFocus(object sender, RoutedEventArgs e)
        {
            var newItem = sender as TextBox;
            if (newItem == null) return;

            if (string.IsNullOrEmpty(newItem.Text) || string.IsNullOrWhiteSpace(newItem.Text))
            {
                SearchTextArea.Children.Remove(newItem);
            }
        }

        private void Button_Click_SearchCancel(object sender, RoutedEventArgs e)
        {
            // The popup is closed first because ExpandSearch(false) does not collapse the search
            // column while the popup is open.
            if (popSearch != null && popSearch.IsOpen)
            {
                popSearch.IsOpen = false;
            }
            ExpandSearch(false);
            this.SearchTextArea.IsEnabled = true;
            ApplyGridLengthh(ThumbnailViewPane, ThumbnailViewPane.RowDefinitions[(int)LrdViewRowDefine.SmartSearchBar].ActualHeight, 0d, (int)LrdViewRowDefine.SmartSearchBar);
            SmartSearch.Items.Clear();
            ClearSearchItem();
            // Cancel also collapses the smart search row, clears its items and the criteria, and
            // clears the preview.
            ClearPreview(true);
        }

        //検索条件キーワードの初期化
        private void ClearSearchItem()
        {
            // LrdSmartSearchControl's criteria are always cleared. Thumbnails are refreshed and
            // the search boxes removed only when an AssetCriteria existed and was disposed;
            // otherwise the boxes stay.
            bool criClearFlag = false;
            
            LrdSmartSearchControl.ClearCriteria();
            if (this.AssetCriteria != null)
            {
                this.AssetCriteria.Dispose();
                this.AssetCriteria = null;
                criClearFlag = true;
            }
            if (criClearFlag)
            {
                updateThumbnailVideoPhotosSub();
                SearchTextArea.Children.Clear();
            }
        }

        /// <summary>
        /// Arrow keys move between search boxes: Left or Back at caret 0 jumps to the end of the
        /// previous child, and Right at the end of the text jumps to the next child. Example: with
        /// caret 0 in the second box, Left focuses the first box and puts its caret after its last
        /// character.
        /// </summary>
        private void SerchBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                int textBoxCaretIndex = -1;
                int searchBoxIndex = 0;

                TextBox item = sender as TextBox;
                if (item == null)
                {
                    var item2 = sender as LrdAutoCompleteBox;
                    if (item2 == null) return;
                    textBoxCaretIndex = item2.GetTextBox().CaretIndex;
                    searchBoxIndex = SearchTextArea.Children.IndexOf(item2);
                }
                else
                {
                    textBoxCaretIndex = item.CaretIndex;
                    searchBoxIndex = SearchTextArea.Children.IndexOf(item);
                }
                if (e.Key == System.Windows.Input.Key.Left || e.Key == System.Windows.Input.Key.Back)
                {
                    if (textBoxCaretIndex == 0)
                    {
                        if (searchBoxIndex == 0) return;

                        UIElement ui = SearchTextArea.Children[searchBoxIndex - 1];
                        if (ui == null) return;

                        TextBox textBox = ui as TextBox;
                        if (textBox != null)
                        {
                            textBox.Focus();
                            textBox.CaretIndex = textBox.Text.Length;
                        }
                        else
                        {
                            LrdAutoCompleteBox autoBox = ui as LrdAutoCompleteBox;
                            if (autoBox != null)
                            {
                                autoBox.Focus();
                                autoBox.GetTextBox().CaretIndex = autoBox.Text.Length;
                            }
                        }
                    }
                }
                else if (e.Key == System.Windows.Input.Key.Right)
                {
                    // The length check casts the current child to TextBox. For an autocomplete box
                    // that cast gives null, and the caught NullReferenceException ends the
                    // handler.
                    if (textBoxCaretIndex == (SearchTextArea.Children[searchBoxIndex] as TextBox).Text.Length)
                    {
                        if (searchBoxIndex == SearchTextArea.Children.Count - 1) return;

                        UIElement ui = SearchTextArea.Children[searchBoxIndex + 1];
                        if (ui == null) return;

                        TextBox textBox = ui as TextBox;
                        if (textBox != null)
                        {
                            textBox.Focus();
                            textBox.CaretIndex = 0;
                        }
                        else
                        {
                            // A favourite chip on the right only gets focus, since it has no
                            // caret; any other non-text child ends the handler.
                            LrdAutoCompleteBox autoBox = ui as LrdAutoCompleteBox;
                            if (autoBox == null)
                            {
                                LrdSearchFavorite favBox = ui as LrdSearchFavorite;
                                if (favBox != null)
                                {
                                    favBox.Focus();
                                }
                                return;
                            }
                            autoBox.Focus();
                            autoBox.GetTextBox().CaretIndex = autoBox.Text.Length;
                        }
                    }
                }

            }
            catch (NullReferenceException)
            { }
        }

        private void SerchBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                TextBox currentBox = sender as TextBox;
                if (currentBox == null) return;

                int textBoxCaretIndex = currentBox.CaretIndex;
                int searchBoxIndex = SearchTextArea.Children.IndexOf(currentBox);

                // Backspace at caret 0 removes the favourite chip directly to the left of the box.
                // The criteria are then rebuilt because removing the chip raises no TextChanged.
                // Errors are swallowed.
                if (e.Key == System.Windows.Input.Key.Back && textBoxCaretIndex == 0)
                {
                    if (searchBoxIndex == 0) return;
                    {
                        UIElement ui = SearchTextArea.Children[searchBoxIndex - 1];

                        LrdSearchFavorite favBox = ui as LrdSearchFavorite;
                        if (favBox != null)
                        {
                            SearchTextArea.Children.Remove(favBox);

                            TextChangedEvent(null, null);
                        }
                    }

                }
            }
            catch { }
        }

        private void TextChangedEventRouted(object sender, RoutedEventArgs e)
        {
            TextChangedEvent(sender, null);
        }

        /// <summary>
        /// テキストフィールド変更時、内部で完結している変更であれば呼ばれないが、
        /// SearchTextArea.Children に追加時削除の時にだけ呼ばれる
        /// </summary>
        /// <param name="_textBox"></param>
        /// <param name="e"></param>
        private void TextChangedEvent(object sender, TextChangedEventArgs e)
        {
            // Rebuilds the search from scratch. Each TextBox or autocomplete box adds its text to
            // one search string, and a favourite chip gives a favourite criterion instead of text.
            // When several chips are present, only the last one is used.
            bool nondisplay = ((GenericPageDlg)(GD[LrdConstant.LrdGlobalConst.GenericPage])).bNonDisplay;
            var criCreator = DB.GetAssetCriteriaCreator();
            string searchString = string.Empty;
            string typeText = string.Empty;
            ILrdAssetCriteria favorite = null;

            foreach (var i in SearchTextArea.Children)
            {
                TextBox tb = i as TextBox;

                string text = string.Empty;

                if (tb != null)
                {
                    text = tb.Text;
                }
                else
                {
                    LrdAutoCompleteBox box = i as LrdAutoCompleteBox;
                    if (box != null)
                    {
                        text = box.Text;
                    }
                    else
                    {
                        var fav = i as LrdSearchFavorite;
                        if (fav != null)
                        {
                            int favLevel = fav.GetFavLevel();
                            favorite = criCreator.Favorite(favLevel);
                        }
                    }
                }

                if (String.IsNullOrEmpty(typeText))
                {
                    // A text counts as a type prefix only when its first colon is its last
                    // character. Example: "date:" has length 5 and colon index 4, so 4+1 equals 5
                    // and it qualifies; "date:x" and "a:b:" do not.
                    int colonIndex = text.IndexOf(":", 0, StringComparison.OrdinalIgnoreCase);
                    if (colonIndex != -1 && text.Length == colonIndex + 1)
                    {
                        text = text.ToLower(System.Globalization.CultureInfo.InvariantCulture).TrimEnd().TrimStart();
                        if (text == Days.Properties.Resources.RES_strSearchTag_date ||
                            text == Days.Properties.Resources.RES_strSearchTag_tag ||
                            text == Days.Properties.Resources.RES_strSearchTag_ablum ||
                            text == Days.Properties.Resources.RES_strSearchTag_comment ||
                            text == Days.Properties.Resources.RES_strSearchTag_file)
                        {
                            // A matching type prefix is added after the space-tag resource and
                            // stored in typeText, so the next box's text is added directly with no
                            // separator and then typeText is reset.
                            searchString += Days.Properties.Resources.RES_strSearchTag_space + text;
                            typeText = text;
                        }
                        else if (text == "&" || text == "|")
                        {
                            searchString += text;
                        }
                        else
                        {
                            searchString += Days.Properties.Resources.RES_strSearchTag_space + text;
                        }
                    }
                    else
                    {
                        searchString += Days.Properties.Resources.RES_strSearchTag_space + text;
                    }
                }
                else
                {
                    searchString += text;
                    typeText = string.Empty;
                }

            }

            // The trimmed string becomes a Search criterion, combined with And when a favourite
            // chip was present. The new criteria replace AssetCriteria, and the thumbnails are
            // refreshed.
            if (favorite == null)
            {
                AssetCriteria = criCreator.Search( searchString.TrimEnd().TrimStart());
            }
            else
            {
                AssetCriteria = criCreator.And(criCreator.Search( searchString.TrimEnd().TrimStart()), favorite);
            }
            updateThumbnailVideoPhotosSub();
        }

        /// <summary>
        /// Column 2 of SearchGrid holds the search area, and zero ActualWidth means collapsed.
        /// Opening sets the search button Hidden and gives the column distWidthOrig[4] as a star
        /// width, either at once or animated.
        /// </summary>
        private void ExpandSearch(bool bOpen, bool bNotAnimation = false)
        {
            if (bOpen)
            {
                if (SearchGrid.ColumnDefinitions[2].ActualWidth == 0)
                {
                    this.SearchButton.Visibility = System.Windows.Visibility.Hidden;
                    distWidth = distWidthOrig[4];

                    double o = SearchGrid.ColumnDefinitions[2].ActualWidth;
                    if (bNotAnimation)
                    {
                        SearchGrid.ColumnDefinitions[2].Width = new GridLength(distWidth, GridUnitType.Star);
                    }
                    else
                    {
                        ApplyGridLength(SearchGrid, o, distWidth, 2);
                    }
                }
            }
            else
            {
                // Closing animates from distWidthOrig[4] down to 0. It is skipped while popSearch
                // exists and is open, so the column stays behind an open popup.
                if ((SearchGrid.ColumnDefinitions[2].ActualWidth != 0 && popSearch == null) ||
                    (SearchGrid.ColumnDefinitions[2].ActualWidth != 0 && popSearch != null && !popSearch.IsOpen))
                {
                    distWidth = 0;

                    var tempWidhtOrig = distWidthOrig[4];

                    ApplyGridLength(SearchGrid, tempWidhtOrig, distWidth, 2);
                }
            }

        }
        #endregion

        /// <summary>
        /// When the window captures the mouse, an open search popup is closed.
        /// </summary>
        private void Mainwindow_GetMousecapture(object sender, MouseEventArgs e)
        {
            if (popSearch != null && popSearch.IsOpen)
            {
                popSearch.IsOpen = false;
            }
        }

        #region Thumbnail & CollectionView

        /// <summary>
        /// Returns true when the clicked import log is already current, so nothing reloads.
        /// Otherwise it disposes the old ID, stores a new ID built from the item's tag id, and
        /// returns false. A null sender also returns false, before any change.
        /// </summary>
        internal bool ImportLogClickedHook(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            LrdAlbumEditBox item = sender as LrdAlbumEditBox;
            if (item == null) return false;

            
            GD[LrdConstant.LrdGlobalConst.CurrentSideBar] = LrdCurrentSideBar.ImportLog;
            CheckOrderParameter();
            PrepareNewSidebarItem(item, true);

            if ((GD[LrdConstant.LrdGlobalConst.ImportLogID] == null || ((LrdImportLogID)GD[LrdConstant.LrdGlobalConst.ImportLogID])
                  != ((LrdImportLogID)(((LrdAlbumEditBox)item).Tag))))
            {
                if (GD[LrdConstant.LrdGlobalConst.ImportLogID] != null)
                {
                    LrdImportLogID l = GD[LrdConstant.LrdGlobalConst.ImportLogID] as LrdImportLogID;
                    if (l != null)
                    {
                        l.Dispose();
                    }
                }

                GD[LrdConstant.LrdGlobalConst.ImportLogID]
                    = new LrdImportLogID(((LrdImportLogID)(item.Tag)).id);

                if (PrevView != null)
                {
                    // The view mode saved in PrevView is parsed case-insensitively and applied
                    // once, then PrevView is cleared.
                    LrdViewMode ChangeViewModeType = (LrdViewMode)Enum.Parse(typeof(LrdViewMode), PrevView, true);

                    UpdateViewMode(ChangeViewModeType);
                    PrevView = null;
                }

                // Thumbnails are reloaded only when an event object is passed, so calls without
                // one switch the import log without refreshing.
                if (e != null)
                    UpdateThumbnailView((ILrdAssetCriteria)AssetCriteria);

                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion

        /// <summary>
        /// An empty selection leaves the property pane as it is. The DB accessor is passed only
        /// while the DB is valid, otherwise null.
        /// </summary>
        private void AssetSelectedPropDisplay(List<LrdAssetID> list)
        {
            if (list.Count == 0)
            {
                return;
            }

            pmain.SetAssetIDs(list, this.IsValidDB ? this.GetCurrentDB().get : null);
            InitPropertyPane();
        }

        private void InitPropertyPane()
        {
            // A non-null CommentEnd marks the pane as already wired, so the handlers are attached
            // and pmain is added to PropertiesPane only on the first call.
            if (this.pmain.CommentEnd != null) return;

            pmain.CommentEnd += new LrdPropertiesMain.EndofCommentChange((s, a) => Comment_TextChanged(s, null));
            pmain.TagEnd += this.UpdateUserTag;
            pmain.SetFavorite += this.SetFavoriteFromProperties;
            pmain.SetClipName += this.SetClipNameFromProperties;
            pmain.EditShootDate += this.EditShootDate;
            pmain.StartWaitingCircle += this.StartCircle;
            pmain.EndWaitingCircle += this.EndCircle;
            pmain.MetaEditEnd = this.EndMetaTag;
            pmain.IsDropFrame = this.IsDropFrame;
            pmain.SetSequenceFrameRate = this.UpdateFrameRate;
            pmain.SetHasGpsForDetailView = this.HasGpsForDetailView;
            pmain.CreateMessageBox = LrdCreateMessagebox.createMessagebox;


            // The change listener forwards asset updates to the property pane, so its content can
            // be refreshed when assets change.
            listener.UpdateAssetListener = new ChangeListener.UpdateAssetListenerHandler(pmain.UpdateAssetListener);

            this.PropertiesPane.Children.Add(pmain);
        }
        private void StartCircle()
        {
            LoadingMarker.Begin();
        }

        internal void StartCircleAsync()
        {
            // Posts the start of the loading marker to the application dispatcher, so it can be
            // called from threads other than the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { LoadingMarker.Begin(); }));
        }
    }

    
}
