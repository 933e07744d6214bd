/*
 * Reads an album's name on a task started by Task.Factory.StartNew, with the album passed as the
 * task's state object, awaits it through GD.TaskStart and returns the result's second item.
 */
using Days.JalveRio;
using Days.LrdGlobalDataName;
using Days.Properties;
using Microsoft.WindowsAPICodePack.Dialogs;
using Days.LrdConstant;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
namespace Days.ClientApplication
{
    public partial class MainWindow : Window
    {
        private async Task<string> GetAlbumNameAsync(ILrdAssetAlbum album)
        {
            var result = await GD.TaskStart<string>(Task.Factory.StartNew<string>(o =>
            {
                ILrdAssetAlbum item = o as ILrdAssetAlbum;
                return item.GetName();
            }, album), String.Empty);
            // Only Item2 of the awaited result is used as the name; Item1 is never read.
            return result.Item2;
        }
    }
}
