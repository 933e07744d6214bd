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

        static object Run(ILrdOperation op, object arg)
        {
            object end = null;
            if (op is CreateSequence c) c.UIEnd += (o, e) => end = o;
            if (op is CancelSequence d) d.UIEnd += (o, e) => end = o;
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
    }
}
