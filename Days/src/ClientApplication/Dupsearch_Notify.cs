/*
 * Receives progress and result callbacks from a duplicate-clip search executor and shows them in
 * the main window. Update moves each progress tick onto the UI dispatcher. Under a lock shared
 * with resetExe, it writes the current value and a phase message to the sidebar's duplicate
 * progress bar. DuplicateNotifier collects copies of each reported asset ID for DuplicateList, and
 * when the file-system sidebar is active it queues a thumbnail insertion. resetExe detaches the
 * executor and window so later updates do nothing, and lDispose releases the stored ID copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.JalveRio;
using Days.Properties;

namespace Days.ClientApplication
{
    public class Dupsearch_Notify : ILrdDuplicateSearchNotifier
    {
        private ILrdDuplicateSearchExecutor Exe;
        private MainWindow main;
        /// <summary>
        /// Guards Exe and main so resetExe cannot clear them while a queued Update is reading them.
        /// </summary>
        private object obj = new object();

        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Copies of every ID reported by DuplicateNotifier, in arrival order; only lDispose
        /// releases them.
        /// </summary>
        private List<LrdAssetID> list = new List<LrdAssetID>();

        public Dupsearch_Notify(ILrdDuplicateSearchExecutor exe, MainWindow win)
        {
            Exe = exe;
            main = win;
        }

        public void resetExe()
        {
            lock (obj)
            {
                Exe = null;
                main = null;
            }
        }

        /// <summary>
        /// The work runs on the UI thread because it touches WPF controls. It returns without
        /// effect once resetExe has cleared Exe or main. Progress types other than SameFile or
        /// Compare leave the text as it was.
        /// </summary>
        public override void Update()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    lock (obj)
                    {
                        if (null == Exe)
                            return;

                        ILrdDuplicateSearchProgress prog = Exe.GetProgress();

                        if (main == null)
                            return;

                        LrdAlbumTextBlock pb = main.Sidebinding.duplicate;

                        if (null != pb)
                        {
                            pb.SetProgressBarValue(prog.GetCurrent());
                            if (prog.GetProgressType() == ILrdDuplicateSearchProgress.DuplicateSearchProgressType.SameFile)
                            {
                                pb.SetProgressText(Days.Properties.Resources.RES_v07_strFindSameFile);
                            }
                            else if (prog.GetProgressType() == ILrdDuplicateSearchProgress.DuplicateSearchProgressType.Compare)
                            {
                                pb.SetProgressText(Days.Properties.Resources.RES_v07_strComparingFiles);
                            }
                        }
                    }
                }
                catch (System.ObjectDisposedException)
                {
                    ;
                }
                catch (System.NullReferenceException)
                {
                    ;
                }
            }));
        }

        public List<LrdAssetID> DuplicateList
        {
            // Returns a new list on each call, so callers can enumerate it while more IDs are
            // appended, though the ID objects themselves are shared.
            get { return list.ToList(); }
        }

        /// <summary>
        /// this.list is the field; the bare list below is a local of raw ulong IDs handed to the
        /// thumbnail task. Any exception here is swallowed and never reaches the caller.
        /// </summary>
        public override void DuplicateNotifier(ILrdAssetIDVector ids)
        {
            try
            {
                var list = new List<ulong>() ;
                foreach (LrdAssetID id in ids)
                {
                    this.list.Add(new LrdAssetID(id.id));
                    
                    list.Add( id.id);
                }

                if ((null != GD[LrdGlobalConst.CurrentSideBar])
                    && ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.FileSystem))
                {
                    UpdateThumbnail.bUpdateEnd = false;
                    GD.TaskStart(UpdateThumbnail.updateThumbTF.StartNew(((arg) =>
                    {
                        UpdateThumbnail.InsertItems(arg as List<ulong>, false);
                        

                        // Checked_ImportBar is invoked on the UI thread with null sender and args after
                        // thumbnails are inserted.
                        Application.Current.Dispatcher.BeginInvoke(new Action<object, RoutedEventArgs>((arg0, arg1) =>
                        {
                            main.Checked_ImportBar();
                        }), new object[2]);
                    })
                    ,  list), "");

                }

            }
            catch
            {

            }
        }


        /// <summary>
        /// Disposes each stored ID and ignores individual failures so one bad ID does not stop the
        /// rest; the list itself keeps its entries.
        /// </summary>
        public void lDispose()
        {
            foreach (LrdAssetID id in list)
            {
                try
                {
                    id.Dispose();
                }
                catch
                {
                }
            }
        }
    }
}
