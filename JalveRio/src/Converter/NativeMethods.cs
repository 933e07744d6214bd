/*
 * Binds shlwapi's StrFormatByteSize64, which writes a byte count as a size string into a caller
 * buffer.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Days.Converter
{
    internal class NativeMethods
    {
        [DllImport("shlwapi.dll", EntryPoint = "StrFormatByteSize64")]
        internal static extern IntPtr StrFormatByteSize64(ulong qdw, System.Text.StringBuilder pszBuf, uint cchBuf);


    }
}
