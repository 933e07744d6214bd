/*
 * Runs library jobs directly through the core binding on small libraries made by
 * QueuedCommandTests.Library. The jobs cover trash and restore, removal from the library, emptying
 * the trash, duplicate search, offline search and restore, import deletion and smart catalog
 * criteria. Two helpers read state back: Ids lists asset ids for a state filter and optional
 * criteria, and PathOf gives an asset's file path. Where files are involved, each test checks the
 * file system as well as the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Days.Tests
{
    // Jobs whose windows are WPF, run through the core binding the way their windows and commands
    // join it (LrdMenuCommand, LrdDuplicateClipsWindow, OfflineSearchClicked, LrdOfflineRestore,
    // BulkImportDelete, LrdSmartSearchControl), against the core stand-in.
    public class LibraryJobTests
    {
        /// <summary>
        /// Sorting makes the result independent of the order in which the database returns ids, so
        /// tests can compare against ascending arrays. ToArray runs inside the using block, before
        /// the id vector is disposed.
        /// </summary>
        static ulong[] Ids(ILrdContentDB db, ILrdContentDB.AssetStateFilter filter, ILrdAssetCriteria criteria = null)
        {
            using (var ids = db.GetAssetIDs(criteria, filter))
                return ids.Select(id => id.id).OrderBy(id => id).ToArray();
        }

        static string PathOf(ILrdContentDB db, LrdAssetID id)
        {
            // Turns the asset's stored URI back into a file path, so a test can check the file
            // itself.
            return DaysCore.ConvertURIToFilePath(db.GetAsset(id).GetURI());
        }

        // Move to the library trash and restore (LMC.RemoveAsset / RestoreAsset).
        [Fact]
        public void TrashAndRestore()
        {
            var db = QueuedCommandTests.Library(out var ids, "a.jpg", "b.jpg");
            using (var trashbox = db.GetAssetTrashBox())
            {
                using (var one = new ILrdAssetIDVector(new[] { ids[0] }))
                    trashbox.RemoveAsset(one);
                // After RemoveAsset the asset counts as TrashOnly and drops out of the display
                // filter, which now lists only the other clip.
                Assert.Equal(new[] { ids[0].id }, Ids(db, ILrdContentDB.AssetStateFilter.TrashOnly));
                Assert.Equal(new[] { ids[1].id }, Ids(db, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY));

                using (var one = new ILrdAssetIDVector(new[] { ids[0] }))
                    trashbox.RestoreAsset(one);
                // RestoreAsset undoes the removal: the trash is empty again and both clips are
                // displayed.
                Assert.Empty(Ids(db, ILrdContentDB.AssetStateFilter.TrashOnly));
                Assert.Equal(2, Ids(db, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY).Length);
            }
        }

        // "Remove from library" (LMC.RemoveContents) drops the asset but leaves its file.
        [Fact]
        public void RemoveFromLibraryKeepsTheFile()
        {
            var db = QueuedCommandTests.Library(out var ids, "a.jpg");
            // The path is taken while the asset is still in the database.
            string file = PathOf(db, ids[0]);
            using (var trashbox = db.GetAssetTrashBox())
            using (var one = new ILrdAssetIDVector(ids))
            {
                // DeleteAsset follows RemoveAsset on the same vector. The asset goes to the
                // library trash first and is then taken out of the library, yet its file stays on
                // disk.
                trashbox.RemoveAsset(one);
                trashbox.DeleteAsset(one);
            }
            Assert.Empty(Ids(db, ILrdContentDB.AssetStateFilter.TrashOnly));
            Assert.True(File.Exists(file));
        }

        // Emptying the trash (LMC.TrashCleanCommand) takes the trashed assets' files and assets;
        // none is pending, so no forced second pass is asked for.
        [Fact]
        public void EmptyTrashDeletesTheFiles()
        {
            var db = QueuedCommandTests.Library(out var ids, "a.jpg", "b.jpg");
            string trashed = PathOf(db, ids[0]), kept = PathOf(db, ids[1]);
            using (var trashbox = db.GetAssetTrashBox())
            using (var one = new ILrdAssetIDVector(new[] { ids[0] }))
                trashbox.RemoveAsset(one);

            // Every trashed asset, listed with the TrashOnly filter, is passed to
            // MoveToSystemTrashBox. The pending vector collects the ids the call leaves behind.
            using (var contentIDs = db.GetAssetIDs(null, ILrdContentDB.AssetStateFilter.TrashOnly))
            using (var pending = new ILrdAssetIDVector())
            {
                DaysCore.MoveToSystemTrashBox(db, contentIDs, false, pending);
                Assert.Empty(pending);
            }

            // Only the trashed clip's file is gone. The other clip remains as a normal asset.
            Assert.False(File.Exists(trashed));
            Assert.True(File.Exists(kept));
            Assert.Empty(Ids(db, ILrdContentDB.AssetStateFilter.TrashOnly));
            Assert.Equal(new[] { ids[1].id }, Ids(db, ILrdContentDB.AssetStateFilter.NormalMask));
        }

        /// <summary>
        /// Stores each reported group as sorted ids, so a group compares equal whatever order its
        /// ids arrive in.
        /// </summary>
        class Duplicates : ILrdDuplicateSearchNotifier
        {
            public readonly List<ulong[]> groups = new List<ulong[]>();
            public override void Update() { }
            public override void DuplicateNotifier(ILrdAssetIDVector ids) { groups.Add(ids.Select(i => i.id).OrderBy(i => i).ToArray()); }
        }

        /// <summary>
        /// Runs one duplicate search with the given field bits and returns the groups it heard. The
        /// notifier and target are set before Execute, and the groups are read once Execute has
        /// returned.
        /// </summary>
        static List<ulong[]> SearchDuplicates(ILrdContentDB db, uint type)
        {
            var heard = new Duplicates();
            using (var exe = DaysCore.GetDuplicateSearchExecutor(db))
            using (var acc = db.GetAssetCriteriaCreator())
            {
                exe.SetProgressUpdater(heard);
                exe.SetSearchType(ILrdDuplicateSearchExecutor.SearchType.AllMatch, type);
                // Hidden clips included: the window's target is Search("").
                using (var all = acc.Search(""))
                    exe.SetSearchTarget(all);
                exe.Execute();
            }
            return heard.groups;
        }

        // Two clips of the same size are one group when size is compared (0x02), none by name (0x01).
        [Fact]
        public void DuplicatesFollowTheChosenFields()
        {
            var db = QueuedCommandTests.Library(out var ids, "a.jpg", "b.jpg");

            // The expected value is a list holding a single group with both ids in ascending
            // order, the same form in which Duplicates stores each group.
            Assert.Equal(new[] { ids.Select(i => i.id).OrderBy(i => i).ToArray() }, SearchDuplicates(db, 0x02));
            Assert.Empty(SearchDuplicates(db, 0x01));
        }

        /// <summary>
        /// Records the id of each asset the offline search reports.
        /// </summary>
        class Offline : ILrdOfflineSearchNotifier
        {
            public readonly List<ulong> ids = new List<ulong>();
            public override void OfflineNotifier(LrdAssetID id) { ids.Add(id.id); }
            public override void Update() { }
        }

        // A clip whose file went away is found offline; restore from a folder relinks it to the
        // file found there (LrdOfflineRestore.SelectFolder_Click, Start_Click).
        [Fact]
        public void OfflineClipIsFoundAndRestoredFromAFolder()
        {
            var db = QueuedCommandTests.Library(out var ids, "a.jpg", "b.jpg");
            string gone = PathOf(db, ids[0]);
            string moved = Path.Combine(Directory.CreateTempSubdirectory().FullName, "sub", "a.jpg");
            Directory.CreateDirectory(Path.GetDirectoryName(moved));
            // Moving the file away leaves the first clip's asset pointing at a path where nothing
            // exists any more.
            File.Move(gone, moved);

            var heard = new Offline();
            using (var exec = DaysCore.GetOfflineSearchExecuter(db))
            {
                exec.SetProgressUpdater(heard);
                exec.Execute();
                // The search processed every asset it set out to check.
                Assert.Equal(exec.GetCountOfTotalCheckAsset(), exec.GetCountOfProcessedAsset());
            }
            Assert.Equal(new[] { ids[0].id }, heard.ids);

            // Only the offline clip's id is given to the restore job; null is passed as the third
            // argument.
            using (var offline = new ILrdAssetIDVector(new[] { ids[0] }))
            using (var restore = DaysCore.GetRestoreOfflineExecuter(db, offline, null))
            {
                // The restore folder is the parent of sub, not the folder holding the file, so the
                // file is found one level below the chosen folder.
                restore.SetRestoreFolder(Path.GetDirectoryName(Path.GetDirectoryName(moved)));
                using (var info = restore.GetRestoreOfflineInfo(ids[0]))
                {
                    // Before Execute, the clip's restore info already names the moved file as the
                    // path to restore to.
                    Assert.Equal(moved, info.GetRestoreToFilePath());
                    Assert.False(info.IsAlreadyExist());
                }
                Assert.Equal(1u, restore.GetCountOfExecuteTarget());
                restore.Execute();
            }
            // After Execute, the asset's stored path is the moved file.
            Assert.Equal(moved, PathOf(db, ids[0]));
        }

        // Deleting an import as BulkImportDelete does after the user confirms: the copies are
        // gone, their assets too, and the log is dated deleted.
        [Fact]
        public void ImportLogDeleteRemovesTheImport()
        {
            // The library starts with no clips. The import helper supplies the log id and the path
            // of the imported copy.
            var db = QueuedCommandTests.Library(out var none);
            LrdImportLogID log = QueuedCommandTests.Import(db, out string copy);

            // The generic command is created by its id and then queried for its import-log-delete
            // interface. Both are disposed at the end of the block.
            using (ILrdMediaCommand cmd = DaysCore.CreateMediaCommand(LrdMediaCommandID.kLrdMediaImportLogDeleteCommandID))
            using (ILrdMediaImportLogDeleteCommand dcmd = DaysCore.QueryImportLogDeleteCommandInterface(cmd))
            {
                // The log id is set on the command before CanExecute and Execute are called; null
                // is passed to Execute.
                dcmd.SetImportLogID(db, log);
                Assert.True(dcmd.CanExecute());
                Assert.True(dcmd.Execute(null));
            }

            Assert.False(File.Exists(copy));
            Assert.Empty(Ids(db, ILrdContentDB.AssetStateFilter.NormalMask));
            // Only the year of the deleted date is compared with DateTime.Now.
            Assert.Equal(DateTime.Now.Year, db.GetImportLog(log).GetDeletedDate().GetYear());
        }

        // A saved smart catalog shows what its criteria match; the "rated" criterion of
        // SmartCatalogCriteriaSave (mask 62) leaves unrated clips out.
        [Fact]
        public void SmartCatalogShowsWhatItsCriteriaMatch()
        {
            // Two of the three clips get favourite value 3, and beach2.jpg gets none.
            var db = QueuedCommandTests.Library(out var ids, "beach.jpg", "city.jpg", "beach2.jpg");
            using (var rated = new ILrdAssetIDVector(new[] { ids[0], ids[1] }))
                db.AddFavoriteAsset(rated, 3);
            LrdSmartCatalogID id = db.CreateSmartCatalog("rated beach");

            using (var creator = db.GetAssetSmartCatalogCriteriaCreator())
            using (var smart = db.GetSmartCatalog(id))
            using (var vec = new ILrdAssetSmartCatalogCriteriaVector())
            {
                // Only beach.jpg satisfies both criteria: city.jpg fails the name criterion and
                // beach2.jpg fails the mask. So the name and the mask must both match.
                vec.Add(creator.FileName("beach"));
                vec.Add(creator.FavoriteBitMask(62));
                smart.SetSmartCatalogCriterias(vec);
            }

            // A second GetSmartCatalog call opens the catalog again, and its GetAssetCriteria
            // result is given to Ids as the criteria.
            using (var smart = db.GetSmartCatalog(id))
            using (var criteria = smart.GetAssetCriteria())
                Assert.Equal(new[] { ids[0].id }, Ids(db, ILrdContentDB.AssetStateFilter.NormalMask, criteria));
        }
    }
}
