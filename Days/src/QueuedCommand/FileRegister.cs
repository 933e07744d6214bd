/*
 * Registers media with a content database by running a device node's register command. The first
 * class gathers assets from a string array argument, or from file and folder paths in the UserInfo
 * dictionary. It applies the rating, tags and album given in that dictionary, runs the command and
 * shows a balloon that summarizes success, duplicate and error counts. The second class registers
 * a whole device node into a shared content DB and reports its outcome through UIEnd. In both, Do
 * builds the command under lockObj, Cancel takes the same lock to reach rcmd and set bCancel, and
 * the finally block fires UIEnd and disposes rcmd.
 */
using System;
using System.Collections.Generic;
using Days.ClientApplication;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using System.IO;
using Days.LrdConstant;

namespace Days.QueuedCommand
{
	/// <summary>
	/// DBにファイルを登録する
	/// </summary>
	public class LrddbRegisterFileCommand : ILrdMediaDeviceCommandProgressListener, ILrdOperation
	{

		#region イベント実装
		public event UIUpdateHandler UIUpdate;
		public event UIBeginHandler UIBegin;
		public event UIEndHander UIEnd;


		#endregion

		/// <summary>
		/// グローバルデータ
		/// </summary>
		private LrdGlobalData GD = LrdGlobalData.GetInstance();

		private string opeName = String.Empty;
		/// <summary>
		/// Created in Do under lockObj, cancelled from Cancel, and disposed and reset to null in
		/// Do's finally block.
		/// </summary>
		private ILrdMediaDeviceRegisterCommand rcmd;
		private object UserInfo;
		private ILrdContentDB db;
		/// <summary>
		/// Set by Cancel; Do checks it after each step and returns early, and the return still
		/// passes through the finally cleanup.
		/// </summary>
		private bool bCancel;

		/// <summary>
		/// Taken from the Node entry of the parameter dictionary; its thisNode supplies the
		/// register command.
		/// </summary>
		private JalveRio.FolderTreeViewModel.TreeNode node;
		private int deviceHash;

		/// <summary>
		/// Guards rcmd so that Cancel, which may run on another thread, never sees a half-built
		/// command or one that is being disposed.
		/// </summary>
		object lockObj = new object();
		/// <summary>
		/// Opaque value that callers store and read back through SetObject and GetObject; the class
		/// itself never inspects it.
		/// </summary>
		object tag = new object();


		/// <summary>
		/// When indb is null the global database GD.DB is used instead.
		/// </summary>
		public LrddbRegisterFileCommand(string str, object info = null, ILrdContentDB indb = null)
		{
			opeName = str;
			UserInfo = info;
			db = indb ?? GD.DB;
		}

		/// <summary>
		/// Returns null when UserInfo is not a parameter dictionary, has no Node entry, or that
		/// entry is not a TreeNode; otherwise returns the URI of the node's thisNode.
		/// </summary>
		public string GetOperationPath()
		{
			var p = UserInfo as Dictionary<LrdCopyParamType, object>;

			if (p != null && p.ContainsKey(LrdCopyParamType.Node))
			{
				var n = p[LrdCopyParamType.Node] as JalveRio.FolderTreeViewModel.TreeNode;

				if (n == null)
					return null;

				return n.thisNode.GetURI();
			}

			return null;
		}

		public bool IsCancel()
		{
			return bCancel;
		}

		public void SetObject(object obj)
		{
			tag = obj;
		}

		public object GetObject()
		{
			return tag;
		}

