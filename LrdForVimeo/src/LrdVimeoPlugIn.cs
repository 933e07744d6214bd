using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Days.LrdConstant;
using Days.LrdPlugIn;
using Properties = LrdForVimeo.Properties;

namespace LrdForVimeoAPI
{
    /// <summary>
    /// The uploader handler that Days.LrdPlugIn lists and the host creates: it keeps what the host sets
    /// (preset, file, thumbnail, comment, duration) and hands the upload to LrdVimeoUploader.
    /// It has the members of ILrdPlugInInterface and ILrdPlugInUploader under their names, as the
    /// host calls them through dynamic and reflection, but does not declare those two interfaces:
    /// their ImageSource/BitmapSource signatures would make loading this type need WPF, so the
    /// plug-in could not be listed where WPF is absent. For the same reason GetPlugInIconSource
    /// is typed object.
    /// </summary>
    public class LrdVimeoPlugIn : ILrdHostInterface
    {
        public const string PlugInName = "Vimeo";

        public event GetServiceInfomationHandler GetServiceInformation;
        public event SetServiceInfomationHandler SetServiceInformation;
        public event UpdateParameterHandler UpdateParameter;
        public event Upload_StartedHandler Upload_Started;
        public event Upload_ProgressChangedHandler Upload_ProgressChanged;
        public event Upload_UploadfinishedHandler Upload_Uploadfinished;
        public event Upload_SelectedItemHander Upload_SelectedItem;

        private string settingName = string.Empty;
        private string presetId = string.Empty;
        private string videoName = string.Empty;
        private BitmapSource thumbnail;
        private string comment = string.Empty;
        private string duration = string.Empty;
        private LrdVimeoUploader control;

        public string GetValidPlugIn() { return "Days Plugin"; }
        public string GetPlugInName() { return PlugInName; }
        public string GetPlugInMatchedName() { return PlugInName; }
        public int GetPlugInType() { return (int)LrdPlugInType.UpLoader; }
        public string GetPlugInDescription() { return "Uploads a video to Vimeo"; }
        /// <summary>The plug-in has no icon image.</summary>
        public object GetPlugInIconSource() { return null; }
        public string GetPlugInVenderName() { return "Vimeo"; }
        public string GetPlugInVersionInfo() { return "1.0.0.0"; }
        /// <summary>One video file per upload.</summary>
        public long GetCapabilities() { return (long)(LrdPlugInCapability.UploadVideo | LrdPlugInCapability.SingleFileUpload); }

        public bool Entry(string name, CultureInfo culture)
        {
            if (name != null)
                settingName = name;
            Properties.Resources.Culture = culture;
            return true;
        }

        public void SetUsedServicePreset(string id) { presetId = id; }

        /// <summary>Takes the first path of the host's list.</summary>
        public bool SetUploadFileName(object videoName)
        {
            List<string> list = videoName as List<string>;
            if (list == null || list.Count == 0)
                return false;
            this.videoName = list[0];
            return true;
        }

        public bool SetThumbnail(BitmapSource Bitmap) { thumbnail = Bitmap; return true; }
        public bool SetComment(string com) { comment = com; return true; }
        public bool SetDuration(string duration) { this.duration = duration; return true; }

        /// <summary>The upload dialog, with the host's handlers on its events; json is the stored upload context.</summary>
        public object GetControl(string json)
        {
            control = new LrdVimeoUploader(presetId, settingName, videoName, thumbnail, comment, duration, json ?? string.Empty);
            control.GetServiceInformation += GetServiceInformation;
            control.SetServiceInformation += SetServiceInformation;
            control.UpdateParameter += UpdateParameter;
            control.Upload_Started += Upload_Started;
            control.Upload_ProgressChanged += Upload_ProgressChanged;
            control.Upload_Uploadfinished += Upload_Uploadfinished;
            return control;
        }

        /// <summary>The account needs no settings: the sign-in is made at the first upload.</summary>
        public object GetSettingControl(string json) { return new UserControl(); }

        public string GetServiceName() { return PlugInName; }

        /// <summary>No user is known before the first upload signs in.</summary>
        public string GetUserID() { return string.Empty; }

        public void Execute() { control.Execute(); }
    }
}
