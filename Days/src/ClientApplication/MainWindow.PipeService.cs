/*
 * Hosts a named-pipe service whose received objects are buffered until a handler is attached. It
 * also collects asset IDs reported by an offline search and shows that search's progress. Two
 * listeners reflect device-node and device attach/detach changes into the sidebar tree. All tree
 * and progress work is queued onto the application dispatcher. State is shared through the GD
 * singleton under the CurrentItem, CurrentSideBar, DeviceManager and LayoutSetting keys.
 */
namespace Days.ClientApplication {
	using System;
	using System.Collections.Generic;
	using System.ServiceModel;
	using System.Threading;
	using System.Windows.Controls;
	using GD = LrdGlobalDataName.LrdGlobalData;

	public class PipeService : IDisposable {
		private System.ServiceModel.ServiceHost _Host;	
		private ManualResetEvent MEvent;
		internal RvecievePipiEvent RecvEvent = null;
		private bool disposed = false;
		private Queue<LrdUtility.SendObject> ObjectQueue = new Queue<LrdUtility.SendObject>();

		/// <summary>
		/// Blocks the caller. The host is opened, then the method waits on MEvent until
		/// SetEventflag is called, then closes the host, and the using block disposes it.
		/// SetEventflag and Dispose rely on MEvent, which exists only once this method has reached
		/// the wait.
		/// </summary>
		public void StarRecieveServiceEDIUS() {			
			var service = new LrdUtility.SendService();
			using (_Host = new System.ServiceModel.ServiceHost(service, new Uri[] { }) ) {
				service.SendEvent += RecieveEvent;

				NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
				// MaxValue keeps an idle pipe connection from timing out between sends.
				binding.ReceiveTimeout = TimeSpan.MaxValue;
				// The address ends with the name from getUserName, so each user gets a separate
				// pipe.
				_Host.AddServiceEndpoint(typeof(LrdUtility.IDaysService), binding, "net.pipe://daysservice/ToDesk-" + LrdUtility.EncodeClass.getUserName());
				_Host.Open();
				MEvent = new ManualResetEvent(false);
				MEvent.WaitOne();
				StopService();
			}
		}

		public void SetEventflag () {
			MEvent.Set();
		}

		public void StopService() {
			_Host.Close();
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only MEvent is released, and only on the first Dispose(true) call. The flag is set
		/// either way, so later calls do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (!disposed) {
				if(disposing) {
					MEvent.Dispose();
				}
			}
			disposed = true;
		}
				
		/// <summary>
		/// Objects that arrive while RecvEvent is null are queued. The first arrival after a
		/// handler is set flushes the backlog in order before the new object. For example, A and B
		/// arrive with no handler and C arrives after one is set: the handler sees A, B, C.
		/// </summary>
		private void RecieveEvent(LrdUtility.SendObject obj) {	
			if (RecvEvent != null) {
				if(ObjectQueue.Count != 0) {
					while (ObjectQueue.Count > 0) {
						LrdUtility.SendObject objx = ObjectQueue.Dequeue();
						RecvEvent(objx);
					}
				}

				RecvEvent(obj);
			} else {
				ObjectQueue.Enqueue(obj);
			}		
		}

