/*
 * Holds constants for this assembly; GlobalDefinition uses description as its file description.
 */
namespace AssemblyDefinition
{
	class LocalDefinition
	{
		public const string copyright_year = "2013";
		public const string description = "Plugin Manager";
	}
}
