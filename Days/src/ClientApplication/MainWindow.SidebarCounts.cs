/*
 * Refreshes the asset counts shown in the main window's sidebar for albums, smart catalogs, trash
 * and favorites. Each count runs as a task created by a task factory (SetNumberTF or smartTF) and
 * started through GD.TaskStart. The awaited result tuple is written back to the sidebar item with
 * SetCount. For albums and smart catalogs, the item's own criteria is combined with a filter
 * criteria, and the loop stops as soon as the tuple's first flag is true. Core-library or
 * invalid-operation exceptions during counting leave that count at zero.
 */
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.JalveRio;
using JalveRio;
using LrdCoreDotNet;
using GalsaVia;
using Microsoft.WindowsAPICodePack.Taskbar;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using Microsoft.Win32 ;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Interop;
using WForms = System.Windows.Forms;
using Days.ClientApplication;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

namespace Days.ClientApplication
{
	/// <summary>
	/// MainWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Counts each sidebar album under the filter cri, one album at a time, because each await
		/// finishes before the next task starts. The using blocks dispose both the creator and cri
		/// when the loop ends or breaks, so the caller hands cri over to this method.
		/// </summary>
		private async void UpdateAlbumCountData(ILrdAssetCriteria cri, ILrdContentDB DB)
		{
			if (Sidebinding != null && Sidebinding.album != null)
			{
				List<LrdAlbumEditBox> listalb = Sidebinding.album.INItems();
				// アルバムの枚数カウントを独立タスクで非同期更新
				using (ILrdAssetCriteriaCreator criteria = DB.GetAssetCriteriaCreator())
				using (cri)
				foreach (var album in listalb)
				{
					// Tag is expected to hold the album's ID; the as cast yields null for any
					// other value, and that value is passed to the task as its argument.
					LrdAlbumID id = album.Tag as LrdAlbumID;
					//枚数更新開始タスク
					var ret = await GD.TaskStart(SetNumberTF.StartNew((arg) =>
					{
						// アルバムの画像数を取得し枚数表更新
						LrdAlbumID albumId = arg as LrdAlbumID;
						// Starts at zero so that a failed lookup below still returns a value and
						// the loop can continue.
						uint count = 0;
						try
						{
							using (ILrdAssetAlbum assAlb = GD.DB.GetAlbum(albumId))
							using (ILrdAssetCriteria alb = assAlb.GetAssetCriteria())
							using (ILrdAssetCriteria relet = criteria.And(alb, cri))
							{
								// Counts only the assets matched by both the album's criteria and
								// cri, combined with And.
								count = DB.GetCountOfAsset(relet);
							}
						}
						catch (ILrdCoreException)
						{
						}
						catch (InvalidOperationException)
						{
						}

						return count;
					}, id), System.Reflection.MethodBase.GetCurrentMethod().Name);

					//更新対象なし、更新処理中のとき
					if (ret.Item1) break;

					//アルバム有
					album.SetCount(ret.Item2);
				}
			}
		}

