// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.Commands.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // A second RoationPreview: the build keeps MainWindow.Closing.cs's, which reads the registered RoationPreviewProperty.
		public double RoationPreview
		{
			get;
			set;
		}
    }
}
