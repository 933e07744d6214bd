// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.EndImport.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // _RegisterEndProcCount: the same field is built from MainWindow.Commands.cs with the other statics.
        static int _RegisterEndProcCount = 0;
    }
}
