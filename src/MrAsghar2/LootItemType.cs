/*
 * Classifies loot as food, weapon part, weapon, or other integer or boolean items.
 */
namespace MrAsghar2
{
    public enum LootItemType
    {
        Food,
        WeaponPart,
        Weapon,
        OtherInt,
        OtherBool
    }
}
