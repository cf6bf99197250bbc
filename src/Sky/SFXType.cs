/*
 * Names the sound-effect groups of AudioContext2D that are played by type instead of by name.
 */
namespace Sky
{
    public enum SFXType
    {
        FrequentUI,
        RareUI
    }
}
