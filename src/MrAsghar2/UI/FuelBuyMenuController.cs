/*
 * Sells a fixed amount of fuel for coins from a panel opened by its own button or by other code
 * through Open. A purchase is tried only while the player's fuel is below the product settings'
 * maximum; it then needs the coin cost, credits fuelCount fuel and, while missions remain, sets
 * the play button back to starting the car. Without enough coins it opens the shared no-coin
 * message instead.
 */
using System;
using Minigame;
using Sky.Audio;
using OpenFramework;
using UnityEngine;
using UnityEngine.UI;

namespace MrAsghar2.UI
{
    public class FuelBuyMenuController : MonoService
    {
        public GameObject panel;
        public Button openBtn;
        public Button closeBtn;

        [Space(5)] public Button buyBtn;

        public Text costText;
        /// <summary>
        /// Coin price of one purchase; Start writes it on the cost label once, so a change after
        /// Start is charged but not shown.
        /// </summary>
        public int cost;
        [Space(5)]
        public string faCoin;
        
        private GameService gameService;
        private PlayerPropertyService propertyService;
        [Space(5)]
        public int fuelCount = 750;
        private TBProductsSettings tbSettings = new TBProductsSettings();

        private void Awake()
        {
            gameService = ((MrAsgharContext) context).gameService;
            propertyService = ((MrAsgharContext) context).playerPropertyService;
        }

        private void Start()
        {
            costText.text = cost.ToString() + " " + faCoin;
            
            buyBtn.onClick.AddListener(PurchaseFuel);
            openBtn.onClick.AddListener(Open);
            closeBtn.onClick.AddListener(Close);
        }

        public void Open()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            panel.SetActive(true);
        }

        private void Close()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            panel.SetActive(false);
        }

        void PurchaseFuel()
        {
            // At or above the maximum nothing happens at all, with no sound and no message.
            if (propertyService.GetFatValue("fuel", 0) < tbSettings.fuelMaxCount)
            {
            
                // The coin check and the deduction are one call; only on true does the player get
                // fuel.
                if (propertyService.TryConsumeItValue("coin",cost))
                {
                
                    AudioContext2D.Instance.PlaySFX("RareUI",1);
                    // Fuel is credited as a produced product at the current UTC time.
                    gameService.OnProductProduced("fuel",fuelCount,DateTime.UtcNow);
                    // Once missions have ended the play button is left as it is.
                    if (!gameService.missionsEnd)
                    {
                        PlayButtonController.instance.SetOnStartCarMode(SceneController.Instance.StartTheCar);
                    }
                    panel.SetActive(false);
                }
                else
                {

                    AudioContext2D.Instance.PlaySFX("FrequentUI");
                    // The message box comes from MainMenuUIContext.instance, so that context must
                    // exist in the scene.
                    MainMenuUIContext.instance.messageBox.OpenNoCoinMessage();
                }
            }
        }
    }
}
