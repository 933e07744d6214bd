/*
 * Receives restore notifications for offline assets and shows them on the rows of an
 * LrdOfflineRestore list. SetOfflineClass must be called first; until then both notifiers return
 * at once. SetRestoreNotifier reads each asset's target path and consistency on the calling
 * thread. It then updates the row on the UI dispatcher, decrements ListCount, and enables the OK
 * button once the count reaches zero and at least one row has a path. ExecuteNotifier marks a row
 * as restored, reports progress and clears the Offline flag of the matching image file.
 */
using System;
using System.Linq;
using System.Windows;

namespace Days.ClientApplication
{
    using LrdConstant;

    public class RestoreOfflineNotify : ILrdRestoreOfflineNotifier
    {
        private LrdGlobalDataName.LrdGlobalData GD = LrdGlobalDataName.LrdGlobalData.GetInstance();

        public delegate void SetOKButtonEnableHandler();

        /// <summary>
        /// Invoked on the UI thread once ListCount reaches zero.
        /// </summary>
        public SetOKButtonEnableHandler SetOKButtonEnable;

        private LrdOfflineRestore OfflineClass;

        public SetProgressBarValue SetProgress;

        public void SetOfflineClass(LrdOfflineRestore cls)
        {
            this.OfflineClass = cls;
        }

        public override void SetRestoreNotifier(LrdAssetID id)
        {

            if (OfflineClass == null)
            {
                return;
            }

            var itemchk = OfflineClass.List.FirstOrDefault(p => p.AssetID == id);
            if (itemchk == null)
            {
                return;
            }
            ILrdRestoreOffline m_executor = OfflineClass.Executor;
            ILrdRestoreOfflineInfo info = m_executor.GetRestoreOfflineInfo(id);
            if (info == null)
            {
                return;
            }
            string newpath = string.Empty;
            itemchk.bExist = info.IsAlreadyExist();
            // When the target already exists, a resource message is placed before the path.
            if (itemchk.bExist)
            {
                newpath = Properties.Resources.RES_v03_strEndRegisterExist + "( " + info.GetRestoreToFilePath() + " )";
            }
            else
            {
                newpath = info.GetRestoreToFilePath();
            }
            itemchk.newpath = newpath;
            // nce is true when IsNotCompleteryEqual reports false, and it becomes the row's
            // consistency value.
            bool nce = !info.IsNotCompleteryEqual();

            // Values are computed here and passed in as arguments, so the dispatched code only
            // touches the row and ListCount. Because each decrement runs on the dispatcher, the
            // decrements are serialized.
            Application.Current.Dispatcher.BeginInvoke(new Action<bool, string, bool>((arg, arg2, exist) =>
            {
                double ActW = OfflineClass.NPathCol.ActualWidth;
                itemchk.LoadingConsistency = false;
                itemchk.LoadingPath = false;
                // Only plain paths are shortened to the column width; paths with the exists
                // message are shown whole.
                if (!exist)
                {
                    itemchk.NewPath = MakeShortPath.PathForShort(arg2, ActW);
                }
                else
                {
                    itemchk.NewPath = arg2;
                }
                itemchk.OfflineConsistency = arg;
                --OfflineClass.ListCount;
                if (OfflineClass.ListCount == 0)
                {
                    var betchk = OfflineClass.List.FirstOrDefault(p => p.NewPath != null && p.NewPath.Length > 0);
                    if (betchk != null)
                    {
                        SetOKButtonEnable();
                    }
                }
            }), nce, newpath, itemchk.bExist);
        }

        public override void ExecuteNotifier(LrdAssetID id, uint countOfExecutedItems, uint countOfTotalItems)
        {
            if (OfflineClass == null)
            {
                return;
            }

            var itemchk = OfflineClass.List.FirstOrDefault(p => p.AssetID == id);
            if (itemchk == null)
            {
                return;
            }

            var imagefile = GD.PL.FindItem(id);

            // The progress callback receives the executed and total counts, for example 3 and 10
            // after the third of ten items.
            Application.Current.Dispatcher.BeginInvoke(new Action<LrdOfflineClass, uint, uint, LrdImageItem.ImageFile>((arg, cnt1, cnt2, file) =>
            {
                itemchk.LoadingRestore = false;
                itemchk.Restore = true;

                if (arg != null && this.SetProgress != null)
                {
                    this.SetProgress(cnt1, cnt2);
                }
                // Files are marked as no longer offline only while the offline section is
                // shown.
                if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBar] == LrdCurrentSideBar.Offline) //오프라인 설정.
                {
                    if (file != null)
                    {
                        file.Offline = false;
                    }
                }
            }), new object[] { itemchk, countOfExecutedItems, countOfTotalItems, imagefile });
        }
    }
}
