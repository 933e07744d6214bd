/*
 * Builds and runs the column (detail) list of a media asset view: a ListView whose GridView
 * columns come from a dictionary that maps each column ID to a header text, a default width, a
 * cell template or binding, and a header context menu. Which columns appear depends on the current
 * sidebar (library, device file system, or duplicate). The column IDs and widths kept in cId are
 * written back to the shared LayoutSetting when the mode switches, when the view unloads, or when
 * DetailSeri is called. Header clicks pass a sort change to OrderChange and redraw the sort arrow
 * from GetOrderSetting, and context menu items insert or delete columns. Pointer, touch, drag and
 * rating events go to delegates or to MainWindow, thumbnails grow under the pointer through
 * adorner animations, and scrolling releases off-screen thumbnails and queues the visible ones for
 * loading.
 */
#region

using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Days.Properties;

#endregion

namespace Days.ClientApplication
{
	#region DetailFunction

	public partial class LrdThumbnailDetailView : LrdThumbnailViewBase, LrdImageItem.ISelectedAssetList<ListViewItem, ListView>
	{
		#region Property

		/// <summary>
		/// The constructor sets this list as both DataContext and DetailView.ItemsSource. Its
		/// addlock object guards the searches in ScrollIntoView and the background pass in
		/// DetailView_ScrollChanged.
		/// </summary>
		internal LrdImageItem.PhotoList ImageLists = new LrdImageItem.PhotoList(LrdGlobalData.GetInstance().DB);

		#endregion

		#region NestedTypes

		/// <summary>
		/// Returns the current sort order. The GetOrderSetting field holds it, and every caller
		/// checks that field for null first.
		/// </summary>
		internal delegate LrdAssetOrderSetting GetOrderSettingHandler();

		/// <summary>
		/// Describes one kind of column: its header text, default width, either a cell template or
		/// a display binding, and the header context menu. ColumnHeaderSetting and
		/// Detail_InsertColumn turn it into a GridViewColumn.
		/// </summary>
		public class DetailFunction
		{
			public DataTemplate Template;
			public Binding binding;
			public ContextMenu context;
			public string HeaderName = string.Empty;
			/// <summary>
			/// With NaN, WPF sizes the column to its content. Every entry in DictInitialize passes
			/// an explicit width instead.
			/// </summary>
			public double DefaultWidth = double.NaN;

			public DetailFunction(string s, double width = double.NaN, DataTemplate template = null, Binding b = null,
				ContextMenu menu = null)
			{
				HeaderName = s;
				DefaultWidth = width;
				Template = template;
				binding  = b;
				context  = menu;
			}
		}

		#endregion

		#region ConverterClass

		/// <summary>
		/// One-way converter from MediaType to a localized type name. A null value, or a value with
		/// no case below, shows an empty cell.
		/// </summary>
		public class MediaTypeString : IValueConverter
		{
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				{
					if (value == null)
						return "";
					LrdImageItem.MediaType mt = (LrdImageItem.MediaType) value;
					switch (mt)
					{
						case LrdImageItem.MediaType.Picture:
							return Days.Properties.Resources.RES_v02_strPhoto;
						case LrdImageItem.MediaType.Movie:
							return Days.Properties.Resources.RES_v02_strMovie;
						case LrdImageItem.MediaType.Audio:
							return Days.Properties.Resources.RES_v03_strAudio;
					}
					return "";
				}
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// One-way converter for date cells. An unset DateTime (equal to new DateTime()) is shown
		/// as an empty cell rather than as the year 1 date.
		/// </summary>
		public class DateString : IValueConverter
		{
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				if (value == null || ((DateTime) value) == new DateTime())
					return "";
				// The "G" pattern is the short date plus the long time, taken from
				// Resources.Culture. A null culture there falls back to the current culture.
				return ((DateTime) value).ToString("G", Days.Properties.Resources.Culture);
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// One-way converter for string values, used for Sampling and Channel. A value of exactly
		/// "0" shows as blank, so "0" becomes "" while "48000" is shown unchanged.
		/// </summary>
		public class ZeroToEmptyString : IValueConverter
		{
			#region IValueConverter Members

			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				if (value == null || (string) value == "0")
					return "";
				return (string) value;
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				throw new NotImplementedException();
			}

			#endregion
		}

		public class SizeString : IValueConverter
		{
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				if (value == null)
					return "";
				StringBuilder builder = new StringBuilder(64);
				// The native call writes the formatted size for the 64-bit byte count into the
				// 64-character builder, and that text becomes the cell value.
				NativeMethods.StrFormatByteSize64((UInt64) value, builder, (UInt32) builder.Capacity);
				return builder.ToString();
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				throw new NotImplementedException();
			}
		}

		#endregion

		/// <summary>
		/// Shared global data. Its indexer supplies the current sidebar, the LayoutSetting, the
		/// current device and the recent clicked item.
		/// </summary>
		private readonly LrdGlobalData GD = LrdGlobalData.GetInstance();

		/// <summary>
		/// Built by DictInitialize and rebuilt by ChangeCultureInfo, so header texts always come
		/// from the resources of the current language.
		/// </summary>
		private Dictionary<LrdDetailColumnID, DetailFunction> dict;

		/// <summary>
		/// Ordered (column ID, width) pairs that mirror DetailGridView.Columns. A width of 0 means
		/// "use the default width". ColumnHeaderSetting, the insert and delete handlers, and the
		/// save paths keep it in step with the grid, and the insert code relies on its order
		/// matching the column order.
		/// </summary>
		private List<Tuple<LrdDetailColumnID, double>> cId = new List<Tuple<LrdDetailColumnID, double>>();

		/// <summary>
		/// Library columns, used when LayoutSetting has no saved DetailColumn list.
		/// </summary>
		private readonly List<LrdDetailColumnID> cIdDefault = new List<LrdDetailColumnID>
		{
			LrdDetailColumnID.ThumbNail,
			LrdDetailColumnID.FileName,
			LrdDetailColumnID.Favorite,
			LrdDetailColumnID.TakenDate,
			LrdDetailColumnID.Duration,
			LrdDetailColumnID.Model,
			LrdDetailColumnID.FilePath,
			LrdDetailColumnID.FileSize
		};

		/// <summary>
		/// Device (file system) columns, used when no saved DetailColumnDevice list exists. The
		/// CheckBox and AlreadyImported columns are removed again when switching back to the
		/// library.
		/// </summary>
		private readonly List<LrdDetailColumnID> cIDDevice = new List<LrdDetailColumnID>
		{
			LrdDetailColumnID.CheckBox,
			LrdDetailColumnID.AlreadyImported,
			LrdDetailColumnID.ThumbNail,
			LrdDetailColumnID.FileName,
			LrdDetailColumnID.TakenDate,
			LrdDetailColumnID.FileType,
			LrdDetailColumnID.FilePath,
			LrdDetailColumnID.Extension,
			LrdDetailColumnID.FileSize
		};

		/// <summary>
		/// Duplicate-mode columns. UpdateColumHeader reads no saved layout for this mode, so this
		/// list is always the starting set.
		/// </summary>
		private readonly List<LrdDetailColumnID> cIDDuplicate = new List<LrdDetailColumnID>
		{
			LrdDetailColumnID.CheckBox,
			LrdDetailColumnID.DupGroupID,
			LrdDetailColumnID.ThumbNail,
			LrdDetailColumnID.HiddenClip,
			LrdDetailColumnID.FileName,
			LrdDetailColumnID.TakenDate,
			LrdDetailColumnID.FileType,
			LrdDetailColumnID.FilePath,
			LrdDetailColumnID.FileSize
		};

		/// <summary>
		/// The column set currently built. UpdateColumHeader compares it with the requested mode to
		/// skip needless rebuilds and to decide which saved layout to update.
		/// </summary>
		private LrdDetail_CurrentSideBar PreHeader;

		/// <summary>
		/// The adorner layer found on the first hover and reused for all zoom adorners.
		/// </summary>
		private AdornerLayer layer;

		#region NewMethod

		public LrdThumbnailDetailView()
		{
			// Must run before DictInitialize, which reads the XAML resources for the context menu
			// and cell templates.
			InitializeComponent();
			// Paired with the unsubscription in DetailView_Unloaded.
			CultureResources.UpdateCultureInfo += ChangeCultureInfo;
			if (dict == null)
				DictInitialize();

			DataContext = ImageLists;
			DetailView.ItemsSource = ImageLists;
			ViewItemInfoHelper.SelectedItemInfo selInfo = ViewItemInfoHelper.GetSelectedItemInfo();
			// ulong.MaxValue marks "no item", so only a real id is recorded as the recent clicked
			// item.
			if (selInfo != null && selInfo.posInfo != null && selInfo.posInfo.id != ulong.MaxValue)
				GD[LrdGlobalConst.COMMON_RECENT_CLICKED_ITEM] = selInfo.posInfo.id.ToString();
		}

