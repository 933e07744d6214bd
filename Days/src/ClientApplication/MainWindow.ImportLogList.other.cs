// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.ImportLogList.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // SetNumberOfAssetImportHistory that highlights logs with new assets (HasImportLogNewAssets exists nowhere): the build keeps MainWindow.ShowThumbnail.cs's, which counts the log's assets like the other SetNumberOfAsset members.
		private async void SetNumberOfAssetImportHistory(LrdImportLogID id, LrdAlbumEditBox box)
		{
			// When Item1 is set, the highlight is left unchanged. Otherwise Item2 turns the
			// highlight on or off.
			Tuple<bool, bool> result = await GD.TaskStart(Task.Factory.StartNew(new Func<object, bool>(HasImportLogNewAssets), new LrdImportLogID(id.id)), MethodBase.GetCurrentMethod().Name);
			if (result.Item1)
			{
				return;
			}
			if (result.Item2)
			{
				box.bChangeColor = true;
			}
			else
			{
				box.bChangeColor = false;
			}
		}

        // ReopenPlayerAfterTextChanged: no caller (the property pane saves frame rates with UpdateFrameRate, MainWindow.Panes.cs).
		/// <summary>
		/// The text change is awaited first, so the player reopens on the updated video.
		/// </summary>
		private async void ReopenPlayerAfterTextChanged(ulong _id, string _currentText)
		{
			await GD.TaskStart(Task.Factory.StartNew(new Action<object>(ChangeVideoText), new Tuple<ulong, string>(_id, _currentText)), "");
			// Any failure while reopening the preview is ignored.
			try
			{
				LrdPreviewForVideo preview = IsFullScreenMode() ? FullScreenWindow.FullScreenPreviewFrame.Content as LrdPreviewForVideo : PreviewPane.Content as LrdPreviewForVideo;
				if (preview != null)
				{
					preview.OpenPlayer(true);
				}
			}
			catch
			{
			}
		}
    }
}
