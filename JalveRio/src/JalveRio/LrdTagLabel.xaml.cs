/*
 * Shows one tag as a label and turns it into an in-place LrdAutoCompleteBox editor whose
 * suggestions come from the tags in the global content database. An edit ends when a ';' is typed,
 * when the editor loses keyboard focus, or when Enter is released outside an IME composition.
 * EndProc then stores the text without semicolons in Tex, shows the label and reports the outcome
 * through EndOfTextChange. A label built with empty text starts hidden with a fresh editor that
 * the caller fetches with GetTextBox, while a left-button-up on a label with a parent swaps it for
 * an editor in its WrapPanel. ImeCount is shared by the TextChanged and KeyUp handlers so they can
 * tell an IME-committing Enter from an ending one.
 */
namespace Days.JalveRio
{
    using Days.LrdGlobalDataName;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Markup;
    using System.Windows.Input;

    /// <summary>
    /// LrdTagLabel.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdTagLabel : System.Windows.Controls.UserControl,INotifyPropertyChanged, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Raised from MouserLeftUpCommand only for labels built without a parent element.
        /// </summary>
        public event TagClickedLabel TagLabelMouseLeftDown;

        public delegate void TagClickedLabel(object sender, MouseButtonEventArgs e);
        /// <summary>
        /// Receives the editor, this label, whether non-empty text was stored, and whether the edit
        /// ended because a ';' was typed.
        /// </summary>
        public delegate void NotiyTextChanged(AutoCompleteBox tb, LrdTagLabel lb, bool bContain, bool bNext);
        /// <summary>
        /// Asked before editing starts; a true result leaves the label unchanged.
        /// </summary>
        public delegate bool GetCreateStateFromParent();
        public NotiyTextChanged EndOfTextChange;
        public GetCreateStateFromParent GetCreateState;

        /// <summary>
        /// Parent passed to the constructor. When it is a WrapPanel, MouserLeftUpCommand replaces
        /// this label there with an editor.
        /// </summary>
        private object uielement;
        private AutoCompleteBox auText;
        
        public LrdTagLabel()
        {
            this.InitializeComponent();
            this.SnapsToDevicePixels = true;
            this.DataContext = this;
        }

        /// <summary>
        /// Empty tex collapses the label and wires a new editor (focus on template, substring
        /// filter, drop-down at least 250 wide) to the end-of-edit handlers. The editor is not
        /// added to any panel here and has no items until SetItemSource is called.
        /// </summary>
        public LrdTagLabel(string tex, object e,int margin = 0)
        {
            this.InitializeComponent();

            this.SnapsToDevicePixels = true;
            
            this.DataContext = this;

            this.uielement = e;

            LabelGrid.Margin = new Thickness(margin);

            if ( tex == "" )
            {                
                this.Visibility = Visibility.Collapsed;
                
                this.auText = new LrdAutoCompleteBox(true);
                this.auText.TextChanged += new RoutedEventHandler(this.TexChange);
                this.auText.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(this.TexChanged);
                auText.KeyUp += new KeyEventHandler(TextKeyUp);

                this.auText.TextFilter += this.ContainedFilter;

                ((LrdAutoCompleteBox)this.auText).ListBoxMinWidth = 250;
            }
            else
            {
                this.Tex = tex;
            }            
        }


        /// <summary>
        /// Case-insensitive substring match, so the search "ab" accepts "CaBle"; an empty search
        /// accepts every value.
        /// </summary>
        private bool ContainedFilter(string serch, string value)
        {
            if (serch != string.Empty)
            {
                if ( value.ToLower().IndexOf( serch.ToLower() ) == -1 )
                {
                    return false;
                }
            }

            return true;
        }

        public void SetItemSource(SortedSet<string> list)
        {
            auText.ItemsSource = list;
        }

        #region binding

        public static readonly DependencyProperty TexProperty = DependencyProperty.Register("Tex", typeof(string), typeof(LrdTagLabel));
        public static readonly DependencyProperty RectangleStrokeDashProperty = DependencyProperty.Register("RectangleStrokeDash", typeof(DoubleCollection), typeof(LrdTagLabel));
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region delegate

        /// <summary>
        /// Raises PropertyChanged for the given name and does nothing when no handler is attached.
        /// </summary>
        private void NotifyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        #endregion

        public string Tex
        {
            get { return (string)GetValue(TexProperty); }
            set { SetValue(TexProperty, value); }
        }

        public void SetText(string tex)
        {
            Tex = tex;
        }

        public AutoCompleteBox GetTextBox()
        {
            return this.auText;
        }

        /// <summary>
        /// Collects into a sorted, duplicate-free set the value of each tag whose category name is
        /// empty. A tag with a category leaves tex empty, so the set can hold one empty string. A
        /// tag that throws ILrdCoreException is skipped without stopping the loop.
        /// </summary>
        public static SortedSet<string> GetTagList()
        {
            ILrdContentDB db = LrdGlobalData.GetInstance().DB;
            ILrdTagIDVector ids = db.GetTagIDs();
            SortedSet<string> list = new SortedSet<string>();
            foreach (LrdTagID id in ids)
            {
                try
                {
                    ILrdAssetTag tag = db.GetTag(id);
                    string tex = string.Empty;
                    if (tag.GetCategoryName() == string.Empty)
                    {
                        tex = tag.GetValue();
                    }                    
                    if (!list.Contains(tex))
                    {
                        list.Add(tex);
                    }                    
                }
                catch(ILrdCoreException)
                {

                }
            }
            return list;
        }

