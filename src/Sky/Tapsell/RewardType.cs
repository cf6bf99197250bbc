/*
 * Kind of reward an ad zone pays; MainMenuAdController pays coins for Gold.
 */
namespace Sky.Tapsell
{
    public enum RewardType
    {
        Gold
    }
}