		#region ColumnMethod

		/// <summary>
		/// Creates one GridViewColumn per (ID, width) pair, in list order. IDs that have no
		/// dictionary entry are skipped. Only Library and Duplicate headers get the context menu,
		/// so device headers offer no column insert or delete.
		/// </summary>
		private void ColumnHeaderSetting(List<Tuple<LrdDetailColumnID, double>> cId, LrdDetail_CurrentSideBar b)
		{
			// The loop runs over a snapshot because SwapList replaces entries in the field cId,
			// which is the same list the callers pass in.
			foreach (Tuple<LrdDetailColumnID, double> item in cId.ToArray())
			{
				// When the ID is missing, FirstOrDefault returns a default pair whose Value is
				// null, and the check below skips it.
				KeyValuePair<LrdDetailColumnID, DetailFunction> dPair = dict.FirstOrDefault(p => p.Key == item.Item1);
				if (dPair.Value != null)
				{
					DetailFunction df = dPair.Value;
					GridViewColumn gc = new GridViewColumn();
					GridViewColumnHeader gch = new GridViewColumnHeader();
					LrdHeaderString hs = new LrdHeaderString();
					gch.Content              = hs;
					gc.HeaderTemplate        = TryFindResource("HeaderTemplateDetail") as DataTemplate;
					hs.HeaderName            = df.HeaderName;
						if (b == LrdDetail_CurrentSideBar.Library || b == LrdDetail_CurrentSideBar.Duplicate)
						gch.ContextMenu     = df.context;
					gch.Click               += Detail_Click;
					gc.Header =  gch;
					// A stored width of 0 takes the default. For example, (FileName, 0) becomes
					// 310, while (FileName, 250) keeps 250.
					gc.Width  =  item.Item2 == 0 ? df.DefaultWidth : item.Item2;
					gch.Tag   =  dPair.Key;
					if (df.Template != null)
						gc.CellTemplate = df.Template;
					gc.DisplayMemberBinding = df.binding;
					DetailGridView.Columns.Add(gc);
					// Writes the resolved width back, so (FileName, 0) in cId becomes (FileName,
					// 310). The lookup matches tuples by value.
					SwapList(item, new Tuple<LrdDetailColumnID, double>(item.Item1, gc.Width));
				}
			}
		}

		/// <summary>
		/// Sorts by the clicked column. The order of steps matters: clear every arrow, raise
		/// OrderChange, then read the new order back through GetOrderSetting so the arrow reflects
		/// the order just set.
		/// </summary>
		protected void Detail_Click(object sender, RoutedEventArgs e)
		{
			GridViewColumnHeader gv = sender as GridViewColumnHeader;
			if (gv == null)
				return;
			try
			{
				// Thumbnail, tag and already-imported columns do not sort, so clicks on them stop
				// here.
				if ((LrdDetailColumnID) gv.Tag == LrdDetailColumnID.ThumbNail ||
				    (LrdDetailColumnID) gv.Tag == LrdDetailColumnID.Tags         ||
				    (LrdDetailColumnID) gv.Tag == LrdDetailColumnID.AlreadyImported)
					return;
			}
			catch (InvalidCastException)
			{
			}

			ColumnSortIconClear();
			LrdDetailColumnID id = (LrdDetailColumnID) gv.Tag;
			if (OrderChange != null)
				OrderChange(id, true, false);
			if (GetOrderSetting != null)
			{
				LrdAssetOrderSetting order = GetOrderSetting();
				if (gv.Content is LrdHeaderString hs)
					ColumSortIconAdd(order, hs);
			}
		}

		/// <summary>
		/// Returns the header content object for the column with the given ID, or null when that
		/// column is not shown.
		/// </summary>
		internal LrdHeaderString GetHeaderStrgin(LrdDetailColumnID id)
		{
			foreach (GridViewColumn gvc in DetailGridView.Columns)
			{
				GridViewColumnHeader gcl = gvc.Header as GridViewColumnHeader;
				if (gcl != null && (LrdDetailColumnID) gcl.Tag == id)
					if (gcl.Content is LrdHeaderString hs)
						return hs;
			}

			return null;
		}

		/// <summary>
		/// Resets the sort arrows on every header. The down arrow is Hidden and still keeps its
		/// layout space, while the up arrow is Collapsed and takes none.
		/// </summary>
		internal void ColumnSortIconClear()
		{
			foreach (GridViewColumn gvc in DetailGridView.Columns)
			{
				GridViewColumnHeader gch = gvc.Header as GridViewColumnHeader;
				if (gch != null)
				{
					LrdHeaderString hs = gch.Content as LrdHeaderString;
					if (hs != null)
					{
						hs.DownVisible = Visibility.Hidden;
						hs.UpVisible   = Visibility.Collapsed;
					}
				}
			}
		}

		/// <summary>
		/// Sets the arrows on a single header. Callers clear the other headers first with
		/// ColumnSortIconClear.
		/// </summary>
		internal void ColumSortIconAdd(LrdAssetOrderSetting order, LrdHeaderString hs)
		{
			// Direction comes from the order enum's name: a name containing "_USER_" shows
			// the down arrow, and any other name shows the up arrow.
			int strIndex = order.ToString().IndexOf("_USER_");

			if (strIndex != -1)
			{
				hs.DownVisible = Visibility.Visible;
				hs.UpVisible   = Visibility.Collapsed;
			}
			else
			{
				hs.DownVisible = Visibility.Collapsed;
				hs.UpVisible   = Visibility.Visible;
			}
		}

