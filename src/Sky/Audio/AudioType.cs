/*
 * Sorts audio into sound effects, music and dialog.
 */
namespace Sky.Audio
{
    public enum AudioType
    {
        SFX,
        Music,
        Dialog
    }
}
