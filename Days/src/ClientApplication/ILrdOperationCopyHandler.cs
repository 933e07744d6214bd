namespace Days
{
    /// <summary>Marks a queued operation that copies files before registering them.</summary>
    public interface ILrdOperationCopyHandler
    {
    }
}
