using System;
using System.Diagnostics;
using System.IO;

namespace Days.LrdUtility
{
    public static class TouchKeyborad
    {
        /// <summary>Opens the Windows touch keyboard (TabTip), where the machine has one.</summary>
        public static void ShowKeyboard()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), @"microsoft shared\ink\TabTip.exe");
            if (File.Exists(path))
                Process.Start(path);
        }
    }
}
