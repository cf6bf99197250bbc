/*
 * The catalogue of foods and weapon parts, and which of them the player holds (counts live in
 * the player property service under each model's name).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MrAsghar2
{
    /// <summary>
    /// The catalogue is built once, in the constructor, from every value of the four item enums.
    /// Holdings are read from propertyService on each query, so they always show the current
    /// counts.
    /// </summary>
    public class ItemManager
    {
        // Energy each food gives, in the order of its enum.
        public static int[] fruitEnergy = { 1, 1, 1, 2, 1, 1, 1, 1, 1, 2, 1, 3 };
        /// <summary>
        /// Like fruitEnergy, this is indexed by (int)model. It needs an entry for every enum value,
        /// or the constructor throws.
        /// </summary>
        public static int[] drinkEnergy = { 2, 2, 2, 2, 2, 3, 3, 3, 1, 1, 1, 1 };
        public static int[] sweetyEnergy = { 2, 2, 2, 1, 1, 1, 2, 2, 3, 1, 1, 2 };

        private PlayerPropertyService propertyService;
        private List<FoodItem> foods = new List<FoodItem>();
        private List<WeaponPartItem> weaponParts = new List<WeaponPartItem>();

        public ItemManager(PlayerPropertyService propertyService)
        {
            this.propertyService = propertyService;

            // Foods are added as all fruits, then all drinks, then all sweeties. GetAvailableFoods
            // returns them in that order.
            foreach (FruitItem m in Enum.GetValues(typeof(FruitItem)))
            {
                foods.Add(new FoodItem { type = FoodType.Fruit, fruitModel = m, name = m.ToString(), spr = Icon(m), energy = fruitEnergy[(int)m] });
            }
            foreach (DrinkItem m in Enum.GetValues(typeof(DrinkItem)))
            {
                foods.Add(new FoodItem { type = FoodType.Drink, drinkModel = m, name = m.ToString(), spr = Icon(m), energy = drinkEnergy[(int)m] });
            }
            foreach (SweetyItem m in Enum.GetValues(typeof(SweetyItem)))
            {
                foods.Add(new FoodItem { type = FoodType.Sweety, sweetyModel = m, name = m.ToString(), spr = Icon(m), energy = sweetyEnergy[(int)m] });
            }
            foreach (WeaponPartsItem m in Enum.GetValues(typeof(WeaponPartsItem)))
            {
                weaponParts.Add(new WeaponPartItem { type = m, itemSpr = Icon(m) });
            }
        }

        public List<FoodItem> GetAvailableFoods(FoodType type)
        {
            // A food counts as held when the count under its model's name is above zero. A missing
            // key reads as 0.
            return foods.FindAll(f => f.type == type && propertyService.GetItValue(Key(f), 0) > 0);
        }

        public bool TryGetWeaponPartData(WeaponPartsItem part, ref WeaponPartItem data)
        {
            // Because every WeaponPartsItem value is added in the constructor, found is null only
            // for a part value outside the enum. In that case data is left unchanged.
            WeaponPartItem found = weaponParts.Find(p => p.type == part);
            if (found == null)
            {
                return false;
            }
            data = found;
            return true;
        }

        public bool CheckWeaponPartAvailable(WeaponPartsItem part)
        {
            // The count key is the enum member's name, as for foods. Renaming a member would
            // detach it from counts already saved under the old name.
            return propertyService.GetItValue(part.ToString(), 0) > 0;
        }

        private static string Key(FoodItem f)
        {
            switch (f.type)
            {
                case FoodType.Fruit:
                    return f.fruitModel.ToString();
                case FoodType.Drink:
                    return f.drinkModel.ToString();
                // Sweety, and any other type, falls here.
                default:
                    return f.sweetyModel.ToString();
            }
        }

        private static Sprite Icon(Enum model)
        {
            // Resources.Load returns null when no sprite exists at "Items/<member name>", so the
            // item's sprite stays null.
            return Resources.Load<Sprite>("Items/" + model);
        }
    }
}
