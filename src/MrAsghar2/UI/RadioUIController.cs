/*
 * Drives a radio mission panel. The open and close buttons are wired in Start and show or hide the
 * panel with a UI sound. Public setters fill in the description, reward and requirement texts from
 * plain strings. ActiveOpenButton changes the open button's clickability and, separately, its
 * icon's opacity, because the icon image is not tinted by the button's own state.
 */
using MrAsghar2.GamePlay;
using Sky.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace MrAsghar2.UI
{
    public class RadioUIController : MonoBehaviour
    {
        public GameObject radioPanel;

        [Space(5)]
        public Button openButton;
        public Button closeButton;
        public Button startMissionButton;
        public Image openButtonIconImage;

        [Space(5)]
        public Text descriptionText;

        [Space(5)]
        public Text coinRewardText;
        public Text fuelRewardText;
        public Text chancePackText;

        [Space(5)]
        public Text requirFuelText;
        public Text requirEnergyText;

        private void Start()
        {
            openButton.onClick.AddListener(OpenPanel);
            closeButton.onClick.AddListener(ClosePanel);
        }

        private void OpenPanel ()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            radioPanel.SetActive(true);
        }

        private void ClosePanel()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            radioPanel.SetActive(false);
        }

        // This Mothod Set Active or Inactive Open Button
        public void ActiveOpenButton(bool active)
        {
            // A non-interactable button ignores clicks, so the panel cannot be opened through it
            // while inactive.
            openButton.interactable = active;

            // Only alpha changes: a white tint with alpha 0.5 keeps the sprite's own colours but
            // draws it at half opacity.
            if (!active)
                openButtonIconImage.color = new Color(1, 1, 1, 0.5f);
            else
                openButtonIconImage.color = new Color(1, 1, 1, 1);
        }

        // This Method Set Info Rewards
        public void SetRewards(string coin , string fuel, string chancePack)
        {
            this.coinRewardText.text = coin;
            this.fuelRewardText.text = fuel;
            this.chancePackText.text = chancePack;
        }

        // This Method Set Info Requirement Resources
        public void SetRequirResources (string energy , string fuel)
        {
            // The parameter order is energy first, then fuel, the reverse of the order in which
            // the two text fields are declared.
            this.requirEnergyText.text = energy;
            this.requirFuelText.text = fuel;
        }

        // This Method Set Description Text Mission
        public void SetDescriptionText (string desc)
        {
            this.descriptionText.text = desc;
        }
    }
}
