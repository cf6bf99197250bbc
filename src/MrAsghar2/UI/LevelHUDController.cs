/*
 * Updates the in-level HUD: the spent-versus-fair time and hiding-count labels, the action button
 * icon, the weapon icon with a four-band health sprite, the power-up icons and the red warning
 * objects. It also runs a scavenging timer. RunScavengingTimer shows a radial image, Update fills
 * it over the given time, and the image is hidden once the time has passed or
 * CancelScavengingTimer is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MrAsghar2.UI
{
    public class LevelHUDController : MonoBehaviour
    {
        [Header("Level Fair Time Texts")]
        public Text fairTimeText;

        [Space(8), Header("Character Unhiding Counts")]
        public Text fairUnhidingCountText;

        [Space(8)]
        public Image actionButtonIconImage;
        public Sprite attackIcon;
        public Sprite scavengeIcon;
        public Sprite moveIcon;
        public Sprite noneIcon;

        [Space(8)]
        public GameObject scavengingTimerObject;
        public Image scavengingTimerImage;

        [Space(8)]
        public Image weaponIconImage;
        public Image weaponHealthImage;
        public Sprite greenHealthSpr;
        public Sprite yellowHealthSpr;
        public Sprite orangeHealthSpr;
        public Sprite redHealthSpr;

        [Space(8)]
        public GameObject redTimer;
        public GameObject redHidingCounter;

        [Space(8)]
        public GameObject extraLiveIcon;
        public GameObject extraChanceIcon;
        public GameObject energyDrinkIcon;


        /// <summary>
        /// Scavenging timer state, written by RunScavengingTimer and advanced each frame by Update
        /// while scavengingTimer is true.
        /// </summary>
        float ellapsedTime;
        float targetTime;
        bool scavengingTimer;

        void Awake()
        {
            // Replaces any image assigned in the inspector with the one tagged ActionImageIcon.
            // SetActionButtonIcon always writes to that tagged image.
            actionButtonIconImage = GameObject.FindGameObjectWithTag("ActionImageIcon").GetComponent<Image>();
        }

        void Update()
        {
            if (scavengingTimer)
            {
                // The fill grows by deltaTime/targetTime each frame. For example, with targetTime
                // 2 and 0.02 s frames, it adds 0.01 per frame and reaches full after about 100
                // frames. The image is hidden on the first frame after the elapsed time reaches
                // the target, so a target of 0 hides it on the next frame without dividing.
                if (ellapsedTime < targetTime)
                {
                    ellapsedTime += Time.deltaTime;
                    scavengingTimerImage.fillAmount += Time.deltaTime / targetTime;
                }
                else
                {
                    scavengingTimer = false;
                    scavengingTimerObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Resets the elapsed time and the fill, so calling this during a run restarts the timer
        /// from empty.
        /// </summary>
        public void RunScavengingTimer(float targetTime)
        {
            this.targetTime = targetTime;
            ellapsedTime = 0;
            scavengingTimerObject.SetActive(true);
            scavengingTimerImage.fillAmount = 0;
            scavengingTimer = true;
        }
        public void CancelScavengingTimer()
        {
            scavengingTimer = false;
            scavengingTimerObject.SetActive(false);
        }

        /// <summary>
        /// Health is banded by quarters of maxH. For maxH 100 the quarter is 25, so 80 is green, 60
        /// yellow, 30 orange and 10 red. Every value falls into exactly one band. With maxH 0 the
        /// quarter is 0, so any health of 0 or more shows green.
        /// </summary>
        public void SetWeaponHealth(Sprite icon, int currentH, int maxH)
        {
            weaponIconImage.sprite = icon;

            float oneFourth = maxH / 4f;

            if (currentH >= oneFourth * 3)
                weaponHealthImage.sprite = greenHealthSpr;
            else if (currentH >= oneFourth * 2 && currentH < oneFourth * 3)
                weaponHealthImage.sprite = yellowHealthSpr;
            else if (currentH >= oneFourth * 1 && currentH < oneFourth * 2)
                weaponHealthImage.sprite = orangeHealthSpr;
            else if (currentH < oneFourth)
                weaponHealthImage.sprite = redHealthSpr;
        }



        /// <summary>
        /// Spent time comes first, so passing "60" and "12" shows "12  /  60".
        /// </summary>
        public void SetLevelTimer(string fairTime, string spentTime)
        {
            fairTimeText.text = spentTime + "  /  " + fairTime;
        }
        public void SetHidingCounter(string fairHidingCount, string currentHidingCount)
        {

            fairUnhidingCountText.text = currentHidingCount + "  /  " + fairHidingCount;

        }

        /// <summary>
        /// Sets all three power-up icons at once. The single-icon methods below change one icon
        /// without touching the others.
        /// </summary>
        public void ShowPowerUpsIcons(bool extraLive, bool extraChance, bool energyDrink)
        {
            extraLiveIcon.SetActive(extraLive);
            extraChanceIcon.SetActive(extraChance);
            energyDrinkIcon.SetActive(energyDrink);
        }

        public void ShowExtraLiveIcon(bool show)
        {
            extraLiveIcon.SetActive(show);
        }
        public void ShowExtraChanceIcon(bool show)
        {
            extraChanceIcon.SetActive(show);
        }
        public void ShowEnergyDrinkIcon(bool show)
        {
            energyDrinkIcon.SetActive(show);
        }

        public void ActiveRedTimer(bool active)
        {
            redTimer.SetActive(active);
        }
        public void ActiveRedHidingCounter(bool active)
        {
            redHidingCounter.SetActive(active);
        }

        /// <summary>
        /// Each listed ActionType selects its sprite, and any other value leaves the current sprite
        /// as it is.
        /// </summary>
        public void SetActionButtonIcon(ActionType aType)
        {
            switch (aType)
            {
                case ActionType.Attack:
                    {
                        actionButtonIconImage.sprite = attackIcon;
                        break;
                    }
                case ActionType.Move:
                    {
                        actionButtonIconImage.sprite = moveIcon;
                        break;
                    }
                case ActionType.Scavenge:
                    {
                        actionButtonIconImage.sprite = scavengeIcon;
                        break;
                    }
                case ActionType.None:
                    {
                        actionButtonIconImage.sprite = noneIcon;
                        break;
                    }
            }
        }
    }

}
