using System.Windows.Media;
using System.Xml.Serialization;
using Days.LrdConstant;

namespace Days.LrdGlobalDataName
{
    /// <summary>Settings, "View" page (GD[LrdGlobalConst.ViewPage]): paging, history, OSD, zebra.</summary>
    public class ViewPageDlg
    {
        public uint TheNumberOfClipsin1Page = 10000;
        public uint TheNumberOfHistory = 10;
        public bool ImpotrHistoryCheck = true;
        public bool bDropFrame = true;
        public int OSDPosition = 0;
        public int OSDSize = 0;
        public bool bDisplayAudioLevelOSD = false;
        public bool bShowAudioMonitorPanel = false;
        public bool bShowZebra = false;
        public int nZebraOver = 100;
        public int nZebraUnder = 0;
        /// <summary>Zebra colours as ARGB.</summary>
        public uint ZebraOverColor = 0xFFFF0000;
        public uint ZebraUnderColor = 0xFF0000FF;

        [XmlIgnore]
        public Color clrZebraOver
        {
            get { return FromArgb(ZebraOverColor); }
            set { ZebraOverColor = ToArgb(value); }
        }

        [XmlIgnore]
        public Color clrZebraUnder
        {
            get { return FromArgb(ZebraUnderColor); }
            set { ZebraUnderColor = ToArgb(value); }
        }

        private static Color FromArgb(uint argb)
        {
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }

        private static uint ToArgb(Color c)
        {
            return (uint)c.A << 24 | (uint)c.R << 16 | (uint)c.G << 8 | c.B;
        }
    }

    /// <summary>Settings, "General" page (GD[LrdGlobalConst.GenericPage]).</summary>
    public class GenericPageDlg
    {
        /// <summary>Culture name of the user interface; the system's until the user picks one (the core's start and the language of the strings read it).</summary>
        public string strLanguage = System.Globalization.CultureInfo.CurrentUICulture.Name;
        public bool bNonDisplay = false;
        public bool bOnlyNonDisplay = false;
        public bool bEnablePosterFrame = false;
        public int nPosterFrame = 0;
        public StillType stillType = StillType.StillTypeJpeg;
        public int nStillQuality = 90;
        public CaptureField stillCaptureField = CaptureField.CaptureFieldFrame;
        public Filtering stillFiltering = Filtering.FilteringNone;
    }

    /// <summary>Settings, "Import" page (GD[LrdGlobalConst.ImportPage]).</summary>
    public class ImportPageDlg
    {
        /// <summary>Where imports go; the user's pictures folder at first.</summary>
        public string strImportFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
        public bool bVerifyData = false;
    }

    /// <summary>Settings, "Performance" page (GD[LrdGlobalConst.PerformancePage]).</summary>
    public class PerformanceDlg
    {
        public bool UseHardware = true;
    }

    /// <summary>The player's state kept between runs (GD[LrdGlobalConst.PlayerSetting]).</summary>
    public class PlayerSetting
    {
        public float Volume = 1.0f;
    }
}
