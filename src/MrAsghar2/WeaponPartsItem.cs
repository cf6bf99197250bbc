namespace MrAsghar2
{
    /// <summary>
    /// Lists weapon part kinds; their counts are saved under member names.
    /// </summary>
    public enum WeaponPartsItem
    {
        Screw,
        Nail,
        BarbedWire,
        Wire,
        BrokenGlass,
        Blade,
        Bead,
        Tape,
        Metal,
        WoodenPlate,
    }
}
