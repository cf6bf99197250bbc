/*
 * Drives a paged weapon shop in which each scroll page shows one WeaponMenuEntity. When
 * ScrollSnapRect changes page it calls RefreshPage, which records currentPageIndex, fills the
 * texts and tints the three crafting-part icons. It also decides which buttons are enabled and
 * whether the buy button selects or buys. Coin purchases are paid directly, while real-money
 * entries go through the in-app purchase controller and finish in its callback. Crafting spends
 * coin plus one of each of three parts, and every successful path updates the weapon manager,
 * saves the result and refreshes the current page.
 */
using MrAsghar2.WeaponSystem;
using Sky.Audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MrAsghar2.UI
{

    public class WeaponShopController : OpenFramework.MonoService
    {
        public ScrollSnapRect scrollSnapRect;
        [Space(7f)]
        public WeaponMenuEntity[] weaponEntities;

        [Space(7f)]
        public Button craftButton;
        public Button buyButton;

        [Space(7f)]
        public Image constituentPartOneImage;
        public Image constituentPartTwoImage;
        public Image constituentPartThreeImage;

        [Space(7f)]
        public Text weaponNameText;
        public Text weaponLevelText;
        [Space(7f)]
        public Text craftPriceText;
        public Text buyPriceText;
        [Space(7f)]
        public Text powerText;
        public Text strengthText;
        public Text speedText;

        [Space(7f)]
        public string coinFa;
        public string tomanFa;
        public string levelFa;
        public string selectFa;

        private MrAsgharContext asgharContext;

        private WeaponsManager wManager;
        private ItemManager itemManager;

        /// <summary>
        /// Filled by RefreshPage from the item manager and used only for the part icons.
        /// </summary>
        private WeaponPartItem weaponPartOne;
        private WeaponPartItem weaponPartTwo;
        private WeaponPartItem weaponPartThree;

        /// <summary>
        /// Set by RefreshPage; all three must be true before the craft button is enabled.
        /// </summary>
        private bool partOneExists;
        private bool partTwoExists;
        private bool partThreeExists;

        /// <summary>
        /// Index of the page last shown. Every action reads the entity at this index, so
        /// RefreshPage must have set it before any button is used.
        /// </summary>
        private int currentPageIndex;

        private void Start()
        {
            asgharContext = context as MrAsgharContext;
            wManager = asgharContext.gameService.weaponManager;
            itemManager = asgharContext.gameService.itemManager;

            // Assigning replaces any handler already stored in these fields rather than adding to
            // it.
            scrollSnapRect.OnChangePage = new UnityAction<int>(RefreshPage);
            scrollSnapRect.OnChangePageButtonsClick = new UnityAction(ButtonClickSound);

            // The craft button keeps this single listener, while RefreshPage swaps the buy
            // button's listener.
            craftButton.onClick.AddListener(CraftWeapon);
        }

        /// <summary>
        /// Makes the shown weapon current, saves its name as the current weapon and redraws the
        /// page. In the redraw the buy button stays disabled when the weapon manager reports this
        /// weapon as current.
        /// </summary>
        public void SelectWeapon()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
            wManager.SelectWeapon(weaponEntities[currentPageIndex].myType);
            asgharContext.saveLoadService.SaveCurrentWeapon(wManager.currentWeapon.enName);

            RefreshPage(currentPageIndex);
        }


        public void BuyWeapon()
        {
            // Coin-priced entries are paid here. Real-money entries only start a purchase and
            // finish in OnBrokenShotgunPurchaseDone.
            if (!weaponEntities[currentPageIndex].realMoneyBuy)
            {
                if (asgharContext.playerPropertyService.TryConsumeItValue("coin", weaponEntities[currentPageIndex].buyPrice))
                {
                    AudioContext2D.Instance.PlaySFX("RareUI", 1);
                    // The weapon is unlocked before it is selected. The strength and save calls
                    // that follow act on wManager.currentWeapon.
                    wManager.SetWeaponUnlocked(weaponEntities[currentPageIndex].myType);
                    wManager.SelectWeapon(weaponEntities[currentPageIndex].myType);
                    wManager.currentWeapon.currentStrenght = wManager.currentWeapon.strenght;
                    asgharContext.saveLoadService.SaveWeaponStrength(wManager.currentWeapon);
                    asgharContext.saveLoadService.SaveCurrentWeapon(wManager.currentWeapon.enName);
                    // if it's new weapon then save it

                    asgharContext.saveLoadService.SaveWeaponUnlocked(wManager.currentWeapon, true);
                    RefreshPage(currentPageIndex);
                }
                else
                {
                    // there is no enough coin
                    AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
                    MainMenuUIContext.instance.messageBox.OpenNoCoinMessage();
                }
            }
            else
            {
                // real money needed
                AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
                // The callback runs later and reads currentPageIndex at that time, so it acts on
                // whatever page is shown when the purchase completes.
                InAppPurchaseController.Instance.PurchaseGoldenAxe(OnBrokenShotgunPurchaseDone);
            }
        }

        /// <summary>
        /// Completes a real-money purchase with the same unlock, select, full-strength and save
        /// steps as a coin purchase.
        /// </summary>
        private void OnBrokenShotgunPurchaseDone()
        {
            AudioContext2D.Instance.PlaySFX("RareUI", 1);
            wManager.SetWeaponUnlocked(weaponEntities[currentPageIndex].myType);
            wManager.SelectWeapon(weaponEntities[currentPageIndex].myType);
            wManager.currentWeapon.currentStrenght = wManager.currentWeapon.strenght;
            asgharContext.saveLoadService.SaveWeaponStrength(wManager.currentWeapon);
            asgharContext.saveLoadService.SaveCurrentWeapon(wManager.currentWeapon.enName);
            // if it's new weapon then save it

            asgharContext.saveLoadService.SaveWeaponUnlocked(wManager.currentWeapon, true);
            RefreshPage(currentPageIndex);
        }

        /// <summary>
        /// Relies on RefreshPage having enabled the craft button only when all three parts are
        /// owned; the parts are not checked again here. Coin is consumed first, and nothing else
        /// happens if there is not enough.
        /// </summary>
        public void CraftWeapon()
        {
            if (asgharContext.playerPropertyService.TryConsumeItValue("coin", weaponEntities[currentPageIndex].craftPrice))
            {
                AudioContext2D.Instance.PlaySFX("RareUI", 1);
                wManager.SetWeaponUnlocked(weaponEntities[currentPageIndex].myType);
                // SelectWeapon also plays a click, saves the current weapon and redraws the page
                // before the parts are consumed. That is why the RefreshPage at the end is the one
                // that shows the reduced part counts.
                SelectWeapon();
                wManager.currentWeapon.currentStrenght = wManager.currentWeapon.strenght;
                asgharContext.saveLoadService.SaveWeaponStrength(wManager.currentWeapon);
                // if it's new weapon then save it
                asgharContext.saveLoadService.SaveWeaponUnlocked(wManager.currentWeapon, true);

                // One of each constituent part is consumed, and each part's new count is saved
                // below.
                asgharContext.playerPropertyService.TryConsumeItValue(weaponEntities[currentPageIndex].constituentPart1.ToString(), 1);
                asgharContext.playerPropertyService.TryConsumeItValue(weaponEntities[currentPageIndex].constituentPart2.ToString(), 1);
                asgharContext.playerPropertyService.TryConsumeItValue(weaponEntities[currentPageIndex].constituentPart3.ToString(), 1);
                asgharContext.saveLoadService.SaveProperty(weaponEntities[currentPageIndex].constituentPart1.ToString(), asgharContext.playerPropertyService.GetItValue(weaponEntities[currentPageIndex].constituentPart1.ToString(), 0));
                asgharContext.saveLoadService.SaveProperty(weaponEntities[currentPageIndex].constituentPart2.ToString(), asgharContext.playerPropertyService.GetItValue(weaponEntities[currentPageIndex].constituentPart2.ToString(), 0));
                asgharContext.saveLoadService.SaveProperty(weaponEntities[currentPageIndex].constituentPart3.ToString(), asgharContext.playerPropertyService.GetItValue(weaponEntities[currentPageIndex].constituentPart3.ToString(), 0));

                RefreshPage(currentPageIndex);
            }
            else
            {
                // there is no enough coin
                AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
                MainMenuUIContext.instance.messageBox.OpenNoCoinMessage();
            }
        }

        //start refresh metodOoz
        public void RefreshPage(int index)
        {
            currentPageIndex = index;
            weaponNameText.text = weaponEntities[index].faName;
            weaponLevelText.text = weaponEntities[index].level;
            powerText.text = weaponEntities[index].power;
            strengthText.text = weaponEntities[index].strength;
            speedText.text = weaponEntities[index].speed;

            if (!weaponEntities[index].realMoneyBuy)
                buyPriceText.text = weaponEntities[index].buyPrice.ToString() + " " + coinFa;
            else
                buyPriceText.text = weaponEntities[index].buyPrice.ToString() + " " + tomanFa;

            // Real-money and default weapons show no craft price, and below their part icons are
            // hidden with alpha zero.
            if ((weaponEntities[index].realMoneyBuy) || (weaponEntities[index].defaultWeapon))
                craftPriceText.text = string.Empty;
            else
                craftPriceText.text = weaponEntities[index].craftPrice.ToString() + " " + coinFa;

            // deactive buttons it will be active only if conditions met
            craftButton.interactable = false;
            buyButton.interactable = false;

            partOneExists = false;
            partTwoExists = false;
            partThreeExists = false;

            if ((weaponEntities[index].realMoneyBuy) || (weaponEntities[index].defaultWeapon))
            {
                constituentPartOneImage.color = new Color(0.4f, 0.4f, 0.4f, 0f);
                constituentPartTwoImage.color = new Color(0.4f, 0.4f, 0.4f, 0f);
                constituentPartThreeImage.color = new Color(0.4f, 0.4f, 0.4f, 0f);
            }
            else
            {
                // A part missing from the item manager logs an error and returns early, which
                // leaves both buttons disabled for this page.
                if (!itemManager.TryGetWeaponPartData(weaponEntities[index].constituentPart1, ref weaponPartOne))
                {
                    Debug.LogError("weapon Part Not Defined!");
                    return;
                }

                if (!itemManager.TryGetWeaponPartData(weaponEntities[index].constituentPart2, ref weaponPartTwo))
                {
                    Debug.LogError("weapon Part Not Defined!");
                    return;
                }

                if (!itemManager.TryGetWeaponPartData(weaponEntities[index].constituentPart3, ref weaponPartThree))
                {
                    Debug.LogError("weapon Part Not Defined!");
                    return;
                }

                constituentPartOneImage.sprite = weaponPartOne.itemSpr;
                constituentPartTwoImage.sprite = weaponPartTwo.itemSpr;
                constituentPartThreeImage.sprite = weaponPartThree.itemSpr;

                // Owned parts are shown at full colour. Missing ones are greyed at 0.3 alpha and
                // keep their flag false.
                if (!itemManager.CheckWeaponPartAvailable(weaponEntities[index].constituentPart1))
                {
                    constituentPartOneImage.color = new Color(0.4f, 0.4f, 0.4f, 0.3f);
                }
                else
                {
                    partOneExists = true;
                    constituentPartOneImage.color = new Color(1f, 1f, 1f, 1f);
                }

                if ((weaponEntities[index].realMoneyBuy) || (!itemManager.CheckWeaponPartAvailable(weaponEntities[index].constituentPart2)))
                {
                    constituentPartTwoImage.color = new Color(0.4f, 0.4f, 0.4f, 0.3f);
                }
                else
                {
                    partTwoExists = true;
                    constituentPartTwoImage.color = new Color(1f, 1f, 1f, 1f);
                }

                if ((weaponEntities[index].realMoneyBuy) || (!itemManager.CheckWeaponPartAvailable(weaponEntities[index].constituentPart3)))
                {
                    constituentPartThreeImage.color = new Color(0.4f, 0.4f, 0.4f, 0.3f);
                }
                else
                {
                    partThreeExists = true;
                    constituentPartThreeImage.color = new Color(1f, 1f, 1f, 1f);
                }
            }

            Weapon myWeapon = null;

            // If the weapon manager does not know the type, both buttons stay disabled.
            if (wManager.TryGetWeapon(weaponEntities[index].myType, ref myWeapon))
            {
                if ((myWeapon.unlocked) || (myWeapon.defaultWeapon))
                {
                    // Owned weapons show the select label in place of the price.
                    buyPriceText.text = selectFa;
                    if (wManager.currentWeapon.weaponModel != weaponEntities[index].myType)
                    {
                        buyButton.interactable = true;
                        // RemoveAllListeners drops only listeners added from code. After this the
                        // buy button runs the action chosen here plus any listener set in the
                        // Inspector.
                        buyButton.onClick.RemoveAllListeners();
                        buyButton.onClick.AddListener(SelectWeapon);
                    }
                }
                else
                {
                    buyButton.interactable = true;

                    if ((!weaponEntities[index].realMoneyBuy) && (partOneExists) && (partTwoExists) && (partThreeExists))
                        craftButton.interactable = true;

                    buyButton.onClick.RemoveAllListeners();
                    buyButton.onClick.AddListener(BuyWeapon);
                }
            }
        }
        //finish refresh metodOoz

        private void ButtonClickSound()
        {
            // Hooked to scrollSnapRect's page buttons in Start.
            AudioContext2D.Instance.PlaySFX("FrequentUI", 0);
        }

    }

}
