/*
 * Shows a car's health as the fill of an image, so 30 health out of 120 gives a fill of 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MrAsghar2
{
    public class CarUIController : MonoBehaviour
    {
        [SerializeField]
        private Image foreHealthImage;
        
        public void SetHealthBar(int currentHealth,int maxHealth)
        {
            foreHealthImage.fillAmount = (float)currentHealth / (float)maxHealth;
        }
    }
}
