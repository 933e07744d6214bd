/*
 * Combinable bit flags; Size has no explicit value and takes 2, after FileName's 1.
 */
using System;
namespace Days.LrdConstant
{
	[Flags]
	public enum DuplicateClipLibraryMode
	{
		FileName = 1,
		Size,
		Date = 4,
		ID = 8
	}
}
