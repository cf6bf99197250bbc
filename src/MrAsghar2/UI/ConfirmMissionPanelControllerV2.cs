/*
 * Shows the mission confirmation panel from a MissionV2 object. SetPanel binds the play action,
 * writes energy cost, name and the three rewards as text, and picks a thumbnail sprite from the
 * mission's map type. OpenPanel plays the UI click sound when showing the panel, AutoOpen shows it
 * silently, and the close button wired in Start hides it.
 */
using Minigame;
using Sky.Audio;
using MrAsghar2.MissionsVersion2;
using UnityEngine;
using UnityEngine.UI;

namespace MrAsghar2.UI
{
    public class ConfirmMissionPanelControllerV2 : MonoBehaviour
    {
        public GameObject panel;
        [Space(8)]
        public Image thumbnailImage;
        [Space(8)]
        public Button playButton;
        public Button closeButton;
        [Space(8)] public Text playButtonEnergyText;
        [Space(8)]
        public Text coinRewardText;
        public Text chancePackText;

        public Text fuelRewardText;

        [Space(8)]
        public Text missionNameText;
        
        /// <summary>
        /// One thumbnail per map type; SetPanel assigns the one matching the mission's mapType.
        /// </summary>
        [Space(8)]
        public Sprite streetThumbnail;
        public Sprite gasStationThumbnail;
        public Sprite marketThumbnail;
        public Sprite buildingThumbnail;

        void Start()
        {
            closeButton.onClick.AddListener(ClosePanel);
        }

        public void SetPanel(UnityEngine.Events.UnityAction playButtonAction, MissionV2 mission)
        {
            // Clearing the runtime listeners before adding keeps a single play action bound across
            // repeated SetPanel calls.
            playButton.onClick.RemoveAllListeners();
            playButton.onClick.AddListener(playButtonAction);
            // Numeric mission fields are turned into text with plain ToString, so an energy cost
            // of 3 shows as "3" with no unit.
            playButtonEnergyText.text = mission.needEnergy.ToString();
            missionNameText.text = mission.faName;
            coinRewardText.text = mission.coinReward.ToString();
            chancePackText.text = mission.chancePackReward.ToString();
            fuelRewardText.text = mission.fuelReward.ToString();

            // Only four map types are matched; for any other value no case runs and the image
            // keeps whatever sprite it last had.
            switch (mission.mapType)
            {
                case MissionMapType.Building :
                    thumbnailImage.sprite = buildingThumbnail;
                    break;
                case MissionMapType.Street :
                    thumbnailImage.sprite = streetThumbnail;
                    break;
                case MissionMapType.Market :
                    thumbnailImage.sprite = marketThumbnail;
                    break;
                case MissionMapType.GasStation :
                    thumbnailImage.sprite = gasStationThumbnail;
                    break;
            }
            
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

        /// <summary>
        /// Same as OpenPanel but without the click sound, for opening the panel from code instead
        /// of from a tap.
        /// </summary>
        public void AutoOpen()
        {
            panel.SetActive(true);
        }
    }
}
