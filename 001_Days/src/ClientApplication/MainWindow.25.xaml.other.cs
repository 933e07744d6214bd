// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.25.xaml.cs.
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

        // ReopenPlayerAfterTextChanged: no caller (the property pane saves frame rates with UpdateFrameRate, MainWindow.10.xaml.cs).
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

        // UpdateUserTag: no caller (tags are saved by EndOfTextChanged, MainWindow.10.xaml.cs); RefreshTagsAfterCreate/Update exist nowhere.
		private async Task<LrdTagID> UpdateUserTag(LrdTagID tagid, string text, ILrdAssetIDVector list)
		{
			if (tagid == null)
			{
				LrdTagID new_tagid = null;
				try
				{
					ILrdContentDB db = GD.DB;
					if (db == null)
					{
						return null;
					}
					string separator = ") :";
					// Text of the form "(key) :value" gives a metadata tag. For "(Camera) :X" the
					// separator is at 7, so the key is "Camera" and the value is "X".
					int separator_index = text.IndexOf(separator);
					if (separator_index == -1)
					{
						// Without a separator, the text is matched against the values of existing
						// "GPX" tags. A match creates the new tag under "GPX", otherwise under an
						// empty name.
						new_tagid = await Task.Factory.StartNew((object r) =>
						{
							string tag_text = r as string;
							using (ILrdTagCriteriaCreator creator = db.GetTagCriteriaCreator())
							{
								using (ILrdTagCriteria criteria = creator.Name("GPX"))
								{
									using (ILrdTagIDVector tag_ids = db.GetTagIDs(criteria))
									{
										return tag_ids.FirstOrDefault((LrdTagID p) =>
										{
											using (ILrdAssetTag tag = db.GetTag(p))
											{
												return tag.GetValue() == tag_text;
											}
										});
									}
								}
							}
						}, text);
						if (new_tagid == null)
						{
							new_tagid = db.CreateTag("", text, list);
						}
						else
						{
							new_tagid = db.CreateTag("GPX", text, list);
						}
					}
					else
					{
						string key = text.Substring(1, separator_index - 1);
						string value = text.Substring(separator_index + separator.Length, text.Length - (separator_index + separator.Length));
						new_tagid = db.CreateTag(LrdStringConvert.GetMetaDataIDString(key), value, list);
					}
				}
				catch (ILrdCoreException)
				{
					// A core failure returns null without refreshing any views.
					return null;
				}
				if ((LrdViewMode)GD[LrdGlobalConst.CurrentView] == LrdViewMode.modeThumbnail)
				{
					foreach (LrdAssetID asset_id in list)
					{
						ImageFile image = GD.PL.FindItem(asset_id);
						if (image != null)
						{
							// Clearing the cached user tags and reading them again makes each
							// thumbnail reload its tags.
							image.UserTags = null;
							_ = image.UserTags;
						}
					}
				}
				// The tag views are refreshed on the UI thread before the new id is returned.
				await Application.Current.Dispatcher.BeginInvoke(new Action(RefreshTagsAfterCreate));
				return new_tagid;
			}
			using (ILrdAssetTag tag = GD.DB.GetTag(tagid))
			{
				// Empty text removes the assets from the tag instead of storing an empty value.
				if (!string.IsNullOrEmpty(text))
				{
					tag.SetValue(text);
				}
				else
				{
					tag.RemoveAssets(list);
				}
			}
			if ((LrdViewMode)GD[LrdGlobalConst.CurrentView] == LrdViewMode.modeThumbnail)
			{
				foreach (LrdAssetID asset_id in list)
				{
					ImageFile image = GD.PL.FindItem(asset_id);
					if (image != null)
					{
						image.UserTags = null;
						_ = image.UserTags;
					}
				}
			}
			await Application.Current.Dispatcher.BeginInvoke(new Action(RefreshTagsAfterUpdate));
			return tagid;
		}
    }
}
