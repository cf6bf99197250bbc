/*
 * The game's purchases. Each product is the index of its store item (sku, consumable) in
 * InAppPurchases.items; a purchase goes through InAppPurchases.Buy and the store behind
 * AndroidBridge, and the caller's action runs only when the store reports that product paid.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MrAsghar2
{
    /// <summary>
    /// Each product field is an index into InAppPurchases.items. Their defaults 0 to 12 match the
    /// thirteen items Program creates, where items 0 to 9 are consumable.
    /// </summary>
    public class InAppPurchaseController : MonoBehaviour
    {
        public static InAppPurchaseController Instance { get; private set; }

        public int verySmallCoinPack = 0;
        public int smallCoinPack = 1;
        public int normalCoinPack = 2;
        public int largeCoinPack = 3;
        public int veryLargeCoinPack = 4;
        [Space]
        public int verySmallChancePack = 5;
        public int smallChancePack = 6;
        public int normalChancePack = 7;
        public int largeChancePack = 8;
        public int veryLargeChancePack = 9;
        [Space]
        public int goldenAxe = 10;
        public int camaro = 11;
        public int shotgun = 12;

        void Awake()
        {
            // The last InAppPurchaseController to wake becomes Instance. OnDestroy clears it only
            // if it is still this one, so destroying an older copy leaves a newer one in place.
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        /// <summary>
        /// Each wrapper passes its field's current value. Changing a field in the Inspector changes
        /// which store item that button buys.
        /// </summary>
        public void PurchaseVerySmallCoinPack(UnityAction onDone) { Purchase(verySmallCoinPack, onDone); }
        public void PurchaseSmallCoinPack(UnityAction onDone) { Purchase(smallCoinPack, onDone); }
        public void PurchaseNormalCoinPack(UnityAction onDone) { Purchase(normalCoinPack, onDone); }
        public void PurchaseLargeCoinPack(UnityAction onDone) { Purchase(largeCoinPack, onDone); }
        public void PurchaseVeryLargeCoinPack(UnityAction onDone) { Purchase(veryLargeCoinPack, onDone); }
        public void PurchaseVerySmallChancePack(UnityAction onDone) { Purchase(verySmallChancePack, onDone); }
        public void PurchaseSmallChancePack(UnityAction onDone) { Purchase(smallChancePack, onDone); }
        public void PurchaseNormalChancePack(UnityAction onDone) { Purchase(normalChancePack, onDone); }
        public void PurchaseLargeChancePack(UnityAction onDone) { Purchase(largeChancePack, onDone); }
        public void PurchaseVeryLargeChancePack(UnityAction onDone) { Purchase(veryLargeChancePack, onDone); }
        public void PurchaseGoldenAxe(UnityAction onDone) { Purchase(goldenAxe, onDone); }
        public void PurchaseCamaro(UnityAction onDone) { Purchase(camaro, onDone); }
        public void PurchaseShotgun(UnityAction onDone) { Purchase(shotgun, onDone); }

        void Purchase(int item, UnityAction onDone)
        {
            // The callback reports an index, success and a description. Requiring index == item
            // keeps a result for another product from running this caller's onDone.
            InAppPurchases.Instance.Buy(item, (index, successful, desc) =>
            {
                if (successful && index == item)
                    onDone();
                else
                    Debug.Log("in-app item #" + item + " not bought: " + desc);
            });
        }
    }
}
