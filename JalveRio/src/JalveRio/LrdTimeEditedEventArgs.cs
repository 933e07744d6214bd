/*
 * Carries the hour, minute and second that LrdTimeEditBox parsed from its three fields, sent along
 * with the routed TimeEdited event.
 */
using System.Windows;

namespace Days.JalveRio
{
    public class LrdTimeEditedEventArgs : RoutedEventArgs
    {
        public int hour;
        public int minute;
        public int second;

        public LrdTimeEditedEventArgs(RoutedEvent eve, int hour, int minute, int second)
            : base(eve)
        {
            this.hour = hour;
            this.minute = minute;
            this.second = second;
        }
    }
}
