/*
 * Maps a level to its upgrade cost through a 33-entry table indexed 0 to LevelCap.
 */
namespace MrAsghar2
{
    public class CharacterUpgradeCost
    {
        public static int LevelCap = 32;
        static int[] levelCosts = new int[] {
            0, 0, 400, 600, 800, 1000, 1400, 1800, 2300, 2800, 3300, 3800, 4300, 4800, 5500, 
            6500, 7500, 8500, 10000, 12000, 14000, 16500, 19500, 22500, 26000, 29000, 32000, 35000, 39000, 43000, 46000, 49000, 55000
        };

        /// <summary>
        /// Looks the level up directly as an index. For example, Get(2) is 400, Get(32) is 55000,
        /// and Get(33) is 0.
        /// </summary>
        public static int Get(int lvl)
        {
            if (lvl <= LevelCap)
            {
                return levelCosts[lvl];
            }
            return 0;
        }
    }
}
