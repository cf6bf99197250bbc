namespace MrAsghar2.GamePlay
{
    /// <summary>
    /// Lists kinds of interactive spots, such as zombies, cabinets and exits.
    /// </summary>
    public enum  SpotType
    {
        AliveZombie,
        DeadZombie,
        Cabinet,
        ExitLevel,
        NextArea,
        Other
    }
}
