// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.20.xaml.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // UpdateThumbnail(object, CancellationToken), a thumbnail loader that nothing calls (OnThumbnailViewUpdated exists nowhere); its name hid the class UpdateThumbnail that the main line calls.
        private async void UpdateThumbnail(object arg, CancellationToken ct)
        {
            try
            {
                var args = arg as Tuple<ILrdAssetCriteria, ILrdContentDB, bool>;
                // nullが入ることがある
                if (null == args.Item2)
                {
                    return;
                }

                if (null != this.CurrentViewCriteria)
                {
                    // The previous criteria are disposed before being replaced. When args.Item1 is
                    // null, CurrentViewCriteria keeps pointing at the disposed instance.
                    this.CurrentViewCriteria.Dispose();
                }
                if (null != args.Item1)
                {
                    // A copy is stored because args.Item1 is owned by the caller and passed on to
                    // MakeAssetView.
                    this.CurrentViewCriteria = shared_ref<ILrdAssetCriteria>.make_shared(args.Item1.CreateCopy());
                }

                bool isClearScroll = true;
                {
                    bool lockTaken = false;

                    try
                    {
                        // The asset view is rebuilt while holding dblockobj. lockTaken makes sure
                        // the lock is released only if Enter actually acquired it, even when
                        // MakeAssetView throws.
                        Monitor.Enter(this.dblockobj, ref lockTaken);
                        this.MakeAssetView(args.Item1, ct, args.Item2, true, isClearScroll, false, false);
                    }
                    finally
                    {
                        if (lockTaken)
                        {
                            Monitor.Exit(this.dblockobj);
                        }
                    }
                }

                UpDateViewEvent.Set();

                // When Item3 is false, the saved check flags are copied back onto every item. When
                // it is true, all check states in the database are cleared instead.
                if (false == args.Item3)
                {
                    // チェック状態の反映
                    ImageFile[] vec = GD.PL.getArray();
                    foreach (ImageFile f in vec)
                    {
                        f.checkItem = f.bCheckItem;
                        // The loop stops partway if the window is closing or the update is
                        // cancelled. In that case OnThumbnailViewUpdated is not called.
                        if (bClosing || ct.IsCancellationRequested)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    GD.DB.ClearCheckState();
                }

                if (isClearScroll && null != Application.Current)
                {
                    // The completion callback runs on the UI thread through a synchronous Invoke.
                    // Application.Current can be null during shutdown.
                    Application.Current.Dispatcher.Invoke(new Action<CancellationToken, bool>(this.OnThumbnailViewUpdated), ct, args.Item3);
                }
            }

            catch (ApplicationException) { }
        }
    }
}
