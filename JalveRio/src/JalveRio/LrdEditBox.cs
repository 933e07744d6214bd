using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Days.JalveRio
{
    /// <summary>
    /// A label that turns into a text box while IsEditing is true. When the text box loses focus,
    /// its text becomes Value and LostFocusEditbox is raised with the text box as sender.
    /// </summary>
    public class LrdEditBox : UserControl
    {
        public delegate void LostFocusEditboxEvent(object sender, RoutedEventArgs e);
        /// <summary>
        /// Returns true when the click should start editing.
        /// </summary>
        public delegate bool MouseLeftDown(MouseButtonEventArgs e);

        public event MouseLeftDown MouseLeftDownEvent;
        public event LostFocusEditboxEvent LostFocusEditbox;

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(LrdEditBox));
        public static readonly DependencyProperty IsEditingProperty = DependencyProperty.Register("IsEditing", typeof(bool), typeof(LrdEditBox), new PropertyMetadata(false, (d, e) => ((LrdEditBox)d).UpdateEditing((bool)e.NewValue)));

        private TextBlock _textBlock = new TextBlock();
        private TextBox _textBox = new TextBox();
        private object _labelGrid;

        /// <summary>
        /// The name without the count; the owner keeps it to fall back on.
        /// </summary>
        public string AlbumName { get; set; }

        public uint NumberOfAsset { get; set; }

        /// <summary>
        /// Characters the text box refuses.
        /// </summary>
        public char[] InvalidChars { get; set; }

        public LrdEditBox()
        {
            _textBlock.VerticalAlignment = VerticalAlignment.Center;
            _textBlock.TextTrimming = TextTrimming.CharacterEllipsis;
            _textBlock.SetBinding(TextBlock.TextProperty, new Binding("Value") { Source = this });
            _textBox.Visibility = Visibility.Collapsed;
            _textBox.VerticalContentAlignment = VerticalAlignment.Center;
            _textBox.PreviewTextInput += TextBox_PreviewTextInput;
            _textBox.KeyDown += TextBox_KeyDown;
            _textBox.LostKeyboardFocus += TextBox_LostKeyboardFocus;

            Grid grid = new Grid();
            grid.Children.Add(_textBlock);
            grid.Children.Add(_textBox);
            Content = grid;
        }

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        /// <summary>
        /// The element whose width the text box takes while editing.
        /// </summary>
        public object LabelGrid
        {
            get { return _labelGrid; }
            set
            {
                _labelGrid = value;
                if (value != null)
                    _textBox.SetBinding(FrameworkElement.WidthProperty, new Binding("ActualWidth") { Source = value });
            }
        }

        /// <summary>
        /// Tag of the text box, the sender of LostFocusEditbox.
        /// </summary>
        public void SetTag(object tag)
        {
            _textBox.Tag = tag;
        }

        private void UpdateEditing(bool editing)
        {
            if (editing)
            {
                // Editing starts from the bare name, as the owners keep it (Value shows it with the count).
                _textBox.Text = AlbumName ?? Value;
                _textBox.Visibility = Visibility.Visible;
                _textBlock.Visibility = Visibility.Hidden;
                _textBox.Focus();
                _textBox.SelectAll();
            }
            else
            {
                _textBox.Visibility = Visibility.Collapsed;
                _textBlock.Visibility = Visibility.Visible;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (IsEditing || MouseLeftDownEvent == null)
                return;

            // The handlers look at the event's source, so it is this box, not the label inside it.
            MouseButtonEventArgs args = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton);
            args.RoutedEvent = e.RoutedEvent;
            args.Source = this;
            if (MouseLeftDownEvent(args))
            {
                IsEditing = true;
                // Handled, so the list item around the box doesn't take the focus back.
                e.Handled = true;
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (InvalidChars != null && e.Text.IndexOfAny(InvalidChars) >= 0)
                e.Handled = true;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return or F2 ends editing; the focus leaves the text box and the edit is kept.
            if (e.Key == Key.Return || e.Key == Key.F2)
                Keyboard.ClearFocus();
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!IsEditing)
                return;
            Value = _textBox.Text;
            IsEditing = false;
            if (LostFocusEditbox != null)
                LostFocusEditbox(_textBox, e);
        }
    }
}
