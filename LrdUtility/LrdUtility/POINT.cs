using System.Runtime.InteropServices;

namespace Days.LrdUtility
{
    /// <summary>A point in screen pixels, laid out as the Win32 POINT that GetCursorPos fills.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
