namespace AssemblyDefinition
{
    class LocalDefinition
    {
        /// <summary>
        /// Used as assembly metadata text.
        /// </summary>
        public const string copyright_year = "2013";
        public const string description = "CYLAREX Browser";
    }
}
