/*
 * Lists fruit kinds; counts are saved under each member's name, so renames change keys.
 */
namespace MrAsghar2
{
    public enum FruitItem
    {
        Apple,
        Orange,
        Banana,
        Coconut,
        Cucumber,
        Grape,
        Lemon,
        Apricot,
        Pear,
        Strawberry,
        Tomato,
        Watermelon
    }
}
