namespace MrAsghar2.GamePlay
{
    /// <summary>
    /// Lists mission kinds: normal, radio and car repair missions.
    /// </summary>
    public enum MissionType
    {
        Normal,
        Radio,
        RapairCar
    }
}
