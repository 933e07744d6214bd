using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace Days.LrdUtility
{
    /// <summary>The monitors of the machine.</summary>
    public static class ScreenClass
    {
        /// <summary>The monitor that holds most of the window.</summary>
        public static Screen CurrentScreen(Window window)
        {
            return Screen.FromHandle(new WindowInteropHelper(window).Handle);
        }

        /// <summary>The monitor that holds the point (screen pixels).</summary>
        public static Screen CurrentScreen(POINT point)
        {
            return Screen.FromPoint(new System.Drawing.Point(point.X, point.Y));
        }

        /// <summary>The top-left corner of each monitor, in the order Windows lists them.</summary>
        public static List<Point> ListUpScreen()
        {
            return Screen.AllScreens.Select(s => new Point(s.Bounds.Left, s.Bounds.Top)).ToList();
        }
    }
}
