/*
 * Keeps a static handle to the map screen's UI so other code, such as the repair panel, can show
 * or hide the map canvas objects and the fuel display.
 */
using UnityEngine;
using UnityEngine.UI;


namespace MrAsghar2.UI
{
    public class NewMapUIActivator : MonoBehaviour
    {
        public static NewMapUIActivator instance;

        public Button fuelBuyButton;
        public GameObject[] mapCanvasObjects;
        public GameObject fuelUIObject;
        private void Awake()
        {
            instance = this;
        }

        public void SetActiveFuelUI(bool active)
        {
            fuelUIObject.SetActive(active);
        }

        /// <summary>
        /// Toggles every object in the array to the same state, and the fuel buy button follows the
        /// same flag; with an empty array only the button changes.
        /// </summary>
        public void SetActiveMapCanvasObjects(bool active)
        {
            foreach (var obj in mapCanvasObjects)
            {
                obj.SetActive(active);
            }

            fuelBuyButton.interactable = active;
        }

    }
}
