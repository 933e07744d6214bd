using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace Days.LrdUtility
{
    /// <summary>Texts made for the screen.</summary>
    public static class LrdGUIHelper
    {
        /// <summary>The size a frame is shown at: its width stretched by the pixel aspect ratio.</summary>
        public static System.Windows.Size GetDisplayFrameSize(SIZE size, CtsFraction pixelAspect)
        {
            double aspect = pixelAspect.nNumerator > 0 && pixelAspect.nDenominator > 0 ? (double)pixelAspect.nNumerator / pixelAspect.nDenominator : 1.0;
            return new System.Windows.Size(size.cx * aspect, size.cy);
        }

        /// <summary>The icon the system gives a device node (drive, folder), as a picture; null when it has none.</summary>
        public static System.Windows.Media.Imaging.BitmapSource GetFolderIcon(ILrdMediaDeviceNode node)
        {
            System.IntPtr icon = node.GetIcon();
            if (icon == System.IntPtr.Zero) return null;
            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(icon, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>The date the views file an asset under (its shooting date).</summary>
        public static System.DateTime GetDisplayDate(Days.LrdImageItem.ImageFile file)
        {
            return file.DTime;
        }

        /// <summary>The text with each of chars replaced by replacement.</summary>
        public static string ReplaceChars(string text, char[] chars, string replacement)
        {
            if (text == null) return null;
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                if (chars.Contains(c)) sb.Append(replacement);
                else sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>The text without the characters a file name can't hold.</summary>
        public static string RemoveInvalidFileNameChars(string name)
        {
            return ReplaceChars(name, Path.GetInvalidFileNameChars(), string.Empty);
        }

        /// <summary>The month's name in the culture, for example "December".</summary>
        public static string MakeMonthString(System.DateTime date, CultureInfo culture)
        {
            return date.ToString("MMMM", culture);
        }

        /// <summary>The year in the culture's digits, for example "2016".</summary>
        public static string MakeYearString(System.DateTime date, CultureInfo culture)
        {
            return date.ToString("yyyy", culture);
        }

        /// <summary>A shortcut as a menu shows it, for example "Ctrl+Shift+N"; no key gives an empty text.</summary>
        public static string MakeShortcutKeyString(Key key, ModifierKeys modifiers)
        {
            if (key == Key.None) return string.Empty;
            StringBuilder sb = new StringBuilder();
            if ((modifiers & ModifierKeys.Control) != 0) sb.Append("Ctrl+");
            if ((modifiers & ModifierKeys.Shift) != 0) sb.Append("Shift+");
            if ((modifiers & ModifierKeys.Alt) != 0) sb.Append("Alt+");
            if ((modifiers & ModifierKeys.Windows) != 0) sb.Append("Win+");
            sb.Append(new KeyConverter().ConvertToString(null, CultureInfo.CurrentCulture, key));
            return sb.ToString();
        }
    }
}
