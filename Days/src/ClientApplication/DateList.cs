using System;
using System.Collections.ObjectModel;

namespace Days.ClientApplication
{
    /// <summary>The days a calendar shows, one item a day.</summary>
    public class DateList : ObservableCollection<DateTime>
    {
    }
}
