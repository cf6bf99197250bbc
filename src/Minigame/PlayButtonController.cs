/*
 * Keeps one shared play button's label and click action in step. Each mode method swaps in a
 * single listener and an inspector-set label, so callers can re-purpose the button without
 * tracking its previous action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Minigame
{
    /// <summary>
    /// its easier to change layout label and play button action with this script
    /// </summary>
    public class PlayButtonController : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; if several instances exist, the last one to wake is the one other
        /// code reaches.
        /// </summary>
        public static PlayButtonController instance;
        public Button button;
        public Text text;

        [Space(8f)]
        public string noFuelFaString;
        public string playMissionFaString;
        public string startCarFaString;
        public string missionsEndFaString;
        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Leaves existing listeners in place; the button just becomes non-interactable.
        /// </summary>
        public void SetMissionsEndMode()
        {
            text.text = missionsEndFaString;
            button.interactable = false;
        }

        public void SetOnNoFuelMode(UnityAction pressAction)
        {
            // Clearing first ensures only pressAction runs on click, not actions left from earlier
            // modes.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(pressAction);

            text.text = noFuelFaString;
            button.interactable = true;
        }

        public void SetOnStartCarMode(UnityAction pressAction)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(pressAction);

            text.text = startCarFaString;
            button.interactable = true;
        }

        public void SetOnPlayMissionMode(UnityAction pressAction)
        {
           

            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(pressAction);

            text.text = playMissionFaString;
            button.interactable = true;

        }
    }
}
