/*
 * Tests the global settings store and its task tracking. Settings are read, changed, saved as XML,
 * partly cleared and read back; saving beside a given file is checked; and TaskStart results and
 * CDE's count are exercised. Every test works on the one shared instance from GetInstance, and all
 * of them use the settings folder set once for the class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Xunit;

namespace Days.Tests
{
    public class GlobalDataTests
    {
        /// <summary>
        /// A new folder name for each run keeps one run's settings file from being read by another.
        /// </summary>
        private static readonly string Home = Path.Combine(Path.GetTempPath(), "days-settings-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The variable is set in the static constructor, so it is in place before any test in the
        /// class touches the settings.
        /// </summary>
        static GlobalDataTests()
        {
            // The user's application data folder is $XDG_CONFIG_HOME here.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
        }

        [Fact]
        public void SettingsAreWrittenAndReadBack()
        {
            var gd = LrdGlobalData.GetInstance();
            // ReadXml fills the shared instance's entries, including the layout entry that is cast
            // next.
            new LrdSerialize().ReadXml().Wait();
            var layout = (LayoutSetting)gd[LrdGlobalConst.LayoutSetting];
            Assert.Equal(7, layout.Photo_Video_flag);
            layout.Sidebar_Width = 321;
            layout.TabletMode = true;
            layout.DetailColumn = new List<Tuple<LrdDetailColumnID, double>> { Tuple.Create(LrdDetailColumnID.FileName, 120.0) };
            layout.FavoriteFolderItems.Add(Tuple.Create("Pictures", @"C:\Pictures"));
            ((GenericPageDlg)gd[LrdGlobalConst.GenericPage]).stillType = StillType.StillTypePng;
            ((SnsAlbumPageDlg)gd[LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum.Add(new SnsAlbumData { ID = "1", Name = "Vimeo" });
            new LrdSerialize().SaveXml().Wait();

            // The layout entry is cleared before the second read. The layout asserts below
            // therefore prove that the values came from the saved file and not from the object
            // still held in memory.
            gd[LrdGlobalConst.LayoutSetting] = null;
            new LrdSerialize().ReadXml().Wait();

            layout = (LayoutSetting)gd[LrdGlobalConst.LayoutSetting];
            Assert.Equal(321, layout.Sidebar_Width);
            Assert.True(layout.TabletMode);
            Assert.Equal(LrdDetailColumnID.FileName, layout.DetailColumn[0].Item1);
            Assert.Equal(@"C:\Pictures", layout.FavoriteFolderItems[0].Item2);
            Assert.Equal(StillType.StillTypePng, ((GenericPageDlg)gd[LrdGlobalConst.GenericPage]).stillType);
            Assert.Equal("Vimeo", ((SnsAlbumPageDlg)gd[LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum[0].Name);
        }

        [Fact]
        public void SettingsGoBesideAGivenFile()
        {
            string dir = Path.Combine(Home, "db");
            Directory.CreateDirectory(dir);
            // When SaveXml is given a file path, it writes LrdSerialize.FileName into that file's
            // folder.
            new LrdSerialize().SaveXml(Path.Combine(dir, "content.db")).Wait();
            Assert.True(File.Exists(Path.Combine(dir, LrdSerialize.FileName)));
        }

        [Fact]
        public async Task TaskStartTellsAFailedTask()
        {
            var gd = LrdGlobalData.GetInstance();
            // TaskStart yields a pair. Its first item tells whether the task failed and its second
            // is the task's result, so the task returning 42 gives (false, 42).
            var ok = await gd.TaskStart(Task.Run(() => 42), "ok");
            var failed = await gd.TaskStart(Task.Run(new Func<int>(() => { throw new InvalidOperationException(); })), "failed");
            Assert.Equal(Tuple.Create(false, 42), ok);
            Assert.True(failed.Item1);
            gd.WaitTask();
        }

        [Fact]
        public void ClosingWaitsNotForAQueuedTaskThatWasDropped()
        {
            var gd = LrdGlobalData.GetInstance();
            var dropped = gd.TaskStart(new Task(() => { }), "queued, never run");
            // Once this unstarted task is counted, CDE's count reads 2. CdeDec(1) takes that count
            // off again, so WaitTask returns even though the task never finishes.
            Assert.Equal(2, gd.CDE.CurrentCount);
            gd.CdeDec(1);
            gd.WaitTask();
            Assert.False(dropped.IsCompleted);
        }
    }
}
