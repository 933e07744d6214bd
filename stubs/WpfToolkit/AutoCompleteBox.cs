// Stand-in for the WPF Toolkit's AutoCompleteBox (System.Windows.Controls.Input.Toolkit), with only the
// members the program uses: a text box whose typed text filters ItemsSource (through TextFilter, by
// default "starts with") into a drop-down list; a click or Enter on a suggestion puts it into Text.
// Its look is the default style in Themes/Generic.xaml, with the parts "Text" and "Selector".
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

[assembly: System.Windows.ThemeInfo(System.Windows.ResourceDictionaryLocation.None, System.Windows.ResourceDictionaryLocation.SourceAssembly)]

namespace System.Windows.Controls
{
    /// <summary>Tells whether an item matches the search text.</summary>
    public delegate bool AutoCompleteFilterPredicate<T>(string search, T item);

    [TemplatePart(Name = "Text", Type = typeof(TextBox))]
    [TemplatePart(Name = "Selector", Type = typeof(ListBox))]
    public class AutoCompleteBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(AutoCompleteBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextPropertyChanged));

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(AutoCompleteBox));

        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(
            "IsDropDownOpen", typeof(bool), typeof(AutoCompleteBox),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly RoutedEvent TextChangedEvent = EventManager.RegisterRoutedEvent(
            "TextChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AutoCompleteBox));

        /// <summary>The selection of the suggestion list, which bubbles up from it.</summary>
        public static readonly RoutedEvent SelectionChangedEvent = Selector.SelectionChangedEvent.AddOwner(typeof(AutoCompleteBox));

        static AutoCompleteBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AutoCompleteBox), new FrameworkPropertyMetadata(typeof(AutoCompleteBox)));
        }

        private TextBox textBox;
        private ListBox selector;
        private bool ownChange;

        public AutoCompleteBox()
        {
            TextFilter = (search, item) => item != null && item.StartsWith(search ?? string.Empty, StringComparison.CurrentCultureIgnoreCase);
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        /// <summary>Decides which items (as text) are offered for the typed text; the last delegate's answer counts.</summary>
        public AutoCompleteFilterPredicate<string> TextFilter { get; set; }

        public event RoutedEventHandler TextChanged
        {
            add { AddHandler(TextChangedEvent, value); }
            remove { RemoveHandler(TextChangedEvent, value); }
        }

        public event SelectionChangedEventHandler SelectionChanged
        {
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            if (textBox != null) textBox.TextChanged -= TextBox_TextChanged;
            if (selector != null) selector.PreviewMouseLeftButtonUp -= Selector_MouseUp;
            base.OnApplyTemplate();
            textBox = GetTemplateChild("Text") as TextBox;
            selector = GetTemplateChild("Selector") as ListBox;
            if (textBox != null)
            {
                textBox.Text = Text ?? string.Empty;
                textBox.TextChanged += TextBox_TextChanged;
            }
            if (selector != null) selector.PreviewMouseLeftButtonUp += Selector_MouseUp;
        }

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (AutoCompleteBox)d;
            string text = (string)e.NewValue ?? string.Empty;
            if (box.textBox != null && box.textBox.Text != text)
            {
                box.ownChange = true;
                box.textBox.Text = text;
                box.ownChange = false;
            }
            box.RaiseEvent(new RoutedEventArgs(TextChangedEvent, box));
        }

        /// <summary>Typed text goes into Text and refilters the suggestions.</summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ownChange) return;
            Text = textBox.Text;
            List<object> found = new List<object>();
            if (ItemsSource != null && Text.Length > 0)
                found = ItemsSource.Cast<object>().Where(i => TextFilter == null || TextFilter(Text, Convert.ToString(i))).ToList();
            if (selector != null) selector.ItemsSource = found;
            IsDropDownOpen = found.Count > 0;
        }

        private void Selector_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Commit();
        }

        /// <summary>Puts the chosen suggestion into Text and closes the list.</summary>
        private void Commit()
        {
            if (selector == null || selector.SelectedItem == null) return;
            Text = Convert.ToString(selector.SelectedItem);
            if (textBox != null) textBox.CaretIndex = textBox.Text.Length;
            IsDropDownOpen = false;
        }

        /// <summary>While the list is open, Up and Down move through it, Enter takes the suggestion and Escape closes it.</summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (!IsDropDownOpen || selector == null) return;
            switch (e.Key)
            {
                case Key.Down:
                    if (selector.SelectedIndex < selector.Items.Count - 1) selector.SelectedIndex++;
                    e.Handled = true;
                    break;
                case Key.Up:
                    if (selector.SelectedIndex > 0) selector.SelectedIndex--;
                    e.Handled = true;
                    break;
                case Key.Enter:
                    Commit();
                    break;
                case Key.Escape:
                    IsDropDownOpen = false;
                    break;
            }
        }
    }
}
