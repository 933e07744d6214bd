/*
 * Holds the pack URI locations of image resources as public static strings and Uri objects. Each
 * one is built at type initialization by appending a relative image path to one of two assembly
 * prefixes. Most fields are plain statics that other code reads directly. Five view-mode icons
 * also have instance property wrappers that write the same static fields and raise
 * PropertyChanged, so WPF bindings refresh. ChangeIconSet reassigns those five through the
 * wrappers, optionally resetting BaseURI first.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace GalsaVia
{
    /// <summary>
    /// An instance serves as a binding source; apart from its event handlers, all data it exposes
    /// lives in static fields shared by every instance.
    /// </summary>
    public class GarsavelIconResources : INotifyPropertyChanged
    {

        //definition
        static public string DaysBaseURI = "pack://application:,,,/Days;component/";
        /// <summary>
        /// Static initializers run in textual order, so DaysBaseURI must stay declared above this
        /// line. Read any earlier, it would be null, the concatenation would give the bare
        /// "bmp/arrow.png", and new Uri would throw on that relative string, failing type
        /// initialization.
        /// </summary>
        static public Uri GarsavelArrowBlackURI = new Uri(DaysBaseURI + "bmp/arrow.png");
        static public string GarsavelEmptyImagePath = DaysBaseURI + "bmp/DefaultFile2.png";
        static public Uri GarsavelEmptyImageURI = new Uri(DaysBaseURI + "bmp/DefaultFile2.png");
        static public Uri GarsavelAboutLogoPath = new Uri(DaysBaseURI + "bmp/Days48.png");
        
        static public Uri GarsavelSettingArrowURI = new Uri(DaysBaseURI + "bmp/arrow_setting.png");
        static public Uri GarsavelSettingArrowHoverURI = new Uri(DaysBaseURI + "bmp/arrow_setting_hover.png");
        static public Uri GarsavelSettingArrowSelectURI = new Uri(DaysBaseURI + "bmp/arrow_select.png");

        /// <summary>
        /// Second prefix, addressing a resource inside the GarsavelGlobalData assembly. It is
        /// public and writable, but reassigning it rebuilds nothing already computed from it; in
        /// this class only ChangeIconSet reads it again.
        /// </summary>
        static public string BaseURI = "pack://application:,,,/GarsavelGlobalData;component/";
        static public string GarsavelSidebarOpenURI = BaseURI + "img/4.png";
        static public string GarsavelPreviewOpenURI = BaseURI + "img/5.png";
        static public string GarsavelPropertiesOpenURI = BaseURI + "img/6.png";
        static public string GarsavelSettingsOpenURI = BaseURI + "img/7.png";

        /// <summary>
        /// Uri-typed fields are parsed during type initialization, so one malformed entry makes
        /// every access to the class throw TypeInitializationException. String-typed fields fail
        /// only where some consumer parses them.
        /// </summary>
        static public Uri GarsavelSearchminiURI = new Uri(BaseURI + "img/9.png");
        static public Uri GarsavelCloseImagePath = new Uri(BaseURI + "img/10.png");
        static public string GarsavelSearchClosePath = BaseURI + "img/10-2.png";
        static public Uri GarsavelSearchCloseURI = new Uri(BaseURI + "img/10-2.png");
        static public string GarsavelAllItemPath = BaseURI + "img/11.png";
        static public string GarsavelFavoritePath = BaseURI + "img/12.png";
        static public string GarsavelTrashPath = BaseURI + "img/13.png";

        static public string GarsavelSmartAlbumPath = BaseURI + "img/14.png";
        static public string GarsavelAlbumPath = BaseURI + "img/15.png";
        static public string GarsavelCameraIconPath = BaseURI + "img/16.png";
        static public string GarsavelMediaIconPath = BaseURI + "img/17.png";
        static public string GarsavelOpticalIconPath = BaseURI + "img/17_optical.png";

        static public string GarsavelCalendarPath = BaseURI + "img/22-1.png";
        /// <summary>
        /// The URI and Path suffixes do not tell the type: GarsavelTimelineURI and
        /// GarsavelThumbnailURI are strings, while GarsavelCalendarURI is a Uri.
        /// </summary>
        static public string GarsavelTimelineURI = BaseURI + "img/21.png";
        /// <summary>
        /// This points at the same file as GarsavelCalendarPath. The string and Uri forms are
        /// separate fields, so setting one leaves the other unchanged and both must be kept in
        /// step. The other Path/URI pairs here work the same way.
        /// </summary>
        static public Uri GarsavelCalendarURI = new Uri(BaseURI + "img/22-1.png");
        /// <summary>
        /// ChangeIconSet repeats the literals for timeline, calendar, thumbnail and detail view.
        /// Changing a file name here without changing it there makes the icon revert once the set
        /// is switched.
        /// </summary>
        static public string GarsavelThumbnailURI = BaseURI + "img/23.png";
        static public Uri LrdimageMaxURI = new Uri(BaseURI + "img/24.png");
        static public Uri LrdimageMinURI = new Uri(BaseURI + "img/25.png");

        static public string GarsavelImportStartURI = BaseURI + "img/26.png";
        static public string GarsavelBulkImportStartURI = BaseURI + "img/27.png";
        static public string GarsavelRegisterStartURI = BaseURI + "img/28.png";

        static public Uri GarsavelLinkFolderURI = new Uri(BaseURI + "img/33_16.png");

        /// <summary>
        /// Both star states have string and Uri forms; the yellow variants 36-3 and 36-4 exist only
        /// as Uri.
        /// </summary>
        static public string GarsavelNoFavoriteStarImage = BaseURI + "img/36-1.png";
        static public string GarsavelFavoriteStarImage = BaseURI + "img/36-2.png";
        static public Uri GarsavelNoFavoriteStarURI = new Uri(BaseURI + "img/36-1.png");
        static public Uri GarsavelFavoriteStarURI = new Uri(BaseURI + "img/36-2.png");
        static public Uri GarsavelNoFavoriteStarYellowURI = new Uri(BaseURI + "img/36-3.png");
        static public Uri GarsavelFavoriteStarYellowURI = new Uri(BaseURI + "img/36-4.png");
        static public string GarsavelHidden = BaseURI + "img/38.png";
        static public Uri GarsavelMenuImageUri = new Uri(BaseURI + "img/37.png");

        static public Uri GarsavelRestoreUri = new Uri(BaseURI + "img/39.png");
        static public string GarsavelPropVideoPath = BaseURI + "img/40.png";
        static public Uri GarsavelPropVideoURI = new Uri(BaseURI + "img/40.png");
        static public string GarsavelPropPhotoPath = BaseURI + "img/41.png";
        static public Uri GarsavelAlreadeyDownURI = new Uri(BaseURI + "img/42.png");
        static public string GarsavelPropGPSPath = BaseURI + "img/43.png";
        static public string GarsavelDupliate = BaseURI + "img/44.png";

        static public Uri GarsavelCalendarPrevURI = new Uri(BaseURI + "img/46.png");
        static public Uri GarsavelCalendarNextURI = new Uri(BaseURI + "img/47.png");

        static public string GarsavelUploadImageURI = BaseURI + "img/48.png";
        static public Uri GarsavelVolumeImageURI = new Uri(BaseURI + "img/53-1.png");
        static public Uri GarsavelVolumeMuteImageURI = new Uri(BaseURI + "img/53-2.png");
        static public string GarsavelReturnPath = BaseURI + "img/58.png";

        /// <summary>
        /// Resolves to img/7.png, the same file as GarsavelSettingsOpenURI, so replacing that image
        /// changes both.
        /// </summary>
        static public string GarsavelGeneralSettingPath = BaseURI + "img/7.png";
        static public string GarsavelImportSettingPath = BaseURI + "img/63.png";
        static public string GarsavelTagSettingPath = BaseURI + "img/65.png";
        static public string GarsavelSharedSettingPath = BaseURI + "img/66.png";
        static public Uri GarsavelSharedSettingURI = new Uri(BaseURI + "img/66.png");

        static public Uri GarsavelAddImageURI = new Uri(BaseURI + "img/67.png");
        static public Uri GarsavelSubImageURI = new Uri(BaseURI + "img/68.png");

        static public string GarsavelPhotoImageURI = BaseURI + "img/69.png";
        static public string GarsavelVideoImageURI = BaseURI + "img/71.png";

        static public string GarsavelCancelImageURI = BaseURI + "img/76.png";

        static public string GarsavelCancelImageBigURI = BaseURI + "img/76_24.png";

        static public string GarsavelStackIcon = BaseURI + "img/77.png";

        static public string GarsavelOfflinePath = BaseURI + "img/201.png";
        static public string GarsavelSmartAlbumIconPath = BaseURI + "img/202.png";

        static public string GarsavelDetailViewURI = BaseURI + "img/203.png";
        static public Uri GarsavelDetailWarningURI = new Uri(BaseURI + "img/204.png");

        static public string GarsavelAudioThumbPath = BaseURI + "img/205.png";

        static public string GarsavelAudioAssetPath = BaseURI + "img/53.png";

        static public string GarsavelViewSettingPath = BaseURI + "img/207.png";
        
        static public string GarsavelFolderImagePath = BaseURI + "img/208.png";
        static public string GarsavelFolderOpenImagePath = BaseURI + "img/208_on.png";
        static public Uri GarsavelFolderImageURI = new Uri(BaseURI + "img/208.png");
        static public string GarsavelFavFolderImagePath = BaseURI + "img/209.png";
        static public string GarsavelHDDImagePath = BaseURI + "img/210.png";

        static public string GarsavelFullScreenSmallPath = BaseURI + "img/213.png";
        static public string GarsavelFullScreenSmallOnPath = BaseURI + "img/213_on.png";
        static public string GarsavelFullScreenSmallBPath = BaseURI + "img/213_big.png";
        static public string GarsavelRemovableImagePath = BaseURI + "img/217.png";
        static public string GarsavelPCImagePath = BaseURI + "img/216.png";

        static public string GarsavelHDD2ImagePath = BaseURI + "img/218.png";
        static public string GarsavelOfflineImagePath = BaseURI + "img/1000.png";

        static public Uri GarsavelTranURI = new Uri(BaseURI + "img/2000.png");
        static public Uri GarsavelUndoUri = new Uri(BaseURI + "img/219.png");
        static public string GarsavelOfflineShraPath = BaseURI + "img/offline.png";

        static public Uri GarsavelOfflineMarkURI = new Uri(BaseURI + "img/offline-lrg.png");

        static public Uri GarsavelLoadingURI = new Uri(BaseURI + "img/loader.png");
        static public string GarsavelNullAssetPath = BaseURI + "img/null.png";

        //DataBinding
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name, which must equal the wrapper property's
        /// exact name, underscore included, because bindings match on that string.
        /// </summary>
        private void Notify(string prop)
        {
            // With no handler attached the event is null, and invoking it would throw
            // NullReferenceException, so nothing is raised.
            if (PropertyChanged != null)
            {
                // The sender is this instance, so only bindings on it update. Other instances
                // expose the same static value but announce nothing.
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        /// <summary>
        /// Writes through to the static GarsavelTimelineURI. Assigning the static field directly
        /// skips Notify, so bound elements keep showing the old icon.
        /// </summary>
        public string _GarsavelTimelineURI
        {
            get
            {
                return GarsavelTimelineURI;
            }
            set
            {
                // The value goes into shared static storage, visible to every instance and to
                // direct readers. Null and unchanged values are not filtered, so assigning the
                // current value still raises an event.
                GarsavelTimelineURI = value;
                // Raised after the assignment, so a handler that reads the property back gets the
                // new value.
                Notify("_GarsavelTimelineURI");
            }
        }

        /// <summary>
        /// Wraps only the string form; GarsavelCalendarURI is not updated by this setter.
        /// </summary>
        public string _GarsavelCalendarPath
        {
            get
            {
                return GarsavelCalendarPath;
            }
            set
            {
                GarsavelCalendarPath = value;
                Notify("_GarsavelCalendarPath");
            }
        }

        /// <summary>
        /// Uri counterpart of _GarsavelCalendarPath; setting it leaves the string field as it was.
        /// </summary>
        public Uri _GarsavelCalendarURI
        {
            get
            {
                return GarsavelCalendarURI;
            }
            set
            {
                // Null is accepted and stored, so bindings would then receive a null Uri.
                GarsavelCalendarURI = value;
                Notify("_GarsavelCalendarURI");
            }
        }

        /// <summary>
        /// Same write-through-and-notify pattern for the thumbnail view icon.
        /// </summary>
        public string _GarsavelThumbnailURI
        {
            get
            {
                return GarsavelThumbnailURI;
            }
            set
            {
                GarsavelThumbnailURI = value;
                Notify("_GarsavelThumbnailURI");
            }
        }

        /// <summary>
        /// Same pattern for the detail view icon; it is the last of the five that ChangeIconSet
        /// rebuilds.
        /// </summary>
        public string _GarsavelDetailViewURI
        {
            get
            {
                return GarsavelDetailViewURI;
            }
            set
            {
                GarsavelDetailViewURI = value;
                Notify("_GarsavelDetailViewURI");
            }
        }

        /// <summary>
        /// Switches the five bindable view-mode icons. Index 0 rebuilds them from whatever BaseURI
        /// currently holds. Index 1 first resets BaseURI to the GarsavelGlobalData assembly. Any
        /// other index leaves everything unchanged. Fields without a property keep the values
        /// computed at type initialization.
        /// </summary>
        public void ChangeIconSet(int index)
        {
            // Each selected case raises five PropertyChanged events, one per wrapper, even when
            // the rebuilt text equals the current value.
            switch (index)
            {
                case 0:
                    _GarsavelTimelineURI = BaseURI + "img/21.png";
                    _GarsavelCalendarPath = BaseURI + "img/22-1.png";
                    // If BaseURI holds a relative or malformed string, this constructor throws
                    // after the two assignments above have already run. Timeline and calendar path
                    // are then updated while the other three keep their old values.
                    _GarsavelCalendarURI = new Uri(BaseURI + "img/22-1.png");
                    _GarsavelThumbnailURI = BaseURI + "img/23.png";
                    _GarsavelDetailViewURI = BaseURI + "img/203.png";
                    break;
                case 1:
                    BaseURI = "pack://application:,,,/GarsavelGlobalData;component/";
                    _GarsavelTimelineURI = BaseURI + "img/21.png";
                    _GarsavelCalendarPath = BaseURI + "img/22-1.png";
                    _GarsavelCalendarURI = new Uri(BaseURI + "img/22-1.png");
                    _GarsavelThumbnailURI = BaseURI + "img/23.png";
                    _GarsavelDetailViewURI = BaseURI + "img/203.png";
                    break;
                // Negative or unknown indexes raise no events and leave BaseURI unchanged.
                default:
                    break;
            }
        }
    }

}