		internal delegate void RvecievePipiEvent(LrdUtility.SendObject obj);

	}

	public class OfflineNotify : ILrdOfflineSearchNotifier {
		private MainWindow win;
		private ILrdOfflineSearchExecuter exec;
		private List<LrdAssetID> list = new List<LrdAssetID>();
		private GD GD = GD.GetInstance();
		public OfflineNotify(MainWindow w, ILrdOfflineSearchExecuter ex) {
			win = w;
			exec = ex;
		}

		/// <summary>
		/// A copy of each reported ID, built from id.id, is kept in list. The ID is shown as a
		/// one-item insert only when the Offline sidebar is current.
		/// </summary>
		public override void OfflineNotifier(LrdAssetID id) {
			list.Add(new LrdAssetID(id.id));
			List<ulong> li = new List<ulong>();
			li.Add(id.id);
			if ((GD[LrdConstant.LrdGlobalConst.CurrentSideBar] != null) && ((LrdConstant.LrdCurrentSideBar)GD[LrdConstant.LrdGlobalConst.CurrentSideBar] == LrdConstant.LrdCurrentSideBar.Offline)) {
				UpdateThumbnail.InsertItems(li, true);
			}
			
		}

		/// <summary>
		/// Sidebinding is checked before queuing, and offline inside the queued action. The bar is
		/// set to the executer's processed-asset count.
		/// </summary>
		public override void Update() {
			if (win.Sidebinding != null) {
				System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
					if (win.Sidebinding.offline != null) {
						win.Sidebinding.offline.SetProgressBarValue(exec.GetCountOfProcessedAsset());
					}
					
				}), new object[] { });
			}

		}
		public List<LrdAssetID> GetOfflineList() {
			return list;
		}

		/// <summary>
		/// Cancel is requested only while the processed count differs from the total count.
		/// </summary>
		public void ExecCancel() {
			if(exec.GetCountOfProcessedAsset() != exec.GetCountOfTotalCheckAsset()) {
				exec.Cancel();
			}
			
		}

		/// <summary>
		/// Disposes every collected ID and drops the list, so GetOfflineList returns null
		/// afterwards.
		/// </summary>
		public void lDispose() {
			if (list != null && list.Count > 0) {
				foreach (LrdAssetID id in list) {
					id.Dispose();
				}
			}
			list = null;
		}
	}

	public class DeviceNodeListener : ILrdMediaDeviceNodeChangeListener {
		private MainWindow main;
		private GD GD = GD.GetInstance();
		
		public DeviceNodeListener(MainWindow m) {
			main = m;
		}

		/// <summary>
		/// The node for nodeUri is found on the calling thread. The sidebar is switched only if, on
		/// the UI thread, CurrentItem is a tree node whose device URI equals nodeUri.
		/// </summary>
		public override void OnChangeListener(string nodeUri) {
			if(main == null || main.Sidebinding.treeview == null) {
				return;
			} 
		
			var footterNode = main.Sidebinding.treeview.FindNode(nodeUri);
			if (footterNode == null) {
				return;
			}

			System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
				var currentNode = GD[LrdConstant.LrdGlobalConst.CurrentItem] as JalveRio.FolderTreeViewModel.TreeNode;
				if (currentNode != null && currentNode.device != null) {
					string uri = currentNode.device.GetURI();
					if (!string.IsNullOrEmpty(uri) && uri.Equals(nodeUri)) {
						main.ChangeSidebarSource(footterNode);
					}
				}
			}), new object[] { });
		}
	}

	public class DeviceLister2 :ILrdMediaDeviceChangeListener {
		private MainWindow main;
		private GD GD = GD.GetInstance();
		public DeviceLister2(MainWindow m) {
			main = m;
		}
		/// <summary>
		/// For Attach or ReDiscover, nothing happens unless the DeviceManager entry exists and
		/// returns a device for uri. The tree work is then queued with the URI and device type.
		/// </summary>
		public override void OnChangeListener(ILrdMediaDeviceChangeListener.ChangeType type, string uri) {
			if (type == ILrdMediaDeviceChangeListener.ChangeType.Attach || type == ILrdMediaDeviceChangeListener.ChangeType.ReDiscover) {
				ILrdMediaDeviceManager mdmgr = null;
				if (GD[LrdConstant.LrdGlobalConst.DeviceManager] != null) {
					mdmgr = GD[LrdConstant.LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
				} else {
					return;
				}
				ILrdMediaDevice dev = mdmgr.GetDevice(uri);
				if (dev == null) {
					return;
				}

				LrdMediaDeviceType devType = dev.GetMediaDeviceType();

				System.Action<string, LrdMediaDeviceType> act = delegate (string uri2, LrdMediaDeviceType devType2) {
					// treeMode stays device for every device type, MTP and PTP included.
					LrdConstant.LrdTreeNode treeMode = LrdConstant.LrdTreeNode.device;
					if (devType2 == LrdMediaDeviceType.kLrdMediaDeviceType_MTP || devType2 == LrdMediaDeviceType.kLrdMediaDeviceType_PTP) {
						treeMode = LrdConstant.LrdTreeNode.device;
					}
					if (main.Sidebinding.treeview == null) {
						return;
					}
					TreeViewItem root = main.Sidebinding.treeview.GetDeviceNode(treeMode);
					if (root == null) {
						return;
					}
					// isNewDevice turns true when any existing child of the device root already
					// has uri2. Only when none does is the root's children rebuilt and the root
					// expanded.
					bool isNewDevice = false;
					foreach (var txt in root.Items) {
						var node = txt as JalveRio.FolderTreeViewModel.TreeNode;
						if (node != null) {
							ILrdMediaDevice dev2 = node.device;
							if (dev2 != null) {
								if (dev2.GetURI() == uri2) {
									isNewDevice = true;
								}
							}
						}
					}

					if (!isNewDevice) {
						var node = root.DataContext as JalveRio.FolderTreeViewModel.TreeNode;
						if(node == null) {
							return;
						}
						node.UpdateChild();
						if(!node.IsExpanded) {
							node.IsExpanded = true;
						}
					}
					
					// お気に入りに登録しているデバイスが復帰したときは、お気に入りの表示も変更する
					var set = (LrdGlobalDataName.LayoutSetting)GD[LrdConstant.LrdGlobalConst.LayoutSetting];
					if(set == null) {
						return;
					}
					var favList = set.FavoriteFolderItems;
					bool isFavorite = false;
					// Favorites match on each entry's Item2. A match rebuilds the favorite root's
					// children.
					foreach(var tp in favList) {
						if(tp.Item2 == uri2) {
							isFavorite = true;
						}
					}
					if(isFavorite) {
						TreeViewItem root2 = main.Sidebinding.treeview.GetDeviceNode(LrdConstant.LrdTreeNode.favorite);
						if(root2 == null) {
							return;
						}
						var node = root2.DataContext as JalveRio.FolderTreeViewModel.TreeNode;
						if(node == null) {
							return;
						}
						node.UpdateChild();
					}
				};
				// 見つけたデバイスに応じてTreeNodeに追加
				System.Windows.Application.Current.Dispatcher.BeginInvoke(act, new object[] { uri, devType });

			} else if (type == ILrdMediaDeviceChangeListener.ChangeType.Detach) {

				// For Detach, the favorite root is scanned, then the device root twice, since
				// device appears twice in treeModes. Any child whose device URI equals uri2, or
				// that has no device, is disposed. isFound and isDelete are not reset between
				// passes, so once set they also hold for later roots.
				System.Action<string> act = delegate (string uri2) {

					LrdConstant.LrdTreeNode[] treeModes = { LrdConstant.LrdTreeNode.favorite, LrdConstant.LrdTreeNode.device, LrdConstant.LrdTreeNode.device};
					
					bool isFound = false;
					bool isDelete = false;
					TreeViewItem root = null;
					for (int i = 0; i < 3; i++) {
						try {
							root = main.Sidebinding.treeview.GetDeviceNode(treeModes[i]);
							if (root == null) {
								continue;
							}
							foreach (var txt in root.Items) {
								var node = txt as JalveRio.FolderTreeViewModel.TreeNode;
								if (node != null) {
									ILrdMediaDevice dev2 = node.device;
									string dev2Uri = string.Empty;
									if(dev2 != null) {
										dev2Uri = dev2.GetURI();
									}
									if (dev2Uri == uri2 || dev2 == null) {
										// isDelete marks that the current item shows the detached
										// device, or has no device. That case resets
										// CurrentSideBar to the enum's zero value and refreshes
										// the thumbnails.
										if(GD[LrdConstant.LrdGlobalConst.CurrentItem] != null) {
											var current = GD[LrdConstant.LrdGlobalConst.CurrentItem] as JalveRio.FolderTreeViewModel.TreeNode;
											if(current != null) {
												var currentDev = current.device;
												if (currentDev != null) {
													if (currentDev.GetURI() == uri2) {
														isDelete = true;
													}
												} else {
													isDelete = true;
												}
											}
										}
										
										isFound = true;
										node.Dispose();
										node = null;
									}
								}
							}

							if (isFound) {
								var node = root.DataContext as JalveRio.FolderTreeViewModel.TreeNode;
								if (node == null) {
									break;
								}
								node.UpdateChild();
								
								if(isDelete) {
									GD[LrdConstant.LrdGlobalConst.CurrentSideBar] = (LrdConstant.LrdCurrentSideBar)0;
									UpdateThumbnail.Update();
								}
							}
						} catch (NullReferenceException) {
							// Nothing to do
						}
					}
				};

				System.Windows.Application.Current.Dispatcher.BeginInvoke(act, new object[] { uri });
			}
		}
		
	}

}
