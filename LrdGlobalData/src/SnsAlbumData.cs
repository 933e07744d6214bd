using System.Collections.Generic;

namespace Days.LrdGlobalDataName
{
    /// <summary>Settings, upload accounts (GD[LrdGlobalConst.SnsAlbumPage]).</summary>
    public class SnsAlbumPageDlg
    {
        public List<SnsAlbumData> lsSnsAlbum = new List<SnsAlbumData>();
    }

    /// <summary>
    /// One upload account: the plug-in's service Name, the account's ID and DisplayName, its
    /// Token (encrypted by the caller), the upload parameters (Context, UploadContext) and
    /// whether a comment goes with the upload.
    /// </summary>
    public class SnsAlbumData
    {
        public string ID;
        public string Name;
        public string DisplayName;
        public string Token;
        public string Context;
        public string UploadContext;
        public bool bComment;
    }
}
