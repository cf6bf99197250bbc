/*
 * Lists the four directions in which a slide can move.
 */
namespace OpenUi.Transition
{
    public enum slideDirection
    {
        left,
        right,
        up,
        down,
    }
}
