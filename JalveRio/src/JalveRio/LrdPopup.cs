/*
 * A popup that opens at a chosen opacity and, after a delay, fades its child out over half a
 * second. ShowPopup cancels any fade or timer that is running, opens the popup and starts the
 * timer. The tick handler holds off the fade while the mouse is over the popup. Close stops the
 * timer and hides the popup at once.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Days.Tools;
using System;

namespace Days.JalveRio
{
    public class LrdPopup : Popup
    {
        System.Windows.Threading.DispatcherTimer popupTimer;
        DoubleAnimationUsingKeyFrames anim;


        public LrdPopup()
            : base()
        {
            popupTimer = new System.Windows.Threading.DispatcherTimer(
                System.Windows.Threading.DispatcherPriority.Normal);
            popupTimer.Tick += new EventHandler(popupTimer_Tick);
        }

        public void Close()
        {
            if (popupTimer.IsEnabled)
            {
                popupTimer.Stop();
            }

            IsOpen = false;
        }

        public void ShowPopup(int msec = 2000, double opacity = 1.0)
        {
            if (popupTimer.IsEnabled)
            {
                popupTimer.Stop();
            }

            // An opacity animation would override the local Opacity set next, so it is removed
            // first; this also stops a fade that is running when the popup is shown again.
            if (this.Child.HasAnimatedProperties)
            {
                this.Child.BeginAnimation(UIElement.OpacityProperty,
                    null);
            }
            this.Child.Opacity = opacity;

            this.IsOpen = true;

            // A zero or negative msec keeps the popup open with no automatic fade.
            if (msec > 0)
            {
                popupTimer.Interval = new TimeSpan(0, 0, 0, 0, msec);
                popupTimer.Start();
            }
        }

        void popupTimer_Tick(object sender, EventArgs e)
        {
            // The timer stays running here, so the next tick tries the fade again.
            if (IsMouseOver == true)
                return;

            popupTimer.Stop();

            // The animation is built once and then reused; its first key frame holds the child's
            // opacity as it was read at that first fade.
            if (anim == null)
            {
                double duration = 0.5;// 500ms
                anim = new DoubleAnimationUsingKeyFrames();
                anim.Duration = TimeSpan.FromSeconds(duration);

                anim.KeyFrames.Add(new DiscreteDoubleKeyFrame(this.Child.Opacity,
                    KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.0))));

                anim.KeyFrames.Add(new LinearDoubleKeyFrame(0.0,
                    KeyTime.FromTimeSpan(TimeSpan.FromSeconds(duration))));
            }

            this.Child.BeginAnimation(UIElement.OpacityProperty,
                anim);
        }

        public Size GetPopupSize()
        {
            Size size = new Size(0.0, 0.0);

            DependencyObject parent = Child;
            while(parent != null)
            {
                // Climbs the visual tree from the child and keeps the largest width and height
                // seen, for example ancestors of 100x40 and 120x30 give 120x40.
                FrameworkElement p = parent.FindVisualParent<FrameworkElement>();
                if (p == null)
                    break;

                size.Width = Math.Max(size.Width, p.ActualWidth);
                size.Height = Math.Max(size.Height, p.ActualHeight);

                parent = p;
            }

            return size;
        }
    }
}
