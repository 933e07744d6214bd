/*
 * Declares the shlwapi and user32 entry points the program calls through P/Invoke, with the
 * Windows message IDs, touch-event flag bits and GetSystemMetrics indexes it passes to them or
 * compares against.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Days.ClientApplication
{
    /// <summary>
    /// The Windows functions that the program calls directly.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Only ASSOCF_NOTRUNCATE is declared: with it, a buffer that is too small gets an error
        /// and the required size instead of a truncated string.
        /// </summary>
        [Flags]
        internal enum AssocF : uint
        {
            NoTruncate = 0x20,
        }

        /// <summary>
        /// ASSOCSTR_COMMAND asks for the command string of a verb.
        /// </summary>
        internal enum AssocStr
        {
            Command = 1,
        }

        /// <summary>
        /// Mouse and touch message IDs as defined for window procedures.
        /// </summary>
        internal const int WM_MOUSEMOVE = 0x0200;
        internal const int WM_LBUTTONDOWN = 0x0201;
        internal const int WM_LBUTTONUP = 0x0202;
        internal const int WM_LBUTTONDBLCLK = 0x0203;
        internal const int WM_RBUTTONDOWN = 0x0204;
        internal const int WM_RBUTTONUP = 0x0205;
        internal const int WM_XBUTTONDOWN = 0x020B;
        internal const int WM_TOUCH = 0x0240;

        /// <summary>
        /// Bits of a TOUCHINPUT's dwFlags.
        /// </summary>
        internal const uint TOUCHEVENTF_MOVE = 0x0001;
        internal const uint TOUCHEVENTF_DOWN = 0x0002;
        internal const uint TOUCHEVENTF_UP = 0x0004;

        /// <summary>
        /// GetSystemMetrics indexes: slate mode returns 0 when the device is in slate mode, and
        /// docked returns nonzero when it is docked.
        /// </summary>
        internal const int SM_CONVERTIBLESLATEMODE = 0x2003;
        internal const int SM_SYSTEMDOCKED = 0x2004;

        /// <summary>
        /// pcchOut goes in as the buffer size in characters and comes back as the length written or
        /// needed. The uint result is an HRESULT, 0 on success.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        internal static extern uint AssocQueryString(AssocF flags, AssocStr str, string pszAssoc, string pszExtra, [Out] StringBuilder pszOut, ref uint pcchOut);

        /// <summary>
        /// Writes a size such as 1.50 KB for 1536 bytes into a buffer of cchBuf characters. It
        /// returns the buffer's address, or zero on failure.
        /// </summary>
        [DllImport("shlwapi.dll", EntryPoint = "StrFormatByteSize64")]
        internal static extern IntPtr StrFormatByteSize64(ulong qdw, StringBuilder pszBuf, uint cchBuf);

        [DllImport("user32.dll")]
        internal static extern int GetSystemMetrics(int nIndex);

        [DllImport("user32.dll")]
        internal static extern bool GetCursorPos(out Days.LrdUtility.POINT lpPoint);

        [DllImport("user32.dll")]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Returns the window's thread ID and writes its process ID to lpdwProcessId.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll")]
        internal static extern bool BringWindowToTop(IntPtr hWnd);

        /// <summary>
        /// fAttach true shares input state between the two threads; call again with false to
        /// detach.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);
    }

    /// <summary>The GetSystemMetrics indexes the settings read for the tablet mode.</summary>
    internal enum SystemMetrics
    {
        /// <summary>
        /// The slate-mode value equals NativeMethods.SM_CONVERTIBLESLATEMODE. SM_DIGITIZER returns
        /// the digitizer capability bits.
        /// </summary>
        SM_DIGITIZER = 94,
        SM_CONVERTABLESLATEMODE = 0x2003,
    }
}
