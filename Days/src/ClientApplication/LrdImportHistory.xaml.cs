/*
 * A WPF data object for one import-history record, plus a bindable list of such records. Every
 * field is a dependency property, so bindings to a record see changes without extra notification
 * code. ImportHistoryList raises collection-change events when records are added or removed. Dates
 * and size are held as ready-made strings, not as parsed values.
 */
using System.Collections.ObjectModel;
using System.Windows;


namespace Days.ClientApplication
{
    /// <summary>
    /// Because it derives from DependencyObject, a record is bound to the thread that created it,
    /// and GetValue/SetValue from another thread throw. Records built on a worker must be created
    /// or filled on the UI thread.
    /// </summary>
    public class LrdImportedHistory : DependencyObject
    {
		#region DependencyProperty

		/// <summary>
		/// The getter casts straight to uint. This works only because the property is registered
		/// with typeof(uint), so SetValue rejects any value of another type.
		/// </summary>
		public uint ID
		{
            get { return (uint)GetValue(IDProperty); }
            set { SetValue(IDProperty, value); }
        }
        /// <summary>
        /// No metadata is given, so each property starts at its type's default: 0 for the uint
        /// properties (ID, Count) and null for the string ones.
        /// </summary>
        public static readonly DependencyProperty IDProperty =
            DependencyProperty.Register("ID", typeof(uint), typeof(LrdImportedHistory));

		public string Name
		{
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(LrdImportedHistory));

		public string Date
		{
            get { return (string)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }
        public static readonly DependencyProperty DateProperty =
            DependencyProperty.Register("Date", typeof(string), typeof(LrdImportedHistory));

		public uint Count
		{
            get { return (uint)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }
        public static readonly DependencyProperty CountProperty =
            DependencyProperty.Register("Count", typeof(uint), typeof(LrdImportedHistory));

		public string Size
		{
            get { return (string)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }
        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size", typeof(string), typeof(LrdImportedHistory));

		public string iType
		{
            get { return (string)GetValue(iTypeProperty); }
            set { SetValue(iTypeProperty, value); }
        }
        public static readonly DependencyProperty iTypeProperty =
            DependencyProperty.Register("iType", typeof(string), typeof(LrdImportedHistory));

		public string MediaType
		{
            get { return (string)GetValue(MediaTypeProperty); }
            set { SetValue(MediaTypeProperty, value); }
        }
        public static readonly DependencyProperty MediaTypeProperty =
            DependencyProperty.Register("MediaType", typeof(string), typeof(LrdImportedHistory));

		public string DestPath
		{
            get { return (string)GetValue(DestPathProperty); }
            set { SetValue(DestPathProperty, value); }
        }
        public static readonly DependencyProperty DestPathProperty =
            DependencyProperty.Register("DestPath", typeof(string), typeof(LrdImportedHistory));

		public string DelDate
		{
            get { return (string)GetValue(DelDateProperty); }
            set { SetValue(DelDateProperty, value); }
        }
        public static readonly DependencyProperty DelDateProperty =
            DependencyProperty.Register("DelDate", typeof(string), typeof(LrdImportedHistory));
		#endregion
    }
	
	/// <summary>
	/// An ObservableCollection of records that adds nothing of its own. It exists as a named type
	/// that can be used where a concrete list class is needed.
	/// </summary>
	public class ImportHistoryList : ObservableCollection<LrdImportedHistory>
	{
	    public ImportHistoryList() : base()
	    {
	    }
	}
}
