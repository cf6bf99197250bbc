/*
 * Shows paged tutorial text. Activate(float, int) picks a stage's pages from states with a 1-based
 * stage number and moves the window horizontally. Each click advances a page, and after the last
 * page the window hides and raises OnDone. The furthest stage seen is kept in PlayerPrefs under
 * "tutseen".
 */
using MrAsghar2.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Minigame
{
    /// <summary>
    /// Controls the flow of the tutorial window in teh Mini Game
    /// 
    /// Attach it on Window UI object
    /// </summary>
    public class TutorialWindow : MonoBehaviour
    {
        public GameObject myGameObject;
        public RectTransform myTransform;
        public Text myText;

        /// <summary>
        /// states.Length == 3
        /// </summary>
        public TutorialContent[] states;

        [Serializable]
        public class TutorialContent
        {
            [Multiline]
            public string[] pages;
        }

        string[] pages;
		int pageIndex;

        /// <summary>
        /// PlayerPrefs.GetInt returns 0 for a missing key, which SceneController reads as no stage
        /// seen yet.
        /// </summary>
        public static int ToturialSeen
        {
            get
            {
                return PlayerPrefs.GetInt("tutseen");
            }
            set
            {
                PlayerPrefs.SetInt("tutseen", value);
            }
        }

        public event Action OnDone;


        public void Activate(Vector2 pos, string[] text)
        {
            pages = text;
            pageIndex = 0;
            myText.text = text[0];
            myTransform.anchoredPosition = pos;

            myGameObject.SetActive(true);
        }

        /// <summary>
        /// With three pages, the first two clicks show pages two and three, and the third click
        /// hides the window and raises OnDone.
        /// </summary>
        public void Window_Click()
        {
            pageIndex++;
            if (pageIndex >= pages.Length)
            {
                Deactivate();
                OnDone();
            }
            else
            {
                myText.text = pages[pageIndex];
            }
        }

        public void Deactivate()
        {
            myGameObject.SetActive(false);
        }

        int state;

		/// <summary>
		/// Stage 1 maps to states[0]; only x changes and the window keeps its current y.
		/// </summary>
		public void Activate (float x, int state) {
            this.state = state;
            Vector2 pos = new Vector2(x, myTransform.anchoredPosition.y);
            Activate(pos, states[state - 1].pages);
		}
    }

}
