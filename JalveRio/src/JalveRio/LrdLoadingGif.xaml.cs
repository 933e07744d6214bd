/*
 * Shows a rotating loading indicator. Begin marks the control as started, waits 70 ms, and makes
 * it fully visible and starts the "rotetSb" storyboard only if Finish has not cleared the flag in
 * the meantime. Finish hides the control at half opacity, and the visibility-change handler stops
 * the storyboard once the control is no longer visible.
 */
using System;
using System.Threading.Tasks;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Windows.Automation;
using System.Windows.Automation.Peers;

namespace Days.JalveRio
{
    /// <summary>
    /// LrdLoadingGif.xaml에 대한 상호 작용 논리입니다.
    /// </summary>
    public partial class LrdLoadingGif : UserControl
    {
        /// <summary>
        /// Cached storyboard, filled on first use by the sb property.
        /// </summary>
        Storyboard psb;
        private bool	bStart = false;


        /// <summary>
        /// LrdLoadingGif 인스턴스를 초기화한다.
        /// </summary>
        public LrdLoadingGif()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Looks up "rotetSb" from resources only while the cache is null, so a resource that is
        /// not found is looked up again on the next access.
        /// </summary>
        Storyboard sb
        {
            get
            {
                if (null == psb)
                    psb = TryFindResource("rotetSb") as Storyboard;

                return psb;
            }
        }

        private void Windows_Loaded(object sender, RoutedEventArgs e)
        {

        }

        //개방 메서드
        public async void Begin()
        {
								// A second Begin while already started returns at once, so
								// overlapping calls do not restart the delay or the animation.
								if( !bStart )
									bStart = true;
								else
									return;

                // Because of this delay, a Finish called within 70 ms of Begin clears the flag and
                // the indicator never appears.
                await Task.Delay(70);
								if( bStart )
								{
									Opacity = 1.0;
									Visibility = Visibility.Visible; sb.Begin();
								}
        }

        public void Finish()
        {
						bStart = false;
						this.Opacity = 0.5;
						Visibility = Visibility.Hidden;
        }

        public bool	IsShowed
        {
            get
            {
                if (Visibility.Visible == Visibility)
                    return true;
                return false;
            }
        }

        private void Window_IsvisibleChange(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)
            {
                sb.Stop();
            }
        }
    }
}
