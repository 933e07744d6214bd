/*
 * Exports one album's displayable clips as an xmeml (version 5) XML document. DoExport asks for a
 * save path, a copy-all option and an output frame rate. It then either writes the XML at once or
 * queues a copy task, whose completion handler CopyEndForXml maps original file paths to copied
 * ones and then writes the XML. The chosen path, frame-rate label and copy flag are kept in fields
 * between these steps, and OutPutXMLFile reads them from there. Path helpers turn mapped network
 * drives into UNC paths and turn paths into file URLs for the document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Net;
using System.Xml;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.QueuedCommand;
using LrdCoreDotNet;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;

namespace Days.ClientApplication
{
    /// <summary>
    /// An instance serves one export: OutPutXMLFile disposes the album ID it was built with,
    /// whatever the outcome.
    /// </summary>
    internal class LrdFcpXmlExport
    {
        /// <summary>
        /// Global data giving access to the content database (DB) and, under
        /// LrdGlobalConst.CopyQueue, to the operation task that copy jobs are queued on.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// Starts as the constructor's value, which only pre-checks the dialog checkbox; after the
        /// dialog it holds the user's choice. It decides whether createCopyAssetList returns any
        /// IDs and whether OutPutXMLFile looks paths up in the copy map.
        /// </summary>
        private bool bAllCopy;

        /// <summary>
        /// A fresh LrdAlbumID built from the caller's id value, so the object disposed at the end
        /// of OutPutXMLFile is this one and not the caller's.
        /// </summary>
        private LrdAlbumID ExportedCatalgId;

        /// <summary>
        /// Label of the chosen frame rate, set by DoExport and matched against the resource labels
        /// in GetTypeTimebase.
        /// </summary>
        private string comboSelection = string.Empty;

        /// <summary>
        /// Save path from the dialog, already passed through GetNetworkPath; OutPutXMLFile saves
        /// the document here.
        /// </summary>
        private string stored_path = string.Empty;

        internal LrdFcpXmlExport(LrdAlbumID id, bool bCopy)
        {
            this.bAllCopy = bCopy;
            this.ExportedCatalgId = new LrdAlbumID(id.id);
        }

        /// <summary>
        /// Returns false instead of throwing for null or for strings Uri cannot parse as absolute,
        /// such as relative paths; an absolute local path like C:\a.xml parses but is not UNC.
        /// </summary>
        private bool IsUnc(string path)
        {
            try
            {
                return (new System.Uri(path)).IsUnc;
            }
            catch (System.ArgumentNullException)
            {
            }
            catch (System.UriFormatException)
            {
            }
            return false;
        }

        /// <summary>
        /// UNC paths are tested first and reported as Network; otherwise DriveInfo decides, so a
        /// mapped drive letter comes back as Network too, which GetRootPath and GetNetworkPath
        /// detect together with !IsUnc. Null or a path DriveInfo rejects gives Unknown.
        /// </summary>
        private System.IO.DriveType GetDriveType(string path)
        {
            if (path == null)
            {
                return System.IO.DriveType.Unknown;
            }
            if (this.IsUnc(path))
            {
                return System.IO.DriveType.Network;
            }
            try
            {
                return new System.IO.DriveInfo(path).DriveType;
            }
            catch (System.ArgumentNullException)
            {
            }
            catch (System.ArgumentException)
            {
            }
            return System.IO.DriveType.Unknown;
        }

        /// <summary>
        /// Returns the containing folder's full path, or the full path itself when FileInfo has no
        /// parent folder, as for a drive root like C:\.
        /// </summary>
        private string GetDirectory(string path)
        {
            System.IO.FileInfo fi = new System.IO.FileInfo(path);
            if (fi.Directory == null) return fi.FullName;

            return fi.Directory.FullName;
        }

        /// <summary>
        /// For a mapped network drive, returns the share behind the drive letter, such as
        /// \\server\share, taken from the WMI ProviderName. For any other path it returns the drive
        /// root, or the full path when there is no parent folder.
        /// </summary>
        private string GetRootPath(string path)
        {
            //ルートパス
            string RootPath = string.Empty;

            //ドライブ情報をFileInfoで取得
            System.IO.FileInfo fi = new System.IO.FileInfo(path);
            //ルートパスの指定
            if (fi.Directory == null)
            {
                RootPath = fi.FullName;
            }
            else
            {
                RootPath = fi.Directory.Root.FullName;
            }

            //ネットワークドライブ
            if (this.GetDriveType(path) == System.IO.DriveType.Network &&
                !this.IsUnc(path))
            {
                //WMIを使ってネットワークドライブ名取得
                System.Management.ManagementObject net = new ManagementObject();
                // The WMI object path uses the first two characters as the drive name, e.g.
                // Win32_LogicalDisk='Z:' for Z:\proj\a.xml.
                net.Path = new System.Management.ManagementPath(
                    string.Format("Win32_LogicalDisk='{0}'", path.Substring(0, 2)));

                //UNCパス取得
                RootPath = System.Convert.ToString(net["ProviderName"]);
                //リソースを解放
                net.Dispose();
            }

            return RootPath;
        }

        /// <summary>
        /// For a path that resolves to UNC, the host is the text between the leading \\ and the
        /// next backslash, e.g. \\server\share\a.xml gives server; when there is no further
        /// backslash the whole remainder is used.
        /// </summary>
        private string GetMachineName(string path)
        {
            //マシン名
            string MachineName = string.Empty;

            //ネットワーク上のファイル絶対パスのルートを取得
            string UncPath = this.GetNetworkPath(path);
            //ルートパスを取得
            if (this.IsUnc(UncPath))
            {
                //ルートパスを取得
                //「\\」の次に「\」がある位置を取得
                int index = UncPath.IndexOf(@"\", 2);
                //ルートパスの取得
                if (index != -1) UncPath = UncPath.Substring(0, index);
                //マシン名取得(「\\」を削る)
                MachineName = UncPath.Substring(2);
            }
            else
            {
                // Any path that does not resolve to UNC, local or unparseable, is attributed to
                // the local host name.
                MachineName = Dns.GetHostName();
            }

            return MachineName;
        }

        /// <summary>
        /// Only a mapped-drive path is rewritten; UNC, local and unknown paths are returned
        /// unchanged.
        /// </summary>
        private string GetNetworkPath(string path)
        {
            //ネットワークドライブの絶対パスを返す

            //ネットワークドライブの場合
            if (this.GetDriveType(path) == System.IO.DriveType.Network &&
                !this.IsUnc(path))
            {
                // The first three characters (letter, colon, separator) are replaced by the share,
                // e.g. Z:\proj\a.xml with Z: mapped to \\server\share becomes
                // \\server\share\proj\a.xml.
                return this.GetRootPath(path) + System.IO.Path.DirectorySeparatorChar + path.Substring(3);
            }

            return path;
        }

        /// <summary>
        /// Returns true only when the XML was written right here. A cancelled dialog, a null album
        /// ID or a queued copy all return false; when a copy is queued, CopyEndForXml writes the
        /// XML once the copy ends.
        /// </summary>
        internal bool DoExport()
        {
            bool rtn = false;
            List<LrdAssetID> assetList = new List<LrdAssetID>();


            if (this.ExportedCatalgId == null) return false;  // IDがnullの場合

            // The save dialog and the album are held only for this method; the fields set inside
            // carry the choices on to OutPutXMLFile.
            using (CommonSaveFileDialog dialogEx = new CommonSaveFileDialog())
            {
                using (ILrdAssetAlbum lrdAssetAlbum = this.GD.DB.GetAlbum(this.ExportedCatalgId))
                {
                    string catalogname = lrdAssetAlbum.GetName();
                    // The album name, with characters not valid in file names removed, becomes the
                    // suggested file name.
                    catalogname = LrdGUIHelper.RemoveInvalidFileNameChars(catalogname);

                    //すべてのクリップをコピーをする場合
                    CommonFileDialogCheckBox copychk = new CommonFileDialogCheckBox(Properties.Resources.RES_v03_strCopyAllclip);
                    // The constructor flag only sets the initial tick; the user's final choice is
                    // read back after the dialog closes.
                    if (this.bAllCopy) copychk.IsChecked = true;

                    //出力フレームレート選択コンボボックス
                    CommonFileDialogLabel label = new CommonFileDialogLabel();
                    label.Text = Properties.Resources.RES_v03_strOutputFramerate;

                    CommonFileDialogComboBox combobox = new CommonFileDialogComboBox();

                    // Combo items are added in this order, so combobox.SelectedIndex indexes
                    // straight into this array when the choice is read back; GetTypeTimebase
                    // compares against these same labels.
                    string[] FRs = { Properties.Resources.RES_v03_FrameRate_2398p,
                                     Properties.Resources.RES_v03_FrameRate_24p,
                                     Properties.Resources.RES_v03_FrameRate_25p,
                                     Properties.Resources.RES_v03_FrameRate_2997p,
                                     Properties.Resources.RES_v03_FrameRate_30p,
                                     Properties.Resources.RES_v03_FrameRate_50i,
                                     Properties.Resources.RES_v03_FrameRate_50p,
                                     Properties.Resources.RES_v03_FrameRate_5994i,
                                     Properties.Resources.RES_v03_FrameRate_5994p,
                                     Properties.Resources.RES_v03_FrameRate_60p };
                    foreach (string st in FRs)
                    {
                        combobox.Items.Add(new CommonFileDialogComboBoxItem(st));
                    }

                    // Preselects the first label as the default frame rate.
                    combobox.SelectedIndex = 0;

                    //ダイアログにコントロール追加
                    dialogEx.Controls.Add(copychk);
                    dialogEx.Controls.Add(label);
                    dialogEx.Controls.Add(combobox);

                    //ファイル選択ダイアログの設定
                    dialogEx.EnsureReadOnly = false;
                    dialogEx.RestoreDirectory = true;
                    dialogEx.DefaultFileName = catalogname;
                    // With the default extension set, a name typed without one is saved as .xml.
                    dialogEx.DefaultExtension = "xml";
                    dialogEx.Filters.Add(new CommonFileDialogFilter("FCP7 XML File", "*.xml"));

                    //ファイル保存画面
                    if (dialogEx.ShowDialog() == CommonFileDialogResult.Ok)
                    {
                        //入力されたファイル名
                        // ゴミが残らないようにダイアログの結果と同じ場所を取得
                        string result = GetNetworkPath(dialogEx.FileName);

                        //すべてのクリップをコピーをする場合
                        this.bAllCopy = copychk.IsChecked;

                        string foldername = string.Empty;
                        //ファイルコピー
                        assetList = this.createCopyAssetList();
                        // A non-empty list means copy-all was ticked and the album has displayable
                        // clips; the copies go to the folder of the chosen XML file.
                        if (assetList.Count > 0)
                        {
                            foldername = GetDirectory(result);

                            //ファイルコピー
                            GarsavelFileCopyClass assets = new GarsavelFileCopyClass(Properties.Resources.RES_strCopy, this.GD.DB, null);
                            //コピー先
                            assets.SetStoreFolder(foldername);
                            //コピー終了ハンドラ追加
                            assets.UIEnd += new UIEndHander(this.CopyEndForXml);

                            // The copy runs through the shared operation task, and its UIEnd
                            // handler, not this method, writes the XML for this export.
                            LrdOperationTask OpTask = this.GD[LrdGlobalConst.CopyQueue] as LrdOperationTask;
                            OpTask.addOperation(assets, assetList.ToArray());
                        }
                        //選択された値
                        comboSelection = FRs[combobox.SelectedIndex];
                        // Both fields are what OutPutXMLFile reads, whether it is called just
                        // below or from the copy handler.
                        stored_path = result;
                        //コピーするクリップがない場合
                        if (assetList.Count == 0)
                        {
                            // Nothing to copy, so the XML is written now with a null map and each
                            // file is referenced at its original, UNC-converted location.
                            rtn = this.OutPutXMLFile(null);
                        }
                    }
                }
            }
            return rtn;
        }

        /// <summary>
        /// Runs when the copy task ends. For each copied item it opens the copied media (GetToURI)
        /// and the original media (GetFromURI), then records each original file path with its
        /// copied path. It then writes the XML with that map.
        /// </summary>
        private void CopyEndForXml(object sender, System.EventArgs e)
        {
            if (sender == null) return;

            ILrdCopyExecuteResult result = sender as ILrdCopyExecuteResult;
            ulong nCount = result.GetNumberOfFile();

            Dictionary<string, string> fileList = new Dictionary<string, string>();
            for (uint i = 0; i < nCount; i++)
            {
                string backup = result.GetToURI(i);
                using (ILrdMediaAsset backupmedia = LrdMediaSourceResolver.CreateSource(backup))
                {
                    // An item whose copy cannot be resolved as media adds no entries, so its files
                    // later get an empty pathurl.
                    if (backupmedia == null) continue;
                    using (ILrdMediaSource backupsource = backupmedia.Open())
                    using (ILrdAssetFileInfoVector basevec = backupsource.GetAssetFileInfo())
                    {
                        using (ILrdMediaAsset basemedia = LrdMediaSourceResolver.CreateSource(result.GetFromURI(i)))
                        using (ILrdMediaSource basesource = basemedia.Open())
                        using (ILrdAssetFileInfoVector vector = basesource.GetAssetFileInfo())
                        {
                            // j walks the original-side vector in step with the copied-side
                            // basevec, so files are paired by position; this relies on both sides
                            // listing the same files in the same order.
                            int j = 0;
                            foreach (ILrdAssetFileInfo info in basevec)
                            {
                                ILrdAssetFileInfo dest = vector[j];
                                // The key is the original path (dest comes from the original-side
                                // vector), because OutPutXMLFile looks files up by the asset's own
                                // path; the value is the copied path.
                                fileList.Add(dest.GetPath(), info.GetPath());
                                j++;
                            }
                        }
                    }
                }
            }
            this.OutPutXMLFile(fileList);
        }

        ///<summary>
        ///FCP用XMLファイル出力用クリップをコピーするリストを作る
        ///</summary>
        public List<LrdAssetID> createCopyAssetList()
        {
            // Returns the ID of each displayable asset in the album when bAllCopy is set, and an
            // empty list otherwise, which DoExport takes as "write the XML now".
            List<LrdAssetID> AssetList = new List<LrdAssetID>();
            using (ILrdAssetAlbum lrdAssetAlbum = this.GD.DB.GetAlbum(this.ExportedCatalgId))
            {
                //アルバムID検索条件（カタログ毎）
                ILrdAssetCriteria criteria = null;
                try
                {
                    using (ILrdAssetCriteriaCreator assetcriteria = this.GD.DB.GetAssetCriteriaCreator())
                    using (ILrdAssetCriteria parentCriteria = assetcriteria.AlbumID(this.ExportedCatalgId))
                    using (ILrdAssetCriteria nonDispCriteria = MainWindow.ChangeNonDispCriteria(false))
                    {
                        // The combined criterion (this album AND the condition from
                        // ChangeNonDispCriteria(false)) outlives the using block, so the finally
                        // below disposes it.
                        criteria = assetcriteria.And(parentCriteria, nonDispCriteria);
                    }

                    // 指定アルバムからアセットID一覧（裏に移行中含まず）取得
                    using (ILrdAssetIDVector idList = this.GD.DB.GetAssetIDs(criteria, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY))
                    {
                        foreach (LrdAssetID Id in idList)
                        {
                            // With copy-all off the loop still runs but adds nothing.
                            if (bAllCopy == true)
                            {
                                //すべてのクリップをコピーをする場合
                                AssetList.Add(new LrdAssetID(Id.id));
                            }
                        }
                    }
                }
                finally
                {
                    //後始末
                    if (criteria != null) criteria.Dispose();
                }
            }

            return AssetList;
        }

        /// <summary>
        /// Builds the tree xmeml &gt; project &gt; bin named after the album &gt; one clip for each
        /// asset file. Each clip holds media, audio or video, track and clipitem with file and
        /// sourcetrack, and the tree is saved to stored_path. outList maps original paths to copied
        /// paths, or is null when nothing was copied. Returns true only after Save; the caught
        /// exception types return false, and an IOException also shows a save error.
        /// </summary>
        private bool OutPutXMLFile(Dictionary<string, string> outList)
        {
            string result = stored_path;
            //ドライブの種類取得
            DriveType driveType = this.GetDriveType(result);
            //ネットワークの場合、ルートパスを取得
            string rootPath = this.GetRootPath(result);
            //ディレクトリを取得
            string ddir = this.GetDirectory(result);
            //マシン名取得
            string machine = this.GetMachineName(result);
            //すべてのクリップをコピーをする場合
            bool CopyAllClip = bAllCopy;
            // The frame-rate label from the dialog; GetTypeTimebase turns it into the ntsc flag
            // and timebase written for each clip.
            string ComboSelection = comboSelection;
            bool Success = false;

            try
            {
                #region XML出力
                XmlDocument xmldoc = new XmlDocument();
                XmlDeclaration xmldcl;

                xmldcl = xmldoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                // Order of appends gives: declaration, then <!DOCTYPE xmeml>, then the root
                // element.
                xmldoc.AppendChild(xmldcl);

                XmlDocumentType doc_type = xmldoc.CreateDocumentType("xmeml", null, null, null);
                xmldoc.AppendChild(doc_type);

                //最初のタグ<xmeml version="5">を生成
                XmlElement RootElement = xmldoc.CreateElement("xmeml");
                RootElement.SetAttribute("version", "5");
                XmlNode root = xmldoc.AppendChild(RootElement);
                //<project>を生成
                XmlElement prj = xmldoc.CreateElement("project");
                XmlNode prjnode = root.AppendChild(prj);
                // The project gets a fixed name; the bin below carries the album's own name.
                SetName(prjnode, "CYLAREX Browser Catalog", xmldoc);
                XmlNode pr_child = SetChildrenTag(prjnode, xmldoc);
                //<bin>を生成
                XmlElement cln1 = xmldoc.CreateElement("bin");
                int cid = 1;

                //アルバム名
                using (ILrdAssetAlbum lrdAssetAlbum = this.GD.DB.GetAlbum(this.ExportedCatalgId))
                {
                    string catalogname = lrdAssetAlbum.GetName();

                    // The bin sits in the project's children node, and each clip goes into the
                    // bin's children node (And).
                    XmlNode byNode = pr_child.AppendChild(cln1);
                    SetName(byNode, catalogname, xmldoc);
                    XmlNode And = SetChildrenTag(byNode, xmldoc);
                    #region クリップ抽出条件の生成
                    //アルバムID検索条件（カタログ毎）
                    ILrdAssetCriteria criteria = null;
                    // The criterion is built the same way as in createCopyAssetList, so the clips
                    // listed follow the same album-and-displayable rule as the copy list.
                    using (ILrdAssetCriteriaCreator assetcriteria = this.GD.DB.GetAssetCriteriaCreator())
                    using (ILrdAssetCriteria parentCriteria = assetcriteria.AlbumID(this.ExportedCatalgId))
                    using (ILrdAssetCriteria nonDispCriteria = MainWindow.ChangeNonDispCriteria(false))
                    {
                        criteria = assetcriteria.And(parentCriteria, nonDispCriteria);
                    }
                    #endregion クリップ抽出条件の生成

                    // Asset names already used for clipitems; only the keys matter.
                    Dictionary<string, string> file_exist = new Dictionary<string, string>();
                    // 指定アルバムからアセットID一覧（裏に移行中含まず）取得
                    using (ILrdAssetIDVector idList = this.GD.DB.GetAssetIDs(criteria, ILrdContentDB.AssetStateFilter.AI_FILTER_DISP_ONLY))
                    {
                        foreach (LrdAssetID Id in idList)
                        {
                            #region クリップ情報取得
                            // アセットリーダー取得
                            ILrdAssetReader lrdAssetReader = this.GD.DB.GetAssetReader(Id);
                            // Reader, asset and frame rate are each released in their own finally,
                            // in reverse order of acquisition, even when a file iteration throws.
                            try
                            {
                                // アセット情報取得
                                ILrdAsset lrdAsset = this.GD.DB.GetAsset(Id);
                                try
                                {
                                    //タイムベース計算
                                    CtsFraction rate = lrdAssetReader.GetFrameRate();
                                    try
                                    {
                                        //クリップの種類
                                        LrdAssetType cType = lrdAssetReader.GetAssetType();

                                        //ファイルパスの取得
                                        ILrdAssetFileInfoVector AssetFileInfoList = lrdAsset.GetAssetFileInfo();
                                        // An asset can have several files; each one gets its own
                                        // clip entry.
                                        foreach (ILrdAssetFileInfo info in AssetFileInfoList)
                                        {
                                            //ファイルパスの取得
                                            string path = info.GetPath();
                                            FileInfo fi = new FileInfo(path);
                                            //拡張子を除いたファイル名取得
                                            string filename = fi.Name;
                                            // extension receives the file name without its
                                            // extension: for A001.MXF, Name has length 8 and
                                            // Extension .MXF length 4, so Remove(4, 4) leaves
                                            // A001. This value becomes the clip id, clip name and
                                            // masterclipid.
                                            string extension = filename.Remove(filename.Length - fi.Extension.Length, fi.Extension.Length);

                                            CtsField field = lrdAssetReader.GetFieldOrder();

                                            //入力された値
                                            var TimeBase = GetTypeTimebase(rate, ComboSelection, field, cType);
                                            // Item3 is the exact frames per second, used only to
                                            // convert audio length; Item2 is the integer timebase
                                            // written to the XML.
                                            double timebase = TimeBase.Item3;
                                            // Default length is the timebase plus one, e.g. 31 at
                                            // 30. This value stays for images, for non-NORMAL
                                            // clips and whenever no video or audio info is found.
                                            int iduration = TimeBase.Item2 + 1;

                                            // Only non-image assets of clip type NORMAL are opened
                                            // to measure their real length.
                                            if (cType != LrdAssetType.Image && lrdAssetReader.GetClipType() == LrdClipType.NORMAL)
                                            {
                                                using (ILrdMediaAsset movie = LrdMediaSourceResolver.CreateSource(DaysCore.ConvertFilePathToURI(path)))
                                                {
                                                    // continue skips the rest of this file's iteration,
                                                    // so a file whose media cannot be resolved or opened
                                                    // gets no clip in the XML.
                                                    if (movie == null) continue;

                                                    using (ILrdMediaSource source = movie.Open())
                                                    {
                                                        if (source == null) continue;

                                                        // Types other than Video and AUDIO keep the default
                                                        // length.
                                                        switch (cType)
                                                        {
                                                            case LrdAssetType.Video:
                                                                {
                                                                    using (ICtsVideoInfo info2 = source.GetVideoInfo())
                                                                    {
                                                                        if (info2 != null)
                                                                        {
                                                                            // Video length is the media's total frame count.
                                                                            int nComponet = info2.GetTotalFrames();
                                                                            //クリップ長さ
                                                                            iduration = nComponet;
                                                                        }
                                                                    }
                                                                }
                                                                break;
                                                            case LrdAssetType.AUDIO:
                                                                {
                                                                    using (ICtsAudioInfo audioInfo = source.GetAudioInfo())
                                                                    {
                                                                        if (audioInfo != null)
                                                                        {
                                                                            // Audio length in frames is seconds times frame
                                                                            // rate, rounded up. For example, 100000 samples at
                                                                            // 48000 per second is about 2.0833 s, and times
                                                                            // 29.97 that is about 62.44. The cast gives 62,
                                                                            // which differs, so 63 is used.
                                                                            double aduration = (double)audioInfo.GetTotalSamples()
                                                                                               / (double)audioInfo.GetSamplesPerSec()
                                                                                               * timebase;
                                                                            int cduration = (int)aduration;
                                                                            //クリップ長さ
                                                                            if (aduration == cduration)
                                                                            {
                                                                                // An exact whole number of frames is kept as is.
                                                                                iduration = cduration;
                                                                            }
                                                                            else
                                                                            {
                                                                                iduration = (cduration + 1);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                break;
                                                            default:
                                                                break;
                                                        }
                                                    }
                                                }
                                            }
                                            //masterclipを生成
                                            XmlNode mcNode = this.SetClipInfo(And, id: extension, name: extension, ntsc: TimeBase.Item1,
                                                                              timebase: TimeBase.Item2, duration: iduration, doc: xmldoc);
                                            //mediaを生成
                                            XmlElement media = xmldoc.CreateElement("media");
                                            // Audio assets go under <audio> and every other type,
                                            // images included, under <video>; the mediatype
                                            // written at the end follows the same split.
                                            XmlNode mediaNode = mcNode.AppendChild(media);
                                            //audio/videoを生成
                                            XmlNode counts = null;
                                            //audio
                                            if (cType == LrdAssetType.AUDIO)
                                            {
                                                XmlElement elementVideo = xmldoc.CreateElement("audio");
                                                counts = mediaNode.AppendChild(elementVideo);
                                            }
                                            else
                                            {
                                                XmlElement elementVideo = xmldoc.CreateElement("video");
                                                counts = mediaNode.AppendChild(elementVideo);
                                            }

                                            //trackを生成
                                            XmlElement track = xmldoc.CreateElement("track");
                                            XmlNode trackNode = counts.AppendChild(track);
                                            //clipitemを生成
                                            XmlElement Clipitem = xmldoc.CreateElement("clipitem");
                                            XmlNode clipitemNode = trackNode.AppendChild(Clipitem);
                                            // The first use of an asset name keeps it; later files
                                            // with a name already in file_exist fall back to the
                                            // base file name.
                                            string filnm = lrdAssetReader.GetName();

                                            if (file_exist.ContainsKey(filnm))
                                            {
                                                filnm = extension;
                                            }
                                            // in is 0 and out is the clip length, so the item
                                            // spans the whole clip.
                                            SetClipItemInfo(clipitemNode, id: extension, name: filnm, iinpos: 0, outpos: iduration, doc: xmldoc);
                                            file_exist[filnm] = "0";

                                            string store_path = string.Empty;
                                            string relative_path = string.Empty;
                                            //出力リスト
                                            if (CopyAllClip == true && outList != null)
                                            {
                                                // Only with copy-all and a map: a file missing from
                                                // the map keeps an empty store_path, which
                                                // MakePathurl turns into an empty pathurl.
                                                if (outList.ContainsKey(path))
                                                {
                                                    store_path = outList[path];

                                                    // 相対パスが取れれば、相対パスも一緒にXMLに書き込む。
                                                    if (store_path.StartsWith(ddir, true, null))
                                                    {
                                                        // The prefix test ignores case. As an example, with
                                                        // ddir D:\out and store_path D:\out\clips\a.mov,
                                                        // removing ddir leaves \clips\a.mov. Trimming the
                                                        // separators gives clips\a.mov, and adding the
                                                        // prefix gives ./clips\a.mov, which MakePathurl
                                                        // turns into ./clips/a.mov.
                                                        char[] sep = { Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar };
                                                        relative_path = store_path.Remove(0, ddir.Length);
                                                        relative_path = relative_path.TrimStart(sep); // 先頭の「\\」を削除
                                                        relative_path = relative_path.Insert(0, @"./");
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Otherwise the file is referenced where it is, with
                                                // a mapped-drive path rewritten to its UNC form.
                                                store_path = this.GetNetworkPath(path);
                                            }

                                            // The file element's id keeps the extension (filename)
                                            // while its name (extension) omits it.
                                            SetFileInfo(clipitemNode, id: filename, fname: extension,
                                                        uri: store_path, ntsc: TimeBase.Item1,
                                                        timebase: TimeBase.Item2, duration: iduration, doc: xmldoc, relative_path: relative_path);

                                            XmlElement stElement = xmldoc.CreateElement("sourcetrack");
                                            XmlNode stNode = clipitemNode.AppendChild(stElement);

                                            //mediatype
                                            XmlNode cliptype = xmldoc.CreateNode(XmlNodeType.Element, "mediatype", "");

                                            // mediatype repeats the audio/video choice made for
                                            // the media element above.
                                            if (cType == LrdAssetType.AUDIO)
                                            {
                                                cliptype.InnerText = "audio";
                                            }
                                            else
                                            {
                                                cliptype.InnerText = "video";
                                            }
                                            stNode.AppendChild(cliptype);
                                        }
                                        ++cid;
                                    }
                                    finally
                                    {
                                        // The frame rate is disposed first, then the asset, then
                                        // the reader.
                                        if (rate != null) rate.Dispose();
                                    }
                                }
                                finally
                                {
                                    if (lrdAsset != null) lrdAsset.Dispose();
                                }
                            }
                            finally
                            {
                                if (lrdAssetReader != null) lrdAssetReader.Dispose();
                            }
                            #endregion クリップ情報取得
                        }
                    }
                }

                //XMLを保存する
                xmldoc.Save(result);
                // Reached only when Save returns without throwing; the document exists only in
                // memory until this point.
                Success = true;
                #endregion XML出力
                return Success;
            }
            catch (ILrdCoreException)
            {
                // These exception types end the export with false and no message; the document is
                // not saved.
                return Success;
            }
            catch (UnauthorizedAccessException)
            {
                return Success;
            }
            catch (System.NullReferenceException)
            {
                return Success;
            }
            catch (ApplicationException)
            {
                return Success;
            }
            catch (IOException)
            {
                // Only I/O failures, such as a failed save to the chosen path, are reported to the
                // user.
                LrdCreateMessagebox.createMessagebox(LrdCreateMessage.FcpxmlSaveError, null);
                return Success;
            }
            finally
            {
                //メモリ解放
                if (this.ExportedCatalgId != null) this.ExportedCatalgId.Dispose();
            }
        }

        /// <summary>
        /// Returns (ntsc, integer timebase, exact frames per second) for the chosen label. The ntsc
        /// flag starts from the source rate: a denominator of 1001 leaves 1 after % 1000 and gives
        /// true, while 1000 gives false. A matching label then overrides all three values; an
        /// unmatched label keeps that flag with 30 and 30.0.
        /// </summary>
        private Tuple<bool, int, double> GetTypeTimebase(CtsFraction rate, string fr, CtsField field, LrdAssetType type)
        {
            bool ntsc = false;

            //NTSC判定
            if ((rate.nDenominator % 1000) > 0)
            {
                ntsc = true;
            }

            //ビデオタームベース判定
            //デフォルト
            double nSamplesPerSec = 30.0d;
            int nframe = 30;

            //入力された値により、timebaseを決定する(29.97, 30/NTSC)
            if (fr == Properties.Resources.RES_v03_FrameRate_2398p)
            {
                nframe = 24;
                nSamplesPerSec = 23.976;
                ntsc = true;
            }
            else if (fr == Properties.Resources.RES_v03_FrameRate_24p)
            {
                nframe = 24;
                nSamplesPerSec = 24.0;
                ntsc = false;
            }
            else if (fr == Properties.Resources.RES_v03_FrameRate_25p)
            {
                nframe = 25;
                nSamplesPerSec = 25.0;
                ntsc = false;
            }
            else if (fr == Properties.Resources.RES_v03_FrameRate_2997p)
            {
                nframe = 30;
                // 29.97002997002997 equals 30000/1001, the exact rate behind the integer timebase
                // 30.
                nSamplesPerSec = 29.97002997002997;
                ntsc = true;
            }
            else if (fr == Properties.Resources.RES_v03_FrameRate_30p)
            {
                nframe = 30;
                nSamplesPerSec = 30.0;
                ntsc = false;
            }
            else if (fr == Properties.Resources.RES_v03_FrameRate_50i)
            {
                // The interlaced label uses the frame rate, not the field rate, so 50i gives a
                // timebase of 25.
                nframe = 25;
                nSamplesPerSec = 25.0;
                ntsc = false;
            }
            else if (fr == Properties.Resources.RES_v03_FrameRate_50p)
            {
                nframe = 50;
                nSamplesPerSec = 50.0;
                ntsc = false;
            }
            else if (fr == Properties.Resources.RES_v03_FrameRate_5994i)
            {
                // Likewise 5994i gives timebase 30 with ntsc true, the same values as 2997p.
                nframe = 30;
                nSamplesPerSec = 29.97002997002997;
                ntsc = true;
            }
            else if (fr == Properties.Resources.RES_v03_FrameRate_5994p)
            {
                nframe = 60;
                nSamplesPerSec = 59.94005994005994;
                ntsc = true;
            }
            else if (fr == Properties.Resources.RES_v03_FrameRate_60p)
            {
                nframe = 60;
                nSamplesPerSec = 60.0;
                ntsc = false;
            }

            // The field order passed in does not affect the result.
            return new Tuple<bool, int, double>(ntsc, nframe, nSamplesPerSec);
        }

        private string MakePathurl(string path)
        {
            // Null or empty input gives an empty pathurl.
            if (string.IsNullOrEmpty(path)) return string.Empty;

            string uri;
            uri = path.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            DriveType type = this.GetDriveType(path);
            if (type != DriveType.Unknown)
            {
                if (type == DriveType.Network)
                {
                    uri = uri.Insert(0, "file:");
                }
                else
                {
                    uri = uri.Insert(0, "file://localhost/");
                }
            }
            // Percent-encodes characters such as spaces (a b.mov becomes a%20b.mov) while leaving
            // / and : as they are.
            uri = Uri.EscapeUriString(uri);
            return uri;
        }

        private XmlNode SetFileInfo(XmlNode parent, string id, string fname, string uri, bool ntsc, int timebase, int duration, XmlDocument doc, string relative_path)
        {
            XmlElement element = doc.CreateElement("file");
            element.SetAttribute("id", id);
            XmlNode fnode = parent.AppendChild(element);

            this.SetName(fnode, fname, doc);

            XmlElement urlelement = doc.CreateElement("pathurl");

            urlelement.InnerText = MakePathurl(uri);
            if (string.IsNullOrEmpty(relative_path) == false)
            {
                relative_path = MakePathurl(relative_path);
                urlelement.SetAttribute("relative", relative_path);
            }
            fnode.AppendChild(urlelement);

            XmlElement fileelement = doc.CreateElement("rate");
            XmlNode rateNode = fnode.AppendChild(fileelement);

            //ntsc
            XmlNode ntscNode = doc.CreateNode(XmlNodeType.Element, "ntsc", "");
            // bool.ToString writes True or False.
            ntscNode.InnerText = ntsc.ToString();
            rateNode.AppendChild(ntscNode);
            //timebase
            XmlNode tbNode = doc.CreateNode(XmlNodeType.Element, "timebase", "");
            tbNode.InnerText = timebase.ToString();
            rateNode.AppendChild(tbNode);
            //クリップの長さ
            XmlNode drNode = doc.CreateNode(XmlNodeType.Element, "duration", "");
            drNode.InnerText = duration.ToString();
            fnode.AppendChild(drNode);

            return fnode;
        }

        /// <summary>
        /// Writes name, in, out and masterclipid directly into the given clipitem; the node
        /// returned is the masterclipid element, not the clipitem.
        /// </summary>
        private XmlNode SetClipItemInfo(XmlNode parent, string id, string name, int iinpos, int outpos, XmlDocument doc)
        {
            this.SetName(parent, name, doc);
            //in point
            XmlNode inNode = doc.CreateNode(XmlNodeType.Element, "in", "");
            inNode.InnerText = iinpos.ToString();
            parent.AppendChild(inNode);
            //out point
            XmlNode outNode = doc.CreateNode(XmlNodeType.Element, "out", "");
            outNode.InnerText = outpos.ToString();
            parent.AppendChild(outNode);
            //clip id
            XmlNode idNode = doc.CreateNode(XmlNodeType.Element, "masterclipid", "");
            idNode.InnerText = id;
            XmlNode retNode = parent.AppendChild(idNode);

            return retNode;
        }

        /// <summary>
        /// Adds an empty children element for nested items and returns it, so callers append into
        /// it.
        /// </summary>
        private XmlNode SetChildrenTag(XmlNode parent, XmlDocument doc)
        {
            XmlElement element = doc.CreateElement("children");
            XmlNode newNode = parent.AppendChild(element);
            return newNode;
        }

        /// <summary>
        /// Appends a name element with the given text and returns that element.
        /// </summary>
        private XmlNode SetName(XmlNode parent, string name, XmlDocument doc)
        {
            //name
            XmlNode nameNode = doc.CreateNode(XmlNodeType.Element, "name", "");
            nameNode.InnerText = name;
            XmlNode retNode = parent.AppendChild(nameNode);
            
            return retNode;
        }

        /// <summary>
        /// Appends a clip with id attribute, name, rate, ismasterclip, masterclipid (set from name)
        /// and duration, and returns the clip node; ismasterclip is a fixed TRUE while ntsc comes
        /// out as True or False.
        /// </summary>
        private XmlNode SetClipInfo(XmlNode parent, string id, string name, bool ntsc, int timebase, int duration, XmlDocument doc)
        {
            XmlElement element = doc.CreateElement("clip");
            element.SetAttribute("id", id);
            XmlNode newNode = parent.AppendChild(element);

            this.SetName(newNode, name, doc);

            XmlElement rateelement = doc.CreateElement("rate");
            XmlNode rateNode = newNode.AppendChild(rateelement);
            //ntsc
            XmlNode ntscNode = doc.CreateNode(XmlNodeType.Element, "ntsc", "");
            ntscNode.InnerText = ntsc.ToString();
            rateNode.AppendChild(ntscNode);
            //timebase
            XmlNode tbNode = doc.CreateNode(XmlNodeType.Element, "timebase", "");
            tbNode.InnerText = timebase.ToString();
            rateNode.AppendChild(tbNode);

            //masterclip
            XmlNode mcNode = doc.CreateNode(XmlNodeType.Element, "ismasterclip", "");
            mcNode.InnerText = "TRUE";
            newNode.AppendChild(mcNode);

            //masterclipid
            XmlNode st2Node = doc.CreateNode(XmlNodeType.Element, "masterclipid", "");
            st2Node.InnerText = name;
            newNode.AppendChild(st2Node);

            //クリップの長さ
            XmlNode drNode = doc.CreateNode(XmlNodeType.Element, "duration", "");
            drNode.InnerText = duration.ToString();
            newNode.AppendChild(drNode);

            return newNode;
        }
    }
}
