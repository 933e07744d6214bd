using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Days.JalveRio
{
    /// <summary>
    /// A fixed sidebar entry: icon, label with its item count, a rear button (remove, or the
    /// entry's menu) and a progress bar for a running search.
    /// </summary>
    public partial class LrdAlbumTextBlock : UserControl
    {
        public static readonly DependencyProperty ImgProperty = DependencyProperty.Register("Img", typeof(string), typeof(LrdAlbumTextBlock));
        public static readonly DependencyProperty TexProperty = DependencyProperty.Register("Tex", typeof(string), typeof(LrdAlbumTextBlock));
        /// <summary>
        /// The label without the count; callers bind it to the culture's string, so the label
        /// follows a language change.
        /// </summary>
        public static readonly DependencyProperty TextOrgProperty = DependencyProperty.Register("TextOrg", typeof(string), typeof(LrdAlbumTextBlock), new PropertyMetadata(null, (d, e) => ((LrdAlbumTextBlock)d).UpdateString()));
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(LrdAlbumTextBlock));
        public static readonly DependencyProperty RemoveItemVisibleProperty = DependencyProperty.Register("RemoveItemVisible", typeof(Visibility), typeof(LrdAlbumTextBlock), new PropertyMetadata(Visibility.Collapsed));

        public delegate void DropItemsFromThumbnail(object sender, DragEventArgs e);
        public event DropItemsFromThumbnail DropItem;

        public delegate void SelectedChangedHandler(object sender, bool bNewValue);
        public event SelectedChangedHandler SelectedChanged;

        public event RoutedEventHandler TextMouseLeftButtonDown;

        public delegate void RemoveDeviceHandler(object sender);
        /// <summary>
        /// Called by the rear button, unless SetRightMenuIcon made it open the context menu.
        /// </summary>
        public RemoveDeviceHandler RemoveDevice;

        private string currentCount;
        private bool rightMenu;

        public LrdAlbumTextBlock()
        {
            InitializeComponent();
        }

        public string Img
        {
            get { return (string)GetValue(ImgProperty); }
            set { SetValue(ImgProperty, value); }
        }

        public string Tex
        {
            get { return (string)GetValue(TexProperty); }
            set { SetValue(TexProperty, value); }
        }

        public string TextOrg
        {
            get { return (string)GetValue(TextOrgProperty); }
            set { SetValue(TextOrgProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set
            {
                // Raised only on a real change, after the new value is stored.
                bool changed = value != (bool)GetValue(IsSelectedProperty);
                SetValue(IsSelectedProperty, value);
                if (changed && SelectedChanged != null)
                    SelectedChanged(this, value);
            }
        }

        public Visibility RemoveItemVisible
        {
            get { return (Visibility)GetValue(RemoveItemVisibleProperty); }
            set { SetValue(RemoveItemVisibleProperty, value); }
        }

        public GridLength RearButtonWidth
        {
            get { return RearColumn.Width; }
            set { RearColumn.Width = value; }
        }

        /// <summary>
        /// name is the entry's culture-independent identifier.
        /// </summary>
        public void SetContent(string name, string text, string img, Visibility removeItemVisible)
        {
            Uid = name;
            Img = img;
            TextOrg = text;
            RemoveItemVisible = removeItemVisible;
        }

        public void SetBitmap(ImageSource source)
        {
            IconImage.Source = source;
        }

        /// <summary>
        /// Shows the label as "text(count)".
        /// </summary>
        public void SetCount<T>(T count)
        {
            currentCount = count == null ? null : count.ToString();
            UpdateString();
        }

        public void UpdateString()
        {
            if (currentCount == null)
                Tex = TextOrg;
            else
                Tex = TextOrg + global::JalveRio.Properties.Resources.RES_strOpenKakko + currentCount + global::JalveRio.Properties.Resources.RES_strCloseKakko;
        }

        /// <summary>
        /// The rear button opens the entry's context menu instead of removing it.
        /// </summary>
        public void SetRightMenuIcon()
        {
            rightMenu = true;
            RearButton.Content = "▾";
        }

        public void VisibleProgressBar(uint max)
        {
            ProgressBar.Maximum = max;
            ProgressBar.Value = 0;
            ProgressText.Text = string.Empty;
            ProgressPanel.Visibility = Visibility.Visible;
        }

        public void SetProgressBarValue(double value)
        {
            ProgressBar.Value = value;
        }

        public void SetProgressText(string text)
        {
            ProgressText.Text = text;
        }

        /// <summary>
        /// Ends the progress display and shows the count found.
        /// </summary>
        public void CollapsedProgressBar(uint count)
        {
            ProgressPanel.Visibility = Visibility.Collapsed;
            SetCount(count);
        }

        private void Entry_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (TextMouseLeftButtonDown != null)
                TextMouseLeftButtonDown(this, e);
        }

        private void RearButton_Click(object sender, RoutedEventArgs e)
        {
            if (rightMenu)
            {
                if (ContextMenu != null)
                {
                    ContextMenu.PlacementTarget = RearButton;
                    ContextMenu.IsOpen = true;
                }
            }
            else if (RemoveDevice != null)
            {
                RemoveDevice(this);
            }
        }

        private void Dropitems(object sender, DragEventArgs e)
        {
            if (DropItem != null)
                DropItem(sender, e);
        }
    }
}
