namespace Days
{
    /// <summary>The pages of the settings window.</summary>
    public enum PageType
    {
        Generic,
        View,
        Import,
        Tag,
        SnsAlbum,
        Performance,
    }
}
