/*
 * Builds the sidebar's import-history list and creates or edits user tags on assets.
 * SetImportLogSelletedFromRect creates the history expander on its first call and clears its items
 * on later calls. It then loads the most recent import logs from the database on worker tasks and
 * adds one entry per log, with its import time, handlers and asset count. UpdateUserTag either
 * creates a tag for a list of assets or edits an existing tag. Both of its paths reset the cached
 * user tags of matching thumbnail items and queue a tag refresh on the dispatcher.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
namespace Days.ClientApplication
{
	/// <summary>
	/// MainWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class MainWindow : System.Windows.Window
	{
		/// <summary>
		/// Does nothing while no view page is registered, since that page decides whether the
		/// history section is shown.
		/// </summary>
		private async Task SetImportLogSelletedFromRect()
		{
			if (GD[LrdGlobalConst.ViewPage] == null)
			{
				return;
			}
			bool show_history = ((ViewPageDlg)GD[LrdGlobalConst.ViewPage]).ImpotrHistoryCheck;
			if (Sidebinding.history_import == null)
			{
				LrdAlbumExpander expander = new LrdAlbumExpander(this);
				expander.SetImportLogFlag();
				expander.Name = "Ihistory";
				expander.Visibility = show_history ? Visibility.Visible : Visibility.Collapsed;
				expander.Vis = Visibility.Hidden;
				expander.LostFocusEvent = (LrdAlbumExpander.LostFocusEditboxEvent)Delegate.Combine(expander.LostFocusEvent, new LrdAlbumExpander.LostFocusEditboxEvent(LostFocusEditBox));
				expander.Header = Properties.Resources.RES_v03_strImportedHistory;
				Binding binding = new Binding("RES_v03_strImportedHistory");
				binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
				binding.Source = CultureResources.GetPrivider;
				expander.SetBinding(LrdAlbumExpander.HeaderProperty, binding);
				Sidebinding.history_import = expander;
				int smart_index = AlbumPane.Children.IndexOf(Sidebinding.smart);
				// IndexOf gives -1 when Sidebinding.smart is absent. In that case, or when it sits
				// at index 0, the expander is appended. Otherwise it goes right after it: smart at
				// 2 puts history at 3.
				if (smart_index <= 0)
				{
					AlbumPane.Children.Add(expander);
				}
				else
				{
					AlbumPane.Children.Insert(smart_index + 1, expander);
				}
			}
			else
			{
				// The current expansion state is saved into the layout settings before the items
				// are cleared, so the step below restores the same state on the rebuilt list.
				Expander old_expander = Sidebinding.history_import.GetExpander();
				((LayoutSetting)GD[LrdGlobalConst.LayoutSetting]).Sidebar_History_Expand = old_expander.IsExpanded;
				StackPanel content = Sidebinding.history_import.FindName("expContent") as StackPanel;
				content.Children.Clear();
			}
			Expander history_expander = Sidebinding.history_import.GetExpander();
			if (history_expander != null)
			{
				history_expander.IsExpanded = ((LayoutSetting)GD[LrdGlobalConst.LayoutSetting]).Sidebar_History_Expand;
			}
			ViewPageDlg view_dlg = GD[LrdGlobalConst.ViewPage] as ViewPageDlg;
			// The number of logs to fetch comes from the view page, or 10 when it is missing.
			int history_count = view_dlg != null ? (int)view_dlg.TheNumberOfHistory : 10;
			uint num = (uint)history_count;
			LrdImportLogID item = null;
			LrdAlbumEditBox item2 = null;
			if (GD[LrdGlobalConst.ImportLogID] != null)
			{
				item = (LrdImportLogID)GD[LrdGlobalConst.ImportLogID];
			}
			using (ILrdImportLogCriteriaCreator creator = DB.GetImportLogCriteriaCreator())
			{
				using (var criteria = creator.RecentDate(num))
				{
					// Database calls run on pool threads via StartNew. Each await resumes on the
					// captured context, so the entries are added from that context.
					using (ILrdImportLogIDVector result_vec = await Task.Factory.StartNew(() => DB.GetImportLogIDs(criteria)))
					{
						using (ILrdImportLogIDVector.ILrdImportLogIDVectorEnumerator enumerator = result_vec.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								LrdImportLogID id2 = enumerator.Current;
								using (ILrdImportLog result_item = await Task.Factory.StartNew(() => DB.GetImportLog(id2)))
								{
									string item3 = await Task.Factory.StartNew(() => result_item.GetName());
									LrdAlbumEditBox result = Sidebinding.history_import.AddItem(item3, id2, 0);
									result.ContextMenu = Resources["ImportHistContextMenu"] as System.Windows.Controls.ContextMenu;
									using (ILrdAssetTime item4 = await Task.Factory.StartNew(() => result_item.GetImportDate()))
									{
										DateTime time = new DateTime(item4.GetYear(), item4.GetMonth(), item4.GetDay(), item4.GetHour(), item4.GetMinute(), item4.GetSecond());
										// Shown as the culture's short date followed by a 24-hour
										// time, for example "… 14:05".
										string time_str = time.ToString("d", Properties.Resources.Culture) + " " + time.ToString("HH:mm", Properties.Resources.Culture);
										result.PreName = time_str;
									}
									// The tag holds a new id built from id2.id rather than the
									// enumerator's item.
									result.Tag = new LrdImportLogID(id2.id);
									LrdAlbumEditBox lrdAlbumEditBox = result;
									lrdAlbumEditBox.MouseLeftDownBridge = (LrdAlbumEditBox.MousetDownEvent)Delegate.Combine(lrdAlbumEditBox.MouseLeftDownBridge, new LrdAlbumEditBox.MousetDownEvent(ImportLogClickedHook));
									result.PreviewMouseRightButtonDown += AlbumTagRightClick;
									result.SelectedChanged += ChangeSelectSidebarItem;
									SetNumberOfAssetImportHistory(id2, result);
									// Remembers the entry whose id equals the import log stored in
									// the global data.
									if (id2 == item)
									{
										item2 = result;
									}
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// A null tagid creates a tag and returns its id, or null when there is no database or a
		/// core error occurs. Otherwise it edits the given tag and returns the same id.
		/// </summary>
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
					// Text like "(Make) :X" is split into a metadata key and a value: the
					// separator is at 5, so the key is Substring(1, 4) = "Make" and the value
					// starts at 8, giving "X".
					string separator = ") :";
					int separator_index = text.IndexOf(separator);
					if (separator_index == -1)
					{
						// Looks for a tag named "GPX" whose value equals the text. A match makes
						// the new tag "GPX"-named, otherwise it gets an empty name.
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
					return null;
				}
				if ((LrdViewMode)GD[LrdGlobalConst.CurrentView] == LrdViewMode.modeThumbnail)
				{
					foreach (LrdAssetID asset_id in list)
					{
						ImageFile image = GD.PL.FindItem(asset_id);
						if (image != null)
						{
							// Clears the item's user tags and reads the property again.
							image.UserTags = null;
							_ = image.UserTags;
						}
					}
				}
				await Application.Current.Dispatcher.BeginInvoke(new Action(RefreshTagsAfterCreate));
				return new_tagid;
			}
			using (ILrdAssetTag tag = GD.DB.GetTag(tagid))
			{
				// Non-empty text renames the tag's value. Empty text instead detaches the listed
				// assets from the tag.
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
			// Awaiting the dispatcher operation means the method returns only after the refresh
			// has run.
			await Application.Current.Dispatcher.BeginInvoke(new Action(RefreshTagsAfterUpdate));
			return tagid;
		}
	}
}
