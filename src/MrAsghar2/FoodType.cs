/*
 * Groups food into drink, sweety and fruit kinds.
 */
namespace MrAsghar2
{
    public enum FoodType
    {
        Drink,
        Sweety,
        Fruit
    }
}
