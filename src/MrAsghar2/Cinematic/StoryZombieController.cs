/*
 * Runs the zombie's watch loop. After a random wait it triggers the look animation. After a random
 * look duration it returns to idle and schedules the next look. LookAtPlayer and BackToIdle
 * schedule each other with Invoke by name, and the string constants match those method names. The
 * lookAtPlayer flag read by the player controller is set and cleared separately. A self-restarting
 * coroutine may play a roar each interval, and WalkToPlayer moves the zombie for walkTime seconds.
 */
using Sky.Audio;
using System.Collections;
using UnityEngine;

namespace MrAsghar2.Cinematic
{
    public class StoryZombieController : MonoBehaviour
    {
        public static StoryZombieController instance;

        const string _LookAtPlayer = "LookAtPlayer";
        const string _BackToIdle = "BackToIdle";
        const string _Walk = "Walk";
        const string _Exit = "Exit";

        [HideInInspector]
        public bool lookAtPlayer = false;
        public Animator anim;

        bool walk;

        [Space(7f)]
        public float minNextLookTime = 2f;
        public float maxNextLookTime = 5.5f;

        [Space(7f)]
        public float minLookingDuration = 1f;
        public float maxLookingDuration = 2.5f;

        [Space(7f)]
        public float walkSpeed = 3f;
        public float walkTime = 2f;

        [Space(10f)]
        public float idleRoarIntervalTime = 4f;
        [Range(0,1)]
        public float idleRoarChance = 0.5f;

        void Awake()
        {
            instance = this;
        }
        void Start()
        {
            // Invoke resolves the method by name, so _LookAtPlayer must stay equal to the method
            // name LookAtPlayer or the cycle never starts.
            Invoke(_LookAtPlayer, Random.Range(minNextLookTime ,maxNextLookTime));
            StartCoroutine(nameof(IdleRoar));
        }
        void Update()
        {
            if (walk)
            {
                transform.Translate(Vector3.right * Time.deltaTime * walkSpeed);
            }
        }
        public void StopLookingAtPlayer()
        {
            // Cancels the look cycle only when the zombie is idle. During a look, the pending
            // BackToIdle stays scheduled.
            if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Idle"))
            {
                CancelInvoke();
            }
        }
        public void ForceStopInvokes()
        {
            CancelInvoke();
        }
        public void WalkToPlayer()
        {
            if (walk == false)
            {
                // Negating the x scale mirrors the zombie once. The walk guard keeps repeated
                // calls from flipping it back.
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                walk = true;
                anim.SetTrigger(_Walk);
                Invoke(nameof(StopWalking), walkTime);
            }
        }

        void StopWalking()
        {
            walk = false;
            anim.SetTrigger(_Exit);
        }
        public void LookAtPlayer()
        {
            anim.SetTrigger(_LookAtPlayer);
            // With the default range of 1 to 2.5, the look lasts between 1 and 2.5 seconds before
            // BackToIdle.
            Invoke(_BackToIdle, Random.Range(minLookingDuration, maxLookingDuration));
        }
        public void BackToIdle()
        {
            anim.SetTrigger(_BackToIdle);
            Invoke(_LookAtPlayer, Random.Range(minNextLookTime, maxNextLookTime));
        }
        public void SetLookingAtPlayer()
        {
            lookAtPlayer = true;
        }
        public void UnsetLookingAtPlayer()
        {
            lookAtPlayer = false;
        }
        /// <summary>
        /// Each run waits one interval, then plays the roar when the roll is at most
        /// idleRoarChance. At 0.5, about half the intervals roar. The coroutine then starts a new
        /// copy of itself instead of looping.
        /// </summary>
        IEnumerator IdleRoar()
        {
            yield return new WaitForSeconds(idleRoarIntervalTime);
            float chance = Random.Range(0f, 1f);
            if (chance <= idleRoarChance)
            {
                AudioContext2D.Instance.PlayDialog("Z1_SawPlayer");
            }
            StartCoroutine(nameof(IdleRoar));
        }
    }
}
