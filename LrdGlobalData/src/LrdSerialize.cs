using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Days.LrdConstant;

namespace Days.LrdGlobalDataName
{
    /// <summary>
    /// The settings file: the setting objects of the global store written as one XML file
    /// (Settings.xml in the user's application data folder, Days) and read back into the store.
    /// A setting the file lacks (or a missing file) gets its defaults.
    /// </summary>
    public class LrdSerialize
    {
        public const string FileName = "Settings.xml";

        public LayoutSetting LayoutSetting;
        public ViewPageDlg ViewPage;
        public GenericPageDlg GenericPage;
        public ImportPageDlg ImportPage;
        public PerformanceDlg PerformancePage;
        public PlayerSetting PlayerSetting;
        public SnsAlbumPageDlg SnsAlbumPage;

        public static string Folder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Days"); }
        }

        /// <summary>Reads the settings file into the global store.</summary>
        public Task ReadXml()
        {
            return Task.Run(() =>
            {
                LrdSerialize read = null;
                string path = Path.Combine(Folder, FileName);
                if (File.Exists(path))
                {
                    using (var stream = File.OpenRead(path))
                    {
                        read = (LrdSerialize)new XmlSerializer(typeof(LrdSerialize)).Deserialize(stream);
                    }
                }
                read = read ?? new LrdSerialize();
                var gd = LrdGlobalData.GetInstance();
                gd[LrdGlobalConst.LayoutSetting] = read.LayoutSetting ?? new LayoutSetting();
                gd[LrdGlobalConst.ViewPage] = read.ViewPage ?? new ViewPageDlg();
                gd[LrdGlobalConst.GenericPage] = read.GenericPage ?? new GenericPageDlg();
                gd[LrdGlobalConst.ImportPage] = read.ImportPage ?? new ImportPageDlg();
                gd[LrdGlobalConst.PerformancePage] = read.PerformancePage ?? new PerformanceDlg();
                gd[LrdGlobalConst.PlayerSetting] = read.PlayerSetting ?? new PlayerSetting();
                gd[LrdGlobalConst.SnsAlbumPage] = read.SnsAlbumPage ?? new SnsAlbumPageDlg();
            });
        }

        /// <summary>
        /// Writes the settings of the global store to the settings file, or, given a file's path,
        /// to a settings file beside that file.
        /// </summary>
        public Task SaveXml(string besidePath = null)
        {
            return Task.Run(() =>
            {
                var gd = LrdGlobalData.GetInstance();
                LayoutSetting = gd[LrdGlobalConst.LayoutSetting] as LayoutSetting;
                ViewPage = gd[LrdGlobalConst.ViewPage] as ViewPageDlg;
                GenericPage = gd[LrdGlobalConst.GenericPage] as GenericPageDlg;
                ImportPage = gd[LrdGlobalConst.ImportPage] as ImportPageDlg;
                PerformancePage = gd[LrdGlobalConst.PerformancePage] as PerformanceDlg;
                PlayerSetting = gd[LrdGlobalConst.PlayerSetting] as PlayerSetting;
                SnsAlbumPage = gd[LrdGlobalConst.SnsAlbumPage] as SnsAlbumPageDlg;

                string folder = besidePath == null ? Folder : Path.GetDirectoryName(besidePath);
                Directory.CreateDirectory(folder);
                using (var stream = File.Create(Path.Combine(folder, FileName)))
                {
                    new XmlSerializer(typeof(LrdSerialize)).Serialize(stream, this);
                }
            });
        }
    }
}
