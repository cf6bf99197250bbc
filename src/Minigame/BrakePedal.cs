/*
 * Drives the on-screen brake pedal widget. Pressing it swaps the pedal sprite and sets the current
 * car's Brake flag. If the zombie indicator is showing at that moment, the press also marks the
 * zombie pack as not to be hit and clears this widget's warning. Releasing restores the sprite and
 * the brake. Warn and BackToSafety also show or hide a danger sign on top of the shared warning
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using Sky.Audio;
using UnityEngine.SceneManagement;


namespace Minigame
{
    public class BrakePedal : WidgetBase
    {
        public Image pedalNormal, pedalPressed;
        public GameObject dangerSign;


        public bool IsInteractable = true;

        void Start()
        {
            pedalNormal.enabled = true;
            pedalPressed.enabled = false;

            dangerSign.SetActive(false);
        }

        public override void BackToSafety()
        {
            base.BackToSafety();
            dangerSign.SetActive(false);
        }

        public override void Warn()
        {
            base.Warn();
            dangerSign.SetActive(true);
        }

        float time;
        float duration = 12f;

    public void Pedal_Pressed()
    {
        // When false, neither handler touches the sprites or the car.
        if (!IsInteractable) return;

        pedalNormal.enabled = false;
        pedalPressed.enabled = true;

        SceneController.Instance.CurrentCar.Brake = true;

        // Braking only counts as avoiding the zombies while their indicator image is enabled.
        if (Environment.Instance.zombiesPack.zombieIndicatorImage.enabled)
        {
            Environment.Instance.zombiesPack.DontHit = true;

            BackToSafety();
        }

        if (isTutorialMode)
        {
            SceneController.Instance.TutorialDone(3);
        }

        AudioContext2D.Instance.PlaySFX("FreqCar");
    }

    public void Pedal_Released()
    {
        if (!IsInteractable) return;

        pedalNormal.enabled = true;
        pedalPressed.enabled = false;

        SceneController.Instance.CurrentCar.Brake = false;
    }
}
}
