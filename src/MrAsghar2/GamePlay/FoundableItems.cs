namespace MrAsghar2.GamePlay
{
    /// <summary>
    /// Lists the kinds of things a player can find during play.
    /// </summary>
    public enum FoundableItems
    {
        Sweety,
        Drink,
        Fruit,
        WeaponPart,
        Chip,
        Coin,
        Fuel
    }
}
