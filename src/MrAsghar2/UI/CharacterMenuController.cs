/*
 * Runs a character screen with three tabs: upgrade, weapon and appearance. Open shows the outer
 * panel and always lands on the upgrade tab. Each tab method first calls CloseAllTabs, which hides
 * all three panels and marks all three buttons unselected, and then shows and marks its own tab,
 * so only one tab is marked at a time. Button listeners are wired once in Start, and every open,
 * close or tab switch plays the "FrequentUI" sound.
 */
using Sky.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace MrAsghar2.UI
{
    public class CharacterMenuController : MonoBehaviour
    {
        /// <summary>
        /// Outer panel that only Open and Close toggle; the three tab panels below are switched by
        /// the tab methods.
        /// </summary>
        public GameObject characterMenuPanel;
        public GameObject upgradeMenuPanel;
        public GameObject weaponMenuPanel;
        public GameObject appearanceMenuPanel;
        [Space(7f)]
        public Button closeBtn;
        public Button characterMenuBtn;
        [Space(7f)]
        public Button upgradeMenuBtn;
        public Button weaponMenuBtn;
        public Button appearanceMenuBtn;
        [Space(7f)]
        public Image upgradeMenuBtnImage;
        public Image weaponMenuBtnImage;
        public Image appearanceMenuBtnImage;
        [Space(7f)]
        public CharacterUpgradeMenu chUpgradeMenu;
        public WeaponShopController weaponMenu;
        public AppearanceMenuController appreanceMenu;
        [Space(7f)]
        public Sprite selectedButtonSprite;
        public Sprite unSelectedButtonSprite;
        /// <summary>
        /// Each listener is added only if its button is assigned, so an unassigned button is
        /// skipped and its action can then only be reached from code.
        /// </summary>
        private void Start()
        {
            if (upgradeMenuBtn != null)
            {
                upgradeMenuBtn.onClick.AddListener(OpenUpgradeMenu);
            }
            if (weaponMenuBtn != null)
            {
                weaponMenuBtn.onClick.AddListener(OpenWeaponMenu);
            }
            if (appearanceMenuBtn != null)
            {
                appearanceMenuBtn.onClick.AddListener(OpenAppearanceMenu);
            }
            if (characterMenuBtn != null)
            {
                characterMenuBtn.onClick.AddListener(Open);
            }
            if (closeBtn != null)
            {
                closeBtn.onClick.AddListener(Close);
            }

        }
        /// <summary>
        /// Puts every tab back to hidden, unselected and clickable; the Open*Menu methods call this
        /// before selecting one tab.
        /// </summary>
        private void CloseAllTabs()
        {
            if (upgradeMenuPanel != null)
            {
                upgradeMenuPanel.SetActive(false);
            }
            if (weaponMenuPanel != null)
            {
                weaponMenuPanel.SetActive(false);
            }
            if (appearanceMenuPanel != null)
            {
                appearanceMenuPanel.SetActive(false);
            }
            upgradeMenuBtnImage.sprite = unSelectedButtonSprite;
            weaponMenuBtnImage.sprite = unSelectedButtonSprite;
            appearanceMenuBtnImage.sprite = unSelectedButtonSprite;
            upgradeMenuBtn.interactable = true;
            weaponMenuBtn.interactable = true;
            appearanceMenuBtn.interactable = true;
        }
        /// <summary>
        /// Goes straight to the upgrade tab, which makes it the default; OpenUpgradeMenu plays the
        /// sound as well, so opening plays it twice.
        /// </summary>
        public void Open()
        {
            if (characterMenuPanel != null)
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI");
                characterMenuPanel.SetActive(true);
                OpenUpgradeMenu();
            }
        }
        /// <summary>
        /// Hides only the outer panel and leaves the tab panels as they were; the next Open
        /// reselects the upgrade tab anyway.
        /// </summary>
        public void Close()
        {
            if (characterMenuPanel != null)
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI");
                characterMenuPanel.SetActive(false);
            }
        }
        /// <summary>
        /// Also calls ResetMenu on the upgrade menu, so each time this tab is shown, earlier food
        /// picks are dropped and the current stats are redrawn.
        /// </summary>
        public void OpenUpgradeMenu()
        {
            if (upgradeMenuPanel != null)
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI");
                CloseAllTabs();
                // Making the current tab's button non-interactable means clicking the tab that is
                // already open does nothing.
                upgradeMenuBtn.interactable = false;
                upgradeMenuPanel.SetActive(true);
                upgradeMenuBtnImage.sprite = selectedButtonSprite;
                chUpgradeMenu.ResetMenu();
            }
        }
        /// <summary>
        /// Uses the same steps as the upgrade tab but makes no reset call, so the weapon panel
        /// keeps whatever state it had.
        /// </summary>
        public void OpenWeaponMenu()
        {
            if (weaponMenuPanel != null)
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI");
                CloseAllTabs();
                weaponMenuBtn.interactable = false;
                weaponMenuPanel.SetActive(true);
                weaponMenuBtnImage.sprite = selectedButtonSprite;
                
            }
        }
        /// <summary>
        /// Uses the same steps as the weapon tab, with no refresh of the appearance content.
        /// </summary>
        public void OpenAppearanceMenu()
        {
            if (appearanceMenuPanel != null)
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI");
                CloseAllTabs();
                appearanceMenuBtn.interactable = false;
                appearanceMenuPanel.SetActive(true);
                appearanceMenuBtnImage.sprite = selectedButtonSprite;
            }
        }
    }
}
