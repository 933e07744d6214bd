/*
 * Lets the user edit general settings (display language, hiding, poster frame, still-image format,
 * quality, capture field and filtering, and display mode). Each change is written straight into
 * the shared GenericPageDlg and LayoutSetting objects held by the LrdGlobalData singleton.
 * Initialize builds the language list from culture folders beside the executable and loads the
 * stored values into the controls. Only then does it attach the language and display-mode
 * handlers, so loading does not re-apply them. The still-image combo boxes share one builder and
 * one selection handler, and a language change rebuilds them so their localized captions follow.
 */
using System;
using Application = System.Windows.Application;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Days.LrdConstant;
using Days.LrdUtility;
using Microsoft.Win32;
using Days.LrdGlobalDataName;
using Days.Tools;
using Days.JalveRio;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdSettingsGeneralPage.xaml の相互作用ロジック
    /// </summary>
    public partial class GeneralPage : UserControl
    {
        #region delegate
        internal delegate void UpdateThumbnailView();
        internal delegate void UpdateCountHandler(uint flg);
        #endregion

        /// <summary>
        /// Optional callbacks set by the page's owner; both hiding handlers check them for null
        /// before calling, so leaving them unset just skips the notification.
        /// </summary>
        internal UpdateThumbnailView UpdateViewForChangeSetting2 = null;
        internal UpdateCountHandler UpdateCount = null;

        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Maps each language's display name, read from that culture's own resources, to its
        /// culture name; the keys are what cbLanguage shows, so the map turns a selection back into
        /// a culture name.
        /// </summary>
        private Dictionary<string, string> cbCultureName = new Dictionary<string, string>();

        private string strName = Properties.Resources.RES_strApplication;

        #region construct
        public GeneralPage()
        {
            InitializeComponent();
            Initialize();
        }

        ~GeneralPage()
        {
        }
        #endregion



        #region private method
        private void Initialize()
        {
            // English is added before the folder scan, so it is listed even when no en-US resource
            // folder exists.
            cbCultureName.Add(
                Properties.Resources.ResourceManager.GetString("RES_v02_strDisplayLanguage", CultureInfo.GetCultureInfo("en-US")),
                "en-US"
                );
            cbLanguage.Items.Clear();

            // Application 直下に存在するアプリケーションリソースフォルダから言語情報を構築
            var arrCultures = Directory.GetDirectories(LrdFileOperation.GetApplicationPath(), "??-????");
            foreach (var cultureFullName in arrCultures)
            {
                DirectoryInfo dirInfo = new DirectoryInfo(cultureFullName);
                string cultureName = dirInfo.Name;
                try
                {
                    string uiCultureName = Properties.Resources.ResourceManager.GetString(
                        "RES_v02_strDisplayLanguage", CultureInfo.GetCultureInfo(cultureName));

                    if (true == cbCultureName.ContainsKey(cultureName))
                        continue;

                    cbCultureName.Add(uiCultureName, cultureName);
                }
                catch (ArgumentException) { }
                catch (InvalidOperationException) { }
                catch (System.Resources.MissingManifestResourceException) { }
                catch (System.Resources.MissingSatelliteAssemblyException) { }
            }
            // コンボボックスアイテムを構築
            foreach (KeyValuePair<string, string> uiCultureName in cbCultureName)
            {
                cbLanguage.Items.Add(uiCultureName.Key);
            }

            GenericPageDlg gpDlg = GD[LrdGlobalConst.GenericPage] as GenericPageDlg;

            bool bNonDisplay = gpDlg.bNonDisplay;
            string strLanguage = gpDlg.strLanguage;
            bool bEnablePosterFrame = gpDlg.bEnablePosterFrame;
            int nPosterFrame = gpDlg.nPosterFrame;

            ckNonDisplay.IsChecked = bNonDisplay;
            
            // The handlers are attached before IsChecked is set, so loading a true value raises
            // Checked and writes the same value back to the shared settings.
            this.ckPosterFrame.Checked += this.ckPosterFrame_ChangeChecked;
            this.ckPosterFrame.Unchecked += this.ckPosterFrame_ChangeChecked;
            this.ckPosterFrame.IsChecked = bEnablePosterFrame;

            // The text is set before TextChanged is attached, so loading the stored number does
            // not write it back.
            this.tbPosterFrame.Text = nPosterFrame.ToString();
            this.tbPosterFrame.TextChanged += this.tbPosterFrame_TextChanged;
            this.tbPosterFrame.ContextMenu = null;



            // 現在使用している言語を求める
            try
            {
                // Only validates the stored name; an unknown culture falls back to the current UI
                // culture.
                CultureInfo.GetCultureInfo(strLanguage);
            }
            catch (CultureNotFoundException)
            {
                strLanguage = CultureInfo.CurrentUICulture.Name;
            }
            // The combo box holds display names, so the culture name is turned into its display
            // text to select the matching entry.
            string strCurrentLanguage = GetLanguageName(strLanguage);

            // The selection is made before the handler is attached, so opening the page does not
            // call ChangeCulture.
            cbLanguage.SelectedItem = strCurrentLanguage;
            cbLanguage.SelectionChanged += this.OnSelectionChangedLanguage;

            LayoutSetting lsDlg;
            // Display-mode index 0 stands for no stored TabletMode, 2 for true and 1 for false;
            // OnSelectionChangedDisplayMode reverses this mapping. Without a LayoutSetting the box
            // keeps its initial selection.
            if ((GD[LrdGlobalConst.LayoutSetting] as Object) != null)
            {
                lsDlg = GD[LrdGlobalConst.LayoutSetting] as LayoutSetting;
                if (lsDlg.TabletMode == null)
                {
                    cbDisplayMode.SelectedIndex = 0;
                }
                else
                {
                    var tabletMode = lsDlg.TabletMode;
                    if (true == tabletMode && tabletMode != null)
                    {
                        cbDisplayMode.SelectedIndex = 2;
                    }
                    else
                    {
                        cbDisplayMode.SelectedIndex = 1;
                    }
                }
            }
            cbDisplayMode.SelectionChanged += this.OnSelectionChangedDisplayMode;
            InitStillComboBoxes();
        }

        /// <summary>
        /// Stores the poster-frame number only when the text parses as an int; other text leaves
        /// the stored value unchanged.
        /// </summary>
        private void tbPosterFrame_TextChanged(Object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            if ((Object)tb != null)
            {
                int? tm = LrdTextBox.Parse2Int32(tb.Text);
                if (tm.HasValue)
                {
                    GenericPageDlg gpDlg = (GenericPageDlg)GD[LrdGlobalConst.GenericPage];
                    gpDlg.nPosterFrame = tm.Value;
                }
            }
        }

        private void ckPosterFrame_ChangeChecked(Object sender, RoutedEventArgs e)
        {
            var ck = sender as CheckBox;
            if ((Object)ck != null)
            {
                GenericPageDlg gpdlg = (GenericPageDlg)GD[LrdGlobalConst.GenericPage];
                gpdlg.bEnablePosterFrame = (bool)ck.IsChecked;
            }
        }

        /// <summary>
        /// Runs at load and again after a language change; each Init call reselects the value
        /// stored in the shared settings.
        /// </summary>
        private void InitStillComboBoxes()
        {
            // サムネールのタイプを還元
            var nPageData = GD[LrdGlobalConst.GenericPage] as GenericPageDlg;

            LrdConstant.StillType stillType = nPageData.stillType;
            int stillQuality = nPageData.nStillQuality;
            LrdConstant.CaptureField stillCaptureField = nPageData.stillCaptureField;
            LrdConstant.Filtering stillFiltering = nPageData.stillFiltering;

            InitStillFormat(stillType);
            InitStillQuality(stillQuality);
            InitCaptureField(stillCaptureField);
            InitFiltering(stillFiltering);
        }
        /// <summary>
        /// Fills box with one LrdComboBoxItem per key and caption pair and selects the pair whose
        /// key equals key. The shared handler is attached only while the box is empty, which is on
        /// the first call, so a rebuild does not attach it twice. It is attached before the items
        /// are added, so selecting the stored item raises it, which writes the value back and sets
        /// the enabled state of the dependent controls.
        /// </summary>
        private void InitStillComboBoxItems<T>(ComboBox box, T key, Tuple<T, string>[] tups)
        {
            if (box.Items.IsEmpty == true)
            {
                box.SelectionChanged += new SelectionChangedEventHandler(this.cbStillSetting_SelectionChanged);
            }
            else
            {
                foreach (Object item in box.Items)
                {
                    ListBoxItem boxItem = box.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                    if ((Object)boxItem != null)
                    {
                        boxItem.HorizontalAlignment = HorizontalAlignment.Left;
                        boxItem.HorizontalContentAlignment = HorizontalAlignment.Left;
                        boxItem.VerticalAlignment = VerticalAlignment.Center;
                        boxItem.VerticalContentAlignment = VerticalAlignment.Center;

                    }
                }

                box.Items.Clear();
            }

            foreach (Tuple<T, string> tup in tups)
            {
                LrdComboBoxItem lrdBoxItem = new LrdComboBoxItem(tup.Item1, tup.Item2);
                box.Items.Add(lrdBoxItem);
                if (tup.Item1.Equals(key) == true)
                {
                    box.SelectedItem = lrdBoxItem;
                }
            }
        }
        private void InitStillFormat(LrdConstant.StillType type)
        {
            // These captions are fixed English text, unlike the capture-field and filtering
            // captions, which come from resources.
            var tuples = new[] {
                new Tuple<StillType, String>(StillType.StillTypeBitmap, "Bitmap Files (*.bmp)"),
                new Tuple<StillType, String>(StillType.StillTypeJpeg, "JPEG Files (*.jpg)"),
                new Tuple<StillType, String>(StillType.StillTypeTiff, "TIFF Files (*.tiff)"),
                new Tuple<StillType, String>(StillType.StillTypeGif, "GIF Files (*.gif)"),
                new Tuple<StillType, String>(StillType.StillTypePng, "PNG Files (*.png)"),
            };

            this.InitStillComboBoxItems(cbExtention, type, tuples);
        }
        private void InitStillQuality(int quality)
        {
            this.slQuality.SmallChange = 1;
            this.slQuality.LargeChange = 10;

            this.slQuality.Minimum = 1;
            this.slQuality.Maximum = 100;

            // Minimum and Maximum are set first so the clamp can use them; a stored 0 shows as 1
            // and 150 as 100.
            this.slQuality.Value = Math.Max(this.slQuality.Minimum, Math.Min((double)quality, this.slQuality.Maximum));
        }
        /// <summary>
        /// Snaps the slider to the nearest SmallChange step above Minimum and stores the whole
        /// number. With Minimum 1 and SmallChange 1, a value of 42.6 gives Round(41.6) = 42, and 42
        /// × 1 + 1 = 43. Setting Value raises this handler again, which then finds the value on a
        /// step and only stores it.
        /// </summary>
        void slQuality_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var slider = sender as Slider;
            if ((Object)slider != null)
            {
                double closestTickValue = Math.Round((slider.Value - slider.Minimum) / slider.SmallChange) * slider.SmallChange + slider.Minimum;
                if (slider.Value != closestTickValue)
                {
                    slider.Value = closestTickValue;
                }

                GenericPageDlg gpDlg = (GenericPageDlg)GD[LrdGlobalConst.GenericPage];
                gpDlg.nStillQuality = (int)(slider.Value);
            }
        }
        private void InitCaptureField(LrdConstant.CaptureField field)
        {
            var tuples = new[] {
                new Tuple<CaptureField, String>(CaptureField.CaptureFieldFrame, Properties.Resources.RES_v05_strFrame),
                new Tuple<CaptureField, String>(CaptureField.CaptureFieldEven, Properties.Resources.RES_v05_strEvenField),
                new Tuple<CaptureField, String>(CaptureField.CaptureFieldOdd, Properties.Resources.RES_v05_strOddField),
            };

            this.InitStillComboBoxItems(cbCaptureField, field, tuples);
        }
        private void InitFiltering(LrdConstant.Filtering filter)
        {
            var tuples = new[] {
                new Tuple<Filtering, String>(Filtering.FilteringNone, Properties.Resources.RES_v05_strFilteringNone),
                new Tuple<Filtering, String>(Filtering.FilteringMotion, Properties.Resources.RES_v05_strFilteringMotion),
                new Tuple<Filtering, String>(Filtering.FilteringAll, Properties.Resources.RES_v05_strFilteringAll),
            };

            this.InitStillComboBoxItems(cbFiltering, filter, tuples);
        }
        /// <summary>
        /// One handler serves all three still-image boxes; the type of the selected item's key
        /// decides which setting is written.
        /// </summary>
        private void cbStillSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var box = sender as ComboBox;
            if ((Object)box != null)
            {
                var boxItem = box.SelectedItem as LrdComboBoxItem;
                if ((Object)boxItem != null)
                {
                    if (boxItem.Key is LrdConstant.StillType)
                    {
                        StillType type = (StillType)(boxItem.Key);
                        GenericPageDlg gpDlg = (GenericPageDlg)GD[LrdGlobalConst.GenericPage];
                        gpDlg.stillType = type;

                        // Quality applies only to JPEG, so the slider and its panel are enabled
                        // only for that format.
                        var flag = type == StillType.StillTypeJpeg;
                        this.slQuality.IsEnabled = flag;
                        this.spQuality.IsEnabled = flag;
                    }
                    else if (boxItem.Key is LrdConstant.CaptureField)
                    {
                        var field = (CaptureField)(boxItem.Key);
                        GenericPageDlg gpDlg = (GenericPageDlg)GD[LrdGlobalConst.GenericPage];
                        gpDlg.stillCaptureField = field;

                        // A full frame disables filtering; the even or odd field enables it.
                        var flag = (field == CaptureField.CaptureFieldFrame) ? false : true;
                        this.lbFiltering.IsEnabled = flag;
                        this.cbFiltering.IsEnabled = flag;
                    }
                    else if (boxItem.Key is LrdConstant.Filtering)
                    {
                        GenericPageDlg gpDlg = (GenericPageDlg)GD[LrdGlobalConst.GenericPage];
                        gpDlg.stillFiltering = (Filtering)(boxItem.Key);
                    }
                }
            }
        }


        /// <summary>
        /// Turns the chosen display name back into a culture name, switches the culture, stores the
        /// name, and then rebuilds the still-image boxes so their resource captions use the new
        /// language.
        /// </summary>
        private void OnSelectionChangedLanguage(Object sender, SelectionChangedEventArgs e)
        {
            string cultureName = cbLanguage.SelectedItem as string;
            string uiCultureName = GetCultureName(cultureName);
            CultureInfo uiCultureInfo = CultureInfo.GetCultureInfo(uiCultureName);

            // Culture を変更
            CultureResources.ChangeCulture(uiCultureInfo);

            // 変更した言語情報を globalData に反映
            GenericPageDlg gpDlg = (GenericPageDlg)GD[LrdGlobalConst.GenericPage];
            gpDlg.strLanguage = uiCultureName;
            this.InitStillComboBoxes();
        }

        /// <summary>
        /// Reads the display-language string from the given culture's resources; null gives an
        /// empty string, which matches no item.
        /// </summary>
        private string GetLanguageName(string strCultureName)
        {
            if (strCultureName != null)
            {
                string cultureName = Properties.Resources.ResourceManager.GetString("RES_v02_strDisplayLanguage",
                    CultureInfo.GetCultureInfo(strCultureName));
                return cultureName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reverses GetLanguageName through cbCultureName; a null or unknown name gives an empty
        /// string.
        /// </summary>
        private string GetCultureName(string strLanguageName)
        {
            return (strLanguageName != null && cbCultureName.ContainsKey(strLanguageName))
                ? cbCultureName[strLanguageName] : "";
        }
        #endregion

        #region private method(common)
        /// <summary>
        /// Removes the application's value from the current user's Run key, which Windows reads to
        /// start programs at sign-in. CreateSubKey opens the key or creates it, and DeleteValue
        /// with false does not throw when the value is absent. The listed registry errors are
        /// swallowed.
        /// </summary>
        static internal void Delete_Resident()
        {
            try
            {
                using (RegistryKey isKey = Registry.CurrentUser.CreateSubKey(
                    @"Software\Microsoft\Windows\CurrentVersion\Run\"))
                {
                    isKey.DeleteValue(Properties.Resources.RES_strApplication, false);
                }
            }
            catch (ArgumentNullException) { }
            catch (UnauthorizedAccessException) { }
            catch (System.Security.SecurityException) { }
            catch (System.IO.IOException) { }
        }
        #endregion

        #region UI event handler
        /// <summary>
        /// Marks the view as hidden, ticks the matching menu item when the main window is a
        /// MainWindow, and then calls the owner's callbacks if they are set. The unchecked handler
        /// does the same with false and passes the same flag to UpdateCount.
        /// </summary>
        private void Button_Checked_NonDisplay(object sender, RoutedEventArgs e)
        {
            GenericPageDlg gpDlg = (GenericPageDlg)GD[LrdGlobalConst.GenericPage];
            gpDlg.bNonDisplay = true;
            if ((Object)Application.Current != null)
            {
                MainWindow mw = Application.Current.MainWindow as MainWindow;
                if ((Object)mw != null)
                {
                    mw.MenuDisplay.IsChecked = true;
                }
            }

            if (null != UpdateViewForChangeSetting2)
            {
                UpdateViewForChangeSetting2();
            }

            if (null != UpdateCount)
                UpdateCount(223u);
        }

        private void Button_Unchecked_NonDisplay(object sender, RoutedEventArgs e)
        {
            GenericPageDlg gpDlg = (GenericPageDlg)GD[LrdGlobalConst.GenericPage];
            gpDlg.bNonDisplay = false;
            if ((Object)Application.Current != null)
            {
                MainWindow mw = Application.Current.MainWindow as MainWindow;
                if ((Object)mw != null)
                {
                    mw.MenuDisplay.IsChecked = false;
                }
            }

            if (null != UpdateViewForChangeSetting2)
            {
                UpdateViewForChangeSetting2();
            }
            if (null != UpdateCount)
                UpdateCount(223u);
        }
        #endregion

        /// <summary>
        /// The keyboard resource flag is reset to false first and is set true only in the automatic
        /// case. Index 0 clears TabletMode and detects the mode. Index 2 stores true and passes
        /// false to SetSlateClamshellType, and any other index stores false and passes true.
        /// Nothing happens without an application, a LayoutSetting and a MainWindow.
        /// </summary>
        private void OnSelectionChangedDisplayMode(Object sender, SelectionChangedEventArgs e)
        {
            if ((Object)Application.Current != null && (GD[LrdGlobalConst.LayoutSetting] as Object) != null)
            {
                MainWindow mw = Application.Current.MainWindow as MainWindow;
                if ((Object)mw != null)
                {
                    LayoutSetting lsDlg = GD[LrdGlobalConst.LayoutSetting] as LayoutSetting;
                    Application.Current.Resources["bool_touchOpenKeybord_exist"] = false;
                    if (0 == cbDisplayMode.SelectedIndex)
                    {
                        lsDlg.TabletMode = null;

                        // Without a digitizer (SM_DIGITIZER is 0) the argument stays true. With
                        // one, a SM_CONVERTABLESLATEMODE of 0, which Windows reports in slate
                        // mode, sets the keyboard flag and passes false, as index 2 does;
                        // otherwise the argument is true, as for index 1.
                        bool tabletMode = true;
                        int isMultiTouchEnabled = NativeMethods.GetSystemMetrics(
                            (int)SystemMetrics.SM_DIGITIZER);
                        if (0 != isMultiTouchEnabled)
                        {
                            var isDigitizerMultiTouchReady = 0 == NativeMethods.GetSystemMetrics(
                                (int)SystemMetrics.SM_CONVERTABLESLATEMODE);
                            if (true == isDigitizerMultiTouchReady)
                            {
                                Application.Current.Resources["bool_touchOpenKeybord_exist"] = true;
                                tabletMode = false;
                            }
                            else
                            {
                                tabletMode = true;
                            }
                        }
                        mw.SetSlateClamshellType(tabletMode);
                    }
                    else if (2 == cbDisplayMode.SelectedIndex)
                    {
                        lsDlg.TabletMode = true;
                        mw.SetSlateClamshellType(false);
                    }
                    else
                    {
                        lsDlg.TabletMode = false;
                        mw.SetSlateClamshellType(true);
                    }
                }
            }
        }
    }
}
