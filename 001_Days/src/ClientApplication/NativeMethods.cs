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
        [Flags]
        internal enum AssocF : uint
        {
            NoTruncate = 0x20,
        }

        internal enum AssocStr
        {
            Command = 1,
        }

        internal const int SM_CONVERTIBLESLATEMODE = 0x2003;
        internal const int SM_SYSTEMDOCKED = 0x2004;

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        internal static extern uint AssocQueryString(AssocF flags, AssocStr str, string pszAssoc, string pszExtra, [Out] StringBuilder pszOut, ref uint pcchOut);

        [DllImport("shlwapi.dll", EntryPoint = "StrFormatByteSize64")]
        internal static extern IntPtr StrFormatByteSize64(ulong qdw, StringBuilder pszBuf, uint cchBuf);

        [DllImport("user32.dll")]
        internal static extern int GetSystemMetrics(int nIndex);

        [DllImport("user32.dll")]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll")]
        internal static extern bool BringWindowToTop(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);
    }
}
