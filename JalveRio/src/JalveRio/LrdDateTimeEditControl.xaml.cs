/*
 * Edits a date and time through six spin text boxes and a popup calendar, or edits a signed time
 * span. The default constructor sets the ranges, shows the current time, and wires every box to
 * TextBoxDate_TextChanged. That handler resizes the day range whenever the year or month changes
 * and raises DateTimeChanged. The (bool, TimeSpan) constructor hides year and month, loads the
 * span's absolute parts, and shows a sign toggle; GetDiffTimeSpanString reads the span back, and
 * SpanChanged reports sign changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Days.JalveRio
{
	/// <summary>
	/// LrdDateTimeEditControl.xaml の相互作用ロジック
	/// </summary>
	public partial class LrdDateTimeEditControl : UserControl
	{
		/// <summary>
		/// Computed once when the type is first used. It sets the year range of the spin box and
		/// the calendar's display range.
		/// </summary>
		private static readonly DateTime MIN_DATE = new DateTime(1970, 1, 1);
		// 現在から１０年先
		private static readonly DateTime MAX_DATE = new DateTime(DateTime.Today.Year + 10, 12, 31);

		public delegate void DateTimeChangedHandler(object sender);

		public DateTimeChangedHandler DateTimeChanged;

		public DateTimeChangedHandler SpanChanged;

		//Defaut Mode
		bool bDefault = true;

		public LrdDateTimeEditControl()
		{
			DateTime now = DateTime.Now;

			InitializeComponent();
			InitControlsState();
			SetDateTime(now);

			TextBoxYear.TextChanged += new Days.JalveRio.LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
			TextBoxMonth.TextChanged += new Days.JalveRio.LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
			TextBoxDay.TextChanged += new Days.JalveRio.LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
			TextBoxHour.TextChanged += new Days.JalveRio.LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
			TextBoxMin.TextChanged += new Days.JalveRio.LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
			TextBoxSec.TextChanged += new Days.JalveRio.LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
			CalendarControl.SelectedDatesChanged += new EventHandler<SelectionChangedEventArgs>(CalendarControl_SelectedDatesChanged);
		}

		/// <summary>
		/// This runs only when bDefault is still true, and then detaches the seven handlers that
		/// the default constructor attached.
		/// </summary>
		~LrdDateTimeEditControl()
		{

			if (!bDefault)
			{
				return;
			}

			TextBoxYear.TextChanged -= new Days.JalveRio.LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
			TextBoxMonth.TextChanged -= new Days.JalveRio.LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
			TextBoxDay.TextChanged -= new Days.JalveRio.LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
			TextBoxHour.TextChanged -= new Days.JalveRio.LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
			TextBoxMin.TextChanged -= new Days.JalveRio.LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
			TextBoxSec.TextChanged -= new Days.JalveRio.LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
			CalendarControl.SelectedDatesChanged -= new EventHandler<SelectionChangedEventArgs>(CalendarControl_SelectedDatesChanged);
		}

		/// <summary>
		/// 日時コントロールの初期状態設定
		/// </summary>
		private void InitControlsState()
		{
			//-- 日付の上下限値
			TextBoxYear.SetMinMaxValue(MIN_DATE.Year, MAX_DATE.Year);
			TextBoxMonth.SetMinMaxValue(1, 12);
			TextBoxDay.SetMinMaxValue(1, 31);
			// With looping on, each field wraps around within its own range.
			TextBoxYear.IsLoop = true;
			TextBoxMonth.IsLoop = true;
			TextBoxDay.IsLoop = true;

			//-- 時刻の上下限値
			TextBoxHour.SetMinMaxValue(0, 23);
			TextBoxMin.SetMinMaxValue(0, 59);
			TextBoxSec.SetMinMaxValue(0, 59);
			TextBoxHour.IsLoop = true;
			TextBoxMin.IsLoop = true;
			TextBoxSec.IsLoop = true;

			//-- カレンダーコントロールの初期化
			CalendarControl.DisplayDateStart = MIN_DATE;
			CalendarControl.DisplayDateEnd = MAX_DATE;
			CalendarControl.IsTodayHighlighted = true;
		}

		/// <summary>
		/// 日時コントロールに日付を設定
		/// </summary>
		/// <param name="date">設定する日付オブジェクト</param>
		public void SetDateTime(DateTime date)
		{
			UpdateDateValue(date);
			UpdateTimeValue(date);
		}

		/// <summary>
		/// 日時コントロールで設定している日付を取得
		/// </summary>
		/// <returns>日付オブジェクト</returns>
		public DateTime GetDateTime()
		{
			// This relies on UpdateControlsState having limited the day to the month's length. The
			// DateTime constructor throws ArgumentOutOfRangeException for a date such as February
			// 30.
			DateTime date = new DateTime(
				TextBoxYear.GetValue(),
				TextBoxMonth.GetValue(),
				TextBoxDay.GetValue(),
				TextBoxHour.GetValue(),
				TextBoxMin.GetValue(),
				TextBoxSec.GetValue());

			return date;
		}

		/// <summary>
		/// 日付部分を更新
		/// </summary>
		/// <param name="date"></param>
		private void UpdateDateValue(DateTime date)
		{
			TextBoxYear.SetValue(date.Year);
			TextBoxMonth.SetValue(date.Month);
			TextBoxDay.SetValue(date.Day);

			// The day range is recomputed after the date fields are set, so it matches the new
			// month.
			UpdateControlsState();
		}

		/// <summary>
		/// 時刻部分を更新
		/// </summary>
		/// <param name="date"></param>
		private void UpdateTimeValue(DateTime date)
		{
			TextBoxHour.SetValue(date.Hour);
			TextBoxMin.SetValue(date.Minute);
			TextBoxSec.SetValue(date.Second);
		}

		/// <summary>
		/// 日付の状態に応じて各コントロールを制御
		/// 存在しない日付の場合は、存在する最後の日付にする
		/// </summary>
		private void UpdateControlsState()
		{
			int year = TextBoxYear.GetValue();
			int month = TextBoxMonth.GetValue();

			// Values outside DateTime's limits would make DaysInMonth throw, so those cases return
			// early.
			if (year < DateTime.MinValue.Year || year > DateTime.MaxValue.Year)
			{
				return;
			}

			if (month < DateTime.MinValue.Month || month > DateTime.MaxValue.Month)
			{
				return;
			}

			int maxday = DateTime.DaysInMonth(year, month);
			int min;
			int max;
			TextBoxDay.GetMinMaxValue(out min, out max);

			// Example: changing the month to February 2023 gives maxday 28; if the day box still
			// allows up to 31, its range becomes 1 to 28. Looping is turned off only for that call
			// and then set back to its previous state.
			if (max != maxday)
			{
				bool isLoop = TextBoxDay.IsLoop;
				TextBoxDay.IsLoop = false;
				TextBoxDay.SetMinMaxValue(1, maxday);
				TextBoxDay.IsLoop = isLoop;
			}
		}

		/// <summary>
		/// 各テキストボックスの値が変更された時の処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TextBoxDate_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Only year and month can change how long the month is. Every box still raises
			// DateTimeChanged.
			if (sender.Equals(TextBoxYear) || sender.Equals(TextBoxMonth))
			{
				UpdateControlsState();
			}

			if (DateTimeChanged != null)
			{
				DateTimeChanged(this);
			}
		}

		/// <summary>
		/// カレンダーコントロールで選択した時の処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CalendarControl_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
		{
			CalendarPopup.IsOpen = false;
			if (CalendarControl.SelectedDate.HasValue)
			{
				// Only the date fields change; the hour, minute and second keep their values.
				UpdateDateValue(CalendarControl.SelectedDate.Value);
			}
		}

		/// <summary>
		/// カレンダーボタン押下時の処理。
		/// テキストボックスに入っている日付を起点にカレンダーを表示する。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ButtonCalendar_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				//-- 既にポップアップが出ている場合は何もしない
				if (CalendarPopup.IsOpen)
				{
					return;
				}

				// The calendar opens on the date currently typed in the boxes.
				DateTime selectedDate = new DateTime(
					TextBoxYear.GetValue(),
					TextBoxMonth.GetValue(),
					TextBoxDay.GetValue());

				//-- 日付設定
				CalendarControl.DisplayDate = selectedDate;
				CalendarControl.SelectedDate = selectedDate;
				CalendarControl.Language = XmlLanguage.GetLanguage(global::JalveRio.Properties.Resources.Culture.IetfLanguageTag);
			}
			catch (NullReferenceException)
			{
			}
			catch (ArgumentNullException)
			{
			}
			finally
			{
				// The finally block also runs on the early return when the popup is already open,
				// and setting IsOpen again just keeps it open.
				CalendarPopup.IsOpen = true;
			}
		}

		/// <summary>
		/// カレンダーボタンを非表示に。
		/// </summary>
		public void HideCalendarButtton()
		{
			ButtonCalendar.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// 時間差（TimeSpan）編集用の初期化
		/// </summary>
		/// <param name="f"></param>
		/// <param name="sp"></param>
		public LrdDateTimeEditControl(bool f , TimeSpan sp )
		{
			bDefault = f;
			// When f is false the constructor returns before InitializeComponent, so no child
			// controls are loaded and bDefault stays false.
			if (!f)
			{
				return;
			}

			InitializeComponent();
			InitControlsState2(sp);



		}

		private void InitControlsState2(TimeSpan sp)
		{
			TextBoxYear.Visibility = Visibility.Hidden;
			TextBoxMonth.Visibility = Visibility.Hidden;

			//-- 日付の上下限値
			TextBoxDay.SetMinMaxValue(0, 365);
			TextBoxYear.IsLoop = true;
			TextBoxMonth.IsLoop = true;
			TextBoxDay.IsLoop = true;

			//-- 時刻の上下限値
			TextBoxHour.SetMinMaxValue(0, 23);
			TextBoxMin.SetMinMaxValue(0, 59);
			TextBoxSec.SetMinMaxValue(0, 59);
			TextBoxHour.IsLoop = true;
			TextBoxMin.IsLoop = true;
			TextBoxSec.IsLoop = true;

			// A TimeSpan's parts all share its sign, so the boxes hold their absolute values and
			// the toggle holds the sign. Example: minus 1 day 2 hours gives Days -1 and Hours -2,
			// shown as 1 and 2 with the toggle checked.
			TextBoxDay.SetValue(Math.Abs(sp.Days));
			TextBoxHour.SetValue(Math.Abs(sp.Hours));
			TextBoxMin.SetValue(Math.Abs(sp.Minutes));
			TextBoxSec.SetValue(Math.Abs(sp.Seconds));

            signButton.Visibility = Visibility.Visible;
            if (sp.TotalSeconds < 0)
            {
            	signButton.IsChecked = true;
            }
            else
            {
  				signButton.IsChecked = false;
            }

		}


		public Tuple<TimeSpan,string> GetDiffTimeSpanString()
		{
			TimeSpan sp = new TimeSpan(TextBoxDay.GetValue(),TextBoxHour.GetValue(),TextBoxMin.GetValue(),TextBoxSec.GetValue());

			// The span is built from the absolute values and negated only when the toggle is
			// checked.
			if (signButton.IsChecked == true)
			{
				sp = sp.Negate();
			}

			// Example: Content "-", day 2, 3 hours, 4 minutes and 5 seconds give "-002 03:04:05".
			string Str = signButton.Content.ToString( )+ TextBoxDay.GetValue().ToString("000") + " "+ TextBoxHour.GetValue().ToString("00") + ":" + TextBoxMin.GetValue().ToString("00") + ":" + TextBoxSec.GetValue().ToString("00");

			return new Tuple<TimeSpan,string>(sp,Str);

		}
		
		private void T_Uncheck(object sender, RoutedEventArgs e)
		{
			signButton.Content = "+";

			// Both sign handlers pass nulls, because Valu_Changed ignores its arguments and only
			// raises SpanChanged.
			Valu_Changed(null, null);

		}

		private void T_check(object sender, RoutedEventArgs e)
		{
			signButton.Content = "-";

			Valu_Changed(null, null);
		}

		private void Valu_Changed(object sender, LrdValueChangeEventArgs e)
		{
			if (SpanChanged != null)
			{
				SpanChanged(this);
			}

		}



	}

}
