/*
 * Holds plain data for one weapon menu entry and has no behavior: weapon type, display name, three
 * constituent parts, stats stored as strings, a default-weapon flag, and craft and buy prices with
 * a real-money flag.
 */
using UnityEngine;

namespace MrAsghar2.UI
{
    public class WeaponMenuEntity : MonoBehaviour
    {
        public WeaponsItem myType;
        public string faName;
        [Space(7f)]
        public bool defaultWeapon;
        [Space(7f)]
        public WeaponPartsItem constituentPart1;
        public WeaponPartsItem constituentPart2;
        public WeaponPartsItem constituentPart3;
        [Space(7f)]
        public string level;
        public string strength;
        public string power;
        public string speed;
        [Space(7f)]
        public bool realMoneyBuy;
        public int craftPrice;
        public int buyPrice;
    }
}
