/*
 * Menu button control made of an image path, a text label and an enable flag, each stored in a
 * dependency property. Setting Img, Tex or IsEnable through its property wrapper also raises
 * PropertyChanged. Clicks reach callers through the Clicked event. The TextVisible setter and
 * MenuIconStyle both resize the image and text rows of ContentGrid, which must have at least two
 * row definitions.
 */
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
namespace Days.JalveRio
{
    /// <summary>
    /// MenuIcon.xaml 的互動邏輯
    /// </summary>
    public partial class MenuIcon : UserControl,INotifyPropertyChanged
    {
        //內文元件介紹
        //按鈕、圖片和文字所組成的介面方式。
        private const double normalTextSize = 15;
        /// <summary>
        /// Pixel height of the image row used by MenuIconStyle.
        /// </summary>
        private const double normalImgSize = 24;
        private const double smallImgSize = 24;
        #region 事件
        public delegate void ClickHandler(object sender, RoutedEventArgs e);
        /// <summary>
        /// Raised by ClickEvent with the original sender and event arguments.
        /// </summary>
        public event ClickHandler Clicked;
        #endregion

        #region 上傳所需資訊
        //上傳所需資訊
        public string Img
        {
            get { return (string)GetValue(ImgProperty); }
            // WPF bindings and XAML set the dependency property directly and skip this wrapper, so
            // PropertyChanged is raised only when code assigns Img.
            set { SetValue(ImgProperty, value);NotifyChanged("Img"); }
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
            set { SetValue(TexProperty, value); NotifyChanged("Tex"); }
        }

        public bool IsEnable {
            get { return (bool)GetValue(IsEnableProperty); }
            set { SetValue(IsEnableProperty, value); NotifyChanged("IsEnable"); }
        }

        public Visibility TextVisible
        {
            get { return (Visibility)GetValue(TextVisibleProperty); }
            // Collapsing shrinks the text row to 0 px and MinWidth to 24; any other value gives a
            // 17 px row and MinWidth 39. The layout changes only when code uses this wrapper, not
            // when a binding sets the property.
            set {
                if(value == System.Windows.Visibility.Collapsed)
                {
                    ContentGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
                    this.MinWidth = 24;
                }
                else
                {
                    ContentGrid.RowDefinitions[1].Height = new GridLength(17, GridUnitType.Pixel);
                    this.MinWidth = 39;
                }
                SetValue(TextVisibleProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Registered without metadata, so defaults are null for the strings, false for IsEnable
        /// and Visible for TextVisible.
        /// </summary>
        public static readonly DependencyProperty ImgProperty = DependencyProperty.Register("Img", typeof(string), typeof(MenuIcon));
        public static readonly DependencyProperty ImgWidthProperty = DependencyProperty.Register("ImgWidth", typeof(string), typeof(MenuIcon));
        public static readonly DependencyProperty ImgHeightProperty = DependencyProperty.Register("ImgHeight", typeof(string), typeof(MenuIcon));
        public static readonly DependencyProperty TexProperty = DependencyProperty.Register("Tex", typeof(string), typeof(MenuIcon));
        public static readonly DependencyProperty IsEnableProperty = DependencyProperty.Register("IsEnable", typeof(bool), typeof(MenuIcon));
        public static readonly DependencyProperty TextVisibleProperty = DependencyProperty.Register("TextVisible", typeof(Visibility), typeof(MenuIcon));
        

        #region 介面更新
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no listener is attached.
        /// </summary>
        private void NotifyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
        }
        #endregion

        #region 初始化
        public MenuIcon()
        {      
            InitializeComponent();
            // Set here because the registered default for IsEnable is false.
            IsEnable = true;
        }
        #endregion

        #region 事件處理暨相關自訂事件
        /// <summary>
        /// Forwards a click to Clicked subscribers and does nothing when there are none.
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
        public void SetContent(string path, string text)
        {
            // Both assignments go through the wrappers, so each raises PropertyChanged.
            this.Img = path;
            this.Tex = text;
        }

        /// <summary>
        /// 替MenuIcon輸入圖片
        /// </summary>
        /// <param name="path"></param>
        public void SetImage(string path)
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

        /// <summary>
        /// 設定MenuIcon之外觀
        /// </summary>
        /// <param name="sty"></param>
        public void MenuIconStyle(MenuIconTextSelect sty = MenuIconTextSelect.IconAndText)
        {
            // IconAndText gives rows of 24 and 15 px, and IconOnly gives 24 and 0. Any other value
            // shows text only, with 0 and 15. Unlike the TextVisible setter, this leaves MinWidth
            // and the TextVisible property unchanged.
            switch (sty)
            {
                case MenuIconTextSelect.IconAndText:
                    this.ContentGrid.RowDefinitions[0].Height = new GridLength(normalImgSize, GridUnitType.Pixel);
                    this.ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Pixel);
                    break;
                case MenuIconTextSelect.IconOnly:
                    this.ContentGrid.RowDefinitions[0].Height = new GridLength(normalImgSize, GridUnitType.Pixel);
                    this.ContentGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
                    break;
                default:
                    this.ContentGrid.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Pixel);
                    this.ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Pixel);
                    break;
            }
        }
        #endregion
    }
}
