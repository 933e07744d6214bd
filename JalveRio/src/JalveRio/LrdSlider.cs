/*
 * Wraps a standard slider so listeners can follow thumb drags and value changes. Each thumb drag
 * callback is forwarded to a matching public event before the base handling runs, and a flag
 * records whether a drag is under way. Value changes are pushed to a plain delegate field together
 * with that flag, so a listener can tell a change made by dragging the thumb from any other
 * change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Days.JalveRio {
    public class LrdSlider : Slider {
        #region Public Member
        public delegate void OnDragStarted(object sender, DragStartedEventArgs e);
        public delegate void OnDragCompleted(object sender, DragCompletedEventArgs e);
        public delegate void OnDragDelta( object sernder, DragDeltaEventArgs e );
        /// <summary>
        /// Receives the new value and whether a thumb drag was in progress when it changed.
        /// </summary>
        public delegate void ValueChangedHandler(double d, bool bIsDrag); // valueChanged Event

        public event OnDragStarted DragStarted;
        public event OnDragCompleted DragCompleted;
        public event OnDragDelta DragDelta;
        /// <summary>
        /// A plain field, not an event: assigning it with = replaces any handler already attached,
        /// and outside code can invoke it directly.
        /// </summary>
        public ValueChangedHandler lValueChanged;
        #endregion

        #region Private Member
        private bool Dragging = false;
        #endregion

        /// <summary>
        /// Initializes a new instance of the LrdSlider class.
        /// </summary>
        public LrdSlider()
        {
            // Uses the base Slider's style key so the control takes the stock slider template
            // instead of looking for one keyed to LrdSlider.
            this.DefaultStyleKey = typeof(Slider);
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        public bool IsDrag
        {
            get { return this.Dragging; }
            private set { this.Dragging = value; }
        }

        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {
            // Set before DragStarted is raised, so handlers and any value change during the drag
            // read IsDrag as true.
            Dragging = true;
            if (DragStarted != null) DragStarted(this, e);
            base.OnThumbDragStarted(e);
        }
        protected override void OnThumbDragCompleted(DragCompletedEventArgs e)
        {
            if (DragCompleted != null) DragCompleted(this, e);
            // Cleared only after the DragCompleted handlers have run, so they still read IsDrag as
            // true.
            Dragging = false;
            base.OnThumbDragCompleted(e);
        }
        protected override void OnThumbDragDelta(DragDeltaEventArgs e)
        {
            if (DragDelta != null) DragDelta(this, e);
            base.OnThumbDragDelta(e);
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            // Runs before the base call, so lValueChanged is invoked ahead of the routed
            // ValueChanged event that the base method raises.
            if (lValueChanged != null)
                lValueChanged(newValue,IsDrag);
            base.OnValueChanged(oldValue, newValue);
        }
    }
}
