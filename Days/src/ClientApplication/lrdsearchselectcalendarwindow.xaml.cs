/*
 * Lets the user pick a date range with two calendar controls, each steered by a year combo, a
 * month combo, previous/next buttons and a today button. The OK button is enabled only while the
 * start date is not after the end date. A pick in either calendar is stored in start_date or
 * end_date and then checked by CheckDate. A change in the combos rebuilds the matching calendar
 * for the first of the chosen month. Code that sets the combos itself raises bStopupdate first, so
 * the combo handlers skip their rebuild until both combos hold the new values. Callers read the
 * result through StartDate, EndDate or SelectDataString, which use the earliest allowed month for
 * an unset start and today for an unset end.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Days.Properties;
using System.Globalization;
using System.Linq;

namespace Days.ClientApplication
{
	/// <summary>
	/// Interaction logic for LrdSearchSelectCalendarWindow.xaml
	/// </summary>
	public partial class LrdSearchSelectCalendarWindow : Window
	{
        /// <summary>
        /// Earliest month the pickers may show. The constructor replaces the Today default with the
        /// first of January of the oldest year in the year lists.
        /// </summary>
        DateTime OldMaxDate = DateTime.Today;
        
        /// <summary>
        /// Both stay at default(DateTime) until a day is picked or set, and the accessors below
        /// treat that value as unset.
        /// </summary>
        DateTime start_date;
        DateTime end_date;

        /// <summary>
        /// True while code writes the year and month combos itself, so the combo handlers return
        /// early instead of rebuilding the calendar from a half-updated year/month pair.
        /// </summary>
        bool bStopupdate = false;

		public LrdSearchSelectCalendarWindow()
		{
			this.InitializeComponent();

            this.StartCalendar.SelectionChange += new SelectionChangedEventHandler(StartSelection_Changed);
            this.EndCalendar.SelectionChange += new SelectionChangedEventHandler(EndSelection_Changed);

            System.DateTime MaxDate = DateTime.Today;

            // Thirty-five years, newest first: if the current year is Y, the list runs Y, Y-1, ...
            // Y-34, so index 0 is the current year. The query is deferred and is enumerated again
            // each time it is read, including by ElementAt and Count below.
            var nYearCollection = Enumerable.Range(MaxDate.Year - 34, 35).OrderBy(s => -s);
            
            this.StartYear.ItemsSource = nYearCollection;
            this.StartYear.SelectedIndex = 0;

			System.Collections.Generic.IEnumerable<int> nMonthCollection = Enumerable.Range(1, 12);
            this.StartMonth.ItemsSource = nMonthCollection;
            // Month values are 1 to 12, so index Month-1 selects the current month.
            this.StartMonth.SelectedIndex = MaxDate.Month - 1;

            this.EndYear.ItemsSource = nYearCollection;
            this.EndYear.SelectedIndex = 0;
            this.EndMonth.ItemsSource = nMonthCollection;
            this.EndMonth.SelectedIndex = MaxDate.Month - 1;

            // The last element of the descending list is the oldest year, Y-34, so OldMaxDate
            // becomes the first of January of that year.
            OldMaxDate = new DateTime(nYearCollection.ElementAt(nYearCollection.Count()-1), 1, 1);
		}

        /// <summary>
        /// Only a ListBox sender with a selected item updates start_date. The item is cast to
        /// DateTime, so the calendar's items must be DateTime values.
        /// </summary>
        private void StartSelection_Changed(object sender, SelectionChangedEventArgs e)
        {
            ListBox sellist = sender as ListBox;
            if (sellist == null)
                return;
            var objdate = sellist.SelectedItem;
            if (objdate == null)
                return;
            start_date = (DateTime)objdate;
            CheckDate();
        }

        /// <summary>
        /// Same steps as the start handler, writing end_date instead.
        /// </summary>
        private void EndSelection_Changed(object sender, SelectionChangedEventArgs e)
        {
            ListBox sellist = sender as ListBox;
            if (sellist == null)
                return;
            var objdate = sellist.SelectedItem;
            if (objdate == null)
                return;
            end_date = (DateTime)objdate;
            CheckDate();
        }
        
		private void Search_loaded(object sender, RoutedEventArgs e)
		{
            // Pressing the left mouse button anywhere on the window starts dragging the window.
            this.MouseLeftButtonDown += delegate { this.DragMove(); };
		}

		private void CloseButton_Clicked(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void OKButton_Clicked(object sender, RoutedEventArgs e)
		{
            // In WPF, setting DialogResult on a window opened with ShowDialog closes it and hands
            // true back to the caller.
            this.DialogResult = true;
		}

        /// <summary>
        /// Compares the full DateTime values. While end_date is unset it is DateTime.MinValue, so
        /// any picked start disables OK. With both unset they are equal, and OK stays enabled.
        /// </summary>
        private void CheckDate()
        {
            if (start_date > end_date)
            {
                this.OKButtonCalen.IsEnabled = false;
            }
            else
            {
                this.OKButtonCalen.IsEnabled = true;
            }
        }

        // 시작날짜 년/월
        private void SelectedItemChanged_ComboBox(object sender, SelectionChangedEventArgs e)
        {
            // Skipped while code sets both combos together, because that code refreshes the
            // calendar itself.
            if (bStopupdate)
                return;

            if (this.StartYear.SelectedValue == null)
                return;

            int year = (int)this.StartYear.SelectedValue;

            if (this.StartMonth.SelectedValue == null)
                return;

            int month = (int)this.StartMonth.SelectedValue;

            // Always the first of the chosen month. The previous button is disabled only when this
            // equals OldMaxDate, that is, January of the oldest listed year.
            DateTime SeletctedDate = new DateTime(year, month,1);
            this.StartPreButton.IsEnabled = true;

            if (SeletctedDate == OldMaxDate)
                this.StartPreButton.IsEnabled = false;

            this.StartCalendar.UpdateItemData(SeletctedDate);

            CheckDate();
        }

        // 종료날짜 년/월
        private void SelectedItemChangedEnd_ComboBox(object sender, SelectionChangedEventArgs e)
        {
            // Mirror of the start combo handler for the end year, end month, end previous button
            // and end calendar.
            if (bStopupdate)
                return;

            if (this.EndYear.SelectedValue == null)
                return;

            int year = (int)this.EndYear.SelectedValue;

            if (this.EndMonth.SelectedValue == null)
                return;

            int month = (int)this.EndMonth.SelectedValue;

            DateTime SeletctedDate = new DateTime(year, month,1);
            this.EndPreButton.IsEnabled = true;

            if (SeletctedDate == OldMaxDate)
                this.EndPreButton.IsEnabled = false;

            this.EndCalendar.UpdateItemData(SeletctedDate);

            CheckDate();
        }

        private void StartToday(object sender, RoutedEventArgs e)
        {
            // The guard is on while the month and year combos are set one after the other, since
            // the new month alone would pair with the old year.
            bStopupdate = true;
            start_date = DateTime.Today;

            this.StartMonth.SelectedValue = start_date.Month;
            this.StartYear.SelectedValue = start_date.Year;
            this.StartCalendar.UpdateItemData(start_date);

            // Today is marked only after the month view has been rebuilt for it.
            this.StartCalendar.SelectDay(start_date);
            bStopupdate = false;
            CheckDate();
        }
        private void EndToday(object sender, RoutedEventArgs e)
        {
            bStopupdate = true;
            end_date = DateTime.Today;

            this.EndMonth.SelectedValue = end_date.Month;
            this.EndYear.SelectedValue = end_date.Year;
            this.EndCalendar.UpdateItemData(end_date);

            this.EndCalendar.SelectDay(end_date);
            bStopupdate = false;
            CheckDate();
        }

        private void PreStart(object sender, RoutedEventArgs e)
        {
            bStopupdate = true;
            DateTime SeletctedDate = StartCalendar.GetCurrentCalendarDate();
            // Steps back one month from the month the calendar currently shows. Reaching
            // OldMaxDate or earlier disables the previous button, but the move still happens.
            SeletctedDate = SeletctedDate.AddMonths(-1);

            if (SeletctedDate <= OldMaxDate)
                this.StartPreButton.IsEnabled = false;

            this.StartMonth.SelectedValue = SeletctedDate.Month;
            this.StartYear.SelectedValue = SeletctedDate.Year;
            this.StartCalendar.UpdateItemData(SeletctedDate);
            bStopupdate = false;
            CheckDate();
        }

        private void NextStart(object sender, RoutedEventArgs e)
        {
            bStopupdate = true;
            DateTime SeletctedDate = StartCalendar.GetCurrentCalendarDate();
            SeletctedDate = SeletctedDate.AddMonths(1);

            DateTime MaxDate = DateTime.Today;
            // If one month later is after today, the view stays put. The guard is cleared before
            // returning so the combo handlers keep working.
            if (SeletctedDate > MaxDate)
            {
                bStopupdate = false;
                return;
            }
            // After any forward step there is room to go back, so the previous button is enabled
            // again.
            this.StartPreButton.IsEnabled = true;
            this.StartMonth.SelectedValue = SeletctedDate.Month;
            this.StartYear.SelectedValue = SeletctedDate.Year;
            this.StartCalendar.UpdateItemData(SeletctedDate);
            bStopupdate = false;
            CheckDate();
        }

        private void PreEnd(object sender, RoutedEventArgs e)
        {
            bStopupdate = true;
            DateTime SeletctedDate = EndCalendar.GetCurrentCalendarDate();
            SeletctedDate = SeletctedDate.AddMonths(-1);

            if (SeletctedDate <= OldMaxDate)
                this.EndPreButton.IsEnabled = false;

            this.EndMonth.SelectedValue = SeletctedDate.Month;
            this.EndYear.SelectedValue = SeletctedDate.Year;
            this.EndCalendar.UpdateItemData(SeletctedDate);
            bStopupdate = false;
            CheckDate();
        }

        private void NextEnd(object sender, RoutedEventArgs e)
        {
            bStopupdate = true;
            DateTime SeletctedDate = EndCalendar.GetCurrentCalendarDate();
            SeletctedDate = SeletctedDate.AddMonths(1);

            DateTime MaxDate = DateTime.Today;
            // Same forward limit as NextStart: no month later than today is shown.
            if (SeletctedDate > MaxDate)
            {
                bStopupdate = false;
                return;
            }

            this.EndPreButton.IsEnabled = true;
            this.EndMonth.SelectedValue = SeletctedDate.Month;
            this.EndYear.SelectedValue = SeletctedDate.Year;
            this.EndCalendar.UpdateItemData(SeletctedDate);
            bStopupdate = false;
            CheckDate();
        }

        internal string SelectDataString()
        {
            // Unset dates are filled in and kept in the fields: the start becomes OldMaxDate and
            // the end becomes today.
            if (start_date == default(DateTime))
                start_date = OldMaxDate;
            if (end_date == default(DateTime))
                end_date = DateTime.Today;
            // The resource format receives six arguments in this order: start year, month and day,
            // then end year, month and day, formatted with the current culture.
            return String.Format(CultureInfo.CurrentCulture, Days.Properties.Resources.RES_SEARCH_strSelectData, start_date.Year, start_date.Month, start_date.Day, end_date.Year, end_date.Month, end_date.Day);
        }

        /// <summary>
        /// Stores OldMaxDate first if no start was picked or set.
        /// </summary>
        internal DateTime StartDate()
        {
            if (start_date == default(DateTime))
                start_date = OldMaxDate;
            return start_date;
        }

        /// <summary>
        /// Stores today first if no end was picked or set.
        /// </summary>
        internal DateTime EndDate() 
        {
            if (end_date == default(DateTime))
                end_date = DateTime.Today;
            return end_date;
        }

        /// <summary>
        /// Shows the month of dt in the start combos and calendar and then selects that day.
        /// bStopupdate is set so the combo handlers do not rebuild the calendar in between.
        /// </summary>
        internal void SetStartDate(DateTime dt)
        {
            bStopupdate = true;

            start_date = dt;

            this.StartMonth.SelectedValue = start_date.Month;
            this.StartYear.SelectedValue = start_date.Year;
            this.StartCalendar.UpdateItemData(start_date);

            this.StartCalendar.SelectDay(start_date);

            bStopupdate = false;
        }

        /// <summary>
        /// Same steps as SetStartDate, applied to the end date, end combos and end calendar.
        /// </summary>
        internal void SetEndDate(DateTime dt)
        {
            bStopupdate = true;

            end_date = dt; 
            
            this.EndMonth.SelectedValue = end_date.Month;
            this.EndYear.SelectedValue = end_date.Year;
            this.EndCalendar.UpdateItemData(end_date);

            this.EndCalendar.SelectDay(end_date);

            bStopupdate = false;
        }
	}
}
