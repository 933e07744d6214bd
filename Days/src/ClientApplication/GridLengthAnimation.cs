using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Days.ClientApplication
{
    /// <summary>
    /// Animates a GridLength (a column's width, a row's height) from From to To; the value keeps
    /// From's unit until the end, where it takes To's.
    /// </summary>
    public class GridLengthAnimation : AnimationTimeline
    {
        public static readonly DependencyProperty FromProperty = DependencyProperty.Register("From", typeof(GridLength), typeof(GridLengthAnimation));
        public static readonly DependencyProperty ToProperty = DependencyProperty.Register("To", typeof(GridLength), typeof(GridLengthAnimation));

        /// <summary>What the caller wants back in its Completed handler.</summary>
        internal object tag;

        public GridLength From
        {
            get { return (GridLength)GetValue(FromProperty); }
            set { SetValue(FromProperty, value); }
        }

        public GridLength To
        {
            get { return (GridLength)GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }

        public override Type TargetPropertyType
        {
            get { return typeof(GridLength); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new GridLengthAnimation();
        }

        public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, AnimationClock animationClock)
        {
            double progress = animationClock.CurrentProgress ?? 1.0;
            double value = From.Value + (To.Value - From.Value) * progress;
            return new GridLength(value, progress < 1.0 ? From.GridUnitType : To.GridUnitType);
        }
    }
}
