// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.BulkImportSize.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // OnSystemFolderThreadEnd and SystemFolder_ThreadEnd: no caller; the end of another version's system folder thread (objCont exists nowhere).
        private void OnSystemFolderThreadEnd(System.Threading.CancellationToken token, bool flag)
        {
            SystemFolder_ThreadEnd(token, flag);
        }
    }
}
