/*
 * Hosts the settings window. A side bar of buttons picks one of six settings pages, and each pick
 * builds a fresh page that is handed to pageTransitionControl. Its FiiWindow callback then
 * animates the window height to fit the new page, and dragging is suspended until that animation
 * completes. The pages report changes through local relay methods, which forward them to the
 * delegate fields the owner assigns. A field left unassigned is skipped. Esc, Alt+G and the cancel
 * button set DialogResult to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;



namespace Days.ClientApplication
{
    using Days.JalveRio;
    using Days.LrdConstant;
    using Days.LrdGlobalDataName;

    /// <summary>
    /// SettingMenu.xaml の相互作用ロジック
    /// 環境設定のウィンドウクラス</summary>
    public partial class SettingMenu : Window
    {
        #region デリゲート定義
        /// <summary>
        /// Signature for relaying a page's count update to the owner, with the uint flag passed
        /// through unchanged.
        /// </summary>
        internal delegate void UpdateCounthanlder(uint flg);
        internal delegate void UpdateThumbNailView(ILrdAssetCriteria cri);
        #endregion

        #region ローカル変数定義
        /// <summary>
        /// Set by the owner; GenericUpdate calls it with null criteria when the general page
        /// reports a setting change.
        /// </summary>
        internal SettingMenu.UpdateThumbNailView UpdateViewForChangeSetting;
        internal SettingMenu.UpdateCounthanlder UpdateCount;
        /// <summary>
        /// Owner-supplied targets for the view page's callbacks. They are reached through the relay
        /// methods at the end of the class, each of which checks for null first.
        /// </summary>
        internal UpdatePriverHandle UpdatePreviewWindow;
        internal SetTheNumberOfPageHandler SetTheNumberOfPagMenu;
        internal SetTheNumberOfPageHandler SetHistNumberOfSidebar;
        internal SetFullScreenPositionHandler SetFullScreenPosition;

        /// <summary>
        /// Reused on every page change: FitWindowHeight clears its children before adding the new
        /// animation, so it holds one height animation at a time.
        /// </summary>
        Storyboard st = new Storyboard();
        /// <summary>
        /// Type of the page now shown. It is null until the first UpdatePage, so the constructor's
        /// call always builds a page.
        /// </summary>
        PageType? nSelectType;
        /// <summary>
        /// True from the start of a page switch until its height animation completes; while true,
        /// DragMove is not called.
        /// </summary>
        bool bStopMove;
        #endregion

        #region 外部接続インターフェイス

        /// <summary>
        /// 設定メニュー
        /// </summary>
        /// <param name="nType">表示設定ページ</param>
        public SettingMenu(PageType nType)
        {
            InitializeComponent();

            //ドラックして移動可能
            this.MouseLeftButtonDown += SettingMenu_MouseLeftButtonDown;

            //新しいページが表示される場合は、ページRootControlの高さを調整
            pageTransitionControl.FiiWindow += FitWindowHeight;

            // All buttons start unchecked; UpdatePage then checks only the one for the requested
            // page.
            GeneralButton.IsChecked = "false";
            ImportButton.IsChecked = "false";
            TagButton.IsChecked = "false";
            SnsAlbumButton.IsChecked = "false";
            ViewButton.IsChecked = "false";
            PerformanceButton.IsChecked = "false";

            //DataContextの整理
            PerformanceButton.DataContext = MainWindow.state;

            UpdatePage(nType);
        }

        #endregion

        #region 内部処理
        /// <summary>
        /// ドラックして移動可能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingMenu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Drags are ignored while a page-change animation runs; AminationCompleted clears the
            // flag.
            if (bStopMove)
            {
                return;
            }

            this.DragMove();
        }

        /// <summary>
        /// 表示設定ページの切り替え
        /// </summary>
        private void Button_Click_Generic(object sender, RoutedEventArgs e)
        {
            UpdatePage(PageType.Generic);
        }

        private void Button_Click_View(object sender, RoutedEventArgs e)
        {
            UpdatePage(PageType.View);
        }
        private void Button_Click_Import(object sender, RoutedEventArgs e)
        {
            UpdatePage(PageType.Import);
        }

        private void Button_Click_Tag(object sender, RoutedEventArgs e)
        {
            UpdatePage(PageType.Tag);
        }

        private void Button_Click_SnsAlbum(object sender, RoutedEventArgs e)
        {
            UpdatePage(PageType.SnsAlbum);
        }

        private void Button_Click_Performance(object sender, RoutedEventArgs e)
        {
            UpdatePage(PageType.Performance);
        }

        /// <summary>
        /// 表示するページが変わられるとき、ウィンドウの高さを調整する
        /// </summary>
        /// <param name="dbPageH">ページの高さ</param>
        private void FitWindowHeight(Double dbPageH)
        {
            // An ArgumentException while building or starting the animation is swallowed. The page
            // keeps the height already assigned, and dragging stays blocked until an animation
            // completes.
            try
            {
                // Removes the animation from the previous page change before the new one is added.
                st.Children.Clear();
                pageTransitionControl.Height = dbPageH;
                DoubleAnimation da = new DoubleAnimation();
                Storyboard.SetTarget(da, SettingWindow);
                Storyboard.SetTargetProperty(da, new PropertyPath(HeightProperty));

                //Border(上下)の幅＋Grid(上段)の高さ＋ページの高さ
                Double dbSpan = SettingMenuBorder.BorderThickness.Top + SettingMenuBorder.BorderThickness.Bottom;
                // Actual height of the top row of DisplayGrid, which sits above the page area.
                Double db1 = DisplayGrid.RowDefinitions[0].ActualHeight;
                // Example: a page of 300, a top row of 40 and borders of 1 and 1 give a target
                // height of 342.
                da.To = dbPageH + db1 + dbSpan;
                // The animation starts from the current actual height, so a switch made
                // mid-animation continues from where the window is.
                da.From =  this.SettingWindow.ActualHeight;
                da.Completed += AminationCompleted;

                da.Duration = TimeSpan.FromMilliseconds(200);
                st.Children.Add(da);
                st.Begin();
            }
            catch (ArgumentException)
            {
            }
        }
        private void AminationCompleted(object sender, EventArgs e)
        {
            // Dragging is allowed again once the height animation has finished.
            bStopMove = false;
        }

        /// <summary>
        /// 表示ページを更新する
        /// </summary>
        /// <param name="nType">表示ページ</param>
        private void UpdatePage(PageType nType)
        {
            // Choosing the page already shown does nothing, so that page and its state are kept.
            if (nSelectType == nType)
            {
                return;
            }

            UserControl pageRoot = null;
            bStopMove = true;

            switch (nType)
            {
                case PageType.Generic:
                    // The general page's change and count notices go to GenericUpdate and
                    // UpdateCountSetting, which forward them to the owner.
                    pageRoot = new GeneralPage() as GeneralPage;
                    (pageRoot as GeneralPage).UpdateViewForChangeSetting2 += GenericUpdate;
                    (pageRoot as GeneralPage).UpdateCount += UpdateCountSetting;

                    GeneralButton.IsChecked = "true";
                    break;

                case PageType.View:
                    // The view page gets local relays rather than the owner's delegates. Because
                    // each relay reads its field at call time, the owner may assign or replace
                    // those fields after the page exists.
                    pageRoot = new LrdViewPage() { SetTheNumberOfPag = SetTheNumberOfPage2, SetHistNumber = SetHistoryNumber2, UpdatePreviewWindow = UpdatePreviewWindow2, SetFullScreenPosition = SetFullScreenPosition_tmp };
                    ViewButton.IsChecked = "true";
                    break;
                
                case PageType.Import:
                    pageRoot = new ImportPage() as ImportPage;
                    ImportButton.IsChecked = "true";
                    break;

                case PageType.Tag:
                    pageRoot = new TagPage() as TagPage;
                    TagButton.IsChecked = "true";
                    break;

                case PageType.SnsAlbum:
                    pageRoot = new SnsAlbumPage() as SnsAlbumPage;
                    SnsAlbumButton.IsChecked = "true";
                    break;

                case PageType.Performance:
                    pageRoot = new PerformancePage() as PerformancePage;
                    PerformanceButton.IsChecked = "true";
                    break;

                default:
                    break;

            }

            // An unmatched type leaves the current page and nSelectType as they were.
            if (pageRoot == null)
            {
                return;
            }

            pageTransitionControl.ShowPage(pageRoot);
            nSelectType = nType;
        }
        #endregion

        private void Button_Click_Cancel(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting DialogResult throws when the window was not shown as a dialog; any
                // exception here is swallowed.
                DialogResult = false;
            }
            catch { }
        }


        private void GenericUpdate()
        {
            if (UpdateViewForChangeSetting != null)
            {
                UpdateViewForChangeSetting(null);
            }
        }

        private void UpdateCountSetting(uint flg)
        {
             if(UpdateCount != null)
            {
                UpdateCount(flg);
            }
        }


            /// <summary>
        /// Escキーを押下した場合にキーコマンドに応じた処理を実行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyDown_ForClose(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                DialogResult = false;
                return;
            }

            // With Alt held, WPF reports the letter in SystemKey rather than Key, so Alt+G is
            // caught here. The Modifiers check confirms that Alt is down.
            if (e.SystemKey == Key.G)
            {
                ModifierKeys mKey = Keyboard.Modifiers;

                if ((mKey & ModifierKeys.Alt) == ModifierKeys.Alt)
                {
                    DialogResult = false;
                }
            }
            return;

        }

        /// <summary>
        /// Relays from the view page to the owner's delegates; each does nothing when the owner
        /// left its target unset.
        /// </summary>
        private void SetTheNumberOfPage2(int i)
        {
            if (SetTheNumberOfPagMenu != null)
            {
                SetTheNumberOfPagMenu(i);
            }
        }

        private void SetHistoryNumber2(int i)
        {
            if (SetHistNumberOfSidebar != null)
            {
                SetHistNumberOfSidebar(i);
            }
        }

        private void UpdatePreviewWindow2(ILrdMediaPlayer player = null)
        {
            if (UpdatePreviewWindow != null)
            {
                UpdatePreviewWindow(player);
            }
        }

        private void SetFullScreenPosition_tmp(object pos, bool b)
        {
            if (SetFullScreenPosition != null)
            {
                SetFullScreenPosition(pos, b);
            }
        }
    }
}
