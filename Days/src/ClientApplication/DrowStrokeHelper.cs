/*
 * Selects the list box items whose on-screen bounds overlap a drag rectangle and counts how many
 * were hit. IsDragSelect then reports whether that pass hit anything and clears the count each
 * time it is read.
 */
namespace Days.ClientApplication
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;

    public static class DrowStrokeHelper
    {
        static uint ndragCnt = 0;

        internal static void GetList(ListBox listb, List<ListBoxItem> items, Rectangle trc, double width, double height)
        {
            ndragCnt = 0;

            foreach (ListBoxItem lbi in items)
            {
                System.Windows.Point position = listb.PointFromScreen(lbi.PointToScreen(new System.Windows.Point(0, 0)));
                // The position is taken relative to the list box so it matches trc's coordinates.
                // Only the size is scaled by width and height, not the origin.
                Rectangle listboxItem = new Rectangle((int)position.X, (int)position.Y, (int)(lbi.ActualWidth * width), (int)(lbi.ActualHeight*height));
                Rectangle in1 = Rectangle.Intersect(trc, listboxItem);
                // An overlap of zero area along a shared edge still counts: trc (0,0,10,10) and an
                // item at (10,0,5,5) give (10,0,0,5), whose height is 5.
                if (in1.Width != 0 || in1.Height != 0)
                {
                    // Document items are counted but keep whatever selection they already had.
                    if ((lbi.DataContext as global::Days.LrdImageItem.ImageFile).mediaType != global::Days.LrdImageItem.MediaType.eDocumentType)
                    {
                        lbi.IsSelected = true;
                    }
                    ndragCnt++;
                }
                else
                {
                    lbi.IsSelected = false;
                }
            }
        }

        internal static bool IsDragSelect
        {
            get
            {
                bool ret = false;
                if (ndragCnt > 0)
                {
                    ret = true;
                }
                // Reading resets the count, so a second read with no GetList in between returns
                // false.
                ndragCnt = 0;
                return ret;
            }

            set
            {
                // Setting true has no effect.
                if (value == false)
                {
                    ndragCnt = 0;
                }
            }
        }
    }
}
