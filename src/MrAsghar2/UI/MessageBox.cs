/*
 * Shows one modal message with a single confirm button whose label and follow-up action vary by
 * case. Each Open method sets the message and button texts, clears the button's runtime listeners
 * and adds CloseBox, then any follow-up action, and finally shows the box. The no-coin, no-energy
 * and no-fuel variants send the player on to the coin shop, the energy maker or the fuel panel
 * found through MainMenuUIContext.
 */
using Sky.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace MrAsghar2.UI
{
    public class MessageBox : MonoBehaviour
    {
        public GameObject messageboxObject;
        [Space(7)]
        public Text messageText;
        
        public Text buttonText;
        /// <summary>
        /// Shared confirm button; its listeners are replaced every time the box opens.
        /// </summary>
        public Button confirmButtom;

        [Space(7)] 
        public string shopCoinBtnText;

        public string getRewardBtnText;
        public string makeEnergyBtnText;
        public string noFuelBtnText;

        [Space(7)] 
        public string noCoinFaText;

        public string noEnergyFaText;
        public string noFuelFaText;

        private void Start()
        {
            confirmButtom.onClick.AddListener(CloseBox);
        }

        public void OpenMessageBox(string message)
        {
            messageText.text = message;
            // The plain variant always labels the button with getRewardBtnText.
            buttonText.text = getRewardBtnText;
            // Clearing and re-adding CloseBox keeps exactly one close handler and drops any
            // follow-up left by an earlier message.
            confirmButtom.onClick.RemoveAllListeners();
            confirmButtom.onClick.AddListener(CloseBox);
            messageboxObject.SetActive(true);
        }

        public void OpenMessageBox(string message, string btnText, UnityEngine.Events.UnityAction confirmEvent)
        {
            messageText.text = message;
            buttonText.text = btnText;

            confirmButtom.onClick.RemoveAllListeners();
            // CloseBox is added before the follow-up, so the box hides and then the given action
            // runs.
            confirmButtom.onClick.AddListener(CloseBox);
            confirmButtom.onClick.AddListener(confirmEvent);
            messageboxObject.SetActive(true);
        }

        public void OpenNoCoinMessage()
        {
            messageText.text = noCoinFaText;
            buttonText.text = shopCoinBtnText;
            
            confirmButtom.onClick.RemoveAllListeners();
            confirmButtom.onClick.AddListener(CloseBox);
            // The coin shop is looked up through MainMenuUIContext.instance, whose field must be
            // set by the time this runs.
            confirmButtom.onClick.AddListener(MainMenuUIContext.instance.coinShopController.Open);
            messageboxObject.SetActive(true);
        }

        public void OpenNoEnergyMessage()
        {
            messageText.text = noEnergyFaText;
            buttonText.text = makeEnergyBtnText;
            
            confirmButtom.onClick.RemoveAllListeners();
            confirmButtom.onClick.AddListener(CloseBox);
            // The button opens the energy making panel, which starts with an empty selection.
            confirmButtom.onClick.AddListener(MainMenuUIContext.instance.energyMakingPanelController.OpenPanel);
            messageboxObject.SetActive(true);
        }
        
        public void OpenNoFuelMessage()
        {
            messageText.text = noFuelFaText;
            buttonText.text = noFuelBtnText;
            
            confirmButtom.onClick.RemoveAllListeners();
            confirmButtom.onClick.AddListener(CloseBox);
            // The button leads to the fuel purchase panel.
            confirmButtom.onClick.AddListener(MainMenuUIContext.instance.fuelMenuController.Open);
            messageboxObject.SetActive(true);
        }
        
        void CloseBox()
        {
            messageboxObject.SetActive(false);
        }
    }
}
