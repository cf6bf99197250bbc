/*
 * Simulates cabin temperature on a 0 to 1 scale that drifts up while the AC is off and down while
 * it is on. It draws the value as a filled, color-blended bar and warns outside 0.2 to 0.77.
 * Toggling the AC also swaps the arrow icons and moves the car's forward window, down when the AC
 * turns on and up when it turns off, until the window reports fully open or closed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minigame
{
    public class Thermometer : WidgetBase
    {

        public Image thermometerBar;
        public Color coldColor, idealColor, hotColor;
        public GameObject upArrows, downArrows;
        public float windowMoveSpeed;

        void Start()
        {
            upArrows.SetActive(false);
            downArrows.SetActive(true);
        }

        float temprature = .4f;

        bool acOn = false;
        
        // -1 down | 1 up | 0 stop
        int windowMovingState = 0;

        public float Temprature
        {
            get
            {
                return temprature;
            }
            set
            {
                temprature = Mathf.Clamp01(value);

                // The bar never drops below 30 percent fill; the starting value of 0.4 gives 0.58.
                thermometerBar.fillAmount = Mathf.Lerp(.3f, 1f, temprature);

                // The two blends meet at the ideal color at 0.5. For example, 0.4 is 80 percent of
                // the way from cold to ideal, and 0.75 is halfway from ideal to hot.
                if (temprature < .5f)
                {
                    thermometerBar.color = Color.Lerp(coldColor, idealColor, temprature * 2);
                }
                else
                {
                    thermometerBar.color = Color.Lerp(idealColor, hotColor, (temprature - .5f) * 2);
                }
            }
        }

        public void Reset()
        {
            Temprature = .4f;
        }

        protected override void Update()
        {
            base.Update();

            if (acOn)
            {
                // Cooling covers the full scale in 32 seconds; warming takes 40 seconds, or 10 in
                // tutorial mode.
                Temprature -= Time.deltaTime / 32f;
            }
            else
            {
                Temprature += Time.deltaTime / (isTutorialMode ? 10f : 40f);
            }

            if (!IsWarning)
            {
                if (Temprature < .2f || Temprature > .77f) Warn();
            }
            else
            {
                if (Temprature >= .2f && Temprature <= .77f) BackToSafety();
            }
            
            // Move the windows
            if(windowMovingState == 1)
            {
                // Movement stops on the first frame the window reports the target state.
                SceneController.Instance.CurrentCar.WindowUp(windowMoveSpeed * Time.deltaTime);
                if(SceneController.Instance.CurrentCar.forwardWindow.GetAbsoluteState() == CarManager.WindowState.Closed)
                {
                    windowMovingState = 0;
                }
            }
            else if(windowMovingState == -1)
            {
                SceneController.Instance.CurrentCar.WindowDown(windowMoveSpeed * Time.deltaTime);
                if(SceneController.Instance.CurrentCar.forwardWindow.GetAbsoluteState() == CarManager.WindowState.Open)
                {
                    windowMovingState = 0;
                }
            }
        }

        public bool AcOn
        {
            get
            {
                return acOn;
            }
        }

        public void ACButton_Click()
        {
            acOn = !acOn;
            upArrows.SetActive(acOn);
            downArrows.SetActive(!acOn);

            if (isTutorialMode)
            {
                SceneController.Instance.TutorialDone(2);
            }

            if (acOn)
            {
                windowMovingState = -1;
                
            }else{
                windowMovingState = 1;

            }


        }
    }
}
