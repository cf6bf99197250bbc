/*
 * Drives the car shop screen: a snapping scroll view pages through the cars configured in
 * carEntities, and each page change loads the matching Car from the game service's car data into
 * the info texts and footer buttons. The current page index and car are kept in fields that the
 * buy, select, upgrade and repair handlers read, so OnPageChange must run before any of them acts.
 * A successful action deducts coins through the player property service, updates the car data and
 * saves it through the save-load service. It then pushes new stats to the scene when that car is
 * the one in play, and calls OnPageChange again to redraw.
 */
using MrAsghar2.UI;
using OpenFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Minigame;
using Sky.Audio;

namespace MrAsghar2.CarShop
{
    public class CarShopUIController : MonoService
    {

        public GameObject carShopPanel;

        [Space(8)]
        public ScrollSnapRect scrollSnapRect;

        /// <summary>
        /// Ordered to match the scroll pages: page i shows carEntities[i], so the array order must
        /// follow the page order.
        /// </summary>
        [Space(8)]
        public CarShopEntity[] carEntities;

        [Space(8)]
        // === footer elements
        public Button closeButton;

        public Button repairButton;
        public Button upgradeButton;
        public Button buyCarButton;

        [Space(8)]
        // === info elements
        public Text carLevelText;

        public Text carNameText;

        public Text strengthText;

        public Text speedText;
        public Text fuelUsageText;

        public Text upgradeTitleText;

        [Space(8)]
        // === button text elements
        public Text upgradeText;
        public Text repairText;

        public Text buyCarText;

        /// <summary>
        /// Display strings that are joined with numbers into labels, for example levelFa + " " + 3
        /// for the level text.
        /// </summary>
        [Space(8)]
        public string upgradeFa;
        public string selectFa;
        public string coinFa;
        public string tomanFa;
        public string levelFa;



        // ---
        MrAsgharContext asgharContext;

        /// <summary>
        /// Set only by OnPageChange; GetUpgradeCost, RepairCar and BuyCar index carEntities with
        /// it.
        /// </summary>
        int currentPageIndex;
        /// <summary>
        /// Null when the car data has no entry for the page's type, which turns every action
        /// handler into a no-op.
        /// </summary>
        Car currentPageCar;

        /// <summary>
        /// Highest car level: the upgrade button is disabled once a car reaches it, and
        /// upgradeCost_lvl6 is the last cost that applies.
        /// </summary>
        int maxCarLevel = 6;


        /// <summary>
        /// Lets the first OpenPanel keep the page chosen by SetStartingPage in Start instead of
        /// calling SetPage.
        /// </summary>
        bool firstOpen = true;


        #region Class_Methods


        void Awake()
        {
            // Every later handler dereferences asgharContext, so the injected context must be a
            // MrAsgharContext; otherwise the cast yields null.
            asgharContext = context as MrAsgharContext;
        }

        void Start()
        {
            // OnChangePage is the single entry point that fills currentPageIndex and
            // currentPageCar. The buy button gets no listener here because OnPageChange swaps it
            // between SelectCar and BuyCar on each page.
            scrollSnapRect.OnChangePage = OnPageChange;
            scrollSnapRect.OnChangePageButtonsClick = ButtonClickSound;
            closeButton.onClick.AddListener(ClosePanel);
            upgradeButton.onClick.AddListener(UpgradeCar);
            repairButton.onClick.AddListener(RepairCar);

            // Opens on the page of the car already selected in the game data.
            scrollSnapRect.SetStartingPage(GetPageIndex(asgharContext.gameService.carsDatas.currentSelectedCar.myType));
        }


