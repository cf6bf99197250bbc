namespace MrAsghar2
{
    /// <summary>
    /// Lists counted resources: coin, chip and fuel.
    /// </summary>
    public enum OtherIntItem
    {
        Coin,
        Chip,
        Fuel,
    }
}
