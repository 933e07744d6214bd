/*
 * Declares the delegate types behind the plug-in events and copy callbacks: getting and setting
 * service information by name, JSON parameter updates, and upload start, progress, finish and item
 * selection.
 */
using System;
using System.Collections.Generic;

namespace Days.LrdPlugIn
{
	public delegate string GetServiceInfomationHandler(string Name);
	public delegate void SetServiceInfomationHandler(string Name, string context);

    public delegate void UpdateParameterHandler(string json);

    public delegate void Upload_StartedHandler(string name);
	/// <summary>
	/// Because bCancel is a ref parameter, a handler can send a cancel flag back to the code that
	/// raised the event.
	/// </summary>
	public delegate void Upload_ProgressChangedHandler(UInt64 bytesent, UInt64 bytotal, ref bool bCancel);
	public delegate void Upload_UploadfinishedHandler(string context);
	public delegate void Upload_SelectedItemHander(string uri);
	/// <summary>
	/// These match the LrdMediaCopy signatures of ILrdMediaCopySingle and ILrdMediaCopyMulti.
	/// </summary>
	public delegate bool LrdMediaCopySingleDelegate(string srcUri, string destUri, string name, out System.Collections.Generic.List<string> reuslt);
	public delegate bool LrdMediaCopyMultiDelegate(string srcUri, string srcRoot, string destUri, string name, out System.Collections.Generic.List<string> reuslt);
}
