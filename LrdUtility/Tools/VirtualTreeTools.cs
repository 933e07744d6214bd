using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Days.Tools
{
    /// <summary>
    /// Searches of the visual tree. A parent search starts above the element itself (through the
    /// logical tree where an element is not a Visual); a child search goes depth first below it.
    /// </summary>
    public static class VirtualTreeTools
    {
        /// <summary>The nearest ancestor of type T, or null.</summary>
        public static T FindVisualParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child == null ? null : GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = GetParent(parent);
            }
            return parent as T;
        }

        /// <summary>The first descendant of type T, or null.</summary>
        public static T FindVisualChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T ?? FindVisualChild<T>(child);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>The first descendant of type T with the given name, or null.</summary>
        public static T FindVisualChild<T>(this DependencyObject parent, string name) where T : FrameworkElement
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T element = child as T;
                if (element != null && element.Name == name) return element;
                T found = FindVisualChild<T>(child, name);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>Adds every descendant of type T to list, in depth-first order.</summary>
        public static void FindVisualChild<T>(this DependencyObject parent, List<T> list) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T element = child as T;
                if (element != null) list.Add(element);
                FindVisualChild<T>(child, list);
            }
        }

        /// <summary>The element of type T at point (in reference's coordinates): the hit element or its nearest ancestor.</summary>
        public static T HitTestVisual<T>(Visual reference, Point point) where T : DependencyObject
        {
            HitTestResult result = VisualTreeHelper.HitTest(reference, point);
            if (result == null) return null;
            DependencyObject hit = result.VisualHit;
            return hit as T ?? hit.FindVisualParent<T>();
        }

        private static DependencyObject GetParent(DependencyObject d)
        {
            if (d is Visual || d is Visual3D) return VisualTreeHelper.GetParent(d) ?? LogicalTreeHelper.GetParent(d);
            return LogicalTreeHelper.GetParent(d);
        }
    }
}
