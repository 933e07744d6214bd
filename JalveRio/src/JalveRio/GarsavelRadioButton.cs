/*
 * A XAML-backed radio-style button that exposes image, text, check and group settings as string
 * dependency properties, and forwards its checked and unchecked notifications to custom events
 * kept in delegate fields. Its icon and text sit in rows 0 and 1 of ContentGrid, which TextVisible
 * and MenuIconStyle size directly. Setting IsCollapse through the CLR property animates Width
 * between 0 and 24 over 500 ms with one reusable storyboard. Completion handlers then fix the
 * final Width and MinWidth, because the storyboard does not hold its end value.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;


namespace Days.JalveRio
{
    public partial class GarsavelRadioButton : UserControl, INotifyPropertyChanged
    {
        public delegate void CheckedHandler(object sender, RoutedEventArgs e);

        public delegate void UnCheckedHandler(object sender, RoutedEventArgs e);

        public static readonly DependencyProperty ImgProperty =
            DependencyProperty.Register("Img", typeof(string), typeof(GarsavelRadioButton));

        public static readonly DependencyProperty CheckedImgProperty =
            DependencyProperty.Register("CheckedImg", typeof(string), typeof(GarsavelRadioButton));

        public static readonly DependencyProperty TexProperty =
            DependencyProperty.Register("Tex", typeof(string), typeof(GarsavelRadioButton));

        /// <summary>
        /// Stored as a string, not a bool, like the size properties below.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(string), typeof(GarsavelRadioButton));

        public static readonly DependencyProperty GroupProperty =
            DependencyProperty.Register("Group", typeof(string), typeof(GarsavelRadioButton));

        public static readonly DependencyProperty ImgWidthProperty =
            DependencyProperty.Register("ImgWidth", typeof(string), typeof(GarsavelRadioButton));

        public static readonly DependencyProperty ImgHeightProperty =
            DependencyProperty.Register("ImgHeight", typeof(string), typeof(GarsavelRadioButton));

        public static readonly DependencyProperty TextVisibleProperty =
            DependencyProperty.Register("TextVisible", typeof(Visibility), typeof(GarsavelRadioButton));

        public static readonly DependencyProperty IsCollapseProperty =
            DependencyProperty.Register("IsCollapse", typeof(bool), typeof(GarsavelRadioButton));

        public static readonly DependencyProperty DefImgProperty =
            DependencyProperty.Register("DefImg", typeof(BitmapFrame), typeof(GarsavelRadioButton));

        /// <summary>
        /// Row height in pixels used for the text row (row 1), so the text row is zero-high in
        /// every layout this class sets.
        /// </summary>
        private const double normalTextSize = 0;

        private const double normalImgSize = 24;

        private const double smallImgSize = 24;

        /// <summary>
        /// Backing delegates for the custom events, combined and removed with
        /// Delegate.Combine/Remove; null when there are no subscribers.
        /// </summary>
        private CheckedHandler _myChecked;

        private UnCheckedHandler _myUnChecked;

        private PropertyChangedEventHandler _propertyChanged;

        private Storyboard storyboard;

        public event CheckedHandler Checked
        {
            add { _myChecked = (CheckedHandler) Delegate.Combine(_myChecked, value); }
            remove { _myChecked = (CheckedHandler) Delegate.Remove(_myChecked, value); }
        }

        public event UnCheckedHandler Unchecked
        {
            add { _myUnChecked = (UnCheckedHandler) Delegate.Combine(_myUnChecked, value); }
            remove { _myUnChecked = (UnCheckedHandler) Delegate.Remove(_myUnChecked, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChanged = (PropertyChangedEventHandler) Delegate.Combine(_propertyChanged, value); }
            remove { _propertyChanged = (PropertyChangedEventHandler) Delegate.Remove(_propertyChanged, value); }
        }

        /// <summary>
        /// Only the DefImg setter raises PropertyChanged.
        /// </summary>
        private void NotifyChanged(string prop)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        public string Img
        {
            get { return (string) GetValue(ImgProperty); }
            set { SetValue(ImgProperty, value); }
        }

        public string CheckedImg
        {
            get { return (string) GetValue(CheckedImgProperty); }
            set { SetValue(CheckedImgProperty, value); }
        }

        public string Tex
        {
            get { return (string) GetValue(TexProperty); }
            set { SetValue(TexProperty, value); }
        }

        public string IsChecked
        {
            get { return (string) GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public string Group
        {
            get { return (string) GetValue(GroupProperty); }
            set { SetValue(GroupProperty, value); }
        }

        public string ImgWidth
        {
            get { return (string) GetValue(ImgWidthProperty); }
            set { SetValue(ImgWidthProperty, value); }
        }

        public string ImgHeight
        {
            get { return (string) GetValue(ImgHeightProperty); }
            set { SetValue(ImgHeightProperty, value); }
        }

        /// <summary>
        /// WPF bindings and styles call SetValue directly, so the row-height change in this setter
        /// runs only when code assigns the CLR property.
        /// </summary>
        public Visibility TextVisible
        {
            get { return (Visibility) GetValue(TextVisibleProperty); }
            set
            {
				if (value == Visibility.Collapsed)
				{
                    ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Pixel);
				}
				else
				{
                    ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Pixel);
				}
				SetValue(TextVisibleProperty, value);
			}
        }



        /// <summary>
        /// The collapse animation starts only through this setter. A binding or style that sets
        /// IsCollapseProperty changes the value without animating.
        /// </summary>
        public bool IsCollapse
        {
            get { return (bool) GetValue(IsCollapseProperty); }
            set
            {
                SetValue(IsCollapseProperty, value);
                OnIsColaspeChange(this, value);
            }
        }

        public BitmapFrame DefImg
        {
            get { return (BitmapFrame) GetValue(DefImgProperty); }
            set
            {
                SetValue(DefImgProperty, value);
                NotifyChanged("DefImg");
            }
        }

        /// <summary>
        /// false expands the control from width 0 to 24, and true shrinks it from its current width
        /// to 0. Each direction returns early when the control is already in the target state.
        /// </summary>
        private void OnIsColaspeChange(DependencyObject d, bool value)
        {    
			if (!value)
			{
				// A positive ActualWidth means the control is already visible, so no expand
				// animation runs.
				if (ActualWidth > 0)
				{
					return;
				}
				// The storyboard is non-null only while a previous animation has not completed.
				// Its children are cleared so the new animation replaces the old one.
				if (storyboard != null)
				{
					storyboard.Children.Clear();
				}
				else
				{
					storyboard = new Storyboard();
				}
				var animWidth = new DoubleAnimationUsingKeyFrames();
				animWidth.BeginTime = new TimeSpan(0);
				var keyframesW2 = new DoubleKeyFrameCollection();
				var keyframeW2 = new SplineDoubleKeyFrame
				{
					KeyTime = TimeSpan.FromSeconds(0),
					Value = 0
				};
				keyframesW2.Add(keyframeW2);

				var keyframeW1 = new SplineDoubleKeyFrame
				{
					KeyTime = TimeSpan.FromMilliseconds(500)
				};
				if (TextVisible == Visibility.Collapsed)
				{
					keyframeW1.Value = 24;
				}
				else
				{
					keyframeW1.Value = 24;
				}
				keyframeW1.KeySpline = new KeySpline(0.2, 1, 1, 1);
				keyframesW2.Add(keyframeW1);
				animWidth.KeyFrames = keyframesW2;
				Storyboard.SetTarget(animWidth, this);
				Storyboard.SetTargetProperty(animWidth, new PropertyPath(WidthProperty));
				storyboard.Children.Add(animWidth);
				// Stop drops the animated Width when the storyboard finishes, which is why
				// AnimiationCompleted1 sets the final width itself.
				storyboard.FillBehavior = FillBehavior.Stop;
				storyboard.Completed += AnimiationCompleted1;
				storyboard.Begin();
			}
			else
			{
				// Already zero-wide, so there is nothing to collapse.
				if (ActualWidth == 0)
				{
					return;
				}
				if (storyboard != null)
				{
					storyboard.Children.Clear();
				}
				else
				{
					storyboard = new Storyboard();
				}

				var animWidth = new DoubleAnimationUsingKeyFrames();
				animWidth.BeginTime = new TimeSpan(0);
				var keyframesW2 = new DoubleKeyFrameCollection();
				// Starts from the current width, for example 24, and eases to 0 at 500 ms.
				var keyframeW2 = new SplineDoubleKeyFrame
				{
					KeyTime = TimeSpan.FromSeconds(0),
					Value = ActualWidth
				};
				keyframesW2.Add(keyframeW2);

				var keyframeW1 = new SplineDoubleKeyFrame
				{
					KeyTime = TimeSpan.FromMilliseconds(500),
					Value = 0
				};
				keyframeW1.KeySpline = new KeySpline(0.2, 1, 1, 1);
				keyframesW2.Add(keyframeW1);
				animWidth.KeyFrames = keyframesW2;
				Storyboard.SetTarget(animWidth, this);
				Storyboard.SetTargetProperty(animWidth, new PropertyPath(WidthProperty));
				storyboard.Children.Add(animWidth);
				storyboard.FillBehavior = FillBehavior.Stop;
				// Removes the expand handler in case this storyboard was reused from an unfinished
				// expand, so only AnimiationCompleted2 fixes the final width.
				storyboard.Completed -= AnimiationCompleted1;
				storyboard.Completed += AnimiationCompleted2;
				// MinWidth is cleared first, otherwise the animation could not take Width below
				// the 24 left by a previous expand.
				MinWidth = 0;
				storyboard.Begin();
			}
        }

        /// <summary>
        /// Runs after an expand: a MinWidth of 24 keeps the width reached by the animation, and a
        /// NaN Width returns sizing to layout.
        /// </summary>
        private void AnimiationCompleted1(object sender, EventArgs e)
        {
            if (TextVisible == Visibility.Collapsed)
            {
                MinWidth = 24;
            }
            else
            {
                MinWidth = 24;
            }
            Width = Double.NaN;
            // Cleared so the next IsCollapse change builds a fresh storyboard rather than reusing
            // this one.
            storyboard = null;
        }
        private void AnimiationCompleted2(object sender, EventArgs e)
        {
            // FillBehavior.Stop releases the animated value, so a local Width of 0 keeps the
            // control collapsed.
            Width = 0;
            storyboard = null;
        }

        public GarsavelRadioButton()
        {
            // Loads the XAML part that defines ContentGrid, which TextVisible and MenuIconStyle
            // index as rows 0 and 1.
            InitializeComponent();
        }

        /// <summary>
        /// Forwards the original sender and args to every subscriber of Checked; nothing happens
        /// when there are none.
        /// </summary>
        private void CheckedEvent(object sender, RoutedEventArgs e)
        {
            if (_myChecked != null)
            {
                _myChecked(sender, e);
            }
        }

        private void UncheckedEvent(object sender, RoutedEventArgs e)
        {
            if (_myUnChecked != null)
            {
                _myUnChecked(sender, e);
            }
        }

        /// <summary>
        /// Sets Img and Tex together; these are the same string dependency properties a binding
        /// would set.
        /// </summary>
        public void SetContent(string path, string text)
        {
            Img = path;
            Tex = text;
        }

        public void SetImage(string path)
        {
            Img = path;
        }

        public void SetText(string text)
        {
            Tex = text;
        }

        /// <summary>
        /// IconAndText and IconOnly both give the icon row 24 pixels and the text row
        /// normalTextSize. Any other value sets both rows to normalTextSize. ContentGrid must have
        /// at least two row definitions.
        /// </summary>
        public void MenuIconStyle(MenuIconTextSelect sty = MenuIconTextSelect.IconAndText)
        {
            if (sty == MenuIconTextSelect.IconAndText)
            {
                ContentGrid.RowDefinitions[0].Height = new GridLength(24, GridUnitType.Pixel);
                ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Pixel);
            }
            else if (sty == MenuIconTextSelect.IconOnly)
            {
                ContentGrid.RowDefinitions[0].Height = new GridLength(24, GridUnitType.Pixel);
                ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Pixel);
            }
            else
            {
                ContentGrid.RowDefinitions[0].Height = new GridLength(normalTextSize, GridUnitType.Pixel);
                ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Pixel);
            }
        }
    }
}
