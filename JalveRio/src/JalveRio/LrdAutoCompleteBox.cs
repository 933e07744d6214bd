/*
 * Extends the WPF AutoCompleteBox so that, once its template is applied, the inner text box gets a
 * cut/copy/paste context menu, the shared text box style with optional ellipsis setters and
 * centered text, and the drop-down list gets a panel background, a minimum width and selection of
 * the row under the pointer on mouse-down. The right-button preview records the text selection,
 * and the menu's Opened handler restores it and enables items from that selection and the
 * clipboard, so the two handlers work as a pair. Two dependency properties size the drop-down, but
 * their change callbacks only reach the list after OnApplyTemplate has stored it.
 */
namespace Days.JalveRio
{
    using Atlas.Framework.Core.Definitions;
    using Days.LrdGlobalDataName;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public class LrdAutoCompleteBox : System.Windows.Controls.AutoCompleteBox
    {

        #region dependency property
        /// <summary>
        /// Setting ListBoxWidth gives the list, and each FrameworkElement above it in its logical
        /// tree, a fixed width and left alignment (see OnListBoxWidthChanged).
        /// </summary>
        public static readonly DependencyProperty ListBoxWidthProperty = DependencyProperty.Register(
            "ListBoxWidth",
            typeof(double),
            typeof(LrdAutoCompleteBox),
            new PropertyMetadata(OnListBoxWidthChanged));

        /// <summary>
        /// Applied to the list in OnApplyTemplate when greater than 0, and from the change callback
        /// once the list exists.
        /// </summary>
        public static readonly DependencyProperty ListBoxMinWidthProperty = DependencyProperty.Register(
            "ListBoxMinWidth",
            typeof(double),
            typeof(LrdAutoCompleteBox),
            new PropertyMetadata(OnListBoxMinWidthChanged));

        /// <summary>
        /// Template part "Selector"; it is null until OnApplyTemplate runs, and the change
        /// callbacks and List_MouseDown depend on it.
        /// </summary>
        private ListBox list;

        /// <summary>
        /// Returns the template part "Text", so callers get null before the template has been
        /// applied.
        /// </summary>
        public TextBox GetTextBox()
        {
            return this.textbox;
        }

        private TextBox textbox;
        /// <summary>
        /// Items are added in the order cut, copy, paste, and CxmOpened reaches them by index 0, 1
        /// and 2, so that order must be kept.
        /// </summary>
        private ContextMenu con;

        public LrdAutoCompleteBox()
        {
        }

        /// <summary>
        /// When true, OnApplyTemplate moves focus into the inner text box, so a box created in code
        /// can take typing as soon as it is shown.
        /// </summary>
        bool initFocus;

        public LrdAutoCompleteBox(bool bInitFocus)
        {
            this.initFocus = bInitFocus;
        }
        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
           
            this.con = new ContextMenu();           
            this.con.Opened += new RoutedEventHandler(CxmOpened);
            MenuItem item1 = new MenuItem();
            item1.Header = global::JalveRio.Properties.Resources.RES_strCutMenu;
            item1.Click += new RoutedEventHandler(ClickCut);
            item1.Name = "cxmItemCut";
            MenuItem item2 = new MenuItem();
            item2.Header = global::JalveRio.Properties.Resources.RES_strCopyMenu;
            item2.Click += new RoutedEventHandler(ClickCopy);
            item2.Name = "cxmItemCopy";
            MenuItem item3 = new MenuItem();
            item3.Header = global::JalveRio.Properties.Resources.RES_strPasteMenu;
            item3.Click += new RoutedEventHandler(ClickPaste);
            item3.Name = "cxmItemPaste";
            con.Items.Add(item1);
            con.Items.Add(item2);
            con.Items.Add(item3);

            // FindName results are cast with as and then used without a null check, so the
            // template must contain a TextBox named Text and a ListBox named Selector.
            this.textbox = this.Template.FindName("Text", this) as TextBox;
            this.textbox.ContextMenu = con;
            Style style = this.FindResource(ResourceDefinitions.AtlasTextBoxStyleKey) as Style;
            this.textbox.Style = style;
            SolidColorBrush foreground = this.FindResource("Brush-Foreground-Default") as SolidColorBrush;
            this.textbox.Foreground = foreground;
            // Records the selection before the right click can change it, so that CxmOpened can
            // restore it when the menu opens.
            this.textbox.PreviewMouseRightButtonDown += new MouseButtonEventHandler(this.rButtonDwon);
            // vertical alignment設定
            this.textbox.VerticalAlignment = VerticalAlignment.Center;
            this.textbox.VerticalContentAlignment = VerticalAlignment.Center;

            this.list = this.Template.FindName("Selector", this) as ListBox;
            var background = this.FindResource("Brush-Panel-Default") as SolidColorBrush;
            this.list.Background = background;
            this.list.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(List_MouseDown);
            if (ListBoxMinWidth > 0)
            { 
                this.list.MinWidth = ListBoxMinWidth;
            }
            
            // Runs after the shared style is assigned, because the merged style takes the text
            // box's current style as its base.
            this.SetEllipsisTextBoxStyle(this.textbox);
            this.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this.BorderThickness = new Thickness(0);

            if ( initFocus == true )
            {
                this.textbox.Focus();
            }
            this.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(LrdAutoCompleteBox_SelectionChanged);
        }

