/*
 * Lists the kinds of map a mission can take place on.
 */
namespace MrAsghar2
{
    public enum MissionMapType
    {
        Street,
        Market,
        GasStation,
        Building
    }
}
