/*
 * A level's zombie, on a collider tagged "Enemy". It stands with its back to the player and, while
 * it may, looks back now and then: a wait of minNextLookTime..maxNextLookTime, then a look of
 * minLookingDuration..maxLookingDuration (OnLookBack, then OnIdle). A player out of cover during a
 * look is spotted. When the player steps out towards a zombie it may look back at once
 * (instantLookBackChance). A hurt zombie plays its hurt state and, hurtLookBackDelay later, turns
 * to look for hurtLookingDuration (OnHurtLookBack, then OnHurtIdle); at zero health it dies (OnDead).
 * It keeps still while the level has not started, is paused or has ended.
 */
using MrAsghar2.WeaponSystem;
using Sky.Audio;
using UnityEngine;
using UnityEngine.Events;

namespace MrAsghar2.GamePlay
{
    /// <summary>
    /// An instant look (TryForInstantLookBack) skips canLookBack and hurtWaiting. It clears a
    /// pending hurt look, because LookBack resets hurtWaiting.
    /// </summary>
    public class EnemyController : MonoBehaviour
    {
        const string _LookBack = "LookBack";
        const string _BackToIdle = "BackToIdle";
        const string _HurtLookBack = "HurtLookBack";
        const string _HurtIdle = "HurtIdle";
        const string _Walk = "Walk";
        const string _Exit = "Exit";
        const string _Dead = "Dead";
        /// <summary>
        /// GetHurt indexes this with (int)speed, so the speed values 0, 1 and 2 pick these three
        /// triggers in order.
        /// </summary>
        static readonly string[] _Hurt = { "LightHurt", "NormalHurt", "HeavyHurt" }; // by WeaponSpeedType

        /// <summary>
        /// Each callback is invoked with ?., so leaving any of them unset is fine.
        /// </summary>
        public UnityAction OnLookBack;
        public UnityAction OnHurtLookBack;
        public UnityAction OnIdle;
        public UnityAction OnHurtIdle;
        public UnityAction OnDead;

        public ZombieClass zombieClass;
        public Animator anim;
        public Transform hitEffectPlaceHolder;

        [Space(7f)]
        public float health = 100f;

        [Space(7f)]
        public float minNextLookTime = 2f;
        public float maxNextLookTime = 5.5f;

        [Space(7f)]
        public float minLookingDuration = 1f;
        public float maxLookingDuration = 2.5f;

        [Space(7f)]
        [Range(0, 1)]
        public float instantLookBackChance = 0.3f;

        [Space(7f)]
        public float hurtLookBackDelay = 1f;
        public float hurtLookingDuration = 1.5f;

        [Space(7f)]
        public float walkSpeed = 3f;
        public float walkTime = 2f;

        public bool isAlive { get; private set; }
        /// <summary>
        /// Stays true from LookBack until BackToIdle, for hurt looks as well as ordinary ones.
        /// </summary>
        public bool isLookBack { get; private set; }

        bool canLookBack = true;
        /// <summary>
        /// hurtWaiting means lookTimer is counting down to a hurt look. hurtLooking remembers which
        /// kind of look is running, so BackToIdle can pick the matching trigger and callback.
        /// </summary>
        bool canInstantLookBack;
        bool hurtWaiting;
        bool hurtLooking;
        bool walk;
        float walkDir = -1f;
        float nextLookTimer;
        /// <summary>
        /// lookTimer is shared: first it holds the hurt delay, then the length of the running look.
        /// </summary>
        float lookTimer;

        void Awake()
        {
            isAlive = true;
        }

        void Start()
        {
            nextLookTimer = Random.Range(minNextLookTime, maxNextLookTime);
        }

