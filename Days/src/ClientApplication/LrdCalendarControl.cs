/*
 * A WPF user control that shows one month as a grid with one list entry per day, and fills those
 * entries with photos using background schedulers. The constructor builds a placeholder entry for
 * every day of the month and sets the weekday and month labels. UpdatePhotos then puts each image
 * into the slot at its display day minus one. A ManualResetEvent sets the order of these steps:
 * the clearing path resets it, and the fill task waits up to five seconds for it to be set again.
 * A replaceable CancellationTokenSource stops the fill loop. Weekday names are cut to one letter
 * when they are too wide for the grid.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.Tools;
using System.Linq.Expressions;

namespace Days.ClientApplication
{
	/// <summary>
	/// CalendarControl.xaml の相互作用ロジック
	/// </summary>
	public partial class LrdCalendarControl : UserControl, IDisposable
	{
		/// <summary>
		/// Taken from Application.Current.MainWindow at the end of the constructor, so it is null
		/// if the main window is not a MainWindow; the CollectionChanged handler checks for that.
		/// </summary>
		private MainWindow main;

		#region Dates property
		/// <summary>
		/// Only the date part of the value given to the constructor; the month label, placeholder
		/// count and first-column offset all derive from it.
		/// </summary>
		public DateTime Date
		{
			get
			{
				return m_date.Date;
			}
		}
		#endregion

		/// <summary>
		/// 写真が割り当てられている日のアイテムを返す
		/// </summary>
		internal List<ImageFile> GetDisplayImages()
		{
			// Placeholder day entries have a null Guid, so the filtered copy holds only the cells
			// that carry a photo; with no list it is empty.
			List<ImageFile> images = new List<ImageFile>();
			if (_PhotoList != null && _PhotoList.Count > 0)
			{
				images = _PhotoList.Where(p => p != null && p.Guid != null).ToList();
			}
			return images;
		}

		internal delegate void SelectMonthHandler(DateTime date);
		/// <summary>
		/// Invoked by OnClickMonthLabel with Date when the month label is clicked.
		/// </summary>
		internal SelectMonthHandler SelectMonth;

		/// <summary>
		/// This initial list is replaced in the constructor by the "CalendarPhotos" resource list,
		/// so the field and CalendarItem.ItemsSource refer to the same collection.
		/// </summary>
		PhotoList _PhotoList = new PhotoList(LrdGlobalData.GetInstance().DB);

		/// <summary>
		/// Set by the fill task when it places a photo and cleared by AllClearSub; AllClear uses it
		/// to skip rebuilding a month that holds no photos.
		/// </summary>
		bool bContainDate;
		private bool disposed = false;

		/// <summary>
		/// Static, so every calendar instance shares it: at most two tasks run at once, or one on a
		/// single processor. Photo fills and label checks go through calconTS, and placeholder
		/// builds through calconTS2, so clearing does not queue behind fills.
		/// </summary>
		static LimitedConcurrencyLevelTaskScheduler calconTS
			= new LimitedConcurrencyLevelTaskScheduler(Environment.ProcessorCount > 1 ? 2 : 1);
		static LimitedConcurrencyLevelTaskScheduler calconTS2
			= new LimitedConcurrencyLevelTaskScheduler(Environment.ProcessorCount > 1 ? 2 : 1);

		TaskFactory calconTF
			= new TaskFactory(calconTS);
		TaskFactory calconTF2
			= new TaskFactory(calconTS2);
		LrdGlobalData GD = LrdGlobalData.GetInstance();
		DateTime m_date = new DateTime();

		private CultureInfo _cultureInfo;
		private double maxWidth;

		private CancellationTokenSource cts = new CancellationTokenSource();
		/// <summary>
		/// Created by UpdateLabel with one count per weekday column and signalled by each
		/// TextBlock's SizeChanged.
		/// </summary>
		private CountdownEvent cevent;

		/// <summary>
		/// Unset while AllClearSub rebuilds the placeholders; the fill task waits on it before
		/// writing into slots.
		/// </summary>
		private ManualResetEvent EventCleanUp = new ManualResetEvent(false);

		#region constructor
		public LrdCalendarControl(DateTime date)
		{
			this.DataContext = date;
			m_date = date;

			InitializeComponent();

			bContainDate = false;

			// Must follow InitializeComponent, which creates Resources and CalendarItem;
			// InitializeItemData then starts the placeholder build and sets the labels.
			_PhotoList = (PhotoList)(this.Resources["CalendarPhotos"] as ObjectDataProvider).Data;
			_PhotoList.CollectionChanged += _PhotoList_CollectionChanged;
			CalendarItem.ItemsSource = _PhotoList;

			InitializeItemData(date);

			main = Application.Current.MainWindow as MainWindow;
		}
		/// <summary>
		/// Detaches the weekday TextBlock handlers synchronously on the UI thread, then calls
		/// Dispose(false), which only marks the instance disposed.
		/// </summary>
		~LrdCalendarControl()
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					foreach (TextBlock t in DayNamesGrid.Children)
					{
						t.SizeChanged -= TextBlock_SizeChanged;
					}
				}));
			}

			Dispose(false);
		}
		#endregion

		#region Dispose

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The disposed flag makes repeat calls do nothing; only a call with disposing set to true
		/// releases cts, cevent and EventCleanUp, and an ApplicationException raised while doing so
		/// is swallowed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					try
					{
						if (cts != null)
						{
							cts.Dispose();
						}

						if (cevent != null)
						{
							cevent.Dispose();
						}

						if (EventCleanUp != null)
						{
							EventCleanUp.Dispose();
						}
					}
					catch (ApplicationException)
					{
					}
				}

				this.disposed = true;
			}
		}

		#endregion

		/// <summary>
		/// WindowクローズからDispose呼ぶと表示優先のアイテム追加タスクが走ったまま終了して時間がかかるので
		/// キャンセルだけにしておいてDispose処理は任せる
		/// </summary>
		internal void Cancel()
		{
			if (cts != null)
			{
				cts.Cancel();
			}
		}

		#region event handler

		private void CalendarControl_Loaded(object sender, RoutedEventArgs e)
		{
			var itemsControl = CalendarItem.Template.FindName("dayGrid", CalendarItem) as UniformGrid;
			if (itemsControl != null)
			{
				// The first cell is offset by the weekday of the 1st, where Sunday is 0; a month
				// that starts on a Wednesday leaves three empty cells before day 1.
				itemsControl.FirstColumn = (Int32)(new DateTime(Date.Year, Date.Month, 1).DayOfWeek);
			}

			CultureResources.UpdateCultureInfo += ChangeCultureInfo;
		}

		private void CalendarControl_Unloaded(object sender, RoutedEventArgs e)
		{
			CultureResources.UpdateCultureInfo -= ChangeCultureInfo;
			_PhotoList.CollectionChanged -= _PhotoList_CollectionChanged;

			if (cts != null)
			{
				cts.Cancel();
			}

			// Cancelling first lets a running fill loop see the request on its next item before
			// the token source is disposed.
			Dispose();
		}


		/// <summary>
		/// If nothing is selected, the selection is restored from the shared selected-item info;
		/// then the thumbnails of the changed entries are queued on the main window.
		/// </summary>
		private void _PhotoList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (CalendarItem.SelectedItem == null)
			{
				ViewItemInfoHelper.SelectedItemInfo selInfo = ViewItemInfoHelper.GetSelectedItemInfo();
				if (selInfo != null && selInfo.posInfo != null && selInfo.posInfo.id != ulong.MaxValue)
				{
					ImageFile selItem = _PhotoList.FindItem(selInfo.posInfo.id);
					if (selItem != null)
					{
						CalendarItem.SelectedItem = selItem;
					}
				}
			}

			switch (e.Action)
			{
				// On Reset, the whole list is scanned and only photos that have no thumbnail yet
				// are queued.
				case NotifyCollectionChangedAction.Reset:
					IList list = sender as IList;
					List<ImageFile> images = new List<ImageFile>();
					foreach (ImageFile ifile in list)
					{
						if (ifile.Guid != null && ifile.GetBitmapThumbnail() == null)
						{
							images.Add(ifile);
						}
					}
					if (main != null && images.Count > 0)
					{
						main.thumclass.AddList(images, false);
					}
					break;

				default:
					List<ImageFile> addList = e.NewItems.Cast<ImageFile>().ToList();
					if (main != null)
					{
						main.thumclass.AddList(addList, false);
					}
					break;
			}
		}
		private void ChangeCultureInfo(CultureInfo info)
		{
			if (info != null && _cultureInfo != info)
			{
				// Clearing maxWidth makes IsOverSizeDayName measure the new culture's names
				// instead of keeping the old widest value.
				maxWidth = 0;
				UpdateLabel(info);
			}
		}
		#endregion

		internal void UpdatePhotos(IEnumerable<ImageFile> list)
		{
			UpdateItemData(Date, list);
		}

		/// <summary>
		/// 指定した月の表示を行う
		/// </summary>
		async void UpdateItemData(DateTime date, IEnumerable<ImageFile> list)
		{
			// An empty list does nothing and leaves the current token source in place.
			if (list.Count() > 0)
			{
				ulong selItemID = ulong.MaxValue;
				ViewItemInfoHelper.SelectedItemInfo itemInfo = ViewItemInfoHelper.GetSelectedItemInfo();
				if (itemInfo != null && itemInfo.posInfo != null && itemInfo.posInfo.id != ulong.MaxValue)
				{
					selItemID = itemInfo.posInfo.id;
				}

				// A fresh source ensures that an earlier Cancel does not stop this fill.
				cts = new CancellationTokenSource();

				Func<bool> fnc = new Func<bool>(() =>
				{
					// 表示クリアが終わるまで待つ
					EventCleanUp.WaitOne(5000);

					int limidx;
					foreach (ImageFile ifile in list)
					{
						try
						{
							if (cts.Token.IsCancellationRequested)
							{
								break;
							}

							// A photo displayed on the 15th goes to index 14; an index past the
							// list length is skipped, and so is a slot already filled unless the
							// photo is the selected one, which replaces it.
							limidx = LrdUtility.LrdGUIHelper.GetDisplayDate(ifile).Day - 1;
							if (limidx >= _PhotoList.Count())
							{
								continue;
							}
							if (_PhotoList[limidx].Guid == null ||
								 (ifile.Guid != null && ifile.Guid.id == selItemID))
							{
								_PhotoList.AddSIndex(ifile, limidx);
								bContainDate = true;
							}
						}
						catch (ArgumentOutOfRangeException)
						{
						}
					}

					// Returns the field, so it is true if any fill has placed a photo since the
					// last clear.
					return bContainDate;
				});

				try
				{
					System.Threading.Tasks.Task<bool> task = calconTF.StartNew<bool>(fnc, cts.Token);

					var result = await GD.TaskStart<bool>(task, MethodBase.GetCurrentMethod().Name);
					// When the first item of the result is set, the list update is skipped.
					if (result.Item1)
					{
						return;
					}

					if (result.Item2)
					{
						Application.Current.Dispatcher.Invoke(new Action(_PhotoList.ListUpdate));
					}
				}
				catch (OperationCanceledException)
				{
				}
			}
		}

		internal void AllClear()
		{
			// Nothing has been placed since the last clear, so the placeholders are already in
			// place.
			if(!bContainDate)
			{
				return;
			}
			AllClearSub(Date);
		}

		/// <summary>
		/// 表示をクリアする
		/// </summary>
		async void AllClearSub(DateTime date)
		{
			bContainDate = false;

			EventCleanUp.Reset();

			var task = calconTF2.StartNew<List<ImageFile>>(() =>
			{
				// A 30-day month yields 30 entries whose DTime runs from the 1st to the 30th, each
				// with a null Guid.
				int count = DateTime.DaysInMonth(date.Year, date.Month);
				DateTime dateTime = new DateTime(date.Year, date.Month, 1);
				var photoList = new List<ImageFile>();
				for (int c = 0; c < count; c++)
				{
					var ifile = new ImageFile();
					ifile.DTime = dateTime;
					dateTime = dateTime.AddDays(1.0d);
					photoList.Add(ifile);
				}
				return photoList;
			});

			var result = await GD.TaskStart<List<ImageFile>>(
								task, MethodBase.GetCurrentMethod().Name);
			if (result.Item1)
			{
				// The event is set on this path as well, so a waiting fill does not block for its
				// full five seconds.
				EventCleanUp.Set();
				return;
			}

			// CancellationToken.None lets the placeholders be added even after Cancel, so the grid
			// never stays half built.
			// The month's earlier days go first: the placeholders replace them, one per day.
			_PhotoList.NoNotifyClear();
			await _PhotoList.AddRangeAsync(result.Item2, CancellationToken.None, false);

			EventCleanUp.Set();
		}

		/// <summary>
		/// コンストラクタでの初期表示設定
		/// </summary>
		private void InitializeItemData(DateTime date)
		{
			AllClearSub(date);

			UpdateLabel();
		}


		private bool IsOverSizeDayName()
		{
			// maxWidth only grows here until the culture changes; the result is true when the
			// widest name times the column count is wider than the grid, for example 7 × 40 = 280
			// > 250.
			foreach (TextBlock textBlock in DayNamesGrid.Children)
			{
				maxWidth = Math.Max(maxWidth, textBlock.ActualWidth);
			}

			if (maxWidth > 0 && maxWidth * DayNamesGrid.Columns > DayNamesGrid.ActualWidth)
			{
				return true;
			}

			return false;
		}
		private void DayNamesGrid_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Full names are restored first if they fit, and then shortened again if they are
			// still too wide.
			UpdateDayNameLabel(Days.Properties.Resources.Culture);
			CheckDayNameResize();
		}

		private void UpdateDayNameLabel(CultureInfo culture)
		{
			DateTimeFormatInfo dtformat = culture.DateTimeFormat;

			bool Shrink = IsOverSizeDayName();

			for (int i = 0; i < DayNamesGrid.Children.Count; i++)
			{
				TextBlock t = DayNamesGrid.Children[i] as TextBlock;
				if (t != null)
				{
					// Child i takes abbreviated name i, Sunday first, which matches the
					// FirstColumn offset; while the names are too wide, the existing text is left
					// as it is.
					string dayString = dtformat.AbbreviatedDayNames[i];
					if (t.Text.CompareTo(dayString) != 0 && !Shrink)
					{
						t.Text = dayString;
					}
				}
			}
		}
		private void CheckDayNameResize()
		{
			if (IsOverSizeDayName())
			{
				foreach (TextBlock t in DayNamesGrid.Children)
				{
					// Keeps only the first character of each weekday name.
					t.Text = t.Text.Substring(0, 1);
				}
			}
		}

		#region UpdateLabel
		/// <summary>
		/// 曜日と月の表示を更新する
		/// </summary>
		/// <param name="culture">表示用文化情報</param>
		private void UpdateLabel(CultureInfo culture = null)
		{
			if (culture == null)
			{
				culture = Days.Properties.Resources.Culture;
			}

			_cultureInfo = culture;

			// The text blocks are rebuilt only when their count no longer matches the column
			// count.
			if (DayNamesGrid.Children.Count != DayNamesGrid.Columns)
			{
				DayNamesGrid.Children.Clear();
				Style style = this.Resources["WeekStyle"] as Style;

				for (int i = 0; i < DayNamesGrid.Columns; ++i)
				{
					TextBlock t = new TextBlock();
					t.SizeChanged += TextBlock_SizeChanged;
					t.Style = style;
					DayNamesGrid.Children.Add(t);
				}
			}

			cevent = new CountdownEvent(DayNamesGrid.Columns);
			UpdateDayNameLabel(culture);
			// Waits up to 200 ms for every column to report a size change, then checks widths on
			// the UI thread, after layout has produced real widths.
			calconTF.StartNew(() =>
			{
				cevent.Wait(200);
				if (Application.Current != null)
				{
					Application.Current.Dispatcher.Invoke(new Action(() =>
					{
						CheckDayNameResize();
					}));
				}
			});

			textMonth.Text = LrdUtility.LrdGUIHelper.MakeMonthString(Date, culture);
			// A month later than now has its month button disabled; nothing here enables it again.
			if (Date > DateTime.Now)
			{
				textMonthButton.IsEnabled = false;
			}
		}
		private void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// The guard keeps Signal from being called when the count is already zero, which
			// CountdownEvent would reject.
			if (cevent.CurrentCount > 0)
			{
				cevent.Signal();
			}
		}
		#endregion

		internal void ShowMonthLabel(bool show)
		{
			if (MonthLabelGrid != null)
			{
				// NaN lets the row size to its content, and 0 hides it.
				MonthLabelGrid.Height = show ? Double.NaN : 0;
			}
		}

		private void CalendarItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			ListBox listBox = sender as ListBox;
			if (listBox != null)
			{

				Point point1 = e.GetPosition(listBox);
				ListBoxItem listBoxItem = Tools.VirtualTreeTools.HitTestVisual<ListBoxItem>(listBox, point1);
				if (listBoxItem != null)
				{
					ImageFile item = listBoxItem.Content as ImageFile;
					if (item != null)
					{
						// Placeholders also have a DTime, so a click on one is handled and
						// consumed but, with a null Guid, changes nothing.
						if (item.DTime != default(DateTime))
						{
							ViewItemInfoHelper.SelectedItemInfo selInfo = ViewItemInfoHelper.GetSelectedItemInfo();
							if (selInfo != null && selInfo.posInfo != null && item.Guid != null && selInfo.posInfo.id == item.Guid.id)
							{
								// 同じのを再選択したらモードだけ変える
								main.UpdateViewMode(LrdConstant.LrdViewMode.modeThumbnail);
							}
							else if (item.Guid != null)
							{
								ViewItemInfoHelper.SetSelectedItemInfo(null);

								// Clears the selection, records the asset to scroll to, and
								// switches to the thumbnail view at that photo's date.
								GD[LrdGlobalConst.ScrollTargetAssetId] = item.Guid.id.ToString();
								main.UpdateViewMode(LrdConstant.LrdViewMode.modeThumbnail, item.DTime, false);
							}
							e.Handled = true;
						}
					}
				}
			}
		}

		private void OnClickMonthLabel(object sender, RoutedEventArgs e)
		{
			if (SelectMonth != null)
			{
				SelectMonth(Date);
			}
		}

		internal void AddItem(ImageFile ifile)
		{
			int limidx = LrdUtility.LrdGUIHelper.GetDisplayDate(ifile).Day - 1;
			if (limidx >= _PhotoList.Count())
			{
				return;
			}
			// Unlike UpdateItemData, this fills only an empty slot and never replaces one for the
			// selected photo.
			if (_PhotoList[limidx].Guid == null)
			{
				_PhotoList.AddIndex(ifile, limidx);
			}
		}
	}
}
