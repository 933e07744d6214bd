/*
 * Turns the TextNumber box and the up/down buttons into an integer spinner bounded by _min and
 * _max. Keys, pastes and button clicks all change TextNumber's text. Each text change calls the
 * public TextChanged delegate, enables or disables the buttons and raises the bubbling
 * value-change routed event. The text is the only store of the value: GetValue parses it back, and
 * SetValue writes a clamped or wrapped number.
 */
using System.Globalization;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Days.LrdUtility;

namespace Days.JalveRio
{
	public class LrdValueChangeEventArgs : RoutedEventArgs
	{
		public LrdValueChangeEventArgs(RoutedEvent eve)
			: base(eve)
		{
		}
	}

	/// <summary>
	/// Interaction logic for LrdSpinTextBox.xaml
	/// </summary>
	public partial class LrdSpinTextBox : UserControl
	{
		/// <summary>
		/// Bubble routing lets an ancestor listen for any number of spinners. The event carries no
		/// value, so a handler reads it from the event's Source with GetValue.
		/// </summary>
		public static RoutedEvent LrdValueChangeEvent = EventManager.RegisterRoutedEvent("LrdPlayerMessage", RoutingStrategy.Bubble, typeof(LrdValueChangeEventHandler), typeof(LrdSpinTextBox));
		public delegate void LrdValueChangeEventHandler(Object sender, LrdValueChangeEventArgs e);
		public event LrdValueChangeEventHandler LrdValueChange
		{
			add { base.AddHandler(LrdValueChangeEvent, value); }
			remove { base.RemoveHandler(LrdValueChangeEvent, value); }
		}

		private int _min = Int32.MinValue;
		private int _max = Int32.MaxValue;

		#region Constructor/Destructor

		public delegate void TextChangedHandler(object sender, TextChangedEventArgs e);
		/// <summary>
		/// This is a plain delegate field, not an event, so assigning it replaces any earlier
		/// handler. It runs before the button state is refreshed.
		/// </summary>
		public TextChangedHandler TextChanged;

		public LrdSpinTextBox()
		{
			this.InitializeComponent();

			this.TextNumber.TextChanged += new TextChangedEventHandler(this.TextNumber_TextChanged);
			this.TextNumber.LostFocus += new RoutedEventHandler(this.TextNumber_LostFocus);
			this.TextNumber.KeyDown += new KeyEventHandler(this.TextNumber_KeyDown);
			DataObject.AddPastingHandler(this.TextNumber, TextBoxPastingEventHandler);
		}

		~LrdSpinTextBox()
		{
			this.TextNumber.TextChanged -= new TextChangedEventHandler(this.TextNumber_TextChanged);
			this.TextNumber.LostFocus -= new RoutedEventHandler(this.TextNumber_LostFocus);
			this.TextNumber.KeyDown -= new KeyEventHandler(this.TextNumber_KeyDown);
			DataObject.RemovePastingHandler(this.TextNumber, TextBoxPastingEventHandler);
		}

		#endregion

		/// <summary>
		/// Returns null instead of throwing for null, empty, non-numeric or out-of-range text.
		/// Invariant parsing accepts a leading sign and surrounding whitespace but no group
		/// separators.
		/// </summary>
		private static int? Parse2Int32(string text)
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
			catch (OverflowException) { }
			return val;
		}

		static void TextBoxPastingEventHandler(object sender, DataObjectPastingEventArgs e)
		{
			TextBox tb = sender as TextBox;
			String clipboard = e.DataObject.GetData(typeof(string)) as string;

			if (tb != null && !String.IsNullOrEmpty(clipboard))
			{
				// A number that parses replaces the whole text: pasting "42" into "7" gives "42",
				// not "742". Anything else leaves the text as it was.
				if (Parse2Int32(clipboard).HasValue)
				{
					tb.Text = clipboard;
				}
			}

			// The default paste is always cancelled, so clipboard text never goes in unchecked.
			e.CancelCommand();
			e.Handled = true;


		}

		private void TextNumber_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (this.TextChanged != null)
			{
				this.TextChanged(this, e);
			}

