/*
 * Names the X, Y and Z axes for the rotator tool.
 */
namespace Sky.RotatorTool
{
    public enum Axis
    {
        X,
        Y,
        Z
    }
}
