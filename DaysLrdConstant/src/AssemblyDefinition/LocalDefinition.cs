/*
 * Holds per-assembly strings; description becomes GlobalDefinition.file_description at compile
 * time.
 */
namespace AssemblyDefinition
{
  internal class LocalDefinition
  {
	public const string copyright_year	= "2013";
	public const string description	= "Constant";
  }
}
