/*
 * Scope flags; All is 0, meaning no flag is set, and IncludeHidden is bit 12.
 */
using System;
namespace Days.LrdConstant
{
	[Flags]
	public enum DuplicateSearchIn
	{
		All = 0,
		Favorite = 1,
		Catalog = 2,
		IncludeHidden = 0x1000
	}
}
