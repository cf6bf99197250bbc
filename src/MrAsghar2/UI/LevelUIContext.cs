/*
 * Gives level scripts static access to the HUD and game-over controllers. Awake stores this
 * instance, replacing any earlier one, and searches the scene for either controller whose field
 * was left empty.
 */
using UnityEngine;

namespace MrAsghar2.UI
{
    public class LevelUIContext : MonoBehaviour
    {
        public static LevelUIContext instance;
        public LevelHUDController levelHUDController;
        public GameOverUIController goUIController;

        private void Awake()
        {
            instance = this;
            if (levelHUDController == null)
                levelHUDController = FindObjectOfType<LevelHUDController>();
            if (goUIController == null)
                goUIController = FindObjectOfType<GameOverUIController>();
        }

    }
}
