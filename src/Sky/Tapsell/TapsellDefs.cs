/*
 * Lists ad reward kinds. AdRotationMode values are set explicitly from 1 to 5, so casting an int
 * gives the matching mode and 0 matches none.
 */
namespace Sky.Tapsell
{
    public enum AdReward
    {
        Coin,
        Gem,
        Elexier,
        Energy,
        ProductOne,
        ProductTwo,
        ProductThree
    }
    
    public enum AdRotationMode
    {
        ROTATION_LOCKED_PORTRAIT = 1,
        ROTATION_LOCKED_LANDSCAPE = 2,
        ROTATION_UNLOCKED = 3,
        ROTATION_LOCKED_REVERSED_PORTRAIT = 4,
        ROTATION_LOCKED_REVERSED_LANDSCAPE = 5,
    }
}
