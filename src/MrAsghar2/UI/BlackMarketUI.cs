using Sky.Audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MrAsghar2;
using MrAsghar2.UI;
using OpenFramework;
using MrAsghar2.Character;

namespace MrAsghar2.UI
{

    public class BlackMarketUI : MonoBehaviour
    {

        public UnityAction OnMenuOpen;

        public GameObject panelObject;            // object of the panel (can be null)
        public Button openPanelBtn;               // button to open the panel
        public Button closePanelBtn;              // button to close the panel

        [Space(5)]
        public GameObject notifObject;        // object of the notification

        [Space(8)]
        [Header("-- Free Coin Section --")]
        [Space(5)]
        public Button freeCoinVideoBtn;            // button of video button
        public Text freeCoinVideoText;         // text of video button

        [Space(16)]
        [Header("-- Products Section --")]
        [Space(5)]
        public Text nextProductTimerText;     //text of next product timer

        [Space(7)]
        public Image productImageOne;    // image for first product
        public Image productImageTwo; // image for second product
        public Image productImageThree; // image for third product

        [Space(7)]
        public Text productCountTextOne;    // count text for first product
        public Text productCountTextTwo; // count text for second product
        public Text productCountTextThree; // count text for third product

        [Space(7)]
        public Button buyProductBtn_1;    //  button to buy for first product
        public Button buyProductBtn_2; // button to buy for second product
        public Button buyProductBtn_3; // button to buy for third product

        [Space(4)]
        public Button videoProductBtn_1;    // button to watch video for first product
        public Button videoProductBtn_2; // button to watch video for second product
        public Button videoProductBtn_3; // button to watch video for third product

        [Space(7)]
        public Text buyProductText_1;     // text of button for first product
        public Text buyProductText_2;  // text of button for second product
        public Text buyProductText_3;  // text of button for third product

        [Space(4)]
        public Text videoProductText_1;     // text of button for first product
        public Text videoProductText_2;  // text of button for second product
        public Text videoProductText_3;  // text of button for third product

        [Space(16)]
        public string watchVideoFa; // text for watch in button
        public string freeFa; // text for free in button

        [Space(5)]
        [TextArea]
        public string takeGiftMessage; // text for message pop up window

        /// <summary>  check if panel is open  /// </summary>
        public bool IsPanelOpen { get { return panelObject.activeSelf; } }



        // ======================================== init

        // set events
        void Start()
        {
            // set event for open panel button
            if (openPanelBtn)
                openPanelBtn.onClick.AddListener(OpenPanel);

            // set event for close panel button
            if (closePanelBtn)
                closePanelBtn.onClick.AddListener(ClosePanel);
        }


        // ===== opening & closing panel

        /// <summary> open the panel </summary>
        public void OpenPanel()
        {
            if (panelObject)
            {
                if (OnMenuOpen != null)
                    OnMenuOpen.Invoke();

                //  show the panel
                panelObject.SetActive(true);
                AudioContext2D.Instance.PlaySFX("FrequentUI", 0);

            }
        }

        /// <summary> close the panel  </summary>
        public void ClosePanel()
        {
            if (panelObject)
            {
                //  hide the panel
                panelObject.SetActive(false);
                AudioContext2D.Instance.PlaySFX("FrequentUI", 0);

            }
        }




        // ===== notification

        /// <summary>  activate notification object </summary>
        public void ActiveNotifObject(bool active)
        {
            if (notifObject)
            {
                notifObject.SetActive(active);
            }
        }




        // ===== setting

        /// <summary>  set first product </summary>
        public void SetProductOne(Sprite spr, string count, string price)
        {
            if (productImageOne)
                productImageOne.sprite = spr; // set image

            if (productCountTextOne)
                productCountTextOne.text = count; // set count text

            if (buyProductText_1)
                buyProductText_1.text = price; // set price text
        }

        /// <summary>  set second product </summary>
        public void SetProductTwo(Sprite spr, string count, string price)
        {
            if (productImageTwo)
                productImageTwo.sprite = spr; // set image

            if (productCountTextTwo)
                productCountTextTwo.text = count; // set count text

            if (buyProductText_2)
                buyProductText_2.text = price; // set price text
        }

        /// <summary>  set third product </summary>
        public void SetProductThree(Sprite spr, string count, string price)
        {
            if (productImageThree)
                productImageThree.sprite = spr; // set image

            if (productCountTextThree)
                productCountTextThree.text = count; // set count text

            if (buyProductText_3)
                buyProductText_3.text = price; // set price text
        }


        /// <summary>  refresh next product timer </summary>
        public void RefreshNextProductTimer(string time)
        {
            if (nextProductTimerText)
                nextProductTimerText.text = time; // set timer text
        }

        /// <summary>  refresh free coin timer  </summary>
        public void RefreshFreeCoinTimer(string time)
        {
            if (freeCoinVideoText)
                freeCoinVideoText.text = time;
        }

        /// <summary>  refresh product one timer </summary>
        public void RefreshProductTimerOne(string time)
        {
            if (videoProductText_1)
                videoProductText_1.text = time; // set timer text
        }

        /// <summary>  refresh product two timer </summary>
        public void RefreshProductTimerTwo(string time)
        {
            if (videoProductText_2)
                videoProductText_2.text = time; // set timer text
        }

        /// <summary>  refresh product three timer </summary>
        public void RefreshProductTimerThree(string time)
        {
            if (videoProductText_3)
                videoProductText_3.text = time; // set timer text
        }



        public void SetActiveBuyProductOne(bool active)
        {
            if (buyProductBtn_1 && buyProductText_1)
            {
                buyProductBtn_1.interactable = active;
                buyProductText_1.gameObject.SetActive(active);
            }
        }

        public void SetActiveBuyProductTwo(bool active)
        {
            if (buyProductBtn_2 && buyProductText_2)
            {
                buyProductBtn_2.interactable = active;
                buyProductText_2.gameObject.SetActive(active);
            }
        }

        public void SetActiveBuyProductThree(bool active)
        {
            if (buyProductBtn_3 && buyProductText_3)
            {
                buyProductBtn_3.interactable = active;
                buyProductText_3.gameObject.SetActive(active);
            }
        }



        public void SetActiveVideoProductOne(bool active)
        {
            if (videoProductBtn_1)
            {
                videoProductBtn_1.interactable = active;
            }

            if (active)
                if (videoProductText_1)
                    videoProductText_1.text = freeFa;

        }

        public void SetActiveVideoProductTwo(bool active)
        {
            if (videoProductBtn_2)
            {
                videoProductBtn_2.interactable = active;
            }

            if (active)
                if (videoProductText_2)
                    videoProductText_2.text = freeFa;
        }

        public void SetActiveVideoProductThree(bool active)
        {
            if (videoProductBtn_3)
            {
                videoProductBtn_3.interactable = active;
            }

            if (active)
                if (videoProductText_3)
                    videoProductText_3.text = freeFa;
        }

        public void SetActiveFreeCoinVideoBtn(bool active)
        {
            if (freeCoinVideoBtn)
            {
                freeCoinVideoBtn.interactable = active;

            }

            if (active)
                if (freeCoinVideoText)
                    freeCoinVideoText.text = watchVideoFa;
        }



        public void ShowTakeGiftMessage()
        {
            MainMenuUIContext.instance.messageBox.OpenMessageBox(takeGiftMessage);
        }


    }
}
