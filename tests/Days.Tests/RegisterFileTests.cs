/*
 * Runs LrddbRegisterFile against a new library from QueuedCommandTests.Library, and each test
 * checks what Do leaves behind: the registered URIs, the entries the command writes into its info
 * dictionary, or the favorite rating. The paths to register come either from the info dictionary's
 * FilePath entry with Do(null), or from the array passed to Do. Every test makes its own temporary
 * folders, so no run sees another's files.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Days.LrdConstant;
using Days.LrdImageItem;
using Days.QueuedCommand;
using Xunit;

namespace Days.Tests
{
    // The register queue's LrddbRegisterFile, run against the core stand-in with its own library.
    public class RegisterFileTests
    {
        /// <summary>
        /// Creates the folder first, so paths under a subfolder that does not exist yet, such as
        /// "card", work; the file holds only JPEG start and end markers.
        /// </summary>
        static string Photo(string folder, string name)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            return path;
        }

        /// <summary>
        /// A null criteria lists the whole library; sorting makes the result independent of
        /// database order, matching the sorted expected URIs.
        /// </summary>
        static string[] Uris(ILrdContentDB db, ILrdAssetCriteria criteria = null)
        {
            using (var ids = db.GetAssetIDs(criteria, ILrdContentDB.AssetStateFilter.NormalMask))
                return ids.Select(id => db.GetAsset(id).GetURI()).OrderBy(u => u).ToArray();
        }

        // A file and a folder under FilePath: the file and the folder's media files are registered.
        [Fact]
        public void FilesAndAFolderAreRegistered()
        {
            var db = QueuedCommandTests.Library(out var none);
            string root = Directory.CreateTempSubdirectory().FullName, folder = Path.Combine(root, "card");
            string[] photos = { Photo(root, "single.jpg"), Photo(folder, "b.jpg"), Photo(folder, "c.jpg") };
            // One array mixes a file and a folder; the folder is expected to expand to b.jpg and
            // c.jpg, giving three assets.
            var info = new Dictionary<LrdCopyParamType, object> { { LrdCopyParamType.FilePath, new[] { photos[0], folder } } };
            bool ended = false;
            var c = new LrddbRegisterFile("register", info, db);
            // The end event must hand back the very same info dictionary as its sender.
            c.UIEnd += (o, e) => ended = o == info;

            // Null argument: the paths come only from FilePath.
            c.Do(null);

            Assert.True(ended);
            Assert.Equal(photos.Select(DaysCore.ConvertFilePathToURI).OrderBy(u => u), Uris(db));
        }

        // Registering a file again adds nothing and hands the already registered asset back under DuplicateArray.
        [Fact]
        public void AFileRegisteredAgainIsReportedAsDuplicate()
        {
            var db = QueuedCommandTests.Library(out var none);
            string photo = Photo(Directory.CreateTempSubdirectory().FullName, "a.jpg");
            // A first run with null info registers the photo, so the second run finds it already
            // present.
            new LrddbRegisterFile("register", null, db).Do(new[] { photo });
            var info = new Dictionary<LrdCopyParamType, object>();

            // The empty dictionary is filled in by the command as it runs.
            new LrddbRegisterFile("register", info, db).Do(new[] { photo });

            Assert.Single(Uris(db));
            var dup = Assert.IsType<ILrdAssetIDVector>(info[LrdCopyParamType.DuplicateArray]);
            Assert.Equal(DaysCore.ConvertFilePathToURI(photo), db.GetAsset(Assert.Single(dup)).GetURI());
            // Nothing new was registered, so no MediaId entry is expected.
            Assert.False(info.ContainsKey(LrdCopyParamType.MediaId));
        }

        // With a target album the new assets go into it, and the rating given beside it is not applied.
        [Fact]
        public void AnAlbumTargetTakesTheAssetsAndDropsTheRating()
        {
            var db = QueuedCommandTests.Library(out var none);
            LrdAlbumID album;
            using (var empty = new ILrdAssetIDVector())
                album = db.CreateAlbum(empty, "Trip");
            string photo = Photo(Directory.CreateTempSubdirectory().FullName, "a.jpg");
            var info = new Dictionary<LrdCopyParamType, object> { { LrdCopyParamType.Favorite, new FavoriteItem(3) }, { LrdCopyParamType.Catalog, album } };

            new LrddbRegisterFile("register", info, db).Do(new[] { photo });

            using (var inAlbum = db.GetAlbum(album).GetAssetCriteria())
                Assert.Equal(new[] { DaysCore.ConvertFilePathToURI(photo) }, Uris(db, inAlbum));
            // A favorite of 0 over all assets shows the rating 3 was ignored.
            using (var all = db.GetAssetIDs())
                Assert.Equal(0, db.GetAssetFavorite(all));
        }

        // Without a target album the rating is given to every registered asset.
        [Fact]
        public void WithoutAlbumTheRatingIsApplied()
        {
            var db = QueuedCommandTests.Library(out var none);
            string photo = Photo(Directory.CreateTempSubdirectory().FullName, "a.jpg");
            var info = new Dictionary<LrdCopyParamType, object> { { LrdCopyParamType.Favorite, new FavoriteItem(4) } };

            new LrddbRegisterFile("register", info, db).Do(new[] { photo });

            using (var all = db.GetAssetIDs())
                Assert.Equal(4, db.GetAssetFavorite(all));
        }
    }
}
