// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from Mainwindow.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // EnumRemoveFromList that removes as it yields: its only callers (MainWindow.18.xaml.cs) pass the result to GD.PL.RemoveRange, which removes by itself; the build keeps 18's copy.
        /// <summary>
        /// 退避リストから、各Viewのコレクションを削除していく
        /// </summary>
        /// <param name="list">LrdAssetIDのリスト</param>
        private IEnumerable<ImageFile> EnumRemoveFromList(List<LrdAssetID> list)
        {
            foreach (LrdAssetID assetid in list)
            {
                ImageFile removeitem;
                // Only assets that GD.PL actually removed are yielded; IDs not present are skipped
                // silently. Nothing is removed until the caller enumerates the sequence, because
                // the method is an iterator.
                bool bret = GD.PL.Remove(assetid, out removeitem);
                if (bret)
                {
                    yield return removeitem;
                }
            }
        }
    }
}
