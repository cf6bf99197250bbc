/*
 * Lists sample window kinds: the main menu and the shop menu.
 */
namespace OpenUi
{
    public enum SampleWindowType
    {
        MainMenu,
        ShopMenu,
    }
}
