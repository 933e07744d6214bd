/*
 * WPF converters for calendar day cells. One passes a thumbnail through, one chooses whether the
 * day number is visible from three sizes, and one gives the day-of-month text for an image. All
 * are one-way, and ConvertBack throws NotSupportedException.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Linq;
using System.Windows;
using System.Globalization;
using Days.LrdImageItem;
using Days.LrdUtility;

namespace Days.ClientApplication.LrdCalendarConverter
{
	public class ThumbnailPathConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value != null)
			{
				return value;
			}

			// A null value becomes a null result typed as BitmapFrame, so the binding target
			// receives null.
			BitmapFrame noimage = null;
			return noimage;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// 三つのdouble値から日付番号の表示・非表示を決める
	/// </summary>
	public class DayNumberVisibilityConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values != null && values.Count() == 3 && values[0] is double && values[1] is double && values[2] is double)
			{
				// Collapsed when the first value is below 40 or the second is below twice the
				// third; with 50, 30 and 20, 30 < 40 collapses it, and any input other than three
				// doubles stays Visible.
				if ((double)values[0] < 40 || 
					(double)values[1] < (double)values[2] * 2)
				{
					return Visibility.Collapsed;
				}
			}

			return Visibility.Visible;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	public class DayFromImageFileConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			ImageFile ifile = value as ImageFile;
			if (ifile != null)
			{
				// The day of the display date is formatted with the binding culture, and a value
				// that is not an ImageFile is returned unchanged.
				return LrdGUIHelper.GetDisplayDate(ifile).Day.ToString(culture);
			}
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
