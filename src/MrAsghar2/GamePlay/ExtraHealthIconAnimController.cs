/*
 * Drives a health icon's Animator: enabling the object fires the Idle trigger, DestoryHealth fires
 * Destroy, and DisableMe hides the object.
 */
using UnityEngine;

namespace MrAsghar2.GamePlay
{


    public class ExtraHealthIconAnimController : MonoBehaviour
    {
        /// <summary>
        /// Overwritten by every Awake, so with several instances this refers to whichever woke
        /// last.
        /// </summary>
        public static ExtraHealthIconAnimController instance;
        public Animator anim;

        const string _Idle = "Idle";
        const string _Destroy = "Destroy";

        void Awake()
        {
            instance = this;
        }

        public void DestoryHealth()
        {
            anim.SetTrigger(_Destroy);
        }

        private void OnEnable()
        {
            anim.SetTrigger(_Idle);
        }

        public void DisableMe()
        {
            gameObject.SetActive(false);
        }
    }

}
