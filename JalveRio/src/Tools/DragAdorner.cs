/*
 * Draws a translucent copy of a dragged element in the owner's adorner layer and moves it as the
 * offsets change. The constructor builds one Grid that holds a Rectangle painted by a VisualBrush
 * of the item and, when text is given, a label in its bottom-right corner. The adorner reports
 * that Grid as its only visual child and sizes itself to it. Setting LeftOffset or TopOffset makes
 * the layer update, and GetDesiredTransform then adds the shift from the start point.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Days.Tools
{
    /// <summary>
    /// A see-through copy of a dragged element, with an optional label such as the number of
    /// files, that follows the pointer over the adorned element. LeftOffset and TopOffset are the
    /// pointer's position in the adorned element; the copy keeps the point where the drag began
    /// under the pointer.
    /// </summary>
    public class DragAdorner : Adorner
    {
        /// <summary>
        /// The only visual child, added through AddVisualChild and returned for any index.
        /// </summary>
        private Grid _child = new Grid();
        /// <summary>
        /// Pointer position when the drag began; the copy is shifted by the distance from this
        /// point.
        /// </summary>
        private Point _start;
        private double _left;
        private double _top;

        public DragAdorner(UIElement owner, UIElement item, double opacity, Point start, string text)
            : base(owner)
        {
            _start = start;
            // Offsets start at the start point, so until one is set the copy is shifted by zero.
            _left = start.X;
            _top = start.Y;
            Rectangle ghost = new Rectangle();
            ghost.Width = item.RenderSize.Width;
            ghost.Height = item.RenderSize.Height;
            // VisualBrush paints the item as it currently looks, while the rectangle's size stays
            // fixed at the item's RenderSize taken here.
            ghost.Fill = new VisualBrush(item);
            ghost.Opacity = opacity;
            _child.Children.Add(ghost);
            if (!string.IsNullOrEmpty(text))
            {
                TextBlock label = new TextBlock();
                label.Text = text;
                label.HorizontalAlignment = HorizontalAlignment.Right;
                label.VerticalAlignment = VerticalAlignment.Bottom;
                _child.Children.Add(label);
            }
            // Otherwise the copy under the pointer would take the hit tests meant for the elements
            // beneath it.
            IsHitTestVisible = false;
            AddVisualChild(_child);
        }

        public double LeftOffset
        {
            get { return _left; }
            set
            {
                _left = value;
                UpdatePosition();
            }
        }

        public double TopOffset
        {
            get { return _top; }
            set
            {
                _top = value;
                UpdatePosition();
            }
        }

        private void UpdatePosition()
        {
            // Before the adorner is added to a layer, Parent is null and the update is skipped;
            // the stored offset applies at the next layout.
            AdornerLayer layer = Parent as AdornerLayer;
            if (layer != null)
                layer.Update(AdornedElement);
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup group = new GeneralTransformGroup();
            group.Children.Add(base.GetDesiredTransform(transform));
            // Example: start (10, 5) with offsets (40, 25) shifts the copy by (30, 20) on top of
            // the layer's own transform.
            group.Children.Add(new TranslateTransform(_left - _start.X, _top - _start.Y));
            return group;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _child;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _child.Measure(constraint);
            return _child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The Grid is arranged at its desired size from the origin, not stretched to
            // finalSize.
            _child.Arrange(new Rect(_child.DesiredSize));
            return finalSize;
        }
    }
}
