/*
 * A user control that edits a time in three two-digit text boxes, HourText, MinText and SecText.
 * Input is limited to digits, and the caret moves through the digits one at a time, keeping a
 * one-character selection. Key and mouse wheel handlers step the field under the caret up or down,
 * wrapping hours within 0–23 and minutes or seconds within 0–59, then write the new text. The
 * resulting TextChanged handler pads the text to two digits, restores or advances the selection,
 * and raises the bubbling TimeEdited event with all three parsed values. Right and Tab move from
 * hour to minute to second and then to otherBox, while Left walks back.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Days.LrdUtility;

namespace Days.JalveRio
{
    public partial class LrdTimeEditBox : UserControl
    {
        /// <summary>
        /// Set once InitializeComponent has finished; MoveRigthCaret checks it before refocusing
        /// SecText when no otherBox is linked.
        /// </summary>
        private bool init;

        /// <summary>
        /// Another time box that Right or Tab at the end of SecText jumps to, landing on its first
        /// hour digit; when null, focus stays inside this control.
        /// </summary>
        public LrdTimeEditBox otherBox;

        /// <summary>
        /// Selection start saved by PreviewKeyDown before an up or down step, so the same digit is
        /// selected again after the text is rewritten.
        /// </summary>
        private int SelectionStartPos;

        /// <summary>
        /// Timestamp of the last wheel event acted on; a wheel event carrying the same timestamp is
        /// skipped.
        /// </summary>
        private int timestamp;

        #region Custom Event

        public event LrdTimeEditBoxEventHandler TimeEdited
        {
            add { AddHandler(LrdTimeEditedEvent, value); }
            remove { RemoveHandler(LrdTimeEditedEvent, value); }
        }

        /// <summary>
        /// Bubbles, so a parent element can listen for TimeEdited on behalf of several boxes.
        /// </summary>
        public static RoutedEvent LrdTimeEditedEvent =
       EventManager.RegisterRoutedEvent("TimeEdited", RoutingStrategy.Bubble, typeof(LrdTimeEditBoxEventHandler),
       typeof(LrdTimeEditBox));

        public delegate void LrdTimeEditBoxEventHandler(object sender, LrdTimeEditedEventArgs e);

        #endregion

        #region Dependency Property

        public static readonly System.Windows.DependencyProperty HourStringProperty = DependencyProperty.Register("HourString", typeof(String), typeof(LrdTimeEditBox));
        public String HourString
        {
            get { return (String)base.GetValue(LrdTimeEditBox.HourStringProperty); }
            set { base.SetValue(LrdTimeEditBox.HourStringProperty, value); }
        }

        public static readonly System.Windows.DependencyProperty MinStringProperty = DependencyProperty.Register("MinString", typeof(String), typeof(LrdTimeEditBox));
        public String MinString
        {
            get { return (String)base.GetValue(LrdTimeEditBox.MinStringProperty); }
            set { base.SetValue(LrdTimeEditBox.MinStringProperty, value); }
        }

        public static readonly System.Windows.DependencyProperty SecStringProperty = DependencyProperty.Register("SecString", typeof(String), typeof(LrdTimeEditBox));
        public String SecString
        {
            get { return (String)base.GetValue(LrdTimeEditBox.SecStringProperty); }
            set { base.SetValue(LrdTimeEditBox.SecStringProperty, value); }
        }

        #endregion

        public LrdTimeEditBox()
        {
            InitializeComponent();

            init = true;
        }

        /// <summary>
        /// Normalizes the edited field and reports the time. Text longer than two characters is cut
        /// back to two: with the caret at 1 or 2 the first two are kept, otherwise the last two.
        /// For example, typing 5 at the start of "12" gives "512" with the caret at 1; this becomes
        /// "51", with the caret moved to 0 and that digit selected. Reassigning Text re-enters this
        /// handler with the shortened text.
        /// </summary>
        private void LrdTimeEditBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                TextBox tb = sender as TextBox;
                if (tb == null)
                    return;

                int i = 00;

                if (tb.Text.Length > 2)
                {
                    // Captured before Text is reassigned, because replacing the text moves the
                    // caret.
                    int TCaretIndex = tb.CaretIndex;

                    if (tb.CaretIndex == 1 || tb.CaretIndex == 2)
                    {
                        tb.Text = tb.Text.Substring(0, 2);
                    }
                    else
                    {
                        tb.Text = tb.Text.Substring(tb.Text.Length - 2, 2);
                    }

                    int newIndex = TCaretIndex - 1 < 0 ? 0 : TCaretIndex - 1;

                    tb.CaretIndex = newIndex;

                    if (tb.SelectionStart != newIndex)
                        tb.SelectionStart = newIndex;

                    // No event is raised on this pass; the nested call caused by the reassigned
                    // Text takes the normal path.
                    tb.SelectionLength = 1;
                    return;
                }


                //TT0040627 時間輸入如果是替換文字，不動作CARETPOSITION
                bool bReplaceText = false;
                // Adding and removing two characters at once means the whole value was replaced,
                // as SetTextUpDown does, so the saved SelectionStartPos is restored instead of
                // advancing the caret.
                if (e.Changes.ElementAt(0).AddedLength == 2 && e.Changes.ElementAt(0).RemovedLength == 2)
                        bReplaceText = true;


                bool isNum = int.TryParse(tb.Text, out i);
                // Non-numeric text falls through without raising anything. Empty text becomes "00"
                // and a single digit gets a leading zero, so deleting down to "7" gives "07"; each
                // such rewrite re-enters this handler.
                if (isNum || tb.Text == "")
                {
                    if (tb.Text == "")
                        tb.Text = "00";
                    else if (tb.Text.Length == 1)
                        tb.Text = "0" + tb.Text;

                    //TT0052557 操作時間箱，按左鍵光棒到10分以後影像例示問題
                    if (bReplaceText == false)
                    {
                        // Steps the caret back one and lets MoveRigthCaret advance it, so after a
                        // digit is typed the next digit, or the next field, ends up selected.
                        tb.CaretIndex = tb.CaretIndex - 1 < 0 ? 0 : tb.CaretIndex - 1;
                        MoveRigthCaret(tb, false);
                    }
                    else
                    {
                        tb.SelectionStart = SelectionStartPos;
                        tb.SelectionLength = 1;
                    }


                    // Skips raising the event until all three named boxes are set.
                    if (HourText == null || MinText == null || SecText == null)
                        return;

                    // Parses all three fields, not just the edited one, so listeners get the full
                    // time whichever field changed.
                    LrdTimeEditedEventArgs args = new LrdTimeEditedEventArgs(
                        LrdTimeEditedEvent,
                        Int32.Parse(HourText.Text),
                        Int32.Parse(MinText.Text),
                        Int32.Parse(SecText.Text));

                    //換鍵影片，24小時制 with 影片時間是11:00:11，快轉到23:xx，按左鍵TIME再向前會有時間對等問題
                    try
                    {
                        this.RaiseEvent(args);
                    }
                    catch (System.Reflection.TargetInvocationException)
                    {

                    }

                    // Marks the change handled so it does not bubble on to ancestors as a
                    // TextChanged event.
                    e.Handled = true;
                }
            }
            catch (System.InvalidOperationException)
            {
                //當滑鼠操作時間部分，修改HourString(MinString,SecString)造成運算時影片跳轉，函示又回呼到此部分，造成錯誤。
                //實際判斷有可能是因無法get TextChange 所拋出的例外。
            }
        }

        /// <summary>
        /// Rejects typed text that does not parse as an int, so letters and symbols never reach the
        /// box.
        /// </summary>
        private void txtBinary_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int i = 0;
            bool isNum = int.TryParse(e.Text, out i);

            if (!isNum)
                e.Handled = true;
        }

        private void txtBinary_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            string text = e.DataObject.GetData(typeof(string)) as string;
            int i = 0;
            // Both checks are needed: int.TryParse alone accepts a sign or surrounding spaces,
            // such as "-5" or " 7", which All(char.IsDigit) rejects. Null data fails TryParse
            // first, so All is never reached.
            bool isNum = int.TryParse(text, out i) && text.All(char.IsDigit);

            if (!isNum)
                e.CancelCommand();


        }


        /// <summary>
        /// Moves the one-character selection one digit to the right. When the caret is at 1 or 2,
        /// or bTab is set, it goes to the first digit of the next field instead. From SecText it
        /// goes to otherBox's hour field when one is linked; otherwise it stays in SecText at
        /// position 1 at most.
        /// </summary>
        private void MoveRigthCaret(TextBox tb, bool bTab)
        {
            // Capped at 1, the last digit of a two-digit field; used only in the SecText branch
            // without otherBox.
            int newIndex = tb.CaretIndex + 1 > 1 ? 1 : tb.CaretIndex + 1;

            if (tb.Name == "HourText")
            {
                if (tb.CaretIndex == 1 || tb.CaretIndex == 2 || bTab)
                {
                    MinText.Focus();
                    MinText.SelectionStart = 0;
                    MinText.SelectionLength = 1;
                }
                else
                {
                    tb.Select(tb.CaretIndex + 1, 1);
                }
            }
            else if (tb.Name == "MinText")
            {
                if (tb.CaretIndex == 1 || tb.CaretIndex == 2 || bTab)
                {
                    SecText.Focus();
                    SecText.SelectionStart = 0;
                    SecText.SelectionLength = 1;
                }
                else
                {
                    tb.Select(tb.CaretIndex + 1, 1);
                }
            }
            else if (tb.Name == "SecText")
            {
                if (otherBox != null)
                {
                    if (tb.CaretIndex == 1 || tb.CaretIndex == 2 || bTab)
                    {
                        otherBox.HourText.Focus();
                        otherBox.HourText.SelectionStart = 0;
                        otherBox.HourText.SelectionLength = 1;
                    }
                    else
                    {
                        tb.Select(tb.CaretIndex + 1, 1);
                    }
                }
                else
                {
                    // Refocuses only when the box already has keyboard focus, so text set from
                    // code while the box is unfocused does not pull focus into it.
                    if (init && tb.IsKeyboardFocused)
                    {
                        SecText.Focus();
                        SecText.SelectionStart = newIndex;
                        SecText.SelectionLength = 1;
                    }
                }
            }

        }

        /// <summary>
        /// Handles navigation and stepping keys before the TextBox sees them. Left moves the
        /// one-digit selection back, and from the first digit of SecText or MinText it jumps to the
        /// last digit of the previous field; in HourText it stops at 0. Right and Tab go through
        /// MoveRigthCaret. Up and Down step the value, and all other keys pass through as normal
        /// input.
        /// </summary>
        private void LrdTimeEditBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
                return;

            if (e.Key == Key.Left)
            {
                int leftIndex = tb.CaretIndex;
                if (tb.Name == "SecText")
                {
                    if (tb.CaretIndex == 0)
                    {
                        MinText.Focus();
                        MinText.SelectionStart = 1;
                        MinText.SelectionLength = 1;
                    }
                    else
                    {
                        tb.Select(tb.CaretIndex - 1, 1);
                    }
                }
                else if (tb.Name == "MinText")
                {
                    if (tb.CaretIndex == 0)
                    {
                        HourText.Focus();
                        HourText.SelectionStart = 1;
                        HourText.SelectionLength = 1;
                    }
                    else
                    {
                        tb.Select(tb.CaretIndex - 1, 1);
                    }
                }
                else if (tb.Name == "HourText")
                {
                    int newIndex = leftIndex - 1 < 0 ? 0 : leftIndex - 1;
                    tb.Select(newIndex, 1);
                }

                // Marked handled so the TextBox does not also move the caret and undo the
                // selection just set.
                e.Handled = true;
                return;
                //parse tab too 
            }
            else if (e.Key == Key.Right || e.Key == Key.Tab)
            {
                // Tab is handled here, so the standard focus traversal does not run;
                // MoveRigthCaret decides where focus goes.
                MoveRigthCaret(tb, e.Key == Key.Tab);

                e.Handled = true;
                return;
            }

            // The step depends on the selected digit: 10 at position 0 (the tens) and 1 otherwise.
            // For example, Up with the tens of "45" minutes selected gives "55".
            int updown = 0;
            if (e.Key == Key.Down)
            {
                //TT0012958 RF和Genre的時間部分， 改變第一個位數時，相對中間的冒號會對不齊的問題
                if (tb.SelectionStart == 0)
                    updown = -10;
                else
                    updown = -1;
            }
            else if (e.Key == Key.Up)
            {
                if (tb.SelectionStart == 0)
                    updown = 10;
                else
                    updown = 1;
            }
            else
            {
                return;
            }

            // Saved before the text is rewritten, so SetTextUpDown and the replace path in
            // TextChanged can put the selection back.
            SelectionStartPos = tb.SelectionStart;
            SetTextUpDown(tb, updown);
            e.Handled = true;
        }


        /// <summary>
        /// Adds updown to the field and wraps an out-of-range result to the opposite end rather
        /// than by modulus. Hours above 23 become 0 and below 0 become 23; minutes and seconds
        /// above 59 become 0 and below 0 become 59. So Up on the tens digit of hour 18 gives 28,
        /// which becomes "00", not "04". The result is then zero-padded to two digits.
        /// </summary>
        private void SetTextUpDown(TextBox tb, int updown)
        {
            if (tb.Name == "HourText")
            {
                int h = Int32.Parse(HourText.Text) + updown;
                if (h >= 24) h = 0;
                if (h < 0) h = 23;
                if (h < 10)
                    HourText.Text = "0" + h.ToString();
                else
                    HourText.Text = h.ToString();

                //TT0012958 RF和Genre的時間部分， 改變第一個位數時，相對中間的冒號會對不齊的問題
                tb.SelectionStart = SelectionStartPos;
                tb.SelectionLength = 1;




            }
            else if (tb.Name == "MinText" || tb.Name == "SecText")
            {
                int m = Int32.Parse(tb.Text) + updown;
                if (m >= 60) m = 0;
                if (m < 0) m = 59;
                if (m < 10)
                    tb.Text = "0" + m.ToString();
                else
                    tb.Text = m.ToString();

                //TT0012958 RF和Genre的時間部分， 改變第一個位數時，相對中間的冒號會對不齊的問題
                tb.SelectionStart = SelectionStartPos;
                tb.SelectionLength = 1;
            }
        }



        private void LrdTimeEditBox_GetFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
                return;
        }


        /// <summary>
        /// After a click, selects one digit at the clicked position, capped at 1, so a click after
        /// the second digit selects that digit. If the selection already starts there, only its
        /// length is set; otherwise the start is moved as well.
        /// </summary>
        private void LrdTimeEditBox_PreviewMouseLeftUp(object sender, MouseButtonEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
                return;

            int newIndex = tb.CaretIndex > 1 ? 1 : tb.CaretIndex;
            if (tb.SelectionStart == newIndex)
            {
                tb.SelectionLength = 1;
            }
            else
            {
                //TT0012958 RF和Genre的時間部分， 改變第一個位數時，相對中間的冒號會對不齊的問題
                //整個TimeEditbox會因為slider每次被觸發文字改變而Focus>>滑鼠再次點擊才會真正Focus者此event
                tb.SelectionStart = newIndex;
                tb.SelectionLength = 1;
                tb.SelectionLength = 1; // second loss when SelectionLength been set again
            }

        }


        private void SelChanged(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
                return;


        }

        /// <summary>
        /// Writes the values without padding, so 5 is written as "5". Each assignment goes through
        /// TextChanged, which pads it to two digits and may raise TimeEdited before the remaining
        /// fields are updated.
        /// </summary>
        public void SetNewTime(int h, int m, int s)
        {
            HourText.Text = h.ToString();
            MinText.Text = m.ToString();
            SecText.Text = s.ToString();
        }

        /// <summary>
        /// Steps the field under the pointer by one per wheel event, whatever the notch size, using
        /// only the sign of Delta, then selects both digits.
        /// </summary>
        protected void LrdTimeEditBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null && timestamp != e.Timestamp)
            {
                timestamp = e.Timestamp;

                int updown = 0;
                if (e.Delta > 0)
                {
                    updown = 1;
                }
                else if (e.Delta < 0)
                {
                    updown = -1;
                }
                if (updown != 0)
                {
                    SetTextUpDown(tb, updown);
                }
                tb.SelectionStart = 0;
                tb.SelectionLength = 2;


            }

        }

        /// <summary>
        /// Opens the on-screen keyboard only when the application resources hold
        /// bool_touchOpenKeybord_exist set to true; with no Application or no such key, touch input
        /// is left alone.
        /// </summary>
        protected void LrdTimeEditBox_TouchDown(object sender, TouchEventArgs e)
        {
            if ((Application.Current != null)
                  && (Application.Current.Resources["bool_touchOpenKeybord_exist"] != null)
                  && (bool)Application.Current.Resources["bool_touchOpenKeybord_exist"])
                Days.LrdUtility.TouchKeyborad.ShowKeyboard();
        }
    }
}
