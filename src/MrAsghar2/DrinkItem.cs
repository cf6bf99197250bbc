/*
 * Lists drink kinds; the wheel stores drink counts under each member's name, so renaming a member
 * changes its saved key.
 */
namespace MrAsghar2
{
    public enum DrinkItem
    {
        AppleJuice,
        CeleryJuice,
        OrangeJuice,
        GrapeJuice,
        StrawberryJuice,
        FruitCocktail,
        MilkShake,
        StrawberryShake,
        Cola,
        Fanta,
        Sprite,
        Nooshabe,
    }
}
