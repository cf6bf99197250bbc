/*
 * Shows a reward panel in one of two layouts, an item image or a weapon image, each with a count
 * text, and hides it again when the confirm button is pressed. Each open method turns off the
 * other layout's image object before showing the panel, so a panel reused for an item after a
 * weapon shows only one image. Each open method also fires the animator's "Open" trigger.
 */
using OpenFramework;
using Sky.Audio;
using UnityEngine.UI;
using UnityEngine;

namespace MrAsghar2.FurtuneWheel
{
    public class RewardPanelManager : MonoBehaviour
    {
        public GameObject panelObject;

        public GameObject WeaponImageObj;
        public GameObject itemImageObj;

        [Space(5)]
        public Text countText;
        [Space(5)]
        public Image itemImage;
        public Image weaponImage;
        [Space(5)]
        public Button confirmButton;

        [Space(5)]
        public Animator anim;

        private void Start()
        {
            confirmButton.onClick.AddListener(ClosePanel);
        }

        public void OpenPanel_ItemMode(Sprite itemSpr,int itemCount)
        {
            itemImageObj.SetActive(true);
            WeaponImageObj.SetActive(false);

            itemImage.sprite = itemSpr;
            countText.text = itemCount.ToString();

            panelObject.SetActive(true);

            anim.SetTrigger("Open");
        }

        public void OpenPanel_WeaponMode(Sprite itemSpr, int itemCount)
        {
            itemImageObj.SetActive(false);
            WeaponImageObj.SetActive(true);

            weaponImage.sprite = itemSpr;
            countText.text = itemCount.ToString();

            panelObject.SetActive(true);

            anim.SetTrigger("Open");
        }

        public void ClosePanel()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            // Only the panel object is hidden here; the two image objects keep their state until
            // the next open call picks a layout again.
            panelObject.SetActive(false);
        }
    }
}
