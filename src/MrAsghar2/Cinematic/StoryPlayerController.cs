/*
 * Controls the player in the first story scene. Holding the action moves the player from hiding
 * toward the pipe, and releasing it sends them back. If the zombie's lookAtPlayer flag is set
 * while the player is exposed, the player is caught and the game-over panel follows.
 * StartTakingPipeTimer plays a stirring sound for takingPipeDuration seconds. When the timer
 * fires, the pipe is taken, the zombie's scheduled actions are cancelled, and the second cinematic
 * starts 1.5 seconds later. The flags isHide, isPipeTaken and isScared decide which inputs still
 * have an effect.
 */
using MrAsghar2.Tut;
using Sky.Audio;
using UnityEngine;

namespace MrAsghar2.Cinematic
{
    public class StoryPlayerController : MonoBehaviour
    {
        public static StoryPlayerController instance;

        const string _BackToHide = "BackToHide";
        const string _MoveToPipe = "MoveToPipe";
        const string _TakingPipe = "TakePipe";
        const string _Scare = "Scare";

        public Animator anim;

        /// <summary>
        /// Starts true, and only SetUnHide clears it, so the caught check in Update stays off until
        /// SetUnHide is called.
        /// </summary>
        bool isHide = true;
        bool isPipeTaken = false;
        bool isScared = false;

        [Space(7f)]
        public float takingPipeDuration = 2.5f;
        /// <summary>
        /// Prevents a second Invoke of TakingPipe from being scheduled while one is pending.
        /// </summary>
        bool isTakingPipeTimerRun = false;

        [Space(7f)]
        public AudioSource stiringPipeSource;

        [SerializeField]
        Material appearanceMat, weaponMat;

        [SerializeField]
        Texture2D defaultAppearance, defaultWeapon;

        /// <summary>
        /// Resets both materials to their default textures each time the scene starts.
        /// </summary>
        void Start()
        {
            appearanceMat.SetTexture("_MainTex", defaultAppearance);
            weaponMat.SetTexture("_MainTex", defaultWeapon);
        }
        void Update()
        {
            // The player is caught only while exposed, during a zombie look, before the pipe is
            // taken, and not already scared. Setting isScared makes this block run once. The
            // zombie walks over and its look cycle is cancelled if it is idle. The game-over panel
            // then appears after 1 second.
            if (isHide == false)
            if (StoryZombieController.instance.lookAtPlayer)
            {
                if (isScared == false)
                {
                    if (isPipeTaken == false)
                    {
                        AudioContext2D.Instance.PlaySFX("Miscellaneous");
                        isScared = true;
                        anim.SetBool(_Scare, true);
                        anim.SetTrigger(_BackToHide);
                        StoryZombieController.instance.WalkToPlayer();
                        StoryZombieController.instance.StopLookingAtPlayer();
                        StoryGamePlayController.instance.GameOver(delay: 1f);
                    }
                }
            }
        }
        /// <summary>
        /// Ignored while the tutorial panel is open. A move starts only from a hidden,
        /// not-yet-scared player whose animator is in an Idle-tagged state, and the pipe's back
        /// light is turned off.
        /// </summary>
        public void ActionBegan()
        {
            if (FirstTutorialController.instance.PanelIsOpen == false)
            {
                if (isPipeTaken == false)
                {
                    if (isScared == false)
                    {
                        if (isHide == true)
                        {
                            if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Idle"))
                            {
                                anim.SetTrigger(_MoveToPipe);
                                StoryGamePlayController.instance.SetActivePipeBackLight(false);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the player to hiding only when the animator is mid-move, meaning neither Idle
        /// nor ToIdle. It cancels any pending pipe timer and relights the pipe.
        /// </summary>
        public void ActionEnd()
        {
            if (FirstTutorialController.instance.PanelIsOpen == false)
            {
                if (isScared == false)
                {
                    if (isPipeTaken == false)
                    {
                        if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Idle") == false)
                        {
                            if (anim.GetCurrentAnimatorStateInfo(0).IsTag("ToIdle") == false)
                            {
                                anim.SetTrigger(_BackToHide);
                                StopTakingPipeTimer();
                                SetHide();
                                StoryGamePlayController.instance.SetActivePipeBackLight(true);
                            }
                        }
                    }
                }
            }
        }
        public void StartTakingPipeTimer()
        {
            if (isTakingPipeTimerRun == false)
            {
                stiringPipeSource.Play();
                Invoke(nameof(TakingPipe), takingPipeDuration);
                isTakingPipeTimerRun = true;
            }
        }
        public void StopTakingPipeTimer()
        {
            stiringPipeSource.Stop();
            // CancelInvoke with no arguments cancels every pending Invoke on this component,
            // including a scheduled PlaySecondStory.
            CancelInvoke();
            isTakingPipeTimerRun = false;
        }
        void TakingPipe()
        {
            // Setting isHide keeps Update from catching the player, and isPipeTaken blocks all
            // further input. The zombie's pending look cycle is stopped before the cinematic is
            // scheduled.
            isHide = true;
            stiringPipeSource.Stop();
            AudioContext2D.Instance.PlaySFX("Miscellaneous", 1);
            anim.SetTrigger(_TakingPipe);
            isPipeTaken = true;
            StoryZombieController.instance.ForceStopInvokes();
            Invoke(nameof(PlaySecondStory), 1.5f);
        }
        void PlaySecondStory()
        {
            StoryGamePlayController.instance.PlaySecondCinematic();
        }
        public void SetHide()
        {
            isHide = true;
        }
        public void SetUnHide()
        {
            isHide = false;
        }
    }
}
