// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.6.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // _RegisterEndProcCount: the same field is built from MainWindow.17.xaml.cs with the other statics.
        static int _RegisterEndProcCount = 0;
    }
}
