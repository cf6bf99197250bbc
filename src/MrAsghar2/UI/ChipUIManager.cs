/*
 * Shows the player's chip count and a chip production timer on screen. RefreshChipCount reads the
 * stored "pChip" value through the context's player property service, with 0 as the fallback. It
 * then switches the bar sprite and back light between an active and an inactive look, depending on
 * whether the count is above zero.
 */
using OpenFramework;
using UnityEngine;
using UnityEngine.UI;

namespace MrAsghar2.UI
{
    // Manager Of UI Related To Chip Counter
    public class ChipUIManager : MonoService
    {
        public Text currentChipCountText;
        public Text chipProduceTimerText;

        [Space(5)]
        public Image chipBarImage;
        public Sprite activeChipBarSpr;
        public Sprite unactiveChipBarSpr;

        [Space(5)]
        public GameObject backLightObject;

        private MrAsgharContext asgharContext;

        private void Awake()
        {
            // The explicit cast throws if the inherited context is some other type, so this needs
            // a MrAsgharContext.
            asgharContext = (MrAsgharContext) context;
        }

        // This Method Refresh Count Chip On UI
        public void RefreshChipCount()
        {
            int count = asgharContext.playerPropertyService.GetItValue("pChip",0);

            // Zero and negative counts both get the inactive look, so a stored -1 shows "-1" on a
            // dimmed bar.
            if (count <= 0)
            {
                backLightObject.SetActive(false);
                chipBarImage.sprite = unactiveChipBarSpr;
            }
            else
            {
                backLightObject.SetActive(true);
                chipBarImage.sprite = activeChipBarSpr;
            }

            currentChipCountText.text = count.ToString();
        }

        // This Method Set Chip Produce Timer
        public void SetChipProduceTimer (string time)
        {
            // The timer text is optional; when it is not assigned, calls do nothing.
            if (chipProduceTimerText != null)
                chipProduceTimerText.text = time;
        }
    }
}
