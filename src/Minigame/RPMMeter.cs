/*
 * Simulates an engine RPM needle that climbs on its own. A click above 0.52 sends it falling fast,
 * and it then rests near zero for a few seconds before climbing again. The needle jitters more at
 * high RPM, and the widget warns above 0.67 and recovers at 0.65 or below.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minigame
{
    public class RPMMeter : WidgetBase
    {

        public Transform handTransform;


        float rpm;
        float shakeAmount;
        float shake;
        public enum RPMState { Increasing, Decreasing, Halt }
        RPMState state;

        /// <summary>
        /// Shared by two states: seconds for a full rise while Increasing, and remaining rest time
        /// while Halt. SetSlow therefore only lengthens the rise until the next halt overwrites
        /// this value.
        /// </summary>
        float duration = 7f;
        public void SetSlow()
        {
            duration = 20;
        }
        public float RPM
        {
            get
            {
                return rpm;
            }
            set
            {
                rpm = Mathf.Clamp01(value);
                SetUpHand();
            }
        }

        void SetUpHand()
        {
            // Maps RPM 0 to 80 degrees and RPM 1 to -80, so 0.5 gives 0 degrees. Shake adds up to
            // about 2.5 degrees either way at full RPM.
            var angle = rpm * -160 + 80 + shake;
            handTransform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        public void Reset()
        {
            RPM = 0f;
        }

        public void Click()
        {
            // Clicks at or below 0.52 leave the needle alone, though they still count for the
            // tutorial.
            if (RPM > 0.52f) state = RPMState.Decreasing;

            if (isTutorialMode)
            {
                SceneController.Instance.TutorialDone(1);
            }
        }

        protected override void Update()
        {
            base.Update();
            shakeAmount = rpm < .67f ? rpm * 1.5f : rpm * 2.5f;
            shake = Random.value > .5f ? -shakeAmount : shakeAmount;

            SetUpHand();

            switch (state)
            {
                case RPMState.Increasing:
                    RPM += Time.deltaTime / duration;
                    break;
                case RPMState.Decreasing:
                    RPM -= Time.deltaTime / 0.5f;
                    if (RPM < .05f)
                    {
                        state = RPMState.Halt;

                        if (isTutorialMode)
                            duration = 1.5f;
                        else
                            duration = 3.5f;
                    }
                    break;
                case RPMState.Halt:

                    duration -= Time.deltaTime;
                    if (duration <= 0f)
                    {
                        // Random.Range(10, 15) uses the integer overload, so normal rises last 10
                        // to 14 whole seconds; tutorial rises get any value from 4 to 6.
                        state = RPMState.Increasing;

                        //Randomize duration
                        if (isTutorialMode)
                            duration = Random.Range(4f, 6f);
                        else
                            duration = Random.Range(10, 15);

                    }
                    break;
            }

            if (!IsWarning)
            {
                if (RPM > .67f) Warn();
            }
            else
            {
                if (RPM <= .65f) BackToSafety();
            }


        }
    }
}
