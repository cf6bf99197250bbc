/*
 * Shows a mission confirmation panel that the caller fills with plain strings for the mission
 * name, energy cost and rewards, plus the action to run when play is pressed. SetPanel rebinds the
 * play button on every call, so it is normally called before OpenPanel shows the panel. The close
 * button is wired once in Start and hides the panel again.
 */
using Minigame;
using Sky.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MrAsghar2.UI
{
    public class ConfirmMissionPanelController : MonoBehaviour
    {
        /// <summary>
        /// Root object that OpenPanel and ClosePanel show and hide; the controller itself stays
        /// active.
        /// </summary>
        public GameObject panel;
        [Space(8)] public Button playButton;
        public Button closeButton;
        [Space(8)] public Text playButtonEnergyText;
        [Space(8)] public Text coinRewardText;
        public Text chancePackText;

        public Text fuelRewardText;

        [Space(8)] public Text missionNameText;

        void Start()
        {
            closeButton.onClick.AddListener(ClosePanel);
        }

        public void SetPanel(UnityEngine.Events.UnityAction playButtonAction, string energy, string missionName,
            string coinAmount, string chancePackCount, string fuelAmount)
        {
            // Removing the runtime listeners first means each SetPanel call leaves exactly one
            // play action bound, so reopening the panel for a different mission never runs an
            // earlier mission's action too.
            playButton.onClick.RemoveAllListeners();
            playButton.onClick.AddListener(playButtonAction);
            // The texts are shown exactly as passed, so any number formatting is done by the
            // caller.
            playButtonEnergyText.text = energy;
            missionNameText.text = missionName;
            coinRewardText.text = coinAmount;
            chancePackText.text = chancePackCount;
            fuelRewardText.text = fuelAmount;
        }


        public void ClosePanel()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            panel.SetActive(false);
        }

        public void OpenPanel()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            panel.SetActive(true);
        }

    }
}
