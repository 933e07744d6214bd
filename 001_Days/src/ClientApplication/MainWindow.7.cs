using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.ComponentModel;

using System.Windows.Threading;

using Days.LrdConstant;
using Days.Tools;

namespace Days.ClientApplication
{
    public partial class MainWindow : Window,System.IDisposable
    {
        /// <summary>
        /// Flags enum: values combine with bitwise OR, so ShowAll is 1|2|4 = 7 and noCondition (0)
        /// selects no media type.
        /// </summary>
        internal enum showItem
        {
            noCondition = 0,
            ShowPhotos = (1 << 0),
            ShowMovie = (1 << 1),
            ShowAudio = (1 << 2),
            ShowAll = (ShowPhotos | ShowMovie | ShowAudio),
        };

        internal enum PreviewMode
        {
            Normal,
            FullScreen,
        }

        private enum UpdateColumn
        {
            AllFiles,
            Favorite,
            Trash,
            Album,
            Offline,
            Smart,
            Duplicate
        }
        private enum WidthArea
        {
            SideBar,
            Preview,
            Properites,
            Thumbnail,
            Search,
        }
        private delegate void ShowThumbnailHandler(object args, CancellationToken ct);

        #region Async void event handler for touch/mouse events

        #endregion
    }
}
