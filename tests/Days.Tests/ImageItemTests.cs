/*
 * Tests image list items. It checks that changed items are found by asset id, how the date header
 * items from ImageFile are dated, and that an item built from an id keeps its asset after that id
 * is disposed.
 */
using System;
using System.Linq;
using Days.LrdImageItem;
using Xunit;

namespace Days.Tests
{
    public class ImageItemTests
    {
        [Fact]
        public void ChangedAssetsAreFoundByTheirIDs()
        {
            var files = new ulong[] { 1, 2, 3 }.Select(id => new ImageFile { Guid = new LrdAssetID(id) }).ToList();
            files.Add(ImageFile.CreateDateTimeHeader(new DateTime(2016, 5, 3)));
            var changed = new ILrdAssetIDVector();
            changed.Add(new LrdAssetID(3));
            changed.Add(new LrdAssetID(1));

            // The result follows the list's order, 1 then 3, not the order in which the ids were
            // added, 3 then 1. The header item is not returned.
            Assert.Equal(new ulong[] { 1, 3 }, PhotoList.FindItem(files, changed).Select(p => p.Guid.id));
        }

        [Fact]
        public void AYearHeaderStandsForTheFirstDayOfTheYear()
        {
            // With the extra arguments 1 and 1, the header's date is the first of January of the
            // given year. Without them, the date only has its time dropped, giving 3 May 2016.
            var header = ImageFile.CreateDateTimeHeader(new DateTime(2016, 5, 3, 14, 0, 0), 1, 1);
            Assert.Equal(MediaType.Header_Date, header.mediaType);
            Assert.Equal(new DateTime(2016, 1, 1), header.DTime);
            Assert.Equal(new DateTime(2016, 5, 3), ImageFile.CreateDateTimeHeader(new DateTime(2016, 5, 3, 14, 0, 0)).DTime);
        }

        // The live insert builds an item inside using(LrdAssetID): the item keeps its asset after that.
        [Fact]
        public void AnItemOutlivesTheIDItWasBuiltFrom()
        {
            var db = QueuedCommandTests.Library(out var ids, "a.jpg");
            ImageFile item;
            using (var id = new LrdAssetID(ids[0].id))
                item = new ImageFile(id, DateTime.MinValue, db);
            // Both the id and the file name are read after the using block has disposed the id the
            // item was built from.
            Assert.Equal(ids[0].id, item.Guid.id);
            Assert.Equal("a.jpg", item.FileName);
        }
    }
}