		/// <summary>
		/// A string[] argument takes precedence over the FilePath entry; the paths in the
		/// dictionary are used only when arg is not a string array.
		/// </summary>
		public void Do(object arg)
		{
			var stramearr = arg as string[];
			string[] fileOrFoldePathArr = null;

			
			if (UIBegin != null)
				UIBegin(UserInfo);

			ShowBallon.show(LrdBallonMessage.StartImport);

            var result = false;

			// 登録対象のアセット なければnull
			var list = new ILrdMediaAssetVector();

			// ファイルの登録時付与するタグ
			var tags = new ILrdTagIDVector();

			try
			{
			// レーティング
			var rating = 0;
            

			// 登録先のアルバム
			LrdAlbumID aid = null;

			// Entries are applied in dictionary order, so a later rating wins: a Favorite count of
			// 3 followed by a Taglist Favorites value of 5 leaves the rating at 5.
			var dic = UserInfo as Dictionary<LrdCopyParamType, object>;

			// パラメータはやとちり気味なので訂正
			if (dic != null)
			{
				foreach (var v in dic)
				{
					switch (v.Key)
					{
						// ★付与
						case LrdCopyParamType.Favorite:
							var item = v.Value as FavoriteItem;
							if (item != null)
								rating = (int)item.count;
							break;

						// タグ付与
						case LrdCopyParamType.Taglist:
							var taglist = v.Value as List<Tuple<LrdImportTag, UInt64>>;
							if (taglist != null)
							{
								foreach (var p in taglist)
								{
									// Pairs whose value is 0 are skipped. Tags pairs add a tag ID,
									// and Favorites pairs overwrite the rating.
									if (p.Item2 != 0)
									{
										switch (p.Item1)
										{
											case LrdImportTag.Tags:
												tags.Add(new LrdTagID(p.Item2));
												break;
											case LrdImportTag.Favorites:
												rating = (int)p.Item2;
												break;
										}
									}
								}
							}
							break;

						// 登録対象のアルバムを取得
						case LrdCopyParamType.Catalog:
							aid = v.Value as LrdAlbumID;
							// A value that is not an album ID leaves aid null, and that null is
							// what SetAlbum later receives.
							if (aid == null)
								continue;
							break;

						// 登録対象のパスを取得
						case LrdCopyParamType.FilePath:
							fileOrFoldePathArr = v.Value as string[];
							break;

						// デバイスのノードを取得
						case LrdCopyParamType.Node:
							// Reads the same Node entry again through TryGetValue; it matches
							// v.Value.
							object n = null;
							dic.TryGetValue(LrdCopyParamType.Node, out n);

							// アルバム管理先のサムネイルを作成する必要があるので、ここでつつみこむ
							if (n != null)
							{
								node = n as JalveRio.FolderTreeViewModel.TreeNode;
								if(node != null)
									deviceHash = node.GetHashCode();
							}

							break;
					}
				}
			}

			// サムネイルマネージャを取得しておく
			var mg = GD[LrdGlobalConst.ThumbmailManager] as ILrdThumbnailManager;

            // 1.登録対象のassetの一覧を作成する
            // ドラッグ情報が有るかどうかをチェックする
            if (stramearr != null)
            {
                // A path that fails to resolve, by throwing or by returning null, is skipped.
                // Cancellation is checked after each path.
                foreach (var p in stramearr)
                {
                    try
                    {
                        using (var sc = LrdMediaSourceResolver.CreateSource(p))
                        {
                            if (sc == null)
                                continue;

                            list.Add(sc);
                        }
                    }
                    catch { }

                    if (bCancel)
                        return;
                }
            }
            else if (fileOrFoldePathArr != null)
            {
                        foreach (var p in fileOrFoldePathArr)
                        {
                            try
                            {
                                // The attribute check uses the raw path, and the resolver gets the
                                // URI form. A directory expands into every source CreateSources
                                // returns; a file yields one source.
                                var asset_path = DaysCore.ConvertFilePathToURI(p);
                                var attr = File.GetAttributes(p);
                                if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                                {
                                    using (var el = LrdMediaSourceResolver.CreateSources(asset_path))
                                    {
                                        if (el.Count == 0)
                                            continue;

                                        foreach (var c in el)
                                        {
                                            list.Add(c);
                                        }
                                    }
                                }
                                else
                                {
                                using (var sc = LrdMediaSourceResolver.CreateSource(asset_path))
                                {
                                    if (sc == null)
                                        continue;

                                    list.Add(sc);
                                }
                                }
                            }
                            catch { }

                            if (bCancel)
                                return;
                        }
                    }

            // With no assets, no command is built and result stays false, so no completion balloon
            // appears.
            if (list.Count > 0)
			{
                // Builds the command under the lock so that Cancel either sees no rcmd and only
                // sets the flag, or sees a fully assigned one.
                lock (lockObj)
                {
                    if (bCancel)
                        return;

                    // 処理を設定
                    using (var c = node.thisNode.GetCommand(LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_Register, LrdMediaDeviceCommandSource.kLrdMediaDeviceCommandSource_UI))
                    {
                        if (c == null)
                            return;

                        // Stored in the field rather than a local so that Cancel and the finally
                        // block can reach it.
                        rcmd = DaysCore.QueryRegisterCommandInterface(c);

                        using (var s = rcmd.GetRegisterInfoSetter())
                        {
                            using (var metadataReg = new LrdAssetRegistrarMetadata())
                            {
                                // Rating, tags, database, thumbnail manager and album all travel
                                // through the setter before the targets are assigned.
                                metadataReg.rating = rating;
                                metadataReg.tags = tags;
                                s.SetAssetMetadata(metadataReg);

                                s.SetContentDB(db);
                                s.SetThumbnailManager(mg);
                                s.SetAlbum(aid);
                                s.SetNodeOption(false);
                            }
                        }

                        rcmd.SetTarget(list);
                    }
                }
                    
                // Execute runs outside the lock so that Cancel can take the lock meanwhile and
                // call rcmd.Cancel on the running command.
                if (bCancel)
                    return;


                // 登録を実施
                result = rcmd.Execute(this);
			}


			if (bCancel)
			{
				ShowBallon.show(LrdBallonMessage.CancelImport);
			}
			else
			{
				if (result)
				{
					// 結果を集計
					var map = rcmd.GetRegisterResult();

					// Per-asset results are tallied. Only the first duplicate's asset ID is kept
					// and published to the dictionary under NewAssetID.
					UInt64 successCount = 0, nameConflictCount = 0, notSupportCount = 0;
					LrdAssetID addedAssetID = null;
					if (map != null)
					{
						foreach (var ent in map)
						{
							var st = ent.Value.GetResultStatus();
							if (st == ILrdRegisterResult.LrdRegisterResultStatus.LrdRegisterResultSuccess)
							{
								++successCount;
							}
							else if (st == ILrdRegisterResult.LrdRegisterResultStatus.LrdRegisterResultDuplicate)
							{
								++nameConflictCount;
								if (addedAssetID == null)
								{
									addedAssetID = ent.Value.GetAssetID();
									if (dic != null)
										dic.Add(LrdCopyParamType.NewAssetID, addedAssetID);
								}
							}
							else if (st == ILrdRegisterResult.LrdRegisterResultStatus.LrdRegisterResultError)
							{
								++notSupportCount;
							}
						}
					}

					// With no errors and at least one duplicate, the already-exists balloon is
					// shown even if other assets succeeded; for example, 3 successes, 1 duplicate
					// and 0 errors. Otherwise the finish balloon receives the error count and the
					// total; for example, 3 successes, 0 duplicates and 1 error give (null, 1, 4).
					if (notSupportCount == 0 && nameConflictCount > 0)
					{
						ShowBallon.show(LrdBallonMessage.AlreadyExistRegister);
					}
					else
						ShowBallon.show(LrdBallonMessage.FinishImport, new Tuple<string, ulong, ulong>(null, notSupportCount, successCount + nameConflictCount + notSupportCount));
				}
			}
			}
			catch (ILrdCoreException)
			{
			}
			finally
			{
				// Each asset is disposed before the vector holding it. UIEnd fires on every path
				// out of the try, including early returns and swallowed core exceptions.
				if (list != null)
				{
					foreach (var p in list)
					{
						p.Dispose();
					}

					list.Dispose();
					list = null;
				}
				

				if (UIEnd != null)
					UIEnd(UserInfo);

				if(tags != null)
					tags.Dispose();

				// The command is disposed under the lock so that a concurrent Cancel cannot call
				// into it after disposal.
				lock (lockObj)
				{
					if (rcmd != null)
						rcmd.Dispose();

					rcmd = null;
				}
			}
		}