		/// <summary>
		/// Counts each sidebar smart catalog in the same way and with the same ownership of cri as
		/// UpdateAlbumCountData. It also refreshes the page number when the counted catalog is the
		/// one on display.
		/// </summary>
		private async void UpdateSmartCatalogCountData(ILrdAssetCriteria cri, ILrdContentDB DB)
		{
			if (Sidebinding != null && Sidebinding.smart != null)
			{
				List<LrdAlbumEditBox> listsma = Sidebinding.smart.INItems();
				// スマートカタログの枚数カウントを独立タスクで非同期更新
				using (ILrdAssetCriteriaCreator criteria = DB.GetAssetCriteriaCreator())
				using (cri)
				foreach (var album in listsma)
				{
					// Tag is expected to hold the catalog's ID; any other value becomes null
					// through the as cast.
					LrdSmartCatalogID id = album.Tag as LrdSmartCatalogID;
					//枚数更新開始タスク
					var ret = await GD.TaskStart(SetNumberTF.StartNew((arg) =>
					{
						// スマートカタログの画像数を取得し枚数表更新
						LrdSmartCatalogID catalogId = arg as LrdSmartCatalogID;
						uint count = 0;
						try
						{
							using (ILrdAssetSmartCatalog smart = GD.DB.GetSmartCatalog(catalogId))
							using (ILrdAssetCriteria sma = smart.GetAssetCriteria())
							using (ILrdAssetCriteria relet = criteria.And(sma, cri))
							{
								count = DB.GetCountOfAsset(relet);
							}

							//表示中のカタログが対象のＩＤ
							if (GD[LrdGlobalConst.SmartCatalogID] != null)
							{
								// The GD entry under SmartCatalogID holds the catalog currently on
								// display.
								LrdSmartCatalogID idsma
									= GD[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;
								// Only the displayed catalog's count is pushed to the page number;
								// counts for other catalogs update just their sidebar entry.
								if(catalogId == idsma)
								{
									UpdatePageNumber(count, false);
								}
							}
						}
						catch (ILrdCoreException)
						{

						}
						catch (InvalidOperationException)
						{

						}
						
						return count;
					}, id), System.Reflection.MethodBase.GetCurrentMethod().Name);

					//更新対象なし、更新処理中のとき
					if (ret.Item1) break;

					//アルバム有
					album.SetCount(ret.Item2);
				}
			}
		}

		/// <summary>
		/// Recounts the one sidebar smart catalog whose id equals id, filtered by the criteria from
		/// ChangeNonDispCriteria(false). If no item matches, no task is started.
		/// </summary>
		async Task UpdateSmartCatalogPageNumAsync(ulong id)
		{
			using (ILrdAssetCriteria cri = ChangeNonDispCriteria(false))
			{
				if (Sidebinding != null && Sidebinding.smart != null)
				{
					List<LrdAlbumEditBox> listsma = Sidebinding.smart.INItems();
					using (ILrdAssetCriteriaCreator criteria = DB.GetAssetCriteriaCreator())
					{
						foreach (var album in listsma)
						{
							LrdSmartCatalogID lrdsmaid = album.Tag as LrdSmartCatalogID;
							// Skips items whose Tag is not a smart catalog ID, as well as catalogs
							// with a different id.
							if (lrdsmaid == null || lrdsmaid.id != id) continue;

							// Cancels the previous smartTS work and passes the returned value to
							// GD.CdeDec before a new count is queued.
							int tsId = smartTS.Cancel();
							GD.CdeDec(tsId);
							//非同期更新
							var ret = await GD.TaskStart(smartTF.StartNew(arg => 
							{
								// スマートカタログの件数更新
								LrdSmartCatalogID catalogId = arg as LrdSmartCatalogID;
								uint count = 0;
								try
								{
									using (ILrdAssetSmartCatalog smart = GD.DB.GetSmartCatalog(catalogId))
									using (ILrdAssetCriteria sma = smart.GetAssetCriteria())
									using (ILrdAssetCriteria relet = criteria.And(sma, cri))
									{
										count = DB.GetCountOfAsset(relet);
									}

									//表示中のカタログが対象のＩＤ
									if (GD[LrdGlobalConst.SmartCatalogID] != null)
									{
										LrdSmartCatalogID idsma
											= GD[LrdGlobalConst.SmartCatalogID] as LrdSmartCatalogID;
										if (catalogId == idsma)
										{
											UpdatePageNumber(count, false);
										}
									}
								}
								catch (ILrdCoreException)
								{
								}
								catch (InvalidOperationException)
								{
								}

								return count;
							}, lrdsmaid), System.Reflection.MethodBase.GetCurrentMethod().Name);

							//更新対象なし、更新処理中のとき
							if (ret.Item1) break ;

							//アルバム有
							album.SetCount(ret.Item2);
							// Only the first matching item is updated.
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Counts the trash super album by its own criteria only. Item1 is not checked here, so
		/// SetCount always receives Item2.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2007:DoNotDirectlyAwaitATask", Justification = "<ペンディング中>")]
		private async void UpdateTrashAsync(ILrdAssetCriteria cri, ILrdContentDB DB)
		{
			if (Sidebinding != null && Sidebinding.trashmenu != null)
			{
				var ret = await GD.TaskStart(SetNumberTF.StartNew(() =>
				{
					// ゴミ箱の画像数を取得し枚数表更新
					LrdTrashID id = new LrdTrashID();
					uint count = 0;
					try
					{
						using (ILrdAssetSuperAlbum trash = GD.DB.GetSuperAlbum(id))
						using (ILrdAssetCriteria tra = trash.GetAssetCriteria())
						{
							count = DB.GetCountOfAsset(tra);
						}
					}
					catch (ILrdCoreException)
					{
					}
					catch (InvalidOperationException)
					{
					}

					return count;
				}), System.Reflection.MethodBase.GetCurrentMethod().Name);

				//アルバム有
				Sidebinding.trashmenu.SetCount(ret.Item2);
			}
		}

		/// <summary>
		/// Counts the favorite folder super album by its own criteria and always applies Item2 to
		/// the favorites menu.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2007:DoNotDirectlyAwaitATask", Justification = "<ペンディング中>")]
		private async void UpdateFavoriteAsync(ILrdAssetCriteria cri, ILrdContentDB DB)
		{
			if (Sidebinding != null && Sidebinding.favoritemenu != null)
			{
				//枚数更新開始タスク
				var ret = await GD.TaskStart(SetNumberTF.StartNew(() =>
				{
					// フォルダの画像数を取得し枚数表更新
					LrdFavoriteFolderID id = new LrdFavoriteFolderID();
					uint count = 0;
					try
					{
						using (ILrdAssetSuperAlbum favo = GD.DB.GetSuperAlbum(id))
						using (ILrdAssetCriteria fav = favo.GetAssetCriteria())
						{
							count = DB.GetCountOfAsset(fav);
						}
					}
					catch (ILrdCoreException)
					{
					}
					catch (InvalidOperationException)
					{
					}

					return count;
				}), System.Reflection.MethodBase.GetCurrentMethod().Name);

				//アルバム有
				Sidebinding.favoritemenu.SetCount(ret.Item2);
			}
		}

	}
}
