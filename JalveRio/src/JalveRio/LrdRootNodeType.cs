namespace Days.JalveRio
{
    /// <summary>
    /// Kinds of root node.
    /// </summary>
    public enum LrdRootNodeType
    {
        /// <summary>
        /// Zero is the default value, so an unset field reads as Unknown.
        /// </summary>
        LrdRootNodeTypeUnknown          = 0,
        LrdRootNodeTypeFavorite         = 1,
        LrdRootNodeTypeComputer         = 2,
        LrdRootNodeTypeRemovableDevice  = 3
    };
}
