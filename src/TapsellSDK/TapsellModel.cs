using UnityEngine;

namespace TapsellSDK
{
    [System.Serializable]
    public class TapsellError
    {
        public string error;
        public string zoneId;
    }

    [System.Serializable]
    public class TapsellAd
    {
        public string adId;
        public string zoneId;
    }

    [System.Serializable]
    public class TapsellAdFinishedResult
    {
        public string adId;
        public string zoneId;
        public bool completed;
        public bool rewarded;
    }

    public class BannerType
    {
        /// <summary>
        /// width of this type is 320 and height is 50
        /// </summary>
        public static int BANNER_320x50 = 1;
        /// <summary>
        /// width of this type is 320 and height is 100
        /// </summary>
        public static int BANNER_320x100 = 2;
        /// <summary>
        /// width of this type is 250 and height is 250
        /// </summary>
        public static int BANNER_250x250 = 3;
        /// <summary>
        /// width of this type is 300 and height is 250
        /// </summary>
        public static int BANNER_300x250 = 4;
    }
}
