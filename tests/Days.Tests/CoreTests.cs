/*
 * Runs two checks on the core binding. The first opens a media controller on a new temporary
 * folder, registers one file and checks that the change listener set on the controller reports one
 * created asset whose stored URI is that file's. The second runs the licence initialisation on a
 * task and checks the error it fails with.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

public class CoreTests
{
    /// <summary>
    /// Records each (change type, asset id) pair the controller reports. One call with several
    /// types and ids adds every combination, so the single-entry assertion below also proves that
    /// one type and one id came in.
    /// </summary>
    class Heard : ILrdMediaControllerChangeListener
    {
        public readonly List<Tuple<AssetChangeType, ulong>> changes = new List<Tuple<AssetChangeType, ulong>>();

        public override void OnChangeListener(LrdAssetChangeTypeVector types, ILrdAssetIDVector ids)
        {
            foreach (AssetChangeType t in types)
                foreach (LrdAssetID id in ids) changes.Add(Tuple.Create(t, id.id));
        }
    }

    // The media controller opened as App.xaml.cs opens it; its change listener hears a file that the
    // register command adds to the content database.
    [Fact]
    public void ControllerListenerHearsRegister()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        string photo = Path.Combine(folder, "photo.jpg");
        File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });

        // The content database is opened on the first builder, and the thumbnail database on the
        // builder it returns, which yields the controller. Both builders are disposed when the
        // block ends.
        using (ILrdMediaControllerBuilder0 builder = DaysCore.CreateMediaControllerBuilder())
        using (ILrdMediaControllerBuilder1 cc = builder.OpenContentDB(Path.Combine(folder, DaysCore.LrdContentDBName())))
        {
            ILrdMediaController controller = cc.OpenThumnailDB(Path.Combine(folder, "Thumbnail"));
            ILrdContentDB db = controller.GetContentDB();
            var listener = new Heard();
            // The listener is set before the register call, so the creation that the register
            // causes is heard.
            controller.SetChangeListener(listener);

            ILrdMediaAsset asset = DaysCore.GetMediaDeviceManager().GetMediaAsset(DaysCore.ConvertFilePathToURI(photo));
            using (ILrdRegisterResult result = DaysCore.Register(db, asset, controller.GetThumbnailManager()))
                Assert.Equal(ILrdRegisterResult.LrdRegisterResultStatus.LrdRegisterResultSuccess, result.GetResultStatus());

            // Assert.Single fails on zero changes or on several, so one register must raise
            // exactly one notification.
            var created = Assert.Single(listener.changes);
            Assert.Equal(AssetChangeType.kLrsdMACTAssetCreated, created.Item1);
            // Looking the reported id up and comparing its URI with the file's absolute file URI
            // ties the notification to the registered file.
            Assert.Equal(new Uri(photo).AbsoluteUri, db.GetAsset(new LrdAssetID(created.Item2)).GetURI());
        }
    }

    // The licence check, run on a task as App.xaml.cs runs it, always refuses: no licence is found.
    [Fact]
    public void LicenceIsNotFound()
    {
        // Wait wraps an exception thrown inside the task in an AggregateException, so the core's
        // own exception is read from InnerException.
        var e = Assert.Throws<AggregateException>(() => Task.Factory.StartNew(() => { DaysCore.LrdCoreInitializeLc(); }).Wait());
        var lc = Assert.IsType<ILrdCoreException>(e.InnerException);
        Assert.Equal(DaysCore.E_LRD_LC_NOT_FOUND, lc.GetHRESULT());
    }
}
