namespace MrAsghar2.Missions
{
    /// <summary>
    /// Star ratings start at One = 1, so default(MissionStarCount), which is 0, matches no member.
    /// </summary>
    public enum MissionStarCount
    {
        One = 1,
        Two = 2,
        Three = 3
    }
}
