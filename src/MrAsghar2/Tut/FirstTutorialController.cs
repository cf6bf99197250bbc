/*
 * Runs a two-page intro panel. Start shows page one and routes the confirm button to GoStepTwo.
 * GoStepTwo swaps in page two and reroutes the button to CloseTut, which hides the panel. A
 * canSkip flag, opened by a one-second delayed call after each page appears, ignores clicks made
 * too early. The static instance set in Awake lets other code query PanelIsOpen.
 */
using UnityEngine;
using UnityEngine.UI;
using Sky.Audio;

namespace MrAsghar2.Tut
{
	public class FirstTutorialController : MonoBehaviour
	{
        public static FirstTutorialController instance;

        public GameObject tutPanel;

        [Space(8)]
        public Text descText;
        public Image zombieImage;
        public Button confirmButton;

        [Space(8)]
        public Sprite zombieOne;
        public Sprite zombieTwo;

        [Space(8)]
        [TextArea]public string descOne;
        [TextArea] public string descTwo;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            descText.text = descOne;
            zombieImage.sprite = zombieOne;

            confirmButton.onClick.AddListener(GoStepTwo);

            // The delayed call is looked up by the method name string, so renaming CanSkip
            // silently stops the button from ever working.
            Invoke("CanSkip", 1f);
        }

        bool canSkip;
        void CanSkip()
        {
            canSkip = true;
        }

        public void GoStepTwo()
        {
            // Clicks in the first second after a page appears fall through here with no sound and
            // no change.
            if (canSkip)
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI", 0, false);

                descText.text = descTwo;
                zombieImage.sprite = zombieTwo;

                // Re-closing the gate means page two also waits a second, so a double click cannot
                // skip straight past it.
                canSkip = false;
                // Removing GoStepTwo before adding CloseTut keeps one click from advancing and
                // closing in the same press.
                confirmButton.onClick.RemoveAllListeners();
                confirmButton.onClick.AddListener(CloseTut);

                Invoke("CanSkip", 1f);
            }
        }

        public void CloseTut()
        {
            if (canSkip)
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI", 0, false);

                tutPanel.SetActive(false);
            }
        }

        public bool PanelIsOpen
        {
            get
            {
                return tutPanel.activeSelf;
            }
        }
    }
}
