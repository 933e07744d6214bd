/*
 * Keeps the shared photo list and the asset-count display in step with notifications about
 * registered and deleted assets. An "add" notification under the OneYearPhotos, Smart or Favorite
 * sidebar queues a task on a one-at-a-time scheduler. That task loads the asset and tests it
 * against the current view's filter. It then hands the insert to the WPF dispatcher, which places
 * the item in date order with date headers. Two one-shot timers drive the count updates: the main
 * timer restarts on every notification, while the all timer is armed once per burst. Both push
 * SetNumberOfAsset onto UITaskScheduler. Deletion only touches the list in the Trash sidebar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Microsoft.WindowsAPICodePack.Shell;
using Days.LrdConstant;
using JalveRio;
using Days.LrdImageItem;
using Days.LrdGlobalDataName;
using System.Xml.Serialization;
using Days.Tools;

namespace Days.ClientApplication
{
	public class LrdMainWindowThread : IDisposable
	{
		public delegate void SetNumberOfAssetHandler( uint Flag );

		private LrdGlobalData GD = LrdGlobalData.GetInstance();
		/// <summary>
		/// Each timer handler skips this when it is null, and each call site passes its own fixed
		/// flag value unchanged.
		/// </summary>
		public SetNumberOfAssetHandler SetNumberOfAsset;
		internal delegate ManualResetEventSlim GetManualEventForUpdateHnader( );
		/// <summary>
		/// AddCheckVideoOrStill asks for this event; if it is not set, every pending insert is
		/// cancelled and the item is dropped.
		/// </summary>
		internal GetManualEventForUpdateHnader GetManualEventForUpdate;
		/// <summary>
		/// Called on every 20th notification that arrives while the main timer is already running.
		/// </summary>
		internal NoPramNoReturnHandler UpDatingString;

		//	登録時、プレビューを作るのにキューイングするスケジューラー
		static LimitedConcurrencyLevelTaskScheduler regstTS = new LimitedConcurrencyLevelTaskScheduler( 1 );
		/// <summary>
		/// The scheduler is static with a concurrency of one, so insert tasks from all instances
		/// run one at a time, and CloseInsertTask cancels them all.
		/// </summary>
		TaskFactory regstTF = new TaskFactory( regstTS );

		bool disposed;			//	廃棄済かどうか（IDisposableインターフェイス実装するときのルール
		System.Timers.Timer UpdateTimer_main = new System.Timers.Timer { Enabled = false };			//	描画用の遅延発動タイマー（残数が 0 なら、すべて読み込めたはず）
		System.Timers.Timer UpdateTimer_all = new System.Timers.Timer { Enabled = false };			//	残数表示用の遅延発動タイマー（これは動作中にリセットをかけない）
		/// <summary>
		/// Counts notifications that arrive while the main timer is running; it is reset when the
		/// timer starts fresh and on reaching 20.
		/// </summary>
		int cnt = 0;

		/// <summary>
		/// Both timer handlers start their count tasks on this scheduler; only the constructor that
		/// takes a TaskScheduler sets it.
		/// </summary>
		TaskScheduler UITaskScheduler;	//	2016.04.24 UIスレッド

		/// <summary>
		/// Static, so every instance queues its count tasks here; GetTimerScheduler hands out the
		/// same object.
		/// </summary>
		static RemoveReentryTaskScheduler TimerCountOfAssetST = new RemoveReentryTaskScheduler();
		TaskFactory TimerCountOfAssetTF = new TaskFactory( TimerCountOfAssetST );

		/// <summary>
		/// Guards UpdateTimer_main and cnt, which are used by the notification method and the main
		/// timer handler.
		/// </summary>
		object lockObj = new object( );
		/// <summary>
		/// Guards UpdateTimer_all between the "add" path and its timer handler.
		/// </summary>
		object lockObj2 = new object( );
		public LrdMainWindowThread()
		{
			UpdateTimer_all.Elapsed += UpdateTimer_All;
			UpdateTimer_main.Elapsed += UpdateTimer_Tick;
		}

		/// <summary>
		/// ts becomes the scheduler for the count-update tasks, so it should belong to the UI
		/// thread.
		/// </summary>
		public LrdMainWindowThread(TaskScheduler ts)
		{
			UITaskScheduler = ts;
			UpdateTimer_all.Elapsed += UpdateTimer_All;
			UpdateTimer_main.Elapsed += UpdateTimer_Tick;
		}

		/// <summary>
		/// Static: it cancels the scheduler that all instances share, not just this instance's
		/// queued inserts.
		/// </summary>
		public static void CloseInsertTask()
        {
            regstTS.Cancel();
        }

		//////////////////////////////////////////////////////////////////////
		//	IDisposableインターフェースの実装
		/// <summary>
		/// リソースの解放を行う
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);			//	マネージリソース、アンマネージリソースの解放
			GC.SuppressFinalize(this);	//	デストラクタを呼ばないようにする
		}
		/// <summary>
		/// The disposed flag makes repeat calls do nothing. The timers are disposed only when
		/// disposing is true, but their handlers are detached in both cases.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)			// 解放済みでなければ
			{
				if (disposing)			// マネージリソース解放なら
				{
					try
					{
						if (this.UpdateTimer_main != null)
						{
							this.UpdateTimer_main.Dispose();
						}

						if (this.UpdateTimer_all != null)
						{
							this.UpdateTimer_all.Dispose();
						}
					}
					catch (System.ApplicationException aplE)
					{

					}
				}

				UpdateTimer_all.Elapsed -= UpdateTimer_All;
				UpdateTimer_main.Elapsed -= UpdateTimer_Tick;
				this.disposed = true;
			}
		}

		/// <summary>
		/// showItem must be null or a boxed int; null becomes -1, which shows all media types. Only
		/// "add" does extra work; the other update strings just restart the main timer. When there
		/// is no current sidebar, the method returns before touching either timer.
		/// </summary>
		internal void GetRegisteredMediaAndDisplayThumbnail(ulong guid, string update, object showItem, uint hresult = 0)
		{
			int ShowItem = -1;
			if (showItem != null)
			{
				ShowItem = (int)showItem;
			}

			if (GD[LrdGlobalConst.CurrentSideBar] == null)
			{
				return;
			}

			LrdCurrentSideBar cur = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
			if (update == "add")
			{
				switch (cur)
				{
					case LrdCurrentSideBar.OneYearPhotos:
					case LrdCurrentSideBar.Smart:
					case LrdCurrentSideBar.Favorite:
						// InsertItem is async void, so control returns here at its first await and
						// the insert completes later.
						InsertItem(guid, ShowItem);  //	 Addしても、テキストボックスは変化しないので、切り分ける必要がある

						//	本スレッドに不利な使い方だが、登録処理はワーカースレッドで行われる
						//	というか、RunWorkerCompletedのタイミングと、終了メッセージで来るタイミングが違うので・・・
						lock (lockObj2)
						{
							// Armed only when idle and never restarted, so with 1000 ms and
							// AutoReset false it fires once, one second after the first add of a
							// burst, and can then be armed again.
							if (!this.UpdateTimer_all.Enabled)
							{
								this.UpdateTimer_all.Interval = 1000;
								this.UpdateTimer_all.Enabled = true;
								this.UpdateTimer_all.AutoReset = false;
								this.UpdateTimer_all.Start();
							}
						}
						break;


					default:
						break;
				}
			}
			else if (update == "update")
			{

			}
			else if (update == "delete")
			{

			}
			else if (update == "display")
			{

			}

			// Each notification restarts the 3000 ms countdown, so the timer fires three seconds
			// after the last one. Example: notifications at 0, 1 and 2 s make it fire at 5 s.
			lock (lockObj)
			{
				//	スタートした最初の処理
				if (!this.UpdateTimer_main.Enabled)
				{
					this.UpdateTimer_main.Interval = 3000;
					this.UpdateTimer_main.Enabled = true;
					this.UpdateTimer_main.AutoReset = false;
					this.UpdateTimer_main.Start();
					cnt = 0;
				}
				else
				{
					cnt++;
					if (cnt == 20)
					{
						//	ハンドラができた時に入る方がベター
						if (UpDatingString != null)
						{
							UpDatingString();
						}
						cnt = 0;
					}
					// Stop followed by Start resets the elapsed interval of a System.Timers.Timer.
					UpdateTimer_main.Stop();
					UpdateTimer_main.Start();
				}
			}

		}

		internal RemoveReentryTaskScheduler GetTimerScheduler()
		{
			return TimerCountOfAssetST;
		}

		/// <summary>
		/// 処理中、となるのを表示するタイマー（プレビュー画像を作っているときは、「処理中」と出す）
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UpdateTimer_Tick(object sender, EventArgs e)
		{
			// Runs on a thread-pool thread. The count update is queued to UITaskScheduler and not
			// waited on.
			if (Application.Current != null && SetNumberOfAsset != null)
			{
				//	----- LRD_EDIT 2016.08.06  UI的な描画はOSのスレッドにキューイングして、もうこれからは、待機しないようにする
				TimerCountOfAssetTF.StartNew( () =>
				{
					SetNumberOfAsset( 131 );
				}, CancellationToken.None, TaskCreationOptions.None, UITaskScheduler );
			}

			// Turning the timer off under the lock lets the next notification see Enabled as
			// false, start a new cycle and reset cnt.
			lock ( lockObj )
			{
				try
				{
					if( UpdateTimer_main != null)
					{
						UpdateTimer_main.Stop( );
						UpdateTimer_main.Enabled = false;
					}
				}
				catch (NullReferenceException nullE)
				{
				}
			}
		}

		/// <summary>
		/// 読み込んだ数表示を行うタイマー（遅延発動、途中でとまることはないので、スレッドの競合には対応しない）
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UpdateTimer_All(object sender, EventArgs e)
		{
			// Same pattern as the main timer, but with its own flag and its own lock.
			if (Application.Current != null && SetNumberOfAsset != null)
			{
				//	----- LRD_EDIT 2016.08.06  UI的な描画はOSのスレッドにキューイングして、もうこれからは、待機しないようにする
				TimerCountOfAssetTF.StartNew( () =>
				{
					SetNumberOfAsset( 3 );
				}, CancellationToken.None, TaskCreationOptions.None, UITaskScheduler );
			}

			lock (lockObj2)
			{
				try
				{
					if (UpdateTimer_all != null)
					{
						UpdateTimer_all.Stop();
						UpdateTimer_all.Enabled = false;
					}
				}
				catch (NullReferenceException nullE)
				{
				}
			}
		}

		/// <summary>
		/// The database work runs on the single-concurrency factory. The list change itself is
		/// queued to the dispatcher afterwards. OperationCanceledException and AggregateException
		/// from the awaited task are swallowed.
		/// </summary>
		private async void InsertItem(ulong guid, int ShowItem)
		{
			// Captured before queuing; the UI action later checks this same list's Count against
			// the page size.
			PhotoList PL = GD.PL;
			if (PL == null)
			{
				return;
			}

			try
			{
				await regstTF.StartNew( (object arg) =>
				{
					using (LrdAssetID id = new LrdAssetID(guid))
					{
						ImageFile iFile = new ImageFile(id, GD.DB);
						if (iFile == null )
						{
							return;
						}

						//---- LRD_EDIT 2017.04.06  新規に取り込んだ、参照ピクチャーから 今後表示しないように設定されたフォルダ内のアセットがスケジュールで表示されない対応
						if( GD[LrdGlobalConst.GenericPage] == null )
						{
							return;
						}
						// Nothing is inserted while this page flag is true.
						if( ( (GenericPageDlg)GD[LrdGlobalConst.GenericPage] ).bOnlyNonDisplay == true )
						{
							return;
						}


						///////////////////////////////////////////////
						//	見えていないのに、スケジュールに登録した時、スケジュールは表示されるはず

						//	----- LRD_EDIT 2016.07.15  アプリケーション起動の時にnullになって死ぬから
						if ( GD[LrdGlobalConst.CurrentSideBar] == null )
						{
							return;
						}

						// Taken from the current view rather than the sidebar; it picks
						// date-ordered insertion with headers in AddCheckVideoOrStill.
						bool bTimeline = ((LrdViewMode)GD[LrdGlobalConst.CurrentView] == LrdViewMode.OneYearPhotos);

						LrdCurrentSideBar cur = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];
						if (cur == LrdCurrentSideBar.Favorite)
						{
							// Under Favorite, only assets with a favourite count above zero go on.
							if ( iFile.MyFavoriteCount <= 0 )
							{
								return;
							}
						}
						else if (cur == LrdCurrentSideBar.Smart)
						{
							// With no smart catalog ID set, no catalog test is made and the asset
							// passes.
							if (GD[LrdGlobalConst.SmartCatalogID] != null)
							{
								LrdSmartCatalogID smtID = GD[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;
								if( smtID == null )
								{
									return;
								}

								using( ILrdAssetCriteriaCreator assetCrceator = GD.DB.GetAssetCriteriaCreator())
								{
									using (ILrdAssetSmartCatalog smtC = GD.DB.GetSmartCatalog(smtID))
									{
										using (ILrdAssetCriteria smtCatalogCriteria = smtC.GetAssetCriteria())
										{
											// Check if this new Asset has the same AssetCriteria
											using (ILrdAssetIDVector ids = new ILrdAssetIDVector())
											{
												ids.Add(id);
												using (ILrdAssetCriteria selectedItemsCriteria = assetCrceator.AssetIDs(ids))
												{
													// ANDs the catalog's criteria with a criteria
													// holding only this asset. An empty result means the
													// asset is not in the catalog.
													using (ILrdAssetCriteria testAssetCriteria = assetCrceator.And(smtCatalogCriteria, selectedItemsCriteria))
													{
														using (ILrdAssetIDVector testIds = GD.DB.GetAssetIDs(testAssetCriteria))
														{
															if (testIds.Count <= 0)
															{
																return;
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}

						// cur is captured when the task runs and passed in by BeginInvoke, which
						// does not wait for the action.
						Action<LrdCurrentSideBar> action = delegate (LrdCurrentSideBar a_cur)
						{
							try
							{
								if (Application.Current == null)
								{
									//	----- LRD_EDIT 2016.08.06  因果関係不明、変なエラーが出て、よくわからないので、エラーを無視する
									return;
								}
								MainWindow mw = Application.Current.MainWindow as MainWindow;

								if (mw == null)
								{
									return;
								}
								// Stops once the list holds a full page. Example: with
								// AssetCountOf1Page 100 and 100 items, nothing is added.
								if ((long)mw.AssetCountOf1Page <= PL.Count)
								{
									return;
								}

								if (a_cur == LrdCurrentSideBar.OneYearPhotos)
								{
									// In OneYearPhotos, items are added only when the main window
									// has no asset criteria applied.
									if (mw.AssetCriteria == null)
									{
										AddCheckVideoOrStill(iFile, ShowItem, bTimeline);
									}
								}
								else if (a_cur == LrdCurrentSideBar.Favorite || a_cur == LrdCurrentSideBar.Smart)
								{
									AddCheckVideoOrStill(iFile, ShowItem, bTimeline);
								}
							}
							catch (SEHException ex1)
							{
								return;
							}
							catch (NullReferenceException ex2)
							{
								return;
							}
							catch (InvalidAsynchronousStateException ex3)
							{
								return;
							}
							catch (ILrdCoreException lrdCoreException)
							{
								if (Application.Current != null)
								{
									// The action already runs on the dispatcher thread, where
									// Invoke runs the message box directly.
									Application.Current.Dispatcher.Invoke(() =>
									{
										// UIに対する操作を自分の処理として呼び出せる
										if (LrdCreateMessagebox.createMessagebox(LrdCreateMessage.Warning, "(m1320)Abandonment because ILrdCoreException announced when searching " + iFile.Guid.id.ToString(CultureInfo.InvariantCulture) + Environment.NewLine + lrdCoreException.ToString()) == true)
										{
											//	何もしない（あっても、なくても良い処理）
										}
									});
								}
							}
						};

						if (Application.Current != null)
						{
							Application.Current.Dispatcher.BeginInvoke( action, cur );
						}
                    }
                }, guid );
            }
            catch( OperationCanceledException opce )
            {

            }
            catch( AggregateException aggE )
            {

            }
        }

		/// <summary>
		/// Runs on the UI thread. It skips assets already in the list, and filters by the ShowItem
		/// bits before adding.
		/// </summary>
		private void AddCheckVideoOrStill(ImageFile iFile, int ShowItem, bool bTimeline)
		{

			//	同じ資産が、まだ追加されていなければ、追加する
			ImageFile retItem = GD.PL.FindItem(iFile.Guid);

			//	----- LRD_EDIT 2016.08.06  何らかの理由で最初の表示が終わらないまま、2回目の表示リクエストが来た時の対応
			//	RegisterAssetsWorker内の、最初の表示でも、有効になるようにして、対応する
			if (this.GetManualEventForUpdate != null)
			{
				ManualResetEventSlim mEven = GetManualEventForUpdate();
				if (mEven.IsSet == false)
				{
					// An unset event means an earlier display is still in progress, so all queued
					// inserts are cancelled and this one is dropped.
					LrdMainWindowThread.CloseInsertTask();
					return;
				}
			}

			if ( retItem == null )
			{
				if (bTimeline)
				{
					// -1, 3 and 7 let every media type through. Any other value filters by bit:
					// 0x01 pictures, 0x02 videos, 0x04 audio. Example: 5 passes pictures and
					// audio but not videos.
					if ((ShowItem == -1 || ShowItem == 3 || ShowItem == 7)
						|| ((ShowItem & 0x01) > 0 && iFile.mediaType == MediaType.Picture) || ((ShowItem & 0x02) > 0 && iFile.mediaType == MediaType.Movie) || ((ShowItem & 0x04) > 0 && iFile.mediaType == MediaType.Audio))
					{
						//	日付のヘッダーがなければ、付ける
						//	朝から夕方までの撮影で、割とハマリやすいです
						//	撮影時刻でソートされているので、追加したい画像より、日付が前になるものを見つけて、付加します
						PhotoList PL = GD.PL;
						// Finds the first entry older than the new item, either a non-header with
						// an earlier time or a header with an earlier date. Inserting before it
						// keeps the order from newest to oldest.
						ImageFile retValue = PL.FirstOrDefault( p => ( p.mediaType != MediaType.Header_Date && p.DTime < iFile.DTime ) || ( p.mediaType == MediaType.Header_Date &&  p.DTime.Date < iFile.DTime.Date) );
						
						// Nothing older exists, so the item is appended at the end, after a header
						// for its date unless the last item already has that date.
						if (retValue == null)
						{
							// With nothing older, the item goes at the end, after a header for its
							// date unless the last entry already has that date.
							ImageFile lastItem = PL.LastOrDefault();
							if (lastItem == null || lastItem.DTime.Date != iFile.DTime.Date)
							{
								ImageFile itemDT = ImageFile.CreateDateTimeHeader( iFile.DTime, 1, 1 );
								GD.PL.baseAdd( itemDT );
							}
							GD.PL.baseAdd( iFile );
						}
						else
						{
							// Example: the list is [H5, A(5th), H3, B(3rd)] and the new item is
							// from the 4th. The match is H3 at index 2. The new item goes in at 2,
							// and A at index 1 has a different date, so a header goes in at 2 as
							// well, giving [H5, A, H4, new, H3, B].
							int SelectedNum = PL.IndexOf(retValue);
							PL.Insert(SelectedNum, iFile);
							// At index 0 there is no entry before it, so a header is always added.
							if (SelectedNum == 0)
							{
								ImageFile itemDT = ImageFile.CreateDateTimeHeader( iFile.DTime, 1, 1 );
								PL.Insert( SelectedNum, itemDT );
							}
							else
							{
								//	日付に変更が出た時、「日付ヘッダー」を追加する
								ImageFile retValue2 = PL.ElementAt( SelectedNum - 1);
								if( retValue2 != null )
								{
									if( retValue2.DTime.Date != iFile.DTime.Date )
									{
										ImageFile itemDT = ImageFile.CreateDateTimeHeader( iFile.DTime, 1, 1 );
										PL.Insert( SelectedNum, itemDT );
									}
								}
							}
						}
					}
				}
				else
				{
					// Outside the timeline, items are appended with no date headers, using the
					// same ShowItem rules.
					if (ShowItem == -1 || ShowItem == 3 || ShowItem == 7)
					{
						GD.PL.baseAdd( iFile );
					}
					else
					{
						if ((ShowItem & 0x01) > 0 && iFile.mediaType == MediaType.Picture
							|| (ShowItem & 0x02) > 0 && iFile.mediaType == MediaType.Movie
							|| (ShowItem & 0x04) > 0 && iFile.mediaType == MediaType.Audio )
						{
							GD.PL.baseAdd( iFile );
						}
					}
				}
			}
		}

		/// <summary>
		/// Acts only in the Trash sidebar; a null or empty list returns at once. Each asset found
		/// is removed on the UI thread with a synchronous Invoke, and SetNumberOfAsset is called
		/// once per removed item. IDs not in the list are skipped.
		/// </summary>
		internal void DeleteAssetFromList(ILrdAssetIDVector list)
		{
			if ( list == null || list.Count == 0 )
			{
				return;
			}

			if (GD[LrdGlobalConst.CurrentSideBar] == null)
			{
				return;
			}

			LrdCurrentSideBar cur = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar];

			if (cur == LrdCurrentSideBar.Trash)
			{
				PhotoList PL = GD.PL;


				foreach (LrdAssetID assID in list)
				{
					Action showItem = null;

					ImageFile item = PL.FindItem(assID.id);
					if (item != null)
					{
						showItem = delegate
						{
							PL.Remove(item);
							SetNumberOfAsset( 223 );
						};
						Application.Current.Dispatcher.Invoke(showItem);
					}
				}
			}
		}
	}
}
