/*
 * Shows a panel offering the shotgun for purchase and applies the unlock when the purchase
 * callback fires. The callback saves the UnlockShotgun flag, sets it on the game service, switches
 * the linked shoot button to its unlocked state, and hides the panel.
 */
using OpenFramework;
using UnityEngine;
using UnityEngine.UI;
using Sky.Audio;

namespace MrAsghar2
{
    public class WeaponBuyMenuController : MonoService
    {
        public GameObject panelObject;
        [Space(8)]
        public Button closeButton;
        public Button buyButton;
        [Space(8)]
        public ShootButtonController shootButtonController;
        MrAsgharContext asgharContext;
        void Start()
        {
            asgharContext = (MrAsgharContext)context;
            closeButton.onClick.AddListener(ClosePanel);
            buyButton.onClick.AddListener(BuyShotgun);
        }

        public void OpenPanel()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            panelObject.SetActive(true);
        }

        public void ClosePanel()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            panelObject.SetActive(false);
        }

        public void BuyShotgun()
        {
            // Nothing changes here. All unlock work happens in OnPurchaseCallBack, which runs only
            // if the purchase controller invokes it.
            InAppPurchaseController.Instance.PurchaseShotgun(OnPurchaseCallBack);
        }

        void OnPurchaseCallBack()
        {
            AudioContext2D.Instance.PlaySFX("RareUI", 1);
            // The flag is saved and set live, so both this session and later loads treat the
            // shotgun as unlocked.
            asgharContext.saveLoadService.SaveProperty("UnlockShotgun", true);
            asgharContext.gameService.shotgunUnlocked = true;
            shootButtonController.SetUnlocked();
            panelObject.SetActive(false);
        }
    }
}
