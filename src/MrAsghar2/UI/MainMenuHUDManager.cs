/*
 * Updates the main menu's top bar: coin, fuel, energy and player level texts, plus timer texts
 * that other code writes. The Refresh methods read current values from the player property service
 * and format them, while the Set methods just write text given by the caller and skip missing
 * labels. The back button fades out and loads the first menu scene, guarded so repeated taps start
 * only one load.
 */
using Minigame;
using Sky.Audio;
using OpenFramework;
using UnityEngine;
using UnityEngine.UI;

namespace MrAsghar2.UI
{
    public class MainMenuHUDManager : MonoService
    {
        public Text coinText;

        [Space(8)] public Text fuelText;
        public Text fuelProduceTimerText;
        [Space(8)] public Text energyText;
        public Text energyProduceTimerText;
        
        [Space(8)]
        public Text playerLevelText;

        [Space(8)] public Button backToFirstMenuBtn;
        public Button characterMenuButton;

        /// <summary>
        /// Supplies the product names and maximum counts that label and cap fuel and energy.
        /// </summary>
        private TBProductsSettings tbProductSetting = new TBProductsSettings();
        
        private MrAsgharContext asgharContext;
        /// <summary>
        /// Scratch fields reused by the Refresh methods.
        /// </summary>
        private int intTemp;
        private float floatTemp;

        private string mainMenuSceneName = "sce_MainMenu";
        private PlayerPropertyService playerPropService;
        /// <summary>
        /// Set on the first back press and never cleared in this class, so later presses do
        /// nothing.
        /// </summary>
        private bool backToFirstMenu;

        private void Awake()
        {
            asgharContext = (MrAsgharContext) context;
            playerPropService = asgharContext.playerPropertyService;
            
        }

        void Start()
        {
            backToFirstMenuBtn.onClick.AddListener(BackToFirstMenu);
        }

        /// <summary>
        /// Lets other code lock the character menu button, e.g. while something else is running.
        /// </summary>
        public void SetInteractibleCharacterButton(bool intract)
        {
            characterMenuButton.interactable = intract;
        }

        public void RefreshFuelCount()
        {
            // Fuel is stored as a float; "f0" rounds it to a whole number, so 432.6 shows as "433"
            // before the slash and the maximum.
            floatTemp = playerPropService.GetFatValue(tbProductSetting.fuelProductName, 0);
            fuelText.text = floatTemp.ToString("f0") + "/" + tbProductSetting.fuelMaxCount.ToString("f0");
        }

        public void RefreshEnergyCount()
        {
            // Energy is an integer property; with 4 stored and a maximum of 10 the text would read
            // "4/10".
            intTemp = playerPropService.GetItValue(tbProductSetting.energyProductName, 0);
            energyText.text = intTemp.ToString() + "/" + tbProductSetting.energyMaxCount.ToString();
        }

        public void RefreshCoinCount()
        {
            intTemp = playerPropService.GetItValue("coin", 0);
            coinText.text = intTemp.ToString();
        }

        public void RefreshPlayerLevel()
        {
            // Reads the level from the game service's current character, so a current character
            // has to exist when this is called.
            playerLevelText.text = asgharContext.gameService.charactersManager.currentCharacter.level.ToString();
        }
        
        public void SetCoinText(string text)
        {
            // Unlike the Refresh methods, the Set methods tolerate a label left unassigned.
            if (coinText != null) coinText.text = text;
        }

        public void SetFuelText(string text)
        {
            if (fuelText != null)
                fuelText.text = text;
        }

        public void SetEnergyText(string text)
        {
            if (energyText != null)
                energyText.text = text;
        }

        public void SetFuelProduceTimerText(string text)
        {
            if (fuelProduceTimerText != null)
                fuelProduceTimerText.text = text;
        }

        public void SetEnergyProduceTimerText(string text)
        {
            if (energyProduceTimerText != null)
                energyProduceTimerText.text = text;
        }

        public void BackToFirstMenu()
        {
            // The flag stops a second tap during the 0.7 second fade from starting another scene
            // load.
            if (!backToFirstMenu)
            {
                AudioContext2D.Instance.StopDialog();
                // The scene is loaded only in the fade callback, so the screen is covered first.
                FadeInOutController.Instance.FadeIn(() =>
                {
                    asgharContext.sceneManagerService.LoadSceneSingle(mainMenuSceneName);
                },.7f);
                AudioContext2D.Instance.PlaySFX("FrequentUI");
                backToFirstMenu = true;
            }
        }
    }
}
