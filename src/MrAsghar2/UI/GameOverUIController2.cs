/*
 * Shows the end-of-level panel like GameOverUIController, with the same reward labels, found-item
 * labels, tag-based button binding and staggered star reveal. It also positions the confirm and
 * retry buttons for a win or a loss. It also relabels the confirm button and handles a separate
 * message panel. Closing the message panel leaves for the map when a LevelController is present.
 */
using MrAsghar2.GamePlay;
using Sky;
using Sky.Audio;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MrAsghar2.UI
{


    public class GameOverUIController2 : MonoBehaviour
    {
        public Animator anim;

        [Space(8)]
        public GameObject gameOverPanel;

        [Space(8)]
        public Text gameOverTitleText;
        public string successEndTitle;
        public string failEndTitle;

        [Space(8)]
        public GameObject messagePanel;
        [Space(8)]
        public RectTransform confirmBtn;
        public RectTransform retryBtn;
        public Text confirmButtonText;
        public Text energyCountText;
        public string winFaString;
        public string loseFaString;
        /// <summary>
        /// Two horizontal anchored positions that the confirm and retry buttons swap between,
        /// depending on whether the level was won or lost.
        /// </summary>
        public float winXPos;
        public float loseXPos;

        [Space(8)]
        public Text fuelRewardText;
        public Text coinRewardText;
        public Text chanceRewardText;

        [Space(8)]
        public Text foundedFoodsText;
        public Text foundedFuelText;
        public Text foundedCoinText;
        public Text foundedChipText;
        public Text foundedWeaponPart;

        [Space(8)]
        public GameObject starOne;
        public GameObject starTwo;
        public GameObject starThree;

        const string _StartOne = "StarOne";
        const string _StartTwo = "StarTwo";
        const string _StartThree = "StarThree";

        Button mapButton;
        Button retryButton;

        bool buttonInited;



        /// <summary>
        /// Only writes the numbers as text, and does not depend on the panel being open.
        /// </summary>
        public void SetLevelReward(int coin, int fuel, int chancePack)
        {
            fuelRewardText.text = fuel.ToString();
            coinRewardText.text = coin.ToString();
            chanceRewardText.text = chancePack.ToString();
        }
        public void SetFoundedItems(int fFood, int fFuel, int fCoin, int fChip, int fWeaponPart)
        {
            foundedFoodsText.text = fFood.ToString();
            foundedFuelText.text = fFuel.ToString();
            foundedCoinText.text = fCoin.ToString();
            foundedChipText.text = fChip.ToString();
            foundedWeaponPart.text = fWeaponPart.ToString();
        }

        public void OpenGameOverPanel(StarCount starCount)
        {
            gameOverPanel.SetActive(true);

            #region Find butonts

            // Buttons are found and bound only once. Later opens reuse the cached references and
            // leave their listeners alone.
            if (!buttonInited)
            {
                buttonInited = true;
                mapButton = GameObject.FindGameObjectWithTag("MapButton").GetComponent<Button>();
                retryButton = GameObject.FindGameObjectWithTag("RetryButton").GetComponent<Button>();

                var level = FindObjectOfType<LevelController>();
                // Script listeners are cleared before binding, so each button triggers exactly one
                // level action. With no LevelController present, the buttons are left unchanged.
                if (level != null)
                {
                    mapButton.onClick.RemoveAllListeners();
                    mapButton.onClick.AddListener(level.BackToMap);

                    retryButton.onClick.RemoveAllListeners();
                    retryButton.onClick.AddListener(level.ResetLevel);
                }
            }

            #endregion


            // All stars are reset to hidden so that a reopened panel starts clean before any new
            // reveal.
            starOne.SetActive(false);
            starTwo.SetActive(false);
            starThree.SetActive(false);


            // A win puts confirm at winXPos and retry at loseXPos, while a loss swaps them. Only
            // the x coordinate changes and each button keeps its current y, so the two buttons
            // trade places.
            if (starCount != StarCount.Zero)
            {
                gameOverTitleText.text = successEndTitle;
                StartCoroutine(cOpenGameOverPanel(starCount));

                confirmBtn.anchoredPosition = new Vector2(winXPos, confirmBtn.anchoredPosition.y);
                retryBtn.anchoredPosition = new Vector2(loseXPos, retryBtn.anchoredPosition.y);
                confirmButtonText.text = winFaString;
            }
            else
            {
                gameOverTitleText.text = failEndTitle;

                confirmBtn.anchoredPosition = new Vector2(loseXPos, confirmBtn.anchoredPosition.y);
                retryBtn.anchoredPosition = new Vector2(winXPos, retryBtn.anchoredPosition.y);
                confirmButtonText.text = loseFaString;
            }
        }

        /// <summary>
        /// Reveals stars 0.35 s apart with sound indices 2, 3 and 4. For Two, star one shows at
        /// once and star two after 0.35 s. Each later star is moved to the last sibling so it draws
        /// on top.
        /// </summary>
        IEnumerator cOpenGameOverPanel(StarCount starCount)
        {
            switch (starCount)
            {
                // With only one star there is nothing to draw over, so the sibling order is left
                // as it is.
                case StarCount.One:
                    {
                        AudioContext2D.Instance.PlaySFX(SFXType.RareUI, 2);
                        starOne.SetActive(true);
                        anim.SetTrigger(_StartOne);
                        break;
                    }
                case StarCount.Two:
                    {
                        AudioContext2D.Instance.PlaySFX(SFXType.RareUI, 2);
                        starOne.SetActive(true);
                        starOne.transform.SetAsLastSibling();
                        anim.SetTrigger(_StartOne);

                        yield return new WaitForSeconds(0.35f);
                        AudioContext2D.Instance.PlaySFX(SFXType.RareUI, 3);
                        starTwo.SetActive(true);
                        starTwo.transform.SetAsLastSibling();
                        anim.SetTrigger(_StartTwo);
                        break;
                    }
                case StarCount.Three:
                    {
                        AudioContext2D.Instance.PlaySFX(SFXType.RareUI, 2);
                        starOne.SetActive(true);
                        starOne.transform.SetAsLastSibling();
                        anim.SetTrigger(_StartOne);

                        yield return new WaitForSeconds(0.35f);
                        AudioContext2D.Instance.PlaySFX(SFXType.RareUI, 3);
                        starTwo.SetActive(true);
                        starTwo.transform.SetAsLastSibling();
                        anim.SetTrigger(_StartTwo);

                        yield return new WaitForSeconds(0.35f);
                        AudioContext2D.Instance.PlaySFX(SFXType.RareUI, 4);
                        starThree.SetActive(true);
                        starThree.transform.SetAsLastSibling();
                        anim.SetTrigger(_StartThree);
                        break;
                    }
            }

            yield return null;
        }

        /// <summary>
        /// Only sets the label text, and does not check the count against anything.
        /// </summary>
        public void SetRetryEnergyText(int count)
        {
            energyCountText.text = count.ToString();
        }

        public void OpenMessagePanel()
        {
            messagePanel.SetActive(true);
        }

        /// <summary>
        /// If a LevelController exists, this goes straight back to the map and leaves the panel
        /// open without playing a sound. Otherwise it plays the UI sound and hides the panel.
        /// </summary>
        public void CloseMessagePanel()
        {
            var level = FindObjectOfType<LevelController>();

            if (level != null)
            {
                level.BackToMap();
            }
            else
            {
                AudioContext2D.Instance.PlaySFX(SFXType.FrequentUI, 0);
                messagePanel.SetActive(false);
            }
        }

    }
}
