/*
 * Shows the trip's fuel cost at a pinned map position and wires the confirm button; SetOnClick
 * adds one more listener on each call rather than replacing the last.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace MrAsghar2
{
    public class SpotPinController : MonoBehaviour
    {
        public Text fuelText;
        public Button confirmButton;

        [HideInInspector]
        public float requiredFuel;

        public void Set(float fuelNeed, Vector3 pos)
        {
            this.requiredFuel = fuelNeed;

            fuelText.text = fuelNeed.ToString();

            transform.position = pos;
        }

        public void SetOnClick(UnityAction onClick)
        {
            confirmButton.onClick.AddListener(onClick);
        }
    }
}