		/// <summary>
		/// Before Do has built rcmd this only sets the flag. Afterwards it also cancels the running
		/// command.
		/// </summary>
		public void Cancel()
		{
			lock (lockObj)
			{
				if (rcmd != null)
					rcmd.Cancel();

				bCancel = true;
			}
		}

		public void SetOperaionName(string str)
		{
			opeName = str;
		}

		public string GetOperationName()
		{
			return opeName;
		}

		#region イベントハンドラー

		/// <summary>
		/// 変更したときのハンドラ
		/// </summary>
		/// <param name="type"></param>
		/// <param name="current"></param>
		/// <param name="total"></param>
		/// <param name="remainig_time"></param>
		/// <param name="msg"></param>
        public override void OnProgressChanged(LrdMediaDeviceCommandProgressType type, uint current, uint total, uint remainig_time, string msg)
		{
			// Forwards the operation name with current and total as a tuple; the progress type,
			// remaining time and message are not passed on.
			try
			{				
				// ファイル名、current/total
				if (this.UIUpdate != null)
				{
					this.UIUpdate(new Tuple<string, uint, uint>(opeName,current, total));
				}
			}
			catch (NullReferenceException e)
			{
			}
		}
		#endregion
	}

	/// <summary>
	/// DBの実態を登録する
	/// </summary>
	public class LrddbRegisterToMemoryDB : ILrdMediaDeviceCommandProgressListener, ILrdOperation
	{


		#region イベント実装
		public event UIUpdateHandler UIUpdate;
		public event UIBeginHandler UIBegin;
		public event UIEndHander UIEnd;


		#endregion

		/// <summary>
		/// グローバルデータ
		/// </summary>
		private LrdGlobalData GD = LrdGlobalData.GetInstance();

