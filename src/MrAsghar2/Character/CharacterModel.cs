namespace MrAsghar2.Character
{
    /// <summary>
    /// Lists the character models a character can be shown with.
    /// </summary>
    public enum CharacterModel
    {
        Hooshangi,
        Asghar
    }
}
