/*
 * Defines the contracts between the host and its plug-ins. The host raises events to get and set
 * service information. Each plug-in describes itself through ILrdPlugInInterface. Separate
 * interfaces cover downloading, uploading, and copying media from one source or from many.
 * Uploaders report through events typed by the delegates in ILrdPlugInDelegate.cs.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Globalization;

namespace Days.LrdPlugIn
{
	public interface ILrdHostInterface
	{
		event GetServiceInfomationHandler GetServiceInformation;
		event SetServiceInfomationHandler SetServiceInformation;
	}

	public interface ILrdPlugInDownloader
	{
		bool Entry();
		bool retrieveAllFiles();
		bool GetMultimediaFile(string download_folder);
		string GetDestinationFolder();
    }

	public interface ILrdPlugInInterface
	{
		string GetValidPlugIn();
		string GetPlugInName();
		string GetPlugInMatchedName();
		int GetPlugInType();
		string GetPlugInDescription();
		/// <summary>
		/// The icon and thumbnail use WPF image types, so implementations depend on
		/// System.Windows.Media.
		/// </summary>
		ImageSource GetPlugInIconSource();
		string GetPlugInVenderName();
		string GetPlugInVersionInfo();
        long GetCapabilities();
    }

    public interface ILrdPlugInUploader
	{
        event UpdateParameterHandler UpdateParameter;
        event Upload_StartedHandler Upload_Started;
		event Upload_ProgressChangedHandler Upload_ProgressChanged;
		event Upload_UploadfinishedHandler Upload_Uploadfinished;
		event Upload_SelectedItemHander Upload_SelectedItem;


		bool Entry(string name, CultureInfo culture);
		/// <summary>
		/// Both calls take JSON and return object, so the caller must cast the result to the
		/// control type it expects.
		/// </summary>
		object GetControl(string json);
		object GetSettingControl(string json);
		string GetServiceName();
		string GetUserID();
		bool SetUploadFileName(object videoName);
		bool SetThumbnail(BitmapSource Bitmap);
		bool SetComment(string com);
		bool SetDuration(string duration);
		void Execute();
	}

	public interface ILrdMediaCopySingle
	{
		bool LrdMediaCopy(string srcUri, string destUri, string name, out System.Collections.Generic.List<string> reuslt);
	}

	public interface ILrdMediaCopyMulti
	{
		/// <summary>
		/// The multi-source form adds srcRoot next to srcUri. In both forms the implementation must
		/// assign the out list before it returns normally.
		/// </summary>
		bool LrdMediaCopy(string srcUri, string srcRoot, string destUri, string name, out System.Collections.Generic.List<string> reuslt);
	}

}
