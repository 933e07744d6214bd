/*
 * WPF helpers that choose how an ImageFile is shown. A static holder looks up templates, icons and
 * preview URIs once, when it is first used. A template selector picks the data template for each
 * item from its media type, import flag, the current sidebar and its duplicate group. A
 * multi-value converter maps a media-type string and an optional media asset to the URI of a
 * preview page.
 */
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Globalization;
using System.Runtime;


namespace Days.Converter
{
    /// <summary>
    /// Every field is set by a static initializer on first access to the class. So
    /// Application.Current.MainWindow must already exist and define each key; a missing key makes
    /// FindResource throw, and the class then fails to initialize.
    /// </summary>
    public static class Resources
    {
        public static object favor = Application.Current.MainWindow.FindResource("MyFavorite");
        public static object favordef = Application.Current.MainWindow.FindResource("MyFavoriteDefault");
        public static object favor2 = Application.Current.MainWindow.FindResource("MyFavorite2");
        public static object favordef2 = Application.Current.MainWindow.FindResource("MyFavoriteDefault2");

        public static DataTemplate Normal = Application.Current.MainWindow.FindResource("Normal") as DataTemplate;
        public static DataTemplate FromMedia = Application.Current.MainWindow.FindResource("MediaThumbanil") as DataTemplate;
        public static DataTemplate DateTimeHeader = Application.Current.MainWindow.FindResource("DateTimeHeader") as DataTemplate;
        public static DataTemplate DuplicateThumbnail = Application.Current.MainWindow.FindResource("DuplicateThumbnail") as DataTemplate;

        public static Uri defUri = new Uri("pack://application:,,,/Preview/LrdPreviewForNull.xaml");
        public static Uri stillUri = new Uri("pack://application:,,,/Days;component/Preview/LrdPreviewForStill.xaml");
        public static Uri moviewUri = new Uri("pack://application:,,,/Days;component/Preview/LrdPreviewForVideo.xaml");

        /// <summary>
        /// Builds the default thumbnails from icon paths supplied by GarsavelIconResources.
        /// </summary>
        public static BitmapFrame defnull = BitmapFrame.Create(new Uri(GalsaVia.GarsavelIconResources.GarsavelEmptyImagePath));
        public static BitmapFrame defstill = BitmapFrame.Create(new Uri(GalsaVia.GarsavelIconResources.GarsavelPhotoImageURI));
        public static BitmapFrame defmovie = BitmapFrame.Create(new Uri(GalsaVia.GarsavelIconResources.GarsavelVideoImageURI));
        public static BitmapFrame defaudio = BitmapFrame.Create(new Uri(GalsaVia.GarsavelIconResources.GarsavelAudioThumbPath));
        public static LrdGlobalData GD = LrdGlobalData.GetInstance();

        public static GeometryDrawing offfavorite = Application.Current.MainWindow.FindResource("NonFavoriteStar") as GeometryDrawing;
        public static GeometryDrawing onfavorite = Application.Current.MainWindow.FindResource("FavoriteStar") as GeometryDrawing;
    }

    public class ImageTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Checks run in a fixed order: date headers first, then imported items, then duplicates.
        /// An item that is not an ImageFile, or passes none of the checks, gets the Normal
        /// template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var imageFile = item as ImageFile;
            if (imageFile != null)
            {
                if (imageFile.mediaType == MediaType.Header_Date)
                {
                    return Resources.DateTimeHeader;
                }
                else if (imageFile.bImport == true)
                {
                    return Resources.FromMedia;
                }
                else
                {
                    // The duplicate template is used only while the current sidebar is Duplicate
                    // and the item belongs to a nonzero duplicate group.
                    object dic = Resources.GD[LrdGlobalConst.CurrentSideBar];
                    if (dic != null && (LrdCurrentSideBar)dic == LrdCurrentSideBar.Duplicate)
                    {
                        if (imageFile.DupGroupID != 0)
                        {
                            return Resources.DuplicateThumbnail;
                        }
                    }
                }

            }

            return Resources.Normal;

        }

    }

    public class ConvertPreview : IMultiValueConverter
    {
        /// <summary>
        /// values[0] is the media type as text and values[1] the asset. A null array or an empty
        /// type gives the empty preview.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
                return Resources.defUri;

            var mediaType = values[0].ToString();
            if (string.IsNullOrEmpty(mediaType))
                return Resources.defUri;

            if (mediaType == "Movie" || mediaType == "Audio")
            {
                // "Movie" and "Audio" with no asset go straight to the video preview.
                var IMediaAsset = values[1] as ILrdMediaAsset;
                if (IMediaAsset == null)
                    return Resources.moviewUri;
                try
                {
                    using (var source = IMediaAsset.Open())
                    {
                        if (source == null)
                            return Resources.moviewUri;

                        // An opened source with no video info gets the still preview. A source
                        // that has video info gets the video preview.
                        using (var info = source.GetVideoInfo())
                        {
                            if (info == null)
                                return Resources.stillUri;
                        }
                    }

                    return Resources.moviewUri;
                }
                catch (ILrdCoreException)
                { }

            }

            else if (mediaType == "Picture")
            {
                return Resources.stillUri;
            }

            return Resources.defUri;

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


}
