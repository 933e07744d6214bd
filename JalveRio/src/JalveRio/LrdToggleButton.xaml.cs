/*
 * A WPF user control that shows an image above a text label and acts as a toggle with two images
 * and a string checked state. Checked and Unchecked are re-raised to subscribers unless the
 * one-shot UnEvnet flag is set. Image, text, checked image and default bitmap live in dependency
 * properties, and most setters also raise PropertyChanged. TextVisible and MenuIconStyle resize
 * the two rows of ContentGrid, row 0 for the image and row 1 for the text.
 */
namespace Days.JalveRio
{
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Media.Effects;
  using System.Windows.Media.Imaging;


  /// <summary>
  /// Interaction logic for LrdToggleButton.xaml
  /// </summary>
  public partial class LrdToggleButton : UserControl, INotifyPropertyChanged
  {

    #region 变量
    /// <summary>
    /// Pixel height given to the text row (row 1) whenever text is shown, by both TextVisible and
    /// MenuIconStyle.
    /// </summary>
    const double normalTextSize = 17.0;
    const double nrmalImgSize = 18.0;
    const double smallImgSize = 18.0;
    #endregion

    #region 委托

    public delegate void CheckedHandler(object sender, RoutedEventArgs e);

    public delegate void UnCheckedHandler(object sender, RoutedEventArgs e);
    #endregion

    #region 属性
    /// <summary>
    /// 触发Checked是否触发事件
    /// true：不触发事件，false：触发事件
    /// </summary>
    public bool UnEvnet;

    /// <summary>
    /// Raised from CheckedEvent only while UnEvnet is false; Unchecked follows the same rule
    /// through UncheckedEvent.
    /// </summary>
    public event CheckedHandler Checked;

    public event UnCheckedHandler Unchecked;

    public event PropertyChangedEventHandler PropertyChanged;


    // Using a DependencyProperty as the backing store for Img.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty ImgProperty =
        DependencyProperty.Register("Img", typeof(string), typeof(LrdToggleButton));

