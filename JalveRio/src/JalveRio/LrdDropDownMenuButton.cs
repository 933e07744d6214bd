/*
 * A button whose click opens or closes the context menu held in its DropDownContextMenu dependency
 * property, placing the menu just below the button; with no menu assigned, a click does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Days.JalveRio
{
    public sealed class LrdDropDownMenuButton : Button
    {
        public static readonly DependencyProperty DropDownContextMenuProperty =
            DependencyProperty.Register("DropDownContextMenu", typeof(ContextMenu),
            typeof(LrdDropDownMenuButton), new UIPropertyMetadata(null));

        public ContextMenu DropDownContextMenu
        {
            get { return this.GetValue(DropDownContextMenuProperty) as ContextMenu; }
            set { this.SetValue(DropDownContextMenuProperty, value); }
        }

        protected override void OnClick()
        {
            if (DropDownContextMenu == null)
                return;

            DropDownContextMenu.PlacementTarget = this;
            DropDownContextMenu.Placement = PlacementMode.Bottom;

            // Toggling lets a second click close a menu that is already open. Target and placement
            // are set again on every click, so a menu that was moved or reused elsewhere still
            // drops down from this button.
            DropDownContextMenu.IsOpen = !DropDownContextMenu.IsOpen;
        }
    }
}
