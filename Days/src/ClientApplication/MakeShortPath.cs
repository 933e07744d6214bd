/*
 * Shortens a file path so its rendered text fits a given pixel width. PathForShort measures the
 * full path with the default text style through MeasureString, scales the character count by the
 * ratio of target width to measured width, and passes that count to LrdNative.PathCompactPathEx.
 * On any exception the path is returned unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Text;
using System.Globalization;

namespace Days.ClientApplication
{
    using LrdGlobalDataName;

    public static class MakeShortPath
    {
        /// <summary>
        /// Created once on the first measure and reused; it carries the font settings of the
        /// TextBlockDefault style.
        /// </summary>
        private static TextBlock textb;

        public static string PathForShort(string path, double DestWidth)
        {
            try
            {
                double curWid = MeasureString(path); //제목의 현재 길이
                double multi = (DestWidth / curWid); //현재 길이와 목표 길이 비율을 구함
                // For example, a 100-character path that measures 500 px, with DestWidth 250,
                // gives 0.5 × 100 − 6 = 44 characters.
                int destWidNormal = (int)System.Math.Floor(multi * path.Length) + -6; //원래 길이와 곱

                if (destWidNormal < 0)
                {
                    destWidNormal = 5;
                }

                // A count of 255 or more skips compaction, and the original path is returned.
                if (destWidNormal < 255)
                {
                    StringBuilder sb = new StringBuilder(destWidNormal);
                    uint result = LrdNative.PathCompactPathEx(sb, path, (uint)destWidNormal, 0);
                    string destPath = sb.ToString();
                    return destPath;
                }
            }
            catch
            {
            }
            return path;
        }

        private static double MeasureString(string candidate)
        {
            // Needs Application.Current.MainWindow, so this runs on the UI thread; if the style is
            // not found, the TextBlock keeps its default font.
            if (textb == null)
            {
                Style TextBlock = Application.Current.MainWindow.TryFindResource("TextBlockDefault") as Style;
                textb = new TextBlock()
                {
                    Style = TextBlock
                };
            }

            FormattedText formattedText = new FormattedText(candidate
                          , CultureInfo.CurrentUICulture
                          , FlowDirection.LeftToRight
                          , new Typeface(textb.FontFamily,
                                         textb.FontStyle,
                                         textb.FontWeight,
                                         textb.FontStretch)
                          , textb.FontSize, Brushes.Black);
            return formattedText.Width;
        }
    }
}
