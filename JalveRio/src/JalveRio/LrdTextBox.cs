/*
 * Extends TextBox with an optional numeric mode switched by IsNumeric and bounded by MinValue and
 * MaxValue. In numeric mode, PreviewKeyDown lets through only digits, navigation keys and minus
 * (minus only for negative ranges). TextChanged undoes input that makes the text longer than the
 * longer bound's string. Paste replaces the whole text with a parsed number, and LostFocus turns
 * the text into a clamped integer. With IsNumeric false, only the touch-keyboard and focus
 * behaviour applies.
 */
using System.Globalization;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Days.LrdUtility;

namespace Days.JalveRio
{
	public class LrdTextBox : TextBox
	{
		#region Dependency property

		public	static readonly DependencyProperty IsNumericProperty = DependencyProperty.Register("IsNumeric", typeof(bool), typeof(LrdTextBox));
		public	static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(int), typeof(LrdTextBox));
		public	static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(int), typeof(LrdTextBox));

		#endregion

		#region Constructor/Destructor

		public LrdTextBox()
		{
			// The properties are registered without default metadata, so the bounds would
			// otherwise start at 0. Here they start fully open.
			this.MinValue = Int32.MinValue;
			this.MaxValue = Int32.MaxValue;

			this.TextChanged += new TextChangedEventHandler(LrdTextBox_TextChanged);
			this.LostFocus += new RoutedEventHandler(this.TextNumber_LostFocus);
			this.PreviewKeyDown += new KeyEventHandler(this.TextNumber_KeyDown);
			this.TouchDown += new System.EventHandler<TouchEventArgs>(TextNumber_TouchDown);
			DataObject.AddPastingHandler(this, TextBoxPastingEventHandler);
		}

		void LrdTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (this.IsNumeric)
			{
				// The limit counts the characters of the bounds' strings, minus sign included. Min
				// -100 and Max 50 give 4, so "1234" is kept and a fifth digit is removed. With the
				// default bounds the limit is 11, the length of Int32.MinValue.
				int nMaxCount = this.MinValue.ToString().Length >= this.MaxValue.ToString().Length ? this.MinValue.ToString().Length : this.MaxValue.ToString().Length;

				if (Text.Length > nMaxCount)
				{
					TextChange change = e.Changes.ElementAt(0);

					// Only the first change is undone: its inserted text is cut out and the caret
					// goes back to where it began. Setting Text re-enters this handler.
					Text = Text.Remove(change.Offset, change.AddedLength);
					
					CaretIndex = change.Offset;

					e.Handled = true;
				}
			}
		}

		~LrdTextBox()
		{
			this.LostFocus -= new RoutedEventHandler(this.TextNumber_LostFocus);
			this.PreviewKeyDown -= new KeyEventHandler(this.TextNumber_KeyDown);
			this.TouchDown -= new System.EventHandler<TouchEventArgs>(TextNumber_TouchDown);
			DataObject.RemovePastingHandler(this, TextBoxPastingEventHandler);
		}

		#endregion

		#region Property

		/// <summary>
		/// Numeric 여부
		/// </summary>
		public	bool IsNumeric
		{
			get { return (bool)this.GetValue(IsNumericProperty); }
			set { this.SetValue(IsNumericProperty, value); }
		}

		/// <summary>
		/// 최소값.
		/// </summary>
		public	int MinValue
		{
			get { return (int)this.GetValue(MinValueProperty); }
			set { this.SetValue(MinValueProperty, value); }
		}

		/// <summary>
		/// 최대값.
		/// </summary>
		public	int MaxValue
		{
			get { return (int)this.GetValue(MaxValueProperty); }
			set { this.SetValue(MaxValueProperty, value); }
		}

		#endregion

		#region Event Handler

		private void TextNumber_KeyDown(object sender, KeyEventArgs e)
		{
			if (this.IsNumeric == false)
				return;

			LrdTextBox textBox = sender as LrdTextBox;
			if (null == textBox) return;

			if (0 != Keyboard.Modifiers)
			{
				e.Handled = true;
				return;
			}

			bool isOk = false;

			switch (e.Key)
			{
				case Key.Back:
				case Key.Tab:
				case Key.PageUp:
				case Key.PageDown:
				case Key.End:
				case Key.Home:
				case Key.Left:
				case Key.Up:
				case Key.Right:
				case Key.Down:
				case Key.Delete:
					isOk = true;
					break;
				case Key.Subtract:
				case Key.OemMinus:
					// Minus is allowed only when negatives are in range, but its position is not
					// checked. Text like "5-" can be typed and is resolved on LostFocus.
					isOk = this.MinValue < 0;
					break;
				default: break;
			}

			if (isOk
				|| 34 <= (int)e.Key && (int)e.Key <= 43 //main keyboard numeric num_0
				|| 74 <= (int)e.Key && (int)e.Key <= 83 //numpad
				)
			{
				e.Handled = false;
				return;
			}

			e.Handled = true;
		}

		private int Normalize(int val)
		{
			if (this.IsNumeric)
			{
				// A bound at the Int32 extreme is skipped, since clamping to it would not change
				// val.
				if (this.MinValue != Int32.MinValue)
				{
					val = Math.Max(val, this.MinValue);
				}
				if (this.MaxValue != Int32.MaxValue)
				{
					val = Math.Min(val, this.MaxValue);
				}
			}

			return val;
		}

		private void TextNumber_LostFocus(object sender, RoutedEventArgs e)
		{
			if (this.IsNumeric)
			{
				// Empty or unparsable text falls back to MinValue before clamping. With range
				// 0..99, "" becomes "0" and "150" becomes "99".
				int? prev = Parse2Int32(this.Text);
				if (prev == null)
					prev = this.MinValue;

				if (prev != null)
				{
					prev = Normalize((int)prev);

					this.Text = prev.Value.ToString(CultureInfo.InvariantCulture);
				}
			}
		}

		public static int? Parse2Int32(string text)
		{
			int? val = null;
			try
			{
				if (string.IsNullOrEmpty(text))
					return val;
				val = int.Parse(text, CultureInfo.InvariantCulture);
			}
			catch (ArgumentNullException) { }
			catch (FormatException) { }
			catch (OverflowException)
			{
				// Any overflow, including a too-negative number such as "-99999999999", yields
				// int.MaxValue here, unlike the spinner's parser, which returns null.
				val = int.MaxValue;
			}
			return val;
		}

		/// <summary>
		/// While IsNumeric is true pasting is cancelled: numeric text that parses replaces the
		/// whole text instead of being inserted at the caret. Otherwise the paste goes ahead.
		/// </summary>
		static void TextBoxPastingEventHandler(object sender, DataObjectPastingEventArgs e)
		{
			LrdTextBox tb = sender as LrdTextBox;
			// A sender that is not an LrdTextBox skips both checks and still has its paste
			// cancelled.
			if (tb != null && tb.IsNumeric == false) return;

			if (tb != null && tb.IsNumeric == true)
			{
				String clipboard = e.DataObject.GetData(typeof(string)) as string;

				if (tb != null && !String.IsNullOrEmpty(clipboard))
				{
					if (Parse2Int32(clipboard).HasValue)
					{
						tb.Text = clipboard;
					}
				}
			}

			e.CancelCommand();
			e.Handled = true;


		}

		private void TextNumber_TouchDown(object sender, TouchEventArgs e)
		{
			// Shows the on-screen keyboard only when the application's bool resource exists and is
			// true, then gives this box keyboard focus.
			if (System.Windows.Application.Current != null && System.Windows.Application.Current.Resources["bool_touchOpenKeybord_exist"] != null && (bool)System.Windows.Application.Current.Resources["bool_touchOpenKeybord_exist"])
			{
				TouchKeyborad.ShowKeyboard();
			}

			LrdTextBox textBox = sender as LrdTextBox;
			if (null != textBox)
			{
				// Focus The Textbox
				FocusManager.SetFocusedElement(textBox, textBox);
				Keyboard.Focus(textBox);
			}
		}
		#endregion
	}
}
