/*
 * Keeps the main window's layout as public fields whose initial values are the defaults, so a
 * field the settings file lacks keeps its default. Plain fields are written as they are. The tuple
 * lists are marked XmlIgnore and reach the file through the Pair array properties, which build a
 * new array on each get and a new list on each set. The window state goes through its int value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using Days.LrdConstant;

namespace Days.LrdGlobalDataName
{
    /// <summary>
    /// The main window's layout (GD[LrdGlobalConst.LayoutSetting]): window place and size, panes,
    /// sidebar, view, sort order, detail columns and the places of the other windows. Kept in the
    /// settings file by LrdSerialize; members of WPF or tuple types are kept there in plain form.
    /// </summary>
    public class LayoutSetting
    {
        public double Window_Position_x = 0;
        public double Window_Position_y = 0;
        public double Window_Size_Width = 1280;
        public double Window_Size_Height = 800;
        public int WindowStateValue = 0;
        public double ZoomSlider = 1;
        public double CalendarSlider = 0;
        public string CurrentView = "modeThumbnail";
        public string CurrentSelectedSideItem = "All";
        public ulong CurrentSelectedAlbum = 0;
        public string CurrentSelectedFolder = "";
        public string[] LastOpenFolder;
        public int Order_number = 0;
        public int Order_number_folder = 0;
        public int Photo_Video_flag = 7;
        public bool? TabletMode = null;
        public bool CheckRemovingAssetDialog = true;
        public string Sideber_Opened = "true";
        public double Sidebar_Width = 250;
        public double Sidebar_Library_Height = 0;
        public double Sidebar_Folder_Height = 0;
        public bool Sidebar_Library_Expand = true;
        public bool Sidebar_Folder_Expand = true;
        public bool Sidebar_Album_Expand = true;
        public bool Sidebar_SmartAlbum_Expand = true;
        public bool Sidebar_History_Expand = true;
        public string Properties_Opened = "true";
        public double Properties_Width = 300;
        public bool Properties_Expand = true;
        public string Preview_Opened = "true";
        public double Preview_Width = 0;
        public double ThumbView_Width = 0;
        public int FullScreenPositionX = 10;
        public int FullScreenPositionY = 10;
        public double GPXWindow_Width = 800;
        public double GPXWindow_Height = 600;
        public double Offline_Width = 0;
        public double Offline_Height = 0;
        public double Uploader_Position_x = 0;
        public double uploader_Position_y = 0;
        /// <summary>The duplicate search's choices: match mode and the two check boxes.</summary>
        public int[] DuplicateClips = new int[3];

        /// <summary>
        /// Written through FavoriteFolders instead, since XmlSerializer needs a parameterless
        /// constructor, which Tuple lacks; the two column lists below are handled the same way.
        /// </summary>
        [XmlIgnore]
        public List<Tuple<string, string>> FavoriteFolderItems = new List<Tuple<string, string>>();
        [XmlIgnore]
        public List<Tuple<LrdDetailColumnID, double>> DetailColumn = new List<Tuple<LrdDetailColumnID, double>>();
        [XmlIgnore]
        public List<Tuple<LrdDetailColumnID, double>> DetailColumnDevice = new List<Tuple<LrdDetailColumnID, double>>();

        /// <summary>
        /// Casts to and from WindowStateValue, so the default 0 is WindowState.Normal.
        /// </summary>
        [XmlIgnore]
        public WindowState winState
        {
            get { return (WindowState)WindowStateValue; }
            set { WindowStateValue = (int)value; }
        }

        /// <summary>
        /// Each get converts the whole list; a null array set here becomes an empty list, so
        /// FavoriteFolderItems is never left null by this setter.
        /// </summary>
        public Pair<string, string>[] FavoriteFolders
        {
            get { return Pair<string, string>.From(FavoriteFolderItems); }
            set { FavoriteFolderItems = Pair<string, string>.To(value) ?? new List<Tuple<string, string>>(); }
        }

        public Pair<LrdDetailColumnID, double>[] DetailColumns
        {
            get { return Pair<LrdDetailColumnID, double>.From(DetailColumn); }
            // Unlike FavoriteFolders, a null array here leaves DetailColumn null.
            set { DetailColumn = Pair<LrdDetailColumnID, double>.To(value); }
        }

        public Pair<LrdDetailColumnID, double>[] DetailColumnsDevice
        {
            get { return Pair<LrdDetailColumnID, double>.From(DetailColumnDevice); }
            set { DetailColumnDevice = Pair<LrdDetailColumnID, double>.To(value); }
        }
    }

    /// <summary>A tuple as the settings file keeps it.</summary>
    public class Pair<T1, T2>
    {
        public T1 Item1;
        public T2 Item2;

        /// <summary>
        /// Null gives null; otherwise one Pair per tuple in the same order, so a list of two tuples
        /// gives a two-element array.
        /// </summary>
        internal static Pair<T1, T2>[] From(List<Tuple<T1, T2>> list)
        {
            return list == null ? null : list.Select(p => new Pair<T1, T2> { Item1 = p.Item1, Item2 = p.Item2 }).ToArray();
        }

        /// <summary>
        /// The inverse of From: null gives null, and each Pair becomes a Tuple of its Item1 and
        /// Item2, order kept.
        /// </summary>
        internal static List<Tuple<T1, T2>> To(Pair<T1, T2>[] pairs)
        {
            return pairs == null ? null : pairs.Select(p => Tuple.Create(p.Item1, p.Item2)).ToList();
        }
    }
}
