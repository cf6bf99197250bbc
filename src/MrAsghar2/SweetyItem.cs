namespace MrAsghar2
{
    /// <summary>
    /// Lists sweet kinds; the wheel saves their counts under each member's name, so renaming a
    /// member moves its saved count.
    /// </summary>
    public enum SweetyItem
    {
        BerryCupCake,
        CheesCake,
        ChocolateBall,
        ChocolateSweety,
        Cooky,
        CreamyBiscuit,
        ChocolateCupCake,
        Donut,
        BDCake,
        JamySweety,
        PechPech,
        Pirashky
    }
}
