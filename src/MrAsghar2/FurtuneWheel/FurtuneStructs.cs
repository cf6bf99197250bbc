/*
 * Each struct pairs an item kind with the sprite its wheel sector shows. The manager keeps
 * Inspector-edited arrays of them, draws one random index per sector, and reads type.ToString() as
 * the saved property key and itemSprite for the sector image and the reward panel.
 */
using MrAsghar2;
using MrAsghar2.WeaponSystem;
using UnityEngine;

namespace MrAsghar2.FurtuneWheel
{
    [System.Serializable]
    public struct SectorFruitItem
    {
        public FruitItem type;
        public Sprite itemSprite;
    }

    [System.Serializable]
    public struct SectorSweetyItem
    {
        public SweetyItem type;
        public Sprite itemSprite;
    }

    [System.Serializable]
    public struct SectorDrinkItem
    {
        public DrinkItem type;
        public Sprite itemSprite;
    }

    [System.Serializable]
    public struct SectorWeaponPartItem
    {
        public WeaponPartsItem type;
        public Sprite itemSprite;
    }

    [System.Serializable]
    public struct SectorWeaponItem
    {
        public WeaponsItem type;
        public Sprite itemSprite;
    }
}
