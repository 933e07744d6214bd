/*
 * Runs bulk-import and album-count work for the main window, mostly off the UI thread.
 * CalculateBulkImportSize takes a media device command, stores the total bulk-copy size on
 * importInfoParam and disposes the command. It then posts a dispatcher callback that enables or
 * disables BulkImport by comparing free capacity with that size. GetAlbumAssetCountAndRefresh
 * counts the displayed assets in an album and refreshes the thumbnail page when that album is the
 * active one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Forms;
using Days.JalveRio;
using Days.LrdConstant;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Taskbar;
using System.ServiceModel;


namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        #region property

        #endregion

        #region method
        /// <summary>
        /// Clearing the field after collapsing it means a repeated call skips the progress step and
        /// goes straight to UpdateThumAndCount with the same argument.
        /// </summary>
        private void CloseProgressAndUpdateThumbAndCount(Object arg)
        {
            if (progress != null)
            {
                progress.Visibility = Visibility.Collapsed;
                progress = null;
            }
            UpdateThumAndCount(arg);
        }

        /// <summary>
        /// 取込情報ダイアログを開いた時のサイズ計算処理バックグラウンドメソッド
        /// </summary>
        /// <param name="obj">Medeiaデバイスコマンド</param>
        private void CalculateBulkImportSize(object obj)
        {
            try
            {
                // Returning here still runs the finally block, so the command is disposed, but the
                // button update after the try is skipped.
                if (importInfoParam == null)
                {
                    return;
                }

                ILrdMediaDeviceCommand mediaDeviceCommand = obj as ILrdMediaDeviceCommand;
                if (mediaDeviceCommand == null)
                {
                    return;
                }

                // The bulk interface and the bulk file object are disposed in reverse order as
                // each using block ends.
                using (var bulkInterface = DaysCore.QueryBulkImportCommandInterface(mediaDeviceCommand))
                {
                    if (bulkInterface == null)
                    {
                        return;
                    }
                    using (var bulk = bulkInterface.GetBulkCopyFile())
                    {
                        // The size is kept twice: as display text and as a raw number that the
                        // capacity check below adds to the used size.
                        ulong size = bulk.GetTotalFileSize();
                        string str = importInfoParam.GetSizeString(size);
                        importInfoParam.BulkItemSize = str;
                        importInfoParam.BulkItemSizeInt = size;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // The command is disposed on every path out of the try, so the caller hands
                // ownership of it to this method.
                if (obj != null)
                {
                    (obj as ILrdMediaDeviceCommand).Dispose();
                }
            }

            //// 一括取込ボタン活性の表示更新
            if (System.Windows.Application.Current != null)
            {
                // For example, a total of 100 with 60 used and a bulk size of 40 gives 100 <= 100,
                // so the button is disabled; a bulk size of 39 enables it.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                {
                    //// 空き容量が一括取込サイズ以下ならボタンを非アクティブに
                    if (importInfoParam.GetTotalSize() <= importInfoParam.GetUsedSize() + importInfoParam.BulkItemSizeInt)
                    {
                        BulkImport.IsEnable = false;
                    }
                    else
                    {
                        BulkImport.IsEnable = true;
                    }
                }));
            }
        }

        /// <summary>
        /// マルチスレッドで大量のアルバム追加を行うと、ThrmbnailViewの1枚数がバグる。
        /// 明確な原因は不明だが、画面が表示されていない状態で処理を行うと、アルバム挿入の速度が爆速になることによるものと想定。
        /// このため、アルバム登録後に強制的にサムネイルビューを更新し、バグを解消することで対応。
        /// </summary>
        private uint GetAlbumAssetCountAndRefresh(object arg)
        {
            UInt32 count = 0;
            // The argument must be a boxed ulong album ID, because unboxing any other type throws.
            ulong albumID = (ulong)arg;
            using (LrdAlbumID curAlbum = new LrdAlbumID(albumID))//アイテムのアルバム
            {
                using (var critCreator = GD.DB.GetAssetCriteriaCreator())
                {
                    using (var crit = critCreator.AlbumID(curAlbum))
                    {
                        // The album filter is combined with a criterion that excludes hidden
                        // items, so the count covers only displayed assets.
                        using (var critNonDisp = ChangeNonDispCriteria(false))//非表示アイテムは数えない
                        using (var andCrier = critCreator.And(crit, critNonDisp))
                        {
                            count = DB.GetCountOfAsset(andCrier);

                        }
                    }
                }

                if (GD[LrdGlobalConst.LbName_ActiveAlbumID] != null)
                {
                    LrdAlbumID crtAlbum = (LrdAlbumID)(GD[LrdGlobalConst.LbName_ActiveAlbumID]);

                    // The thumbnail page is refreshed only when the album just counted is the
                    // active album.
                    if (curAlbum == crtAlbum)//挿入先が選択中のアルバム
                    {
                        ThumbnailViewUpdatePageNumber(CurrentViewCriteria, false, TmpCTS.Token, DB);
                    }
                }
            }
            return count;
        }
        #endregion
    }
}
