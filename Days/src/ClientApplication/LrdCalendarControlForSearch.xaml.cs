/*
 * A month-grid calendar control. UpdateItemData fills the bound DateList with one midnight
 * DateTime for each day of the month in m_date. It shifts the first day to its weekday column
 * through the template's UniformGrid. UpdateComponent builds the header row of abbreviated day
 * names from the resource culture. The template may not exist yet when UpdateItemData is first
 * called, so the Loaded handler runs it again with the stored date and then selects that date.
 * Selection changes are passed on to the SelectionChange delegate.
 */
using Days.LrdImageItem;
using Days.Properties;
using Days.Tools;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Days.ClientApplication
{
    public partial class LrdCalendarControlForSearch : UserControl
    {
        private DateTime m_date = DateTime.Today;
        private DateList Dlist = new DateList();
        internal SelectionChangedEventHandler SelectionChange;

        public LrdCalendarControlForSearch()
        {
            this.InitializeComponent();
            CalendarItem.ItemsSource = Dlist;
            this.UpdateComponent();
        }
        public void UpdateItemData(DateTime date)
        {
            m_date = date;

            // FindName returns null until the template has been applied; the early return still
            // leaves m_date stored, so Loaded_calendar can rebuild the grid later.
            Object obj = this.CalendarItem.Template.FindName("ug", this.CalendarItem);

            if (obj == null)
            {
                return;
            }

            (obj as System.Windows.Controls.Primitives.UniformGrid).FirstColumn = (int)new DateTime(date.Year, date.Month, 1).DayOfWeek;

            // For a 30-day month whose 1st is a Wednesday, FirstColumn above becomes 3, leaving
            // three blank cells, and the loop adds 30 dates.
            Dlist.Clear();

            int count = DateTime.DaysInMonth(date.Year, date.Month);
            DateTime dt = new DateTime(date.Year, date.Month, 1);

            DateTime tmp = dt;

            for (int i = 0; i < count; i++)
            {
                Dlist.Add(tmp);
                tmp = tmp.AddDays(1);
            }
        }
        internal DateTime GetCurrentCalendarDate()
        {
            return m_date;
        }
        internal void SelectDay(DateTime date)
        {
            // Only an entry equal to date, including its time of day, can match, since every list
            // entry is a midnight value.
            this.CalendarItem.SelectedItem = date;
        }
        private void UpdateComponent()
        {
            var culture = Days.Properties.Resources.Culture;

            // Without an explicit resource culture, the day names come from the invariant culture.
            if (culture == null) culture = System.Globalization.CultureInfo.InvariantCulture;

            var dateTimeFromat = culture.DateTimeFormat;

            this.DayNamesGrid.Children.Clear();

            // AbbreviatedDayNames starts with Sunday, the same order as the DayOfWeek numbers used
            // for FirstColumn, so the headers line up with the day cells.
            for (int i = 0; i < dateTimeFromat.AbbreviatedDayNames.Count(); i++)
            {
                TextBlock tb = new TextBlock();
                tb.Text = dateTimeFromat.AbbreviatedDayNames[i];
                tb.Style = this.Resources["WeekStyle"] as Style;
                tb.HorizontalAlignment = HorizontalAlignment.Center;

                this.DayNamesGrid.Children.Add(tb);
            }
        }
        private void CalendarItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.SelectionChange != null)
                {
                    this.SelectionChange(sender, e);
                }
            }
            catch (ILrdCoreException)
            {
                // An ILrdCoreException thrown by a subscriber is swallowed here, so it never
                // reaches the list's event source.
                return;
            }
        }
        private void Loaded_calendar(object sender, RoutedEventArgs e)
        {
            UpdateItemData(m_date);
            this.CalendarItem.SelectedItem = m_date;
        }
    };
}
