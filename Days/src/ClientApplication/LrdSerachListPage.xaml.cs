/*
 * Builds a search query as a row of controls in the panel it is given. Choosing an entry in the
 * popup list appends a chip or boxes, and each box it adds is wired to the page's three key and
 * text events so the owner can react to input and run the search again. Raising TextChange with
 * null arguments is how the page asks for a search after a change that has no text event of its
 * own. Suggesting value boxes are swapped for plain styled text boxes once a key ends them. The
 * owner must attach its handlers before items are chosen, because the handlers are subscribed onto
 * each box when that box is created.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using Days.LrdImageItem;
using System.Windows.Media.Animation;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;namespace Days.ClientApplication
{
    /// <summary>
    /// LrdSerachListPage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SearchListPage : Page
    {
        /// <summary>
        /// Each box the page creates subscribes whatever handlers these hold at that moment, so a
        /// handler attached later does not reach boxes that already exist.
        /// </summary>
        internal event KeyEventHandler TextKeyUp;
        internal event KeyEventHandler PreviewTextKeyDown;
        internal event TextChangedEventHandler TextChange;

        /// <summary>
        /// The frame places the calendar dialog, the panel receives every added chip and box, and
        /// the popup is closed after a choice or when it loses focus.
        /// </summary>
        Frame wParent = null;
        StackPanel SearchPanel = null;
        Popup popUpSearch = null;
        internal delegate void NewItemCreateHandler();
        /// <summary>
        /// This is a plain delegate field that the owner assigns; when it is null, a rating chip is
        /// added with no box after it.
        /// </summary>
        internal SearchListPage.NewItemCreateHandler NewItemCreate;       

        /// <summary>
        /// 생성자
        /// </summary>
        public SearchListPage(Frame wOwner, StackPanel sp, Popup popUp)
        {
            InitializeComponent();

            this.wParent = wOwner;
            this.SearchPanel = sp;
            popUpSearch = popUp;

            // The list items are these text blocks themselves, and SelectionChanged tells them
            // apart by reference.
            favoriteMenu.Text = Properties.Resources.RES_v03_strRating;
            TagText.Text = Properties.Resources.RES_strTags;
            AlbumText.Text = Properties.Resources.RES_strAlbum;
            CommentText.Text = Properties.Resources.RES_strComment;
            GPStext.Text = Properties.Resources.RES_strSearchGps;
            DupText.Text = Properties.Resources.RES_v07_strSearchDup;
            lsSelectSearch.SelectionChanged += lsSelectSearch_SelectionChanged;

            // The global value must hold a LrdCurrentSideBar for this unboxing to succeed; in
            // favourite management mode AlbumText leaves the list, so it can never be chosen
            // there.
            if ((LrdCurrentSideBar)LrdGlobalData.GetInstance()[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.FAV_MANAGE)
            {
                lsSelectSearch.Items.Remove(AlbumText);
            }
            

        }

        /// <summary>
        /// FindResource throws if the style key is missing; the box ends up last in the panel.
        /// </summary>
        private void AddSearch(TextBox text)
        {
            Style titleStyle = FindResource("SerchTextStyle") as Style;
            text.Style = titleStyle;

            text.KeyUp += TextKeyUp;
            text.PreviewKeyDown += PreviewTextKeyDown;
            text.TextChanged += TextChange;

            SearchPanel.Children.Add(text);
        }

        /// <summary>
        /// A chosen entry puts its chip or field at the end of the search area: Rating a
        /// favourite chip at one star followed by a new search box (NewItemCreate), as a box after
        /// a chip is what Backspace and a click on the area expect; Tags, Album and Comment a
        /// "tag:", "album:" or "comment:" box followed by a box for the value, suggesting the
        /// library's tag values (as the tag editor does, LrdTagLabel.GetTagList) or album names;
        /// GPS a "gps:" box. The choice is then cleared, the popup closes and the search runs. The
        /// duplicates entry adds nothing: no search reads it.
        /// </summary>
        private void lsSelectSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            object item = lsSelectSearch.SelectedItem;
            if (item == null || item == DupText)
                return;

            if (item == favoriteMenu)
            {
                // The chip starts at level 1 and reports later changes through
                // favoriteControlChangeValue, which asks for a new search.
                LrdSearchFavorite fav = new LrdSearchFavorite();
                fav.SetFavoriteLevel(1);
                fav.ChangeEvent = favoriteControlChangeValue;
                SearchPanel.Children.Add(fav);
                if (NewItemCreate != null)
                {
                    NewItemCreate();
                }
            }
            else if (item == GPStext)
            {
                AddSearch(new TextBox() { Text = Properties.Resources.RES_strSearchGps_tag });
            }
            else
            {
                // Any entry other than Rating, GPS and duplicates arrives here: it is read as Tags
                // or Album first, and as Comment otherwise.
                string type = item == TagText ? Properties.Resources.RES_strSearchTag_tag :
                    item == AlbumText ? Properties.Resources.RES_strSearchTag_ablum : Properties.Resources.RES_strSearchTag_comment;
                AddSearch(new TextBox() { Text = type });

                // Only these value boxes get NewInputKey; boxes added through AddSearch never do.
                LrdAutoCompleteBox value = new LrdAutoCompleteBox(true);
                value.KeyUp += NewInputKey;
                ILrdContentDB db = LrdGlobalData.GetInstance().DB;
                // Album fills a fresh sorted set, so a name shared by two albums is offered once
                // and names come in order; Comment gets an empty set and so offers no suggestions.
                SortedSet<string> list = item == TagText ? LrdTagLabel.GetTagList() : new SortedSet<string>();
                if (item == AlbumText)
                {
                    foreach (LrdAlbumID id in db.GetAlbumIDs())
                        list.Add(db.GetAlbum(id).GetName());
                }
                value.ItemsSource = list;
                SearchPanel.Children.Add(value);
            }

            // Clearing lets the same entry be chosen again, since SelectionChanged fires only on a
            // change; the clear re-enters this handler with a null item, which returns at once.
            lsSelectSearch.SelectedItem = null;
            popUpSearch.IsOpen = false;
            // The search runs straight away, so the query reflects the new chip or boxes before
            // anything is typed.
            favoriteControlChangeValue();
        }

        private void favoriteControlChangeValue()
        {
            // Handlers receive a null sender and null arguments here and must cope with both.
            if (TextChange != null)
            {
                TextChange(null, null);
            }
        }

        /// <summary>
        /// Enter or Tab, and Backspace on an empty box, replace the suggesting box with a plain
        /// styled box that holds its text, appended at the end of the panel with focus and the
        /// caret after the text. Key.Enter and Key.Return are the same value.
        /// </summary>
        private void NewInputKey(object sender, KeyEventArgs e)
        {
            //if key is enter or tab --> replace with a new text box
            if (e.Key == Key.Enter || e.Key == Key.Return || e.Key == Key.Tab)
            {
                LrdAutoCompleteBox text = sender as LrdAutoCompleteBox;
                if (text == null)
                    return;

                string ttt = ((AutoCompleteBox)text).Text;
                SearchPanel.Children.Remove(text as AutoCompleteBox);
                TextBox input = new TextBox();
                input.Text = ttt;
                Style titleStyle = FindResource("SerchTextStyle") as Style;
                input.Style = titleStyle;
                input.KeyUp += TextKeyUp;
                input.PreviewKeyDown += PreviewTextKeyDown;
                input.TextChanged += TextChange;
                SearchPanel.Children.Add(input);
                input.Select(input.Text.Length, 0);
                input.Focus();
                
                // Only when nothing was typed is the key forwarded to the owner's handlers, with
                // the new box as sender, as if it had been pressed there.
                if (string.IsNullOrEmpty(ttt) && TextKeyUp != null)
                {
                    TextKeyUp(input, e);
                }

                if (string.IsNullOrEmpty(ttt) && PreviewTextKeyDown != null)
                {
                    PreviewTextKeyDown(input, e);
                    return;
                }

                

            }
            //if key is backspace on an empty box --> replace with a new text box
            else if (e.Key == Key.Back)
            {
                LrdAutoCompleteBox delText = sender as LrdAutoCompleteBox;

                if (delText == null)
                    return;

                string nowText = ((AutoCompleteBox)delText).Text;

                // A box with text keeps Backspace for normal editing, so the replacement box is
                // always empty.
                if (string.IsNullOrEmpty(nowText))
                {
                    SearchPanel.Children.Remove(delText as AutoCompleteBox);
                    TextBox input = new TextBox();
                    input.Text = nowText;
                    Style titleStyle = FindResource("SerchTextStyle") as Style;
                    input.Style = titleStyle;
                    input.KeyUp += TextKeyUp;
                    input.PreviewKeyDown += PreviewTextKeyDown;
                    input.TextChanged += TextChange;
                    SearchPanel.Children.Add(input);
                    input.Select(input.Text.Length, 0);
                    input.Focus();
                    return;
                }               
            }
            else if (e.Key == Key.Left)
            {
                LrdAutoCompleteBox leftText = sender as LrdAutoCompleteBox;

                if (leftText == null)
                    return;

                int index = leftText.GetTextBox().CaretIndex;
                return;
            }
            else if (e.Key == Key.Right)
            {
                LrdAutoCompleteBox rightText = sender as LrdAutoCompleteBox;

                if (rightText == null)
                    return;

                int index = rightText.GetTextBox().CaretIndex;
                return;
            }

        }

        

        /// <summary>
        /// The dialog's top-left corner is put at the frame's top-left corner in screen
        /// coordinates, and the call blocks until the dialog closes; the result is true only when
        /// the dialog closed with a true DialogResult.
        /// </summary>
        private bool ShowSearchCalendar(ref LrdSearchSelectCalendarWindow window)
        {
            Point p = wParent.PointToScreen(new Point(0, 0));
            window.Owner = Application.Current.MainWindow;
            window.Left = p.X;
            window.Top = p.Y;


            return (bool)window.ShowDialog();
        }

        /// <summary>
        /// The search popup closes whenever it loses focus.
        /// </summary>
        private void Poupu_LostFocus(object sender, RoutedEventArgs e)
        {
            popUpSearch.IsOpen = false;
        }

    }
}
