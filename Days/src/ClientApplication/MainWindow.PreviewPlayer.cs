/*
 * Handles the main window's preview player commands: volume, audio monitor channels, the audio
 * panel, zebra, undo/redo, snapshots, GPX linking, sequence editing and the full-screen preview
 * window. Most handlers read shared objects from the global store GD (view page, generic page,
 * layout setting, command manager) and act on the player returned by GetPlayerInstance.
 * previewImageFile is the one preview item that SetPreviewImage, ReleasePreviewImage and
 * UpdatePreview share. UpdatePreview pushes it into the preview pane and, when open, the
 * full-screen window. OnSnapShot confirms with the user, runs SaveAsStillImage on a worker task,
 * and then queues the new file for registration.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Days.LrdImageItem;
using Days.Tools;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using Days.LrdUtility;
using Days.QueuedCommand;
using Days.Commnad;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window, IDisposable
    {
        #region Method
        /// <summary>
        /// Audio Level Up, Down
        /// </summary>
        /// <param name="up"></param>
        private void Volume(bool up)
        {
            // Nothing happens without a player instance, so volume keys are ignored before any
            // media is opened.
            ILrdMediaPlayer player = GetPlayerInstance();
            if (player != null)
            {
                // The preview page that receives the volume is the full-screen frame while full
                // screen is shown and the main pane otherwise. If that page is not a video preview
                // (for example a still image page), the volume is left unchanged.
                LrdPreviewForVideo preview = IsFullScreenMode() ? FullScreenWindow.FullScreenPreviewFrame.Content as LrdPreviewForVideo : PreviewPane.Content as LrdPreviewForVideo; ;
                if (preview == null)
                {
                    return;
                }
                // The new level is the player's current level plus or minus 0.1, clamped to 0..1.
                // For example, 0.95 raised gives 1.05 and is clamped to 1, and 0.05 lowered gives
                // -0.05 and is clamped to 0. It is applied through the preview page, not set on
                // the player directly.
                float volume = player.GetAudioVolume();
                volume += up ? 0.1f : -0.1f;
                volume = Math.Max(0, Math.Min(1, volume));
                preview.SetVolumeValue(volume);
            }
        }

        /// <summary>
        /// チャンネル番号を取得
        /// </summary>
        /// <param name="cmd">RoutedCommand</param>
        /// <returns>チャンネル番号（該当しない場合-1）</returns>
        private int GetAudioMonitorChannelFromCommand(System.Windows.Input.ICommand cmd)
        {
            // The array order defines the zero-based channel index, so cmdAudioMonitor1ch maps to
            // 0 and cmdAudioMonitor8ch to 7. Reordering this list changes which channel each menu
            // command selects.
            RoutedCommand[] cmdlist = { cmdAudioMonitor1ch, cmdAudioMonitor2ch, cmdAudioMonitor3ch, cmdAudioMonitor4ch, cmdAudioMonitor5ch, cmdAudioMonitor6ch, cmdAudioMonitor7ch, cmdAudioMonitor8ch };
            for (int ch = 0; ch < cmdlist.Count(); ch++)
            {
                if (cmdlist[ch].Equals(cmd))
                {
                    return ch;
                }
            }
            // A command that is not one of the eight monitor commands yields -1.
            return -1;
        }

        /// <summary>
        /// チャンネルアサイン有効判定を行います
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">CanExecuteRoutedEventArgsクラスのイベント引数</param>
        private void CanAudioMonitorChannel(object sender, CanExecuteRoutedEventArgs e)
        {
            CanExecuteRoutedEventArgs ev = e as CanExecuteRoutedEventArgs;
            if (ev == null)
            {
                return;
            }
            // With no player, CanExecute keeps its default false, so every channel command is
            // disabled.
            var player = GetPlayerInstance();
            if (player == null)
            {
                return;
            }
            var ch = GetAudioMonitorChannelFromCommand(ev.Command);
            // A command is enabled only when its index is below the player's channel count. For a
            // two-channel player, indices 0 and 1 (1ch, 2ch) are enabled and 3ch (index 2) and
            // above stay disabled.
            if (ch < player.GetAudioChannels())
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// モニタ表示チャンネルを設定します。
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">ExecutedRoutedEventArgsの派生クラスのイベント引数</param>
        private void OnAudioMonitorChannel(object sender, RoutedEventArgs e)
        {
            ExecutedRoutedEventArgs ev = e as ExecutedRoutedEventArgs;
            if (ev == null)
            {
                return;
            }
            var player = GetPlayerInstance();
            if (player != null)
            {
                // The zero-based index from the command list is passed unchanged as the monitoring
                // channel.
                var ch = GetAudioMonitorChannelFromCommand(ev.Command);
                player.SetAudioMonitoringCh(ch);
            }
            // メインウィンドウをアクティブにする(そのままバックグラウンドに送る動作を無効化する)
            ActiveWindow();
        }

        /// <summary>
        /// オーディオパネル表示制御
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">ExecutedRoutedEventArgsの派生クラスのイベント引数</param>
        private void ShowAudioPanel(object sender, RoutedEventArgs e)
        {
            // The flag lives on the shared view page, so the panel state persists across previews
            // and is also read by the overlay menu. A missing view page makes the command do
            // nothing.
            ViewPageDlg viewPage = (ViewPageDlg)GD[LrdGlobalConst.ViewPage];
            if (viewPage == null)
            {
                return;
            }
            // The flag is toggled first, and the same new value is then applied to every preview
            // below so they stay in step.
            viewPage.bShowAudioMonitorPanel = !viewPage.bShowAudioMonitorPanel;
            // The second entry is filled only when full screen is on and IsFullScreenAndIntersect
            // holds. Otherwise it is null and skipped, so only the main pane changes.
            LrdPreviewForVideo[] previewPanes = { this.PreviewPane.Content as LrdPreviewForVideo, IsFullScreenAndIntersect ? FullScreenWindow.FullScreenPreviewFrame.Content as LrdPreviewForVideo : null };
            foreach (var prevPane in previewPanes)
            {
                if (prevPane != null)
                {
                    LrdPlayerControl player = prevPane.GetPlayerControl();
                    if (player != null)
                    {
                        player.ShowAudioPanel(viewPage.bShowAudioMonitorPanel);
                    }
                }
            }
            // メインウィンドウをアクティブにする(そのままバックグラウンドに送る動作を無効化する)
            ActiveWindow();
        }
        #endregion // Method

        #region Use Command
        /// <summary>
        /// 有効確認cmd.Delete
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">CanExecuteRoutedEventArgsの派生クラスのイベント引数</param>
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // bMulti decides whether the enable check looks at the current selection. When it
            // stays false, CanExecute keeps its default false and Delete is disabled.
            bool bMulti = false;
            LrdCurrentSideBar sideBar = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
            switch (sideBar)
            {
                // The clip list always uses the selection check.
                case LrdCurrentSideBar.CLIPLIST:
                    bMulti = true;
                    break;
                // In the play box, Delete is never enabled by this handler.
                case LrdCurrentSideBar.PLAYBOX:
                    break;
                default:
                    // For any other side bar, the selection check runs unless the command
                    // parameter is itself a side bar value. With such a parameter, Delete stays
                    // disabled.
                    if (e.Parameter == null || !(e.Parameter is LrdCurrentSideBar))
                    {
                        bMulti = true;
                    }
                    break;
            }
            if (bMulti)
            {
                // A null or empty selection leaves Delete disabled. Otherwise it is enabled only
                // when IsContainValidGuidImageFile accepts the selection.
                var lst = GetCurrentSelectionItems();
                if (lst == null)
                {
                    return;
                }
                if (lst.Count == 0)
                {
                    return;
                }
                e.CanExecute = IsContainValidGuidImageFile(lst);
            }
        }

        /// <summary>
        /// スレート/クラムシェルモードの切替処理
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">RoutedEventArgsクラスのイベント引数</param>
        private void ChangeSlateClamshell(object sender, RoutedEventArgs e)
        {
            // 現在と逆の設定にするので、現在がスレートモードだったらクラムシェルにする
            // それに伴って、メニューの表記をクラムシェルモードにするを●に、
            // スレートモードにするを空白に
            SetSlateClamshellType(!IsClamshellMode());
            // TabletMode is written after the switch, so it records the new mode: the inverse of
            // IsClamshellMode after toggling. Without a stored layout setting, the mode still
            // switches but is not recorded.
            LayoutSetting layoutSetting = null;
            if (GD[LrdGlobalConst.LayoutSetting] != null)
            {
                layoutSetting = (LayoutSetting)GD[LrdGlobalConst.LayoutSetting];
                layoutSetting.TabletMode = !IsClamshellMode();
            }
        }

        /// <summary>
        /// IsUndo
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">CanExecuteRoutedEventArgsの派生クラスのイベント引数</param>
        private void IsUndo(object sender, CanExecuteRoutedEventArgs e)
        {
            // 何も操作が行われていない御対策
            object o = GD[LrdGlobalConst.LrdCommandMgr];
            if (o == null)
            {
                return;
            }

            // An object of another type under the command manager key is treated like an absent
            // one, so Undo stays disabled.
            LrdCommandMgr comMgr = o as LrdCommandMgr;
            if (comMgr == null)
            {
                return;
            }
            // CanExecute follows the command manager's own undo state.
            e.CanExecute = comMgr.CanUndo();
        }

        /// <summary>
        /// IsRedo
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">CanExecuteRoutedEventArgsの派生クラスのイベント引数</param>
        private void IsRedo(object sender, CanExecuteRoutedEventArgs e)
        {
            // 何も操作が行われていない御対策
            object o = GD[LrdGlobalConst.LrdCommandMgr];
            if (o == null)
            {
                return;
            }

            // As in IsUndo, a missing or wrong-typed manager leaves Redo disabled.
            LrdCommandMgr comMgr = o as LrdCommandMgr;
            if (comMgr == null)
            {
                return;
            }
            e.CanExecute = comMgr.CanRedo();
        }

        /// <summary>
        /// UndoCommnad
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">RoutedEventArgsクラスのイベント引数</param>
        private void UndoCommnad(object sender, RoutedEventArgs e)
        {
            // 何も操作が行われていない御対策
            object o = GD[LrdGlobalConst.LrdCommandMgr];
            if (o == null)
            {
                return;
            }

            // Undo is only reached when the manager exists, which the IsUndo check also requires
            // before the command can fire.
            LrdCommandMgr comMgr = o as LrdCommandMgr;
            if (comMgr == null)
            {
                return;
            }
            comMgr.Undo();
        }

        /// <summary>
        /// RedoCommnad
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">RoutedEventArgsクラスのイベント引数</param>
        private void RedoCommnad(object sender, RoutedEventArgs e)
        {
            // 何も操作が行われていない御対策
            object o = GD[LrdGlobalConst.LrdCommandMgr];
            if (o == null)
            {
                return;
            }

            // Redo follows the same guard as UndoCommnad.
            LrdCommandMgr comMgr = o as LrdCommandMgr;
            if (comMgr == null)
            {
                return;
            }
            comMgr.Redo();
        }

        /// <summary>
        /// ゼブラ表示切替
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">RoutedEventArgsクラスのイベント引数</param>
        private void OnZebraDisplay(object sender, RoutedEventArgs e)
        {
            // A missing view page makes the toggle a no-op.
            ViewPageDlg viewPage = (ViewPageDlg)(GD[LrdGlobalConst.ViewPage]);
            if (viewPage == null)
            {
                return;
            }

            // 表示
            viewPage.bShowZebra = !viewPage.bShowZebra;
            // UpdateZebra runs after the flag is flipped, so it sees the new value.
            UpdateZebra();
        }

        /// <summary>
        /// CanSnapShot
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">CanExecuteRoutedEventArgsの派生クラスのイベント引数</param>
        private void CanSnapShot(object sender, CanExecuteRoutedEventArgs e)
        {
            // These checks match the first checks of SaveAsStillImage. The command is enabled only
            // for a loaded movie with a positive duration, where the save can proceed.
            var player = GetPlayerInstance();
            if (player == null || player.GetDuration() <= 0)
            {
                return;
            }

            ImageFile ifile = GetPreviewImage();
            if (ifile == null || ifile.mediaType != MediaType.Movie)
            {
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// OnSnapShot
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">RoutedEventArgsクラスのイベント引数</param>
        private async void OnSnapShot(object sender, RoutedEventArgs e)
        {
            /* SnapShot付与は戻れない処理であることの通知メッセージ表示処理を、前提として追加。 */
            MessageBoxResult mdr = System.Windows.MessageBox.Show(Days.Properties.Resources.RES_strCaptureMessageBox, Days.Properties.Resources.RES_strConfirmation, MessageBoxButton.YesNo);
            // Anything but Yes cancels before the loading marker starts, so no work or message
            // follows.
            if (mdr != MessageBoxResult.Yes)
            {
                return;
            }

            // res starts as true and holds the result of SaveAsStillImage when the task completes.
            bool res = true;
            // The loading marker is paired with Finish in the finally block, so it is ended even
            // when the save throws.
            LoadingMarker.Begin();
            try
            {
                // The player state check runs on the UI thread before the save is moved to a
                // worker.
                OnMediaPlayerStateCheck();
                // Task.Factory.StartNew uses the current task scheduler, which outside another
                // task is the thread pool. The await resumes on the UI thread, so the message
                // boxes below run there.
                res = await Task.Factory.StartNew(delegate()
                {
                    // pic保存
                    return SaveAsStillImage(StillType.StillTypePng);
                });
            }
            catch (InvalidOperationException)
            {
            }
            catch (PlatformNotSupportedException)
            {
            }
            finally
            {
                LoadingMarker.Finish();
            }
            // The log line and the message box report the result of the save.
            if (res)
            {
                SetLogMessage("Took a snapshot.");
                System.Windows.MessageBox.Show(Days.Properties.Resources.RES_strCaptureSucceed, Days.Properties.Resources.RES_strConfirmation, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                SetLogMessage("Failed to take a snapshot.");
                System.Windows.MessageBox.Show(Days.Properties.Resources.RES_strCaptureFailed, Days.Properties.Resources.RES_strConfirmation, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// 静止画保存
        /// </summary>
        /// <param name="type">画像形式</param>
        /// <returns>可否</returns>
        private bool SaveAsStillImage(StillType type)
        {
            // Called from the worker task started by OnSnapShot. Every failure before the file is
            // written returns false rather than throwing.
            var ifile = GetPreviewImage();
            if (ifile == null || ifile.mediaType != MediaType.Movie)
            {
                return false;
            }
            var player = GetPlayerInstance();
            if (player == null)
            {
                return false;
            }
            // cursorId is read but not used further here.
            var cursorId = player.GetCurrentFrame();
            var duration = player.GetDuration();
            if (duration <= 0)
            {
                return false;
            }
            // nCap is the value passed to GetCurrentPix and is chosen from the generic page's
            // capture field and filtering settings. For example, Sensor with HighImage gives 1024.
            // Each SensorAndProxy value equals the Proxy value 256 plus the Sensor value for the
            // same filter: 256+512=768, 256+1024=1280, 256+1536=1792.
            uint nCap = 0;
            CaptureField nCapField = ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).stillCaptureField;
            Filtering nFilter = ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).stillFiltering;

            // A capture field that matches no case leaves nCap at 0.
            switch (nCapField)
            {
                case CaptureField.Proxy:
                    nCap = 256u;
                    break;
                case CaptureField.Sensor:
                    if (nFilter == Filtering.LowImage)
                    {
                        nCap = 512u;
                    }
                    else if (nFilter == Filtering.HighImage)
                    {
                        nCap = 1024u;
                    }
                    else
                    {
                        nCap = 1536u;
                    }
                    break;
                case CaptureField.SensorAndProxy:
                    if (nFilter == Filtering.LowImage)
                    {
                        nCap = 768u;
                    }
                    else if (nFilter == Filtering.HighImage)
                    {
                        nCap = 1280u;
                    }
                    else
                    {
                        nCap = 1792u;
                    }
                    break;
            }

            string ext = null;
            BitmapEncoder bitmapEncoder = null;

            // ext sets both the file extension and the metadata format, so each case must set the
            // two together. An unknown still type returns false.
            switch (type)
            {
                case StillType.StillTypeBitmap:
                    ext = "bmp";
                    bitmapEncoder = new BmpBitmapEncoder();
                    break;
                case StillType.StillTypeJpeg:
                    ext = "jpg";
                    JpegBitmapEncoder jpegBitmapEncoder = new JpegBitmapEncoder();
                    // The quality setting is applied only inside 1..100, the range
                    // JpegBitmapEncoder accepts. Outside it, the encoder default is used instead
                    // of throwing.
                    int jp = ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).nStillQuality;
                    if ((1 <= jp) && (jp <= 100))
                    {
                        jpegBitmapEncoder.QualityLevel = jp;
                    }
                    bitmapEncoder = jpegBitmapEncoder;
                    break;
                case StillType.StillTypeGif:
                    ext = "gif";
                    bitmapEncoder = new GifBitmapEncoder();
                    break;
                case StillType.StillTypePng:
                    ext = "png";
                    bitmapEncoder = new PngBitmapEncoder() { Interlace = PngInterlaceOption.Default };
                    break;
                case StillType.StillTypeTiff:
                    ext = "tiff";
                    bitmapEncoder = new TiffBitmapEncoder() { Compression = TiffCompressOption.Default };
                    break;
                default:
                    return false;
            }
            if (bitmapEncoder == null || string.IsNullOrEmpty(ext))
            {
                return false;
            }

            // The time string comes from the player's current position, formatted according to
            // IsDropFrame.
            string timeString = player.GetCurrentTimeString(IsDropFrame());
            if (string.IsNullOrEmpty(timeString))
            {
                return false;
            }
            // Colons are not allowed in Windows file names, and semicolons are also replaced. For
            // example, "00:01:02;03" becomes "00.01.02,03", and an asset named clip saved as PNG
            // gives "clip [00.01.02,03].png" in the day's snapshot folder.
            timeString = timeString.Replace(":", ".");
            timeString = timeString.Replace(";", ",");

            ILrdAsset asset = ifile.GetAsset();
            string assetName = ((ILrdAssetReader)asset).GetName();
            string outFile = GetSnapshotFolder() + "\\" + assetName + " [" + timeString + "]." + ext;
            // Only the JPEG and TIFF metadata receive the application name.
            BitmapMetadata bmp = new BitmapMetadata(ext);
            if (type == StillType.StillTypeJpeg || type == StillType.StillTypeTiff)
            {
                bmp.ApplicationName = Days.Properties.Resources.RES_strApplication;
            }
            BitmapSource bs = null;
            // Any exception from the frame grab is swallowed and treated like a null frame, which
            // returns false.
            try
            {
                bs = player.GetCurrentPix(nCap);
            }
            catch { }

            if (bs == null)
            {
                return false;
            }

            // Freezing makes the bitmap usable from threads other than the one that created it,
            // which matters because this runs on a worker task.
            bs.Freeze();
            try
            {
                // 重複しないファイル名にして保存する
                outFile = LrdFileOperation.CheckFileName(outFile);
                // FileMode.Create would overwrite an existing file. The name was made unique just
                // above, so earlier snapshots of the same frame are kept.
                using (FileStream fs = new FileStream(outFile, FileMode.Create))
                {
                    bitmapEncoder.Frames.Add(BitmapFrame.Create(bs, null, bmp, null));
                    bitmapEncoder.Save(fs);
                    // Registration is queued only when the file is present after the save.
                    // ProgressbarEnd then runs when the queued registration finishes.
                    if (File.Exists(outFile))
                    {
                        // 登録処理をキューに入れる
                        List<string> listFile = new List<string>(new string[] { outFile });
                        // The registration command receives its file list under the FilePath key
                        // as a string array.
                        Dictionary<LrdCopyParamType, object> param1 = new Dictionary<LrdCopyParamType, object>();
                        param1.Add(LrdCopyParamType.FilePath, listFile.ToArray());

                        LrddbRegisterFile rfile = new LrddbRegisterFile(Days.Properties.Resources.RES_v03_strRegister, param1, null);
                        rfile.UIEnd += new UIEndHander(ProgressbarEnd);
                        // Registration is only queued here and runs later through oTask. true
                        // means the file was written and queued, not that registration has
                        // finished.
                        oTask.addOperation(rfile, null);
                        return true;
                    }
                }
            }
            catch (IOException) { }
            // Reached when the file was not found after saving or an IOException was thrown while
            // writing. Other exceptions propagate to the awaiting OnSnapShot.
            return false;
        }

        /// <summary>
        /// get snapshot folder path
        /// </summary>
        /// <returns>snapshot folder path</returns>
        private string GetSnapshotFolder()
        {
            // Snapshots are grouped under the snapshot path in one subfolder per local calendar
            // day, named in year-month-day form.
            string folder = LrdFileOperation.GetSnapshotPath();
            DateTime dt = DateTime.Now;
            folder = folder + "\\" + dt.ToString("yyyy-MM-dd");
            // The folder is created on first use each day, so the caller can write into it
            // directly.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }

        /// <summary>
        /// サブメニュー開く動作
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">RoutedEventArgsクラスのイベント引数</param>
        private void OnSubmenuOpened(object sender, RoutedEventArgs e)
        {
            // Only the overlay menu is refreshed. Its check marks are copied from the shared view
            // page each time it opens, so toggles made by keys or elsewhere show correctly.
            if (sender.Equals(MenuOverlay))
            {
                ViewPageDlg viewPage = (ViewPageDlg)(GD[LrdGlobalConst.ViewPage]);
                if (viewPage != null)
                {
                    MenuZebra.IsChecked = viewPage.bShowZebra;
                    MenuAudioLevelMeter.IsChecked = viewPage.bDisplayAudioLevelOSD;
                }
            }
        }

        #endregion // Use Command

        #region Use GPX
        /// <summary>
        /// プレビュー画面を開いてGPXの選択
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">ExecutedRoutedEventArgsの派生クラスのイベント引数</param>
        private void GPX_reader_Command(object sender, ExecutedRoutedEventArgs e)
        {
            // The using block disposes the dialog whether the user confirms, cancels or an
            // exception is swallowed below.
            using (CommonOpenFileDialog dlg = new CommonOpenFileDialog())
            {
                try
                {
                    dlg.EnsureReadOnly = true;
                    dlg.IsFolderPicker = false;
                    dlg.AllowNonFileSystemItems = false;
                    dlg.Multiselect = true;
                    dlg.Title = Days.Properties.Resources.RES_v07_strReadGPX;
                    // Only .gpx files are offered, and several can be chosen at once.
                    dlg.Filters.Add(new CommonFileDialogFilter("", ".gpx"));
                    if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
                    {
                        string[] filenames = dlg.FileNames.ToArray();
                        // With the "SearchClip" parameter, the result window gets no item list.
                        // Otherwise it gets the selected image files that have an asset ID, so
                        // items without one are never linked.
                        if (e.Parameter as string == "SearchClip")
                        {
                            LrdGPXResultWindow lrgpx = new LrdGPXResultWindow(filenames, null);
                            lrgpx.Owner = this;
                            // GPX_UpadateProperty is passed as the callback that receives the link
                            // results.
                            lrgpx.ShowDialogWindow(new GPXAddMapToPropertyHandler(GPX_UpadateProperty));
                        }
                        else
                        {
                            IEnumerable<ImageFile> icol = GetCurrentSelectionItems().OfType<ImageFile>().Where(p => p.Guid != null);
                            LrdGPXResultWindow lrgpx = new LrdGPXResultWindow(filenames, icol.ToList());
                            lrgpx.Owner = this;
                            lrgpx.ShowDialogWindow(new GPXAddMapToPropertyHandler(GPX_UpadateProperty));
                        }
                    }

                    // This runs after the dialog whether it was confirmed or cancelled.
                    SetNumberOfAsset(128u);
                }
                catch (ILrdCoreException)
                {
                }
                catch (NullReferenceException)
                {
                }
                catch (IOException)
                {
                }
            }
        }

        #endregion // Use GPX

        #region GPX Result
        /// <summary>
        /// GPX紐付け結果の反映
        /// </summary>
        private void GPX_UpadateProperty(List<GpxLinkResult> ifiles)
        {
            try
            {
                // An empty result list changes nothing.
                if (ifiles.Count == 0)
                {
                    return;
                }
                // 一つしか選択されてないなら、メインの方も変える
                if (System.Windows.Application.Current == null)
                {
                    return;
                }
                // The main panel's own GPS display is updated only when exactly one asset is
                // current. That asset's result is looked up by asset ID, and its latitude,
                // longitude and new tag ID are added.
                var lst = pmain.getCurrentList;
                if (lst.Count() == 1)
                {
                    LrdAssetID aid = lst[0];
                    GpxLinkResult gr = ifiles.FirstOrDefault(p => p.imageAsset.Guid == aid);
                    if (gr != null)
                    {
                        pmain.AddGpxInfo(gr.latitude, gr.longitude, gr.newTagID.id);
                    }
                }
                // GPS有無の状態をリセットする
                var icol = GD.PL.FindItem(ifiles.Select(p => p.imageAsset.Guid));
                foreach (ImageFile ifile in icol)
                {
                    ifile.ResetHaveGPS();
                }
            }
            catch
            {
            }
        }
        #endregion // GPX Result

        #region Sequence
        /// <summary>
        /// 複数ファイルで特殊編集
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">ExecutedRoutedEventArgsの派生クラスのイベント引数</param>
        private void SetSequence_Command(object sender, ExecutedRoutedEventArgs e)
        {
            // bThrow records whether a caught exception should end the loading marker.
            bool bThrow = false;
            try
            {
                LoadingMarker.Begin();
                var lst = GetCurrentSelectionItems();
                var icol = lst.OfType<ImageFile>();
                // The selected image files are converted to asset ID objects built from each
                // item's ID value.
                List<LrdAssetID> var = icol.Select(p => new LrdAssetID(p.Guid.id)).ToList();
                LrdMenuCommand mc = new LrdMenuCommand();

                // "cancel" requires exactly one selected image file. Any other parameter requires
                // a count other than one. When the check fails, the marker is ended and nothing is
                // run.
                if (e.Parameter as string == "cancel")
                {
                    if (icol.Count() != 1)
                    {
                        LoadingMarker.Finish();
                        return;
                    }
                }
                else
                {
                    if (icol.Count() == 1)
                    {
                        LoadingMarker.Finish();
                        return;
                    }
                }

                // On the normal path the marker begun above is not finished in this method. The
                // finally block ends it only after a caught exception.
                mc.SequenceFunction(var, e.Parameter as string);
            }
            catch (ApplicationException)
            {
                bThrow = true;
            }
            catch (NullReferenceException)
            {
                bThrow = true;
            }
            finally
            {
                if (bThrow)
                {
                    LoadingMarker.Finish();
                }
            }
        }
        #endregion // Sequence

        #region Development in progress
        /// <summary>
        /// Duplicate Edit Propeties
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">RoutedEventArgsクラスのイベント引数</param>
        private void Duplicate_EditPropeties(object sender, RoutedEventArgs e)
        {
            // Works from the items checked in the shared list, not from the current selection.
            // With none checked, nothing happens.
            List<ImageFile> selectionItems = GD.PL.Where(p => p.checkItem == true).ToList();
            if (selectionItems.Count() == 0)
            {
                return;
            }
            LrdContentNormalR contentNormal = new LrdContentNormalR();
            // Tag maps each checked item's asset ID string to its ID object. Two checked items
            // with the same ID would make ToDictionary throw ArgumentException.
            contentNormal.Tag = selectionItems.Select(p => (p.Guid)).ToDictionary(p => p.id.ToString());
            // The current selection collection is cleared and refilled with the checked items
            // before the multi-clip edit starts.
            var box = GetCurrentSelectionItems();
            box.Clear();
            selectionItems.ForEach(p => box.Add(p));
            contentNormal.MultiClipEidtProperties();
        }
        #endregion // Development in progress

        #region Debug Event
        /// <summary>
        /// ChangeColorSpace_Command
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">ExecutedRoutedEventArgsの派生クラスのイベント引数</param>
        private void ChangeColorSpace_Command(object sender, ExecutedRoutedEventArgs e)
        {
            var player = GetPlayerInstance();
            if (player == null)
            {
                return;
            }
            // The parameter is unboxed straight to uint. A parameter boxed as another type, such
            // as int, throws InvalidCastException.
            player.SetColorSpace((uint)e.Parameter);
        }
        #endregion // Debug Event

        #region FullScreenWindow
        /// <summary>
        /// FullScreen表示判断
        /// </summary>
        /// <returns>True:フルスクリーン表示 False:フルスクリーン非表示</returns>
        internal bool IsFullScreenMode()
        {
            // Full screen counts only while the window exists, is visible and has no dialog
            // result. A window that is hidden or has a result set is treated as not in full
            // screen.
            if ((FullScreenWindow != null) && (FullScreenWindow.Visibility == Visibility.Visible))
            {
                if (FullScreenWindow.DialogResult == null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// FullScreenをNotTopMost値に設定します。
        /// </summary>
        public void FullScreenNotTopMost()
        {
            try
            {
                // Topmost is cleared only in full-screen mode. Otherwise the call does nothing.
                if (IsFullScreenMode())
                {
                    FullScreenWindow.Topmost = false;
                }
            }
            catch (ApplicationException)
            {
            }
        }

        /// <summary>
        /// FullScreen表示
        /// </summary>
        private void DisplayFullScreenPreview()
        {
            try
            {
                // No window opens while a drag is in progress, and an existing window is kept
                // rather than recreated. The window is built only once, until FullScreenClosed
                // clears the field.
                if (bDragStarted)
                {
                    return;
                }
                if (FullScreenWindow == null)
                {
                    FullScreenWindow = new LrdFullScreenWindow();
                    POINT startPosition;
                    LayoutSetting layoutSetting = (LayoutSetting)(GD[LrdGlobalConst.LayoutSetting]);
                    // When both stored coordinates are 10, the mouse cursor position picks the
                    // screen. Otherwise the stored position does.
                    if (layoutSetting.FullScreenPositionX == 10 && layoutSetting.FullScreenPositionY == 10)
                    {
                        NativeMethods.GetCursorPos(out startPosition);
                    }
                    else
                    {
                        startPosition = new POINT(layoutSetting.FullScreenPositionX, layoutSetting.FullScreenPositionY);
                    }
                    // The window is placed at the top-left of the screen containing the chosen
                    // point and sized to that screen's full bounds. StartPos records that corner
                    // rather than the original point.
                    Screen scr = ScreenClass.CurrentScreen(startPosition);
                    startPosition.X = scr.Bounds.Left;
                    startPosition.Y = scr.Bounds.Top;
                    FullScreenWindow.Left = startPosition.X;
                    FullScreenWindow.Top = startPosition.Y;
                    FullScreenWindow.Width = (double)scr.Bounds.Width;
                    FullScreenWindow.Height = (double)scr.Bounds.Height;
                    FullScreenWindow.WindowSize = new Size(scr.Bounds.Width, scr.Bounds.Height);
                    FullScreenWindow.StartPos = startPosition;
                    FullScreenWindow.Owner = this;
                    // The keys (Enter, Space, …) and the player commands work in full screen too, as in the player control.
                    FullScreenWindow.InputBindings.AddRange(InputBindings);
                    FullScreenWindow.CommandBindings.AddRange(CommandBindings);
                    // The four handlers subscribed here are removed again in FullScreenClosed.
                    FullScreenWindow.SetNumberOfAsset += new LrdFullScreenWindow.SetNumberOfAssetHandler(SetNumberOfAsset);
                    FullScreenWindow.SetNoImage += new LrdFullScreenWindow.SetNoImageHandler(SetNoImage);
                    FullScreenWindow.Closed += new EventHandler(FullScreenClosed);
                    FullScreenWindow.Loaded += new RoutedEventHandler(FullScreenLoaded);
                    // Show is not modal, so the main window stays usable. FullScreenLoaded fills
                    // in the preview once the window has loaded.
                    FullScreenWindow.Show();
                }
            }
            catch (InvalidOperationException)
            {
            }
            catch (NullReferenceException)
            {
            }
        }

        /// <summary>
        /// フルスクリーンロード時
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">RoutedEventArgsの派生クラスのイベント引数</param>
        private void FullScreenLoaded(object sender, EventArgs e)
        {
            // Pushes the current preview item into the new window, then checks how it overlaps the
            // main window.
            UpdatePreview();
            checkIntersect();
        }

        /// <summary>
        /// フルスクリーン終了時
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">EventArgsの派生クラスのイベント引数</param>
        private void FullScreenClosed(object sender, EventArgs e)
        {
            if (FullScreenWindow != null)
            {
                // Each removal with a newly created delegate works because delegates compare equal
                // by target and method. This detaches the exact handlers added in
                // DisplayFullScreenPreview.
                FullScreenWindow.SetNumberOfAsset -= new LrdFullScreenWindow.SetNumberOfAssetHandler(SetNumberOfAsset);
                FullScreenWindow.SetNoImage -= new LrdFullScreenWindow.SetNoImageHandler(SetNoImage);
                FullScreenWindow.Closed -= new EventHandler(FullScreenClosed);
                FullScreenWindow.Loaded -= new RoutedEventHandler(FullScreenLoaded);
                FullScreenWindow.Close();
                // Clearing the field lets the next DisplayFullScreenPreview build a fresh window,
                // and postFullScreenOperation records that full screen has just ended.
                FullScreenWindow = null;
                postFullScreenOperation = true;
            }
            // Focus returns to the main window whether or not a full-screen window existed.
            Activate();
        }
        #endregion // FullScreenWindow
        #region Other
        /// <summary>
        /// プレビュー画面開放
        /// </summary>
        /// <param name="bClosePlayer">プレイヤークローズ可否</param>
        private void ReleasePreviewImage(bool bClosePlayer = true)
        {
            // With no preview item there is nothing to release, so the player is not closed
            // either.
            if (previewImageFile == null)
            {
                return;
            }
            // The field is cleared before the player is closed, so GetPreviewImage returns null
            // from here on.
            previewImageFile = null;
            if (bClosePlayer)
            {
                var player = GetPlayerInstance();
                if (player != null)
                {
                    player.Close();
                }
            }
        }

        /// <summary>
        /// プレビュー画面取得
        /// </summary>
        /// <returns>プレビュー画面</returns>
        public ImageFile GetPreviewImage()
        {
            // Returns the shared preview item, or null when nothing is previewed.
            return this.previewImageFile;
        }

        /// <summary>
        /// プレビュー画面設定
        ///  (nullを指定するとプレビューを閉じる)
        /// </summary>
        /// <param name="ifile">ImageFile</param>
        public void SetPreviewImage(ImageFile ifile)
        {
            // プレビュー更新予約中に停止要求が来た場合はキャンセルしている
            if (bBypassSetPreviewImage)
            {
                return;
            }

            // A null item releases the preview, closes the player and refreshes the panes, so they
            // show nothing.
            if (ifile == null)
            {
                ReleasePreviewImage();
                UpdatePreview();
                return;
            }
            /* AssetIDかImageFileに値があると有効な場合とする
             * ImageFileのGuidで判断すると結果が返るイベントでImageFileが更新されて、
             * 結果表示の取得結果でプレビューに出なくなったので、GuidとImageFileの比較方法を変更。
             */
            if ((ifile.Guid == null && ifile.media == null) ||
                (previewImageFile != null && ifile.Guid == previewImageFile.Guid) ||
                (ifile.mediaType != MediaType.Picture && ifile.mediaType != MediaType.Movie && ifile.mediaType != MediaType.Audio))
            {
                // The item is ignored when it has neither an asset ID nor media, has the same
                // asset ID as the current preview, or is not a picture, movie or audio. In all
                // these cases the current preview stays.
                return;
            }

            // The player is closed only when the new item is a still picture. For movie or audio
            // the close is skipped while the new item replaces the old.
            bool bStilImageDispose = true;
            if (ifile.mediaType == MediaType.Movie || ifile.mediaType == MediaType.Audio)
            {
                bStilImageDispose = false;
            }
            ReleasePreviewImage(bStilImageDispose);
            // The new item is stored before the thumbnail check and the refresh, both of which
            // read it back through GetPreviewImage.
            previewImageFile = ifile;
            if (bUpdatePreview)
            {
                ChekUpdateThumbanil();
            }
            // The panes are refreshed only when a preview is on screen. Otherwise the item is just
            // stored for later.
            if (IsFullScreenMode() || PreviewPane.IsVisible)
            {
                // 実行中にまた入ってくる可能性はあるが、その場合は停止してやり直し、としたい
                UpdatePreview();
            }
        }


        /// <summary>
        /// サムネイルチェック
        /// </summary>
        private void ChekUpdateThumbanil()
        {
            // Items without an asset ID are skipped.
            var ifile = GetPreviewImage();
            // An item that has media but no asset ID is in no catalog, so there is nothing to check.
            if (ifile == null || ifile.Guid == null)
            {
                return;
            }
            // The asset ID value is passed as the task argument. The worker therefore uses the ID
            // captured now, even if the preview item changes before it runs.
            GD.TaskStart(PreviewTF.StartNew(delegate(object arg) {
                try {
                    ulong art = (ulong)arg;

                    // The ID object, the asset and the media source are all disposed by their
                    // using blocks when the check ends or returns early.
                    using (LrdAssetID aid = new LrdAssetID(art))
                    using (ILrdAsset asset = GD.DB.GetAsset(aid))
                    {
                        // An ID the database no longer knows, or a URI that yields no media
                        // source, ends the check without an update.
                        if (asset == null)
                        {
                            return;
                        }
                        string uri = ((ILrdAssetReader)asset).GetURI();
                        using (ILrdMediaAsset msrc = LrdMediaSourceResolver.CreateSource(uri))
                        {
                            if (msrc == null)
                            {
                                return;
                            }

                            // 別動作中、またはサムネイル管理がない場合は実行しない
                            if ((LrdCurrentSideBar)(GD[LrdGlobalConst.CurrentSideBar]) == LrdCurrentSideBar.PLAYBOX ||
                                GD[LrdGlobalConst.ThumbmailManager] == null
                                )
                            {
                                return;
                            }

                            // The store value is checked for null above but may still be another
                            // type. The as cast covers that case.
                            ILrdThumbnailManager lt = GD[LrdGlobalConst.ThumbmailManager] as ILrdThumbnailManager;
                            if (lt == null)
                            {
                                return;
                            }
                            // The thumbnail update runs on this worker, not on the UI thread.
                            DaysCore.Update(GD.DB, msrc, lt);
                        }
                    }
                }
                catch (InvalidCastException) { }
                catch (ObjectDisposedException) { }
                catch (ILrdCoreException) { }
                catch (NullReferenceException) { }
            }, ifile.Guid.id), "ThumbanilCheck");

        }

        /// <summary>
        /// プレビュー更新
        /// </summary>
        private void UpdatePreview()
        {
            try
            {
                ImageFile ifile = GetPreviewImage();
                // The pane's source is recorded before the data context changes, so the code can
                // tell whether setting the context caused navigation to another page.
                Uri pageSource = this.PreviewPane.Source;
                this.PreviewPane.DataContext = ifile;
                // An item of the same kind keeps the page (no navigation, no LoadCompleted): the page takes it here.
                if (this.PreviewPane.Source == pageSource) PreviewFrame_Loaded(null, null);
                // FullScreenが開いていたら、そちらも更新する
                if (FullScreenWindow != null)
                {
                    // An unchanged hash code is taken as the same item already shown, and the
                    // full-screen window is left as it is.
                    if ((FullScreenWindow.DataContext != null) && (ifile != null) && (FullScreenWindow.DataContext.GetHashCode() == ifile.GetHashCode()))
                    {
                        return;
                    }

                    // 静止画プレビューなら表示する
                    LrdPreviewForStill still = FullScreenWindow.FullScreenPreviewFrame.Content as LrdPreviewForStill;
                    // Only a still-image page makes the full-screen frame visible here. Other
                    // pages keep their current visibility.
                    if (still != null)
                    {
                        FullScreenWindow.FullScreenPreviewFrame.Visibility = Visibility.Visible;
                    }
                    // A null item is passed through as well, which clears the full-screen preview.
                    FullScreenWindow.DataContext = ifile;
                }

            }
            catch (NullReferenceException) { }
        }
        #endregion //#Other

    }
}
