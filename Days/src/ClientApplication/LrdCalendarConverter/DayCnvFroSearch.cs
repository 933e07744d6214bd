/*
 * A binding converter that shows a DateTime as its day-of-month number, for example 17 for the
 * 17th. A null or non-DateTime value yields UnsetValue, so the binding uses its fallback;
 * converting back throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Days.ClientApplication.LrdCalendarConverter
{
    public class DayCnvFroSearch : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            try
            {
                // Unboxing anything other than a DateTime throws InvalidCastException, which is
                // caught below.
                DateTime dt = (DateTime)value;
                return dt.Day;
            }
            catch (InvalidCastException)
            {
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    };
}
