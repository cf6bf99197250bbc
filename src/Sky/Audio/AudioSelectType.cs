/*
 * Chooses whether clips are picked in sequence or at random.
 */
namespace Sky.Audio
{
    public enum AudioSelectType
    {
        Sequential,
        Random
    }
}
