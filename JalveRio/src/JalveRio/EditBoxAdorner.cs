/*
 * Hosts a caller-supplied editor element as the adorner's only visual child. UpdateVisibilty shows
 * or collapses it, focuses it when shown and invalidates measure so layout runs again. While it is
 * hidden, or while IsLayout is false, ArrangeOverride skips arranging it, so it keeps its previous
 * placement.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Days.JalveRio
{
    /// <summary>
    /// Shows an editing element over the adorned element, at its place and height, while visible.
    /// </summary>
    public class EditBoxAdorner : Adorner
    {
        private VisualCollection _visualChildren;
        private FrameworkElement _textBox;
        private bool _isVisible;

        /// <summary>
        /// False keeps the last arrangement, so an open context menu doesn't move the editor.
        /// </summary>
        public bool IsLayout { get; set; }

        public EditBoxAdorner(UIElement adornedElement, FrameworkElement textBox)
            : base(adornedElement)
        {
            _textBox = textBox;
            // Adding the editor to a VisualCollection owned by this adorner makes it the adorner's
            // visual child, which VisualChildrenCount and GetVisualChild report.
            _visualChildren = new VisualCollection(this);
            _visualChildren.Add(_textBox);
            IsLayout = true;
            // The editor starts collapsed.
            UpdateVisibilty(false);
        }

        public void UpdateVisibilty(bool isVisible)
        {
            _isVisible = isVisible;
            _textBox.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            if (isVisible)
                _textBox.Focus();
            InvalidateMeasure();
        }

        protected override int VisualChildrenCount
        {
            get { return _visualChildren.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visualChildren[index];
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _textBox.Measure(constraint);
            // The width follows the adorned element's desired width; the height is the editor's
            // own.
            return new Size(AdornedElement.DesiredSize.Width, _textBox.DesiredSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (_isVisible && IsLayout)
            {
                // An unset (NaN) Width stretches the editor to the adorned element; an explicit
                // one wins. For example, Width 120 over an element 300 wide gives an editor 120
                // wide at the element's height.
                double width = double.IsNaN(_textBox.Width) ? AdornedElement.RenderSize.Width : _textBox.Width;
                _textBox.Arrange(new Rect(0, 0, width, AdornedElement.RenderSize.Height));
            }
            return finalSize;
        }
    }
}
