/*
 * Picks one of two star drawings for a WPF binding by comparing a bound count with a threshold
 * passed as the converter parameter. Both drawings are fetched once from the main window's
 * resources and cached in static fields that every instance shares.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Days.Converter
{
    public class FavoriteCount2 : IValueConverter
    {
        private static GeometryDrawing offfavorite;
        private static GeometryDrawing onfavorite;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return System.Windows.DependencyProperty.UnsetValue;

            if(offfavorite == null)
            offfavorite = System.Windows.Application.Current.MainWindow.FindResource("NonFavoriteStar") as GeometryDrawing;

            if (onfavorite == null)
            onfavorite = System.Windows.Application.Current.MainWindow.FindResource("FavoriteStar") as GeometryDrawing;

            // value must box an int and parameter must be a numeric string: value 3 with parameter
            // "2" returns the favorite star, with parameter "4" the non-favorite star.
            int count = (int)value;
            int selectCount = int.Parse((string)parameter);

            if (count >= selectCount)
                return onfavorite;
            else
                return offfavorite;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
