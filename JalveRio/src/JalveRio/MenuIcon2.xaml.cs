/*
 * Menu button control like MenuIcon, except that its image is supplied as a DataTemplate rather
 * than a path string. Image, text, size strings and the enable flag live in dependency properties,
 * and clicks reach callers through Clicked. It raises no PropertyChanged and has no
 * text-visibility or style switching, so views follow changes only through dependency property
 * bindings.
 */
using System.Windows.Controls;
using System.Windows;
namespace Days.JalveRio
{
    /// <summary>
    /// MenuIcon2.xaml 的互動邏輯
    /// </summary>
    public partial class MenuIcon2 : UserControl
    {
        //內文元件介紹
        //按鈕、圖片和文字所組成的介面方式。

        #region 事件
        public delegate void ClickHandler(object sender, RoutedEventArgs e);
        /// <summary>
        /// Raised by ClickEvent with the original sender and event arguments.
        /// </summary>
        public event ClickHandler Clicked;
        #endregion

        #region 上傳所需資訊
        //上傳所需資訊
        public DataTemplate Img
        {
            // Holds a DataTemplate that describes the image content, not a file path.
            get { return (DataTemplate)GetValue(ImgProperty); }
            set { SetValue(ImgProperty, value); }
        }

        public string ImgWidth
        {
            get { return (string)GetValue(ImgWidthProperty); }
            set { SetValue(ImgWidthProperty, value); }
        }
        public string ImgHeight
        {
            get { return (string)GetValue(ImgHeightProperty); }
            set { SetValue(ImgHeightProperty, value); }
        }

        public string Tex
        {
            get { return (string)GetValue(TexProperty); }
            set { SetValue(TexProperty, value); }
        }

        public bool IsEnable
        {
            get { return (bool)GetValue(IsEnableProperty); }
            set { SetValue(IsEnableProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so the defaults are null for the template and strings and
        /// false for IsEnable.
        /// </summary>
        public static readonly DependencyProperty ImgProperty = DependencyProperty.Register("Img", typeof(DataTemplate), typeof(MenuIcon2));
        public static readonly DependencyProperty ImgWidthProperty = DependencyProperty.Register("ImgWidth", typeof(string), typeof(MenuIcon2));
        public static readonly DependencyProperty ImgHeightProperty = DependencyProperty.Register("ImgHeight", typeof(string), typeof(MenuIcon2));
        public static readonly DependencyProperty TexProperty = DependencyProperty.Register("Tex", typeof(string), typeof(MenuIcon2));
        public static readonly DependencyProperty IsEnableProperty = DependencyProperty.Register("IsEnable", typeof(bool), typeof(MenuIcon2));

        #endregion

        #region 初始化
        public MenuIcon2()
        {
            InitializeComponent();
            // Set here because the registered default for IsEnable is false.
            IsEnable = true;
        }
        #endregion

        #region 事件處理暨相關自訂事件
        /// <summary>
        /// Forwards a click to Clicked subscribers and does nothing when none are attached.
        /// </summary>
        private void ClickEvent(object sender, RoutedEventArgs e)
        {
            if (Clicked != null)
                Clicked(sender, e);
        }
        #endregion

        #region 內功函式

        /// <summary>
        /// 替MenuIcon輸入內容
        /// </summary>
        /// <param name="path"></param>
        /// <param name="text"></param>
        public void SetContent(DataTemplate path, string text)
        {
            // The path parameter is a DataTemplate despite its name; both values go straight into
            // the dependency properties.
            this.Img = path;
            this.Tex = text;
        }

        /// <summary>
        /// 替MenuIcon輸入圖片
        /// </summary>
        /// <param name="path"></param>
        public void SetImage(DataTemplate path)
        {
            this.Img = path;
        }

        /// <summary>
        /// 替MenuIcon輸入文字
        /// </summary>
        /// <param name="text"></param>
        public void SetText(string text)
        {
            this.Tex = text;
        }
        #endregion
    }
}