    /// <summary>
    /// Raises PropertyChanged only when a subscriber exists; this is separate from the change
    /// notification WPF gives the dependency properties themselves.
    /// </summary>
    private void NotifyChanged(string prop)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(prop));
      }
    }

    public string Img
    {
      get { return (string)GetValue(ImgProperty); }
      set
      {
        SetValue(ImgProperty, value);
        // bNotify is false only inside the three-argument constructor, so these notifications are
        // skipped there.
        if (bNotify) NotifyChanged("Img");
      }
    }

    // Using a DependencyProperty as the backing store for ImgWidth.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty ImgWidthProperty =
        DependencyProperty.Register("ImgWidth", typeof(string), typeof(LrdToggleButton));


    public string ImgWidth
    {
      get { return (string)GetValue(ImgWidthProperty); }
      set { SetValue(ImgWidthProperty, value); }
    }

    // Using a DependencyProperty as the backing store for ImgHeight.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty ImgHeightProperty =
        DependencyProperty.Register("ImgHeight", typeof(string), typeof(LrdToggleButton));



    public string ImgHeight
    {
      get { return (string)GetValue(ImgHeightProperty); }
      set { SetValue(ImgHeightProperty, value); }
    }


    // Using a DependencyProperty as the backing store for Tex.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty TexProperty =
        DependencyProperty.Register("Tex", typeof(string), typeof(LrdToggleButton));

    public string Tex
    {
      get { return (string)GetValue(TexProperty); }
      set
      {
        SetValue(TexProperty, value);
        // Tex ignores bNotify and always notifies.
        NotifyChanged("Tex");
      }
    }

    // Using a DependencyProperty as the backing store for IsChecked.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty IsCheckedProperty =
        DependencyProperty.Register("IsChecked", typeof(string), typeof(LrdToggleButton));

    /// <summary>
    /// The checked state is a string, not a bool; the three-argument constructor stores "true".
    /// </summary>
    public string IsChecked
    {
      get { return (string)GetValue(IsCheckedProperty); }
      set
      {
        SetValue(IsCheckedProperty, value);
        if (bNotify) NotifyChanged("IsChecked");
      }
    }

    public static readonly DependencyProperty CheckedImgProperty =
        DependencyProperty.Register("CheckedImg", typeof(string), typeof(LrdToggleButton));

    public string CheckedImg
    {
      get { return (string)GetValue(CheckedImgProperty); }
      set
      {
        SetValue(CheckedImgProperty, value);
        if (bNotify) NotifyChanged("CheckedImg");
      }
    }

    public static readonly DependencyProperty DefImgProperty =
        DependencyProperty.Register("DefImg", typeof(BitmapFrame), typeof(LrdToggleButton));

    public BitmapFrame DefImg
    {
      get { return (BitmapFrame)GetValue(DefImgProperty); }
      set
      {
        SetValue(DefImgProperty, value);
        NotifyChanged("DefImg");
      }
    }

    public static readonly DependencyProperty TextVisibleProperty =
        DependencyProperty.Register("TextVisible", typeof(Visibility), typeof(LrdToggleButton));

    /// <summary>
    /// The row layout changes only when this CLR setter runs; bindings and styles write the
    /// dependency property directly and skip it.
    /// </summary>
    public Visibility TextVisible
    {
      get { return (Visibility)GetValue(TextVisibleProperty); }
      set
      {
        // Collapsed removes the text row and lets the control shrink to the 18-pixel image.
        // Visible and Hidden both take the else branch, giving 18 + 17 = 35 pixels of rows,
        // MinWidth 35 and a 2-pixel top margin on the image.
        if (value == Visibility.Collapsed)
        {
          // Needs ContentGrid to have at least two row definitions, or the index throws.
          ContentGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
          this.MinWidth = 18.0;

          TogImgBlock.Width = 18.0;
          TogImgBlock.Height = 18.0;
          TogImgBlock.Margin = new Thickness(0, 0, 0, 0);
          ContentGrid.RowDefinitions[0].Height = new GridLength(18.0, GridUnitType.Pixel);
        }
        else
        {
          ContentGrid.RowDefinitions[1].Height = new GridLength(LrdToggleButton.normalTextSize, GridUnitType.Pixel);
          this.MinWidth = 35.0;

          TogImgBlock.Width = 18.0;
          TogImgBlock.Height = 18.0;
          TogImgBlock.Margin = new Thickness(0, 2, 0, 0);
          ContentGrid.RowDefinitions[0].Height = new GridLength(18.0, GridUnitType.Pixel);
        }
        // The value is stored only after the layout is adjusted.
        SetValue(TextVisibleProperty, value);
        NotifyChanged("TextVisible");
      }
    }

    /// <summary>
    /// Gate for the Img, IsChecked and CheckedImg notifications; the others ignore it.
    /// </summary>
    bool bNotify = true;
    #endregion

    #region 私有方法
    #endregion

    #region 公共方法

    public LrdToggleButton()
    {
      InitializeComponent();
      DefImg = null;
    }

    /// <summary>
    /// Fills the image, checked image and checked state without notifying, then turns notifications
    /// back on before DefImg, so only DefImg raises PropertyChanged.
    /// </summary>
    public LrdToggleButton(BitmapFrame bs, string img, string img_on)
    {
      InitializeComponent();
      bNotify = false;
      Img = img;
      CheckedImg = img_on;
      IsChecked = "true";
      bNotify = true;
      DefImg = bs;
    }


    void CheckedEvent(object sender, RoutedEventArgs e)
    {
      // With UnEvnet true the event is swallowed. The flag is then cleared even if nobody
      // subscribed, so setting it suppresses exactly one Checked or Unchecked event.
      if (null != this.Checked && !UnEvnet) this.Checked(sender, e);

      if (UnEvnet)
      {
        UnEvnet = false;
      }
    }

    /// <summary>
    /// Mirrors CheckedEvent: UnEvnet is reset by whichever of the two events comes first.
    /// </summary>
    void UncheckedEvent(object sender, RoutedEventArgs e)
    {
      if (null != this.Unchecked && !UnEvnet) this.Unchecked(sender, e);

      if (UnEvnet)
      {
        UnEvnet = false;
      }
    }

    /// <summary>
    /// Sets Img first and then Tex, so a subscriber sees two PropertyChanged events in that order
    /// when bNotify is true.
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
    #region MenuIconStyle 菜单按钮样式
    /// <summary>
    /// 按钮样式
    /// </summary>
    /// <param name="sty"></param> 图标：MenuIconTextSelect.IconOnly
    ///                            文字：MenuIconTextSelect.TextOnly
    ///                            图标和文字 MenuIconTextSelect.IconAndText
    public void MenuIconStyle(MenuIconTextSelect sty = MenuIconTextSelect.IconAndText)
    {
      // Only resizes rows; unlike TextVisible it leaves MinWidth and the image margin as they
      // were.
      if (sty == MenuIconTextSelect.IconAndText)
      {
        ContentGrid.RowDefinitions[0].Height = new GridLength(18, GridUnitType.Pixel);
        ContentGrid.RowDefinitions[1].Height = new GridLength(LrdToggleButton.normalTextSize, GridUnitType.Pixel);
      }
      else if (sty == MenuIconTextSelect.IconOnly)
      {
        ContentGrid.RowDefinitions[0].Height = new GridLength(18, GridUnitType.Pixel);
        ContentGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
      }
      else
      {
        // TextOnly, or any value other than the two above, hides the image row and keeps the
        // 17-pixel text row.
        ContentGrid.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Pixel);
        ContentGrid.RowDefinitions[1].Height = new GridLength(LrdToggleButton.normalTextSize, GridUnitType.Pixel);
      }
    }
    #endregion
    #endregion
  }
}
