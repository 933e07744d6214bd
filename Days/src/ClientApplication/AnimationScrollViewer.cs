/*
 * Lets the scroll position be animated: the built-in offsets are read-only, so two private
 * dependency properties serve as animation targets, and their change callbacks pass each new value
 * on to ScrollToHorizontalOffset and ScrollToVerticalOffset. AnimationScrollToOffset starts one
 * animation per axis from the current offsets, both with the same duration.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Days.ClientApplication
{
    /// <summary>A scroll viewer that can glide to an offset instead of jumping there.</summary>
    public class AnimationScrollViewer : ScrollViewer
    {
        private static readonly DependencyProperty AnimatedHorizontalOffsetProperty = DependencyProperty.Register(
            "AnimatedHorizontalOffset", typeof(double), typeof(AnimationScrollViewer),
            new PropertyMetadata(0.0, (d, e) => ((AnimationScrollViewer)d).ScrollToHorizontalOffset((double)e.NewValue)));

        private static readonly DependencyProperty AnimatedVerticalOffsetProperty = DependencyProperty.Register(
            "AnimatedVerticalOffset", typeof(double), typeof(AnimationScrollViewer),
            new PropertyMetadata(0.0, (d, e) => ((AnimationScrollViewer)d).ScrollToVerticalOffset((double)e.NewValue)));

        /// <summary>Scrolls from the current offsets to the given ones over the given milliseconds.</summary>
        public void AnimationScrollToOffset(double horizontalOffset, double verticalOffset, double milliseconds)
        {
            Duration duration = new Duration(TimeSpan.FromMilliseconds(milliseconds));
            // Starting From the live offset avoids a jump, and a second call during a glide
            // replaces the running animation with one that starts wherever the view is now.
            BeginAnimation(AnimatedHorizontalOffsetProperty, new DoubleAnimation(HorizontalOffset, horizontalOffset, duration));
            BeginAnimation(AnimatedVerticalOffsetProperty, new DoubleAnimation(VerticalOffset, verticalOffset, duration));
        }
    }
}
