namespace MrAsghar2.UI
{
    /// <summary>
    /// Star counts from Zero to Three, each valued at its own number.
    /// </summary>
    public enum StarCount
    {
        Zero = 0,
        One = 1,
        Two = 2,
        Three = 3
    }
}
