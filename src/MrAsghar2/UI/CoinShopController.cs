/*
 * Runs a shop panel that sells coin packs and chance packs through in-app purchases. Awake pulls
 * the player property and save services from the shared context, and Start binds every button and
 * writes each pack's size into its label. A buy button only starts a purchase on
 * InAppPurchaseController, handing over a matching completion method. When that method is called
 * back, it adds the pack size to the stored total, saves the new total, and refreshes the matching
 * display. Awake has to run before any completion callback, because the callbacks use the services
 * it caches.
 */
using Sky;
using Sky.Audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace MrAsghar2.UI
{

    public class CoinShopController : OpenFramework.MonoService
    {
        /// <summary>
        /// Refreshed after any chance pack is granted, so the chance-pack display shows the new
        /// count.
        /// </summary>
        public ChancyPackMenuController chancyPackController;

        [Space(5)]
        public GameObject shopPanel;

        [Space(5)]
        public Button openPanelButton_1;
        public Button openPanelButton_2;
        public Button closePanelButton;

        [Space(5)]
        public Button verySmallCoinPackButton;
        public Button smallCoinPackButton;
        public Button normalCoinPackButton;
        public Button largeCoinPackButton;
        public Button veryLargeCoinPackButton;

        [Space(5)]
        public Button verySmallChancePackButton;
        public Button smallChancePackButton;
        public Button normalChancePackButton;
        public Button largeChancePackButton;
        public Button veryLargeChancePackButton;

        [Space(5)]
        public Text verySmallCoinAmountText;
        public Text smallCoinAmountText;
        public Text normalCoinAmountText;
        public Text largeCoinAmountText;
        public Text veryLargeCoinAmountText;

        [Space(5)]
        public Text verySmallChanceAmountText;
        public Text smallChanceAmountText;
        public Text normalChanceAmountText;
        public Text largeChanceAmountText;
        public Text veryLargeChanceAmountText;

        /// <summary>
        /// Filled in by Awake from the context and used only by the purchase completion callbacks.
        /// </summary>
        private MrAsgharContext asgharContext;
        private PlayerPropertyService propertyService;
        private SaveLoadService saveLoadService;

        /// <summary>
        /// Coins granted by each pack. Start shows these same values in the coin labels, so a
        /// change made in the inspector updates both the label and the grant.
        /// </summary>
        [Space(5)]
        public int verySmallCoinPackAmount = 1000;
        public int smallCoinPackAmount = 2000;
        public int normalCoinPackAmount = 3000;
        public int largeCoinPackAmount = 4000;
        public int veryLargeCoinPackAmount = 5000;

        /// <summary>
        /// Chance packs granted by each pack. The labels and the grants read the same field.
        /// </summary>
        [Space(5)]
        public int verySmallChancePackAmount = 1;
        public int smallChancePackAmount = 3;
        public int normalChancePackAmount = 9;
        public int largeChancePackAmount = 25;
        public int veryLargeChancePackAmount = 60;

        /// <summary>
        /// The cast throws if the inherited context is not a MrAsgharContext, so this service only
        /// works under that context type.
        /// </summary>
        void Awake()
        {
            asgharContext = (MrAsgharContext)context;
            propertyService = asgharContext.playerPropertyService;
            saveLoadService = asgharContext.saveLoadService;
        }

        /// <summary>
        /// Listeners are added once here. Both open buttons lead to the same Open method.
        /// </summary>
        void Start()
        {
            openPanelButton_1.onClick.AddListener(Open);
            openPanelButton_2.onClick.AddListener(Open);
            closePanelButton.onClick.AddListener(Close);

            // Labels are set only at start, so changing an amount field at runtime changes the
            // grant but not the text shown.
            verySmallCoinAmountText.text = verySmallCoinPackAmount.ToString();
            smallCoinAmountText.text = smallCoinPackAmount.ToString();
            normalCoinAmountText.text = normalCoinPackAmount.ToString();
            largeCoinAmountText.text = largeCoinPackAmount.ToString();
            veryLargeCoinAmountText.text = veryLargeCoinPackAmount.ToString();

            verySmallChanceAmountText.text = verySmallChancePackAmount.ToString();
            smallChanceAmountText.text = smallChancePackAmount.ToString();
            normalChanceAmountText.text = normalChancePackAmount.ToString();
            largeChanceAmountText.text = largeChancePackAmount.ToString();
            veryLargeChanceAmountText.text = veryLargeChancePackAmount.ToString();

            // Each pack button has its own Buy method, which pairs it with one purchase call and
            // one completion callback.
            verySmallCoinPackButton.onClick.AddListener(BuyVerySmallCoinPack);
            smallCoinPackButton.onClick.AddListener(BuySmallCoinPack);
            normalCoinPackButton.onClick.AddListener(BuyNormalCoinPack);
            largeCoinPackButton.onClick.AddListener(BuyLargeCoinPack);
            veryLargeCoinPackButton.onClick.AddListener(BuyVeryLargeCoinPack);

            verySmallChancePackButton.onClick.AddListener(BuyVerySmallChancePack);
            smallChancePackButton.onClick.AddListener(BuySmallChancePack);
            normalChancePackButton.onClick.AddListener(BuyNormalChancePack);
            largeChancePackButton.onClick.AddListener(BuyLargeChancePack);
            veryLargeChancePackButton.onClick.AddListener(BuyVeryLargeChancePack);
        }

        /// <summary>
        /// Open and Close only toggle the panel and play the same UI sound. Close is private and is
        /// reached only through closePanelButton.
        /// </summary>
        public void Open()
        {
            AudioContext2D.Instance.PlaySFX(SFXType.FrequentUI, 0);
            shopPanel.SetActive(true);
        }
        private void Close()
        {
            AudioContext2D.Instance.PlaySFX(SFXType.FrequentUI, 0);
            shopPanel.SetActive(false);
        }

        /// <summary>
        /// Nothing is granted here. The coins are added only if InAppPurchaseController calls
        /// OnVerySmallCoinPackDone, so a purchase that never reports success grants nothing. The
        /// other coin Buy methods follow the same pattern, each with its own callback.
        /// </summary>
        public void BuyVerySmallCoinPack()
        {
            AudioContext2D.Instance.PlaySFX(SFXType.FrequentUI, 0);
            InAppPurchaseController.Instance.PurchaseVerySmallCoinPack(OnVerySmallCoinPackDone);
        }
        public void BuySmallCoinPack()
        {
            AudioContext2D.Instance.PlaySFX(SFXType.FrequentUI, 0);
            InAppPurchaseController.Instance.PurchaseSmallCoinPack(OnSmallCoinPackDone);
        }
        public void BuyNormalCoinPack()
        {
            AudioContext2D.Instance.PlaySFX(SFXType.FrequentUI, 0);
            InAppPurchaseController.Instance.PurchaseNormalCoinPack(OnNormalCoinPackDone);
        }
        public void BuyLargeCoinPack()
        {
            AudioContext2D.Instance.PlaySFX(SFXType.FrequentUI, 0);
            InAppPurchaseController.Instance.PurchaseLargeCoinPack(OnLargeCoinPackDone);
        }
        public void BuyVeryLargeCoinPack()
        {
            AudioContext2D.Instance.PlaySFX(SFXType.FrequentUI, 0);
            InAppPurchaseController.Instance.PurchaseVeryLargeCoinPack(OnVeryLargeCoinPackDone);
        }
        /// <summary>
        /// Works the same way as the coin purchases, but the callback adds to the chancePack
        /// property.
        /// </summary>
        public void BuyVerySmallChancePack()
        {
            AudioContext2D.Instance.PlaySFX(SFXType.FrequentUI, 0);
            InAppPurchaseController.Instance.PurchaseVerySmallChancePack(OnVerySmallChancePackDone);
        }
        public void BuySmallChancePack()
        {
            AudioContext2D.Instance.PlaySFX(SFXType.FrequentUI, 0);
            InAppPurchaseController.Instance.PurchaseSmallChancePack(OnSmallChancePackDone);
        }
        public void BuyNormalChancePack()
        {
            AudioContext2D.Instance.PlaySFX(SFXType.FrequentUI, 0);
            InAppPurchaseController.Instance.PurchaseNormalChancePack(OnNormalChancePackDone);
        }
        public void BuyLargeChancePack()
        {
            AudioContext2D.Instance.PlaySFX(SFXType.FrequentUI, 0);
            InAppPurchaseController.Instance.PurchaseLargeChancePack(OnLargeChancePackDone);
        }
        public void BuyVeryLargeChancePack()
        {
            AudioContext2D.Instance.PlaySFX(SFXType.FrequentUI, 0);
            InAppPurchaseController.Instance.PurchaseVeryLargeChancePack(OnVeryLargeChancePackDone);
        }

        /// <summary>
        /// Adds first, then saves whatever GetItValue returns, so the saved value already includes
        /// the grant. For example, with a stored value of 500 this saves 1500. Finally the main
        /// menu coin count is refreshed. Every coin callback differs only in which amount field it
        /// adds.
        /// </summary>
        void OnVerySmallCoinPackDone()
        {
            propertyService.AddItValue("coin", verySmallCoinPackAmount);
            saveLoadService.SaveProperty("coin", propertyService.GetItValue("coin"));
            MainMenuUIContext.instance.mainMenuHUDManager.RefreshCoinCount();
        }
        void OnSmallCoinPackDone()
        {
            propertyService.AddItValue("coin", smallCoinPackAmount);
            saveLoadService.SaveProperty("coin", propertyService.GetItValue("coin"));
            MainMenuUIContext.instance.mainMenuHUDManager.RefreshCoinCount();
        }
        void OnNormalCoinPackDone()
        {
            propertyService.AddItValue("coin", normalCoinPackAmount);
            saveLoadService.SaveProperty("coin", propertyService.GetItValue("coin"));
            MainMenuUIContext.instance.mainMenuHUDManager.RefreshCoinCount();
        }
        void OnLargeCoinPackDone()
        {
            propertyService.AddItValue("coin", largeCoinPackAmount);
            saveLoadService.SaveProperty("coin", propertyService.GetItValue("coin"));
            MainMenuUIContext.instance.mainMenuHUDManager.RefreshCoinCount();
        }
        void OnVeryLargeCoinPackDone()
        {
            propertyService.AddItValue("coin", veryLargeCoinPackAmount);
            saveLoadService.SaveProperty("coin", propertyService.GetItValue("coin"));
            MainMenuUIContext.instance.mainMenuHUDManager.RefreshCoinCount();
        }
        /// <summary>
        /// Follows the same add-then-save order under the chancePack key. Instead of the main menu
        /// HUD, it refreshes chancyPackController.
        /// </summary>
        void OnVerySmallChancePackDone()
        {
            propertyService.AddItValue("chancePack", verySmallChancePackAmount);
            saveLoadService.SaveProperty("chancePack", propertyService.GetItValue("chancePack"));
            chancyPackController.RefreshChancePackRelateds();
        }
        void OnSmallChancePackDone()
        {
            propertyService.AddItValue("chancePack", smallChancePackAmount);
            saveLoadService.SaveProperty("chancePack", propertyService.GetItValue("chancePack"));
            chancyPackController.RefreshChancePackRelateds();
        }
        void OnNormalChancePackDone()
        {
            propertyService.AddItValue("chancePack", normalChancePackAmount);
            saveLoadService.SaveProperty("chancePack", propertyService.GetItValue("chancePack"));
            chancyPackController.RefreshChancePackRelateds();
        }
        void OnLargeChancePackDone()
        {
            propertyService.AddItValue("chancePack", largeChancePackAmount);
            saveLoadService.SaveProperty("chancePack", propertyService.GetItValue("chancePack"));
            chancyPackController.RefreshChancePackRelateds();
        }
        void OnVeryLargeChancePackDone()
        {
            propertyService.AddItValue("chancePack", veryLargeChancePackAmount);
            saveLoadService.SaveProperty("chancePack", propertyService.GetItValue("chancePack"));
            chancyPackController.RefreshChancePackRelateds();
        }
    }
}
