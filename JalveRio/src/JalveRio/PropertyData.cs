/*
 * Holds descriptive fields of one item as a bindable object: image, names, device metadata, sizes,
 * times, counts and stream descriptions. Each property setter stores its value and raises
 * PropertyChanged for that property name through the dispatcher, so bound views refresh
 * asynchronously. Two flags are exposed as Visibility values for direct binding. ClearItem resets
 * everything to empty text and the shared placeholder image.
 */
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows;
using GalsaVia;

namespace Days.JalveRio
{
	public class PropertyData : Control, INotifyPropertyChanged
	{

		/// <summary>
		/// Backing delegate for PropertyChanged. Add and remove retry a compare-exchange until no
		/// other thread has changed it in between, so concurrent subscriptions are not lost.
		/// </summary>
		private PropertyChangedEventHandler cn = null;
		public event PropertyChangedEventHandler PropertyChanged
		{
			add { var prv = cn; PropertyChangedEventHandler chk; do { chk = prv; var cmp = System.Delegate.Combine(chk, value) as PropertyChangedEventHandler; prv = System.Threading.Interlocked.CompareExchange(ref cn, cmp, chk); } while (prv != chk); }
			remove { var prv = cn; PropertyChangedEventHandler chk; do { chk = prv; var cmp = System.Delegate.Remove(chk, value) as PropertyChangedEventHandler; prv = System.Threading.Interlocked.CompareExchange(ref cn, cmp, chk); } while (prv != chk); }
		}
		/// <summary>
		/// BeginInvoke queues each notification on this control's Dispatcher, so listeners run
		/// later on its thread rather than inside the setter. The handler list is read again when
		/// the queued call runs.
		/// </summary>
		void NotifyChanged(string prop) { if (cn != null) Dispatcher.BeginInvoke(new System.Action(() => { var h = cn; if (h != null) h(this, new PropertyChangedEventArgs(prop)); })); }

		#region FileData
		#region BitmapFrame
		/// <summary>
		/// Created once for the type and shared by every instance as the placeholder that ClearItem
		/// restores.
		/// </summary>
		static BitmapFrame stillImg = BitmapFrame.Create(new System.Uri(GalsaVia.GarsavelIconResources.GarsavelNullAssetPath));
		
		private BitmapFrame _Img;
		public	BitmapFrame Img
		{
			get { return _Img; }
			set
			{
				_Img = value;
				NotifyChanged("Img");
			}
		}
		#endregion
	
		#region ClipName
		private	string _ClipName;
		public	string ClipName
		{
			get { return _ClipName; }
			set
			{
				_ClipName = value;
				NotifyChanged("ClipName");
			}
		}
		#endregion

		#region FileName
		private	string _FileName;
		public	string FileName
		{
			get { return _FileName; }
			set
			{
				_FileName = value;
				NotifyChanged("FileName");
			}
		}
		#endregion

		#region Model
		private	string _Model;
		public	string Model
		{
			get { return _Model; }
			set
			{
				_Model = value;
				NotifyChanged("Model");
			}
		}
		#endregion

		#region Maker
		private	string _Maker;
		public	string Maker
		{
			get { return _Maker; }
			set
			{
				_Maker = value;
				NotifyChanged("Maker");
			}
		}
		#endregion

		#region Artist
		private	string _Artist;
		public	string Artist
		{
			get { return _Artist; }
			set
			{
				_Artist = value;
				NotifyChanged("Artist");
			}
		}
		#endregion

		#region FileSize
		private	string _FileSize;
		public	string FileSize
		{
			get { return _FileSize; }
			set
			{
				_FileSize = value;
				NotifyChanged("FileSize");
			}
		}

		#endregion

		#region FrameSize
		private	string _FrameSize;
		public	string FrameSize
		{
			get { return _FrameSize; }
			set
			{
				_FrameSize = value;
				NotifyChanged("FrameSize");
			}
		}
		#endregion

		#region TakenTime
		private	string _TakenTime;
		public string TakenTime
		{
			get { return _TakenTime; }
			set
			{
				_TakenTime = value;
				NotifyChanged("TakenTime");
			}
		}
		#endregion

		#region TakenTime Format
		/// <summary>
		/// Starts true, and ClearItem resets it to true.
		/// </summary>
		private	bool _bOriginalShootDate = true;
		public	bool IsOriginalTakenTime
		{
			get { return _bOriginalShootDate; }
			set
			{
				_bOriginalShootDate = value;
				NotifyChanged("IsOriginalTakenTime");
			}
		}
		#endregion

