/*
 * Runs a background loop that takes queued ImageFile items from a bounded blocking queue. For each
 * item with no media and no thumbnail yet, it schedules a task on a shared scheduler. The task
 * builds the media, renders a thumbnail, freezes it and stores it under the item's write lock.
 * AddList fills the queue, optionally draining it first. CompleteAdding and Dispose stop the loop
 * by completing the queue and cancelling the token. ThumbnailEvent is reset when a task starts and
 * set when it ends, so Dispose can wait for a running task.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Days.Tools;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;

namespace Days.ClientApplication
{
	public class ThumbnailthreadClass : IDisposable
	{
		#region private Class & Field
		/// <summary>
		/// 同時にサムネイル作成する最大数
		/// 以下の値を変更するときはMainWindow.CreateMedia()内のLrdAssetKeyNameCache.Asset(,,,,)を使った処理も確認すること
		/// </summary>
		static int MaxTaskNumber = 1;
		/// <summary>
		/// Being static, this scheduler is shared by every instance of the class.
		/// </summary>
		static LimitedConcurrencyLevelTaskScheduler lcts
			= new LimitedConcurrencyLevelTaskScheduler(MaxTaskNumber);
		LrdGlobalData GD = LrdGlobalData.GetInstance();
		TaskFactory lthumfactory = new TaskFactory(lcts);
		CancellationTokenSource source = new CancellationTokenSource();
		/// <summary>
		/// Starts signalled, so the WaitOne in Dispose returns at once when no thumbnail task has
		/// run.
		/// </summary>
		internal ManualResetEvent ThumbnailEvent = new ManualResetEvent(true);
		MainWindow _main;

		/// <summary>
		/// リストの最大数
		/// </summary>
		static int ListMaxCount = 1000;
		// BlockingCollectionを使用
		// http://msdn.microsoft.com/ja-jp/library/dd267312.aspx
		BlockingCollection<ImageFile> collection = new BlockingCollection<ImageFile>(
				new ConcurrentQueue<ImageFile>(), ListMaxCount);
		#endregion

		#region Constructor & Finalizer
		/// <summary>
		/// Thumbnailthreadクラスの初期化
		/// </summary>
		internal ThumbnailthreadClass()
		{
		}
		#endregion

		#region Method
		/// <summary>
		/// 進行中のTask実行をキャンセル
		/// </summary>
		internal void Cancel()
		{
			try
			{
				// Swallowing ObjectDisposedException lets Cancel be called during shutdown.
				lcts.Cancel();
			}
			catch (ObjectDisposedException)
			{
			}
		}
		/// <summary>
		/// もう追加はしないのでリストを解放するように指示
		/// </summary>
		internal void CompleteAdding()
		{
			// Once adding is complete, later TryAdd calls in AddList throw
			// InvalidOperationException. Cancelling the token also wakes ThumbnailThread if it is
			// blocked in TryTake.
			collection.CompleteAdding();
			if (source != null)
			{
				source.Cancel();
			}
		}
		/// <summary>
		/// アイテムをリストに追加する
		/// </summary>
		/// <param name="list">追加するアイテムのリスト</param>
		/// <param name="bClear">true.全部クリアしてからListの中身を追加する</param>
		internal void AddList(List<ImageFile> list, bool bClear = true)
		{
			if (bClear)
			{
				// キャンセルしておく
				lcts.Cancel();
				// ClearはThread Safeではないので使わないで手動で出し切る
				// この方法だと、溜まってしまったらlist.Countが0になることはない
				ImageFile imgf = null;
				// A zero timeout ends the drain as soon as the queue is empty, without blocking.
				while (collection.TryTake(out imgf, 0))
				{
					;
				}
			}
			// Listを追加する
			try
			{
				foreach (ImageFile imgf in list)
				{
					// With an infinite timeout, this blocks while the queue holds 1000 items,
					// until the consumer takes one or the token is cancelled. On cancellation the
					// rest of the list is not added.
					collection.TryAdd(imgf, -1, source.Token);
				}
			}
			catch (OperationCanceledException)
			{
				// 何もしない
			}
			catch (InvalidOperationException)
			{
				// collectionが置き換わる場合がある
				// メインスレッドでキャンセルされた場合はここを通る
			}
		}
		#endregion
		internal void ThumbnailThread()
		{
			// IsCompleted becomes true only after CompleteAdding and once the queue is empty.
			while (!collection.IsCompleted)
			{
				ImageFile imgf = null;
				try
				{
					// Dispose sets source to null, which also ends the loop here.
					if (source == null || source.Token.IsCancellationRequested)
					{
						// 脱出
						break;
					}
					if (collection.TryTake(out imgf, -1, source.Token))
					{
						// An item taken just as cancellation arrives is dropped, not processed.
						if (source.Token.IsCancellationRequested)
						{
							// 脱出
							break;
						}
						MakeThumbnailTask(imgf);
					}
				}
				catch (ArgumentNullException)
				{
				}
				catch (OperationCanceledException)
				{
					// TryTake throws this when the token is cancelled while it waits.
					break;
				}
			}
		}
		/// <summary>
		/// サムネイルイメージが無い場合にイメージを作る
		/// </summary>
		/// <param name="ifile">対象となるイメージ</param>
		private void MakeThumbnailTask(ImageFile ifile)
		{
			// The do/while(false) lets each break skip scheduling the task.
			do
			{
				if (ifile == null || ifile.Guid == null || ifile.media != null)
				{
					break;
				}
				if (ifile.GetBitmapThumbnail() != null)
				{
					break;
				}
				if (_main == null)
				{
					// The main window is read on the UI thread through the dispatcher, and the
					// result is cached in _main.
					App.Current.Dispatcher.Invoke(() =>
					{
						_main = Application.Current.MainWindow as MainWindow;
					});
				}

				// ifile is passed as the task state, so img below is the same object. If the token
				// is already cancelled, the task never runs and the event is not reset.
				lthumfactory.StartNew((arg) =>
				{
					ThumbnailEvent.Reset();
					ImageFile img = arg as ImageFile;
					if (img != null)
					{
						if (ifile.GetLockObject() == null)
						{
							ThumbnailEvent.Set();
							return;
						}
						// The upgradeable read lock taken here lets the later EnterWriteLock on
						// the same item upgrade it.
						ifile.GetLockObject().EnterUpgradeableReadLock();
						try
						{
							if (img.GetAsset() != null)
							{
								if (source.Token.IsCancellationRequested)
								{
									// Returning still runs the outer finally, which releases the
									// lock and sets the event.
									return;
								}

								ILrdMediaApplicationSettings media = null;
								if (_main != null)
								{
									media = _main.MediaApplicationSettings;
								}
								ILrdMedia imedia = null;
								if (ifile.bFileSystemDB)
								{
									// Items from the file-system database get no thumbnail
									// manager.
									imedia = DaysCore.CreateMedia(img.GetAsset(), null, media);
								}
								else
								{
									imedia = DaysCore.CreateMedia(img.GetAsset(), GD[LrdGlobalConst.ThumbmailManager] as ILrdThumbnailManager, media);
								}
								try
								{
									if (imedia != null)
									{
										// The height is 9/16 of the width; for a width of 160 it
										// is (int)90.0 = 90.
										BitmapSource bsrc = imedia.GetThumbnailPix(int.MinValue, DaysCore.LrdThumbnailSizeM,
																 (int)(DaysCore.LrdThumbnailSizeM * 9.0f / 16.0f), false);

										if (bsrc == null)
										{
											return;
										}
										// Freezing lets the bitmap be used from other threads,
										// such as the UI thread.
										bsrc.Freeze();
										img.GetLockObject().EnterWriteLock();
										try
										{
											img.NormalBitamp = bsrc;
										}
										finally
										{
											img.GetLockObject().ExitWriteLock();
										}
									}
								}
								finally
								{
									if (imedia != null)
									{
										imedia.Dispose();
									}
								}
							}
						}
						catch (ApplicationException)
						{
							// 指定されたパスのデータファイルが見つからなかったり(ApplicationException)・・・
						}
						finally
						{
							if (ifile.GetLockObject() != null)
							{
								ifile.GetLockObject().ExitUpgradeableReadLock();
							}
							ThumbnailEvent.Set();
						}
					}
				}, ifile, source.Token);
			} while (false);
		}
		#region Dispose
		bool disposed = false;
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					if (lcts != null)
					{
						Cancel();
						int Count = 0;
						// Polls at most about 100 times at 100 ms intervals, roughly 10 seconds,
						// for scheduled work to finish.
						while (lcts.GetProcessingCount() > 0)
						{
							Count++;
							if (Count > 100)
							{
								break;
							}
							try
							{
								Thread.Sleep(100);
							}
							catch (ThreadAbortException)
							{
							}
						}
						// Waits with no timeout until a running task sets the event.
						ThumbnailEvent.WaitOne();
					}
					if (collection != null)
					{
						collection.Dispose();
					}

					if (source != null)
					{
						source.Cancel();
						source.Dispose();
						// A null source tells ThumbnailThread to exit its loop.
						source = null;
					}
					if (ThumbnailEvent != null)
					{
						ThumbnailEvent.Dispose();
					}
				}
				disposed = true;
			}
		}
		#endregion
	}
}
