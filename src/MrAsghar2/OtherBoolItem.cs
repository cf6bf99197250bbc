/*
 * Lists items held as a yes/no flag; RepairKit is its only member.
 */
namespace MrAsghar2
{
    public enum OtherBoolItem
    {
        RepairKit,
    }
}
