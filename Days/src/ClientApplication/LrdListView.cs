/*
 * A ListView that makes the protected SetSelectedItems public, so callers can select several
 * ImageFile items at once; the method's bool result is discarded.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.WindowsAPICodePack.Shell;
using Days.LrdImageItem;

namespace Days.ClientApplication
{
    public class LrdListView : ListView
    {
        public void SetSelectedItems(IEnumerable<ImageFile> items)
        {
            base.SetSelectedItems(items);
        }
        public LrdListView()
            : base()
        {
        }
    }
}
