/*
 * A multi-value converter that shows an element only when the first value, a width, reaches a
 * threshold, and collapses it when values is null or the second value is not a Grid.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;

namespace Days.Converter
{
    public class VolumuHidden : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] : LrdAviPlayer.ActualWidth
            // values[1] : ExGrid
            if (values == null) { return Visibility.Collapsed; }

            // The parameter must be an integer string, or Parse throws. "4" lowers the threshold
            // from 424 to 304, so a width of 350 is visible with "4" and collapsed with "0".
            int scale = Int32.Parse((string)parameter);
            int len = 424;
            if (scale != 0 && scale == 4)
            {
                len = 424 - 120;
            }


            Grid grid = values[1] as Grid;
            if (grid == null) { return Visibility.Collapsed; }
            if ((double)values[0] - len < 0.0)
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }

        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