			UpdateControlState();
			this.RaiseEvent(new LrdValueChangeEventArgs(LrdValueChangeEvent));

		}

		private void TextNumber_KeyDown(object sender, KeyEventArgs e)
		{
			TextBox textBox = sender as TextBox;
			if (null == textBox) return;

			// Any held modifier blocks the key. The minus key is not in the allowed set below
			// either, so negative values can only come from paste or the buttons.
			if (0 != Keyboard.Modifiers)
			{
				e.Handled = true;
				return;
			}

			if ((34 <= (int)e.Key && (int)e.Key <= 43) //main keyboard numeric num_0
				|| (74 <= (int)e.Key && (int)e.Key <= 83) //numpad
				|| (Key.Delete == e.Key || Key.Back == e.Key || Key.Tab == e.Key)
				)
			{
				e.Handled = false;
				return;
			}

			e.Handled = true;
		}

		private void TextNumber_LostFocus(object sender, RoutedEventArgs e)
		{
			// Rewrites the text as the clamped current value. Leaving with "abc" restores the last
			// valid number, and "500" with a maximum of 100 becomes "100".
			this.SetValue(this.GetValue());
			UpdateControlState();
		}


		#region Dependency properties

		public Boolean IsReverse
		{
			get
			{
				return _bReverse;
			}
			set
			{
				_bReverse = value;
				UpdateControlState();
			}
		}
		private Boolean _bReverse = false;

		public Boolean IsLoop
		{
			get
			{
				return _bLoop;
			}
			set
			{
				_bLoop = value;
				UpdateControlState();
			}
		}
		private Boolean _bLoop = false;

		#endregion

		/// <summary>
		/// 허용 입력 범위를 알려준다.
		/// </summary>
		public void GetMinMaxValue( out int min, out int max)
		{
			min = _min;
			max = _max;
		}
		/// <summary>
		/// 허용 입력 범위를 설정한다.
		/// </summary>
		/// <param name="min">최소 값</param>
		/// <param name="max">최대 값</param>
		public void SetMinMaxValue( int min, int max )
		{
			if (min > max)
			{
				int temp = min;
				min = max;
				max = temp;
			}
			_min = Math.Max(Int32.MinValue, min);
			_max = Math.Min(Int32.MaxValue, max);
			this.SetValue(this.GetValue());
			UpdateControlState();
		}

		private int Normalize(int val)
		{
			int ret = Math.Max(_min, Math.Min(_max, val));

			return ret;
		}

		private int _prevValue = 0;

		/// <summary>
		/// Unparsable text falls back to the last parsed number in _prevValue, which starts at 0.
		/// _prevValue is stored raw and clamped only on return. With range 0..10, text "15" returns
		/// 10, and a later "x" still returns 10.
		/// </summary>
		public int GetValue()
		{
			int? prev = Parse2Int32(this.TextNumber.Text);

			if (prev != null)
			{
				this._prevValue = (int)prev;
			}

			return this.Normalize(this._prevValue);
		}

		public void SetValue(int val)
		{
			// Wrapping jumps to the opposite bound whatever the overshoot. With range 1..12, both
			// 13 and 100 become 1, and 0 becomes 12.
			if(IsLoop)
			{
				if(val < _min)
				{
					val = _max;
				}
				else if(val > _max)
				{
					val = _min;
				}
			}
			else
			{
				val = Normalize(val);
			}

			this.TextNumber.Text = val.ToString(CultureInfo.InvariantCulture);
		}

		private void UpdateControlState()
		{
			if (!IsLoop)
			{
				int val = GetValue();

				// In reverse mode Up moves toward _min, so the limits swap. With range 0..10 and
				// value 0, Up is disabled and Down is enabled.
				this.ButtonUp.IsEnabled = IsReverse ? val > _min : val < _max;
				this.ButtonDown.IsEnabled = IsReverse ? val < _max : val > _min;
			}
			else
			{
				this.ButtonUp.IsEnabled = true;
				this.ButtonDown.IsEnabled = true;
			}
		}

		private void IncreaseValue(int add, bool bReverse)
		{
			if (bReverse)
			{
				add *= -1;
			}

			SetValue(GetValue() + add);
		}

		private void Button_Click_Up( object sender, RoutedEventArgs e )
		{
			IncreaseValue( 1, IsReverse );
		}

		private void Button_Click_Down( object sender, RoutedEventArgs e )
		{
			IncreaseValue( -1, IsReverse );
		}

		private void TextNumber_TouchDown(object sender, TouchEventArgs e)
		{
			// The on-screen keyboard opens only when the application defines this bool resource as
			// true. A missing resource is skipped rather than cast.
			if(Application.Current != null && Application.Current.Resources["bool_touchOpenKeybord_exist"] != null && (bool)Application.Current.Resources["bool_touchOpenKeybord_exist"])
			{
				TouchKeyborad.ShowKeyboard();
			}

			TextBox textBox = sender as TextBox;
			if (null != textBox)
			{
				// Focus The Textbox
				FocusManager.SetFocusedElement(textBox, textBox);
				Keyboard.Focus(textBox);
			}
		}
	}
}
