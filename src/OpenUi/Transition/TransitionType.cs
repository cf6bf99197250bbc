/*
 * Lists window transition effects; none is 0, so it is the default.
 */
namespace OpenUi.Transition
{
    public enum TransitionType
    {
        none,
        fade,
        scale,
        scaleX,
        scaleY,
        slideLeft,
        slideRight,
        slideUp,
        slideDown,
    }
}