		/// <summary>
		/// Prepares the shared header menu each time it opens. The code expects Items[0] to be the
		/// insert submenu, whose items carry column names as Tags, and Items[1] to be the delete
		/// item.
		/// </summary>
		private void DContextMenu_Opened(object sender, RoutedEventArgs e)
		{
			ContextMenu c = sender as ContextMenu;
			if (c == null)
				return;
			// The delete item may have been hidden for an earlier header, so it is shown again
			// before the checks for this header.
			if (((MenuItem) c.Items[1]).Visibility == Visibility.Collapsed)
				((MenuItem) c.Items[1]).Visibility = Visibility.Visible;
			try
			{
				LrdDetailColumnID id =
					(LrdDetailColumnID) (c.PlacementTarget as GridViewColumnHeader).Tag;
				// CheckBox and DupGroupID columns cannot be deleted when the menu holds only the
				// two items.
				if (id == LrdDetailColumnID.CheckBox || id == LrdDetailColumnID.DupGroupID)
				{
					if (c.Items.Count == 2)
						((MenuItem) c.Items[1]).Visibility = Visibility.Collapsed;
				}

				// With one column left, delete is hidden so the grid never ends up with no
				// columns.
				if (DetailGridView.Columns.Count == 1)
					((MenuItem) c.Items[1]).Visibility = Visibility.Collapsed;
			}
			catch (NullReferenceException)
			{
			}

			// Every insert item starts enabled, and the checks below then disable the columns that
			// cannot be added.
			ItemCollection menus = ((MenuItem) c.Items[0]).Items;
			foreach (MenuItem m in menus)
				m.IsEnabled = true;

			// Removed-date columns are offered only in the Trash sidebar, and deleted-date columns
			// only in the ImportLog sidebar.
			if (((LrdCurrentSideBar) GD[LrdGlobalConst.CurrentSideBar]) !=
			    LrdCurrentSideBar.Trash)
			{
				MenuItem tag = GetMenuItemFind(menus, "RemovedDate");
				if (tag != null)
					tag.IsEnabled = false;
			}

			if (((LrdCurrentSideBar) GD[LrdGlobalConst.CurrentSideBar]) !=
			    LrdCurrentSideBar.ImportLog)
			{
				MenuItem tag = GetMenuItemFind(menus, "DeletedDate");
				if (tag != null)
					tag.IsEnabled = false;
			}

			// Disables the insert item of each column already shown, so no column can be added
			// twice.
			foreach (GridViewColumn gc in DetailGridView.Columns)
			{
				switch ((LrdDetailColumnID) (gc.Header as GridViewColumnHeader).Tag)
				{
					case LrdDetailColumnID.ThumbNail:
						{
							MenuItem tag = GetMenuItemFind(menus, "ThumbNail");
							if (tag != null)
								tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.FileName:
						{
							MenuItem tag = GetMenuItemFind(menus, "FileName");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.FileType:
						{
							MenuItem tag = GetMenuItemFind(menus, "FileType");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.TakenDate:
						{
							MenuItem tag = GetMenuItemFind(menus, "TakenDate");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.Duration:
						{
							MenuItem tag = GetMenuItemFind(menus, "Duration");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.Comment:
						{
							MenuItem tag = GetMenuItemFind(menus, "Comment");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.Creator:
						{
							MenuItem tag = GetMenuItemFind(menus, "Creator");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.Maker:
						{
							MenuItem tag = GetMenuItemFind(menus, "Maker");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.Model:
						{
							MenuItem tag = GetMenuItemFind(menus, "Model");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.FilePath:
						{
							MenuItem tag = GetMenuItemFind(menus, "FilePath");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.FileSize:
						{
							MenuItem tag = GetMenuItemFind(menus, "FileSize");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.RegsisterDate:
						{
							MenuItem tag = GetMenuItemFind(menus, "RegsisterDate");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.FrameSize:
						{
							MenuItem tag = GetMenuItemFind(menus, "FrameSize");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.Tags:
						{
							MenuItem tag = GetMenuItemFind(menus, "Tags");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.Extension:
						{
							MenuItem tag = GetMenuItemFind(menus, "Extension");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.Favorite:
						{
							MenuItem tag = GetMenuItemFind(menus, "Favorite");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.gps:
						{
							MenuItem tag = GetMenuItemFind(menus, "gps");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.FrameRate:
						{
							MenuItem tag = GetMenuItemFind(menus, "FrameRate");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.ImportedName:
						{
							MenuItem tag = GetMenuItemFind(menus, "ImportedName");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.ImportedDate:
						{
							MenuItem tag = GetMenuItemFind(menus, "ImportedDate");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.RemovedDate:
						{
							MenuItem tag = GetMenuItemFind(menus, "RemovedDate");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.DeletedDate:
						{
							MenuItem tag = GetMenuItemFind(menus, "DeletedDate");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.Channel:
						{
							MenuItem tag = GetMenuItemFind(menus, "Channel");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.SamplingRate:
						{
							MenuItem tag = GetMenuItemFind(menus, "SamplingRate");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.StartTimecode:
						{
							MenuItem tag = GetMenuItemFind(menus, "StartTimecode");
							tag.IsEnabled = false;
							break;
						}
					case LrdDetailColumnID.HiddenClip:
						{
							MenuItem tag = GetMenuItemFind(menus, "HiddenClip");
							tag.IsEnabled = false;
							break;
						}
				}
			}
		}

		#endregion

		/// <summary>
		/// Linear search over the menu items by their string Tag. Returns null when nothing
		/// matches.
		/// </summary>
		private MenuItem GetMenuItemFind(ItemCollection col, string tag)
		{
			foreach (MenuItem m in col)
			{
				if ((string) m.Tag == tag)
					return m;
			}

			return null;
		}

		/// <summary>
		/// Replaces the first entry equal by value to org. Does nothing when no entry matches.
		/// </summary>
		private void SwapList(Tuple<LrdDetailColumnID, double> org, Tuple<LrdDetailColumnID, double> newitem)
		{
			int index = cId.IndexOf(org);
			if (index != -1)
				cId[index] = newitem;
		}

		/// <summary>
		/// A lazy iterator, so the selection is read each time the result is enumerated rather than
		/// when the method is called. Files without a Guid are left out.
		/// </summary>
		public IEnumerable<ulong> GetSelectedList()
		{
			foreach (ImageFile file in DetailView.SelectedItems)
			{
				if (file.Guid != null)
					yield return file.Guid.id;
			}
		}

		public PhotoList GetPhotoList()
		{
			return ImageLists;
		}

		/// <summary>
		/// Replaces only the field. DataContext and DetailView.ItemsSource were set in the
		/// constructor and are not changed here.
		/// </summary>
		public void SetListData(PhotoList list)
		{
			ImageLists = list;
		}

		public bool ScrollIntoView(ulong assetID)
		{
			// An id of 0 scrolls to the first element of GD.PL when it has any, selects nothing,
			// and returns true either way.
			if (assetID == 0)
			{
				if (GD.PL.Count > 0)
					DetailView.ScrollIntoView(GD.PL.First());
				return true;
			}

			ImageFile item = null;
			// Same lock as the background reset in DetailView_ScrollChanged, so the search does
			// not run while that pass walks the list.
			lock (ImageLists.addlock)
			{
				item =  ImageLists.FirstOrDefault(p => p.Guid != null && p.Guid.id == assetID);
			}
			if (item == null)
				return false;

			// Setting SelectedItem replaces the selection, which raises SelectionChanged when that
			// handler is attached.
			DetailView.ScrollIntoView(item);
			DetailView.SelectedItem = item;
			return true;
		}

		/// <summary>
		/// DetailView_ScrollChanged treats these containers as the on-screen rows.
		/// </summary>
		public List<ListViewItem> GetViewedList()
		{
			List<ListViewItem> viewed = new List<ListViewItem>();
			DetailView.FindVisualChild(viewed);
			return viewed;
		}

		public void ClearSelectRect()
		{
		}

		public ListView GetListControl()
		{
			return DetailView;
		}

		/// <summary>
		/// true gives Multiple, where each click toggles a row. false gives Extended, where Ctrl
		/// and Shift extend the selection.
		/// </summary>
		public void SetSelectionMode(bool mode)
		{
			DetailView.SelectionMode = mode ? SelectionMode.Multiple : SelectionMode.Extended;
		}

		public bool IsMultiSelectionMode()
		{
			return DetailView.SelectionMode == SelectionMode.Multiple;
		}

		/// <summary>
		/// Each true call attaches the handler once more, so true and false calls must be paired to
		/// avoid duplicate handling.
		/// </summary>
		public void SwitchSelectionChangedHandler(bool bOnOff)
		{
			if (bOnOff == true)
				DetailView.SelectionChanged += LrdThumbnailDetail_SelectionChanged;
			else if (bOnOff == false)
				DetailView.SelectionChanged -= LrdThumbnailDetail_SelectionChanged;
		}

		#region Layout

		/// <summary>
		/// Header texts are read from Resources at call time, which is why ChangeCultureInfo calls
		/// this again. Every header shares the one "DetailColumnContextMenu" instance.
		/// </summary>
		private void DictInitialize()
		{
			ContextMenu dMenu = Resources["DetailColumnContextMenu"] as ContextMenu;
			// Template columns get a null binding, and all other columns get a binding. IsAsync
			// bindings fetch their value off the UI thread and show the empty FallbackValue until
			// it arrives.
			dict = new Dictionary<LrdDetailColumnID, DetailFunction>
			{
				{
					LrdDetailColumnID.ThumbNail,
					new DetailFunction(Days.Properties.Resources.RES_strThumbnail, 100,
						TryFindResource("CellImage") as DataTemplate, null, dMenu)
				},
				{
					LrdDetailColumnID.FileName,
					new DetailFunction(Days.Properties.Resources.RES_v03_strClipName, 310, null,
						new Binding("FileName") {FallbackValue = string.Empty, TargetNullValue = string.Empty,IsAsync = true},
						dMenu)
				},
				{
					LrdDetailColumnID.FileType, new DetailFunction(Days.Properties.Resources.RES_v03_strType, 70, null,
						new Binding("mediaType") {Converter = new MediaTypeString()}, dMenu)
				},
				{
					LrdDetailColumnID.TakenDate, new DetailFunction(Days.Properties.Resources.RES_strShootDate, 120, null,
						new Binding("DTime")
							{Converter = new DateString(), IsAsync = true, FallbackValue = string.Empty, TargetNullValue = string.Empty},
						dMenu)
				},
				{
					LrdDetailColumnID.Duration,
					new DetailFunction(Days.Properties.Resources.RES_strDuraion, 110, null,
						new Binding("Duration") {IsAsync = true, FallbackValue = string.Empty, TargetNullValue = string.Empty}, dMenu)
				},
				{
					LrdDetailColumnID.Comment, new DetailFunction(Days.Properties.Resources.RES_strComment, 110, null,
						new Binding("Comment") {FallbackValue = string.Empty, TargetNullValue = string.Empty,IsAsync = true}, dMenu)
				},
				{
					LrdDetailColumnID.Creator,
					new DetailFunction(Days.Properties.Resources.RES_v02_strArtist, 110, null,
						new Binding("Creator") {FallbackValue = string.Empty, TargetNullValue = string.Empty, IsAsync = true}, dMenu)
				},
				{
					LrdDetailColumnID.Maker,
					new DetailFunction(Days.Properties.Resources.RES_strMaker, 110,
						TryFindResource("CellMakerStringCheckNull") as DataTemplate, null, dMenu)
				},
				{
					LrdDetailColumnID.Model,
					new DetailFunction(Days.Properties.Resources.RES_strModel, 110,
						TryFindResource("CellModelStringCheckNull") as DataTemplate, null, dMenu)
				},
				{
					LrdDetailColumnID.FilePath, new DetailFunction(Days.Properties.Resources.RES_strFilePath, 310, null,
						new Binding("FilePath") {FallbackValue = string.Empty, TargetNullValue = string.Empty, IsAsync = true}, dMenu)
				},
				{
					LrdDetailColumnID.FileSize, new DetailFunction(Days.Properties.Resources.RES_strSize, 110, null,
						new Binding("FileSizeDetail") {Converter = new SizeString(), FallbackValue = string.Empty, IsAsync = true},
						dMenu)
				},
				{
					LrdDetailColumnID.RegsisterDate, new DetailFunction(Days.Properties.Resources.RES_v03_strResigterDate, 120, null,
						new Binding("RegisteredDate")
						{
							Converter      = new DateString(),
							FallbackValue  = string.Empty,
							TargetNullValue= string.Empty,
							IsAsync        = true
						},
						dMenu)
				},
				{
					LrdDetailColumnID.FrameSize,
					new DetailFunction(Days.Properties.Resources.RES_v03_strFrameSize, 110, null,
						new Binding("FrameSize") {FallbackValue = string.Empty, TargetNullValue = string.Empty, IsAsync = true},
						dMenu)
				},
				{
					LrdDetailColumnID.Tags, new DetailFunction(Days.Properties.Resources.RES_strTags, 110, null,
						new Binding("UserTags") {FallbackValue = string.Empty, TargetNullValue = string.Empty, IsAsync = true}, dMenu)
				},
				{
					LrdDetailColumnID.Extension, new DetailFunction(Days.Properties.Resources.RES_v03_strExt, 70, null,
						new Binding("Ext") {FallbackValue = string.Empty, TargetNullValue = string.Empty, IsAsync = true}, dMenu)
				},
				{
					LrdDetailColumnID.Favorite,
					new DetailFunction(Days.Properties.Resources.RES_v03_strRating, 140,
						TryFindResource("CellFavorite") as DataTemplate, null,
						dMenu)
				},
				{
					LrdDetailColumnID.RemovedDate, new DetailFunction(
						Days.Properties.Resources.RES_v03_strRemovedDate, 120, null,
						new Binding("RemoveDate")
						{
							Converter     = new DateString(),
							FallbackValue = string.Empty,
							TargetNullValue = string.Empty,
							IsAsync       = true
						},
						dMenu)
				},
				{
					LrdDetailColumnID.gps, new DetailFunction(
						Days.Properties.Resources.RES_strGPSInfo, 35,
						TryFindResource("CellCheck") as DataTemplate, null, dMenu)
				},
				{
					LrdDetailColumnID.FrameRate, new DetailFunction(
						Days.Properties.Resources.RES_v03_strFrameRate, 100, null,
						new Binding("FrameRate") {FallbackValue = string.Empty, TargetNullValue = string.Empty, IsAsync = true},
						dMenu)
				},
				{
					LrdDetailColumnID.CheckBox, new DetailFunction("", 35, TryFindResource("CellCheckBox") as DataTemplate, null, dMenu)
				},
				{
					LrdDetailColumnID.AlreadyImported, new
						DetailFunction(Days.Properties.Resources.RES_v03_strAlreadyImported, 60,
							TryFindResource("CellCheck2") as DataTemplate, null, dMenu)
				},
				{
					LrdDetailColumnID.ImportedDate, new DetailFunction(
						Days.Properties.Resources.RES_v03_strImportedDate, 120, null,
						new Binding("ImportedDate")
						{
							Converter     = new DateString(),
							FallbackValue = string.Empty,
							TargetNullValue = string.Empty,
							IsAsync       = true
						},
						dMenu)
				},
				{
					LrdDetailColumnID.ImportedName, new DetailFunction(
						Days.Properties.Resources.RES_v03_strImportedName, 100, null,
						new Binding("ImportedName") {FallbackValue = string.Empty, TargetNullValue = string.Empty, IsAsync = true},
						dMenu)
				},
				{
					LrdDetailColumnID.DeletedDate, new DetailFunction(
						Days.Properties.Resources.RES_strMenuDeleteDate2, 120, null,
						new Binding("DeletedDate")
						{
							Converter     = new DateString(),
							FallbackValue = string.Empty,
							TargetNullValue = string.Empty,
							IsAsync       = true
						},
						dMenu)
				},
				{
					LrdDetailColumnID.SamplingRate, new DetailFunction(
						Days.Properties.Resources.RES_v03_strSampling, 120, null,
						new Binding("Sampling")
						{
							Converter     = new ZeroToEmptyString(),
							FallbackValue = string.Empty,
							TargetNullValue = string.Empty,
							IsAsync       = true
						},
						dMenu)
				},
				{
					LrdDetailColumnID.Channel, new DetailFunction(
						Days.Properties.Resources.RES_v03_strChannel, 100, null,
						new Binding("Channel")
						{
							Converter     = new ZeroToEmptyString(),
							FallbackValue = string.Empty,
							TargetNullValue = string.Empty,
							IsAsync       = true
						},
						dMenu)
				},
				{
					LrdDetailColumnID.StartTimecode, new DetailFunction(
						Days.Properties.Resources.RES_strStartTimeCode, 100, null,
						new Binding("StartTimecode")
						{
							FallbackValue = string.Empty,
							TargetNullValue = string.Empty,
							IsAsync       = true
						},
						dMenu)
				},
				{
					LrdDetailColumnID.DupGroupID, new DetailFunction(
						Days.Properties.Resources.RES_v07_strDuplicateID, 70, null,
						new Binding("DupGroupID") {FallbackValue = string.Empty, TargetNullValue = string.Empty,IsAsync = true},
						dMenu)
				},
				{
					LrdDetailColumnID.HiddenClip,
					new DetailFunction(Days.Properties.Resources.RES_v04_strHiddenItem, 70,
						TryFindResource("CellCheck3") as DataTemplate, null, dMenu)
				}
			};
		}

		/// <summary>
		/// Picks the column set when the data changes: System for the file-system sidebar with a
		/// current device, Duplicate for the duplicate sidebar, and Library for everything else.
		/// </summary>
		private void ThumbNailDetail_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (((LrdCurrentSideBar) GD[LrdGlobalConst.CurrentSideBar]) ==
			    LrdCurrentSideBar.FileSystem && GD[LrdGlobalConst.LIB_DEVICE_CUR_DEVICE] != null)
			{
				UpdateColumHeader(LrdDetail_CurrentSideBar.System);
			}
			else if (((LrdCurrentSideBar) GD[LrdGlobalConst.CurrentSideBar]) ==
			         LrdCurrentSideBar.Duplicate)
			{
				UpdateColumHeader(LrdDetail_CurrentSideBar.Duplicate);
			}
			else
			{
				UpdateColumHeader(LrdDetail_CurrentSideBar.Library);
			}
		}

		/// <summary>
		/// Switches the column set. Before leaving Library or System, it saves the current columns
		/// and widths into the matching LayoutSetting list. When the mode differs from PreHeader,
		/// it clears and rebuilds the columns from the saved list, or from the defaults when
		/// nothing is saved.
		/// </summary>
		internal void UpdateColumHeader(LrdDetail_CurrentSideBar b)
		{
			// A CheckBox column means a device or duplicate set is already built.
			GridViewColumn headerChk = DetailGridView.Columns.FirstOrDefault(p =>
				(LrdDetailColumnID) (p.Header as GridViewColumnHeader).Tag == LrdDetailColumnID.CheckBox);
			if (b == LrdDetail_CurrentSideBar.System || b == LrdDetail_CurrentSideBar.Duplicate)
			{
				// Saves the library layout only when moving away from a library set, so a device
				// layout is never stored as the library one.
				if (headerChk == null && DetailGridView.Columns.Count > 0 &&
				    LrdDetail_CurrentSideBar.Library == PreHeader)
				{
					// save detail mode
					LayoutSetting detail = (LayoutSetting) GD[LrdGlobalConst.LayoutSetting];
					cId.Clear();
					foreach (GridViewColumn gc in DetailGridView.Columns)
					{
						cId.Add(new Tuple<LrdDetailColumnID, double>(
							(LrdDetailColumnID) (gc.Header as GridViewColumnHeader).Tag,
							gc.Width));
					}

					detail.DetailColumn =  new List<Tuple<LrdDetailColumnID, double>>(cId);
				}

				// Duplicate mode never restores a saved list, so it always starts from
				// cIDDuplicate.
				if (PreHeader != b)
				{
					cId.Clear();
					DetailGridView.Columns.Clear();

					if (GD[LrdGlobalConst.LayoutSetting] != null &&
					    b == LrdDetail_CurrentSideBar.System)
					{
						LayoutSetting detail = (LayoutSetting) GD[LrdGlobalConst.LayoutSetting];
						if (detail.DetailColumnDevice.Count != 0)
							cId = new List<Tuple<LrdDetailColumnID, double>>(detail.DetailColumnDevice);
					}

					if (cId == null || cId.Count == 0)
						foreach (LrdDetailColumnID id in
							b == LrdDetail_CurrentSideBar.System ? cIDDevice : cIDDuplicate)
						{
							cId.Add(new Tuple<LrdDetailColumnID, double>(id, 0));
						}

					ColumnHeaderSetting(cId, b);
					// PreHeader follows the global sidebar rather than b: Duplicate only while
					// that sidebar is active, otherwise System.
					PreHeader = LrdDetail_CurrentSideBar.Duplicate;
					if (((LrdCurrentSideBar) GD[LrdGlobalConst.CurrentSideBar]) !=
					    LrdCurrentSideBar.Duplicate)
						PreHeader = LrdDetail_CurrentSideBar.System;
				}
			}
			else
			{
				// Clearing arrows before the view is loaded is skipped. DetailView_Loaded draws
				// the arrow once loading finishes.
				if (IsLoaded)
					ColumnSortIconClear();

				// Leaving a device set: its columns and widths are saved as the device layout
				// before the library columns replace them.
				if (DetailGridView.Columns.Count > 0 && LrdDetail_CurrentSideBar.System == PreHeader)
				{
					LayoutSetting devicelist = (LayoutSetting) GD[LrdGlobalConst.LayoutSetting];
					cId.Clear();
					foreach (GridViewColumn gc in DetailGridView.Columns)
					{
						cId.Add(new Tuple<LrdDetailColumnID, double>(
							(LrdDetailColumnID) (gc.Header as GridViewColumnHeader).Tag,
							gc.Width));
					}

					// save device mode
					devicelist.DetailColumnDevice =  new List<Tuple<LrdDetailColumnID, double>>(cId);
				}

				// PreHeader is set first, so an early return from the arrow code below still
				// leaves the mode recorded.
				if (PreHeader != b)
				{
					PreHeader = LrdDetail_CurrentSideBar.Library;
					cId.Clear();
					DetailGridView.Columns.Clear();

					// set to detail setting
					if (GD[LrdGlobalConst.LayoutSetting] != null)
					{
						LayoutSetting detail = (LayoutSetting) GD[LrdGlobalConst.LayoutSetting];
						// The list is copied so that later edits to cId do not change the saved
						// layout.
						if (detail.DetailColumn.Count != 0)
						{
							cId = new List<Tuple<LrdDetailColumnID, double>>(detail.DetailColumn);
							// Device-only columns may have been saved into the library layout, so
							// they are removed here. The loop walks a snapshot because it removes
							// entries during iteration.
							foreach (Tuple<LrdDetailColumnID, double> id in cId.ToArray())
							{
								if (id.Item1 == LrdDetailColumnID.CheckBox ||
								    id.Item1 == LrdDetailColumnID.AlreadyImported)
									cId.Remove(id);
							}
						}
					}

					if (cId == null || cId.Count == 0)
						foreach (LrdDetailColumnID id in cIdDefault)
						{
							cId.Add(new Tuple<LrdDetailColumnID, double>(id, 0));
						}

					ColumnHeaderSetting(cId, b);

					// Finds the column matching the current sort order and puts the arrow on it.
					// If no column matches, no arrow is drawn.
					LrdDetailColumnID startupId = GetDetailID();
					GridViewColumn gvc = DetailGridView.Columns.FirstOrDefault(
						p => (LrdDetailColumnID) (p.Header as GridViewColumnHeader).Tag == startupId);
					if (gvc != null)
					{
						GridViewColumnHeader gcl = gvc.Header as GridViewColumnHeader;
						if (gcl == null)
							return;
						LrdHeaderString hs = gcl.Content as LrdHeaderString;
						if (hs == null)
							return;
						if (GetOrderSetting != null)
						{
							LrdAssetOrderSetting order = GetOrderSetting();
							ColumSortIconAdd(order, hs);
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps a sort order to its column. The plain and _USER_ variants of each order map to the
		/// same column, and ColumSortIconAdd picks the arrow direction. Orders with no case, or a
		/// null GetOrderSetting, return the enum's default value.
		/// </summary>
		private LrdDetailColumnID GetDetailID()
		{
			if (GetOrderSetting != null)
			{
				LrdAssetOrderSetting order = GetOrderSetting();
				switch (order)
				{
					case LrdAssetOrderSetting.ORDER_DATE:
					case LrdAssetOrderSetting.ORDER_USER_DATE:
						return LrdDetailColumnID.TakenDate;
					case LrdAssetOrderSetting.ORDER_REG_DATE:
					case LrdAssetOrderSetting.ORDER_USER_REG_DATE:
						return LrdDetailColumnID.RegsisterDate;
					case LrdAssetOrderSetting.ORDER_FILENAME:
					case LrdAssetOrderSetting.ORDER_USER_FILENAME:
						return LrdDetailColumnID.FileName;
					case LrdAssetOrderSetting.ORDER_USER_DELETE_DATE:
					case LrdAssetOrderSetting.ORDER_DELETE_DATE:
						return LrdDetailColumnID.RemovedDate;
					case LrdAssetOrderSetting.ORDER_COMMENT:
					case LrdAssetOrderSetting.ORDER_USER_COMMENT:
						return LrdDetailColumnID.Comment;
					case LrdAssetOrderSetting.ORDER_CREATOR:
					case LrdAssetOrderSetting.ORDER_USER_CREATOR:
						return LrdDetailColumnID.Creator;
					case LrdAssetOrderSetting.ORDER_DURATION:
					case LrdAssetOrderSetting.ORDER_USER_DURATION:
						return LrdDetailColumnID.Duration;
					case LrdAssetOrderSetting.ORDER_EXT:
					case LrdAssetOrderSetting.ORDER_USER_EXT:
						return LrdDetailColumnID.Extension;
					case LrdAssetOrderSetting.ORDER_FAVORITE:
					case LrdAssetOrderSetting.ORDER_USER_FAVORITE:
						return LrdDetailColumnID.Favorite;
					case LrdAssetOrderSetting.ORDER_PATH:
					case LrdAssetOrderSetting.ORDER_USER_PATH:
						return LrdDetailColumnID.FilePath;
					case LrdAssetOrderSetting.ORDER_SIZE:
					case LrdAssetOrderSetting.ORDER_USER_SIZE:
						return LrdDetailColumnID.FileSize;
					case LrdAssetOrderSetting.ORDER_FILE_TYPE:
					case LrdAssetOrderSetting.ORDER_USER_FILE_TYPE:
						return LrdDetailColumnID.FileType;
					case LrdAssetOrderSetting.ORDER_FRAME_SIZE:
					case LrdAssetOrderSetting.ORDER_USER_FRAME_SIZE:
						return LrdDetailColumnID.FrameSize;
					case LrdAssetOrderSetting.ORDER_MAKER:
					case LrdAssetOrderSetting.ORDER_USER_MAKER:
						return LrdDetailColumnID.Maker;
					case LrdAssetOrderSetting.ORDER_MODEL:
					case LrdAssetOrderSetting.ORDER_USER_MODEL:
						return LrdDetailColumnID.Model;
					case LrdAssetOrderSetting.ORDER_GPS:
					case LrdAssetOrderSetting.ORDER_USER_GPS:
						return LrdDetailColumnID.gps;
					case LrdAssetOrderSetting.ORDER_FRAME_RATE:
					case LrdAssetOrderSetting.ORDER_USER_FRAME_RATE:
						return LrdDetailColumnID.FrameRate;
					case LrdAssetOrderSetting.ORDER_INAME:
					case LrdAssetOrderSetting.ORDER_USER_INAME:
						return LrdDetailColumnID.ImportedName;
					case LrdAssetOrderSetting.ORDER_IDATE:
					case LrdAssetOrderSetting.ORDER_USER_IDATE:
						return LrdDetailColumnID.ImportedDate;
					case LrdAssetOrderSetting.ORDER_DELETED_DATE:
					case LrdAssetOrderSetting.ORDER_USER_DELETED_DATE:
						return LrdDetailColumnID.DeletedDate;
					case LrdAssetOrderSetting.ORDER_CHANNELS:
					case LrdAssetOrderSetting.ORDER_USER_CHANNELS:
						return LrdDetailColumnID.Channel;
					case LrdAssetOrderSetting.ORDER_SAMPLING:
					case LrdAssetOrderSetting.ORDER_USER_SAMPLING:
						return LrdDetailColumnID.SamplingRate;
					case LrdAssetOrderSetting.ORDER_TC_START:
					case LrdAssetOrderSetting.ORDER_USER_TC_START:
						return LrdDetailColumnID.StartTimecode;
					case LrdAssetOrderSetting.ORDER_DUPGROUPID:
					case LrdAssetOrderSetting.ORDER_USER_DUPGROUPID:
						return LrdDetailColumnID.DupGroupID;
					case LrdAssetOrderSetting.ORDER_HIDDEN_CLIP:
					case LrdAssetOrderSetting.ORDER_USER_HIDDEN_CLIP:
						return LrdDetailColumnID.HiddenClip;
				}
			}

			return default(LrdDetailColumnID);
		}

		/// <summary>
		/// Returns the rendered width of text at the given size and typeface, using
		/// Resources.Culture or else the current UI culture. The brush has no effect on the width.
		/// </summary>
		private double MeasureStringWidth(string text, double fontSize, string typeface)
		{
			CultureInfo ci = Days.Properties.Resources.Culture == null
				? CultureInfo.CurrentUICulture
				: Days.Properties.Resources.Culture;
			FormattedText fmText = new FormattedText(text, ci, FlowDirection.LeftToRight,
				new Typeface(typeface), fontSize, Brushes.White);
			return fmText.Width;
		}

		#endregion

		/// <summary>
		/// Does nothing when there is no application or when the main window is not a MainWindow.
		/// </summary>
		private void DetailImport_Click(object sender, RoutedEventArgs e)
		{
			if (Application.Current != null)
			{
				var mainWindow = Application.Current.MainWindow as MainWindow;
				mainWindow?.Checked_ImportBar();
				// The check marks the selected clips to import and enables Import (ImageFileCreateAlbum).
				mainWindow?.ImageFileCreateAlbum(sender, e);
			}
		}

		/// <summary>
		///     DetailView_Loaded occured when detail listview loaded,
		///     we set the column header sort visual when column header's sort is sepcifed with ordersetting.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DetailView_Loaded(object sender, RoutedEventArgs e)
		{
			// The loaded notification is raised first, then the arrow is drawn on the column
			// matching the current sort order.
			LoadedThumbNailWindow?.Invoke();

			LrdDetailColumnID startupId = GetDetailID();
			GridViewColumn gvc = DetailGridView.Columns.FirstOrDefault(
				p => (LrdDetailColumnID) (p.Header as GridViewColumnHeader).Tag == startupId);
			if (gvc != null)
			{
				GridViewColumnHeader gcl = gvc.Header as GridViewColumnHeader;
				if (gcl == null)
					return;
				LrdHeaderString hs = gcl.Content as LrdHeaderString;
				if (hs == null)
					return;
				if (GetOrderSetting != null)
				{
					LrdAssetOrderSetting order = GetOrderSetting();
					ColumSortIconAdd(order, hs);
				}
			}
		}

		private void DetailView_Unloaded(object sender, RoutedEventArgs e)
		{
			// Duplicate mode is not saved, because DetailSeri also refuses that sidebar and the
			// duplicate set is always built from defaults.
			if (((LrdCurrentSideBar) GD[LrdGlobalConst.CurrentSideBar]) !=
			    LrdCurrentSideBar.Duplicate) DetailSeri();

			CultureResources.UpdateCultureInfo -= ChangeCultureInfo;
		}

		/// <summary>
		/// Rebuilds the dictionary in the new language, then gives each visible header a fresh
		/// LrdHeaderString with the translated text. Columns, widths and order stay as they are.
		/// </summary>
		private void ChangeCultureInfo(System.Globalization.CultureInfo info)
		{
			if (dict != null)
				dict.Clear();
			DictInitialize();
			foreach (GridViewColumn item in DetailGridView.Columns)
			{
				KeyValuePair<LrdDetailColumnID, DetailFunction> dPair = dict.FirstOrDefault(p =>
					p.Key == (LrdDetailColumnID) (item.Header as GridViewColumnHeader).Tag);
				LrdHeaderString hs = new LrdHeaderString();
				(item.Header as GridViewColumnHeader).Content = hs;
				hs.HeaderName                                  = dPair.Value.HeaderName;
			}

			// Runs after the headers are relabelled.
			UpdateThumbnail.UpdateDetailViewCount();
		}

		/// <summary>
		/// Saves the visible columns and widths into LayoutSetting: DetailColumnDevice for the
		/// file-system sidebar, DetailColumn otherwise. Nothing is saved in the duplicate sidebar
		/// or when there is no LayoutSetting.
		/// </summary>
		public void DetailSeri()
		{
			if (GD[LrdGlobalConst.LayoutSetting] != null &&
			    ((LrdCurrentSideBar) GD[LrdGlobalConst.CurrentSideBar]) !=
			    LrdCurrentSideBar.Duplicate)
			{
				try
				{
					LayoutSetting detail = (LayoutSetting) GD[LrdGlobalConst.LayoutSetting];
					cId.Clear();
					foreach (GridViewColumn gc in DetailGridView.Columns)
					{
						// DupGroupID is left out so it never enters a saved library or device
						// layout.
						if ((LrdDetailColumnID) (gc.Header as GridViewColumnHeader).Tag !=
						    LrdDetailColumnID.DupGroupID)
							cId.Add(new Tuple<LrdDetailColumnID, double>(
								(LrdDetailColumnID) (gc.Header as GridViewColumnHeader).Tag,
								gc.Width));
					}

					if (((LrdCurrentSideBar) GD[LrdGlobalConst.CurrentSideBar]) ==
					    LrdCurrentSideBar.FileSystem)
						detail.DetailColumnDevice = new List<Tuple<LrdDetailColumnID, double>>(cId);
					else detail.DetailColumn = new List<Tuple<LrdDetailColumnID, double>>(cId);
				}
				catch (InvalidCastException)
				{
				}
			}
		}

		/// <summary>
		/// The base handler runs first. Then the selected item's id, a zero rect and the ids of all
		/// selected rows are stored through ViewItemInfoHelper, which the constructor reads back to
		/// restore the recent clicked item. With no selection, or an item without a Guid, null is
		/// stored.
		/// </summary>
		private void LrdThumbnailDetail_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			base_SelectionChanged(sender, e);
			try
			{
				if (DetailView.SelectedIndex != -1)
				{
					ViewItemInfoHelper.ItemPosInfo info = new ViewItemInfoHelper.ItemPosInfo();

					if (DetailView.SelectedItem is ImageFile item && item.Guid != null)
					{
						info.id = item.Guid.id;
						info.rect = new Rect(0, 0, 0, 0);
						ViewItemInfoHelper.SelectedItemInfo posInfo = new ViewItemInfoHelper.SelectedItemInfo();
						posInfo.posInfo = info;
						if (GetSelectedList() != null) posInfo.selected = GetSelectedList().ToList();
						ViewItemInfoHelper.SetSelectedItemInfo(posInfo);
					}
					else
					{
						ViewItemInfoHelper.SetSelectedItemInfo(null);
					}
				}
				else
				{
					ViewItemInfoHelper.SetSelectedItemInfo(null);
				}
			}
			catch (NullReferenceException)
			{
			}
		}

		#endregion

		#region TouchScreen MouseEvent

		/// <summary>
		/// Static, so every instance of this view queues its scroll work on this one scheduler. tf3
		/// submits that work.
		/// </summary>
		private static RemoveReentryTaskScheduler bts3 = new RemoveReentryTaskScheduler();
		private TaskFactory tf3 = new TaskFactory(bts3);
		/// <summary>
		/// Set by a touch and passed to SpecifiedContextEvent so the main window can tell a touch
		/// request from a mouse one. Mouse handlers and a completed popup clear it.
		/// </summary>
		private bool bTouchDownEvent;

		/// <summary>
		/// These delegates hand pointer, drag and sort events to the owning code. Each is checked
		/// for null before it is invoked.
		/// </summary>
		internal delegate void PreviewMouseLeftDownHandler(object sender, InputEventArgs e);

		internal PreviewMouseLeftDownHandler PreviewMouseLeftDown;

		internal delegate void PreviewMouseLeftUpHandler(ImageFile ifile);

		internal PreviewMouseLeftUpHandler PreviewMouseLeftUp;

		internal PreviewMouseLeftDownHandler PreviewMouseMoveD;

		internal delegate void DetailQueryContinueDragHandler(object sender, QueryContinueDragEventArgs e);

		internal DetailQueryContinueDragHandler DetailQueryContinueDrag;

		/// <summary>
		/// Detail_Click invokes it with (id, true, false).
		/// </summary>
		internal delegate void OrderChangeHnalder(LrdDetailColumnID id, bool b, bool b2);

		internal OrderChangeHnalder OrderChange;
		internal GetOrderSettingHandler GetOrderSetting;

		/// <summary>
		/// The flag is set before forwarding, so a later OpenOperationPopup3 knows a touch came
		/// first. The row's Image is passed as the sender, as the mouse path does.
		/// </summary>
		private void ListViewItem_TouchDown(object sender, TouchEventArgs e)
		{
			bTouchDownEvent = true;

			ListViewItem lvi = sender as ListViewItem;
			if (lvi == null)
				return;

			Image img = lvi.FindVisualChild<Image>();
			if (img == null)
				return;

			if (PreviewMouseLeftDown != null)
				PreviewMouseLeftDown(img, e);
		}

		/// <summary>
		/// A press that reaches the list itself clears the selection. It is marked handled so no
		/// further handler acts on it.
		/// </summary>
		private void ListBox_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (sender is ListView listView)
				listView.SelectedIndex = -1;
			e.Handled = true;
		}

		/// <summary>
		/// Passes the row's file and the touch flag to the main window, then clears the flag so the
		/// next request starts fresh.
		/// </summary>
		private void OpenOperationPopup3(object sender, MouseButtonEventArgs e)
		{
			if (Application.Current != null)
			{
				var mainWindow = Application.Current.MainWindow as MainWindow;
				if (mainWindow != null)
					if (sender is ListBoxItem boxItem)
					{
						ImageFile ifile = boxItem.Content as ImageFile;
						mainWindow.SpecifiedContextEvent(sender, ifile, bTouchDownEvent);
						bTouchDownEvent = false;
					}
			}
		}

		/// <summary>
		/// A release inside a CheckBox flips the check box of every selected row, then refreshes
		/// the import bar, with the loading marker ended in finally. Any other release passes the
		/// row's file to PreviewMouseLeftUp.
		/// </summary>
		private void ThumbNailDetail_MouseLeftUp(object sender, MouseButtonEventArgs e)
		{
			CheckBox chk = (e.OriginalSource as DependencyObject).FindVisualParent<CheckBox>();
			if (chk != null && Application.Current != null)
			{
				var mainWindow = Application.Current.MainWindow as MainWindow;
				if (mainWindow == null)
					return;
				mainWindow.LoadingMarker.Begin();

				try
				{
					// Each box is flipped on its own. For example, two selected rows, one checked
					// and one not, end up unchecked and checked.
					IList cols = DetailView.SelectedItems;
					foreach (object tit in cols)
					{
						ListViewItem selItem =
							DetailView.ItemContainerGenerator.ContainerFromItem(tit) as ListViewItem;
						CheckBox sel = selItem.FindVisualChild<CheckBox>();
						if (sel != null)
						{
							if (sel.IsChecked == true)
								sel.IsChecked = false;
							else
								sel.IsChecked = true;
						}
					}

					mainWindow.Checked_ImportBar();
				}
				finally
				{
					mainWindow.LoadingMarker.Finish();
				}
			}
			else
			{
				ListViewItem itemContainer = sender as ListViewItem;
				if (itemContainer == null)
					return;
				if (PreviewMouseLeftUp != null)
					PreviewMouseLeftUp(itemContainer.DataContext as ImageFile);
			}

			bTouchDownEvent = false;

		}

		/// <summary>
		/// A right press clears the touch flag so that the popup it opens is treated as a mouse
		/// request.
		/// </summary>
		private void ThumbnailDetail_MouseRightDown(object sender, MouseEventArgs e)
		{
			bTouchDownEvent = false;
		}

		/// <summary>
		/// Passes the row's Image to PreviewMouseLeftDown, so mouse and touch share that code, then
		/// clears the touch flag.
		/// </summary>
		private void ThumbNailDetail_PreviewMouseLeftButtonDown(object sender, InputEventArgs e)
		{
			ListViewItem lvi = sender as ListViewItem;
			if (lvi == null)
				return;
			Image img = lvi.FindVisualChild<Image>();
			if (img == null)
				return;

			if (PreviewMouseLeftDown != null)
				PreviewMouseLeftDown(img, e);
			bTouchDownEvent = false;
		}

		/// <summary>
		/// Passes the row's Image to PreviewMouseMoveD and marks the move handled so the list does
		/// not react to it as well.
		/// </summary>
		private void ThumbNailDetail_PreviewMouseMove(object sender, InputEventArgs e)
		{
			ListViewItem lvi = sender as ListViewItem;
			if (lvi == null)
				return;
			Image img = lvi.FindVisualChild<Image>();
			if (img == null)
				return;

			if (PreviewMouseMoveD != null)
				PreviewMouseMoveD(img, e);
			bTouchDownEvent = false;
			e.Handled       = true;
		}

		/// <summary>
		/// The sender is not passed on; null goes in its place.
		/// </summary>
		private void ThumbNailDetail_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
			if (DetailQueryContinueDrag != null)
				DetailQueryContinueDrag(null, e);
		}

		private void MyfavoriteClick(object sender, MouseButtonEventArgs e)
		{
			// The star's place among the five is the rating (1-5). A row outside the selection is
			// selected first, as Favorite_Click does; the selection is rated.
			Image star = sender as Image;
			// Example: the third star has index 2 in its panel, so the selection is rated 3.
			ImageFile file = star?.DataContext as ImageFile;
			MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
			if (file == null || mainWindow == null)
				return;
			e.Handled = true;
			if (!DetailView.SelectedItems.Contains(file))
				DetailView.SelectedItem = file;
			// GetSelectedList is read lazily, so a row selected just above is already part of the
			// list being rated.
			mainWindow.SetFavoriteAsset(GetSelectedList(), ((Panel)star.Parent).Children.IndexOf(star) + 1);
		}

		#region ContextMenu EventHandler

		/// <summary>
		/// Inserts the chosen column directly to the right of the header that was right-clicked,
		/// using the column's default width. The same pair goes into cId at the same index.
		/// </summary>
		private void Detail_InsertColumn(object sender, RoutedEventArgs e)
		{
			try
			{
				MenuItem mi = sender as MenuItem;
				if (mi == null)
					return;
				// Insert items sit in a submenu, so the ContextMenu is two Parent steps away from
				// the clicked item.
				ContextMenu tmenu =
					((mi.Parent as MenuItem).Parent as ContextMenu);
				if (tmenu == null)
					return;

				// PlacementTarget is the header the menu was opened on.
				if (!(tmenu.PlacementTarget is GridViewColumnHeader gv))
					return;

				GridViewColumn gvc = DetailGridView.Columns.FirstOrDefault(
					p => (LrdDetailColumnID) (p.Header as GridViewColumnHeader).Tag ==
					     (LrdDetailColumnID) gv.Tag);
				if (gvc == null)
					return;

				int index = DetailGridView.Columns.IndexOf(gvc);
				if (index == -1) return;
				// Matches the menu Tag against the enum name as a string. A Tag whose text differs
				// from the enum name finds no entry and inserts nothing; the menu's Tags
				// ("ThumbNail", "gps" …) are the enum names.
				KeyValuePair<LrdDetailColumnID, DetailFunction> dPair = dict.FirstOrDefault(p => p.Key.ToString() == (string) mi.Tag);

				if (dPair.Value != null)
				{
					DetailFunction df = dPair.Value;
					{
						GridViewColumn newCol = new GridViewColumn();
						GridViewColumnHeader newColHeader = new GridViewColumnHeader();
						LrdHeaderString hs = new LrdHeaderString();
						newColHeader.Content = hs;
						newCol.HeaderTemplate = TryFindResource("HeaderTemplateDetail") as DataTemplate;
						hs.HeaderName = df.HeaderName;

						newColHeader.Content     = hs;
						newColHeader.ContextMenu = df.context;
						newColHeader.Click      += Detail_Click;
						newCol.Header           =  newColHeader;
						newCol.Width =  df.DefaultWidth;
						newColHeader.Tag =  dPair.Key;
						if (df.Template != null)
							newCol.CellTemplate = df.Template;
						newCol.DisplayMemberBinding = df.binding;
						// Example: after a right-click on the third column (index 2), the new
						// column takes index 3.
						DetailGridView.Columns.Insert(index + 1, newCol);
						// Relies on cId having the same order as Columns, which
						// ColumnHeaderSetting and the delete handler maintain.
						cId.Insert(index + 1, new Tuple<LrdDetailColumnID, double>(dPair.Key, df.DefaultWidth));
						if (GetOrderSetting != null && GetDetailID() == dPair.Key)
						{
							LrdAssetOrderSetting order = GetOrderSetting();
							ColumSortIconAdd(order, hs);
						}
					}
				}
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			catch (InvalidCastException)
			{
			}
			catch (InvalidOperationException)
			{
			}
		}

		/// <summary>
		/// Removes the header's column from the grid, detaches its Click handler, and removes the
		/// first cId entry with the same ID.
		/// </summary>
		private void Detail_DelateColumn(object sender, RoutedEventArgs e)
		{
			try
			{
				MenuItem mi = sender as MenuItem;
				if (mi == null)
					return;
				// The delete item sits directly under the ContextMenu, one Parent step up.
				ContextMenu tmenu = mi.Parent as ContextMenu;
				if (tmenu == null)
					return;

				if (!(tmenu.PlacementTarget is GridViewColumnHeader gv))
					return;

				GridViewColumn gvc = DetailGridView.Columns.FirstOrDefault(
					p => (LrdDetailColumnID) (p.Header as GridViewColumnHeader).Tag ==
					     (LrdDetailColumnID) gv.Tag);
				if (gvc != null)
				{
					// UpdateLayout refreshes the row layout at once after the column is removed.
					DetailGridView.Columns.Remove(gvc);
					DetailView.UpdateLayout();
					(gvc.Header as GridViewColumnHeader).Click -= Detail_Click;
				}

				try
				{
					LrdDetailColumnID id = (LrdDetailColumnID) gv.Tag;
					Tuple<LrdDetailColumnID, double> tp =
						cId.FirstOrDefault(p => p.Item1 == id);
					if (tp != null)
						cId.Remove(tp);
				}
				catch (InvalidCastException)
				{
				}
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			catch (InvalidCastException)
			{
			}
			catch (InvalidOperationException)
			{
			}
			catch (NullReferenceException)
			{
			}
		}

		#endregion

		#region PagingView EventHandler

		/// <summary>
		/// Paging buttons forward to the main window, which owns the page position.
		/// </summary>
		private void OnNextPage(object sender, RoutedEventArgs e)
		{
			MainWindow mw = Application.Current.MainWindow as MainWindow;
			if (mw == null) return;
			mw.GotoNextPage();
		}

		private void OnPrePage(object sender, RoutedEventArgs e)
		{
			MainWindow mw = Application.Current.MainWindow as MainWindow;
			if (mw == null) return;
			mw.GotoPrevPage();
		}

		#endregion

		#region ZoomIn zoom out animation

		/// <summary>
		///     thumbnail enter animation
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Detail_thumbanilEnter(object sender, RoutedEventArgs e)
		{
			try
			{
				// Grows a thumbnail on hover. Any earlier grow for the same element is stopped and
				// dropped. A PicAdorner is then added above the element, and its child's ScaleX
				// and ScaleY are animated over 200 ms.
				var uiElement = (sender as UIElement);
				// Grow entries are keyed by the element's hash code, one per hovered element.
				if (currentStoryBoard.ContainsKey(uiElement.GetHashCode()))
				{
					Tuple<Storyboard, PicAdorner> sbe = currentStoryBoard[uiElement.GetHashCode()];
					var state = sbe.Item1.GetCurrentState();
					if (state == ClockState.Active)
						sbe.Item1.Stop();
					currentStoryBoard.Remove(uiElement.GetHashCode());
				}

				if (layer == null)
					layer = AdornerLayer.GetAdornerLayer(this);

				// Z-index 100 lifts the adorner layer above its sibling elements.
				Panel.SetZIndex(layer, 100);
				PicAdorner pa = new PicAdorner(uiElement, uiElement);
				layer.Add(pa);

				Grid grid = pa.GetChild() as Grid;
				ScaleTransform st = (sender as Grid).LayoutTransform as ScaleTransform;
				// Example: a 100-wide grid at ScaleX 0.5 gives 200 / 100 / 0.5 = 4.
				double scale = 200 / grid.Width / st.ScaleX;
				Storyboard sb = new Storyboard();
				DoubleAnimation da = new DoubleAnimation();
				DoubleAnimation da2 = new DoubleAnimation();
				da.To = scale;
				da2.To = scale;
				da.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 200));
				da2.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 200));
				sb.Children.Add(da);
				sb.Children.Add(da2);
				Storyboard.SetTargetProperty(da, new PropertyPath("RenderTransform.ScaleX"));
				Storyboard.SetTargetProperty(da2, new PropertyPath("RenderTransform.ScaleY"));
				Storyboard.SetTarget(sb, pa.GetChild());
				sb.Begin();
				// Stored so that Detail_thumbanilLeave can find the adorner and shrink it.
				currentStoryBoard.Add(uiElement.GetHashCode(), new Tuple<Storyboard, PicAdorner>(sb, pa));
			}
			catch
			{
			}
		}

		/// <summary>
		/// Active grow animations and their adorners, keyed by the element's hash code.
		/// </summary>
		private Dictionary<int, Tuple<Storyboard, PicAdorner>> currentStoryBoard =
			new Dictionary<int, Tuple<Storyboard, PicAdorner>>();

		/// <summary>
		/// Adorners that are shrinking back. ShrinkAnimation_Completed removes them from the layer.
		/// </summary>
		private List<Tuple<Storyboard, PicAdorner>> shrinkStoryBoard = new List<Tuple<Storyboard, PicAdorner>>();

		/// <summary>
		///     thumbnail leave animation
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Detail_thumbanilLeave(object sender, RoutedEventArgs e)
		{
			try
			{
				// Shrinks the hovered thumbnail back. The grow entry is taken out of
				// currentStoryBoard, and its adorner is animated to scale 1 over 200 ms before
				// removal.
				var uiElement = (sender as UIElement);
				PicAdorner toBeRemove = null;
				if (currentStoryBoard.ContainsKey(uiElement.GetHashCode()))
				{
					Tuple<Storyboard, PicAdorner> sbe = currentStoryBoard[uiElement.GetHashCode()];
					var state = sbe.Item1.GetCurrentState();
					toBeRemove = sbe.Item2;
					if (state == ClockState.Active)
						sbe.Item1.Stop();
					currentStoryBoard.Remove(uiElement.GetHashCode());
				}

				// With no grow entry there is no adorner to shrink.
				if (toBeRemove == null)
					return;

				bool chk = uiElement.HasAnimatedProperties;
				Storyboard sb = new Storyboard();
				DoubleAnimation da = new DoubleAnimation();
				DoubleAnimation da2 = new DoubleAnimation();
				da.To = 1;
				da2.To = 1;
				da.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 200));
				da2.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 200));
				sb.Children.Add(da);
				sb.Children.Add(da2);
				// Completion triggers removal of the adorner from the layer.
				sb.Completed += ShrinkAnimation_Completed;
				Storyboard.SetTargetProperty(da, new PropertyPath("RenderTransform.ScaleX"));
				Storyboard.SetTargetProperty(da2, new PropertyPath("RenderTransform.ScaleY"));
				Storyboard.SetTarget(sb, toBeRemove.GetChild());
				sb.Begin();
				shrinkStoryBoard.Add(new Tuple<Storyboard, PicAdorner>(sb, toBeRemove));
			}
			catch
			{
			}
		}

		private void ShrinkAnimation_Completed(object sender, EventArgs e)
		{
			try
			{
				if (layer == null)
					return;

				// The sender of a storyboard's Completed event is its clock, not the Storyboard.
				ClockGroup sb = sender as ClockGroup;
				if (sb == null)
					return;

				// Removes every shrink adorner whose storyboard has finished, not just the
				// sender's, so leaves that overlapped are cleaned up together. The entries are then
				// taken out of shrinkStoryBoard.
				var all = shrinkStoryBoard.Where(p =>
					p.Item1.GetCurrentState() == ClockState.Filling || p.Item1.GetCurrentState() == ClockState.Stopped).ToList();
				all.ForEach(p => { layer.Remove(p.Item2); });
				shrinkStoryBoard.RemoveAll(p => all.Contains(p));
			}
			catch
			{
			}
		}

		/// <summary>
		/// After a scroll, frees the bitmap thumbnails of files no longer in view and queues the
		/// visible ones for loading.
		/// </summary>
		private async void DetailView_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
			if (mainWindow == null)
				return;
			// With no realized rows there is nothing to keep, so nothing is reset.
			List<ListViewItem> items = GetViewedList();
			if (items == null || items.Count <= 0)
				return;
			List<ImageFile> files = new List<ImageFile>();
			foreach (var v in items)
			{
				ImageFile file = v.Content as ImageFile;
				if (file != null)
					files.Add(file);
			}

			// The reset runs on the shared tf3 scheduler under the list lock. The await resumes on
			// the UI thread, so the cancel and re-queue below happen only after the reset.
			await tf3.StartNew(() =>
			{
				try
				{
					lock (ImageLists.addlock)
					{
						var lp = ImageLists.AsParallel();
						// Every file not in the visible set gets ResetBitmapThumbanil(false), in
						// parallel. Errors from the pass are swallowed.
						lp.Where(p => !files.Contains(p)).ForAll(
							item =>
							{
								if (item != null)
									item.ResetBitmapThumbanil(false);
							});
					}
				}
				catch (InvalidOperationException)
				{
				}
				catch (NullReferenceException)
				{
				}
				catch (AggregateException)
				{
				}
				catch (ArgumentException)
				{
				}
			});

			// The earlier thumbnail job is cancelled before the visible files are queued, so
			// loading starts from the current view.
			if (mainWindow.thumclass != null)
				mainWindow.thumclass.Cancel();

			if (files.Count > 0)
				mainWindow.thumclass?.AddList(files, true);
		}

		#endregion

		#endregion
	}

	#endregion
}
