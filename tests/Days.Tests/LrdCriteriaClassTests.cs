using Days.ClientApplication;
using Days.LrdUtility;
using Xunit;

namespace Days.Tests
{
    public class LrdCriteriaClassTests
    {
        // The criteria of the view, built by the database's creator, are handed out as a shared copy
        // that stays usable after the view lets go of its own reference.
        [Fact]
        public void ViewCriteriaOutliveTheirRelease()
        {
            var db = QueuedCommandTests.Library(out var ids, "a.jpg");
            var view = new LrdCriteriaClass();
            using (var creator = db.GetAssetCriteriaCreator())
                view.CurrentViewCriteria = shared_ref<ILrdAssetCriteria>.make_shared(creator.BetweenDate(2016, 1, 1, 2016, 12, 31));

            ILrdAssetCriteria taken = view.getCurrentCriteria();
            Assert.Equal(2, view.CurrentViewCriteria.ref_count);
            view.releaseCurrentCriteria();

            Assert.Equal(1, view.CurrentViewCriteria.ref_count);
            Assert.NotNull(db.GetAssetIDs(taken, ILrdContentDB.AssetStateFilter.NormalMask));
        }

        // With no live reference there are no criteria to hand out.
        [Fact]
        public void ReleasedCriteriaAreNotHandedOut()
        {
            var db = QueuedCommandTests.Library(out var ids);
            var view = new LrdCriteriaClass();
            using (var creator = db.GetAssetCriteriaCreator())
                view.CurrentViewCriteria = shared_ref<ILrdAssetCriteria>.make_shared(creator.BetweenDate(2016, 1, 1, 2016, 12, 31));
            view.releaseCurrentCriteria();

            Assert.Null(view.getCurrentCriteria());
        }
    }
}
