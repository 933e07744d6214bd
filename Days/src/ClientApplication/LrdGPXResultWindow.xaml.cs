/*
 * A modal window that lists GPX-to-image match results and can show them on an embedded map page.
 * GpxLinkLogic does the searching and saving, and calls back through SetResultList, EndSearch and
 * SetTrackData. The map is driven by calling named page scripts; the window checks a zero map
 * width to mean the map is hidden. Time-offset edits happen in a popup: SetAdjustTime_Click must
 * run first so that pop holds the edit control, which SpanChanged, ClosedTimePopup and
 * AdjustTimeUpdate then read. The window size is loaded from the global layout setting before
 * showing and written back on close.
 */
using mshtml;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Days.JalveRio;
using Days.LrdGlobalDataName;
using Days.LrdConstant;
using Days.Properties;
using System.Linq;

namespace Days.ClientApplication {
    public partial class LrdGPXResultWindow : Window {
        /// <summary>
        /// Search, sync and save engine; its callbacks into this window are set in the constructor,
        /// and its map handler in ShowDialogWindow.
        /// </summary>
        private GpxLinkLogic log;
        /// <summary>
        /// Set true when a research finishes and false when the popup opens; ClosedTimePopup uses
        /// it to decide whether to undo a marker preview.
        /// </summary>
        private bool bIsOKPopup = false;
        /// <summary>
        /// Null until the first SetAdjustTime_Click looks up the resource.
        /// </summary>
        private Popup pop;

        public LrdGPXResultWindow(string[] filenames, List<Days.LrdImageItem.ImageFile> idList) {
            InitializeComponent();
            GPXLoading.Begin();

            // Item2 is the header text, Item3 the width in pixels and Item4 the cell template
            // resource; a missing resource gives a null template, because of the as cast below.
            Tuple<bool, string, int, object>[] cells = new Tuple<bool, string, int, object>[]{
                new Tuple<bool, string, int, object>(true, Days.Properties.Resources.RES_strOK, 40, TryFindResource("CellCheckBox")),
                new Tuple<bool, string, int, object>(true, Days.Properties.Resources.RES_strThumbnail, 100, TryFindResource("CellThumbnail")),
                new Tuple<bool, string, int, object>(true, Days.Properties.Resources.RES_v07_strLatitude, 100, TryFindResource("Celllat")),
                new Tuple<bool, string, int, object>(true, Days.Properties.Resources.RES_v07_strLongitude, 100, TryFindResource("CelllonTextBox")),
                new Tuple<bool, string, int, object>(true, Days.Properties.Resources.RES_v07_strGpxDate, 140, TryFindResource("CellGDTextBox")),
                new Tuple<bool, string, int, object>(true, Days.Properties.Resources.RES_strShootDate, 140, TryFindResource("CellTDTextBox")),
                new Tuple<bool, string, int, object>(true, Days.Properties.Resources.RES_v07_strMap, 50, TryFindResource("Cellbutton"))
            };

            int i = 0;
            foreach (var cell in cells) {
                GridViewColumn column = new GridViewColumn();
                var header = new GridViewColumnHeader { Content = cell.Item2 };
                column.Header = header;
                column.Width = cell.Item3;
                column.CellTemplate = cell.Item4 as DataTemplate;
                // Inserting at 0, 1, 2… places these columns in array order ahead of any columns
                // already declared in XAML.
                DetailGridView.Columns.Insert(i++, column);
            }

            log = new GpxLinkLogic(filenames, idList);
            // The logic reports results and the end of its search through these delegates, not
            // through events.
            log.SetResultListItem = SetResultList;
            log.EndOfSearch = EndSearch;
            // The map column starts collapsed, so the map button opens an external browser until
            // something widens WebB.
            CloseMap();
        }

        private void CloseMap() {
            WebB.Width = 0;
            ResGrid.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Pixel);
        }

        private void EndSearch() {
            GPXLoading.Finish();
        }