		private string opeName = String.Empty;

		private ILrdMediaDeviceRegisterCommand rcmd;
		private object UserInfo;
		/// <summary>
		/// Shared reference to the target database; it is handed back to UIEnd listeners with the
		/// outcome.
		/// </summary>
		private shared_ref<ILrdContentDB> db;

		JalveRio.FolderTreeViewModel.TreeNode node;

		private bool bCancel;
		object lockObj = new object();
		object tag = new object();

		/// <summary>
		/// The node is fixed at construction, unlike the first class, which reads it from UserInfo.
		/// </summary>
		public LrddbRegisterToMemoryDB(shared_ref<ILrdContentDB> _db, JalveRio.FolderTreeViewModel.TreeNode n, object info = null)
		{
			UserInfo = info;
			db = _db;
			node = n;
		}

		public string GetOperationPath()
		{
			return null;
		}

		public bool IsCancel()
		{
			return bCancel;
		}
		
		public void SetObject(object obj)
		{
			tag = obj;
		}

		public object GetObject()
		{
			return tag;
		}

		/// <summary>
		/// A cancel before start returns before UIBegin, yet the finally block still raises UIEnd,
		/// reporting false.
		/// </summary>
		public void Do(object arg)
		{
			bool failed = false;
			try{
			
			if (bCancel)
				return;

			if (UIBegin != null)
				UIBegin(UserInfo);

			lock (lockObj)
			{
				// Registration is skipped when the node has no device node or its reference count
				// is already zero.
				if (bCancel || node == null || node.thisNode == null || node.nodeRefCount == 0)
					return;
				//  Cancel できるように
				// 処理を設定
				using (var c = node.thisNode.GetCommand(LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_Register, LrdMediaDeviceCommandSource.kLrdMediaDeviceCommandSource_UI))
				{
					if (c == null)
						return;

					rcmd = DaysCore.QueryRegisterCommandInterface(c);
					

					using (var s = rcmd.GetRegisterInfoSetter())
					{
						s.SetContentDB(db.get);
						s.SetNodeOption(false);
					}

					// The target is the device node itself rather than a list of assets, so the
					// whole node is registered. Execute then runs outside the lock so that Cancel
					// can interrupt it.
					using (var l = new ILrdMediaDeviceNodeVector())
					{
						l.Add(node.thisNode);

						rcmd.SetTarget(l);
					}
				}
			}

			// 登録を実施
			rcmd.Execute(this);
			}
			catch (ILrdCoreException e)
			{
				// A core or null-reference failure is recorded so that UIEnd reports false instead
				// of letting the exception escape.
				failed = true;

			}

			catch (System.NullReferenceException e)
			{
				failed = true;

			}
			finally
			{
				lock (lockObj)
				{
					// The flag is true only when neither a cancel nor a failure occurred. For
					// example, a cancel during Execute yields false together with the same db
					// reference.
					if (UIEnd != null)
						UIEnd(new Tuple<bool?, shared_ref<ILrdContentDB>>(!bCancel && !failed, db));

					if (rcmd != null)
						rcmd.Dispose();

					rcmd = null;

					// デバイスとドキュメントデータベースの整合性をとるのが目的
					// デバイスロック時、排他が取れない時はかならず Nodeをnull にして呼び出すこと
					// 排他できた時にUIX 側で解放する。
                    if (node != null && node.thisNode != null)
						node.SubRefNode();
				}
				
			}
		}


		/// <summary>
		/// Exceptions from cancelling the underlying command are swallowed.
		/// </summary>
		public void Cancel()
		{
			try
			{
				lock (lockObj)
				{
					if (rcmd != null)
						rcmd.Cancel();

					bCancel = true;
				}

			}
			catch (ILrdCoreException e)
			{

			}
		}

		public void SetOperaionName(string str)
		{
			opeName = str;
		}

		public string GetOperationName()
		{
			return opeName;
		}

		#region イベントハンドラー

		/// <summary>
		/// 変更したときのハンドラ
		/// </summary>
		/// <param name="type"></param>
		/// <param name="current"></param>
		/// <param name="total"></param>
		/// <param name="remainig_time"></param>
		/// <param name="msg"></param>

		public override void OnProgressChanged(LrdMediaDeviceCommandProgressType type, uint current, uint total, uint remainig_time, string msg)
		{
			// Progress here carries no data; listeners receive null and only learn that progress
			// changed.
			try{
			// ファイル名、current/total
			if (this.UIUpdate != null)
				this.UIUpdate(null);
			}
			catch(System.NullReferenceException e){

			}
		}
		#endregion
	}
}
