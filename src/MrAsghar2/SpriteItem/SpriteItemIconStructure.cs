/*
 * Each struct pairs an item kind with its icon sprite, one serializable type per item enum, so
 * lists can be filled in the Inspector. They have the same shape as the wheel sector structs but
 * are separate types, so an array of one cannot be assigned to the other.
 */
using UnityEngine;

namespace MrAsghar2.SpriteItem
{
    [System.Serializable]
    public struct SweetySprite
    {
        public SweetyItem type;
        public Sprite itemSprite;
      
    }
    
    [System.Serializable]
    public struct FruitSprite
    {
        public FruitItem type;
        public Sprite itemSprite;
      
    }
    
    [System.Serializable]
    public struct WeaponSprite
    {
        public WeaponsItem type;
        public Sprite itemSprite;
      
    }
    
    [System.Serializable]
    public struct WeaponPartSprite
    {
        public WeaponPartsItem type;
        public Sprite itemSprite;
      
    }
    
    [System.Serializable]
    public struct DrinkSprite
    {
        public DrinkItem type;
        public Sprite itemSprite;
    }
}