        private void win_loaded(object sender, RoutedEventArgs e) {
            // Pressing on the result grid's background drags the whole window.
            ResGrid.MouseLeftButtonDown += (a, ee) => DragMove();

            try {
                // Reflection reaches the browser's non-public ActiveX object to set Silent, which
                // suppresses script error dialogs; any failure is ignored and the map still works.
                var ty = typeof(WebBrowser).GetProperty("AxIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (ty != null) {
                    var obj = ty.GetValue(WebB, null);
                    if (obj != null) {
                        obj.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, obj, new object[] { true });
                    }
                }
            } catch {
            }
        }

        public void ShowDialogWindow(GPXAddMapToPropertyHandler handle) {
            // Must be set before ShowDialog blocks, so the logic can use it while the window is
            // open.
            log.GPXAddMapToPropertyLog = handle;

            LayoutSetting d = LrdGlobalData.GetInstance()[LrdGlobalConst.LayoutSetting] as LayoutSetting;
            if (d != null) {
                this.Width = d.GPXWindow_Width;
                this.Height = d.GPXWindow_Height;
            }

            ShowDialog();
        }

        private void gpx_Checkbox(object sender, RoutedEventArgs e) {
            try {
                CheckBox button = sender as CheckBox;
                // The row's GpxLinkResult rides in the checkbox Tag; if it is absent, the
                // NullReferenceException is swallowed and nothing changes.
                GpxLinkResult info = button.Tag as GpxLinkResult;

                info.IsCheckBox = true;

            } catch (NullReferenceException) {
            }
        }

        private void gpx_uCheckbox(object sender, RoutedEventArgs e) {
            try {
                CheckBox button = sender as CheckBox;
                GpxLinkResult info = button.Tag as GpxLinkResult;

                info.IsCheckBox = false;

            } catch (NullReferenceException) {
            }
        }

        internal void SetResultList(List<GpxLinkResult> list) {
            GpxResultView.ItemsSource = list;

            if (list.Count > 0) {
                // Selecting the first row gives the popup and the span preview a current item to
                // work with.
                GpxResultView.SelectedIndex = 0;
            }
        }

        private void GPX_MapDisplay(object sender, RoutedEventArgs e) {
            Button button = sender as Button;
            if (button == null) {
                return;
            }

            GpxLinkResult linkRes = button.Tag as GpxLinkResult;
            GpxResultView.SelectedItem = linkRes;

            if (linkRes == null) {
                return;
            }

            try {
                // A zero width means the embedded map is hidden, so the point goes to the default
                // browser instead. For example, latitude 35.12345678 becomes "35.123457" and 35.5
                // stays "35.5"; the invariant culture keeps the decimal point from turning into a
                // comma.
                if (this.WebB.Width == 0) {
                    string url = linkRes.latitude.ToString("0.######", System.Globalization.CultureInfo.InvariantCulture) + "," + linkRes.longitude.ToString("0.######", System.Globalization.CultureInfo.InvariantCulture);
                    Process.Start(new System.Diagnostics.ProcessStartInfo("http://maps.google.com/maps?q=" + url));
                }
                else {
                    // SetMarkerPoint takes longitude first.
                    SetMarkerPoint(linkRes.longitude, linkRes.latitude);
                }
            }
            catch (COMException) {
            }
            catch {
            }
        }

        private async void Research_Clik(object sender, RoutedEventArgs e) {
            try {
                // The loading indicator starts here and is stopped in the finally through
                // EndSearch, even when a step throws.
                GPXLoading.Begin();
                //日付補正
                AdjustTimeUpdate();

                // With the clip flag set, the assets are reloaded and the list rebuilt before
                // syncing; otherwise only the sync runs.
                if (log.bSearchClip) {
                    await log.GetAssetItems();
                    await log.CreateLinkResListAndSet();
                }

                await log.DataSync();
                // Marking success before closing the popup stops ClosedTimePopup from resetting
                // the marker.
                bIsOKPopup = true;
                if (pop != null)
                    pop.IsOpen = false;
            } catch {
            } finally {
                EndSearch();
            }
        }

        private void SetAdjustTime_Click(object sender, RoutedEventArgs e) {
            pop = TryFindResource("TimeSpanSettingPopup") as Popup;

            // A fresh control is built on every click, but it is only added when the grid has
            // none. Otherwise the earlier control, with its values and its handler, stays in use.
            var tc = new LrdDateTimeEditControl(true, log.adSpan);

            tc.SpanChanged += SpanChanged;
            tc.Margin = new Thickness(0, 10, 10, 10);
            tc.HideCalendarButtton();
            // The control sits right of the Search button, in the popup grid's second column.
            Grid.SetColumn(tc, 1);

            bool exist = false;
            foreach (var child in (pop.Child as Grid).Children) {
                if (child is LrdDateTimeEditControl) {
                    exist = true;
                    break;
                }
            }
            if (!exist) {
                (pop.Child as Grid).Children.Add(tc);
            }

            pop.PlacementTarget = sender as Button;
            pop.StaysOpen = false;
            // Subscribed on every open and removed in ClosedTimePopup, so each open has exactly
            // one handler.
            pop.Closed += ClosedTimePopup;
            pop.IsOpen = true;

            bIsOKPopup = false;

            GpxLinkResult linkRes = GpxResultView.SelectedItem as GpxLinkResult;
            if (linkRes == null) {
                return;
            }
            // Shows where the selected row sits before any offset is applied.
            SetMarkerPoint(linkRes.longitude, linkRes.latitude);
        }

        /// <summary>
        /// Previews an offset: looks up the GPX position for the selected row's shooting time
        /// shifted by the span, and moves the marker there without saving anything.
        /// </summary>
        private async void SpanChanged(object time_ctrl) {
            try {
                GpxLinkResult linkRes = GpxResultView.SelectedItem as GpxLinkResult;
                if (linkRes == null) return;
                if (linkRes.gpxDate == null) return;

                var diff_ctrl = time_ctrl as LrdDateTimeEditControl;
                if (diff_ctrl == null) return;

                var diffSpans = diff_ctrl.GetDiffTimeSpanString();
                var search = await log.getGPXData(linkRes.imageAsset.DTime, diffSpans.Item1);
                // Item1 is passed as latitude and Item2 as longitude, so they are swapped in the
                // call below.
                var add_resource = search as Tuple<double, double, string, string>;

                if (add_resource != null) {
                    //GPX表示
                    SetMarkerPoint(add_resource.Item2, add_resource.Item1);
                }
            } catch {
            }

        }
        /// <summary>
        /// Rebinds the map's mouse events; if no research finished, the marker goes back to the
        /// row's stored position, undoing any preview.
        /// </summary>
        private void ClosedTimePopup(object sender, EventArgs e) {
            pop.Closed -= ClosedTimePopup;
            SetEvent();

            if (!bIsOKPopup) {
                GpxLinkResult linkRes = GpxResultView.SelectedItem as GpxLinkResult;
                if (linkRes != null) {
                    SetMarkerPoint(linkRes.longitude, linkRes.latitude);
                }
            }
        }

        private void AdjustTimeUpdate() {
            LrdDateTimeEditControl ctrl = null;
            // Uses the first date-time edit control in the popup grid; pop must already be set.
            foreach (var child in (pop.Child as Grid).Children) {
                ctrl = child as LrdDateTimeEditControl;
                if (ctrl != null) {
                    break;
                }
            }
            // If no control is found, ctrl is null and the exception here reaches the caller's
            // catch.
            var span_info = ctrl.GetDiffTimeSpanString();

            // Item2 is shown as text, and Item1 becomes the offset the logic uses for the next
            // search.
            AdTimeTextBlock.Text = span_info.Item2;
            log.adSpan = span_info.Item1;
        }

        private async void OK_Button_Click(object sender, RoutedEventArgs e) {
            try {
                GPXLoading.Begin();

                // If saving throws, the catch returns, the indicator stops in the finally, and
                // DialogResult is not set.
                await log.SaveResultToDB();

            } catch {
                return;
            } finally {
                GPXLoading.Finish();
            }

            // The dialog closes with true only when saving completed; if saving threw, it stays
            // open.
            DialogResult = true;
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }

        private void win_Closed(object sender, EventArgs e) {
            // ウィンドウサイズ保存
            LayoutSetting d = LrdGlobalData.GetInstance()[LrdGlobalConst.LayoutSetting] as LayoutSetting;
            if (d != null) {
                d.GPXWindow_Width = this.Width;
                d.GPXWindow_Height = this.Height;
            }
        }

        private void WebBComplete(object sender, EventArgs e) {
            try {
                // Only a visible map gets its event hooks and the track callback.
                if (WebB.ActualWidth == 0)
                    return;

                SetEvent();

                // From here on the logic can push track lines onto the map page.
                log.SetTrackData = SetTrackData;

            } catch {

            }
        }

        private void SetEvent() {
            // Queued rather than run at once, so the rebinding happens after the current script
            // call or popup close has finished.
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)HookMapMouseEvents);
        }

        // Binds the map page's mouse moves and releases to the drag handlers, once per document.
        private void HookMapMouseEvents() {
            // Null when no document has loaded or it lacks the event interface; the hooking then
            // waits for a later call.
            HTMLDocumentEvents2_Event doc = WebB.Document as HTMLDocumentEvents2_Event;
            if (doc == null)
                return;
            // Removing before adding keeps a single handler however often this runs.
            doc.onmousemove -= WebB_MouseMove;
            doc.onmousemove += WebB_MouseMove;
            doc.onmouseup -= WebB_MouseUp;
            doc.onmouseup += WebB_MouseUp;
        }

        private void WebB_MouseMove(IHTMLEventObj e) {
            try {
                if (WebB.ActualWidth == 0)
                    return;

                // In IHTMLEventObj, button 1 is the left and 2 the right mouse button; only drags
                // made with these are forwarded.
                if (e.button == 1 || e.button == 2) {
                    WebB.InvokeScript("dragging", new object[] { e.clientX, e.clientY });
                }
            }
            catch (COMException) {
            }
            catch {
            }
        }

        private void WebB_MouseUp(IHTMLEventObj e) {
            try {
                if (WebB.ActualWidth == 0)
                    return;

                if (e.button == 1 || e.button == 2) {
                    WebB.InvokeScript("MouseUp", new object[] { e.clientX, e.clientY });
                }
            }
            catch (COMException) {
            }
            catch {
            }
        }

        private void WebB_SizeChanged(object sender, SizeChangedEventArgs e) {
            if (WebB.ActualWidth == 0)
                return;

            // Skips the script call while no page document is present.
            HTMLDocumentEvents2_Event doc = WebB.Document as HTMLDocumentEvents2_Event;
            if (doc == null)
                return;

            try {
                WebB.InvokeScript("Resize");
            }
            catch (COMException) {
            }
        }

        #region WebB
        /// <summary>
        /// Sends each track line to the page in order; first numbers them 0, 1, 2… and is
        /// incremented inside the dispatched call.
        /// </summary>
        private async Task SetTrackData(List<double[]> list) {

            if (this.WebB.ActualWidth == 0) {
                return;
            }

            int first = 0;
            foreach (var item in list) {
                try {
                    // JSON変換文字列
                    var serializer = new JavaScriptSerializer();
                    // Each double array becomes a JSON array string; for example, {1.5, 2.5}
                    // becomes "[1.5,2.5]".
                    string seri = serializer.Serialize(item.ToArray());

                    // Awaiting each dispatch keeps the calls in list order, so first stays in step
                    // with the lines.
                    await Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                        try {
                            this.WebB.InvokeScript("addTracker", new object[2] { seri, first++ });
                        }
                        catch (COMException) {
                            // If the page script fails, the map column is collapsed.
                            ResGrid.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Pixel);
                        }
                    }));
                }
                catch (IOException) {
                }
                catch (NullReferenceException) {
                }
                catch (FileFormatException) {
                }
                catch {

                }
            }
            // Rebinds the mouse events after all the tracks are added.
            SetEvent();
        }

        private void SetMarkerPoint(double lon, double lat) {
            try {
                if (WebB.ActualWidth == 0)
                    return;

                // The page script gets longitude before latitude.
                WebB.InvokeScript("addMarker", new object[2] { lon, lat });

                SetEvent();
            }
            catch (IOException) {
            }
            catch (NullReferenceException) {
            }
            catch (FileFormatException) {
            }
            catch (COMException) {
                return;
            }
            catch {

            }
        }
        #endregion
    }
}