        /// <summary>
        /// If the input method of the editor's window is open, ImeCount is set to 1 so the next
        /// Enter counts as committing the composition rather than ending the edit. The input
        /// context is released in finally whenever one was obtained, and errors during the query
        /// are ignored.
        /// </summary>
        private void TexChange(object sender, RoutedEventArgs e)
        {
            LrdAutoCompleteBox edit = sender as LrdAutoCompleteBox;
            if ( edit != null)
            {
                var textBox = edit.GetTextBox();
                if (textBox != null)
                {
                    var source = (HwndSource)PresentationSource.FromVisual(textBox);
                    int hIMC = 0;
                    IntPtr hWnd = IntPtr.Zero;
                    try
                    {
                        if (source != null)
                        {
                            hWnd = source.Handle;
                            hIMC = LrdNative.ImmGetContext(hWnd);
                            var bret = LrdNative.ImmGetOpenStatus(hIMC);
                            if (bret != 0)
                            {
                                this.ImeCount = 1;
                            }
                        }
                    }
                    catch
                    {

                    }
                    finally
                    {
                        if (hIMC != (int)0)
                        {
                            LrdNative.ImmReleaseContext(hWnd, hIMC);
                        }
                    }
                }
            }

            AutoCompleteBox tb = sender as AutoCompleteBox;

            if( tb == null )
            {
                return;
            }

            // Any ';' in the text, whether typed or pasted, ends the edit with bNext true.
            var text = tb.Text;
            var nIndex = text.IndexOf(';');

            if (nIndex != -1)
            {
                EndProc(tb, true);
            }            
        }

        private void TexChanged(object sender, RoutedEventArgs e)
        {
            AutoCompleteBox tb = sender as AutoCompleteBox;

            if (tb == null)
            {
                return;
            }

            EndProc(tb, false);
        }

        /// <summary>
        /// With the input method open, typing sets ImeCount to 1, the first Enter commits the
        /// composition and clears it, and the second Enter ends the edit. Backspace also clears it.
        /// </summary>
        private void TextKeyUp(object sender, KeyEventArgs e)
        {            
            if (e.Key == Key.Back)
            {
                this.ImeCount = 0;
            }
            if (e.Key == Key.Return)
            {
                AutoCompleteBox tb = sender as AutoCompleteBox;
                if (tb == null)
                {
                    return;
                }

                if (this.ImeCount == 0)
                {
                    EndProc(tb, false);
                }
                else
                {
                    this.ImeCount = 0;
                }

            }
        }
        int ImeCount = 0;

        /// <summary>
        /// With empty text and a listener, reports (false, false) and returns without touching Tex.
        /// Otherwise semicolons are removed: "abc;" stores "abc", shows the label and reports true,
        /// while ";" alone leaves Tex and visibility unchanged and reports false. The listener
        /// receives auText, not tb.
        /// </summary>
        private void EndProc(AutoCompleteBox tb, bool bNext)
        {            
            var text = tb.Text;
           bool bContain = false;

            if (text == null || text == string.Empty)
            {
                if (EndOfTextChange != null)
                {
                    EndOfTextChange(auText, this, false, false);
                    return;
                }
            }

            string t = text.Replace(";", "");
            if (t.Length != 0)
            {
                bContain = true;
                SetText(t);                
                this.Visibility = Visibility.Visible;
            }

            if (EndOfTextChange != null)
            {
                EndOfTextChange(auText, this, bContain, bNext);
            }
        }

        /// <summary>
        /// For a label with a parent, a false or missing GetCreateState answer replaces it with a
        /// new editor holding Tex, Tag and the current tag list. The editor is inserted at the
        /// label's index in a WrapPanel parent, so tag order is kept, and the event is marked
        /// handled. Exceptions here are swallowed, and labels without a parent raise
        /// TagLabelMouseLeftDown instead.
        /// </summary>
        private void MouserLeftUpCommand(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.uielement != null)
            {
                try
                {
                    bool bFocus = false;
                    this.Focus();
                    if (GetCreateState != null)
                    {
                        bFocus = GetCreateState();
                    }

                    if (bFocus == false)
                    {
                        this.Visibility = Visibility.Collapsed;

                        this.auText = new LrdAutoCompleteBox(true);
                        this.auText.TextChanged += new RoutedEventHandler(TexChange);
                        this.auText.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(this.TexChanged);
                        auText.KeyUp += new KeyEventHandler(this.TextKeyUp);

                        this.auText.TextFilter += this.ContainedFilter;

                        this.SetItemSource(GetTagList());
                        this.auText.Text = this.Tex;
                        this.auText.Tag = this.Tag;

                        ((LrdAutoCompleteBox)this.auText).ListBoxMinWidth = 250;

                        if (this.uielement == null)
                        {
                            return;
                        }

                        WrapPanel item = this.uielement as WrapPanel;

                        if (item != null)
                        {
                            int i = item.Children.IndexOf(this);
                            if (i != -1)
                            {
                                item.Children.Remove(this);
                                item.Children.Insert(i, this.auText);
                            }
                        }

                        e.Handled = true;
                    }
                }
                catch
                {
                }
            }
            else if (this.TagLabelMouseLeftDown != null)
            {
                this.TagLabelMouseLeftDown(sender, e);
            }            
        }

        /// <summary>
        /// DataContext is the control itself, so bindings in its markup can resolve this property
        /// and Tex by name.
        /// </summary>
        public DoubleCollection RectangleStrokeDash
        {
            get { return (DoubleCollection)GetValue(RectangleStrokeDashProperty); }
            set { SetValue(RectangleStrokeDashProperty, value); }
        }
    }
}