		#region ModTime
		/// <summary>
		/// This field and the public ones below can be written directly, which bypasses
		/// NotifyChanged.
		/// </summary>
		public	string _ModTime;
		public	string ModTime
		{
			get { return _ModTime; }
			set
			{
				_ModTime = value;
				NotifyChanged("ModTime");
			}
		}
		#endregion

		#region AssetCount
		public	string _AssetCount;
		public	string AssetCount
		{
			get { return _AssetCount; }
			set
			{
				_AssetCount = value;
				NotifyChanged("AssetCount");
			}
		}
		#endregion

		#region Type
		public	string _Type;
		public	string Type
		{
			get { return _Type; }
			set
			{
				_Type = value;
				NotifyChanged("Type");
			}
		}
		#endregion

		#region FrameRate
		public	string _FrameRate;
		public	string FrameRate
		{
			get { return _FrameRate; }
			set
			{
				_FrameRate = value;
				NotifyChanged("FrameRate");
			}
		}
		#endregion

		#region FieldOrder
		public string _FieldOrder;
		public	string FieldOrder
		{
			get { return _FieldOrder; }
			set
			{
				_FieldOrder = value;
				NotifyChanged("FieldOrder");
			}
		}
		#endregion

		#region Duration
		public	string _Duration;
		public	string Duration
		{
			get { return _Duration; }
			set
			{
				_Duration = value;
				NotifyChanged("Duration");
			}
		}
		#endregion

		#region MyFavoriteCount
		public int _MyFavoriteCount;
		public int MyFavoriteCount
		{
			get { return _MyFavoriteCount; }
			set
			{
				_MyFavoriteCount = value;
				NotifyChanged("MyFavoriteCount");
			}
		}
		#endregion

		#region bSystem
		private	bool _bSystem;
		/// <summary>
		/// The flag is inverted: true in _bSystem reads as Collapsed. Only Collapsed sets it, so
		/// assigning Hidden reads back as Visible.
		/// </summary>
		public	Visibility bSystem
		{
			get
			{
				if (_bSystem) return Visibility.Collapsed;
				else return Visibility.Visible;
			}
			set
			{
				_bSystem = (value == Visibility.Collapsed);
				NotifyChanged("bSystem");
			}
		}
		#endregion

		#region TotalSize
		private	string _TotalSize;
		public	string TotalSize
		{
			get { return _TotalSize; }
			set
			{
				_TotalSize = value;
				NotifyChanged("TotalSize");
			}
		}
		#endregion

		#region bSequence

		private bool _bSequence;

		/// <summary>
		/// Only Collapsed clears the flag, so assigning Hidden reads back as Visible.
		/// </summary>
		public	Visibility bSequence
		{
			get
			{
				if (_bSequence)
				{
					return Visibility.Visible;
				}
				else
					return Visibility.Collapsed;
			}

			set
			{
				_bSequence = (value != Visibility.Collapsed);
				NotifyChanged("bSequence");
			}
		}

		#endregion

		#region videostream
		/// <summary>
		/// Plain fields with no change notification, so bindings do not pick up updates to them.
		/// </summary>
		public	string videostream;
		#endregion

		#region audiostream
		public	string audiostream;
		#endregion

		#endregion

		#region Function

		#region ClearItem
		/// <summary>
		/// Each property setter queues its own notification. _bSystem and _bSequence are written
		/// directly, so no notification is raised for them, and they read back as Visible and
		/// Collapsed.
		/// </summary>
		public void	ClearItem()
		{
			Img= stillImg;
			ClipName = string.Empty;
			FileName = string.Empty;
			Model = string.Empty;
			FileSize = string.Empty;
			FrameSize = string.Empty;
			TakenTime = string.Empty;
			ModTime = string.Empty;
			AssetCount = string.Empty;
			Type = string.Empty;
			FrameRate = string.Empty;
			FieldOrder = string.Empty;
			Duration = string.Empty;
			videostream = string.Empty;
			audiostream = string.Empty;
			MyFavoriteCount = 0;
			Artist = string.Empty;
			Maker = string.Empty;
			_bSystem = false;
			IsOriginalTakenTime = true;
			_bSequence = false;
			TotalSize = string.Empty;
		}
		#endregion

		#endregion
	}
}
