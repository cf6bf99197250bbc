// Stands in for the Tapsell ad SDK (its native side and the static Tapsell class over it).
// Every requested zone has an ad; a shown ad plays to its end, completed and rewarded.
// Results come back at once, as plain values: the caller fills src/TapsellSDK's result classes
// (TapsellAd, TapsellError, TapsellAdFinishedResult), which this assembly cannot see.
using System;
using System.Collections.Generic;

namespace TapsellSDK
{
    public static class Tapsell
    {
        public static string appKey;
        static int lastAdId;
        static readonly Dictionary<string, string> readyAds = new Dictionary<string, string>();

        public static void initialize(string key)
        {
            appKey = key;
        }

        // onAdAvailable(adId, zoneId); onNoAdAvailable(zoneId); onError(zoneId, error).
        public static void requestAd(string zoneId, bool cached, Action<string, string> onAdAvailable,
            Action<string> onNoAdAvailable, Action<string, string> onError)
        {
            if (string.IsNullOrEmpty(zoneId))
            {
                onError?.Invoke(zoneId, "no zone id");
                return;
            }
            string adId = "ad-" + (++lastAdId);
            readyAds[adId] = zoneId;
            onAdAvailable?.Invoke(adId, zoneId);
        }

        // onFinished(adId, zoneId, completed, rewarded). An ad plays once; an unknown or spent ad
        // ends at once, neither completed nor rewarded.
        public static void showAd(string adId, Action<string, string, bool, bool> onFinished)
        {
            string zoneId = null;
            if (adId == null || !readyAds.Remove(adId, out zoneId))
            {
                onFinished?.Invoke(adId, zoneId, false, false);
                return;
            }
            onFinished?.Invoke(adId, zoneId, true, true);
        }
    }
}
