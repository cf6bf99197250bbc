/*
 * Keeps a pool of buttons cloned from a template and stacks them in a vertical column centered on
 * listCenterPos. MakeItemButton grows or shrinks the pool to the requested count, resizes the list
 * rect to fit, repositions every button and scrolls back to the top. It returns the pool itself,
 * and the caller binds each button to its item. Open and Close only toggle the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sky.Audio;
namespace MrAsghar2.UI
{
    public class ItemListMenu : MonoBehaviour
    {
        public GameObject menuPanel;
        public Button closeButton;

        [Space(7f)]
        public ScrollRect scrollRect;
        [Space(7f)]
        public Transform buttonContainer;
        [Space(7f)]
        public RectTransform listRectTransform;
        public RectTransform listCenterPos;
        [Space(7f)]
        public Button itemButton;
        public RectTransform itemButtonRect;
        [Space(7f)]
        public float betweenButtonGap;
        /// <summary>
        /// Taken once in Awake from the template's rect, so every row uses the template's height.
        /// </summary>
        float buttonHeight;
        /// <summary>
        /// This pool lasts across calls and is the list MakeItemButton returns, so a caller's
        /// reference changes on the next call.
        /// </summary>
        List<Button> itemButtons = new List<Button>();
        private void Awake()
        {
            buttonHeight = itemButtonRect.rect.height;
            closeButton.onClick.AddListener(Close);
        }

        public void Open()
        {
            if (menuPanel)
            {
                menuPanel.SetActive(true);
            }
        }
        public void Close()
        {
            if (menuPanel)
            {
                menuPanel.SetActive(false);
                AudioContext2D.Instance.PlaySFX("FrequentUI");
            }
        }
        /// <summary>
        /// A count of zero or less destroys every button and returns the empty pool. A difference
        /// of zero keeps the existing positions, which were already laid out for the same count.
        /// </summary>
        public List<Button> MakeItemButton(int count)
        {
            if (count > 0)
            {
                // Adds a gap above, below and between the rows: 3 buttons of height 100 with a gap
                // of 10 give 300 + 4 × 10 = 340.
                float height = ((count * buttonHeight) + ((count + 1) * betweenButtonGap));
                // Moves the list rect's bottom and top edges half the height below and above its
                // anchors, so the content is tall enough for the scroll view to cover every row.
                listRectTransform.offsetMin = new Vector2(listRectTransform.offsetMin.x, -height / 2f);
                listRectTransform.offsetMax = new Vector2(listRectTransform.offsetMax.x, height / 2f);
                int dif = count - itemButtons.Count;
                if (dif > 0)
                {
                    if (itemButtons.Count > 0)
                    {
                        for (int i = 0; i < itemButtons.Count; i++)
                        {
                            // Starts at the column's top edge and steps down past i + 1 gaps and
                            // to the middle of row i. With the center at 0 and a height of 340:
                            // row 0 is at 170 − 10 − 50 = 110, row 1 at 0, and row 2 at −110.
                            float y = ((listCenterPos.anchoredPosition.y + (height * 0.5f)) - ((betweenButtonGap * (i + 1)) + (buttonHeight * (i + 0.5f))));
                            Vector2 pos = new Vector2(listCenterPos.anchoredPosition.x, y);
                            itemButtons[i].GetComponent<RectTransform>().anchoredPosition = pos;
                        }
                    }
                    for (int i = itemButtons.Count; i < count; i++)
                    {
                        float y = ((listCenterPos.anchoredPosition.y + (height * 0.5f)) - ((betweenButtonGap * (i + 1)) + (buttonHeight * (i + 0.5f))));
                        Vector2 pos = new Vector2(listCenterPos.anchoredPosition.x, y);
                        // Reparenting keeps the world scale and can change the local scale, so the
                        // local scale is reset to one before the clone is placed.
                        var buttonObject = Instantiate(itemButton.gameObject);
                        buttonObject.transform.SetParent(buttonContainer);
                        buttonObject.transform.GetComponent<RectTransform>().localScale = Vector3.one;
                        buttonObject.transform.GetComponent<RectTransform>().anchoredPosition = pos;

                        itemButtons.Add(buttonObject.GetComponent<Button>());

                    }
                }
                else if (dif < 0)
                {
                    int rm = Mathf.Abs(dif);
                    // Removes buttons from the end; Destroy takes effect later in the frame, but
                    // the list entry is removed right away.
                    for (int i = rm; i > 0; i--)
                    {
                        Destroy(itemButtons[itemButtons.Count - 1].gameObject);
                        itemButtons.RemoveAt(itemButtons.Count - 1);
                    }
                    if (itemButtons.Count > 0)
                    {
                        for (int i = 0; i < itemButtons.Count; i++)
                        {
                            float y = ((listCenterPos.anchoredPosition.y + (height * 0.5f)) - ((betweenButtonGap * (i + 1)) + (buttonHeight * (i + 0.5f))));
                            Vector2 pos = new Vector2(listCenterPos.anchoredPosition.x, y);
                            itemButtons[i].GetComponent<RectTransform>().anchoredPosition = pos;
                        }
                    }
                }
                // A value of 1 is the top of the scroll range, so a newly filled list starts at
                // its first row.
                scrollRect.verticalNormalizedPosition = 1f;
            }
            else
            {
                for (int i = 0; i < itemButtons.Count; i++)
                {
                    Destroy(itemButtons[i].gameObject);
                }
                itemButtons.Clear();
            }
            return itemButtons;
        }
    }
}
