/*
 * Reaches the main window and its current item list from other threads by running the lookups on
 * the UI dispatcher or on a supplied UI task scheduler, since WPF elements may only be read on
 * their owning thread. GetCurrentSelectionItems depends on GetCurrentListBox, which tries the
 * thumbnail, timeline and detail views by name in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using Days.LrdConstant;
using Days.ClientApplication;
using System.Collections;
using System.Windows.Controls.Primitives;
using Days.LrdImageItem;
using Days;
using System.Security.Permissions;
using System.Windows.Interop;
using System.Windows.Threading;
using Days.LrdGlobalDataName;
using Days.JalveRio;
using System.ComponentModel;using System.Drawing;
using System.IO.Ports;
using System.Media;
using System.Windows.Media.Imaging;namespace Days.GetFunction
{
    public static class GetFuction
    {
        /// <summary>
        /// Returns null when there is no application or its main window is not a MainWindow.
        /// </summary>
        public static async Task<MainWindow> getMainWindow()
        {
            MainWindow ma = null;

            if (Application.Current != null)
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (Application.Current != null)
                        ma = (Application.Current.MainWindow) as MainWindow;
                }));

            return ma;
        }


        /// <summary>
        /// ui_task must run on the UI thread because the page and list are read inside it. The
        /// result is null with no page, empty when no view is found, and otherwise a lazy OfType
        /// view of the current selection.
        /// </summary>
        internal static async Task<IEnumerable<ImageFile>> GetCurrentSelectionItems(MainWindow _main, TaskScheduler ui_task)
        {
            return await Task.Factory.StartNew(arg =>
            {
                MainWindow __main = arg as MainWindow;
                if(__main.uPage==null)
                {
                    return null;
                }
                ListBox li = GetCurrentListBox(__main);

                if (li != null)
                    return li.SelectedItems.OfType<ImageFile>();

                return new List<ImageFile>();
            }, _main, System.Threading.CancellationToken.None, TaskCreationOptions.None, ui_task);
        }


        /// <summary>
        /// The first named element found wins, and DetailView is accepted because a ListView is a
        /// ListBox.
        /// </summary>
        internal static ListBox GetCurrentListBox(MainWindow main)
        {
            if (main.uPage == null)
                return null;

            var li = main.uPage.FindName("ThumbnailListbox") as ListBox;
            if (li == null)
                li = main.uPage.FindName("TimelineListbox") as ListBox;

            if (li == null)
                li = main.uPage.FindName("DetailView") as ListView;

            return li;
        }
    }
}
