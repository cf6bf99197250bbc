/*
 * Marks how often a sound is meant to play: rarely or frequently.
 */
namespace Sky.Audio
{
    public enum  AudioCondition
    {
        Rare,
        Frequent
    }
}
