/*
 * The reward an ad zone offers, set in the Inspector and handed to the zone's end event.
 */
namespace Sky.Tapsell
{
    [System.Serializable]
    public class RewardOption
    {
        public bool rewarded = true;
        public RewardType rewardType;
        public float rewardAmount;
    }
}
