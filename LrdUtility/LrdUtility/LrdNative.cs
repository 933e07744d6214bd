using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Days
{
    /// <summary>Win32 calls shared by the program and the common controls: IME state, touch input, path shortening.</summary>
    public static class LrdNative
    {
        /// <summary>One contact of a WM_TOUCH message (x and y in hundredths of a pixel).</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TOUCHINPUT
        {
            public int x;
            public int y;
            public IntPtr hSource;
            public uint dwID;
            public uint dwFlags;
            public uint dwMask;
            public uint dwTime;
            public IntPtr dwExtraInfo;
            public uint cxContact;
            public uint cyContact;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetTouchInputInfo(IntPtr hTouchInput, int cInputs, [Out] TOUCHINPUT[] pInputs, int cbSize);

        [DllImport("imm32.dll")]
        public static extern int ImmGetContext(IntPtr hWnd);

        [DllImport("imm32.dll")]
        public static extern int ImmGetOpenStatus(int hIMC);

        [DllImport("imm32.dll")]
        public static extern bool ImmReleaseContext(IntPtr hWnd, int hIMC);

        /// <summary>Shortens path with an ellipsis to at most cchMax characters.</summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern uint PathCompactPathEx([Out] StringBuilder pszOut, string szPath, uint cchMax, int dwFlags);
    }
}
