/*
 * Keeps a shared reference to the search criteria on display; getCurrentCriteria returns the
 * target of a new shared copy, or null when the count is zero, and releaseCurrentCriteria disposes
 * the reference.
 */
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;

namespace Days.ClientApplication
{
    /* 検索クラス */
    public class LrdCriteriaClass
    {
        /* 共有の参照 */
        internal shared_ref<ILrdAssetCriteria> CurrentViewCriteria;

        /* 表示中の検索情報取得 */
        internal ILrdAssetCriteria getCurrentCriteria()
        {
            if (CurrentViewCriteria.ref_count == 0)
                return null;

            return CurrentViewCriteria.shared_copy().get;
        }

        /* 表示中の検索情報解放 */
        internal void releaseCurrentCriteria()
        {
            CurrentViewCriteria.Dispose();
        }
    }
}
