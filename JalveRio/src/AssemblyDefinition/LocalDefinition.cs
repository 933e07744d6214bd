namespace AssemblyDefinition
{
    class LocalDefinition
    {
        /// <summary>
        /// copyright_year
        /// </summary>
        public const string copyright_year = "2013";
        /// <summary>
        /// description
        /// </summary>
        public const string description = "Common Control Class";
    }
}
