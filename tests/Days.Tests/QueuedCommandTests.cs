using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Days.ClientApplication;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.QueuedCommand;
using Xunit;

namespace Days.Tests
{
    // The queued commands run against the core stand-in, with a content database in a temporary folder.
    public class QueuedCommandTests
    {
        // Opens a library as App.xaml.cs does and registers one empty JPEG file per name.
        internal static ILrdContentDB Library(out List<LrdAssetID> ids, params string[] names)
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            var builder = DaysCore.CreateMediaControllerBuilder();
            var controller = builder.OpenContentDB(Path.Combine(folder, DaysCore.LrdContentDBName())).OpenThumnailDB(Path.Combine(folder, "Thumbnail"));
            ILrdContentDB db = controller.GetContentDB();
            LrdGlobalData.GetInstance()[LrdGlobalConst.ThumbmailManager] = controller.GetThumbnailManager();
            ids = new List<LrdAssetID>();
            foreach (string name in names)
            {
                string path = Path.Combine(folder, name);
                File.WriteAllBytes(path, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
                ILrdMediaAsset asset = DaysCore.GetMediaDeviceManager().GetMediaAsset(DaysCore.ConvertFilePathToURI(path));
                using (ILrdRegisterResult result = DaysCore.Register(db, asset, controller.GetThumbnailManager()))
                    ids.Add(result.GetAssetID());
            }
            return db;
        }

        // Copies a photo from a card folder into a folder of the library as a transfer does, in a new import log.
        internal static LrdImportLogID Import(ILrdContentDB db, out string copy)
        {
            string card = Directory.CreateTempSubdirectory().FullName, to = Directory.CreateTempSubdirectory().FullName;
            string photo = Path.Combine(card, "p.jpg");
            File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            ILrdMediaDeviceManager devices = DaysCore.GetMediaDeviceManager();
            using (ILrdMediaDeviceCommand cmd = devices.GetDeviceNode(DaysCore.ConvertFilePathToURI(to)).GetCommand(
                LrdMediaDeviceCommandID.kLrdMediaDeviceCommand_Register, LrdMediaDeviceCommandSource.kLrdMediaDeviceCommandSource_LocalDirectly))
            {
                ILrdMediaDeviceTransferCommand transfer = DaysCore.QueryTransferCommandInterface(cmd);
                using (var setter = transfer.GetRegisterInfoSetter())
                    setter.SetContentDB(db);
                using (var assets = new ILrdMediaAssetVector())
                {
                    assets.Add(devices.GetMediaAsset(DaysCore.ConvertFilePathToURI(photo)));
                    transfer.SetTarget(assets);
                }
                Assert.True(transfer.Execute(null));
            }
            copy = Path.Combine(to, "p.jpg");
            using (var logs = db.GetImportLogCriteriaCreator())
                return db.GetImportLogIDs(logs.RecentDate(1)).Single();
        }

        static object Run(ILrdOperation op, object arg)
        {
            object end = null;
            if (op is CreateSequence c) c.UIEnd += (o, e) => end = o;
            if (op is CancelSequence d) d.UIEnd += (o, e) => end = o;
            if (op is BulkImportVerify v) v.UIEnd += (o, e) => end = ((ILrdImportLogVerifyResult)o).GetDeletedFiles().Count;
            op.Do(arg);
            return end;
        }

        // Two stills become one sequence asset; cancelling it gives the stills back.
        [Fact]
        public void SequenceIsCreatedAndCancelled()
        {
            var db = Library(out var stills, "a.jpg", "b.jpg");

            var made = (Tuple<ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus, ulong, List<LrdAssetID>>)Run(new CreateSequence("seq", db), stills);
            Assert.Equal(ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus.kLrdRegisterAsSequenceResult_OK, made.Item1);
            Assert.NotEqual(0UL, made.Item2);

            var back = (Tuple<ulong, List<LrdAssetID>>)Run(new CancelSequence("cancel", db), new List<LrdAssetID> { new LrdAssetID(made.Item2) });
            Assert.Equal(stills.Select(p => p.id).OrderBy(p => p), back.Item2.Select(p => p.id).OrderBy(p => p));
        }

        // One still is too few for a sequence.
        [Fact]
        public void SequenceOfOneStillIsRefused()
        {
            var db = Library(out var stills, "a.jpg");

            var one = (Tuple<ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus, ulong, List<LrdAssetID>>)Run(new CreateSequence("seq", db), stills);
            Assert.Equal(ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus.kLrdRegisterAsSequenceResult_NG_FEW, one.Item1);
        }

        // An import log is verified against the disk: a copy that was deleted since shows as a difference.
        [Fact]
        public void ImportLogIsVerified()
        {
            var db = Library(out var none);
            LrdGlobalData.GetInstance().DB = db;
            LrdImportLogID log = Import(db, out string copy);
            var info = new Dictionary<LrdCopyParamType, object> { { LrdCopyParamType.ImportLogID, log } };

            Assert.Equal(0, Run(new BulkImportVerify("verify", info), null));
            File.Delete(copy);
            Assert.Equal(1, Run(new BulkImportVerify("verify", info), null));
        }

        // Without an import log nothing is verified: the job ends with an empty result, not an error.
        [Fact]
        public void VerifyWithoutALogFindsNothing()
        {
            LrdGlobalData.GetInstance().DB = Library(out var none);
            Assert.Equal(0, Run(new BulkImportVerify("verify", new Dictionary<LrdCopyParamType, object>()), null));
        }
    }
}
