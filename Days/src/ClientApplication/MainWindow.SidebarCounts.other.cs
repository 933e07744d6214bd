// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.SidebarCounts.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // UpdateDuplicateAsync: no caller; reads LrdAssetData / GetAlbumAssetCount, which exist nowhere.
		private async void UpdateDuplicateAsync(ILrdContentDB DB)
		{
			if (Sidebinding != null && Sidebinding.duplicate != null)
			{
				List<LrdAssetData> list = null;
				if (this.DupSearchWindow != null)
				{
					Dupsearch_Notify notify = this.DupSearchWindow.Notify;
					// The count comes from the list the duplicate-search window holds. No database
					// query is made.
					list = notify.DuplicateList;

					if (list != null)
					{
						//枚数更新開始タスク
var ret = await GD.TaskStart(SetNumberTF.StartNew(() =>
						{
							// The list is captured by the task and counted when the task runs, not
							// when it is created.
							return (uint)list.Count;
						}), System.Reflection.MethodBase.GetCurrentMethod().Name);

						//更新対象なし、更新処理中のとき
						if (ret.Item1) return;

						//アルバム有
						if (Sidebinding.duplicate != null)
						{
							Sidebinding.duplicate.SetCount(ret.Item2);
						}
					}
				}
			}
		}

        // UpdateMediaFileAlbumAsync: no caller; reads LrdAssetData / GetAlbumAssetCount, which exist nowhere.
		private async void UpdateMediaFileAlbumAsync(ILrdContentDB DB)
		{
			List<LrdAssetData> list;
			// With no offline notifier or no list, the panel keeps its previous count.
			if (offNotify == null) return;
			list = offNotify.GetOfflineList();
			if (list == null) return;

			//枚数更新開始タスク
			var ret = await GD.TaskStart(SetNumberTF.StartNew(() =>
			{
				return (uint)list.Count;
			}), System.Reflection.MethodBase.GetCurrentMethod().Name);

			//更新対象なし、更新処理中のとき
			if (ret.Item1) return;

			//アルバム有
			if (Sidebinding.offline != null)
			{
				Sidebinding.offline.SetCount(ret.Item2);
			}
		}

        // UpdatePageNumAsync: no caller; reads LrdAssetData / GetAlbumAssetCount, which exist nowhere.
		async void UpdatePageNumAsync(LrdAlbumID _id)
		{
			// Only the numeric id goes to GetAlbumAssetCount, so the passed LrdAlbumID object is
			// not used inside the task.
			ulong id = _id.id;
			//枚数更新開始タスク
			var ret = await GD.TaskStart(SetNumberTF.StartNew<uint>(GetAlbumAssetCount, id), System.Reflection.MethodBase.GetCurrentMethod().Name);

			//更新対象なし、更新処理中のとき
			if (ret.Item1) return;

			// A new LrdAlbumID is built only to look up the panel item, and it is disposed after
			// the lookup.
			using (LrdAlbumID albumId = new LrdAlbumID(id))
			{
				LrdAlbumEditBox item = Sidebinding.album.GetItem(albumId);
				// The album may have been removed from the panel while counting, so a missing item
				// is ignored.
				if (item == null) return;

				//アルバム有
				item.SetCount(ret.Item2);
			}
		}
    }
}
