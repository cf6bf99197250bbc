// Stands in for the Adad banner-ad plug-in: no banner is shown; each call is recorded in order.
using System.Collections.Generic;

public class AdadPlugin
{
    public static readonly List<string> calls = new List<string>();

    public void EnableBannerAds()
    {
        calls.Add("EnableBannerAds");
    }

    public void DisableBannerAds()
    {
        calls.Add("DisableBannerAds");
    }
}
