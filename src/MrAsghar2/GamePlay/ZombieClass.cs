namespace MrAsghar2.GamePlay
{
    /// <summary>
    /// Lists the three zombie classes, ordered from ClassOne to ClassThree.
    /// </summary>
    public enum ZombieClass
    {
        ClassOne,
        ClassTwo,
        ClassThree
    }
}
