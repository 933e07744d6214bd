/*
 * Copies a media asset from a source URI into a destination folder, then lists every file under
 * that folder, walking subfolders depth first.
 */
namespace Days.ClientApplication
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public class LrdPlugInDelegate
    {
        /// <summary> プラグイン用素材コピー </summary>
        public static bool LrdMediaCopy_FromPlugin(string srcUri, string srcRoot, string destUri, string name, out List<string> result)
        {
            // result is set before anything can fail, so callers get an empty list rather than
            // null when false is returned.
            result = new List<string>();
            try
            {
                var manager = LrdGlobalDataName.LrdGlobalData.GetInstance()[LrdConstant.LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;

                // Without a registered device manager nothing is copied and the result stays
                // empty.
                if (manager == null)
                {
                    return false;
                }


                // The source is disposed as soon as the copy has run, before the destination
                // folder is listed.
                using (var asset = LrdMediaSourceResolver.CreateSource(srcUri))
                {
                    var executer = DaysCore.GetMediaAssetCopyExecuter(asset, destUri);
                    executer.Execute();
                }

                var startDir = new DirectoryInfo(destUri);
                GetFiles(startDir, ref result);

                return true;

            }
            catch (System.ApplicationException)
            {
            }

            // Only ApplicationException is turned into false here; any other exception escapes to
            // the caller.
            return false;
        }


        private static void GetFiles(DirectoryInfo dir, ref List<string> result)
        {
            var files = dir.GetFiles();
            // A folder with no files of its own, including one that holds only subfolders, is
            // still listed as its path plus a trailing backslash, so empty folders appear in the
            // result.
            if (files.Count() == 0)
            {
                result.Add(dir.FullName + "\\");
            }
            else
            {
                foreach (var file in files)
                {
                    result.Add(file.FullName);
                }
            }
            var directories = dir.GetDirectories();
            foreach (var directory in directories)
            {
                GetFiles(directory, ref result);
            }
        }

    }
}
