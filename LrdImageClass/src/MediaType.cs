namespace Days.LrdImageItem
{
    /// <summary>
    /// What an item of a PhotoList shows: an asset of the content database (picture, movie,
    /// audio), a date header of the timeline, or a folder of a device.
    /// </summary>
    public enum MediaType
    {
        Null,
        Picture,
        Movie,
        Audio,
        Header_Date,
        Folder,
        Unknown,
        AnalyzeFailed,
        eDocumentType,
        LIBRARY,
    }
}
