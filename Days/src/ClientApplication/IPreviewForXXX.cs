namespace Days.ClientApplication
{
    /// <summary>A page that previews one asset; it shows a loading circle while the asset loads.</summary>
    public interface IPreviewForXXX
    {
        bool StartLoadingCircle();
        bool EndLoadingCircle();
    }
}
