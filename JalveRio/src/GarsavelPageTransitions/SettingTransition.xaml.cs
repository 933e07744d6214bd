/*
 * Shows one page at a time in contentPresenter and swaps pages with storyboards named after
 * TransitionType. ShowPage pushes the page onto a stack. If a page is already displayed, its "Out"
 * storyboard runs first, and when that completes the presenter is cleared and the new page is
 * popped in. When the new page loads, the "In" storyboard runs, CurrentPage is updated and
 * FiiWindow gets the page's height.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Days;
using System;
namespace Days.LrdPageTransitions
{
    /// <summary>
    /// SettingTransition.xaml 的互動邏輯
    /// </summary>
    public partial class SettingTransition : UserControl
    {
        /// <summary>
        /// Holds the page waiting to be shown while the old page animates out; ShowNextPage pops it
        /// when the presenter is free.
        /// </summary>
        private Stack<UserControl> pages = new Stack<UserControl>();

        public delegate void FitWindows(double higth);
        public FitWindows FiiWindow;

        public UserControl CurrentPage { get; set; }

        public PageTransitionType TransitionType
        {
            get { return (PageTransitionType)GetValue(TransitionTypeProperty); }
            set { SetValue(TransitionTypeProperty, value); }
        }

        public static readonly DependencyProperty TransitionTypeProperty = DependencyProperty.Register("TransitionType", typeof(PageTransitionType), typeof(SettingTransition));
        public SettingTransition()
        {
            InitializeComponent();
        }

        public void ShowPage(UserControl newPage)
        {
            pages.Push(newPage);

            ShowNewPage();
        }

        private void ShowNewPage()
        {
            if (contentPresenter.Content != null)
            {
                UserControl oldPage;
                oldPage = contentPresenter.Content as UserControl;

                if (oldPage != null)
                {
                    // ShowNextPage subscribes newPage_Loaded each time a page is shown, so
                    // detaching here keeps a page shown again later from having the handler twice.
                    oldPage.Loaded -= newPage_Loaded;
                    UnloadPage(oldPage);
                }
            }
            else
                ShowNextPage();
        }

        private void ShowNextPage()
        {
            UserControl newPage = pages.Pop();
            newPage.Loaded += newPage_Loaded;

            contentPresenter.Content = newPage;
        }

        private void UnloadPage(UserControl page)
        {
            // The key is the enum name plus "Out". The resource is cloned so each transition gets
            // its own Completed subscription instead of piling handlers onto the shared
            // storyboard.
            Storyboard hidePageStoryboard = (Resources[TransitionType.ToString() + "Out"] as Storyboard).Clone();

            hidePageStoryboard.Completed += hidePage_Completed;

            hidePageStoryboard.Begin(contentPresenter);
        }

        private void newPage_Loaded(object sender, RoutedEventArgs e)
        {
            Storyboard showPageStoryboard = (Storyboard)(Resources[TransitionType.ToString() + "In"]);

            showPageStoryboard.Begin(contentPresenter);

            CurrentPage = sender as UserControl;
            // FiiWindow is an optional callback; when set, it is called with the loaded page's
            // ActualHeight.
            if (FiiWindow != null)
                FiiWindow(CurrentPage.ActualHeight);
        }

        private void hidePage_Completed(object sender, EventArgs e)
        {
            contentPresenter.Content = null;
            ShowNextPage();
        }
    }
}
