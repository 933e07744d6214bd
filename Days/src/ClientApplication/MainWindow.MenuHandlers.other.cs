// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.MenuHandlers.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // SearchOffline: another version's handler (DBAssetApi, m_main_Days_, LrdRadiantMessageBox … exist nowhere); its command is bound to the main line's handler of the same job.
		private async void SearchOffline(object sender, RoutedEventArgs e)
		{
			// The whole check, confirm, save and register sequence runs on a pool thread. The
			// handler resumes only after it ends, and either early return ends it without saving
			// or registering.
			await Task.Factory.StartNew(() =>
			{
				// RegisterOfflineCheck fills all three counters by ref. OpenCreatingOffline can
				// still change nCount before RegisterOfflineFile uses it.
				int nMaxReEncodeCount = 0;
				int nReEncodeRegisterCount = 0;
				ulong nCount = 0;

				// 登録できない場合
				if (!RegisterOfflineCheck(ref nMaxReEncodeCount, ref nCount, ref nReEncodeRegisterCount))
				{
					return;
				}

				// 再エンコードしていいか尋ねる
				if (!OpenCreatingOffline(nReEncodeRegisterCount + (int)nCount, ref nCount))
				{
					// The dialog is given the re-encode count plus nCount, for example 3 + 5 = 8;
					// declining ends the task before anything is saved.
					return;
				}

				//成功失敗問わず「保存確認」かつソースDBのあるフォルダに出力
				var ss1 = new Days.LrdGlobalDataName.LrdSerialize();
				ss1.SaveXml(current_db.get.GetPath());

				// Receives nCount as left by the confirmation dialog, not as first counted.
				RegisterOfflineFile(nCount);
			});
		}

        // SearchDuplicate_Command: another version's handler (DBAssetApi, m_main_Days_, LrdRadiantMessageBox … exist nowhere); its command is bound to the main line's handler of the same job.
		private async void SearchDuplicate_Command(object sender, RoutedEventArgs e)
		{
			// LongRunning gives the scan its own thread; the Parallel.For below fans the per-UMID
			// work out from it.
			await Task.Factory.StartNew(() =>
				{
					var vecGuid = Dbmanager.DbGetDuplicateUMIDList();
					if (vecGuid.Count < 1)
					{
						//検索ヒット0件につき終了
						OpenDuplicateResult((uint)vecGuid.Count);
						return;
					}

					// The maximum is the number of duplicate UMIDs, but the value only advances on
					// every 200th processed UMID, so the bar can stop short of the maximum until
					// RaiseProgressbarEnd.
					SetProgressBarMax(vecGuid.Count);
					SetProgressbarValue(0);

					//お気に入り情報取得 EMB file情報も削除候補になるので取得する
					var favInfo = Dbmanager.DbGetFavorite((int)DBFAVORITE.ID_SNS_FAVORITE_FILE);
					var EmbInfo = GD.live_bat.GetEmbInfoList();

					// lockObj serialises the file and codec probes in the nested loops across
					// concurrent iterations.
					object lockObj = new object();
					int nCountDupAll = 0;
					int cnt = 0;
					// Cleared before the scan and set again on cancel, so a flag left by an
					// earlier cancelled run does not stop this one.
					GD.live_bat.BreakBat = false;
					int nCountProg = 0;
					// One variable, shared by every iteration through the out argument below and
					// read after the loop. It stays null when no DbGetUrlList call returns 0, and
					// then nothing is imported.
					UrlInfoPair pair = null;

					System.Threading.Tasks.Parallel.For(0, vecGuid.Count, i =>
					{
						// A nonzero return skips this UMID before it counts toward progress.
						if (Dbmanager.DbGetUrlList(vecGuid[i], out pair) != 0)
						{
							return;
						}
						Debug.Print("---" + Thread.CurrentThread.ManagedThreadId);
						// Interlocked keeps the count exact across threads; for example, the 200th
						// and 400th counted UMIDs push the progress value.
						Interlocked.Increment(ref nCountProg);
						if (nCountProg % 200 == 0)
						{
							SetProgressbarValue(nCountProg);
						}
						Debug.Print("---" + Thread.CurrentThread.ManagedThreadId);

						bool bEbms = true;
						bool bActive = false;
						bool bChangeStyle = false;
						//クラスで保持しているのでファイルの読み込みを行わないように
						var umidInfo = GD.live_bat.GetInfoList(vecGuid[i]);
						// UMIDs without cached info go to pair.raw with an empty UrlInfo, the
						// queue later registered to the master DB.
						if (umidInfo == null)
						{
							pair.raw.Add(vecGuid[i], new UrlInfo());
							return;
						}

						// This loop only polls for cancellation, once per record, over a snapshot
						// of the list. On cancel it sets BreakBat, posts the strDBReady message to
						// the UI thread and leaves this iteration.
						var umidInfoCopy = umidInfo.ToList();
						foreach (var info in umidInfoCopy)
						{
							if (CancelOperationIfRequested(pair))
							{
								GD.live_bat.BreakBat = true;
								System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
								{
									System.Windows.Forms.MessageBox.Show(Days.Properties.Resources.strDBReady, "Essential", System.Windows.Forms.MessageBoxButtons.OK);
								}));
								return;
							}
						}

						// The branch depends on how many records have strEssential equal to "True"
						// (bEbms.ToString()). Exactly one goes through the detailed checks, more
						// than one marks the UMID active, and none goes to the type-replacement
						// path further down.
						if (umidInfo.Count != 0 && umidInfo.Count(p => p.strEssential == bEbms.ToString()) > 0)
						{
							if (umidInfo.Count(p => p.strEssential == bEbms.ToString()) == 1)
							{
								for (int a = 0; a < umidInfo.Count; a++)
								{
									//このUMIDはEBMSであるか
									if (umidInfo[a].strEssential == bEbms.ToString())
									{
										// A lone image record whose file name splits on '-' into
										// two parts sets bChangeStyle if either part is not a uint
										// or the second part has 10 characters. For example,
										// "12-0123456789" sets it and "12-34" does not.
										if (umidInfo.Count == 1)
										{
											if (GetMediaTypeFromFullpath(umidInfo[a].URL) == MediaType.LRD_MT_IMAGE)
											{
												try
												{
													if (Path.GetFileNameWithoutExtension(umidInfo[a].URL).Split('-').Count() == 2)
													{
														uint uNum;
														if (!uint.TryParse(Path.GetFileNameWithoutExtension(umidInfo[a].URL).Split('-')[0], out uNum) ||
															!uint.TryParse(Path.GetFileNameWithoutExtension(umidInfo[a].URL).Split('-')[1], out uNum))
														{
															Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 WEB切取り動画か");
															bChangeStyle = true;
															break;
														}

														//WEB切取り動画か
														if (Path.GetFileNameWithoutExtension(umidInfo[a].URL).Split('-')[1].Count() == 10)
														{
															Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 WEB切取り動画か");
															//UMIDの再登録　Type＝WebClip(21)
															bChangeStyle = true;
														}
													}
												}
												catch (Exception ex)
												{

												}
											}
										}
										else
										{
											//SFSすべての移行URL先にオリジナルMPGがあるならば
											pair.bFlagCreate = true;
											// With several records, creation starts allowed and is
											// cancelled if any record already has an original or
											// proxy MP4 beside it.
											for (int u = 0; u < umidInfo.Count; u++)
											{
												//このUMIDは移行URL先に同名のMP4は存在するか
												if (System.IO.File.Exists(Common.Util.CHelper.ChangeOrgMP4(umidInfo[u].URL))
												|| System.IO.File.Exists(Common.Util.CHelper.ChangeOrgProxyMP4(umidInfo[u].URL)))
												{
													Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 同名のMP4は存在するか");
													pair.bFlagCreate = false;
													break;
												}
											}
											// Next, every record must map to an MPG proxy; a -1
											// from ChangeSearchDbMpgToProxy for any record cancels
											// creation.
											if (pair.bFlagCreate == true)
											{
												for (int u = 0; u < umidInfo.Count; u++)
												{
													//このUMIDの移行URL先はオリジナルMPGファイルであるか
													if (Common.Util.CHelper.ChangeSearchDbMpgToProxy(umidInfo[u].URL) == -1)
													{
														Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 オリジナルMPGファイルであるか");
														pair.bFlagCreate = false;
														break;
													}
												}
											}
											if (pair.bFlagCreate == true)
											{
												//そのオリジナルMPGファイルを移行元とする同名のオリジナルMP4（移行先）は存在しないか
												for (int u = 0; u < umidInfo.Count; u++)
												{
													if (System.IO.File.Exists(Common.Util.CHelper.ChangeOrgMP4(umidInfo[u].URL))
													|| System.IO.File.Exists(Common.Util.CHelper.ChangeOrgProxyMP4(umidInfo[u].URL)))
													{
														Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 同名のオリジナルMP4は存在しないか");
														pair.bFlagCreate = false;
														break;
													}
												}
												if (pair.bFlagCreate == true)
												{
													//そのオリジナルMPGファイルを移行元とする同名のMP4(codec=AVC1）が存在するなら削除しない
													for (int u = 0; u < umidInfo.Count; u++)
													{
														// An existing MP4 whose codec probe succeeds with
														// "avc1" cancels creation; a failing probe (nonzero)
														// leaves the flag as it is.
														string strUri = Common.Util.CHelper.ChangeOrgMpg2AVC_MP4(umidInfo[u].URL);
														int nRet = -1;

														string strC;
														nRet = Common.Util.CHelper.GetCodec(strUri, out strC);

														if (nRet == 0)
														{
															if (strC == "avc1" && System.IO.File.Exists(strUri))
															{
																Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 avc1");
																pair.bFlagCreate = false;
																break;

															}
														}
													}
												}
											}

											// Deletion is considered only if creation survived.
											// Every record then needs an original MP4, tried as
											// .mp4 and then .MP4, or deletion is cancelled.
											if (pair.bFlagCreate == true)
											{
												//SFSすべての移行URL先にオリジナルMP4があるならば
												pair.bFlagDelete = true;
												for (int u = 0; u < umidInfo.Count; u++)
												{
													//移行URL先にオリジナルMP4は存在しないか
													String uriBase = "";
													String uriBaseExt = "";
													String Ext = "";
													Common.Util.CHelper.GetOPFileNameBase(umidInfo[u].URL, out uriBase);
													Common.Util.CHelper.ChangeOrgMP4Path(uriBase, out uriBaseExt);
													if (System.IO.File.Exists(uriBaseExt + ".mp4"))
													{
														Ext = ".mp4";
													}
													else if (System.IO.File.Exists(uriBaseExt + ".MP4"))
													{
														Ext = ".MP4";
													}
													else
													{
														Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 移行先にオリジナルMP4は存在しないか");
														pair.bFlagDelete = false;
														break;
													}
												}

												if (pair.bFlagDelete == true)
												{
													//そのオリジナルMPGファイルを移行元とする同名のWAV(codec=AVC1）が存在するなら削除しない
													for (int u = 0; u < umidInfo.Count; u++)
													{
														// Deletion survives for a record unless its original
														// MP4 is missing, or that MP4 probes as avc1 while
														// the derived WAV exists. The probe runs under
														// lockObj.
														string strWavUri = Common.Util.CHelper.ChangeOrgMpg2WAV(umidInfo[u].URL);
														Debug.Print("---" + Thread.CurrentThread.ManagedThreadId);
														lock (lockObj)
														{

															//このUMIDの移行URL先はオリジナルMP4ファイルであるか
															string strUriBase;
															string strPath;
															string strPathEx;
															Common.Util.CHelper.GetOPFileNameBase(umidInfo[u].URL, out strUriBase);
															Common.Util.CHelper.ChangeOrgMP4Path(strUriBase, out strPath);
															if (System.IO.File.Exists(strPath + ".mp4"))
															{
																strPathEx = strPath + ".mp4";
															}
															else if (System.IO.File.Exists(strPath + ".MP4"))
															{
																strPathEx = strPath + ".MP4";
															}
															else
															{
																Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 移行URL先のオリジナルMP4ファイル");
																pair.bFlagDelete = false;
																break;
															}

															string strC;
															int nRet = Common.Util.CHelper.GetCodec(strPathEx, out strC);

															if (nRet == 0)
															{
																if (strC == "avc1" && System.IO.File.Exists(strWavUri))
																{
																	Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "Count==1 avc1");
																	pair.bFlagDelete = false;
																	break;

																}

															}
															Debug.Print("---" + Thread.CurrentThread.ManagedThreadId);
														}
													}
												}
											}

											// Surviving creation marks the UMID for
											// re-registration, and surviving deletion marks it
											// active, which routes it to pair.raw below.
											if (pair.bFlagCreate == true)
											{
												//UMIDの再登録　Type＝Offline(12)
												bChangeStyle = true;
											}

											if (pair.bFlagDelete == true)
											{
												bActive = true;
											}
										}
										break;
									}
								}
							}
							else
							{
								// Two or more essential records make the UMID active with no file
								// checks.
								for (int a = 0; a < umidInfo.Count; a++)
								{
									//このUMIDはEBMSであるか
									if (umidInfo[a].strEssential == bEbms.ToString())
									{
										bActive = true;
										break;
									}
								}
							}

							//UMIDの再登録
							if (!bActive)
							{
								//Type＝Offline　or Type＝WebClip　で再登録
								if (umidInfo.Count == 1)
								{
									// With a single record, bChangeStyle queues the essential
									// record in pair.copy for re-registration; without it, the
									// UMID goes to pair.raw.
									if (bChangeStyle)
									{
										//UMIDの再登録　Type＝Offline(12) OR Type＝WebClip(21)
										for (int a = 0; a < umidInfo.Count; a++)
										{
											if (umidInfo[a].strEssential == bEbms.ToString())
											{
												BatV4Info infoCur = umidInfo[a];
												pair.copy.Add(vecGuid[i], infoCur);

												break;
											}
										}

										CancelOperationIfRequestedAndAny(pair);
									}
									else
									{
										Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "MasterDBへ登録するデータを保持");
										//MasterDBへ登録するデータを保持
										pair.raw.Add(vecGuid[i], new UrlInfo());
									}
								}
								else
								{
									//SFSすべての移行URL先にオリジナルMPGがあるならば
									if (pair.bFlagCreate)
									{
										//Type＝Offlineで再登録
										BatV4Info infoCur = umidInfo[0];
										int nNum = 0;
										// Ends once the record passes; when nNum has counted past
										// every record, the first URL is converted to its
										// original and stored with type 12.
										while (nNum < umidInfo.Count)
										{
											Debug.Print("---" + Thread.CurrentThread.ManagedThreadId);
											// Each pass tests infoCur, which stays the first
											// record throughout; the lock serialises these probes
											// with other iterations'.
											lock (lockObj)
											{

												//Type＞Offlineの移行URL先のファイルの取得
												if (Dbmanager.DbIsFile(infoCur.URL) == 1
											  && null == Common.Util.CHelper.ChangeOrgIndex(infoCur.URL)
												&& 0 == Common.Util.CHelper.ChangeURLType(infoCur.URL, true)
												&& Common.Variable.CAcceptMedia.IsUseSaveInfoAssetThum(GetMediaTypeFromFullpath(infoCur.URL)))
												{
													infoCur.strTypeNumber = "1";
													break;
												}
												else
												{
													nNum++;
													if (nNum >= umidInfo.Count)
													{
														Debug.Print(pair.master.id.ToString() + " &" + pair.master.uri + " 説２ 移行URL先のファイルの候補たちの中に1レコードも該当がなかった場合");
														//説２ 移行URL先のファイルの候補たちの中に1レコードも該当がなかった場合
														//UMIDの再登録　Type＝Offline(12)
														string strOP;
														// If this conversion fails, nothing breaks here, the
														// second test below cannot pass because nNum has
														// reached Count, and the while condition ends the
														// loop.
														int nGetMPG2OP = Common.Util.CHelper.ChangeMpg2Org(umidInfo[0].URL, out strOP);

														if (nGetMPG2OP == 0)
														{
															infoCur.URL = strOP;
															infoCur.strTypeNumber = "12";
															break;
														}
													}
												}

												// nNum may have reached Count in the else branch.
												if (Dbmanager.DbIsFile(infoCur.URL) == 1
													&& 0 == Common.Util.CHelper.ChangeURLType(infoCur.URL, false)
													&& nNum < umidInfo.Count && int.Parse(umidInfo[nNum].strTypeNumber) == 12)
												{
													// Leaves the loop when the file exists, the URL type
													// change succeeds and the record at nNum already has
													// type number 12.
													break;
												}
												Debug.Print("---" + Thread.CurrentThread.ManagedThreadId);
											}
										}
									}
									else if (pair.bFlagDelete)
									{
										//Type＝WebClipで再登録
										for (int a = 0; a < umidInfo.Count; a++)
										{
											if (umidInfo[a].strEssential == bEbms.ToString())
											{
												BatV4Info infoCur = umidInfo[a];
												//UMIDの再登録　Type＞WebClip(21)
												pair.copy.Add(vecGuid[i], infoCur);

												break;
											}
										}
									}
									else
									{
										//MasterDBへ登録するデータを保持
										Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "MasterDBへ登録するデータを保持if (pair.bFlagCreate==false");
										pair.raw.Add(vecGuid[i], new UrlInfo());
									}

									CancelOperationIfRequestedAndAny(pair);
								}
							}
							else
							{
								//MasterDBへ登録するデータを保持
								Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "MasterDBへ登録するデータを保持bActive block");
								pair.raw.Add(vecGuid[i], new UrlInfo());
							}
						}
						else
						{
							//SFS移行済み/オフライン/ISDBによる取得
							if (umidInfo.Count != 0)
							{
								// With no essential record, infoCur starts at the first record,
								// but only records from index 1 on are tested. Each one that
								// qualifies replaces infoCur and may be queued, so for records [A,
								// B, C] only B and C are examined.
								BatV4Info infoCur = umidInfo[0];

								for (int j = 1; j < umidInfo.Count; j++)
								{
									if (!bActive && !bChangeStyle)
									{
										//移行先のファイルの候補の総数取得する
										int nType = Common.Util.CHelper.ChangeURLType(umidInfo[j].URL, false);

										//移行URL先のファイルの取得
										if (((Dbmanager.DbIsFile(umidInfo[j].URL) == 1) || (umidInfo[j].strType == "オフライン")) && MediaType.LRD_MT_IMAGE != GetMediaTypeFromFullpath(umidInfo[j].URL))
										{
											//Typeの差し替え
											infoCur = umidInfo[j];

											// Type番号の差し替え
											int nTemp;
											bool bParse = int.TryParse(umidInfo[j].strTypeNumber, out nTemp);
											// An unparsable type number is treated as 1. Sub
											// original and proxy types collapse to the main type
											// of their kind (FFS, AFS thumb, OFF), OFF sub unknown
											// becomes OFF unknown, and any other number is kept.
											switch ((bParse) ? nTemp : 1)
											{
												case (int)CHANGE_URL_TYPE.CU_FFS_SUB_ORG:
												case (int)CHANGE_URL_TYPE.CU_FFS_SUB_PROXY:
													infoCur.strTypeNumber = ((int)CHANGE_URL_TYPE.CU_FFS_MAIN).ToString();
													break;

												case (int)CHANGE_URL_TYPE.CU_AFS_THUMB_ORG:
												case (int)CHANGE_URL_TYPE.CU_AFS_THUMB_PROXY:
													infoCur.strTypeNumber = ((int)CHANGE_URL_TYPE.CU_AFS_MAIN).ToString();
													break;

												case (int)CHANGE_URL_TYPE.CU_OFF_SUB_ORG:
												case (int)CHANGE_URL_TYPE.CU_OFF_SUB_PROXY:
													infoCur.strTypeNumber = ((int)CHANGE_URL_TYPE.CU_OFF_MAIN).ToString();
													break;

												case (int)CHANGE_URL_TYPE.CU_OFF_SUB_UNKNOWN:
													infoCur.strTypeNumber = ((int)CHANGE_URL_TYPE.CU_OFF_UNKNOWN).ToString();
													break;

												default:
													break;
											}
										}
										else if (Dbmanager.DbIsFile(umidInfo[j].URL) != 1 && MediaType.LRD_MT_IMAGE != GetMediaTypeFromFullpath(umidInfo[j].URL) && !IsPathDirectory(umidInfo[j].URL))
										{
											//移行先のファイルの候補が1レコードも該当がなかった場合
											//UMIDの再登録　Type＝Offline
											string strURL;
											// A missing, non-image, non-directory file gets an
											// offline URL; a nonzero result skips this record
											// without queuing it.
											int nRetUri = CreateHrw2OfflineURL(umidInfo[j].URL, out strURL);

											//変換に失敗したら戻る
											if (nRetUri != 0)
											{
												continue;
											}
											infoCur = umidInfo[j];
											infoCur.URL = strURL;

											// Type番号の差し替え
											int nTemp;
											bool bParse = int.TryParse(umidInfo[j].strTypeNumber, out nTemp);
											// Only FFS unknown and AFS thumb unknown are remapped,
											// both to OFF unknown.
											switch ((bParse) ? nTemp : 1)
											{
												case (int)CHANGE_URL_TYPE.CU_FFS_UNKNOWN:
												case (int)CHANGE_URL_TYPE.CU_AFS_THUMB_UNKNOWN:
													infoCur.strTypeNumber = ((int)CHANGE_URL_TYPE.CU_OFF_UNKNOWN).ToString();
													break;

												default:
													break;
											}
										}
										else
										{
											//移行URL先のファイルの候補の中に1レコードも該当がない場合はMasterDBへ登録
											nType = -1;
											// Reached by image records and by missing paths that
											// are directories; setting nType to -1 keeps them out
											// of pair.copy.
											Debug.Print(pair.master.id.ToString() + " " + pair.master.uri + "MasterDBへ登録");
										}

										//移行先のファイルの候補の中に指定条件に該当するレコードが1つもなかった場合
										//＋指定条件のレコードが複数だった場合
										//あるいは　ISDB＝Yes以外、あるいはご指定のURLではない場合
										if (nType != -1)
										{
											// Queued under this UMID whenever nType is not -1,
											// whether -1 came from ChangeURLType or from the
											// branch above.
											pair.copy.Add(vecGuid[i], infoCur);

											CancelOperationIfRequestedAndAny(pair);
										}
									}
								}
							}
						}
						//------------------- キャンセル処理 ----------------------
						if (CancelOperationIfRequested(pair))
						{
							// Cancellation is checked again at the end of every iteration, with
							// the same flag and message as the inner check.
							GD.live_bat.BreakBat = true;
							System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
							{
								System.Windows.Forms.MessageBox.Show(Days.Properties.Resources.strDBReady, "Essential", System.Windows.Forms.MessageBoxButtons.OK);
							}));
							return;
						}
					});

					// Parallel.For returns only after every iteration has finished, so the bar
					// ends and the queues are complete before the import.
					RaiseProgressbarEnd();

					// With nothing queued, no result dialog appears at all, unlike the zero-hit
					// case above, which shows 0.
					if (pair != null && (pair.raw.Count > 0 || pair.copy.Count > 0))
					{
						// Both queues are passed by ref. Only DBIMPORT_END reports
						// pair.resultTotal; any other result reports 0.
						DBIMPORT_RESULT dbret = ImportSmartSearchUMIDDB2(sender, ref pair.copy, ref pair.raw);
						if (dbret == DBIMPORT_RESULT.DBIMPORT_END)
						{
							OpenDuplicateResult(pair.resultTotal);
						}
						else
						{
							OpenDuplicateResult((uint)0);
						}
					}
				}, TaskCreationOptions.LongRunning);
		}

        // DeleteAlbumClick_Command: another version's handler (DBAssetApi, m_main_Days_, LrdRadiantMessageBox … exist nowhere); its command is bound to the main line's handler of the same job.
		private async void DeleteAlbumClick_Command(object sender, RoutedEventArgs e)
		{
			// 選択中のSmartAlbumを取得
			var list = new List<Days.JalveRio.FolderTreeViewModel.TreeNode>();
			// Only top-level album items are gathered. foreach casts each entry to TreeViewItem,
			// and entries whose DataContext is not a TreeNode are skipped.
			foreach (TreeViewItem item in Sidebinding.album.Tree.Items)
			{
				if (item != null)
				{
					Days.JalveRio.FolderTreeViewModel.TreeNode tn = item.DataContext as Days.JalveRio.FolderTreeViewModel.TreeNode;
					if (tn != null)
					{
						list.Add(tn);
					}
				}
			}

			// Counts nodes and their direct children whose state is Checked or Indeterminate; for
			// example, a checked album with two checked children counts 3. Deeper descendants are
			// not counted.
			int nDeleteNum = 0;
			foreach (var item in list)
			{
				if (item.deleteCheck != System.Windows.Forms.CheckState.Unchecked)
				{
					nDeleteNum++;
				}

				foreach (var child in item.Children)
				{
					if (child.deleteCheck != System.Windows.Forms.CheckState.Unchecked)
					{
						nDeleteNum++;
					}
				}
			}

			// レコード削除するか尋ねる
			if (OpenDeleteAlbum((uint)nDeleteNum))
			{
				// On confirmation, every gathered top-level node is passed to the delete, checked
				// or not, and each delete awaits the one before.
				foreach (var list1 in list)
				{
					await DBSingleSmartAlbumDeleteItem(list1);
				}
			}
		}

        // ImportSearch: CheckImportDestination and SmartSearchImportDB exist nowhere; Ctrl+Alt+F opens the import history's search bar (OpenCloseImportHistorySearchBar), whose text box searches (ImportHitSearch_textChange).
		protected async void ImportSearch(object sender, RoutedEventArgs e)
		{
			// A true result ends the handler before any search starts.
			if (await CheckImportDestination())
			{
				return;
			}
			// Yields back to the dispatcher once before the search is queued.
			await Task.Yield();

			// The search runs on a pool thread through GD.TaskStart, which is given this method's
			// name and true.
			if (await GD.TaskStart(Task.Factory.StartNew(() =>
				  {
					  // 検索DirectoryPath
					  SmartSearchImportDB(sender);
				  }), System.Reflection.MethodBase.GetCurrentMethod().Name, true))
			{
				//検索終了
			}
		}

        // Lines of SetHistoryNumber: ClearRedoIndex exists nowhere.
			await Task.Factory.StartNew(() => ClearRedoIndex());
    }
}
