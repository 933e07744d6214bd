/*
 * Two choices of duplicate matching, Exact and Library, valued 0 and 1.
 */
namespace Days.LrdConstant
{
	public enum DuplicateClipMode
	{
		Exact,
		Library
	}
}