        /// <summary>
        /// Linear search for the first entity with the given type. It returns page 0 when nothing
        /// matches, so an unlisted selected car opens on the first page.
        /// </summary>
        int GetPageIndex(CarType type)
        {
            for (int i = 0; i <= carEntities.Length - 1; i++)
            {
                if (type == carEntities[i].type)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Maps the level a car would reach to that page's cost field. For example, a level 3 car
        /// asks for nextLevel 4 and gets upgradeCost_lvl4; any level outside 2 to 6 falls back to
        /// upgradeCost_lvl2.
        /// </summary>
        int GetUpgradeCost(int nextLevel)
        {
            switch (nextLevel)
            {
                case 2:
                    return carEntities[currentPageIndex].upgradeCost_lvl2;
                case 3:
                    return carEntities[currentPageIndex].upgradeCost_lvl3;
                case 4:
                    return carEntities[currentPageIndex].upgradeCost_lvl4;
                case 5:
                    return carEntities[currentPageIndex].upgradeCost_lvl5;
                case 6:
                    return carEntities[currentPageIndex].upgradeCost_lvl6;
                default:
                    return carEntities[currentPageIndex].upgradeCost_lvl2;
            }
        }


        /// <summary>
        /// Does nothing, not even the click sound, when no panel is assigned.
        /// </summary>
        public void ClosePanel()
        {
            if (carShopPanel != null)
            {
                carShopPanel.SetActive(false);
                AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
            }
        }

        public void OpenPanel()
        {
            if (carShopPanel != null)
            {

                carShopPanel.SetActive(true);
                
                // Later opens scroll back to the selected car, since the player may have paged
                // away before closing.
                if(!firstOpen)
                {
                    scrollSnapRect.SetPage(GetPageIndex(asgharContext.gameService.carsDatas.currentSelectedCar.myType));
                }
                else
                {
                    firstOpen = false;
                }
                
                AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
            }
        }

        /// <summary>
        /// Reached from the buy button once the page's car is owned, and after each purchase. It
        /// pushes speed, fuel usage and health to the scene and records the choice in the car data
        /// and the save. It then redraws, which makes the button non-interactable for the
        /// now-selected car.
        /// </summary>
        void SelectCar()
        {
            if (currentPageCar != null)
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
                SceneController.Instance.SelectCar(currentPageCar.myType, currentPageCar.currentOptions.speed, currentPageCar.currentOptions.fuelUsage, currentPageCar.currentOptions.fuelUsageEfficency);
                SceneController.Instance.healthBar.Init(currentPageCar.currentHealth, currentPageCar.currentOptions.health);
                asgharContext.gameService.carsDatas.SetCurrentSelectedCar(currentPageCar.myType);
                asgharContext.saveLoadService.SaveSelectedCar(currentPageCar.myType);

                OnPageChange(currentPageIndex);
            }
        }

        void UpgradeCar()
        {
            if (currentPageCar != null)
            {
               
                // The cost is for level + 1, so a level 5 car pays upgradeCost_lvl6. The level cap
                // is enforced only by OnPageChange disabling the button at maxCarLevel.
                if (asgharContext.playerPropertyService.TryConsumeItValue("coin", GetUpgradeCost(currentPageCar.level + 1)))
                {
                  AudioContext2D.Instance.PlaySFX("RareUI", 5);
                    asgharContext.gameService.carsDatas.UpgradeCar(currentPageCar.myType);
                    asgharContext.saveLoadService.SaveCarStatus(currentPageCar);

                    // Only the car in play has live stats to update; other cars get their options
                    // applied when chosen through SelectCar.
                    if (SceneController.Instance.currentCarType == currentPageCar.myType)
                    {
                        SceneController.Instance.healthBar.Init(currentPageCar.currentHealth, currentPageCar.currentOptions.health);
                        SceneController.Instance.CurrentCar.FuelUsageEfficency = currentPageCar.currentOptions.fuelUsageEfficency;
                        SceneController.Instance.CurrentCar.FuelUsage = currentPageCar.currentOptions.fuelUsage;
                        SceneController.Instance.CurrentCar.Speed = currentPageCar.currentOptions.speed;
                    }

                    OnPageChange(currentPageIndex);
                }
                else
                {
                    AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
                    // When the player is short of coins, only the no-coin message is shown and
                    // nothing is saved.
                    MainMenuUIContext.instance.messageBox.OpenNoCoinMessage();
                }
            }
        }

        void RepairCar()
        {
            if (currentPageCar != null)
            {
                // Repair costs a flat repairPrice however much health is missing, and it restores
                // currentHealth to the car's maximum.
                if (asgharContext.playerPropertyService.TryConsumeItValue("coin", carEntities[currentPageIndex].repairPrice))
                {
                  AudioContext2D.Instance.PlaySFX("RareUI", 1);
                    currentPageCar.currentHealth = currentPageCar.currentOptions.health;
                    // Refreshes the health bar only when the repaired car is the one in play.
                    if (SceneController.Instance.currentCarType == currentPageCar.myType)
                        SceneController.Instance.healthBar.Init(currentPageCar.currentHealth, currentPageCar.currentOptions.health);
                    asgharContext.saveLoadService.SaveCarStatus(currentPageCar);

                    OnPageChange(currentPageIndex);
                }
                else
                {
                    AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
                    MainMenuUIContext.instance.messageBox.OpenNoCoinMessage();
                }
            }
        }

        void BuyCar()
        {
            if (currentPageCar != null)
            {
                // Cars flagged buyRealMoney skip coins and go through the in-app purchase, whose
                // completion callback OnEndIAPCar finishes the purchase.
                if (carEntities[currentPageIndex].buyRealMoney == false)
                {
                    if (asgharContext.playerPropertyService.TryConsumeItValue("coin", carEntities[currentPageIndex].buyPrice))
                    {
                      AudioContext2D.Instance.PlaySFX("RareUI", 1);
                        // Ownership is written to the Car object, the car data and the save, and
                        // then SelectCar equips the car and redraws the page.
                        currentPageCar.bought = true;
                        asgharContext.gameService.carsDatas.SetBoughtCar(currentPageCar.myType, true);
                        asgharContext.saveLoadService.SaveCarBought(currentPageCar.myType, true);
                        SelectCar();
                    }
                    else
                    {
                        AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
                        MainMenuUIContext.instance.messageBox.OpenNoCoinMessage();
                    }
                }
                else
                {
                    AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
                    InAppPurchaseController.Instance.PurchaseCamaro(OnEndIAPCar);
                }
            }
        }

        /// <summary>
        /// Repeats the coin purchase steps. It reads currentPageCar when the callback arrives, so
        /// it acts on whichever page is current at that moment.
        /// </summary>
        void OnEndIAPCar()
        {
            if (currentPageCar != null)
            {
                  AudioContext2D.Instance.PlaySFX("RareUI", 1);
                currentPageCar.bought = true;
                asgharContext.gameService.carsDatas.SetBoughtCar(currentPageCar.myType, true);
                asgharContext.saveLoadService.SaveCarBought(currentPageCar.myType, true);
                SelectCar();
            }
        }

        void OnPageChange(int pageIndex)
        {
            currentPageIndex = pageIndex;
            // Cleared first so a failed lookup leaves no stale car for the handlers; in that case
            // the texts and buttons keep their previous values.
            currentPageCar = null;

            if (asgharContext.gameService.carsDatas.TryGetCar(carEntities[pageIndex].type, ref currentPageCar))
            {
                carNameText.text = carEntities[pageIndex].carName;
                carLevelText.text = levelFa + " " + currentPageCar.level;

                strengthText.text = currentPageCar.currentHealth + "/" + currentPageCar.currentOptions.health;
                speedText.text = currentPageCar.currentOptions.speed.ToString();
                fuelUsageText.text = currentPageCar.currentOptions.fuelUsage.ToString();

                // Default cars count as owned without being bought.
                if (currentPageCar.bought || currentPageCar.defaultCar)
                {
                    buyCarText.text = selectFa;

                    // The select button is disabled only for the car that is already selected.
                    if (asgharContext.gameService.carsDatas.currentSelectedCar.myType == carEntities[pageIndex].type)
                    {
                        buyCarButton.interactable = false;
                    }
                    else
                    {
                        buyCarButton.interactable = true;
                    }


                    // == repair
                    repairText.text = carEntities[pageIndex].repairPrice.ToString() + " " + coinFa;

                    // Repair is offered only while health is below the car's maximum.
                    if (currentPageCar.currentHealth < currentPageCar.currentOptions.health)
                    {
                        repairButton.interactable = true;
                    }
                    else
                    {
                        repairButton.interactable = false;
                    }


                    // ===== upgrade
                    switch (currentPageCar.level)
                    {
                        // Each case shows the cost and title of the next level; for example, level
                        // 3 shows upgradeCost_lvl4 and upgradeFa + " 4". Level 6 and above fall to
                        // default, and the button below is disabled from maxCarLevel on.
                        case 1:
                            upgradeText.text = carEntities[pageIndex].upgradeCost_lvl2.ToString() + " " + coinFa;
                            upgradeTitleText.text = upgradeFa + " 2";
                            break;
                        case 2:
                            upgradeText.text = carEntities[pageIndex].upgradeCost_lvl3.ToString() + " " + coinFa;
                            upgradeTitleText.text = upgradeFa + " 3";
                            break;
                        case 3:
                            upgradeText.text = carEntities[pageIndex].upgradeCost_lvl4.ToString() + " " + coinFa;
                            upgradeTitleText.text = upgradeFa + " 4";
                            break;
                        case 4:
                            upgradeText.text = carEntities[pageIndex].upgradeCost_lvl5.ToString() + " " + coinFa;
                            upgradeTitleText.text = upgradeFa + " 5";
                            break;
                        case 5:
                            upgradeText.text = carEntities[pageIndex].upgradeCost_lvl6.ToString() + " " + coinFa;
                            upgradeTitleText.text = upgradeFa + " 6";
                            break;
                        default:
                            upgradeText.text = carEntities[pageIndex].upgradeCost_lvl6.ToString() + " " + coinFa;
                            upgradeTitleText.text = upgradeFa + " 7";
                            break;
                    }

                    if (currentPageCar.level < maxCarLevel)
                    {
                        upgradeButton.interactable = true;
                    }
                    else
                    {
                        upgradeButton.interactable = false;
                    }




                    // Removing all listeners before adding one keeps a single handler on the
                    // shared buy button; without it, each page change would stack another call.
                    buyCarButton.onClick.RemoveAllListeners();
                    buyCarButton.onClick.AddListener(SelectCar);
                }
                else
                {
                    buyCarButton.onClick.RemoveAllListeners();
                    buyCarButton.onClick.AddListener(BuyCar);

                    buyCarButton.interactable = true;
                    // Real-money cars show the price in toman, and the others in coins.
                    if (carEntities[pageIndex].buyRealMoney)
                    {
                        buyCarText.text = carEntities[pageIndex].buyPrice + " " + tomanFa;
                    }
                    else
                    {
                        buyCarText.text = carEntities[pageIndex].buyPrice + " " + coinFa;
                    }

                    // Upgrade and repair stay disabled until the car is owned, though their prices
                    // are still shown.
                    upgradeButton.interactable = false;
                    upgradeText.text = carEntities[pageIndex].upgradeCost_lvl2.ToString() + " " + coinFa;
                    upgradeTitleText.text = "2 " + upgradeFa;

                    repairButton.interactable = false;
                    repairText.text = carEntities[pageIndex].repairPrice.ToString() + " " + coinFa;
                }
            }
        }

        /// <summary>
        /// Hooked to the scroll view's page buttons in Start.
        /// </summary>
        void ButtonClickSound()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
        }

        #endregion
    }
}
