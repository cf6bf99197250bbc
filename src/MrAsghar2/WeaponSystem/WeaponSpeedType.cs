/*
 * Lists weapon speed classes: fast, normal and heavy.
 */
namespace MrAsghar2.WeaponSystem
{
    public enum WeaponSpeedType
    {
        Fast,
        Normal,
        Heavy
    }
}
