namespace Days.JalveRio
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Media.Effects;
  using System.Windows.Media.Imaging;

  /// <summary>
  /// Interaction logic for LrdToggleButton2.xaml
  /// </summary>
  public partial class LrdToggleButton2 : UserControl
  {

    #region 变量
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
    /// Raised with the inner ToggleButton as sender. It is skipped once after UnEvnet is set to
    /// true.
    /// </summary>
    public event CheckedHandler Checked;

    public event UnCheckedHandler Unchecked;


    // Using a DependencyProperty as the backing store for Img.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty ImgProperty =
        DependencyProperty.Register("Img", typeof(DataTemplate), typeof(LrdToggleButton2));

    /// <summary>
    /// Used as the ContentTemplate of the inner ToggleButton. Unlike LrdToggleButton, this control
    /// raises no PropertyChanged.
    /// </summary>
    public DataTemplate Img
    {
      get { return (DataTemplate)GetValue(ImgProperty); }
      set
      {
        SetValue(ImgProperty, value);
      }
    }

    // Using a DependencyProperty as the backing store for ImgWidth.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty ImgWidthProperty =
        DependencyProperty.Register("ImgWidth", typeof(string), typeof(LrdToggleButton2));


    public string ImgWidth
    {
      get { return (string)GetValue(ImgWidthProperty); }
      set { SetValue(ImgWidthProperty, value); }
    }

    // Using a DependencyProperty as the backing store for ImgHeight.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty ImgHeightProperty =
        DependencyProperty.Register("ImgHeight", typeof(string), typeof(LrdToggleButton2));



    public string ImgHeight
    {
      get { return (string)GetValue(ImgHeightProperty); }
      set { SetValue(ImgHeightProperty, value); }
    }


    // Using a DependencyProperty as the backing store for Tex.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty TexProperty =
        DependencyProperty.Register("Tex", typeof(string), typeof(LrdToggleButton2));

    public string Tex
    {
      get { return (string)GetValue(TexProperty); }
      set
      {
        SetValue(TexProperty, value);
      }
    }

    // Using a DependencyProperty as the backing store for IsChecked.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty IsCheckedProperty =
        DependencyProperty.Register("IsChecked", typeof(string), typeof(LrdToggleButton2));

    /// <summary>
    /// Held as a string such as "true" and bound to the inner ToggleButton's IsChecked. Set UnEvnet
    /// to true first to change it without raising Checked or Unchecked.
    /// </summary>
    public string IsChecked
    {
      get { return (string)GetValue(IsCheckedProperty); }
      set
      {
        SetValue(IsCheckedProperty, value);
      }
    }



    #endregion

    #region 私有方法
    #endregion

    #region 公共方法

    public LrdToggleButton2()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Starts the button checked.
    /// </summary>
    public LrdToggleButton2(BitmapFrame bs, DataTemplate img, string img_on)
    {
      InitializeComponent();
      Img = img;
      IsChecked = "true";
    }


    /// <summary>
    /// Forwards the inner Checked event unless UnEvnet is set, then clears the flag. It stays set
    /// until a Checked or Unchecked event actually arrives.
    /// </summary>
    void CheckedEvent(object sender, RoutedEventArgs e)
    {
      if (null != this.Checked && !UnEvnet) this.Checked(sender, e);

      if (UnEvnet)
      {
        UnEvnet = false;
      }
    }

    /// <summary>
    /// Follows the same one-shot rule as CheckedEvent. A single UnEvnet covers whichever of the two
    /// events fires next.
    /// </summary>
    void UncheckedEvent(object sender, RoutedEventArgs e)
    {
      if (null != this.Unchecked && !UnEvnet) this.Unchecked(sender, e);

      if (UnEvnet)
      {
        UnEvnet = false;
      }
    }

    public void SetContent(DataTemplate path, string text)
    {
      Img = path;
      Tex = text;
    }
    public void SetImage(DataTemplate path)
    {
      Img = path;
    }
    public void SetText(string text)
    {
      Tex = text;
    }
    #endregion
  }

}
