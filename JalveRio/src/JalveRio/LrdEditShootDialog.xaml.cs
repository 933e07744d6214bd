using System;

using System.Windows;
using System.Windows.Controls;

namespace Days.JalveRio
{
	/// <summary>
	/// LrdEditShootDialog.xaml에 대한 상호 작용 논리입니다.
	/// </summary>
	public partial class LrdEditShootDialog : Window
	{
		DateTime	_prevDate;			//변경전 날짜
		DateTime	_date;				//수정된 날짜

		/// <summary>
		/// LrdEditShootDialog 인스턴스를 초기화 한다.
		/// </summary>
		/// <param name="date">시작할 날짜</param>
		/// <param name="orgDate">원래 날짜(지정하지 않을경우 표시되지 않는다)</param>
		public LrdEditShootDialog(DateTime date, DateTime orgDate = new DateTime())
		{
			InitializeComponent();

			MouseLeftButtonDown += delegate
			{
				DragMove();
			};

			// A default DateTime means no original was given, so the row is hidden.
			panelOrgDateTime.Visibility = orgDate.Equals(new DateTime())
											? Visibility.Collapsed
											: Visibility.Visible;
			orgDateTime.Text = orgDate.ToString("G", global::JalveRio.Properties.Resources.Culture);

			// The value is set before the handler is attached, so this initial set never reaches
			// DateTimeChanged.
			DateTimeEditCtrl.SetDateTime(date);
			//새 값을 설정했으면 날짜가 변경되었으니 변경 이벤트를 연결해 준다
			DateTimeEditCtrl.DateTimeChanged += this.DateTimeChanged;

			//변경전 날짜와 변경된 날짜는 최초 동일
			_prevDate = _date = date;
			btnOK.IsEnabled = false;
		}
		private void DateTimeChanged(object sender)
		{
			// Compares with the starting value, so OK is enabled only while the pick differs from
			// it.
			bool equal = DateTimeEditCtrl.GetDateTime().Equals(_prevDate);
			btnOK.IsEnabled = (false == equal ? true : false);
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			// _date changes only here; after Cancel, DateTime is the starting value and
			// TimeDifference is zero.
			_date		= DateTimeEditCtrl.GetDateTime();
			DialogResult = true;
			Close();
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}

		/// <summary>
		/// 사용자가 입력한 날짜
		/// </summary>
		public DateTime DateTime
		{
			get { return _date; }
		}

		/// <summary>
		/// 변경전 날짜와 변경된 날짜의 차이
		/// </summary>
		public TimeSpan TimeDifference
		{
			// E.g. start 10:00, pick 12:30 gives +02:30; an earlier pick gives a negative span.
			get	{ return _date - _prevDate; }
		}
	}
}
