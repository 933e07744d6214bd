/*
 * Carries out the main window's menu commands on library assets: hiding, favoriting, trashing,
 * restoring and deleting, rotating, resizing, copying, uploading, album and sequence changes,
 * registration, and bulk import with its verify and delete steps. Many commands copy the asset IDs
 * they receive, run the database work on a background task through GD.TaskStart, and then return
 * to the UI dispatcher to update the loading marker and to remove or insert ImageFile items in the
 * shared list GD.PL. The three delegate fields at the top make that list update for whichever view
 * the main window shows, list box or list view. Longer jobs are wrapped as operations and put on
 * global queues taken from GD instead. Their UIBegin, UIUpdate and UIEnd events call back into
 * handlers here, which rewrite the open message box or the view. The asset ID objects are
 * disposable, so methods dispose the copies they make, and several also dispose and clear the
 * dictionary passed in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Threading;
using System.Threading.Tasks;
using Days.LrdConstant;
using Days.LrdImageItem;
using Days.ClientApplication;
using Days.LrdGlobalDataName;
using Days.QueuedCommand;
using Days.Tools;
using Days.LrdUtility;
using Microsoft.WindowsAPICodePack.Dialogs;
using Days.JalveRio;
namespace Days.Commnad
{
	/// <summary>
	/// Holds per-window state for the popup-based upload (popSNS and UploadList). It also holds one
	/// static list, shared by all instances, that records the ID sets of trash-clean commands still
	/// running.
	/// </summary>
	internal class LrdMenuCommand
	{
		/// <summary>
		/// Upload popup built by UploadClicked. ShowDialog sets it back to null when it finishes,
		/// so the next click builds a fresh one.
		/// </summary>
		private Popup popSNS;
		/// <summary>
		/// Assets chosen by the last UploadClicked call. ShowDialog reads them later, when the user
		/// picks an upload target in the popup. Each click replaces them, even when the popup is
		/// already open.
		/// </summary>
		private Dictionary<string, LrdAssetID> UploadList;
		/// <summary>
		/// Process-wide data holder. GD.PL is the displayed ImageFile list and GD.DB is the content
		/// database. Its indexer returns global values such as the queues and the current sidebar.
		/// </summary>
		private LrdGlobalData GD = LrdGlobalData.GetInstance();
		/// <summary>
		/// Each entry is the ID list of one TrashCleanCommand in progress. An entry is added after
		/// confirmation and removed in that command's finally block, so IsTrashClean is true while
		/// any of them runs.
		/// </summary>
		private static List<List<LrdAssetID>> _TrashCleanCommandAssets = new List<List<LrdAssetID>>();

		/// <summary>
		/// Takes ImageFile items out of the displayed list and then passes them to
		/// main.RemoveImageFile. It is a field that takes the command object as a parameter, so
		/// callers pass this explicitly. The preview is cleared first so that it does not keep
		/// showing a removed item.
		/// </summary>
		internal Action<IEnumerable<ImageFile>, LrdMenuCommand, MainWindow> removeFromListAction = (IEnumerable<ImageFile> list, LrdMenuCommand com, MainWindow main) =>
		{
			if (main == null) return;

			main.ClearPreview(true);

			var interfaceType = main.GetInterfaceType();

			bool notify = true;
			// Large removals skip change notification: 500 items still notify, 501 do not.
			if (list.Count() > 500) notify = false;

			// A fresh ListBoxItem is built only to get its Type. Any other interface type, null
			// included, goes to the ListView branch.
			if (interfaceType == new System.Windows.Controls.ListBoxItem().GetType())
			{
				com.GD.PL.RemoveRange<System.Windows.Controls.ListBoxItem, System.Windows.Controls.ListBox>
					(list, com.GetListInterface<System.Windows.Controls.ListBoxItem, System.Windows.Controls.ListBox>(), notify);
			}
			else
			{
				com.GD.PL.RemoveRange<System.Windows.Controls.ListViewItem, System.Windows.Controls.ListView>
					(list, com.GetListInterface<System.Windows.Controls.ListViewItem, System.Windows.Controls.ListView>(), notify);
			}

			if (main != null && main.RemoveImageFile != null)
			{
				// ToList materializes the list, so the handler gets a fixed list even when the
				// source enumerable is lazy.
				main.RemoveImageFile(list.ToList());
			}
		};

		/// <summary>
		/// Same as removeFromListAction, but it always passes false for notification, whatever the
		/// item count.
		/// </summary>
		internal Action<IEnumerable<ImageFile>, LrdMenuCommand, MainWindow> removeFromListActionNotNotify = (IEnumerable<ImageFile> list, LrdMenuCommand com, MainWindow main) =>
		{
			if (main == null) return;

			main.ClearPreview(true);

			var interfaceType = main.GetInterfaceType();

			if (interfaceType == new System.Windows.Controls.ListBoxItem().GetType())
			{
				com.GD.PL.RemoveRange<System.Windows.Controls.ListBoxItem, System.Windows.Controls.ListBox>
					(list, com.GetListInterface<System.Windows.Controls.ListBoxItem, System.Windows.Controls.ListBox>(), false);
			}
			else
			{
				com.GD.PL.RemoveRange<System.Windows.Controls.ListViewItem, System.Windows.Controls.ListView>
					(list, com.GetListInterface<System.Windows.Controls.ListViewItem, System.Windows.Controls.ListView>(), false);
			}

			if (main != null && main.RemoveImageFile != null)
			{
				main.RemoveImageFile(list.ToList());
			}
		};

		/// <summary>
		/// Inserts assets into the displayed list as index/ID pairs through GD.PL.AddRange, with
		/// notification off. It can also select whatever AddRange returned. mtype is handed to
		/// AddRange for the new items.
		/// </summary>
		internal Action<IEnumerable<KeyValuePair<int, LrdAssetID>>, LrdMenuCommand, MainWindow, MediaType, bool> addToListActionNotNotify = (IEnumerable<KeyValuePair<int, LrdAssetID>> list, LrdMenuCommand com, MainWindow main, MediaType mtype, bool bSelect) =>
		{
			if (main == null) return;

			var interfaceType = main.GetInterfaceType();

			// AddRange's return value is what gets selected below when bSelect is true.
			List<ImageFile> intersectList = null;
			if (interfaceType == new System.Windows.Controls.ListBoxItem().GetType())
			{
				intersectList = com.GD.PL.AddRange<System.Windows.Controls.ListBoxItem, System.Windows.Controls.ListBox>
					(list, com.GetListInterface<System.Windows.Controls.ListBoxItem, System.Windows.Controls.ListBox>(), com.GD.DB, mtype, false);
			}
			else
			{
				intersectList = com.GD.PL.AddRange<System.Windows.Controls.ListViewItem, System.Windows.Controls.ListView>
					(list, com.GetListInterface<System.Windows.Controls.ListViewItem, System.Windows.Controls.ListView>(), com.GD.DB, mtype, false);
			}

			if (bSelect)
			{
				// Selection-changed handling is switched off while the selection is set in code,
				// so setting many items does not fire the window's handler once per item. The
				// finally block switches it back on even if SetSelectedItems throws, and the empty
				// catch drops that exception.
				main.SwitchOnOffSelectionChanged(false);
				try
				{
					// The list box is tried first, then the list view. If neither is found,
					// nothing is selected.
					var listBox = main.GetCurrentLrdListBox();
					if (listBox != null)
					{
						listBox.SetSelectedItems(intersectList);
					}
					else
					{
						var listView = main.GetCurrentLrdListView();
						if (listView != null)
						{
							listView.SetSelectedItems(intersectList);
						}
					}
				}
				catch
				{
				}
				finally
				{
					main.SwitchOnOffSelectionChanged(true);
				}
			}
		};

		/// <summary>
		/// Hides or shows assets in the database (the non-display mark) and brings the displayed
		/// list in line. The Visibility in lists gives the target: Hidden sets the mark on the IDs,
		/// and any other value clears it. The work runs as a background task, and the returned Task
		/// is whatever GD.TaskStart returns.
		/// </summary>
		internal Task ChangeNonDisplayCondition(Tuple<Visibility, List<LrdAssetID>> lists, ILrdAssetCriteria currentCriteria)
		{
			return GD.TaskStart(Task.Factory.StartNew((arg) =>
			{
				var db = GD.DB;
				// The state object is the tuple built at the bottom of the call. Casting it back
				// gives the IDs and the target visibility.
				var arg2 = arg as Tuple<Tuple<Visibility, List<LrdAssetID>>, ILrdAssetCriteria>;
				var list = arg2.Item1;
				var visible = list.Item1;

				bool bNonDisplay = false;
				bool bOnlyNonDisplay = false;
				// The generic page's two flags decide below whether changed items stay in the list
				// or leave it. With no generic page, both flags are false.
				if (GD[LrdGlobalConst.GenericPage] != null)
				{
					bNonDisplay = (GD[LrdGlobalConst.GenericPage] as GenericPageDlg).bNonDisplay;
					bOnlyNonDisplay = (GD[LrdGlobalConst.GenericPage] as GenericPageDlg).bOnlyNonDisplay;
				}

				var pl = GD.PL;
				List<ImageFile> removeList = new List<ImageFile>();
				MainWindow main = null;

				try
				{
					// WPF objects must be used on the dispatcher thread, so the loading marker is
					// started by a posted call rather than directly from this worker.
					Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						main = Application.Current.MainWindow as MainWindow;
						if (main != null)
						{
							main.LoadingMarker.Begin();
						}
					}));

					// removeList starts as every displayed item whose ID is in the request. The
					// branches below either keep the items in view with a changed flag and empty
					// removeList, or leave them in it to be removed.
					removeList = pl.FindItem(list.Item2);

					// Traced cases. Hiding while the page shows non-display items keeps the items
					// and sets their flag to Visible; hiding otherwise removes them. Showing while
					// the page is not limited to non-display items keeps them with the flag set to
					// Hidden; showing while only non-display items are listed removes them.
					if (visible == Visibility.Hidden)
					{
						if (bNonDisplay)
						{
							foreach (var item in removeList)
							{
								item.bNonDisplay = Visibility.Visible;
							}
							removeList.Clear();
						}
					}
					else if(!bOnlyNonDisplay)
					{
						foreach (var item in removeList)
						{
							item.bNonDisplay = Visibility.Hidden;
						}
						removeList.Clear();
					}

					// The database is updated whatever happened to the displayed items. The vector
					// wraps the IDs for the core call and is disposed at the end of the block.
					using (var contentIDs = new ILrdAssetIDVector(list.Item2))
					{
						if (visible == Visibility.Hidden)
						{
							db.SetNonDisplay(contentIDs, true);
						}
						else
						{
							db.SetNonDisplay(contentIDs, false);
						}
					}

					// Removal is posted to the UI thread only when some items must leave the view.
					// This worker does not touch removeList again after the post.
					if (removeList.Count != 0)
					{
						Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							main = Application.Current.MainWindow as MainWindow;
							if (main == null) return;

							removeFromListAction(removeList, this, main);
						}));
					}
				}
				catch (ILrdCoreException e)
				{
				}
				catch (InvalidOperationException e2)
				{
				}
				finally
				{
					// The marker is finished in finally, so it also stops after a swallowed core
					// or invalid-operation error. This post is queued after the Begin post made by
					// the same worker.
					Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						main = Application.Current.MainWindow as MainWindow;
						if (main != null)
						{
							main.LoadingMarker.Finish();
						}
					}));
				}

			}, new Tuple<Tuple<Visibility, List<LrdAssetID>>, ILrdAssetCriteria>(lists, currentCriteria)),
			System.Reflection.MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// When the favorite sidebar is showing and fav is true, this removes the given assets from
		/// the displayed list on the UI thread and updates the main page's favorite state with the
		/// Favorite type. In every other case it does nothing. ChangeFavoriteCondition calls it
		/// before writing the new flag to the database.
		/// </summary>
		internal void RemovedFileListinFavoriteFolder(bool fav, ILrdAssetIDVector list)
		{
			using (var items = new ILrdAssetIDVector(list))
			{
				var item2 = new List<ImageFile>();
				if (((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.Favorite))
				{
					if (fav)
					{
						item2 = this.GD.PL.FindItem(list);
						// The updater runs on the dispatcher through BeginInvoke, so the list
						// removal happens after this method returns. f chooses Favorite when true
						// and Favorite1 otherwise, and on this path f is always true.
						var updater = new Action<bool, List<ImageFile>>((f, ilist) =>
						{
							if (Application.Current != null)
							{
								var win = Application.Current.MainWindow as MainWindow;
								if (win == null)
								{
									return;
								}
								win.pmain.UpdateFavorite(f ? (int)ILrdAssetFavorite.LrdFavoriteTypes.Favorite : (int)ILrdAssetFavorite.LrdFavoriteTypes.Favorite1);

								removeFromListAction(ilist, this, win);
							}
						});
						if (item2 != null)
						{
							Application.Current.Dispatcher.BeginInvoke(updater, new object[] { fav, item2 });
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets or clears the favorite flag for a set of assets in the background: Item1 true
		/// writes Favorite, false writes Favorite1. It works on fresh copies of the IDs and hands
		/// those copies to a UI-thread callback that disposes them. The caller keeps ownership of
		/// its own IDs.
		/// </summary>
		internal Task ChangeFavoriteCondition(Tuple<bool, List<LrdAssetID>> lists, ILrdAssetCriteria curretCriteria)
		{
			return GD.TaskStart(Task.Factory.StartNew(arg =>
			{
				Tuple<bool, List<LrdAssetID>, ILrdAssetCriteria> favArg = arg as Tuple<bool, List<LrdAssetID>, ILrdAssetCriteria>;
				List<LrdAssetID> idList = new List<LrdAssetID>();
				// Favorite1 is written when Item1 is false. It is also what the UI callback
				// receives if an exception is thrown before the flag is chosen.
				var flag = (int)ILrdAssetFavorite.LrdFavoriteTypes.Favorite1;
				try
				{
					foreach (LrdAssetID original_id in favArg.Item2)
					{
						idList.Add(new LrdAssetID(original_id.id));
					}
					using (var items = new ILrdAssetIDVector(idList))
					{
						// The favorite view is handled before the database write, but its list
						// removal is only posted to the dispatcher and runs later.
						RemovedFileListinFavoriteFolder(favArg.Item1, items);
						if (favArg.Item1)
						{
							flag = (int)ILrdAssetFavorite.LrdFavoriteTypes.Favorite;
						}
						GD.DB.AddFavoriteAsset(items, flag);
					}
				}catch(InvalidOperationException ioe)
				{
				}
				catch(ILrdCoreException e)
				{

				}
				finally
				{
					// Runs whether or not the database call failed. It stops the loading marker
					// and refreshes the asset count. For a single asset it also updates the
					// favorite indicator with the flag that was written, then disposes the ID
					// copies made above.
					Application.Current.Dispatcher.BeginInvoke(new Action<int, List<LrdAssetID>>((arg2, arg3) =>
						{
							var win = Application.Current.MainWindow as MainWindow;
							if (win != null)
							{
								win.LoadingMarker.Finish();
								win.InternalSetNumberOfAsset(130);
								if (arg3.Count == 1)
								{
									win.pmain.UpdateFavorite(arg2);
								}
								if (arg3 != null)
								{
									foreach (LrdAssetID id in arg3)
									{
										id.Dispose();
									}
								}
							}
						}), new object[] { flag, idList });
				}
			}, new Tuple<bool, List<LrdAssetID>, ILrdAssetCriteria>(lists.Item1, lists.Item2, curretCriteria)),
			System.Reflection.MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Moves the selected assets to the application trash after any confirmation that
		/// RemoveAsset asks for. When that succeeds outside the smart sidebar, the assets are
		/// removed from the view. The method owns the dictionary: its IDs are disposed and it is
		/// cleared at the end.
		/// </summary>
		internal async void TrashClicked(Dictionary<string, LrdAssetID> list)
		{
			if (list == null)
				return;

			List<LrdAssetID> allContentIDs = null;

			var main = Application.Current.MainWindow as MainWindow;
			if (main != null)
			{
				main.LoadingMarker.Begin();
			}
			try
			{
				// Works on copies of the IDs, so the dictionary's own IDs can be disposed
				// separately at the end.
				allContentIDs = new List<LrdAssetID>();
				foreach (var item in list)
				{
					allContentIDs.Add(new LrdAssetID(item.Value.id));
				}

				// The sidebar value is taken before the await and used after it.
				var sidebar = (LrdCurrentSideBar)this.GD[LrdGlobalConst.CurrentSideBar];

				// RemoveAsset returns the success value of its trash-move task, or false if it
				// stopped earlier. getCurrentCriteria is paired with releaseCurrentCriteria in
				// finally.
				var isInAlbumAndFav = await RemoveAsset(allContentIDs, main.getCurrentCriteria());

				// In the smart sidebar the view is left unchanged after a successful move.
				if (isInAlbumAndFav && sidebar != LrdCurrentSideBar.Smart)
					removeFromListAction(this.GD.PL.FindItem(allContentIDs), this, main);
			}
			catch (ILrdCoreException e)
			{
			}
			finally
			{
				if (main != null)
				{
					main.LoadingMarker.Finish();
					main.releaseCurrentCriteria();
				}
				if (allContentIDs != null)
				{
					allContentIDs.ForEach(p => p.Dispose());
				}
			}

			// The caller's IDs are disposed and the dictionary emptied after the work, so the
			// caller must not reuse either. A null dictionary returns at the top and skips this.
			foreach (var item in list)
			{
				if (item.Value != null)
					item.Value.Dispose();
			}

			list.Clear();
		}

		/// <summary>
		/// Checks the assets, asks the user for confirmation where needed, and moves them to the
		/// trash box. Two background tasks are used so the confirmation box can be shown between
		/// them, on the caller's context after the first await. The caller's IDs are copied and not
		/// disposed here.
		/// </summary>
		public async Task<bool> RemoveAsset(List<LrdAssetID> list, ILrdAssetCriteria currnt)
		{
			var sidebar = (LrdCurrentSideBar)this.GD[LrdGlobalConst.CurrentSideBar];

			var result = await GD.TaskStart(Task.Factory.StartNew((arg) =>
			{
				// These three flags choose the confirmation dialog below. hasDup is checked only
				// in the duplicate sidebar, and isImporting is true when the set includes a
				// running import.
				bool isInAlbumOrFav = false;
				bool isImporting = false;
				bool hasDup = false;

				var arg2 = arg as Tuple<List<LrdAssetID>, ILrdAssetCriteria, LrdCurrentSideBar>;
				var contentIDs = arg2.Item1;

				List<LrdAssetID> allContentIDs = new List<LrdAssetID>();
				foreach (LrdAssetID original_id in contentIDs)
				{
						allContentIDs.Add(new LrdAssetID(original_id.id));
				}

				{
					{
						// Stops at the first asset that belongs to at least one album. Each
						// fetched asset is disposed by the using block.
						foreach (var id in allContentIDs)
						{
							using (var content = GD.DB.GetAsset(id))
							{
								if (content.GetAlbumIDs().Count > 0)
								{
									isInAlbumOrFav = true;
									break;
								}
							}
						}
					}

					{
						using (var contentIDs2 = new ILrdAssetIDVector(allContentIDs))
						{
							// A single favorite value is read for the whole vector, and any value
							// other than Favorite also sets the flag.
							if (isInAlbumOrFav || GD.DB.GetAssetFavorite(contentIDs2) != (int)ILrdAssetFavorite.LrdFavoriteTypes.Favorite)
							{
								isInAlbumOrFav = true;
							}

							if (arg2.Item3 == LrdCurrentSideBar.Duplicate)
							{
								hasDup = GD.DB.NeedDeleteWarningForDuplicateSearch(contentIDs2);
							}
						}
					}

					{
						using (var contentIDs3 = new ILrdAssetIDVector(allContentIDs))
						{
							isImporting = GD.DB.IsIncludeImportProcessType(contentIDs3, ILrdImportLog.LrdImportLogProcessType.kLrdImportLog_Running);
						}
					}

					// The fourth item carries the ID copies on to the second task, which disposes
					// them after the move.
					return new Tuple<bool, bool, bool, List<LrdAssetID>>(isInAlbumOrFav, isImporting, hasDup, allContentIDs);
				}


			}, new Tuple<List<LrdAssetID>, ILrdAssetCriteria, LrdCurrentSideBar>(list, currnt, sidebar)),
			System.Reflection.MethodBase.GetCurrentMethod().Name);

			// A true first item from TaskStart ends the method with false, with no dialog and no
			// move.
			if (result.Item1)
				return false;

			var checkResult = result.Item2;
			bool inAlbumOrFav = checkResult.Item1;
			bool importing = checkResult.Item2;
			bool dup = checkResult.Item3;

			string special = null;
			if (dup)
				special = "needWarningDup";

			// Dialog choice by case. In an album or favorite and not importing uses
			// RemoveAssetConfirm; both uses the Imported text; importing only uses
			// ImportedandFavorite. Neither, with a duplicate warning, uses the Duplicate text;
			// neither, without one, goes straight to the trash with no dialog. special adds the
			// duplicate warning to whichever box is shown.
			Nullable<bool> result2 = null;

			if (inAlbumOrFav && !importing)
			{
				result2 = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.RemoveAssetConfirm, special);
				// Only an explicit false stops the removal. A null result carries on to the move.
				if (!result2.GetValueOrDefault() && result2.HasValue)
					return false;
			}
			else if (inAlbumOrFav && importing)
			{
				result2 = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.RemoveAssetConfirm_Imported, special);
				if (!result2.GetValueOrDefault() && result2.HasValue)
					return false;
			}
			else if (!inAlbumOrFav && importing)
			{
				result2 = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.RemoveAssetConfirm_ImportedandFavorite, special);
				if (!result2.GetValueOrDefault() && result2.HasValue)
					return false;
			}
			else if (special == "needWarningDup")
			{
				result2 = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.RemoveAssetConfirm_Duplicate, special);
				if (!result2.GetValueOrDefault() && result2.HasValue)
					return false;
			}

			// After RemoveAsset on the trash box, the ID copies are disposed and the task returns
			// true. A core error returns false instead.
			var result3 = await GD.TaskStart(Task.Factory.StartNew((lists) =>
			{
				try
				{
					List<LrdAssetID> allContentIDs = lists as List<LrdAssetID>;
					var trashbox = GD.DB.GetAssetTrashBox();
					using (var contentIDs = new ILrdAssetIDVector(allContentIDs))
					{
						trashbox.RemoveAsset(contentIDs);
					}

					if (allContentIDs != null)
					{
						foreach (var id in allContentIDs)
						{
							id.Dispose();
						}
					}
				}
				catch (ILrdCoreException e)
				{
					return false;
				}

				return true;

			}, checkResult.Item4), System.Reflection.MethodBase.GetCurrentMethod().Name);

			// Item2 is the value returned by the move task.
			return result3.Item2;
		}

		/// <summary>
		/// Restores the given assets from the trash box on a background task. Core errors are
		/// swallowed, so such a failure still ends the task normally. The caller keeps ownership of
		/// the IDs.
		/// </summary>
		public Task RestoreAsset(List<LrdAssetID> list)
		{
			return GD.TaskStart(Task.Factory.StartNew(() =>
			{
				try
				{
					var trashbox = GD.DB.GetAssetTrashBox();
					using (var contentIDs = new ILrdAssetIDVector(list))
					{
						trashbox.RestoreAsset(contentIDs);
					}
				}
				catch (ILrdCoreException e)
				{
				}
			}), System.Reflection.MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Deletes the given assets through the trash box and removes them from the view. The
		/// displayed items are looked up before the delete. The dictionary's IDs are disposed
		/// afterwards, but the dictionary itself is not cleared.
		/// </summary>
		public async Task RemoveContents(Dictionary<string, LrdAssetID> list, ILrdAssetCriteria currentCriteria)
		{
			if (list == null)
				return;

			var main = Application.Current.MainWindow as MainWindow;
			if (main != null)
			{
				main.LoadingMarker.Begin();
			}

			try
			{
				var result = await GD.TaskStart(Task.Factory.StartNew(() =>
					{
						var removeContentIDCollection = list.Values.ToList();

						// Items are looked up while the IDs are still valid, because those IDs are
						// disposed before this task returns.
						var removeList = GD.PL.FindItem(removeContentIDCollection);

						using (var trashbox = GD.DB.GetAssetTrashBox())
						{
							using (var itemIDs = new ILrdAssetIDVector(removeContentIDCollection))
							{
								trashbox.DeleteAsset(itemIDs);
							}
						}

						CollectionIDDipose(removeContentIDCollection);

						return removeList;
					}), System.Reflection.MethodBase.GetCurrentMethod().Name);

				// Nothing leaves the view when TaskStart's first item is true or when no items
				// were found.
				if (result.Item1 || result.Item2 == null)
					return;

				removeFromListAction(result.Item2, this, main);
			}
			catch (ILrdCoreException e)
			{
			}
			catch (AggregateException agge)
			{

			}
			finally
			{
				if (main != null)
				{
					main.LoadingMarker.Finish();
				}
			}
		}

		/// <summary>
		/// Restores the assets from the trash box and takes them out of the current view. The
		/// restore is started but not awaited. The view is updated once the displayed items are
		/// found, and the dictionary's IDs are disposed in a continuation that runs after the
		/// restore task ends.
		/// </summary>
		public async Task RestoreContents(Dictionary<string, LrdAssetID> list, ILrdAssetCriteria currentCriteria)
		{
			if (list == null)
				return;

			var main = Application.Current.MainWindow as MainWindow;
			if (main != null)
			{
				main.LoadingMarker.Begin();
			}

			try
			{
				var result = await GD.TaskStart(Task.Factory.StartNew(() =>
					{
						List<LrdAssetID> RestoreAssetList = list.Values.ToList();
						var removelist = GD.PL.FindItem(RestoreAssetList);

						// The continuation runs after RestoreAsset's task finishes, whether it
						// succeeded or not, so the IDs are not disposed while the restore is still
						// using them.
						RestoreAsset(RestoreAssetList).ContinueWith(p =>
							{
								foreach (var id in RestoreAssetList)
								{
									id.Dispose();
								}
							});
						return removelist;
					}));

				if (result.Item1 || result.Item2 == null)
					return;

				removeFromListAction(result.Item2, this, main);
			}
			catch (ILrdCoreException e)
			{
			}
			catch(AggregateException agge)
			{

			}
			finally
			{
				if (main != null)
				{
					main.LoadingMarker.Finish();
				}
			}
		}

		/// <summary>
		/// Disposes each non-null ID and ignores a null collection. Any exception ends the loop
		/// silently, leaving the remaining elements undisposed.
		/// </summary>
		private void CollectionIDDipose(IEnumerable<LrdAssetID> list)
		{
			try
			{
				if (list == null) return;
				foreach (var element in list)
				{
					if (element != null)
					{
						element.Dispose();
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// True while at least one TrashCleanCommand is between its confirmation and its finally
		/// block. The list is static, so this covers every instance.
		/// </summary>
		public static bool IsTrashClean
		{
			get
			{
				return _TrashCleanCommandAssets.Count > 0;
			}
		}

		/// <summary>
		/// Empties the given assets into the system trash after a Yes/No confirmation. Assets that
		/// cannot be moved come back in a pending vector; a second dialog lists them, and on OK
		/// they are moved again with the second flag set to true. The moved and accepted IDs are
		/// then removed from the view, and the thumbnail view is refreshed.
		/// </summary>
		private async void TrashCleanCommand(ILrdAssetIDVector contentIDs, string caption, string desc)
		{
			List<LrdAssetID> allContentIDs = null;

			var main = Application.Current.MainWindow as MainWindow;

			try
			{
				if (main == null)
					return;

				var w = new JalveRio.LrdMessageBox(Properties.Resources.RES_strWarning, caption, desc, System.Drawing.SystemIcons.Question, MessageBoxButton.YesNo, String.Empty,
					Properties.Resources.Culture);
				w.Show();
				if (w.DialogResult == false)
					return;

				main.LoadingMarker.Begin();

				// The list is recorded in the static set, so IsTrashClean reports a running clean
				// until finally removes it.
				allContentIDs = contentIDs.ToList();
				_TrashCleanCommandAssets.Add(allContentIDs);

				main.ClearPreview(true);

				var removeIDs = new List<LrdAssetID>();
				var taskResult = await GD.TaskStart(Task.Factory.StartNew(() =>
				{
					try
					{
						// 指定コンテンツをシステムゴミ箱へ移動させる処理を行う
						using (var pendingContentIDs = new ILrdAssetIDVector())
						{
							using (var ids = new ILrdAssetIDVector(allContentIDs))
							{
								// pendingContentIDs receives the IDs the first move could not
								// handle, and the rest are taken as removed. Example: 10 IDs with
								// 3 pending give 7 IDs to remove, or all 10 if the user accepts
								// the pending dialog.
								DaysCore.MoveToSystemTrashBox(this.GD.DB, ids, false, pendingContentIDs);

								// リストから削除
								removeIDs = ids.Except(pendingContentIDs).ToList();
								if (0 < pendingContentIDs.Count())
								{
									//ここでPendingダイアログを出す
									main.UpdateThumbnailView(main.AssetCriteria);

									Nullable<bool> result = false;

									// Invoke, unlike BeginInvoke, blocks this worker until the
									// dialog closes, so result holds the user's choice before it
									// is tested below.
									Application.Current.Dispatcher.Invoke(new Action(() =>
										{
											LrdConfirmNukeFiles NukeFilesListView = new LrdConfirmNukeFiles(main, pendingContentIDs);
											result = NukeFilesListView.ShowDialog();
											if (result == true)
											{
												removeIDs.AddRange(pendingContentIDs);
											}
										}));

									//ユーザーがOKならシステムゴミ箱へ再チャレンジ
									if (result==true)
									{
										DaysCore.MoveToSystemTrashBox(this.GD.DB, pendingContentIDs, true);
									}
								}
							}
						}
						return true;
					}
					catch (ILrdCoreException e)
					{
						return false;
					}
				}), System.Reflection.MethodBase.GetCurrentMethod().Name);

				// Nothing in the view changes when TaskStart's first item is true.
				if (taskResult.Item1)
					return;

				var removelist = GD.PL.FindItem(removeIDs);

				if (main != null && main.RemoveImageFile != null)
				{
					main.RemoveImageFile(removelist);
				}

				// A false result means the core threw during the move. The view is still updated
				// for whatever IDs were collected before that point.
				if(taskResult.Item2 == false)
				{
					LrdCreateMessagebox.createMessagebox(LrdCreateMessage.ErrorDeleteFiles, null);
				}

				main.UpdateThumbnailView(main.AssetCriteria);

			}
			catch (ILrdCoreException e)
			{
			}
			catch (InvalidOperationException e2)
			{
			}
			finally
			{
				if (main != null)
				{
					main.LoadingMarker.Finish();
				}
				// Removes this call's entry from the shared list so IsTrashClean can go back to
				// false. allContentIDs is null when the call returned before confirmation.
				if (_TrashCleanCommandAssets.Contains(allContentIDs))
				{
					_TrashCleanCommandAssets.Remove(allContentIDs);
				}
				if (allContentIDs != null)
				{
					allContentIDs.ForEach(p => p.Dispose());
				}
			}
		}


		/// <summary>
		/// Cleans the whole trash: every asset ID in the trash-only state, using the empty-trash
		/// caption and description.
		/// </summary>
		internal void TrashCleanCommand()
		{
			var contentIDs = GD.DB.GetAssetIDs(null, ILrdContentDB.AssetStateFilter.TrashOnly);
			TrashCleanCommand(contentIDs, Days.Properties.Resources.RES_v03_strTrashBoxClean, Days.Properties.Resources.RES_v03_strTrashBoxCleanDesc);
		}

		/// <summary>
		/// Cleans the given assets under a delete caption, with the confirmation shown by the
		/// private overload. The description uses the singular text for one file and otherwise the
		/// plural text formatted with the count; for example, 4 files give the plural text with 4.
		/// </summary>
		internal void TrashCleanCommand(Dictionary<string, LrdAssetID> list)
		{
			int fileCount = 0;

			var lists = list.Values.ToList();
			var allContentIDs = new ILrdAssetIDVector(list.Values);

			fileCount = list.Count;

			var caption = Properties.Resources.RES_v03_strDeleteFile;
			string desc;
			if (1 == fileCount)
			{
				desc = string.Format(Properties.Resources.RES_v03_strWarningDeleteFile);
			}
			else
			{
				desc = string.Format(Properties.Resources.RES_v03_strWarningDeleteFiles, fileCount);
			}

			TrashCleanCommand(allContentIDs, caption, desc);
		}

		// 回転値計算
		public async Task<ILrdAssetIDVector> SetRotationNewValue(Dictionary<string, LrdAssetID> list, ILrdAssetCriteria currentCriteria)
		{
			var main = Application.Current.MainWindow as MainWindow;
			if (main != null)
			{
				main.LoadingMarker.Begin();
			}
			var result = await GD.TaskStart(Task.Factory.StartNew((arg) =>
			{
				var arg2 = arg as Tuple<Dictionary<string, LrdAssetID>, ILrdAssetCriteria>;
				var contentIDs = arg2.Item1.Values.ToList();

				var tmpCollection = new ILrdAssetIDVector(contentIDs);
				try
				{
					GD.DB.RotateLeft(tmpCollection);
				}
				catch (ILrdCoreException e)
				{
				}
				return tmpCollection;
			}, new Tuple<Dictionary<string, LrdAssetID>, ILrdAssetCriteria>(list, currentCriteria)),
			System.Reflection.MethodBase.GetCurrentMethod().Name);
			if (main != null)
			{
				main.LoadingMarker.Finish();
			}
			// The result's second item is returned even when its first item is true.
			return result.Item2;
		}

		/// <summary>
		/// Opens Explorer at the file of one asset: the entry keyed "true" if present, otherwise
		/// the first entry. In finally, the dictionary's IDs are disposed and the dictionary
		/// cleared. A null or empty dictionary returns before the try, so it is left as is.
		/// </summary>
		internal void OpenWExplorerClicked(Dictionary<string, LrdAssetID> list, ILrdContentDB db)
		{
			if (list == null || list.Count == 0)
			{
				return;
			}

			try
			{
				LrdAssetID content_id = null;
				if (list.ContainsKey("true"))
					content_id = list["true"];
				else
				{
					var current_item = list.ElementAt(0);
					if (current_item.Value == null)
						return;
					content_id = list.ElementAt(0).Value;
				}

				// OpenExplorer makes its own copy for its task, so disposing this one at the end
				// of the block does not affect that task.
				using (var contentID = new LrdAssetID(content_id.id))
				{
					this.OpenExplorer(contentID, db);
				}
			}
			finally
			{
				CollectionIDDipose(list.Values);
				if (list != null)
					list.Clear();
			}
		}

		/// <summary>
		/// Resolves the asset's URI to a file path on a background task and opens Explorer there.
		/// Nothing happens without an application or a main window.
		/// </summary>
		public void OpenExplorer(LrdAssetID id, ILrdContentDB db)
		{
			if (Application.Current == null) return;
			var win = Application.Current.MainWindow as MainWindow;
			if (win == null) return;

			if (win.IsFullScreenMode())
				win.FullScreenNotTopMost();

			// The task receives its own copy of the ID as state and disposes it in finally. An
			// empty URI or an empty path ends the task silently.
			Task.Factory.StartNew(arg =>
			{
				var idec = arg as LrdAssetID;
				try
				{
					using (var item = db.GetAsset(idec))
					{
						var uri = item.GetURI();
						if (!String.IsNullOrEmpty(uri))
						{
							var filepath = DaysCore.ConvertURIToFilePath(uri);
							if(!String.IsNullOrEmpty(filepath))
							{
							   this.OpenExplorer(filepath);
							}
						}
					}
				}
				catch (ILrdCoreException e)
				{
				}
				catch(NullReferenceException nullRef)
				{
				}
				finally
				{
					if (idec != null)
						idec.Dispose();
				}
			}, new LrdAssetID(id.id));
		}

		/// <summary>
		/// Opens Explorer with the item selected, on a background task. An existing file or folder
		/// is selected directly. Otherwise the parent folder of the path is selected; for example,
		/// a missing file inside folder D selects D.
		/// </summary>
		public void OpenExplorer(string path)
		{
			Task.Factory.StartNew(arg =>
			{
				try
				{
					var file = (string)arg;
					if (File.Exists(file) || Directory.Exists(file))
					{
						Process.Start("EXPLORER.EXE", "/select,\"" + file + "\"");
					}
					else
					{
						var i = new FileInfo(file);
						Process.Start("EXPLORER.EXE", "/select,\"" + i.Directory + "\"");
					}
				}
				catch (ILrdCoreException e)
				{
				}
				catch (NullReferenceException nullRef)
				{

				}
			}, path);
		}

		/// <summary>
		/// Returns the main window's current view object as the list interface for the given item
		/// and control types. It returns null when there is no application or main window, or when
		/// the view does not implement that pairing. The delegate fields use it to choose the
		/// target of RemoveRange and AddRange.
		/// </summary>
		public ISelectedAssetList<T, U> GetListInterface<T, U>()
			where T : class
			where U : class
		{
			if (Application.Current == null) return null;
			var win = Application.Current.MainWindow as MainWindow;
			if (win == null) return null;
			return win.GetCurrentViewObject() as ISelectedAssetList<T, U>;
		}

		public Type GetInterfaceType()
		{
			if (Application.Current == null) return null;
			var win = Application.Current.MainWindow as MainWindow;
			if (win == null) return null;
			return win.GetInterfaceType();
		}

		/// <summary>
		/// Removes the given list items from the active album in the database, then from the view.
		/// Only the items that the main window accepts through GetValidGuidImageFiles are used. A
		/// null or empty list does nothing.
		/// </summary>
		internal async Task RemoveFromAlbum(System.Collections.IList list, ILrdAssetCriteria currentCriteria)
		{
			MainWindow main = null;
			try
			{
				if (list != null && list.Count != 0)
				{
					main = Application.Current.MainWindow as MainWindow;
					var removeList = main.GetValidGuidImageFiles(list);

					if (main != null)
					{
						main.LoadingMarker.Begin();
					}

					await GD.TaskStart(Task.Factory.StartNew((arginter) =>
					{
						try
						{
							var arg = arginter as Tuple<List<ImageFile>, ILrdAssetCriteria>;
							var allContentIDs = arg.Item1;
							// The album comes from the global active album ID. With none set, the
							// task returns without touching the database.
							var albumID = this.GD[LrdGlobalConst.LbName_ActiveAlbumID];
							if (albumID == null) return;
							ILrdAssetAlbum album = this.GD.DB.GetAlbum(albumID as LrdAlbumID);

							// Each item's Guid is used as its asset ID for the album call.
							var removeIDs = allContentIDs.Select(p => p.Guid).ToList();
							using (var contentIDs = new ILrdAssetIDVector(removeIDs))
							{
								album.RemoveAssets(contentIDs);
							}
						}
						catch (ILrdCoreException)
						{
						}
					}, new Tuple<List<ImageFile>, ILrdAssetCriteria>(removeList, currentCriteria)),
					System.Reflection.MethodBase.GetCurrentMethod().Name);

					removeFromListAction(removeList, this, main);
				}
			}
			catch (ILrdCoreException e)
			{
			}
			catch (AggregateException agge)
			{

			}
			finally
			{
				if (main != null)
				{
					main.LoadingMarker.Finish();
				}
			}
		}

		/// <summary>
		/// Writes a resized JPEG copy of each asset next to its source file. value is a percentage:
		/// 50 on a 1920 by 1080 frame gives 960 by 540. Any failure for an item is swallowed, and
		/// the loop moves on to the next one.
		/// </summary>
		internal void ReSizeFiles(Dictionary<string, LrdAssetID> list, double value, bool bExif)
		{
			ILrdMediaApplicationSettings setting = null;
			var win = Application.Current.MainWindow as MainWindow;
			if (win != null)
			{
				setting = win.MediaApplicationSettings;
			}

			double persent = (double)value / 100;
			//メインウインドウ Copyファイルを指定形式にして変換
			foreach (var item in list)
			{
				try
				{
					using (var itemID = new LrdAssetID(item.Value.id))
					{
						using (var asset = GD.DB.GetAsset(itemID))
						{
							using (ILrdMedia media = DaysCore.CreateMedia(asset, null, setting))
							{
								using (ICtsVideoInfo info = media.GetVideoInfo())
								{
									Size size = new Size();
									using (SIZE sz = info.GetFrameSize())
									{
										size.Width = sz.cx * persent;
										size.Height = sz.cy * persent;
									}

									// The frame is fetched at the scaled size, truncated to whole
									// pixels.
									var src = media.GetPix(int.MinValue, (int)(size.Width), (int)(size.Height), 0);

									if (src != null)
									{
										// Freezing makes the bitmap read-only and usable from any
										// thread before it is given to the encoder.
										src.Freeze();
										using (ILrdMediaSource source = media.GetMediaSource())
										{
											string uri = source.GetURI();
											string filepath = DaysCore.ConvertURIToFilePath(uri);
											FileInfo fi = new FileInfo(filepath);
											// The new name is the source name without its
											// extension, plus a resize tag and the current time,
											// saved as .jpg. Replace drops every occurrence of the
											// extension text, so photo.jpg gives photo.
											string fname = fi.Name.Replace(fi.Extension, "");

											string path = fi.Directory + "\\" + fname + "_Resize_" + System.DateTime.Now.ToString("MM-dd-yyy-HH-mm-ss") + ".jpg";

											BitmapMetadata mydata = null;

											try
											{
												// When bExif is false, the source's metadata is
												// cloned and tagged with the application name. When
												// true, a new empty JPEG metadata block holding only
												// the application name is used. A source that is not
												// a JPEG throws FileFormatException and leaves the
												// metadata null, and the copy is still written
												// without it.
												if (!bExif)
												{
													var bmp = new JpegBitmapDecoder(new Uri(fi.FullName), BitmapCreateOptions.None, BitmapCacheOption.None);
													var data = bmp.Frames[0].Metadata as BitmapMetadata;
													//copyするとIOエラーになるので、cloneを取る。
													if (data != null)
													{
														mydata = data.Clone() as BitmapMetadata;
														mydata.ApplicationName = Properties.Resources.RES_strApplication;
													}
												}
												else
												{
													mydata = new BitmapMetadata("jpg");
													mydata.ApplicationName = Properties.Resources.RES_strApplication;
												}
											}
											catch (System.IO.FileFormatException ffe)
											{
											}
											JpegBitmapEncoder encoder = new JpegBitmapEncoder();

											encoder.Frames.Add(BitmapFrame.Create(src, null, mydata, null));
											{
												using (FileStream fs = new FileStream(path, System.IO.FileMode.Create))
												{
													encoder.Save(fs);
												}
											}
										}
									}
								}
							}
						}
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Asks for a target folder and queues a copy of the given assets into it on the global
		/// copy queue. Cancelling the dialog queues nothing. The dialog's owner is the currently
		/// active window, if there is one.
		/// </summary>
		public void CopyFiles(List<LrdAssetID> copyList, ILrdAssetCriteria current)
		{
			bool pickFolder = true;

			CommonOpenFileDialog decideFolder = new CommonOpenFileDialog();
			try
			{
				var win = Application.Current.Windows.OfType<Window>().FirstOrDefault(p => p.IsActive == true);

				decideFolder.EnsureReadOnly = false;
				decideFolder.IsFolderPicker = pickFolder;
				decideFolder.AllowNonFileSystemItems = false;
				decideFolder.Title = Properties.Resources.RES_v02_strCopyToFolder;

				if (decideFolder.ShowDialog(win) == CommonFileDialogResult.Ok)
				{
					string outfolder = decideFolder.FileName;

					var command = new GarsavelFileCopyClass(Properties.Resources.RES_strCopy, GD.DB);
					command.SetStoreFolder(outfolder);
					var queue = GD[LrdGlobalConst.CopyQueue] as LrdOperationTask;

					queue.addOperation(command, copyList.ToArray());
				}
			}
			catch (ILrdCoreException e)
			{
			}
		}

		/// <summary>
		/// Deletes one album through the trash box interface on a background task. When the deleted
		/// album was the global active album, that setting is cleared. The vector is disposed in
		/// finally, and exceptions are not caught here.
		/// </summary>
		internal async Task RemoveAlbumCommand(LrdAlbumID tid)
		{
			await GD.TaskStart(Task.Factory.StartNew(arg =>
			  {
				  var stid = arg as LrdAlbumID;
				  var album = this.GD.DB.GetAssetTrashBox();
				  ILrdAlbumIDVector ids = null;
				  try
				  {
					  ids = new ILrdAlbumIDVector();
					  ids.Add(stid);
					  album.DeleteAlbum(ids);
					  if (((LrdAlbumID)GD[LrdGlobalConst.LbName_ActiveAlbumID]) == stid)
					  {
						  GD[LrdGlobalConst.LbName_ActiveAlbumID] = null;
					  }
				  }
				  finally
				  {
					  ids.Dispose();
				  }
			  }, tid));
		}

		/// <summary>
		/// Deletes a smart catalog by ID on a background task. Core errors are swallowed.
		/// </summary>
		internal async Task RemoveSmartAlbumCommand(LrdSmartCatalogID tid)
		{
			await GD.TaskStart(Task.Factory.StartNew(arg =>
			{
				var stid = arg as LrdSmartCatalogID;
				try
				{
					GD.DB.DeleteSmartCatalog(stid);
				}
				catch(ILrdCoreException e)
				{

				}
			}, tid));
		}

		/// <summary>
		/// Opens the upload popup under the first selected item, or under sender when sender is not
		/// the main window. The asset list is stored first so that ShowDialog can upload it later;
		/// a popup that is already open is left as is. The main window's busy circle starts here
		/// and stops when the popup closes.
		/// </summary>
		public void UploadClicked(object sender, Dictionary<String, LrdAssetID> list)
		{
			if (list == null)
				return;

			this.UploadList = list;

			if (this.popSNS != null && this.popSNS.IsOpen) return;

			UIElement ui = null;

			var main = sender as MainWindow;
			if (main != null)
			{
				var selection = main.GetCurrentSelectionItems();
				// With no selection or an empty dictionary, the method stops before the circle
				// starts.
				if (selection == null || list.Count == 0) return;
				var listbox = main.GetCurrentListBox();
				// The container of the first selected item becomes the placement target. A null
				// container falls back to sender below.
				ui = listbox.ItemContainerGenerator.ContainerFromItem(selection[0]) as UIElement;
			}

			if (ui == null)
				ui = sender as UIElement;

			if (ui == null)
				return;

			if (main != null)
			{
				main.StartCircleAsync();
			}

			this.popSNS = new Popup();

			this.popSNS.Closed += ((object sender2, EventArgs e) =>
			{
                if (main != null)
                {
                    main.EndCircle();
                }
			});

			this.popSNS.AllowsTransparency = true;
			// StaysOpen false lets the popup close on an outside click, which runs the Closed
			// handler and stops the circle.
			this.popSNS.StaysOpen = false;
			SnsAlbumListPage sns = new SnsAlbumListPage();
			// The page's two events route back here: ClosePop closes the popup, and ShowDialog
			// starts the upload for the chosen target.
			sns.ClosePop += ClosePopUp;
			sns.ShowDialog += ShowDialog;
			this.popSNS.Child = sns;
			this.popSNS.PlacementTarget = ui;

			// The popup opens only if the page accepted the list.
			var result = sns.InitializeUploadList(list);
			if (this.popSNS != null)
			{
				if (result)
				{
					this.popSNS.IsOpen = true;
				}
			}
		}

		/// <summary>
		/// True while the popup exists and the mouse is over it.
		/// </summary>
		public bool CanClose()
		{
			return this.popSNS != null && this.popSNS.IsMouseOver;
		}

		public void ClosePopUp()
		{
			if (this.popSNS != null && this.popSNS.IsOpen)
				this.popSNS.IsOpen = false;
		}

		/// <summary>
		/// Runs when a target is picked in the popup. It checks that the stored assets can be
		/// uploaded there, builds a JSON description of the upload, shows the uploader, and queues
		/// it when confirmed. Whatever happens, finally stops the circle, closes the popup and
		/// drops it, so the next UploadClicked builds a new one.
		/// </summary>
		public async void ShowDialog(Days.ClientApplication.SnsAlbumListItem item)
		{
			Dictionary<String, LrdAssetID> list = this.UploadList;

			MainWindow main = null;
			try
			{
				if (list != null)
				{
					var cid = new List<LrdAssetID>();

                    // cid is filled inside this task and read only after the await. For every
                    // target except one specifically named uploader, a movie that is a reel clip
                    // or uses either of two named video formats makes the task return false, which
                    // leads to the not-supported message.
                    var canUpload = await Task.Factory.StartNew(
                        (object arg) =>
                        {
                            Dictionary<String, LrdAssetID> arg2 = arg as Dictionary<String, LrdAssetID>;
                            cid = arg2.Select(p => p.Value).ToList();

                            if (item.Name != "Days Uploader For FTP - Grass Valley K.K.")
                            {
                                foreach (var item2 in cid)
                                {
                                    var imageFile = this.GD.PL.FindItem(item2);
                                    if (imageFile.mediaType == MediaType.Movie)
                                    {
                                        var asset = imageFile.GetAsset();
                                        var clippingType = asset.GetClipType();
                                        if (clippingType == LrdClipType.kLrdClip_Reel)
                                            return false;

                                        using (var media = DaysCore.CreateMedia(asset))
                                        {
                                            using (var infoVideo = media.GetVideoInfo())
                                            {
                                                var format = infoVideo.GetVideoFormat();
                                                if (format == "Grass Valley HQ" || format == "Grass Valley HQX")
                                                {
                                                    return false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            return true;
                        }, list);

                    if(!canUpload)
                    {
                        LrdCreateMessagebox.createMessagebox(LrdCreateMessage.ErrorNotSupportVideoUpload, null);
                        return;
                    }

					var up = string.Empty;

					//UploadContextってはOperation時間のpostパラメータになるやつ。
					var tmp = new Dictionary<String, String>();
					// The matching album entry supplies the optional upload context and the
					// comment switch. The keys are resource strings.
					var albumList = ((SnsAlbumPageDlg)this.GD[LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;
					SnsAlbumData upContext = albumList.FirstOrDefault(p => p.ID == item.Id);
					if (!string.IsNullOrEmpty(upContext.UploadContext))
					{
						tmp.Add(Properties.Resources.RES_strUpInfo_UpContext, upContext.UploadContext);
					}

					tmp.Add(Properties.Resources.RES_strUpInfo_ID, item.Id);
					tmp.Add(Properties.Resources.RES_strUpInfo_VisibleName, item.VisibleName);
					tmp.Add(Properties.Resources.RES_strUpInfo_Name, item.Name);

					// Path, asset ID, duration and, optionally, the comment are added only for a
					// single asset. An asset with an empty URI ends the method before anything is
					// queued.
					if (cid.Count == 1)
					{
						var contentID = new LrdAssetID(cid[0].id);
						try
						{
							var asset = this.GD.DB.GetAsset(contentID);
							var file = this.GD.PL.FindItem(contentID);
							string duration = string.Empty;
							if (item != null)
								duration = file.Duration;
							var filepathInfo = asset.GetAssetFileInfo();
							var uri = asset.GetURI();
							if (uri.Length == 0)
								return;
							// The path comes from the first file info entry, not from the URI.
							var filepath = filepathInfo[0].GetPath();

							if (upContext.bComment)
							{
								tmp.Add(Properties.Resources.RES_strUpInfo_Comment, asset.GetComment());
							}

							tmp.Add(Properties.Resources.RES_strUpInfo_AssetID, contentID.id.ToString(CultureInfo.InvariantCulture));
							tmp.Add(Properties.Resources.RES_strUpInfo_Path, filepath);
							tmp.Add(Properties.Resources.RES_strUpInfo_Duration, duration);
						}
						finally
						{
							if (contentID != null)
								contentID.Dispose();
						}
					}

					up = Json.CreateJson(tmp).ToString();

					LrdOperationTask queue = this.GD[LrdGlobalConst.UploadQueue] as LrdOperationTask;
					var uploader = new UploaderClass(Application.Current.MainWindow as MainWindow);
					uploader.UIEnd += this.Upload_TaskEnd;
					// ShowUploader receives the JSON and the IDs. Only a true result queues the
					// uploader, which is queued with null arguments.
					var b = await uploader.ShowUploader(up, cid);
					if (b)
					{
						queue.addOperation(uploader, null);
					}
				}
			}
			catch (NullReferenceException nue)
			{
			}
			catch (ILrdCoreException e)
			{
			}
			finally
			{
				if (Application.Current != null)
				{
					main = Application.Current.MainWindow as MainWindow;
					if (main != null)
					{
						main.EndCircle();
					}
					this.ClosePopUp();
					this.popSNS = null;
				}
			}
		}

		/// <summary>
		/// Forwards the upload result object to the main page on the UI thread.
		/// </summary>
		private void Upload_TaskEnd(Object UserInfo, EventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					MainWindow main = Application.Current.MainWindow as MainWindow;
					if (main == null)
						return;
					main.pmain.UpdateUpload(UserInfo);
				}));
		}

		/// <summary>
		/// Registers and copies the given assets into a folder node. Their URIs go into dict under
		/// Files, a register-and-copy command wired to the main window's progress handlers is
		/// queued on the copy queue, and the window is told that an import started. dict must not
		/// already hold Files, because Dictionary.Add throws on a duplicate key.
		/// </summary>
		internal void CopyToRegisterFiles_Main(JalveRio.FolderTreeViewModel.TreeNode node, List<LrdAssetID> key, Dictionary<LrdCopyParamType, Object> dict)
		{
			try
			{
				MainWindow main = Application.Current.MainWindow as MainWindow;
				if (main == null)
					return;

				// queueを配列で持つとかしない
				LrdOperationTask queue = this.GD[LrdGlobalConst.CopyQueue] as LrdOperationTask;

				// The database comes from the main window. With no database, the method returns
				// before anything is queued.
				shared_ref<ILrdContentDB> db = main.GetCurrentDB();

				if (db == null || db.get == null)
					return;

				using (ILrdStringVector copyList = new ILrdStringVector())
				{
					using (var ids = new ILrdAssetIDVector(key))
					{
						foreach (var item in ids)
						{
							using (var asset = db.get.GetAsset(item))
							{
								var uri = asset.GetURI();
								copyList.Add(uri);
							}
						}

						// dict gets a new vector built from copyList, while copyList itself is
						// disposed at the end of the using block.
						dict.Add(LrdCopyParamType.Files, new ILrdStringVector(copyList));
						// StringCopyUseCommandクラスのコンストラクタ
						{
							var command = new LrddbRegisterAndCopyStringUseCommand(Properties.Resources.RES_v03_strRegister, dict);
							command.UIBegin += main.ProgressbarStart;
							command.UIUpdate += main.UpdateLibrary_CopyRegister2;
							command.UIUpdate2 += main.UpdateLibrary_CopyRegister_ForImportBar2;
							command.UIUpdateForCheck += main.ImportingCheck;
							command.UIEnd += main.ProgressbarImport;
							//Tree参照数
							node.AddRefNode();
							// The operation arguments are the URI strings as an array, taken
							// before copyList is disposed.
							queue.addOperation(command, copyList.ToArray());
						}
					}
				}

				//レジストの判定のため。
				main.RegisterImporting(dict);

				// The Taglist entry, when present, is passed to ImportingLabel; otherwise null is
				// passed.
				object treeNode = null;
				if (dict.ContainsKey(LrdCopyParamType.Taglist))
				{
					treeNode = dict[LrdCopyParamType.Taglist] as object;
				}

				//ニューフォルダーの時のスタートの独自バー表示
				main.ImportingLabel(treeNode);
			}
			catch (NullReferenceException argNull)
			{
			}
			catch (ILrdCoreException ile)
			{

			}
		}

		/// <summary>
		/// Same registration as CopyToRegisterFiles_Main, for an import already described by dict.
		/// The queued operation gets the node as its argument instead of a URI list, and no
		/// UIUpdateForCheck handler is attached. Unlike that method, nothing here catches
		/// exceptions.
		/// </summary>
		internal void CopyToRegisterFiles_Main2(JalveRio.FolderTreeViewModel.TreeNode node, Dictionary<LrdCopyParamType, Object> dict)
		{
			MainWindow main = Application.Current.MainWindow as MainWindow;
			if (main == null)
				return;

			// queueを配列で持つとかしない
			LrdOperationTask queue = this.GD[LrdGlobalConst.CopyQueue] as LrdOperationTask;
			// StringCopyUseCommandクラスのコンストラクタ
			var command = new LrddbRegisterAndCopyStringUseCommand(Properties.Resources.RES_v03_strRegister, dict);
			command.UIBegin += main.ProgressbarStart;
			command.UIUpdate += main.UpdateLibrary_CopyRegister2;
			command.UIUpdate2 += main.UpdateLibrary_CopyRegister_ForImportBar2;
			command.UIEnd += main.ProgressbarImport;
			//treeNode参照カウントを上げる。
			node.AddRefNode();
			queue.addOperation(command, node);

			//レジストの判定のため。
			main.RegisterImporting(dict);
			object treeNode = null;
			if (dict.ContainsKey(LrdCopyParamType.Taglist))
			{
				treeNode = dict[LrdCopyParamType.Taglist] as object;
			}

			//ニューフォルダーの時のスタートの独自バー表示
			main.ImportingLabel(treeNode);
		}

        /// <summary>
        /// This runs a bulk import from a device node after confirmation. The existence check
        /// starts first but is not awaited, so its result updates the box opened below.
        /// </summary>
        internal void BulkImportAction(JalveRio.FolderTreeViewModel.TreeNode node, Dictionary<LrdCopyParamType, Object> dict)
        {
            MainWindow main = Application.Current.MainWindow as MainWindow;
            if (main == null)
                return;

            CheckBulkImportImage(node);

			// The loading box opens after the check has started. A false result stops before
			// anything is queued, while null or true continue.
			var iResult = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.CommonLoadingWithCancel, null);
            if (iResult == false) return;

            // queueを配列で持つとかしない
            LrdOperationTask queue = this.GD[LrdGlobalConst.CopyQueue] as LrdOperationTask;
            // StringCopyUseCommandクラスのコンストラクタ

            var command = new BulkImporting(Properties.Resources.RES_v03_strRegister, dict);
            // The command is queued with the node as its argument, after the operation name is
            // set.
            command.SetOperaionName("Bulk Import");
            command.UIBegin += main.ProgressbarStart;
            command.UIUpdate += main.UpdateLibrary_CopyRegister2;
            command.UIUpdate2 += main.UpdateLibrary_CopyRegister_ForImportBar2;
            command.UIEnd += main.ProgressbarImport;
            queue.addOperation(command, node);

            //レジストの判定のため。
            main.RegisterImporting(dict);
            object treeNode = null;
            if (dict.ContainsKey(LrdCopyParamType.Taglist))
            {
                treeNode = dict[LrdCopyParamType.Taglist] as object;
            }

            //ニューフォルダーの時のスタートの独自バー表示
            main.ImportingLabel(treeNode);
        }


		/// <summary>
		/// Queues a verify of one import log on the shared verify/delete queue. The begin handler
		/// opens the message box, and the end handler fills it in later.
		/// </summary>
		internal void BulkImportVerify(LrdImportLogID id)
		{
			LrdOperationTask queue = this.GD[LrdGlobalConst.BulkVerifyDelQueue] as LrdOperationTask;
			var dict = new Dictionary<LrdCopyParamType, Object>();
			dict.Add(LrdCopyParamType.ImportLogID, id);
			var command = new BulkImportVerify(Properties.Resources.RES_v03_strBulkImport, dict);
			command.UIBegin += BulkImortVerifyBeginUI;
			command.UIEnd += BulkImportVerifyResultUI;
			queue.addOperation(command, null);
		}

		/// <summary>
		/// sender is the verify result. When there are differences, the open box lists the added,
		/// deleted and updated files; when the core failed (sender is its error) it shows the
		/// error; otherwise it shows the no-difference message.
		/// </summary>
		internal void BulkImportVerifyResultUI(Object sender, EventArgs e)
		{
			var result = sender as ILrdImportLogVerifyResult;
			var error = sender as ILrdCoreException;
			if (result != null && result.HasDifference())
			{
                // The difference text is built on the calling thread, and only the window changes
                // are posted to the dispatcher.
                List<string> fileNameList = CreateDiifferenceList(result);

				if (Application.Current != null)
				{
					Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						var window = LrdCreateMessagebox.GetWindow();
						if (window != null)
						{
							window.LoadingEnd();

                            //ウインドウを変更する
							window.SetTitle(Properties.Resources.RES_v03_strVeriyResult);
                            window.SetDescription(Properties.Resources.RES_v03_BulkDifferent);
							//結果報告のためのdifferenceList
							window.AddListBoxView(fileNameList);
						}
					}));
				}
			}
            else
            {
				//何も問題ない
				if (Application.Current != null)
				{
					Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						var window = LrdCreateMessagebox.GetWindow();
						if (window != null)
						{
							window.LoadingEnd();
							// An error sender sets the error title and shows the core error's
							// message. Otherwise the no-difference message is shown.
							window.SetTitle(error != null ? Properties.Resources.RES_strError : Properties.Resources.RES_v03_strVeriyResult);
							window.SetDescription(error != null ? error.Message : Properties.Resources.RES_v03_BulkNoDifferent);
						}
					}));
				}
            }
		}

		/// <summary>
		/// Opens a box without a close button on the UI thread. BulkImportVerifyResultUI later
		/// finds it through GetWindow.
		/// </summary>
		private void BulkImortVerifyBeginUI(Object sender, EventArgs e)
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					LrdCreateMessagebox.createMessagebox(LrdCreateMessage.CommonOKWithoutClose, null);
				}));
			}
		}

        /// <summary>
        /// Queues deletion of one import log's files on the same queue as verify. Its begin handler
        /// asks the user, the update handler shows the differences and what will happen to the
        /// files, and the end handler refreshes the delete date in the main window.
        /// </summary>
        internal void BulkImportDelete(LrdImportLogID id)
		{
			LrdOperationTask queue = this.GD[LrdGlobalConst.BulkVerifyDelQueue] as LrdOperationTask;
			var dict = new Dictionary<LrdCopyParamType, Object>();
			dict.Add(LrdCopyParamType.ImportLogID, id);
			var command = new BulkImportDelete(Properties.Resources.RES_v03_strBulkImport, dict);
			command.UIBegin += BulkImortDeleteBeginUI;

			command.UIUpdate += BulkImportDeleteUpdateUI;

			command.UIEnd += BulkImportDeleteUIEnd;
			queue.addOperation(command, null);
		}

		/// <summary>
		/// sender must be the import log ID. Any other value ends the handler.
		/// </summary>
		private void BulkImportDeleteUIEnd(Object sender, EventArgs e)
		{
			var importID = sender as LrdImportLogID;
			if (importID == null)
			{
				return;
			}

			if (Application.Current == null)
			{
				return;
			}

			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				MainWindow main = Application.Current.MainWindow as MainWindow;
				if (main == null) return;
				main.UpdateDeleteDate(importID);
			}));
		}

		/// <summary>
		/// Opens the cancelable loading box and passes the user's answer to the delete command at
		/// the head of the queue.
		/// </summary>
		private void BulkImortDeleteBeginUI(Object sender, EventArgs e)
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					Nullable<bool> result = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.CommonLoadingWithCancel, null);

					LrdOperationTask queue = this.GD[LrdGlobalConst.BulkVerifyDelQueue] as LrdOperationTask;
					if (queue == null)
					{
						return;
					}

					// This peeks at the queue head once. A non-matching head or an empty queue
					// leaves importDelete null.
					BulkImportDelete importDelete = null;
					if (queue.Count != 0)
					{
						importDelete = queue.PeekLrdOperation() as BulkImportDelete;
					}

					if(importDelete != null)
					{
						// The argument is true unless the box returned true: true gives false,
						// while false or null give true.
						importDelete.UIButtonPressed(result == true ? false : true);
					}
				}));
			}
		}


        //Differenceをもらって文字列を作成する
        private List<String> CreateDiifferenceList(ILrdImportLogVerifyResult res)
        {
            // Builds the display list. Each non-empty group (added, deleted, updated) gets its
            // header text followed by its file names, and empty groups are left out. Example: 2
            // added, none deleted and 1 updated give 5 lines: the added header, 2 names, the
            // updated header, 1 name.
            var list = new List<String>();

            using (var fileAdd = res.GetAddedFiles())
            {
                using (var fileDel = res.GetDeletedFiles())
                {
                    using (var fileUpdate = res.GetUpdatedFiles())
                    {
                        if (fileAdd.Count > 0)
                        {
                            list.Add(Properties.Resources.RES_v03_addFiles);
                            foreach (var item in fileAdd)
                            {
                                list.Add(item);
                            }
                        }

                        if (fileDel.Count > 0)
                        {
                            list.Add(Properties.Resources.RES_v03_deleteFiles);
                            foreach (var item in fileDel)
                            {
                                list.Add(item);
                            }
                        }

                        if (fileUpdate.Count > 0)
                        {
                            list.Add(Properties.Resources.RES_v03_updateFiles);
                            foreach (var item in fileUpdate)
                            {
                                list.Add(item);
                            }
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Handles the delete command's update; sender pairs the verify result with the import log
        /// ID. It tells the user whether the files can go to the system trash and whether favorites
        /// or albums are affected, then adds the difference list when there is one. The two checks
        /// run on the calling thread before anything is posted.
        /// </summary>
        private void BulkImportDeleteUpdateUI(Object sender, EventArgs e)
        {
			var data = sender as Tuple<ILrdImportLogVerifyResult, LrdImportLogID>;
            bool bCanTrash = DaysCore.CanMoveToSystemTrashBox(GD.DB, data.Item2);
			bool bFavOrAlbum = DaysCore.HasFavoritesOrAlbum(GD.DB, data.Item2);

			if (data != null && data.Item1.HasDifference())
            {
                //ファイルの差分を表示
                var fileNameList = CreateDiifferenceList(data.Item1);

                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
						var window = LrdCreateMessagebox.GetWindow();
						if (window != null)
						{
							window.LoadingEnd();

							// The message starts with the favorites-or-album text and a line break
							// when that applies. The trash text follows: Desc2 when the files can
							// go to the system trash, Desc3 otherwise. Example: files that cannot
							// be trashed and are in an album give the remove-file text, then
							// Desc3, each on its own line.
							string fixMessage = string.Empty;
							if (!bCanTrash)
							{
								if (bFavOrAlbum)
								{
									fixMessage = Days.Properties.Resources.RES_strRemoveFileDesc + Environment.NewLine + Days.Properties.Resources.RES_v03_strTrashBoxCleanDesc3 + Environment.NewLine;
                                }
                                else
                                {
                                    fixMessage = Days.Properties.Resources.RES_v03_strTrashBoxCleanDesc3 + Environment.NewLine;
                                }
							}
                            else
                            {
                                if (bFavOrAlbum)
                                {
                                    fixMessage = Days.Properties.Resources.RES_strRemoveFileDesc + Environment.NewLine + Days.Properties.Resources.RES_v03_strTrashBoxCleanDesc2 + Environment.NewLine;
                                }
                                else
                                {
                                    fixMessage = Days.Properties.Resources.RES_v03_strTrashBoxCleanDesc2 + Environment.NewLine;
                                }
                            }

							//ダイアログメッセージを変えおきます
							window.SetDescription(fixMessage + Days.Properties.Resources.RES_v03_BulkDifferent + Environment.NewLine +
								Days.Properties.Resources.RES_v03_BulkDeleteStart);
							window.AddListBoxView(fileNameList);
						}
                    }));
                }
            }
            else
            {
				if (Application.Current != null)
				{
					Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						var window = LrdCreateMessagebox.GetWindow();
						if (window != null)
						{
							string fixMessage = String.Empty;
							if (!bCanTrash)
							{
								if (bFavOrAlbum)
								{
									fixMessage = Days.Properties.Resources.RES_strRemoveFileDesc + Environment.NewLine +  Days.Properties.Resources.RES_v03_strTrashBoxCleanDesc3 + Environment.NewLine;
								}
								else
								{
									fixMessage = Days.Properties.Resources.RES_v03_strTrashBoxCleanDesc3 + Environment.NewLine;
								}
							}
							else
							{
								if (bFavOrAlbum)
								{
									fixMessage = Days.Properties.Resources.RES_strRemoveFileDesc + Environment.NewLine + Days.Properties.Resources.RES_v03_strTrashBoxCleanDesc2 + Environment.NewLine;
								}
								else
								{
									fixMessage = Days.Properties.Resources.RES_v03_strTrashBoxCleanDesc2 + Environment.NewLine;
								}
							}

							// Without differences, only the prefix and the delete-start line are
							// shown, and no list is added.
							window.LoadingEnd();
							window.SetDescription(fixMessage + Days.Properties.Resources.RES_v03_BulkDeleteStart);
						}
					}));
				}
			}
        }

		/// <summary>
		/// Checks on a background task whether the device node has bulk images the database already
		/// knows, then opens one of two bulk-import messages. BulkImportAction starts it without
		/// awaiting and opens its own box right after.
		/// </summary>
		internal async void CheckBulkImportImage(JalveRio.FolderTreeViewModel.TreeNode _node)
		{
			var result = await GD.TaskStart(Task.Factory.StartNew(() =>
			{
				try
				{
					bool bExist = false;
					if (_node == null)
						return bExist;

					var devnode = _node.thisNode;
					if (devnode != null)
					{
						using (var devCommand = devnode.GetCommand(LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_BulkImport, LrdMediaDeviceCommandSource.kLrdMediaDeviceCommandSource_UI))
						{
							using (var command = DaysCore.QueryBulkImportCommandInterface(devCommand))
							{
								using (var ids = new ILrdMediaDeviceNodeVector())
								{
									// Waits up to ten rounds of 5 ms, about 50 ms, for a message
									// window to exist. It goes on whether or not one appears.
									for (var i = 0; i < 10; i++)
									{
										var mainwindow = LrdCreateMessagebox.GetWindow();
										if (mainwindow != null)
											break;

										System.Threading.Thread.Sleep(5);
									}

									ids.Add(_node.thisNode);

									// The command is aimed at this node alone, and its bulk copy
									// file result is passed to ExistBulkImage together with the
									// database.
									command.SetTarget(ids);
									//本当に、bulk_imageフォルダが有る奴だけを取る。
									using (var bulkCopyFile = command.GetBulkCopyFile())
									{
										bExist = DaysCore.ExistBulkImage(GD.DB, bulkCopyFile);
									}
								}
							}
						}
					}
					return bExist;
				}
				catch (NullReferenceException)
				{
				}
				catch (ILrdCoreException)
				{
				}
				// Null references and core errors count as no existing images.
				return false;
			}));

			if (result.Item1)
				return;

			if (result.Item2)
			{
				LrdCreateMessagebox.createMessagebox(LrdCreateMessage.BulkImportExistImage, null);
			}
			else
			{
				LrdCreateMessagebox.createMessagebox(LrdCreateMessage.BulkImport, null);
			}
		}

        /// <summary>
        /// Queues a sequence job on the copy queue. "cancel" queues a CancelSequence operation for
        /// a copy of the list, and "create" queues a CreateSequence for the IDs that are not zero.
        /// Any other param does nothing.
        /// </summary>
        public async void SequenceFunction(List<LrdAssetID> list, string param)
        {
            if (param == "cancel")
            {
                var def = new Days.QueuedCommand.CancelSequence(Properties.Resources.RES_v07_strCancelSequence, GD.DB);
                def.UIEnd += this.cancelSequenceEnd;
                var que = GD[LrdGlobalConst.CopyQueue] as LrdOperationTask;
                que.addOperation(def, list.ToList());                
            }
            else if(param == "create")
            {   
                //create
                {
                    CreateSequence def = new CreateSequence(Properties.Resources.RES_v07_strSetSequence, GD.DB);
                    def.UIEnd += this.setSequecneEnd;
                    LrdOperationTask que = GD[LrdGlobalConst.CopyQueue] as LrdOperationTask;
                    que.addOperation(def, list.Where(p => p.id != 0).ToList());
                }

                //thumclassのisFocusedで自動的にフォーカスが当たっても、表示し続けるための対策
                MainWindow main = await UpdateThumbnail.getMainWindow();
                if (main != null)
                {
                    main.thumclass.Cancel();
                }
            }
        }

        /// <summary>
        /// Handles the end of sequence creation; sender carries the status, the new sequence ID and
        /// the member IDs. On OK, the members leave the view and the new item is inserted and
        /// selected. The two failure statuses show a too-few or too-large message, and the busy
        /// circle is stopped in finally.
        /// </summary>
        private async void setSequecneEnd(object sender, EventArgs e)
        {
            MainWindow main = null;
            try
            {
                var winfo = sender as Tuple<ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus, ulong, List<LrdAssetID>>;

                main = await UpdateThumbnail.getMainWindow();
                if (main != null)
                {
                    if (winfo.Item1 == ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus.kLrdRegisterAsSequenceResult_OK)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            removeFromListAction(GD.PL.FindItem(winfo.Item3), this, main);
                        }));

                        //カレントに変更を反映する
                        if (((LrdViewMode)(GD[LrdGlobalConst.CurrentView]) == LrdViewMode.modeThumbnail))
                        {
                            // In thumbnail mode, the new ID is inserted through UpdateThumbnail
                            // and then selected.
                            await UpdateThumbnail.InsertItem(winfo.Item2);

                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var file = this.GD.PL.FindItem(winfo.Item2);
                                var listBox = main.GetCurrentListBox();
                                if (listBox == null)
                                    return;
                                listBox.SelectedItem = file;
                            }));
                        }
                        else
                        {
                            //カレントに変更を反映する GUIスレッドを占有し続ける問題があったためタスクに免じる。
                            var found = await GD.TaskStart(Task.Factory.StartNew((arg) =>
                            {
                                // Finds the new ID's index in the full ID list of the current view
                                // criteria. A pair with a null ID means the new item is not in
                                // view.
                                if (main != null)
                                {
                                    var ids = main.GetAssetIDsWithCurrentViewCriteria();
                                    var hits = ids.Select((item, index) => new KeyValuePair<int, LrdAssetID>(index, item))
                                        .Where(p => p.Value.id == (ulong)arg).ToList();
                                    if (hits != null && hits.Count > 0)
                                        return hits[0];
                                }
                                return new KeyValuePair<int, LrdAssetID>(0, null);
                            }, winfo.Item2));

                            await Application.Current.Dispatcher.BeginInvoke(new Action<KeyValuePair<int, LrdAssetID>>((pair) =>
                            {
                                if (pair.Value == null)
                                    return;

                                using (var id = new LrdAssetID(pair.Value.id))
                                {
                                    var file = new ImageFile(id, this.GD.DB);
                                    if (main != null)
                                    {
                                        // The item is added only when its index falls on the
                                        // current page. Example: page 2 with 100 per page gives a
                                        // first index of 200, so index 250 is inserted and 310 is
                                        // not.
                                        ulong first = main.CurrentPage * main.AssetCountOf1Page;
                                        if ((ulong)pair.Key >= first && (ulong)pair.Key < first + main.AssetCountOf1Page)
                                        {
                                            this.GD.PL.Insert(pair.Key, file);
                                            var listBox = main.GetCurrentListBox();
                                            if (listBox == null)
                                                return;
                                            listBox.SelectedItem = file;
                                        }
                                    }
                                }
                                main.SetNumberOfAsset(223);
                            }), found.Item2);
                        }
                    }
                    else if (winfo.Item1 == ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus.kLrdRegisterAsSequenceResult_NG_FEW)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            LrdCreateMessagebox.createMessagebox(LrdCreateMessage.REGISTERSEQUENCE_SMALL, null);
                        }));
                    }
                    else if (winfo.Item1 == ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus.kLrdRegisterAsSequenceResult_NG_LARGE)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            LrdCreateMessagebox.createMessagebox(LrdCreateMessage.REGISTERSEQUENCE_LARGE, null);
                        }));
                    }
                }
            }
            catch(ILrdCoreException)
            {

            }
			catch(ArgumentOutOfRangeException)
			{

			}
			catch (ApplicationException)
			{

			}
			catch(NullReferenceException)
			{

			}
            finally
            {
                if (main != null)
                {
                    main.EndCircle();
                }
            }
        }

        /// <summary>
        /// Handles the end of a sequence cancel; sender carries the sequence ID and its member IDs,
        /// and an ID of 0 ends early. The sequence item leaves the view and the members are put
        /// back and selected. Preview updates are suppressed meanwhile and restored in finally.
        /// </summary>
        private async void cancelSequenceEnd(object sender, EventArgs e)
        {
            MainWindow main = null;
            try
            {
				var cinfo = sender as Tuple<ulong, List<LrdAssetID>>;

                main = await UpdateThumbnail.getMainWindow();
                if (main != null)
                {
					if (cinfo.Item1 == 0)
						return;

					await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						var removeList = new List<ImageFile>();
						// FindItem with the sequence ID gives the displayed item to remove.
						removeList.Add(this.GD.PL.FindItem(cinfo.Item1));
						this.removeFromListAction(removeList, this, main);
					}));

					// Stays set while the members are inserted. Finally resets it and sets
					// bUpdatePreview.
					main.bBypassSetPreviewImage = true;

					if ((LrdViewMode)(GD[LrdGlobalConst.CurrentView]) == LrdViewMode.modeThumbnail)
					{
						// Fewer than 300 members are inserted one by one and then selected. 300 or
						// more trigger a full thumbnail update instead, without selection.
						if (cinfo.Item2.Count < 300)
						{
							foreach (var item in cinfo.Item2)
							{
								await UpdateThumbnail.InsertItem(item.id);
							}

							await Application.Current.Dispatcher.BeginInvoke(new Action(() => {
								var removeList = this.GD.PL.FindItem(cinfo.Item2);
								var listBox = main.GetCurrentListBox();
								if (listBox == null)
									return;
								foreach (var item in removeList)
								{
									listBox.SelectedItems.Add(item);
								}

								main.SetNumberOfAsset(223);
							}));
						}
						else
						{
							await Application.Current.Dispatcher.BeginInvoke(new Action(() => {
								UpdateThumbnail.Update();
								main.SetNumberOfAsset(223);
							}));
						}
					}
					else
					{
						var tmp = await GD.TaskStart(Task.Factory.StartNew((arg) =>
						{
							if (main != null)
							{
								var ids = main.GetAssetIDsWithCurrentViewCriteria();
								// Pairs each ID in the current view with its index and keeps the
								// pairs that the comparer matches against the member list. The
								// result goes to addToListActionNotNotify, which inserts and
								// selects them.
								return ids.Select((item, index) => new KeyValuePair<int, LrdAssetID>(index, item))
									.Intersect((arg as List<LrdAssetID>).Select((item2, index2) => new KeyValuePair<int, LrdAssetID>(index2, item2)), new MainWindow.IndexAssetComp())
									.ToList();
							}
							return new List<KeyValuePair<int, LrdAssetID>>();
						}, cinfo.Item2));

						await Application.Current.Dispatcher.BeginInvoke(new Action<List<KeyValuePair<int, LrdAssetID>>>((arg) => {
							addToListActionNotNotify(arg, this, main, MediaType.Picture, true);
							main.SetNumberOfAsset(223);
						}), tmp.Item2);
					}
                }

            }
            catch (ILrdCoreException)
            {

            }
			catch (ApplicationException)
			{

			}
			catch (NullReferenceException)
			{

			}
			catch (ArgumentOutOfRangeException)
			{

			}
            finally
            {
                if (main != null)
                {
                    main.bUpdatePreview = true;
                    main.bBypassSetPreviewImage = false;
                    main.EndCircle();
                }
            }
        }
	}
}
