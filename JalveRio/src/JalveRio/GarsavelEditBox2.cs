/*
 * Shows a string Value in a templated TextBlock and, while IsEditing is true, puts a code-built
 * TextBox over that TextBlock through an EditBoxAdorner. OnApplyTemplate wires the whole control:
 * it binds the TextBlock to Value, builds the TextBox and its Cut/Copy/Paste menu, and hooks
 * resize and scroll events on the templated parent and the nearest ItemsControl ancestor. Mouse
 * hover followed by a left release turns editing on. Return or F2, lost keyboard focus, resizing,
 * the mouse wheel, or scrolling with the left button held turn it off. The start field links the
 * right-press, menu-opening, menu-closing and focus-loss handlers, with -1 meaning no context menu
 * session.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Data;
using Days.LrdUtility;

namespace Days.JalveRio
{
    public class GarsavelEditBox2 : Control
    {
        public delegate void LostFocusEditboxEvent(object sender, RoutedEventArgs e);
        /// <summary>
        /// Returning false from a MouseLeftUp handler makes OnMouseUp stop before any edit-mode
        /// logic runs.
        /// </summary>
        public delegate bool MouseLeftUp(MouseButtonEventArgs e);

        public MouseLeftUp MouseLeftUpEvent;
        /// <summary>
        /// Raised with this control as sender whenever the TextBox loses keyboard focus, before
        /// editing is switched off.
        /// </summary>
        public LostFocusEditboxEvent LostFocusEditbox;

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(GarsavelEditBox2), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Binds two-way by default, so a bound source follows edit mode; each change reaches the
        /// adorner through IsEditingPropertyChanged.
        /// </summary>
        public static DependencyProperty IsEditingProperty = DependencyProperty.Register("IsEditing", typeof(bool), typeof(GarsavelEditBox2), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(IsEditingPropertyChanged)));

        private EditBoxAdorner _adorner;

        private FrameworkElement _textBox;

        /// <summary>
        /// Set on mouse enter while not editing and cleared on mouse leave or on Return/F2, so only
        /// a hovered control can enter editing.
        /// </summary>
        private bool _canBeEdit;

        /// <summary>
        /// Set by a left release while not editing, so a later click inside the same hover still
        /// enters editing after Return has cleared _canBeEdit.
        /// </summary>
        private bool _isMouseWithinScope;

        private ItemsControl _itemsControl;

        static GarsavelEditBox2()
        {
            // Makes the theme style for this type supply the template that must contain
            // PART_TextBlockPart2.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GarsavelEditBox2), new FrameworkPropertyMetadata(typeof(GarsavelEditBox2)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must supply a TextBlock named PART_TextBlockPart2, because the lines
            // below use it without a null check.
            TextBlock textBlockPart = this.GetTemplateChild("PART_TextBlockPart2") as TextBlock;
            Binding binding = new Binding("Value");
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.Source = this;
            textBlockPart.SetBinding(TextBlock.TextProperty, binding);
            textBlockPart.TouchUp += new EventHandler<TouchEventArgs>(EditBox_touchup);
            textBlockPart.TextTrimming = TextTrimming.CharacterEllipsis;

            this._textBox = new TextBox();
            // This handler is added before OnTextBoxLostKeyboardFocus, so LostFocusEditbox
            // subscribers run while IsEditing is still true.
            this._textBox.LostKeyboardFocus += LostFocusEditboxE;

            var txt = this._textBox as TextBox;
            txt.Margin = new Thickness(0);
            txt.Padding = new Thickness(5, 0, 5, 0);
            txt.HorizontalAlignment = HorizontalAlignment.Stretch;
            txt.Style = this.FindResource("SerchTextStyle") as System.Windows.Style;

            txt.BorderThickness = new Thickness(1);
            DynamicResourceExtension rex = (new DynamicResourceExtension("Brush-Adorner"));
            txt.SetValue(TextBox.BackgroundProperty, rex.ProvideValue(new LrdUtility.ServiceProvider()));
            txt.VerticalContentAlignment = VerticalAlignment.Center;
            txt.Opacity = 1;
            // The adorner is added to the adorner layer found above textBlockPart, so an
            // AdornerDecorator (for example a Window's) must exist above the control.
            this._adorner = new EditBoxAdorner(textBlockPart, this._textBox);
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(textBlockPart);
            layer.Add(this._adorner);

            // LabelGrid is read only here, so it must be assigned before the template is applied
            // for the TextBox width to follow its ActualWidth.
            if (LabelGrid != null)
            {
                Binding binding2 = new Binding("ActualWidth");
                binding2.Source = LabelGrid;
                binding2.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                this._textBox.SetBinding(TextBox.WidthProperty, binding2);
            }
            var textbox = this._textBox as TextBox;


            // A resource reference, so the font size follows later changes to that resource.
            textbox.SetResourceReference(TextBox.FontSizeProperty, "font_uiFramework_Sidebar_fontSize");

            con = new ContextMenu();
            var menuitemCut = new MenuItem();
            menuitemCut.Header = global::JalveRio.Properties.Resources.RES_strCutMenu;

            menuitemCut.Click += (sender, arg) =>
            {
                textbox.Cut();
            };
            menuitemCut.Name = "cxmItemCut";

            var menuitemCopy = new MenuItem();
            menuitemCopy.Header = global::JalveRio.Properties.Resources.RES_strCopyMenu;
            menuitemCopy.Click += (sender, arg) =>
            {
                textbox.Copy();
            };
            menuitemCopy.Name = "cxmItemCopy";

            var menuitemPaste = new MenuItem();
            menuitemPaste.Header = global::JalveRio.Properties.Resources.RES_strPasteMenu;
            menuitemPaste.Click += (sender, arg) =>
            {
                textbox.Paste();
            };
            menuitemPaste.Name = "cxmItemPaste";

            // Enable states are recomputed on each opening. The start check limits this to menus
            // opened after a right press on the TextBox.
            textbox.ContextMenuOpening += (sender, args) =>
            {
                if (start != -1)
                {
                    _adorner.IsLayout = false;
                    // For example, with no selection Cut and Copy are disabled, and Paste is
                    // enabled only when the clipboard holds text.
                    if (textbox.SelectedText == string.Empty)
                    {
                        menuitemCut.IsEnabled = false;
                        menuitemCopy.IsEnabled = false;
                    }
                    else
                    {
                        menuitemCut.IsEnabled = true;
                        menuitemCopy.IsEnabled = true;
                    }
                    if (System.Windows.Clipboard.ContainsText())
                    {
                        menuitemPaste.IsEnabled = true;
                    }
                    else
                    {
                        menuitemPaste.IsEnabled = false;
                    }
                }
            };
            con.Items.Add(menuitemCut);
            con.Items.Add(menuitemCopy);
            con.Items.Add(menuitemPaste);

            this._textBox.ContextMenu = con;
            this._textBox.KeyDown += new KeyEventHandler(this.OnTextBoxKeyDown);
            // Recording the selection start also marks a menu session (start != -1), so focus
            // moving to the menu does not end editing in OnTextBoxLostKeyboardFocus.
            this._textBox.PreviewMouseRightButtonDown += (sender, e) =>
            {
                this.OnPreviewMouseRightButtonDous(e);
                start = textbox.SelectionStart;
            };

            // Ends the menu session, so a later focus loss switches editing off again.
            this._textBox.ContextMenuClosing += (sender, e) =>
            {
                start = -1;
                _adorner.IsLayout = true;
            };

            this._textBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(this.OnTextBoxLostKeyboardFocus);
            // Both hooks run once per template application and attach handlers that end editing on
            // layout or scroll changes.
            this.HookTemplateParentResizeEvent();
            this.HookItemsControlEvents();
        }

        private ContextMenu con;

        /// <summary>
        /// -1 outside a context menu session. Otherwise it holds the TextBox selection start
        /// captured on the right press.
        /// </summary>
        private int start = -1;

        private void LostFocusEditboxE(object sender, RoutedEventArgs e)
        {
            if (LostFocusEditbox != null)
            {
                LostFocusEditbox(this, e);
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Only arms editing when not already editing, so entering during an edit leaves
            // _canBeEdit false.
            if (!this.IsEditing)
            {
                this._canBeEdit = true;
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this._isMouseWithinScope = false;
            this._canBeEdit = false;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            if ((MouseLeftUpEvent != null) && (!MouseLeftUpEvent(e)))
            {
                return;
            }

            // Right and middle releases never start editing.
            if ((e.ChangedButton == MouseButton.Right) || (e.ChangedButton == MouseButton.Middle))
            {
                return;
            }

            if (!this.IsEditing)
            {
                // A release already handled by a child blocks the switch to editing, but it still
                // sets _isMouseWithinScope below.
                if (!e.Handled)
                {
                    if (this._canBeEdit || this._isMouseWithinScope)
                    {
                        this.IsEditing = true;
                    }
                }
                this._isMouseWithinScope = true;
            }

        }

        protected void EditBox_touchup(object sender, TouchEventArgs e)
        {
            if (!IsEditing)
                return;
            // The touch keyboard opens only while editing and when the application resource
            // bool_touchOpenKeybord_exist is present and true.
            if (Application.Current != null &&
                Application.Current.Resources["bool_touchOpenKeybord_exist"] != null && (bool)Application.Current.Resources["bool_touchOpenKeybord_exist"])
            {
                LrdUtility.TouchKeyborad.ShowKeyboard();
            }
        }

        public object Value
        {
            get
            {
                return this.GetValue(ValueProperty);
            }
            set
            {
                this.SetValue(ValueProperty, value);
            }
        }

        private static void IsEditingPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            GarsavelEditBox2 editBox = (GarsavelEditBox2)sender;
            // _adorner is null until OnApplyTemplate runs, so IsEditing changes made before then
            // reach no adorner.
            if (null != editBox._adorner)
            {
                editBox._adorner.UpdateVisibilty((bool)e.NewValue);
            }
        }

        public bool IsEditing
        {
            get
            {
                return (bool)this.GetValue(IsEditingProperty);
            }
            set
            {
                this.SetValue(IsEditingProperty, value);
            }
        }

        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (this.IsEditing)
            {
                if ((e.Key == Key.Return) || (e.Key == Key.F2))
                {
                    this.IsEditing = false;
                    // Clearing _canBeEdit means the next click enters editing only through
                    // _isMouseWithinScope or after the mouse leaves and re-enters.
                    this._canBeEdit = false;
                }
            }
        }

        private void OnTextBoxLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus lost while a context menu session is open keeps edit mode.
            if (start == -1)
            {
                this.IsEditing = false;
            }
        }

        /// <summary>
        /// Shared by the templated parent's and ItemsControl's SizeChanged and by mouse wheel
        /// events; any of them ends editing unconditionally.
        /// </summary>
        private void OnCouldSwitchToNormalMode(object sender, RoutedEventArgs e)
        {
            this.IsEditing = false;
        }

        private void HookItemsControlEvents()
        {
            // The search starts at this control itself and returns the nearest ItemsControl up the
            // visual tree, or null.
            this._itemsControl = this.GetDependencyObjectFromVisualTree(this, typeof(ItemsControl)) as ItemsControl;
            if (null != this._itemsControl)
            {
                this._itemsControl.SizeChanged += new SizeChangedEventHandler(OnCouldSwitchToNormalMode);
                this._itemsControl.AddHandler(ScrollViewer.ScrollChangedEvent, new RoutedEventHandler(this.OnScrollViewerChanged));
                // handledEventsToo is true, so wheel events already handled by an inner
                // ScrollViewer still end editing.
                this._itemsControl.AddHandler(MouseWheelEvent, new RoutedEventHandler(this.OnCouldSwitchToNormalMode), true);
            }
        }

        private void OnScrollViewerChanged(object sender, RoutedEventArgs args)
        {
            // A scroll ends editing only while the left button is down, such as when dragging a
            // scrollbar. Wheel scrolling is covered by the MouseWheel hook.
            if (IsEditing && (Mouse.PrimaryDevice.LeftButton == MouseButtonState.Pressed))
            {
                this.IsEditing = false;
            }
        }

        /// <summary>
        /// Walks up with VisualTreeHelper.GetParent and returns the first object, including
        /// startObject, that is an instance of type, or null once the root is passed.
        /// </summary>
        private DependencyObject GetDependencyObjectFromVisualTree(DependencyObject startObject, Type type)
        {
            DependencyObject parent = startObject;
            while (null != parent)
            {
                if (type.IsInstanceOfType(parent))
                    break;
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent;
        }

        private void HookTemplateParentResizeEvent()
        {
            // TemplatedParent is null when the control is not inside a template, and then no
            // resize hook is attached.
            FrameworkElement templateParentAsFrameworkElement = this.TemplatedParent as FrameworkElement;
            if (null != templateParentAsFrameworkElement)
            {
                templateParentAsFrameworkElement.SizeChanged += new SizeChangedEventHandler(this.OnCouldSwitchToNormalMode);
            }
        }

        /// <summary>
        /// Passes the TextBox's right press to this control's base OnPreviewMouseRightButtonDown.
        /// </summary>
        private void OnPreviewMouseRightButtonDous(MouseButtonEventArgs e)
        {
                base.OnPreviewMouseRightButtonDown(e);
        }

        public void SetTag(object tag)
        {
            // The TextBox exists only after OnApplyTemplate, so earlier calls have no effect.
            if(this._textBox != null)
            {
                this._textBox.Tag=tag; 
            }
        }
        public object LabelGrid; 

    }
}
