/*
 * The game's ad zones over the Tapsell SDK. Each zone (Inspector data) has the name the game asks
 * for, its Tapsell zone id, its reward and two events the scene wires: available(available, error)
 * after a request, and end(completed, rewarded, reward) after the ad is shown. Availability checks
 * wait in a queue and are sent one at a time; a shown ad is spent and must be requested again.
 */
using System.Collections.Generic;
using TapsellSDK;
using UnityEngine;
using UnityEngine.Events;

namespace Sky.Tapsell
{
    public class TapsellAdManager : MonoBehaviour
    {
        public static TapsellAdManager instance;

        [System.Serializable]
        public class AdZone
        {
            public string name;
            public string zoneId;
            public RewardOption reward = new RewardOption();
            public UnityEvent<bool, bool> onAdAvailable = new UnityEvent<bool, bool>();
            public UnityEvent<bool, bool, RewardOption> onAdEnd = new UnityEvent<bool, bool, RewardOption>();
            [System.NonSerialized] public TapsellAd ad;
        }

        public string appKey;
        public AdZone[] zones;

        static readonly Queue<string> checkQueue = new Queue<string>();
        bool requesting;

        void Awake()
        {
            instance = this;
            TapsellSDK.Tapsell.initialize(appKey);
        }

        void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }

        public static void AddToCheckAvailabilityQueue(string zone)
        {
            if (!checkQueue.Contains(zone))
                checkQueue.Enqueue(zone);
        }

        public static void ShowAd(string zone)
        {
            if (instance == null)
                return;
            AdZone z = instance.Find(zone);
            if (z == null || z.ad == null)
                return;
            TapsellAd ad = z.ad;
            z.ad = null;
            TapsellSDK.Tapsell.showAd(ad.adId, (adId, zoneId, completed, rewarded) =>
            {
                z.onAdEnd.Invoke(completed, rewarded, z.reward);
            });
        }

        void Update()
        {
            if (requesting || checkQueue.Count == 0)
                return;
            AdZone z = Find(checkQueue.Dequeue());
            if (z == null)
                return;
            requesting = true;
            TapsellSDK.Tapsell.requestAd(z.zoneId, false,
                (adId, zoneId) =>
                {
                    z.ad = new TapsellAd { adId = adId, zoneId = zoneId };
                    requesting = false;
                    z.onAdAvailable.Invoke(true, false);
                },
                zoneId =>
                {
                    requesting = false;
                    z.onAdAvailable.Invoke(false, false);
                },
                (zoneId, error) =>
                {
                    Debug.Log("Tapsell error in zone " + zoneId + ": " + error);
                    requesting = false;
                    z.onAdAvailable.Invoke(false, true);
                });
        }

        AdZone Find(string zone)
        {
            foreach (AdZone z in zones)
                if (z.name == zone)
                    return z;
            return null;
        }
    }
}
