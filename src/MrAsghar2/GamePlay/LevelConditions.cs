/*
 * A level's fair play, set in the Inspector: the time and the number of times out of cover within
 * which the level earns its full stars.
 */
namespace MrAsghar2.GamePlay
{
    [System.Serializable]
    public class LevelConditions
    {
        public int fairUnhidingCount = 5;
        public int levelFairTime_minute = 2;
        public int levelFairTime_second = 0;
    }
}
