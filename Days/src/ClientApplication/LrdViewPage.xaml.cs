/*
 * Code-behind for a view-mode settings page that reads and writes the ViewPageDlg record held by
 * the LrdGlobalData singleton: clips per page, history count and import check, drop frame, zebra
 * settings, audio meter OSD position and size, and the full-screen monitor. The constructor copies
 * stored values into the controls and then attaches the zebra handlers. The load handler restores
 * the OSD marker and size, sets bInit and builds a scaled map of the monitors. Handlers write
 * changes back to the record and call UpdatePreview, which only fires the preview delegate once
 * bInit is set; other delegates pass page, history and monitor choices to the host.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Shapes;

//GUID

//Global定義
using Days.LrdConstant;
using Days.LrdGlobalDataName;

//Common控件
using Days.JalveRio;

//多言語
using Days.Properties;

//Image扱うやつ
using Days.Tools;
using System.Windows.Media;
using System.Windows.Input;
using Microsoft.Win32;
using System.Windows.Interop;
using System.Collections.Generic;
using Days.LrdUtility;


namespace Days.ClientApplication
{
	/// <summary>
	/// 表示モードのUIユニット
	/// </summary>
	public partial class LrdViewPage : UserControl
	{
		#region メンバー変数

		//デリゲート Date Time Counter Setting Modify
		internal SetTheNumberOfPageHandler		SetTheNumberOfPag;
		/// <summary>
		/// Receives the history count to show, which is 0 when the history check is off.
		/// </summary>
		internal SetTheNumberOfPageHandler		SetHistNumber;
		internal UpdatePriverHandle				UpdatePreviewWindow;
		/// <summary>
		/// Called with a monitor's top-left point, or with null when the "same monitor" choice is
		/// made; the second argument is always false here.
		/// </summary>
		internal SetFullScreenPositionHandler	SetFullScreenPosition;

		/// <summary>
		/// The nine OSD position markers, each an Image or an Ellipse; the selected one carries Tag
		/// "YES", and OSDPosition indexes this array.
		/// </summary>
		object[] imge;
		/// <summary>
		/// Gates UpdatePreview; only the load handler sets it, after the OSD position and size have
		/// been restored.
		/// </summary>
		bool bInit = false;
        LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Maps one-based screen ID strings to each screen's top-left bounds; it is rebuilt on each
        /// load.
        /// </summary>
        Dictionary<string, Point> screenDict = new Dictionary<string, Point>();

        /// <summary>
        /// Icons built by the load handler, kept so a click on the grid background can uncheck all
        /// of them.
        /// </summary>
        List<LrdDisplayIcon> dispList = new List<LrdDisplayIcon>();
		#endregion //メンバー変数

		#region コンストラクタ
	
        public LrdViewPage()
		{	
			// This call is required by the designer.
			InitializeComponent();

			// Array order must match the digit in each marker's name, because MouseUp_Select
			// parses that digit as the index.
			imge = new object[] { Pos0 ,Pos1 ,Pos2 ,Pos3 ,Pos4 ,Pos5 ,Pos6 ,Pos7 ,Pos8 };

			// Without a ViewPage record the controls keep their XAML state and no zebra handlers
			// are attached.
			if( GD[LrdGlobalConst.ViewPage] != null )
			{

                LrdGlobalDataName.ViewPageDlg dlg = (LrdGlobalDataName.ViewPageDlg)GD[LrdGlobalConst.ViewPage];

				// Only 10000 through 50000 map to items 0 to 4 (e.g. 30000 selects index 2); any
				// other value leaves the selection unchanged.
				uint Page = dlg.TheNumberOfClipsin1Page;

				//クリップ数
				if( Page == 10000 )
				{
					PageCombbo.SelectedIndex = 0;
				}
				else if( Page == 20000 )
				{
					PageCombbo.SelectedIndex = 1;
				}
                else if (Page == 30000)
				{
					PageCombbo.SelectedIndex = 2;
				}
                else if (Page == 40000)
				{
					PageCombbo.SelectedIndex = 3;
				}
                else if (Page == 50000)
				{
					PageCombbo.SelectedIndex = 4;
				}

				//History
				uint Count = dlg.TheNumberOfHistory;
                // 5, 10 and 20 map to items 0, 1 and 2; other counts leave the combo unchanged.
                if (Count == 5)
				{
					histCombbo.SelectedIndex = 0;
				}
                else if (Count == 10)
				{
					histCombbo.SelectedIndex = 1;
				}
                else if (Count == 20)
				{
					histCombbo.SelectedIndex = 2;
				}

				//HistoryCheck
                bool Check = dlg.ImpotrHistoryCheck;

				DispCheck.IsChecked = Check;
                // Index 1 is chosen when bDropFrame is true and index 0 otherwise.
                dropframeCombbo.SelectedIndex = dlg.bDropFrame ? 1 : 0;


                List<Point> screens = ScreenClass.ListUpScreen();
                // With a single screen both monitor rows collapse to zero height; the load handler
                // also skips building the monitor map in this case.
                if (screens.Count == 1)
                {
                    DisplayPositionStringRow.Height = new GridLength(0, GridUnitType.Pixel);
                    DisplayPositionSettingRow.Height = new GridLength(0, GridUnitType.Pixel);
                }

				checkEnableZebra.IsChecked = dlg.bShowZebra;
				// Handlers are attached after IsChecked is set, so restoring the stored value does
				// not write it back. Checked and Unchecked share one handler.
				checkEnableZebra.Checked += new RoutedEventHandler(checkEnableZebra_Checked);
				checkEnableZebra.Unchecked += new RoutedEventHandler(checkEnableZebra_Checked);

				textZebraOver.Text = dlg.nZebraOver.ToString();
				// The text is set before the handler is attached, so loading the value triggers no
				// write-back.
				textZebraOver.TextChanged += new TextChangedEventHandler(textZebraOverUnder_TextChanged);

				textZebraUnder.Text = dlg.nZebraUnder.ToString();
				textZebraUnder.TextChanged += new TextChangedEventHandler(textZebraOverUnder_TextChanged);

                // The same four colour and label pairs serve both the over and the under combo.
                var zebraColors = new Tuple<Color, string>[] { 
                    new Tuple<Color, string>(System.Windows.Media.Colors.White, Days.Properties.Resources.RES_v06_strColorWhite), 
                    new Tuple<Color, string>(System.Windows.Media.Colors.Red, Days.Properties.Resources.RES_v06_strColorRed),
                    new Tuple<Color, string>(System.Windows.Media.Colors.Blue, Days.Properties.Resources.RES_v06_strColorBlue),
                    new Tuple<Color, string>(System.Windows.Media.Colors.Yellow, Days.Properties.Resources.RES_v06_strColorYellow)
                    };


                // The stored colour selects the matching entry; if no entry matches, nothing is
                // selected.
                this.InitComboBoxItems<Color>(this.comboZebraOverColor, dlg.clrZebraOver, zebraColors);
                this.InitComboBoxItems<Color>(this.comboZebrUnderColor, dlg.clrZebraUnder, zebraColors);
				
            }
		}

		void UpdatePreview()
		{
			// Before loading finishes, or with no delegate set, changes are stored but no preview
			// refresh is requested.
			if( UpdatePreviewWindow != null && bInit )
				UpdatePreviewWindow( null );
		}

		void textZebraOverUnder_TextChanged(object sender, TextChangedEventArgs e)
		{
			TextBox tb = sender as TextBox;
			if (tb != null)
			{
				// A null result means the text did not parse, and then nothing is stored or
				// refreshed.
				var value = LrdTextBox.Parse2Int32(tb.Text);
				if (value != null)
				{
					var vpd = (LrdGlobalDataName.ViewPageDlg)GD[LrdGlobalConst.ViewPage];
					if (vpd != null)
					{
						// Both zebra text boxes share this handler, so the sender decides which
						// threshold is written.
						if (sender.Equals(this.textZebraOver))
						{
							vpd.nZebraOver = value.Value;
						}
						else if (sender.Equals(this.textZebraUnder))
						{
							vpd.nZebraUnder = value.Value;
						}
						this.UpdatePreview();
					}
				}
			}
		}

		void checkEnableZebra_Checked(object sender, RoutedEventArgs e)
		{
            if (this.checkEnableZebra.Equals(sender))
			{
                var vpd = (LrdGlobalDataName.ViewPageDlg)GD[LrdGlobalConst.ViewPage];
				if (vpd != null)
				{
					// Checked and Unchecked both arrive here, so the new state is read from the
					// control rather than from the event.
					vpd.bShowZebra = this.checkEnableZebra.IsChecked.Value;
					this.UpdatePreview();
				}
			}
		}

		/// <summary>
		/// ComboBoxへの各種初期化
		/// </summary>
		void InitComboBoxItems<T>(ComboBox box, T key, Tuple<T, string>[] tups)
		{
			if (box == null)
				return;

			// The selection handler is subscribed only on a call that finds the box empty. Later
			// calls refill the box without subscribing it again.
			if (box.Items.IsEmpty)
			{
				box.SelectionChanged += new SelectionChangedEventHandler(box_SelectionChanged);
			}
			else
			{
				foreach (var item in box.Items)
				{
					// Existing item containers are realigned before the items are cleared.
					var lbi = box.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
					if (lbi != null)
					{
						lbi.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
						lbi.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
						lbi.VerticalAlignment = System.Windows.VerticalAlignment.Center;
						lbi.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
					}
				}
				box.Items.Clear();
			}

			foreach (var kvp in tups)
			{
				// Each entry pairs a key with its label; a later entry whose key equals the stored
				// key replaces the earlier selection.
				var cbi = new Days.Tools.LrdComboBoxItem(kvp.Item1, kvp.Item2);
				box.Items.Add(cbi);
				if (kvp.Item1.Equals(key))
				{
					// If the handler is already attached, this selection raises SelectionChanged
					// and writes the same colour back.
					box.SelectedItem = cbi;
				}
			}
		}
		/// <summary>
		/// 選択変更状態の監視
		/// </summary>
		/// <param name="sender">選択変更を行ったComboBoxControl</param>
		/// <param name="e">情報</param>
		void box_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (sender == null)
				return;

            var vpd = (LrdGlobalDataName.ViewPageDlg)GD[LrdGlobalConst.ViewPage];
			if (vpd == null)
				return;

			var cb = sender as System.Windows.Controls.ComboBox;
			if (cb == null)
				return;

			var cbi = cb.SelectedItem as LrdComboBoxItem;
			// Only entries whose key is a Color are accepted; anything else is ignored.
			if (cbi == null || !(cbi.Key is Color))
				return;

            // The sender picks which zebra colour is written; any other combo returns without a
            // preview refresh.
            if (sender.Equals(this.comboZebraOverColor))
			{
				vpd.clrZebraOver = (Color)cbi.Key;
			}
            else if (sender.Equals(this.comboZebrUnderColor))
			{
				vpd.clrZebraUnder = (Color)cbi.Key;
			}
            else
				return;

			this.UpdatePreview();
		}


		
		#endregion //コンストラクタ

		#region プライベートメソッド

        private void ViewSetting_loaded(object sender, RoutedEventArgs e)
        {
            if (GD[LrdGlobalConst.ViewPage] != null)
            {
                if (((ViewPageDlg)GD[LrdGlobalConst.ViewPage]).bDisplayAudioLevelOSD)
                {
                    this.DisplayAudioMeterCheck.IsChecked = true;
                }
                // OSDPosition is used directly as an index into imge, and the marker found there
                // is tagged "YES" whether it is an Image or an Ellipse.
                int position = ((ViewPageDlg)GD[LrdGlobalConst.ViewPage]).OSDPosition;
                var image = imge[position] as System.Windows.Controls.Image;
                Ellipse elp;
                if (image != null)
                {
                    image.Tag = "YES";
                }
                else
                {
                    elp = imge[position] as Ellipse;
                    if (elp != null)
                    {
                        elp.Tag = "YES";
                    }
                }

                int size = ((ViewPageDlg)GD[LrdGlobalConst.ViewPage]).OSDSize;
                // OSDSize is used directly as the combo index.
                DisplayAudioMeterSizeCombobox.SelectedIndex = size;

                // bInit is set before the multi-monitor check, so preview updates work even when
                // the method returns early.
                bInit = true;

                // ScreenPositionが指定できるか
                List<Point> screens = ScreenClass.ListUpScreen();
                if( screens.Count == 1 )
                {
                    return;
                }

                Int32 anInt = 0;
                // Screen bounds come from Windows Forms in screen pixels.
                System.Windows.Forms.Screen[] screenArray = System.Windows.Forms.Screen.AllScreens;

                // 仮想画面のサイズ
                int left = screenArray.Min(p => p.Bounds.X);
                int right = screenArray.Max(p => p.Bounds.X + p.Bounds.Width);
                int top = screenArray.Min(p => p.Bounds.Y);
                int bottom = screenArray.Max(p => p.Bounds.Y + p.Bounds.Height);
                Size vsScreenSize = new Size(right - left, bottom - top);

                // 表示領域のキャンバス
                Canvas reNewPanel = new Canvas();
                // Width is scaled by 1/10 and then by 9/16, and height by 1/10. In the example the
                // canvas is 216 by 108.
                reNewPanel.Width = (vsScreenSize.Width / 10) * 9 / 16;
                reNewPanel.Height = vsScreenSize.Height / 10;

                // Stays -1 unless a screen's top-left matches the stored full-screen position.
                int thisMonitor = -1;                       //このアプリのモニター(1 base)

                LayoutSetting ls = (LayoutSetting)GD[LrdGlobalConst.LayoutSetting];
                LrdDisplayIcon lrdareaicon = null;

                dispList.Clear();
                screenDict.Clear();
                foreach (System.Windows.Forms.Screen scrn in screenArray)
                {
                    // スクリーン画像を配置するキャンバス
                    LrdDisplayIcon icon = new LrdDisplayIcon();
                    dispList.Add(icon);

                    Canvas.SetTop(icon, (scrn.Bounds.Y - top) / 10);
                    // Positions and sizes use integer arithmetic with the same scale. The
                    // right-hand screen in the example sits at left 108 with width 108.
                    Canvas.SetLeft(icon, ((scrn.Bounds.X - left) / 10) * 9 / 16);
                    icon.Width = scrn.Bounds.Width / 10 * 9 / 16;
                    icon.Height = scrn.Bounds.Height / 10;

                    // IDs run "1", "2", … in AllScreens order. Each icon gets SelectionScreen as
                    // its selection callback.
                    icon.ID = (anInt + 1).ToString();
                    icon.selectionScreen = SelectionScreen;
                    icon.SetScreenText((anInt + 1) + ". " + scrn.Bounds.Width + "x" + scrn.Bounds.Height);

                    reNewPanel.Children.Add(icon);

                    // Keys stay unique because both collections were cleared before the loop.
                    screenDict.Add((anInt + 1).ToString(), new Point(scrn.Bounds.X, scrn.Bounds.Y));

                    // A monitor counts as current only when its top-left equals the stored
                    // position exactly.
                    if (scrn.Bounds.X == ls.FullScreenPositionX)
                    {
                        if (scrn.Bounds.Y == ls.FullScreenPositionY)
                        {
                            thisMonitor = anInt + 1;
                            lrdareaicon = icon;
                        }
                    }

                    anInt++;
                }

                DisplayPositionSettingView.Child = reNewPanel;

                // A stored position of (10,10), or no matching monitor, is shown as "same
                // monitor", and no icon is checked.
                if ((ls.FullScreenPositionX == 10 && ls.FullScreenPositionY == 10) || thisMonitor == -1)
                {
                    PreviewPositionString.Text = Days.Properties.Resources.RES_v03_strSameMonitor;
                }
                else
                {
                    PreviewPositionString.Text = Days.Properties.Resources.RES_v03_strMonitor + " : " + thisMonitor.ToString();
                    // チェック表示
                    if (lrdareaicon != null)
                    {
                        lrdareaicon.Check();
                    }
                }
            }
        }

        private void SelectionScreen(string sel)
        {
            try
            {
                // Empty IDs and IDs missing from screenDict are ignored.
                if (string.IsNullOrEmpty(sel))
                {
                    return;
                }

                bool containFlg = screenDict.ContainsKey(sel);
                if (!containFlg)
                {
                    return;
                }

                // Every other icon is unchecked; the checked state of the chosen icon is not set
                // here.
                var items = ((Canvas)DisplayPositionSettingView.Child).Children.OfType<LrdDisplayIcon>();
                foreach (LrdDisplayIcon dispIcon in items)
                {
                    if (dispIcon.ID != sel)
                    {
                        dispIcon.UnCheck();
                    }
                }

                if (SetFullScreenPosition != null)
                {
                    // The chosen monitor's top-left point is passed to the host.
                    SetFullScreenPosition(screenDict[sel], false);
                }

                PreviewPositionString.Text = Days.Properties.Resources.RES_v03_strMonitor + " : " + sel;

                // The owning window is activated again after the choice.
                var parent = VirtualTreeTools.FindVisualParent<Window>(this);
                if (parent != null)
                    parent.Activate();
            }
            catch (InvalidCastException) { }
            catch (NullReferenceException) { }
        }

		#endregion //プライベート関数

		#region コールバック関数

        /// <summary>
        /// １画面表示クリップ数の選択変更状態の監視
        /// </summary>
        protected void PageCount_selectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added item is read, and its Tag string is parsed as the clip count.
            ComboBoxItem cmbItem = e.AddedItems[0] as ComboBoxItem;
            if (cmbItem == null)
            {
                return;
            }

            int Myitem = int.Parse((string)cmbItem.Tag);

            if (SetTheNumberOfPag != null)
            {
                // The host is notified before the record is updated, which is the reverse of the
                // order in HistCount_selectionChanged.
                SetTheNumberOfPag(Myitem);
            }

            ((LrdGlobalDataName.ViewPageDlg)GD[LrdGlobalConst.ViewPage]).TheNumberOfClipsin1Page = (uint)Myitem;
        }

        /// <summary>
        /// 履歴チェック状態の監視
        /// </summary>
        protected void HistCheck( object sender, RoutedEventArgs e )
        {   
            LrdGlobalDataName.ViewPageDlg dlg = (LrdGlobalDataName.ViewPageDlg)GD[LrdGlobalConst.ViewPage];
           
			// An indeterminate check is stored as true, yet the count below treats it as off and
			// sends 0.
			dlg.ImpotrHistoryCheck = DispCheck.IsChecked ?? true;

			int Count = 0;
            if (DispCheck.IsChecked ?? false)
            {
                // When the check is on, the stored history count is sent; otherwise 0 is sent.
                Count = (int)((LrdGlobalDataName.ViewPageDlg)GD[LrdGlobalConst.ViewPage]).TheNumberOfHistory;
            }

            if (SetHistNumber != null)
            {
                SetHistNumber(Count);
            }
        }

        /// <summary>
        /// 履歴数
        /// </summary>
        protected void HistCount_selectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem cmbItem = e.AddedItems[0] as ComboBoxItem;
            if (cmbItem == null)
            {
                return;
            }

            // The record is updated first, then the host is notified with the same count.
            int Myitem = int.Parse((string)cmbItem.Tag);

            ((LrdGlobalDataName.ViewPageDlg)GD[LrdGlobalConst.ViewPage]).TheNumberOfHistory = (uint)Myitem;

            if (SetHistNumber != null)
            {
                SetHistNumber(Myitem);
            }
        }


        private void dropframeCombbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem cmbItem = e.AddedItems[0] as ComboBoxItem;
            if (cmbItem == null)
            {
                return;
            }

            // bool.Parse requires the Tag to be "True" or "False", in any letter case.
            bool Myitem = bool.Parse((string)cmbItem.Tag);

            ((LrdGlobalDataName.ViewPageDlg)GD[LrdGlobalConst.ViewPage]).bDropFrame = Myitem;

            UpdatePreview();
        }
        /// <summary>
        /// Stores the OSD audio meter flag from the checkbox and refreshes the preview.
        /// </summary>
        private void DisplayOSD_click(object sender, RoutedEventArgs e)
		{
            ((LrdGlobalDataName.ViewPageDlg)GD[LrdGlobalConst.ViewPage]).bDisplayAudioLevelOSD = this.DisplayAudioMeterCheck.IsChecked.Value;
			this.UpdatePreview();
		}

		private void DisplayAudioMeterCombo_selectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBoxItem cmbItem = e.AddedItems[0] as ComboBoxItem;
			if (cmbItem == null)
			{
				return;
			}
			// The item Tag is parsed as the OSD size index, which the load handler uses as the
			// combo index.
			int Myitem = int.Parse((string)cmbItem.Tag);
			((LrdGlobalDataName.ViewPageDlg)GD[LrdGlobalConst.ViewPage]).OSDSize = Myitem;
			this.UpdatePreview();
		}

		private void MouseUp_Select(object sender, RoutedEventArgs e)
		{
			try
			{
				var image = sender as Image;
				if (image != null)
				{
					// Any Image and any Ellipse tagged "YES" are cleared before the sender is
					// tagged, so at most one marker of each kind stays selected.
					object find = imge.FirstOrDefault(p =>
					{
						var img = p as Image;
						return img != null && img.Tag as string == "YES";
					});
					if (find != null)
					{
						(find as Image).Tag = string.Empty;
					}
					Object find1 = imge.FirstOrDefault(p =>
					{
						var e1 = p as Ellipse;
						return e1 != null && e1.Tag as string == "YES";
					});
					if (find1 != null)
					{
						(find1 as Ellipse).Tag = string.Empty;
					}
					image.Tag = "YES";
					// The fourth character of the name is the position digit: for example "Pos3"
					// gives 3, which matches its index in imge.
					int position = int.Parse(image.Name.Substring(3, 1));
					((LrdGlobalDataName.ViewPageDlg)GD[LrdGlobalConst.ViewPage]).OSDPosition = position;
					this.UpdatePreview();
				}
				else
				{
					// An Ellipse follows the same steps as an Image.
					Ellipse elp = sender as Ellipse;
					if (elp != null)
					{
						Object find = imge.FirstOrDefault(p =>
						 {
							 var img = p as Image;
							 return img != null && img.Tag as string == "YES";
						 });
						if (find != null)
						{
							(find as Image).Tag = string.Empty;
						}
						Object find1 = imge.FirstOrDefault(p =>
						  {
							  var e1 = p as Ellipse;
							  return e1 != null && e1.Tag as string == "YES";
						  });
						if (find1 != null)
						{
							(find1 as Ellipse).Tag = string.Empty;
						}
						elp.Tag = "YES";
						int position = int.Parse(elp.Name.Substring(3, 1));
						((LrdGlobalDataName.ViewPageDlg)GD[LrdGlobalConst.ViewPage]).OSDPosition = position;
						this.UpdatePreview();
					}
				}
			}
			catch (System.ApplicationException)
			{
			}
		}

		/// <summary>
		/// A click on the grid background clears the monitor choice: the host gets null, every icon
		/// is unchecked and "same monitor" is shown.
		/// </summary>
		private void DisplayPositionSettingGrid_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (SetFullScreenPosition != null)
			{
				SetFullScreenPosition(null, false);
			}

			dispList.ForEach(p =>
			{
				p.UnCheck();				
			});

			PreviewPositionString.Text = Days.Properties.Resources.RES_v03_strSameMonitor;
		}
		#endregion //コールバック関数
    }
}
