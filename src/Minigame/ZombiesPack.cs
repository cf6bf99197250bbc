/*
 * Runs one pack of zombies placed ahead of the car. It follows the zombie nearest the pack's left
 * edge to drive a closeness indicator and the brake pedal's warn and safe calls. It tests each
 * zombie once against the car's bumper to trigger a crash, and hides the pack once it falls far
 * behind the car. Activate repositions the pack and clears the crash flags, and Deactivate hides
 * the pack and the indicator.
 */
using MrAsghar2.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Minigame
{
    /// <summary>
    /// Controls the zombie animators, the <see cref="zombieIndicator"/> indicator, environment dimensions , camera shake, .. 
    /// </summary>
    public class ZombiesPack : MonoBehaviour
    {

        /// <summary>
        /// Editor context-menu helper that puts every child mesh renderer at sorting order -5.
        /// </summary>
        [ContextMenu("Set Renderers")]
        void SetRenderers()
        {
            MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();

            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].sortingOrder = -5;
            }
        }


        public GameObject myGameObject;
        public Transform myTransform;
        public Animator[] zombiesAnimators;
        Transform[] zombiesTransforms;
        Transform closestZombieTransform;
        bool[] isCrashedYet;
        public Transform zombieIndicator;
        public Image zombieIndicatorImage;
        bool dontHit;
        public float minimum_distance = 20;

        public bool IsActive
        {
            get
            {
                return myGameObject.activeSelf;
            }
        }

        /// <summary>
        /// Runs once, on the first enable, so the zombie layout and the choice of the
        /// lowest-local-x zombie as closest are fixed from then on.
        /// </summary>
        void Start()
        {
            zombiesTransforms = new Transform[zombiesAnimators.Length];
            for (int i = 0; i < zombiesAnimators.Length; i++)
            {
                zombiesTransforms[i] = zombiesAnimators[i].transform.parent;
                if (closestZombieTransform == null || zombiesTransforms[i].localPosition.x < closestZombieTransform.localPosition.x)
                {
                    closestZombieTransform = zombiesTransforms[i];
                }
            }
        }

        public void Activate(float x)
        {
            var position = myTransform.position;
            position.x = x;
            myTransform.position = position;
            // Fresh flags on each activation let every zombie hit again. They are created before
            // SetActive, so Update always finds them.
            isCrashedYet = new bool[zombiesAnimators.Length];
            dontHit = false;
            myGameObject.SetActive(true);
        }

        public bool DontHit
        {
            get
            {
                return dontHit;
            }

            set
            {
                dontHit = value;
            }
        }


        void Update()
        {
            // Distance is measured from the right edge of the view, the car's x plus half the
            // camera width, to the closest zombie.
            float dist = closestZombieTransform.position.x - (SceneController.Instance.CurrentCar.myTransform.position.x + Environment.Instance.cameraInfo.HalfWidth);
            if (dist < 0 || dist > minimum_distance)
            {
                // The image's enabled state serves as an edge flag, so Warn and BackToSafety fire
                // only when the pack crosses the range, not every frame.
                if (zombieIndicatorImage.enabled) SceneController.Instance.brakePedal.BackToSafety();
                zombieIndicatorImage.enabled = false;

            }
            else
            {
                if (!zombieIndicatorImage.enabled)
                    SceneController.Instance.brakePedal.Warn();
                zombieIndicatorImage.enabled = true;

                // With minimum_distance 20 and a distance of 5, the indicator scales to 0.75 and
                // grows as the pack approaches.
                float val = 1 - Mathf.Clamp01(dist / minimum_distance);
                zombieIndicator.localScale = new Vector3(val, val, 1);

            }

            if (!dontHit)
            {
                for (int i = 0; i < zombiesTransforms.Length; i++)
                {
                    if (!isCrashedYet[i])
                    {
                        // A zombie counts as hit once the bumper is within 1 unit of it, and each
                        // hit triggers the crash animation, a camera shake, the blood overlay and
                        // crash damage exactly once per activation.
                        if (SceneController.Instance.CurrentCar.bumperPos.position.x + 1f >= zombiesTransforms[i].position.x)
                        {
                            isCrashedYet[i] = true;
                            zombiesAnimators[i].SetTrigger("crash");
                            Environment.Instance.cameraInfo.Shake(0.5f);
                            Environment.Instance.ShowBloodyScreen();
                            SceneController.Instance.ZombieCrashedTheCar();
                        }
                    }
                }
            }

            // The pack hides once it is more than a full camera width behind the car.
            if (myTransform.position.x < SceneController.Instance.CurrentCar.myTransform.position.x - Environment.Instance.cameraInfo.Width)
            {
                Deactivate();
            }
        }

        public void Deactivate()
        {
            zombieIndicatorImage.enabled = false;
            myGameObject.SetActive(false);
        }
    }

}
