namespace MrAsghar2.UI
{
    /// <summary>
    /// Lets an object receive the drink, fruit or sweety item chosen for it.
    /// </summary>
    public interface IItemUser
    {
        void SetSelectedDrink(FoodItem item);
        void SetSelectedFruit(FoodItem item);
        void SetSelectedSweety(FoodItem item);
    }
}
