/*
 * A weapon part the player can collect to craft a weapon; its count is kept under type's name.
 */
using UnityEngine;

namespace MrAsghar2
{
    [System.Serializable]
    public class WeaponPartItem
    {
        public WeaponPartsItem type;
        public Sprite itemSpr;
    }
}
