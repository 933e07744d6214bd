using System;
using System.Collections.Specialized;
using System.Linq;
using Days.LrdImageItem;
using Xunit;

namespace Days.Tests
{
    public class ImageItemTests
    {
        private static PhotoList ListOf(params ulong[] ids)
        {
            var list = new PhotoList();
            foreach (var id in ids) list.AddNoNotify(new ImageFile { Guid = new LrdAssetID(id) });
            return list;
        }

        [Fact]
        public void ChangedAssetsAreFoundAndRemovedByTheirIDs()
        {
            var list = ListOf(1, 2, 3);
            var changed = new ILrdAssetIDVector();
            changed.Add(new LrdAssetID(3));
            changed.Add(new LrdAssetID(1));

            Assert.Equal(new ulong[] { 1, 3 }, list.FindItem(changed).Select(p => p.Guid.id));
            list.RemoveRange(changed);
            Assert.Equal(new ulong[] { 2 }, list.getArray().Select(p => p.Guid.id));
        }

        [Fact]
        public void ItemsAddedWithoutNotifyAreAnnouncedOnceByListUpdate()
        {
            var list = new PhotoList();
            var actions = new System.Collections.Generic.List<NotifyCollectionChangedAction>();
            list.CollectionChanged += (s, e) => actions.Add(e.Action);
            list.AddNoNotify(new ImageFile { Guid = new LrdAssetID(7) });
            list.AddNoNotify(ImageFile.CreateDateTimeHeader(new DateTime(2016, 5, 3), 1, 1));
            list.ListUpdate();

            Assert.Equal(new[] { NotifyCollectionChangedAction.Reset }, actions);
            Assert.Equal(new DateTime(2016, 1, 1), list[1].DTime);
            Assert.Equal(MediaType.Header_Date, list[1].mediaType);
        }
    }
}