        /// <summary>
        /// Keeps the selected suggestion visible when the selection moves past the visible rows,
        /// such as with the arrow keys. The list is looked up again from the sender's template.
        /// </summary>
        void LrdAutoCompleteBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var lrd = (AutoCompleteBox)sender;
            var list = (ListBox)lrd.Template.FindName("Selector", lrd);
            if (list != null)
            {
                list.ScrollIntoView(list.SelectedItem);
            }
        }


        void LrdAutoCompleteBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            IsDropDownOpen = false;
        }

        /// <summary>
        /// Builds a style based on the box's current style and copies in each setter and trigger of
        /// the EllipsisTextBox resource, so these override the base while the base's other values
        /// remain. If that resource is missing, the box keeps its style.
        /// </summary>
        private void SetEllipsisTextBoxStyle(TextBox box)
        {
            Style linkageStyle = this.TryFindResource("EllipsisTextBox") as Style;

            if (linkageStyle == null)
            {
                return;
            }

            var newStyle = new Style(box.GetType(), box.Style);

            foreach (var setter in linkageStyle.Setters)
            {
                newStyle.Setters.Add(setter);
            }

            foreach (var trigger in linkageStyle.Triggers)
            {
                newStyle.Triggers.Add(trigger);
            }

            box.Style = newStyle;
        }

        private void ClickPaste(object sender, RoutedEventArgs args)
        {
            this.textbox.Paste();
        }

        private void ClickCopy(object sender, RoutedEventArgs args)
        {
            this.textbox.Copy();
        }

        private void ClickCut(object sender, RoutedEventArgs args)
        {
            this.textbox.Cut();
        }
                
        /// <summary>
        /// Acts only after rButtonDwon has recorded a selection: it restores that selection and
        /// resets the record to -1/0. Cut and Copy are enabled only when the selected text is
        /// non-empty, and Paste only when the clipboard holds text. A menu opened without a
        /// right-button press leaves the items as they were last set.
        /// </summary>
        private void CxmOpened(object sender, RoutedEventArgs args)
        {
            if (this.start != -1)
            {
                this.textbox.SelectionStart = this.start;
                this.textbox.SelectionLength = this.len;
                this.start = -1;
                this.len = 0;
                if (this.textbox.SelectedText == string.Empty)
                {                    
                    ((MenuItem)this.con.Items[0]).IsEnabled = false;
                    ((MenuItem)this.con.Items[1]).IsEnabled = false; 
                }
                else
                {
                    ((MenuItem)this.con.Items[0]).IsEnabled = true;
                    ((MenuItem)this.con.Items[1]).IsEnabled = true; 
                }                
                if (Clipboard.ContainsText())
                {                                  
                    ((MenuItem)this.con.Items[2]).IsEnabled = true; 
                }
                else
                {                                  
                    ((MenuItem)this.con.Items[2]).IsEnabled = false; 
                }
            }        
        }

        /// <summary>
        /// A start of -1 means no selection is waiting to be restored.
        /// </summary>
        private int start = -1;
        private int len = 0;
        private void rButtonDwon(object sender, RoutedEventArgs e)
        {
            this.start = this.textbox.SelectionStart;
            this.len =this.textbox.SelectionLength;
        }

        /// <summary>
        /// Finds the row under the pointer by converting each container's top-left into list
        /// coordinates and testing pos.Y &lt; mouse Y &lt; pos.Y + height. For a row at Y 20 with
        /// height 18, a press at Y 25 selects it, while a press at exactly 20 or 38 matches
        /// nothing. Items without a generated container, such as virtualized rows, are skipped, and
        /// the first match wins.
        /// </summary>
        private void List_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Point mpos = e.GetPosition(this.list);
            string text = string.Empty;
            foreach (object item in this.list.Items)
            {
                UIElement container = (UIElement)this.list.ItemContainerGenerator.ContainerFromItem(item);
                if (container == null)
                {
                    continue;
                }
                System.Windows.Point pos = this.list.PointFromScreen(container.PointToScreen(new System.Windows.Point(0,0)));
                if (pos.Y < mpos.Y)
                {
                    if (mpos.Y < pos.Y + container.RenderSize.Height)
                    {
                        this.list.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        public double ListBoxWidth
        {
            get { return (double)GetValue(ListBoxWidthProperty); }
            set { SetValue(ListBoxWidthProperty, value); }
        }

        /// <summary>
        /// Walks up the logical parents from list, giving each the new width and left alignment,
        /// and stops at the first parent that is not a FrameworkElement. While list is still null
        /// the loop does nothing.
        /// </summary>
        private static void OnListBoxWidthChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            LrdAutoCompleteBox control = dependencyObject as LrdAutoCompleteBox;

            if (control != null)
            {
                for (DependencyObject parent = control.list; parent != null; parent = LogicalTreeHelper.GetParent(parent))
                {
                    var elem = parent as FrameworkElement;

                    if (elem == null)
                    {
                        return;
                    }

                    elem.HorizontalAlignment = HorizontalAlignment.Left;

                    elem.Width = control.ListBoxWidth;
                }
            }


        }

        public double ListBoxMinWidth
        {
            get { return (double)GetValue(ListBoxMinWidthProperty); }
            set { SetValue(ListBoxMinWidthProperty, value); }
        }

        /// <summary>
        /// Unlike OnApplyTemplate, this copies the value even when it is 0 or less.
        /// </summary>
        private static void OnListBoxMinWidthChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            LrdAutoCompleteBox control = dependencyObject as LrdAutoCompleteBox;
            if (control != null)
            {
                if (control.list != null)
                {
                    control.list.MinWidth = control.ListBoxMinWidth;
                }
            }
        }
        #endregion
    }
}
