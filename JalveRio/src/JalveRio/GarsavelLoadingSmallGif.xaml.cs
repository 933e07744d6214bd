/*
 * Runs the "rotetSb" storyboard resource as a loading animation, started by Begin and stopped by
 * Finish, which can also show or collapse the control. Begin sets a shared flag, waits 70 ms, and
 * starts the storyboard only if Finish has not cleared that flag in the meantime. When UseNotify
 * or UseNotify2 is true at load time, changes to IsVisible or IsHitTestVisible start and stop the
 * animation, leaving Visibility as it is.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Days.JalveRio
{
    /// <summary>
    /// GarsavelLoadingSmallGif.xaml 的交互逻辑
    /// </summary>
    public partial class GarsavelLoadingSmallGif : UserControl
    {
        public GarsavelLoadingSmallGif()
        {
            InitializeComponent();
        }

        private Storyboard psb;

        /// <summary>
        /// Caches the storyboard after the first lookup that finds it; while it is not found, every
        /// access searches the resources again.
        /// </summary>
        private Storyboard sb
        {
            get
            {
                if (psb == null)
                {
                    psb = TryFindResource("rotetSb") as Storyboard;
                }
                return psb;
            }
        }

        /// <summary>
        /// True from a Begin call until the next Finish; while it is true, further Begin calls
        /// return at once.
        /// </summary>
        bool bStart = false;

        /// <summary>
        /// UseNotify2 also starts the animation right away, while UseNotify waits for a visibility
        /// change.
        /// </summary>
        private void Windows_Loaded(object sender, RoutedEventArgs e)
        {
            if (UseNotify)
            {
                this.IsVisibleChanged += visible_changed;
            }
            if (UseNotify2)
            {
                this.IsHitTestVisibleChanged += visible_changed;
                Begin(false);
            }
        }


        private void Windows_Unloaded(object sender, RoutedEventArgs e)
        {
            if (UseNotify)
            {
                this.IsVisibleChanged -= visible_changed;
            }
            if (UseNotify2)
            {
                this.IsHitTestVisibleChanged -= visible_changed;
            }
        }

        /// <summary>
        /// Example: if Begin is called and Finish follows within 70 ms, the flag is false after the
        /// delay, so the storyboard never starts.
        /// </summary>
        public async void Begin(bool b = true)
        {
            if (bStart==false)
                bStart = true;
            else
                return;

            await Task.Delay(70);

            if (bStart)
            {
                if (b)
                {
                    this.Visibility = Visibility.Visible;
                }
                sb.Begin();
            }
        }

        /// <summary>
        /// Clears the flag even when Begin never ran.
        /// </summary>
        public void Finish(bool b = true)
        {
            bStart = false;

            if (b)
            {
                this.Visibility = Visibility.Collapsed;
            }
            
            sb.Stop();
        }

        public bool IsShowed
        {
            get
            {
                if (Visibility.Visible==Visibility)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private void visible_changed(object obj, DependencyPropertyChangedEventArgs e)
        {
            GarsavelLoadingSmallGif lbg = obj as GarsavelLoadingSmallGif;
            if (null==lbg)
            {
                return;
            }
            // NewValue is the new IsVisible or IsHitTestVisible value, depending on which event
            // fired.
            bool bv = (bool)(e.NewValue);

            if (bv)
            {
                lbg.Begin(false);
            }
            else
            {
                lbg.Finish(false);
            }
        }

        public static readonly DependencyProperty UseNotifyProperty
           = DependencyProperty.Register("UseNotify", typeof(bool), typeof(GarsavelLoadingSmallGif), new PropertyMetadata(false));
        public bool UseNotify
        {
            get { return (bool)GetValue(UseNotifyProperty); }
            set { SetValue(UseNotifyProperty, value); }
        }

        public static readonly DependencyProperty UseNotify2Property
            = DependencyProperty.Register("UseNotify2", typeof(bool), typeof(GarsavelLoadingSmallGif), new PropertyMetadata(false));
        public bool UseNotify2
        {
            get { return (bool)GetValue(UseNotify2Property); }
            set { SetValue(UseNotify2Property, value); }
        }
    }
}
