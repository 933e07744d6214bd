/*
 * Lays a same-sized copy of a thumbnail over the adorned element: a Grid painted with a
 * VisualBrush of the picture, its only visual child. A centred ScaleTransform, reached through
 * GetChild, scales it, and the copy never takes mouse hits.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Days.ClientApplication
{
    /// <summary>
    /// A copy of a thumbnail laid over it, which the detail view's hover animation scales up
    /// (RenderTransform.ScaleX/ScaleY of GetChild()) and back down.
    /// </summary>
    public class PicAdorner : Adorner
    {
        private Grid child = new Grid();

        public PicAdorner(UIElement adornedElement, UIElement picture)
            : base(adornedElement)
        {
            // The size is taken once at construction; the brush keeps painting the live picture,
            // but the copy doesn't resize with it.
            child.Width = picture.RenderSize.Width;
            child.Height = picture.RenderSize.Height;
            child.Background = new VisualBrush(picture);
            child.RenderTransformOrigin = new Point(0.5, 0.5);
            child.RenderTransform = new ScaleTransform(1, 1);
            IsHitTestVisible = false;
            AddVisualChild(child);
        }

        public UIElement GetChild()
        {
            return child;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return child;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            child.Measure(constraint);
            return child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The child is arranged at the origin at its desired size whatever finalSize is;
            // scaling happens only at render time.
            child.Arrange(new Rect(child.DesiredSize));
            return finalSize;
        }
    }
}
