/*
 * Lists appearance options; Normal is 0, so it is the default value.
 */
namespace MrAsghar2.UI {
    public enum AppearanceType {
        Normal,
        Tanakora,
        LovelyPink,
        WalkingDead,
        Survivor
    }
}
