/*
 * Shows the shotgun button as locked or unlocked, and once unlocked reports press and release to
 * PlayerController. While locked, a click opens the weapon buy menu. SetUnlocked is called at
 * Start when the game service flag is set, or by the buy menu after a purchase. It swaps the
 * sprite, shows the bullet objects, and replaces the click handler with pointer-down and
 * pointer-up triggers. If a ShotgunManager is in the scene, its recharge callback drives
 * RefreshBullets.
 */
using MrAsghar2.GamePlay;
using MrAsghar2.WeaponSystem;
using OpenFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MrAsghar2
{
    public class ShootButtonController : MonoService
    {
        public Image buttonImage;
        public Sprite unlockButtonImage;
        [Space(8)]
        public GameObject lockIconObj;
        [Space(8)]
        public GameObject[] bulletsObjects;
        [Space(8)]
        public Image bulletImage_One;
        public Image bulletImage_Two;
        public Image bulletImage_Three;
        [Space(8)]
        public Button myButton;
        [Space(8)]
        public WeaponBuyMenuController buyMenuController;

        MrAsgharContext asgharContext;
        ShotgunManager shotgunManager;


        private void Start()
        {
            asgharContext = (MrAsgharContext)context;
            if (asgharContext.gameService.shotgunUnlocked)
                SetUnlocked();
            else
                myButton.onClick.AddListener(OpenWeaponBuyMenu);

            // The callback is assigned, not added, so it replaces any earlier handler. Without a
            // ShotgunManager the bullet images are never updated.
            shotgunManager = FindObjectOfType<ShotgunManager>();
            if (shotgunManager != null)
                shotgunManager.OnRechargeRefresh = RefreshBullets;

        }

        public void SetUnlocked()
        {
            buttonImage.sprite = unlockButtonImage;
            lockIconObj.SetActive(false);
            for (int i = bulletsObjects.Length - 1; i >= 0; i--)
                bulletsObjects[i].SetActive(true);

            // Drops the buy-menu click listener so that a tap no longer opens the purchase panel.
            myButton.onClick.RemoveAllListeners();
            SetListnersForShooting();
        }

        public void OpenWeaponBuyMenu()
        {
            buyMenuController.OpenPanel();
        }

        public void SetListnersForShooting()
        {
            // Expects an EventTrigger on this GameObject. Each call appends another press and
            // release pair to its trigger list.
            EventTrigger events = transform.GetComponent<EventTrigger>();
            EventTrigger.Entry entryPress = new EventTrigger.Entry();
            EventTrigger.Entry entryRelase = new EventTrigger.Entry();

            entryPress.eventID = EventTriggerType.PointerDown;
            entryPress.callback.AddListener((data) =>
            {
                PlayerController.instance.OnShootButtonDown();
            });
            events.triggers.Add(entryPress);

            entryRelase.eventID = EventTriggerType.PointerUp;
            entryRelase.callback.AddListener((data) =>
            {
                PlayerController.instance.OnShootButtonUp();
            });
            events.triggers.Add(entryRelase);
        }

        /// <summary>
        /// Loaded bullets show as full, the next slot shows recharge progress, and later slots are
        /// empty. For example, bullets 1 with progress 0.4 gives fills of 1, 0.4 and 0. Any count
        /// other than 0, 1 or 2 fills all three.
        /// </summary>
        void RefreshBullets()
        {
            if (shotgunManager.bullets == 0)
            {
                bulletImage_One.fillAmount = shotgunManager.GetRechargeBulletProgress();
                bulletImage_Two.fillAmount = 0;
                bulletImage_Three.fillAmount = 0;
            }
            else if (shotgunManager.bullets == 1)
            {
                bulletImage_One.fillAmount = 1;
                bulletImage_Two.fillAmount = shotgunManager.GetRechargeBulletProgress();
                bulletImage_Three.fillAmount = 0;
            }
            else if (shotgunManager.bullets == 2)
            {
                bulletImage_One.fillAmount = 1;
                bulletImage_Two.fillAmount = 1;
                bulletImage_Three.fillAmount = shotgunManager.GetRechargeBulletProgress();
            }
            else
            {
                bulletImage_One.fillAmount = 1;
                bulletImage_Two.fillAmount = 1;
                bulletImage_Three.fillAmount = 1;
            }
        }
    }
}
