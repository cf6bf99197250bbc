namespace MrAsghar2
{
    /// <summary>
    /// Lists weapon kinds; the wheel passes a member to the weapon manager to look up and unlock
    /// that weapon.
    /// </summary>
    public enum WeaponsItem
    {
        NormalPipe,
        StrongPipe,
        Axe,
        Anten,
        Wrench,
        CrowBar,
        NormalMac,
        SpecialMac,
        Sweep,
        Bat,
        BrokenShotgun,
    }
}
