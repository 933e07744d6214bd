/*
 * Page transition animation kinds; with no explicit values, members number from Normal = 0 upward,
 * so reordering shifts them.
 */
namespace Days.LrdPageTransitions
{
    /// <summary>
    /// Original page animation kinds
    /// </summary>
    public enum PageTransitionType
    {
        Normal,
        Fade,
        SlideTop,
        SlideBottom,
        SlideLeft,
        SlideRight,
        SlideAndFade,
        Grow,
        GrowAndFade,
        Flip,
        FlipAndFade,
        Spin,
        SpinAndFade
    }
}
