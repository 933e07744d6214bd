/*
 * Shows one album entry with an icon, a prefix text and an editable name followed by an item
 * count. The constructor builds an LrdEditBox in code and places it in LabelStack, and every name
 * edit passes through that box. A left click selects the entry and then asks the
 * MouseLeftDownBridge delegate for its answer. When editing ends, a non-empty text becomes the new
 * album name and is reported through LostEditBoxEvent, while an empty text brings back the "name
 * plus count" display built from AlbumName and currentCount. Drag-enter checks the data format and
 * the parent expander's type, and drops are passed on through DropItem.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Days.LrdUtility;
using Days.Tools;

namespace Days.JalveRio
{
	/// <summary>
	/// LrdAlbumEditBox.xaml の相互作用ロジック
	/// </summary>
	public partial class LrdAlbumEditBox :UserControl, INotifyPropertyChanged
	{

		/// <summary>
		/// These properties are registered without metadata, so they have no change callbacks. Side
		/// effects such as SelectedChanged or copying Value into EditBox happen only when code goes
		/// through the CLR setters, not when WPF sets the value directly.
		/// </summary>
		public static readonly DependencyProperty ImgProperty = DependencyProperty.Register("Img",typeof(string), typeof(LrdAlbumEditBox));
		public static readonly DependencyProperty PreNameProperty = DependencyProperty.Register("PreName", typeof(string), typeof(LrdAlbumEditBox));
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(LrdAlbumEditBox));
		public static readonly DependencyProperty DelteItemVisibleProperty = DependencyProperty.Register("DelteItemVisible", typeof(Visibility), typeof(LrdAlbumEditBox));
		public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(LrdAlbumEditBox));
		public static readonly DependencyProperty IsDragOverProperty = DependencyProperty.Register("IsDragOver", typeof(bool), typeof(LrdAlbumEditBox));

		public delegate void DropItemsFromThumbnail( object sender, DragEventArgs e);

		public event DropItemsFromThumbnail DropItem;

		public delegate bool MousetDownEvent(object sender , MouseButtonEventArgs e);
		/// <summary>
		/// LeftDown passes on this delegate's result, and returns false when no delegate is
		/// assigned.
		/// </summary>
		public MousetDownEvent MouseLeftDownBridge;

		public delegate void LostEditBox(object sender, RoutedEventArgs e);
		public LostEditBox LostEditBoxEvent;

		public delegate void SelectedChangedHandler(object sender, bool bNewValue);
		public SelectedChangedHandler SelectedChanged;

		/// <summary>
		/// Created by the constructor; members that use it expect the constructor to have finished.
		/// </summary>
		LrdEditBox EditBox = null;

		/// <summary>
		/// イメージソースの設定
		/// </summary>
		/// <param name="b"></param>
		public void SetBitmap( BitmapFrame b)
		{
			// A null frame is ignored, so the icon and the value stored in bmp stay as they were.
			if (b == null)
			{
				return;
			}

			bmp = b;

			IconImage.Source = b;
		}

		/// <summary>
		/// 編集モードの終了
		/// </summary>
		public void SetEndEdit()
		{
			EditBox.IsEditing = false;
		}

		public void EditNewFlag()
		{
			// This only sets a flag. EditBox_Loaded reads it and starts editing once the box is
			// loaded.
			EditWhenNew = true;
		}

		BitmapFrame bmp = null;
		bool EditWhenNew = false;

		public LrdAlbumEditBox()
		{
			try
			{

				InitializeComponent();

				//初期化
				DelteItemVisible = System.Windows.Visibility.Hidden;

				EditBox = new LrdEditBox();
				// The edit box gets the same backslash set that the AlbumName setter filters with.
				EditBox.InvalidChars = _InvalidChars;
				EditBox.LabelGrid = LabelStack;
				EditBox.HorizontalAlignment = HorizontalAlignment.Stretch;
				EditBox.Name = "labeltextbox";


				// A mouse-down inside the edit box goes to LeftDown, so clicking the text also
				// selects this entry.
				EditBox.MouseLeftDownEvent += new LrdEditBox.MouseLeftDown(LeftDown);
				EditBox.Margin = new Thickness(5, 0, 0, 0);
				EditBox.VerticalAlignment = System.Windows.VerticalAlignment.Center;


				EditBox.LostFocusEditbox += new LrdEditBox.LostFocusEditboxEvent(LostEditBoxEventE);

				LabelStack.Children.Add(EditBox);

				IsSelected = false;

			}
			catch (Exception )
			{
			}

		}

		/// <summary>
		/// Nameを編集した後の動作
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LostEditBoxEventE(object sender, RoutedEventArgs e)
		{
			TextBox t = sender as TextBox;

			if (t == null)
			{
				return;
			}

			// The control's Tag is copied onto the TextBox, so LostEditBoxEvent handlers can tell
			// which album was renamed.
			t.Tag = this.Tag;

			// Example: typing "Trip" sets AlbumName to "Trip" and raises the event. Clearing the
			// text instead rebuilds the display from AlbumName, the resource strings
			// RES_strOpenKakko and RES_strCloseKakko, and GetCount(), and no event is raised.
			if (!string.IsNullOrEmpty(EditBox.Value as string))
			{
				AlbumName = EditBox.Value as string;

				if (LostEditBoxEvent != null)
				{
					LostEditBoxEvent(sender, e);
				}
			}
			else
			{
				string val = AlbumName + global::JalveRio.Properties.Resources.RES_strOpenKakko+  GetCount() + global::JalveRio.Properties.Resources.RES_strCloseKakko;
				EditBox.Value = val;
			}

		}

		/// <summary>
		/// remove Butoon
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RemoveAlbumClick(object sender, RoutedEventArgs e)
		{
			Button b = sender as Button;

			if (b == null)
			{
				return;
			}

			if (ContextMenu == null)
			{
				return;
			}

			// The menu gets this entry's Tag before it opens, so its item handlers know which
			// album to act on.
			ContextMenu.Tag = this.Tag;
			ContextMenu.IsOpen = true;

		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyChanged(string prop)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(prop));
			}
		}


		/// <summary>
		/// Gets or sets イメージ名称
		/// </summary>
		public string Img
		{
			get
			{
				return (string)GetValue(ImgProperty);
			}
			set
			{
				SetValue(ImgProperty, value);

			}
		}

		public string PreName
		{
			get
			{
				return (string)GetValue(PreNameProperty);
			}
			set
			{
				SetValue(PreNameProperty, value);


				// The left margin is there only when a prefix is shown, so an empty prefix leaves
				// no gap.
				if (value.Length > 0)
				{
					PreNameBox.Margin = new Thickness(5, 0, 0, 0);
				}
				else
				{
					PreNameBox.Margin = new Thickness(0);
				}

				// This applies the same colour rule as bChangeColor, so a new prefix keeps the
				// current highlight state.
				if( !_bChangeColor)
				{

					DynamicResourceExtension r = new DynamicResourceExtension("Brush-Foreground-Default");

					PreNameBox.SetValue(TextBlock.ForegroundProperty, r.ProvideValue(new ServiceProvider()));

				}
				else
				{
					SolidColorBrush s = new SolidColorBrush(Colors.Red);
					s.Freeze();

					PreNameBox.Foreground = s;

				}

			}
		}


		public string AlbumName
		{
			get { return _AlbumName; }
			set
			{
				// ReplaceChars is called with _InvalidChars and an empty replacement, and the
				// result is stored and passed to the edit box.
				_AlbumName = LrdGUIHelper.ReplaceChars(value, _InvalidChars, "");

				EditBox.AlbumName = _AlbumName;
				
			}
		}

		char[] _InvalidChars = { '\\' };
		string _AlbumName = string.Empty;

		/// <summary>
		/// Value
		/// </summary>
		public string Value
		{
			get
			{
				return (string)GetValue(ValueProperty);
			}
			set
			{
				SetValue(ValueProperty, value);
				// The text is copied into the edit box too, because EditBox shows the text and
				// does not bind to this property.
				EditBox.Value = value;
			}
		}

		public Visibility DelteItemVisible
		{
			get
			{
				return (Visibility)GetValue(DelteItemVisibleProperty);
			}
			set
			{
				SetValue(DelteItemVisibleProperty, value);
			}
		}

		public bool IsSelected
		{
			get
			{
				return (bool)GetValue(IsSelectedProperty);
			}
			set
			{
				// The change is checked before SetValue, so SelectedChanged fires only on a real
				// change. Setting true twice raises it once.
				bool changed = value != (bool)GetValue(IsSelectedProperty);

				SetValue(IsSelectedProperty, value);

				if (changed && SelectedChanged != null)
				{
					SelectedChanged(this, value);
				}
			}
		}

		public bool IsDragOver
		{
			get
			{
				return (bool)GetValue(IsDragOverProperty);
			}
			set
			{
				SetValue(IsDragOverProperty, value);
			}
		}


		bool _bChangeColor = false;
		/// <summary>
		/// This property is write-only. It recolours the prefix right away, and the PreName setter
		/// applies the stored choice again later.
		/// </summary>
		public bool bChangeColor
		{
			set
			{

				_bChangeColor = value;

				if (!_bChangeColor)
				{

					DynamicResourceExtension r = new DynamicResourceExtension("Brush-Foreground-Default");

					PreNameBox.SetValue(TextBlock.ForegroundProperty, r.ProvideValue(new ServiceProvider()));

				}
				else
				{
					SolidColorBrush s = new SolidColorBrush(Colors.Red);
					s.Freeze();

					PreNameBox.Foreground = s;


				}

			}
		}

		public void MouseLeftButtonDownLabal(object sender, MouseButtonEventArgs e)
		{
			LeftDown(e);
		}

		private bool LeftDown( MouseButtonEventArgs e )
		{

			IsSelected = true;

			// With no bridge assigned the result is false, and the entry is still selected.
			return ( ( MouseLeftDownBridge != null ) && MouseLeftDownBridge(this, e));


		}

		public void NewEdit()
		{

			if (EditBox.IsEditing )
			{
				return;
			}

            // Editing starts from the bare AlbumName, without the count suffix that Value shows.
            EditBox.Value = AlbumName;
			EditBox.IsEditing = true;

		}

		private void Dropitems( object sender , DragEventArgs e )
		{
			// The drag highlight is cleared before the drop is passed on.
			IsDragOver = false;

			if (DropItem != null)
			{
				DropItem(sender, e);
			}
		}

		/// <summary>
		/// Display Item Count
		/// </summary>
		public void SetCount<T>(T Count)
		{
			if (!EditBox.IsEditing)
			{
				// While the user is editing, the display is left alone so the typed text is kept.
				// Example: AlbumName "Trip" and Count 12u give "Trip" + open string + "12" + close
				// string.
				string val = AlbumName + global::JalveRio.Properties.Resources.RES_strOpenKakko + Count + global::JalveRio.Properties.Resources.RES_strCloseKakko;
				Value = val;
			}


			if (Count is string)
			{
				// The cast goes through object because a generic T cannot be cast straight to
				// string.
				currentCount = (string)(object)Count;
				return;
			}

			// Only string, uint and ulong counts are stored for GetCount. Other types, such as
			// int, change the display but keep the old stored count.
			if (Count is uint || Count is ulong)
			{
				currentCount = Count.ToString();
			}


		}

		/// <summary>
		/// To get the Item Count
		/// </summary>
		/// <returns></returns>
		public string GetCount()
		{
			return currentCount;
		}

		string currentCount;
		private void EditBox_Loaded(object sender, RoutedEventArgs e)
		{

			if (EditWhenNew)
			{
				NewEdit();
			}

			// The flag is cleared in both cases, so a later Loaded event does not start editing
			// again.
			EditWhenNew = false;

		}

		private void TextDragEnter(object sender, DragEventArgs e)
		{
			IsDragOver = true;

			// Another album entry dragged over this one is accepted, and Effects stays unchanged.
			if (e.Data.GetDataPresent(typeof(LrdAlbumEditBox) ))
			{
				return;
			}

			if (e.Data.GetDataPresent("FolderItem") || e.Data.GetDataPresent("AssetsFolder"))
			{
				LrdAlbumEditBox b = sender as LrdAlbumEditBox;
				if (b == null)
				{
					return;
				}

				LrdAlbumExpander ex = VirtualTreeTools.FindVisualParent<LrdAlbumExpander>(b);

				//スマートフォルダとインポートフォルダではドラッグ＆ドロップ禁止

				if (ex.IstSmartType || ex.IsImportType)
				{
					e.Effects = DragDropEffects.None;
					e.Handled = true;
				}
			}
			else if (e.Data.GetDataPresent("Assets"))
			{
				// Do Nothing
			}
			else
			{
				// Formats other than the album, folder and "Assets" formats are refused.
				e.Effects = DragDropEffects.None;
				e.Handled = true;

			}

			
		}

		private void TextDragLeave(object sender, DragEventArgs e)
		{
            IsDragOver = false;
		}
	}
}
