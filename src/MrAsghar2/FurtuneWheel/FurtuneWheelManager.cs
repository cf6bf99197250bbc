/*
 * Runs the main-menu prize wheel. Start caches the player property, save and weapon services from
 * the context and wires the open, close and turn buttons. Opening the panel calls RefreshItems,
 * which draws a random item and count for each item sector. TurnWheel spends one chip, starts the
 * wheel controller's spin and saves the chip total. The public Select...Event methods, which
 * nothing in this class calls, grant the landed sector's reward using the last drawn indices and
 * counts, save it, show it in the reward panel and draw a new offer, so those drawn values are the
 * state shared between drawing and granting.
 */
using MrAsghar2;
using MrAsghar2.Character;
using MrAsghar2.UI;
using MrAsghar2.WeaponSystem;
using OpenAudio;
using OpenFramework;
using OpenUi;
using Sky.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MrAsghar2.FurtuneWheel
{
    public class FurtuneWheelManager : MonoService
    {
        public Sky.FurtuneWheel.FurtuneWheelController furtuneWheelController;
        public RewardPanelManager rewardPanelController;
        public GameObject furtuneWheelPanel;

        [Space] public Button openFurtunePanelButton;
        public Button closeFurtunePanelButton;
        public Button turnWheelButton;

        /// <summary>
        /// Candidate items for each sector; RefreshItems picks one random index from each array, so
        /// every array needs at least one entry or the sprite lookup throws.
        /// </summary>
        [Space] public SectorFruitItem[] fruitItems;
        public SectorSweetyItem[] sweetyItems;
        public SectorDrinkItem[] drinkItems;
        public SectorWeaponPartItem[] weaponPartItems;
        public SectorWeaponItem[] weaponItems;

        [Space] public Sprite smallCoinSpr;
        public Sprite bigCoinSpr;

        [Space] public Image sweetySectorImage;
        public Image fruitSectorImage;
        public Image drinkPartSectorImage;
        public Image weaponPartSectorImage;
        public Image weaponSectorImage;

        [Space] public Text coinSectorText_1;
        public Text coinSectorText_2;
        public Text coinSectorText_3;
        public Text sweetySectorText;
        public Text fruitSectorText;
        public Text weaponPartSectorText;
        public Text drinkPartSectorText;

        /// <summary>
        /// Fixed coin rewards, one per coin sector; as shorts they must stay below 32767, and they
        /// widen to int when passed to AddItValue.
        /// </summary>
        [Space] public short coinSectorOneAmount = 100;
        public short coinSectorTwoAmount = 250;
        public short coinSectorThreeAmount = 500;
        /// <summary>
        /// Bounds for item counts passed to Random.Range(int, int), which excludes the upper bound:
        /// with 1 and 2 every count is 1, and allowing a count of 2 needs a max of 3; equal bounds
        /// return the min.
        /// </summary>
        public short itemSectorsMinAmount = 1;
        public short itemSectorsMaxAmount = 2;

        [Space] public GameObject turnTextObject;

        private MrAsgharContext asgharContext;
        private PlayerPropertyService propertyService;
        private SaveLoadService saveLoadService;
        private WeaponsManager wManager;

        /// <summary>
        /// Counts drawn by RefreshItems; the sector labels show them, and the matching Select event
        /// credits exactly that amount, so label and reward always agree.
        /// </summary>
        private short fruitCount;
        private short sweetyCount;
        private short weaponPartCount;
        private short drinkCount;

        /// <summary>
        /// Indices into the sector arrays drawn by RefreshItems; they fix which item a sector shows
        /// and which one its Select event grants, so they must be drawn before any Select event
        /// runs.
        /// </summary>
        private short fruitItemID;
        private short sweetyItemID;
        private short weaponPartID;
        private short drinkPartID;
        private short weaponID;

        // Start is called before the first frame update
        void Start()
        {
            // The cast throws if context is not a MrAsgharContext; the services are cached before
            // the listeners below are added, so no handler can run without them.
            asgharContext = (MrAsgharContext) context;
            propertyService = asgharContext.playerPropertyService;
            saveLoadService = asgharContext.saveLoadService;
            wManager = asgharContext.gameService.weaponManager;

            turnWheelButton.onClick.AddListener(TurnWheel);
            openFurtunePanelButton.onClick.AddListener(OpenFurtuneWheelPanel);
            closeFurtunePanelButton.onClick.AddListener(CloseFurtuneWheelPanel);
        }

        public void OpenFurtuneWheelPanel()
        {
            // Opens only when the panel is closed, so a second click cannot reroll the offer, and
            // only while the chip count (0 when the property is missing) is above zero.
            if (!furtuneWheelPanel.activeSelf && asgharContext.playerPropertyService.GetItValue("pChip", 0) > 0)
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI", 0, false);
                RefreshItems();
                furtuneWheelPanel.SetActive(true);
            }
        }

        public void CloseFurtuneWheelPanel()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI", 0, false);
            furtuneWheelPanel.SetActive(false);
        }

        public void TurnWheel()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI", 0, false);
            // Everything below runs only when TryConsumeItValue reports that one chip was taken;
            // otherwise only the first click sound plays.
            if (propertyService.TryConsumeItValue("pChip", 1))
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI", 1, false);
                furtuneWheelController.TurnWheel(0.65f);
                // Saves the chip total read back after the spend, so the stored value matches the
                // in-memory one, then refreshes the menu chip label.
                saveLoadService.SaveProperty("pChip", propertyService.GetItValue("pChip", 0));
                MainMenuUIContext.instance.chipUIManager.RefreshChipCount();
                // Hides the close button and turn hint; only RefreshItems shows them again, and
                // each Select event calls it after granting its reward.
                closeFurtunePanelButton.gameObject.SetActive(false);
                turnTextObject.SetActive(false);
            }
        }

        public void RefreshItems()
        {
            // Integer Random.Range excludes its upper bound, so each index lies in 0..Length-1; on
            // an empty array it returns 0, and the sprite lookup below then throws.
            fruitItemID = (short) Random.Range(0, fruitItems.Length);
            sweetyItemID = (short) Random.Range(0, sweetyItems.Length);
            drinkPartID = (short) Random.Range(0, drinkItems.Length);
            weaponPartID = (short) Random.Range(0, weaponPartItems.Length);
            weaponID = (short) Random.Range(0, weaponItems.Length);

            fruitCount = (short) Random.Range(itemSectorsMinAmount, itemSectorsMaxAmount);
            sweetyCount = (short) Random.Range(itemSectorsMinAmount, itemSectorsMaxAmount);
            drinkCount = (short) Random.Range(itemSectorsMinAmount, itemSectorsMaxAmount);
            weaponPartCount = (short) Random.Range(itemSectorsMinAmount, itemSectorsMaxAmount);

            coinSectorText_1.text = coinSectorOneAmount.ToString();
            coinSectorText_2.text = coinSectorTwoAmount.ToString();
            coinSectorText_3.text = coinSectorThreeAmount.ToString();
            fruitSectorText.text = fruitCount.ToString();
            sweetySectorText.text = sweetyCount.ToString();
            drinkPartSectorText.text = drinkCount.ToString();
            weaponPartSectorText.text = weaponPartCount.ToString();

            fruitSectorImage.sprite = fruitItems[fruitItemID].itemSprite;
            sweetySectorImage.sprite = sweetyItems[sweetyItemID].itemSprite;
            drinkPartSectorImage.sprite = drinkItems[drinkPartID].itemSprite;
            weaponPartSectorImage.sprite = weaponPartItems[weaponPartID].itemSprite;
            weaponSectorImage.sprite = weaponItems[weaponID].itemSprite;

            closeFurtunePanelButton.gameObject.SetActive(true);
            turnTextObject.SetActive(true);
        }

        public void SelectFruitSectionEvent()
        {
            // The property key is the enum member's name: if the drawn entry is FruitItem.Apple
            // with count 1, the "Apple" value rises by 1, and the total read back is what gets
            // saved.
            propertyService.AddItValue(fruitItems[fruitItemID].type.ToString(), fruitCount);
            saveLoadService.SaveProperty(fruitItems[fruitItemID].type.ToString(),
                propertyService.GetItValue(fruitItems[fruitItemID].type.ToString(), 0));
            rewardPanelController.OpenPanel_ItemMode(fruitItems[fruitItemID].itemSprite, fruitCount);
            RefreshItems();
        }

        public void SelectSweetySectionEvent()
        {
            propertyService.AddItValue(sweetyItems[sweetyItemID].type.ToString(), sweetyCount);
            saveLoadService.SaveProperty(sweetyItems[sweetyItemID].type.ToString(),
                propertyService.GetItValue(sweetyItems[sweetyItemID].type.ToString(), 0));
            rewardPanelController.OpenPanel_ItemMode(sweetyItems[sweetyItemID].itemSprite, sweetyCount);
            RefreshItems();
        }

        public void SelectDrinkSectionTwoEvent()
        {
            propertyService.AddItValue(drinkItems[drinkPartID].type.ToString(), drinkCount);
            saveLoadService.SaveProperty(drinkItems[drinkPartID].type.ToString(),
                propertyService.GetItValue(drinkItems[drinkPartID].type.ToString(), 0));
            rewardPanelController.OpenPanel_ItemMode(drinkItems[drinkPartID].itemSprite, drinkCount);
            RefreshItems();
        }

        public void SelectCoinSectionOneEvent()
        {
            // Coin sectors add a fixed amount to the "coin" key and also refresh the menu HUD coin
            // count, which the item sectors do not do.
            propertyService.AddItValue("coin", coinSectorOneAmount);
            saveLoadService.SaveProperty("coin", propertyService.GetItValue("coin", 0));
            MainMenuUIContext.instance.mainMenuHUDManager.RefreshCoinCount();
            rewardPanelController.OpenPanel_ItemMode(smallCoinSpr, coinSectorOneAmount);
            RefreshItems();
        }

        public void SelectCoinSectionTwoEvent()
        {
            propertyService.AddItValue("coin", coinSectorTwoAmount);
            saveLoadService.SaveProperty("coin", propertyService.GetItValue("coin", 0));
            MainMenuUIContext.instance.mainMenuHUDManager.RefreshCoinCount();
            rewardPanelController.OpenPanel_ItemMode(smallCoinSpr, coinSectorTwoAmount);
            RefreshItems();
        }

        public void SelectCoinSectionThreeEvent()
        {
            propertyService.AddItValue("coin", coinSectorThreeAmount);
            saveLoadService.SaveProperty("coin", propertyService.GetItValue("coin", 0));
            MainMenuUIContext.instance.mainMenuHUDManager.RefreshCoinCount();
            rewardPanelController.OpenPanel_ItemMode(bigCoinSpr, coinSectorThreeAmount);
            RefreshItems();
        }

        public void SelectWeaponPartSectionEvent()
        {
            propertyService.AddItValue(weaponPartItems[weaponPartID].type.ToString(), weaponPartCount);
            saveLoadService.SaveProperty(weaponPartItems[weaponPartID].type.ToString(),
                propertyService.GetItValue(weaponPartItems[weaponPartID].type.ToString(), 0));
            rewardPanelController.OpenPanel_ItemMode(weaponPartItems[weaponPartID].itemSprite, weaponPartCount);
            RefreshItems();
        }

        public void SelectWeaponSectionEvent()
        {
            Weapon weapon = null;
            // Every step runs only if the weapon manager finds the weapon; otherwise nothing is
            // granted, shown or redrawn, and the close button stays hidden.
            if (wManager.TryGetWeapon(weaponItems[weaponID].type, ref weapon))
            {
                wManager.SetWeaponUnlocked(weaponItems[weaponID].type);
                // Resets the weapon to full strength before saving, so the saved strength is the
                // full value.
                weapon.currentStrenght = weapon.strenght;
                saveLoadService.SaveWeaponUnlocked(weapon, true);
                saveLoadService.SaveWeaponStrength(weapon);
                // A weapon sector always grants exactly one weapon.
                rewardPanelController.OpenPanel_ItemMode(weaponItems[weaponID].itemSprite, 1);
                
                RefreshItems();
            }
        }
    }
}