        void Update()
        {
            // Walking is checked before the level-state gate. So a walk keeps moving even while
            // the level is paused or ended, and the look timers are frozen until it stops.
            if (walk)
            {
                transform.Translate(Vector3.right * walkDir * walkSpeed * Time.deltaTime);
                return;
            }
            if (!isAlive || !LevelController.gameStarted || LevelController.gameIsPause || LevelController.gameIsEnd)
                return;

            // Order matters here. A running look finishes first; the hurt delay counts only when
            // no look runs; the ordinary wait pauses while a hurt look is pending.
            if (isLookBack)
            {
                lookTimer -= Time.deltaTime;
                if (lookTimer <= 0)
                    BackToIdle();
            }
            else if (hurtWaiting)
            {
                lookTimer -= Time.deltaTime;
                if (lookTimer <= 0)
                    LookBack(true, hurtLookingDuration);
            }
            else if (canLookBack)
            {
                // The wait counts down only while canLookBack is true. SetCanLookBack(false)
                // freezes it.
                nextLookTimer -= Time.deltaTime;
                if (nextLookTimer <= 0)
                    LookBack(false, Random.Range(minLookingDuration, maxLookingDuration));
            }
        }

        void LookBack(bool hurt, float duration)
        {
            hurtWaiting = false;
            hurtLooking = hurt;
            isLookBack = true;
            lookTimer = duration;
            anim.SetTrigger(hurt ? _HurtLookBack : _LookBack);
            (hurt ? OnHurtLookBack : OnLookBack)?.Invoke();
        }

        void BackToIdle()
        {
            isLookBack = false;
            // A new wait is drawn at the end of each look, so the gap is measured from when the
            // zombie turns back. With the defaults it is 2 to 5.5 seconds.
            nextLookTimer = Random.Range(minNextLookTime, maxNextLookTime);
            anim.SetTrigger(hurtLooking ? _HurtIdle : _BackToIdle);
            (hurtLooking ? OnHurtIdle : OnIdle)?.Invoke();
        }

        public void SetCanLookBack(bool can)
        {
            // A fresh wait starts each time looking is allowed again.
            if (can && !canLookBack)
                nextLookTimer = Random.Range(minNextLookTime, maxNextLookTime);
            canLookBack = can;
        }

        public void SetCanInstantLookBack(bool can)
        {
            canInstantLookBack = can;
        }

        public void TryForInstantLookBack()
        {
            // With instantLookBackChance 0.3, a draw of 0.25 fires a look and a draw of 0.6 does
            // not.
            if (isAlive && canInstantLookBack && !isLookBack && !walk && Random.Range(0f, 1f) <= instantLookBackChance)
                LookBack(false, Random.Range(minLookingDuration, maxLookingDuration));
        }

        public void GetHurt(float power, WeaponSpeedType speed)
        {
            if (!isAlive)
                return;

            health -= power;
            // With the default 100 health and hits of power 40: 60 plays a hurt, 20 plays a hurt,
            // and -20 kills.
            if (health > 0)
            {
                anim.SetTrigger(_Hurt[(int)speed]);
                // A hit during a look queues no hurt look. A hit while one is pending restarts the
                // delay from hurtLookBackDelay.
                if (!isLookBack)
                {
                    hurtWaiting = true;
                    lookTimer = hurtLookBackDelay;
                }
                return;
            }

            isAlive = false;
            hurtWaiting = false;
            // A zombie killed mid-look first gets its idle trigger and OnIdle or OnHurtIdle, then
            // Dead and OnDead.
            if (isLookBack)
                BackToIdle();
            anim.SetTrigger(_Dead);
            OnDead?.Invoke();
        }

        public void WalkToPlayer()
        {
            if (isAlive && !walk)
            {
                walk = true;
                // The zombie heads +1 when the player is to its right, and -1 when the player is
                // to its left or there is no player.
                walkDir = PlayerController.instance != null && PlayerController.instance.transform.position.x > transform.position.x ? 1f : -1f;
                // The x scale is flipped on every walk and StopWalking does not flip it back, so
                // each walk toggles the facing.
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                anim.SetTrigger(_Walk);
                // For example, a zombieClass whose int value is 0 plays "Z1_SawPlayer".
                AudioContext2D.Instance.PlayDialog("Z" + ((int)zombieClass + 1) + "_SawPlayer");
                // Invoke looks the method up by name, so renaming StopWalking would leave the walk
                // running.
                Invoke("StopWalking", walkTime);
            }
        }

        void StopWalking()
        {
            walk = false;
            anim.SetTrigger(_Exit);
        }
    }
}
