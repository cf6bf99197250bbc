/*
 * A food the player can hold. Its type tells which model names it (fruitModel, drinkModel or
 * sweetyModel); that model's name is the player-property key its count is kept under.
 * energy is what it adds when it is used up (energy making, character upgrade).
 */
using UnityEngine;

namespace MrAsghar2
{
    [System.Serializable]
    public class FoodItem
    {
        public FoodType type;
        public FruitItem fruitModel;
        public DrinkItem drinkModel;
        public SweetyItem sweetyModel;
        public string name;
        public Sprite spr;
        public int energy;
    }
}
