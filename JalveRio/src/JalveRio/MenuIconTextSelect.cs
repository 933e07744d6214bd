namespace Days.JalveRio
{
    /// <summary>
    /// Selecting menu appearence
    /// </summary>
    public enum MenuIconTextSelect
    {
        /// <summary>
        /// Zero is the default, so an unset mode shows both icon and text.
        /// </summary>
        IconAndText = 0,
        IconOnly = 1,
        TextOnly = 2
    };
}
