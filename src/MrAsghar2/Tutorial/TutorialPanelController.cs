/*
 * Defines the per-step data a tutorial shows and the singleton panel that shows it. OpenPanel
 * places the description and positions or hides the pointer. It also sets overlay alpha from the
 * step. Awake wires ClosePanel to the confirm button, and ClearConfirmBtnListners puts the button
 * back to that single listener after callers add their own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Sky.Audio;

namespace MrAsghar2.Tutorial
{
    [System.Serializable]
    public class TutorialStep
    {
        /// <summary>
        /// Only x and y are used; the value becomes the panel's anchored position.
        /// </summary>
        public Vector3 descriptionPos;
        [TextArea]public string description;

        [Space(8)]
        public GameObject[] objectsToDeactive;
        public GameObject[] objectsToActive;

        [Space(8)]
        public Button confirmStepButton;

        [Space(8)]
        public bool needPointer;
        public bool isCanvasPos;
        /// <summary>
        /// Read only when needPointer is set and isCanvasPos is false.
        /// </summary>
        public Transform worldPoint;
        public RectTransform canvasPoint;

        [Space(8)]
        public bool veryBack;
        /// <summary>
        /// Zero leaves both overlays as the previous step left them.
        /// </summary>
        [Range(0, 1)] public float focusAlpha;
    }

    public class TutorialPanelController : MonoBehaviour
    {
        public static TutorialPanelController instance;

        public GameObject tutPanel;

        [Space(8)]
        public GameObject veryBackOverlayObject;
        public Image veryBackOverlayImage;
        public Image backOverlayImage;

        [Space(8)]
        public RectTransform canvasRect;

        [Space(8)]
        public RectTransform descPanelTransform;
        public Text descText;
        public Button confirmButton;

        [Space(8)]
        public RectTransform pointerTransform;

        private void Awake()
        {
            instance = this;
            confirmButton.onClick.AddListener(ClosePanel);
        }

        public void OpenPanel(TutorialStep step)
        {
            tutPanel.SetActive(true);
            // Assigning the Vector3 to a Vector2 anchoredPosition drops z.
            descPanelTransform.anchoredPosition = step.descriptionPos;
            descText.text = step.description;

            if (step.needPointer)
            {
                pointerTransform.gameObject.SetActive(true);
                if (step.isCanvasPos)
                {
                    // Parenting to the target and zeroing anchoredPosition puts the pointer at the
                    // target's anchor, so it moves with that UI element.
                    pointerTransform.SetParent(step.canvasPoint);
                    pointerTransform.anchoredPosition = Vector3.zero;
                }
                else
                {
                    pointerTransform.SetParent(canvasRect);
                    // The world point is converted once, at open. If the camera or target moves
                    // later, the pointer stays where it was placed.
                    pointerTransform.anchoredPosition = CanvasPositionConverter.WorldToCanvasPosition(canvasRect, Camera.main, step.worldPoint.position);
                }
            }
            else
                pointerTransform.gameObject.SetActive(false);

            if (step.focusAlpha > 0)
            {
                if (step.veryBack)
                {
                    // For veryBack steps the front overlay is made fully transparent and only the
                    // back overlay shows focusAlpha. The back overlay object stays active until
                    // HideVeryBackOverlay is called.
                    veryBackOverlayObject.SetActive(true);
                    backOverlayImage.color = new Color(backOverlayImage.color.r, backOverlayImage.color.g, backOverlayImage.color.b, 0);

                    veryBackOverlayImage.color = new Color(veryBackOverlayImage.color.r, veryBackOverlayImage.color.g, veryBackOverlayImage.color.b, step.focusAlpha);
                }
                else
                    backOverlayImage.color = new Color(backOverlayImage.color.r, backOverlayImage.color.g, backOverlayImage.color.b, step.focusAlpha);
            }
        }

        public void ClosePanel()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI", 0, false);
            // The pointer and overlays are left as they are; only the panel object is hidden.
            tutPanel.SetActive(false);
        }

        public void HideVeryBackOverlay()
        {
            veryBackOverlayObject.SetActive(false);
        }

        public void ClearConfirmBtnListners()
        {
            confirmButton.onClick.RemoveAllListeners();
            // Re-adding ClosePanel keeps the confirm button able to close the panel after the
            // wipe.
            confirmButton.onClick.AddListener(ClosePanel);
        }

        public void HidePointer()
        {
            pointerTransform.gameObject.SetActive(false);
        }
    }
}
