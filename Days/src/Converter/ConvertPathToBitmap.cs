/*
 * A WPF multi-value converter that takes an asset id and an Image control, queues a preview load
 * on a one-thread background task factory, and always returns null; the pictures reach the
 * controls only through dispatcher calls. A static cancellation source is shared by all calls, so
 * each new conversion cancels the one before it, and the source is also published to the global
 * data store. A global ManualResetEvent is reset while a preview is being produced and set again
 * when it finishes. For plugin devices in the file-system sidebar, the load is handed to a queued
 * open command, and OpendPlugin pushes the picture when that command ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Days.ClientApplication;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.QueuedCommand;
using Days.Tools;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Converters;
using GalsaVia;
using System.Windows.Threading;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using Days.JalveRio;


namespace Days.Converter
{
    public class ConvertPathToBitmap : IMultiValueConverter
    {
        /// <summary>
        /// A concurrency level of 1 makes the loads queued here run one after another in queue
        /// order, so two loads started by this converter never overlap.
        /// </summary>
        private static LimitedConcurrencyLevelTaskScheduler rrTs = new LimitedConcurrencyLevelTaskScheduler(1);
        private static TaskFactory ttTf = new TaskFactory(rrTs);
        /// <summary>
        /// Created once and shared by all instances; it is shown whenever no pixels can be
        /// obtained.
        /// </summary>
        private static BitmapFrame defbitmap = BitmapFrame.Create(new Uri(GarsavelIconResources.GarsavelOfflineImagePath));
        private static Task tsk = null;
        /// <summary>
        /// Source of the most recent conversion. Each call replaces it, and a task's finally clears
        /// it only if no newer call has replaced it since.
        /// </summary>
        private static CancellationTokenSource source = null;

        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        private MainWindow main = Application.Current.MainWindow as MainWindow;

        /// <summary>
        /// Set from the image file's Guid id whenever a load leaves its try block, whether or not
        /// the load succeeded.
        /// </summary>
        private static ulong PreID = 0;

        /// <summary>
        /// values[0] must be the asset id and values[1] the target Image. The return value is null
        /// on every path, because the image sources are assigned as side effects.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            CancellationTokenSource tsource = null;
            if (values == null)
            {
                return null;
            }

            if (values[0] == null)
            {
                return null;
            }

            if (values[1] == null)
            {
                return null;
            }

            LrdAssetID id = values[0] as LrdAssetID;
            Image img = values[1] as Image;
            if (img == null) return null;
            // A hidden image that already carries a Tag is skipped, so it starts no load; a hidden
            // image with no Tag still loads.
            if (!img.IsVisible && img.Tag != null) return null;

            // Because values[0] is cast with "as", a value of the wrong type also ends up here as
            // the default and clears the image.
            if (id == default(LrdAssetID))
            {
                img.Source = null; return null;
            }

            // Cancelling the previous source makes an older load that is still queued or running
            // drop out at its next token check.
            if (source != null) source.Cancel();
            tsource = new CancellationTokenSource();
            source = tsource;

            GD[LrdGlobalConst.CurrentCancellationTokenSource] = source;

            // By this point the previous source has already been cancelled and replaced, even
            // though no new load gets scheduled.
            if (GD[LrdGlobalConst.PreviewStilProcessingEvent] == null) return null;
            ManualResetEvent PreviewEvent = GD[LrdGlobalConst.PreviewStilProcessingEvent] as ManualResetEvent;
            if (PreviewEvent == null) return null;
            ImageFile ifile = img.DataContext as ImageFile;

            // The token is passed to StartNew, so a task cancelled before it starts never runs its
            // body; the lock is then never taken and the event is never reset.
            tsk = ttTf.StartNew((arg) =>
            {
                var argTuple = arg as Tuple<ImageFile, Image>;
                ImageFile Imagefile = argTuple.Item1;
                Image im = argTuple.Item2;
                // A missing file or an unknown media type clears the bound image on the UI thread
                // and loads nothing.
                if (Imagefile == null || Imagefile.mediaType == MediaType.Unknown)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action<Image>)((Image argImage) => { argImage.Source = null; }), im); 
                    return;
                }

                System.Windows.Size size = Imagefile.sFrameSize;

                // On the UI thread, caps each image control whose first tuple item is 0 to the
                // frame size. A zero dimension lifts the cap: a 1920×0 frame gives a MaxWidth of
                // 1920 and an infinite MaxHeight.
                Application.Current.Dispatcher.BeginInvoke((Action<System.Threading.CancellationToken>)((System.Threading.CancellationToken ctarg)=> {
                    var iia = main.GetImageControl();
                    iia.ForEach((iii) =>
                    {
                        if (iii.Item1 == 0)
                        {
                            if (size.Width != 0)
                            {
                                iii.Item2.MaxWidth = size.Width;
                            }
                            else
                            {
                                iii.Item2.MaxWidth = double.PositiveInfinity;
                            }
                            if (size.Height != 0)
                            {
                                iii.Item2.MaxHeight = size.Height;
                            }
                            else
                            {
                                iii.Item2.MaxHeight = double.PositiveInfinity;
                            }
                        }
                    });
                    
                }), tsource.Token);

                try
                {
                    // From here on the event stays reset until the finally block sets it, on both
                    // the normal and the exception paths.
                    PreviewEvent.Reset();

                    // The read lock is held while the asset is read and pixels are fetched, and it
                    // is released in finally.
                    Imagefile.GetLockObject().EnterReadLock();

                    ILrdAsset img_ass = Imagefile.GetAsset();
                    // With no asset, every image control shows the file's own Image, or the
                    // default bitmap if that is null, unless the load has been cancelled.
                    if (img_ass == null)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action<BitmapSource, System.Threading.CancellationToken>)
                        ((BitmapSource bmp_source, System.Threading.CancellationToken cancel_token) =>
                        {
                            if (cancel_token.IsCancellationRequested) return;
                            if (main == null) return;
                            var is_im = main.GetImageControl().Select(p => p.Item2);
                            foreach (var t in is_im)
                            {
                                t.Source = bmp_source ?? defbitmap;
                            }
                        }), Imagefile.Image, tsource.Token);
                        return;
                    }

                    bool isPreview = true;

                    BitmapSource big_bmp = null;
                    // A thumbnail manager is supplied only for files that are not from the
                    // file-system database.
                    ILrdThumbnailManager thumb_man = (ifile.bFileSystemDB) ? null : GD[LrdGlobalConst.ThumbmailManager] as ILrdThumbnailManager;
                    using (var _img = DaysCore.CreateMedia(img_ass, thumb_man, main.MediaApplicationSettings))
                    {
                        // Starts the loading circles. The matching EndLoadingCircle call is queued
                        // later on the same dispatcher, so the two run in order.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var is_p_f = main.GetPreviewFrame().Where(p=>!(p.Item2 == null));
                            foreach (var t in is_p_f)
                            {
                                var content = t.Item2.Content as IPreviewForXXX;
                                if (content != null) content.StartLoadingCircle();
                            }
                        }));

                        // When a plugin device node is selected in the file-system sidebar, any
                        // open that can be cancelled is cancelled and an open command for this
                        // node and image is queued. The direct preview fetch is then skipped, and
                        // the picture arrives later through OpendPlugin.
                        if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.FileSystem)
                        {
                            var node = GD[LrdGlobalConst.CurrentItem] as Days.JalveRio.FolderTreeViewModel.TreeNode;
                            if (node != null)
                            {
                                LrdMediaDeviceType device_type = node.GetDeviceMediaType();
                                if (device_type == LrdMediaDeviceType.kLrdMediaDeviceType_Plugin)
                                {
                                    LrdOperationTask exlotask = GD[LrdGlobalConst.PlayOpenQueue] as LrdOperationTask;
                                    //進捗中のを中断しないとだめかもしれない
                                    if (exlotask.CanCancel()) exlotask.Cancel();

                                    LrddDevicePlayerOpenCommand exOpennow = new LrddDevicePlayerOpenCommand(true, node, im);
                                    exOpennow.UIEnd += OpendPlugin;

                                    exlotask.addOperation(exOpennow, Imagefile.GetAsset().GetURI());
                                    isPreview = false;
                                }
                            }
                        }
                        else
                        {
                            // Outside the file-system sidebar, a small thumbnail is fetched first
                            // and shown in the bound image alone, so something appears before the
                            // large fetch finishes. Freezing it lets the UI thread use a bitmap
                            // that was made on this thread.
                            var big_bgmp = _img.GetPix(int.MinValue, DaysCore.LrdThumbnailSizeS, DaysCore.LrdThumbnailSizeS, 1u);
                            if (big_bgmp != null)
                            {
                                big_bgmp.Freeze();
                                Application.Current.Dispatcher.BeginInvoke((Action<BitmapSource>)((BitmapSource argBmpSource) =>
                                {
                                    im.Source = argBmpSource;
                                }), big_bgmp);
                            }
                        }

                        if (isPreview)
                        {
                            CancellationToken previewToken = tsource.Token;
                            // Checked before the costly large fetch, so a load that a newer call
                            // has superseded stops here; the finally block still runs.
                            if (previewToken.IsCancellationRequested)
                            {
                                return;
                            }

                            // The large fetch is bounded at 2000×2000, and a null result falls
                            // back to the default bitmap.
                            big_bmp = _img.GetPix(int.MinValue, 2000, 2000, 0u);
                            if (big_bmp != null)
                            {
                                big_bmp.Freeze();
                            }
                            else
                            {
                                big_bmp = defbitmap;
                            }
                        }

                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var is_p_f = main.GetPreviewFrame().Where(p => !(p.Item2 == null));
                            foreach (var t in is_p_f)
                            {
                                var content = t.Item2.Content as IPreviewForXXX;
                                if (content != null) content.EndLoadingCircle();
                            }
                        }));
                    }

                    // On the plugin path big_bmp is still null at this point, so the dispatch
                    // below clears every image control until OpendPlugin supplies a picture.
                    CancellationToken token = tsource.Token;
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    Application.Current.Dispatcher.BeginInvoke((Action<BitmapSource, System.Threading.CancellationToken>)
                        ((BitmapSource arg2, System.Threading.CancellationToken arg3) =>
                        {
                            // Checked again on the UI thread, because a newer call may cancel the
                            // token after this work is queued but before it runs.
                            if (arg3.IsCancellationRequested) return;

                            if (main == null) return;
                            var is_iii = main.GetImageControl();

                            foreach (var t in is_iii.Select(p => p.Item2))
                            {
                                t.Source = null;
                                t.Source = arg2;
                            }

                        }), big_bmp, tsource.Token);
                }
                catch (ILrdCoreException)
                {

                }
                catch (ApplicationException)
                {

                }
                finally
                {
                    // The event is set and the lock released here, so a cancelled load or an
                    // exception swallowed above still unblocks anything waiting on the event.
                    PreID = ifile.Guid.id;

                    PreviewEvent.Set();
                    if (Imagefile != null)
                    {
                        Imagefile.GetLockObject().ExitReadLock();
                    }

                    // Clears the shared source only if no newer call has replaced it, so a newer
                    // load's source is never lost; the copy in global data stays in place.
                    if (source == tsource) source = null;
                }
            }, new Tuple<ImageFile, Image>(ifile, img), tsource.Token);
            return (null);
        }

        /// <summary>
        /// Handles the UIEnd event of the plugin open command. obj must be a Tuple whose first item
        /// is the opened media asset and whose second item is the Image given to the command. Any
        /// other shape returns early, and the event is still set in finally.
        /// </summary>
        protected void OpendPlugin(object obj, EventArgs e)
        {
            ILrdMediaAsset openedMedia = null;
            ManualResetEvent PreviewEvent = GD[LrdGlobalConst.PreviewStilProcessingEvent] as ManualResetEvent;

            if (PreviewEvent == null) return;

            PreviewEvent.Reset();
            try
            {
                var arg = obj as Tuple<ILrdMediaAsset, object>;
                if (arg == null) return;
                openedMedia = arg.Item1;
                if (openedMedia == null) return;

                Image im = arg.Item2 as Image;
                if (im != null)
                {
                    BitmapSource pix = null;
                    // If opening yields no source, or the source returns no pixels, the default
                    // bitmap is used instead.
                    using (var _vSrc = openedMedia.Open())
                    {
                        if (_vSrc != null)
                        {
                            pix = _vSrc.GetPix(int.MinValue, 2000, 2000, 0u);
                            if (pix == null)
                            {
                                pix = defbitmap;
                            }
                            else
                            {
                                pix.Freeze();
                            }
                        }
                        else
                        {
                            pix = defbitmap;
                        }
                    }

                    // Every image control is updated, not just im, and no cancellation token is
                    // checked here, so this picture is shown even if a newer conversion has
                    // started.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                    {
                        var is_im = main.GetImageControl().Select( p => p.Item2 );
                        foreach (var t in is_im)
                        {
                            t.Source = null;
                            t.Source = pix;
                        }
                    }));
                }
            }
            catch (ILrdCoreException)
            {
                return;
            }
            finally
            {
                // The opened asset is disposed in finally on every path after it has been read
                // from the tuple, including after an ILrdCoreException. Other exceptions propagate
                // once finally has run.
                if (openedMedia != null)
                    openedMedia.Dispose();

                PreviewEvent.Set();
            }
        }

        /// <summary>
        /// The conversion is one-way, so any binding that tries to write back throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
