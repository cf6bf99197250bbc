/*
 * Shows a text quote panel and hides it through an exit animation. Show fills the text and
 * activates the panel; Deactivate fires the animator's "go" trigger and turns the object off half
 * a second later.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minigame
{
    /// <summary>
    /// extremley stupid class for showing quote boxes with different man images on minigame
    /// </summary>
    public class QuoteBox : MonoBehaviour
    {
        public GameObject myGameObject;
        public Text myText;
        public Animator myAnimator;
        public bool IsActive
        {
            get { return myGameObject.activeSelf; }
        }

        public void Show(string text)
        {
            // A quote already on screen is kept; new text is dropped, not queued.
            if (IsActive)
                return;

            myText.text = text;
            myGameObject.SetActive(true);
        }

        public void Deactivate()
        {
            if (myGameObject.activeSelf)
            {
                myAnimator.SetTrigger("go");

                Invoke("_Deactivate", 0.5f);
            }
        }

        void _Deactivate()
        {
            myGameObject.SetActive(false);
        }
    }
}
