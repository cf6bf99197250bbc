/*
 * Lists car kinds, used as the type in CarRepairData entries.
 */
namespace MrAsghar2
{
    public enum CarType
    {
        Peykan,
        Samand,
        Benz,
        Camaro
    }
}
