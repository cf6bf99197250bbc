/*
 * Connects the game to Android native code through Unity's JNI wrappers. The timer, alarm, toast,
 * rate, email and APK methods each call one static method on a native helper class, and the
 * purchase methods open a native purchase activity. Purchase results come back as strings to
 * PurhcaseSucceed and PurhcaseFailed, which pass them to InAppPurchases.Instance, so that instance
 * must exist by then. One instance survives scene loads and keeps the signing key and the last
 * requested SKU for later purchase calls.
 */
using UnityEngine;
using System.Collections;

public class AndroidBridge : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake, and it keeps pointing at that object across scene loads.
    /// </summary>
    private static AndroidBridge _instance = null;
    /// <summary>
    /// Sent as the second argument of every purchase call. It stays null until SetBase64Key runs,
    /// which InAppPurchases.Start does with a trimmed key.
    /// </summary>
    private string base64;
    /// <summary>
    /// Holds the SKU of the latest DoPurchase or DoPurchaseWithCheck, and SucceedLastPurchase
    /// reuses it. It is null before either has run.
    /// </summary>
    private string lastSku = null;

    public static AndroidBridge Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // The first instance claims the singleton and marks its GameObject to survive scene loads.
        // Any later copy destroys its own GameObject, so a bridge placed in several scenes never
        // duplicates.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SetBase64Key(string base64Key)
    {
        base64 = base64Key;
    }

    public void PurhcaseSucceed(string result)
    {
        // The payload is split at its first comma, so "gems_10,abc,de" gives the sku "gems_10" and
        // the token "abc,de". With no comma, IndexOf returns -1 and Substring throws
        // ArgumentOutOfRangeException.
        int index = result.IndexOf(",");
        string sku = result.Substring(0, index);

        string token = result.Substring(index + 1, result.Length - index - 1);
        StartCoroutine(ServerAcceptPurchase());
        Log(result);

        // InAppPurchases matches the sku against its items ignoring case, then reports to the
        // callback stored by the last Buy. A null Instance throws here.
        InAppPurchases.Instance.InAppPurchaseDone(sku, token);
	}

    public IEnumerator ServerAcceptPurchase()
    {		
        yield return new WaitForSeconds(0.100f);
    }
				
    public void PurhcaseFailed(string result)
    {
        // The raw message becomes the failure description, reported under the index of the last
        // Buy.
        InAppPurchases.Instance.InAppPurchaseFailed(result);
	}

    public void SetDeviceID(string result)
    {

    }

    public void HasApplication(string _result)
    {
    }

    public void SendAPK(string package)
    {
        // Each native call has the same shape: the using blocks open and dispose the UnityPlayer
        // class and current-activity handles, and the work itself is one static call that passes
        // the arguments unchanged.
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass activityNativeObj = new AndroidJavaClass("com.rennovan.nativecode.AndroidNative");
                activityNativeObj.CallStatic("SendAPK", package);
            }
        }
    }

    public void Rate(string link)
    {
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass activityNativeObj = new AndroidJavaClass("com.rennovan.nativecode.AndroidNative");
                activityNativeObj.CallStatic("Rate", link);
            }
        }
    }

    public void ShowToast(string str)
	{
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass activityNativeObj = new AndroidJavaClass("com.rennovan.nativecode.AndroidNative");
                activityNativeObj.CallStatic("ShowToast", str);
            }
        }
	}

    public void SendEmail(string to, string subject, string text)
    {
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass activityNativeObj = new AndroidJavaClass("com.rennovan.nativecode.AndroidNative");
                activityNativeObj.CallStatic("SendEmail", to, subject, text);
            }
        }
    }

    public void ResetTimer()
    {
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass activityNativeObj = new AndroidJavaClass("com.rennovan.nativecode.AndroidNative");
                activityNativeObj.CallStatic("ResetTimer");
            }
        }
    }

    public void GetTimer()
    {
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass activityNativeObj = new AndroidJavaClass("com.rennovan.nativecode.AndroidNative");
                // CallStatic with no type argument discards any return value, so no timer value
                // reaches C# through this method.
                activityNativeObj.CallStatic("GetTimer");
            }
        }
    }

    public void StartTimerService()
    {
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass activityNativeObj = new AndroidJavaClass("com.rennovan.nativecode.AndroidNative");
                activityNativeObj.CallStatic("StartTimerService");
            }
        }
    }

    public void StopTimerService()
    {
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass activityNativeObj = new AndroidJavaClass("com.rennovan.nativecode.AndroidNative");
                activityNativeObj.CallStatic("StopTimerService");
            }
        }
    }

    /// <summary>
    /// ارسال نوتفیکیشن
    /// </summary>
    public void SetAlarm(int id, string title, string body, int sec)
    {
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass activityNativeObj = new AndroidJavaClass("com.rennovan.nativecode.AndroidNative");
                // The arguments are passed by position, and JNI picks the native overload from
                // their types (int, string, string, int), so their order and types must match the
                // Java side.
                activityNativeObj.CallStatic("SetAlarm", id, title, body, sec);
            }
        }
    }

    /// <summary>
    /// حذف نوتفیکیشن
    /// </summary>
    public void CancelAlarm(int id)
    {
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass activityNativeObj = new AndroidJavaClass("com.rennovan.nativecode.AndroidNative");
                activityNativeObj.CallStatic("CancenlAlarm", id);
            }
        }
    }

    public void SucceedLastPurchase()
    {
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass activityNativeObj = new AndroidJavaClass("com.bazaar.purchase.BuyActivity");
                // Reopens the purchase activity for lastSku with all three flags true, where the
                // other purchase methods send false as the last flag. lastSku is null if no
                // purchase was requested before.
                activityNativeObj.CallStatic(
                    "OpenActivityForPurchase", lastSku, base64, true, true, true);
            }
        }
    }


    public void DoPurchase(string sku, bool isConsumable = false)
    {
        // The flag is inverted before it is sent. A consumable item (true) sends false as the
        // fourth argument, and the default false sends true, the same value DoPurchaseWithCheck
        // always sends.
        isConsumable = !isConsumable;
        lastSku = sku;
        Log("try to purchase " + sku);
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass activityNativeObj = new AndroidJavaClass("com.bazaar.purchase.BuyActivity");
                activityNativeObj.CallStatic(
                    "OpenActivityForPurchase", sku, base64, true, isConsumable, false);
            }
        }
    }

    public void DoPurchaseWithCheck(string sku)
    {
        Log("try to purchase item " + sku + " with check");
        lastSku = sku;
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                AndroidJavaClass activityNativeObj = new AndroidJavaClass("com.bazaar.purchase.BuyActivity");
                // This is the same call as DoPurchase except that the fourth argument is always
                // true.
                activityNativeObj.CallStatic(
                    "OpenActivityForPurchase", sku, base64, true, true, false);
            }
        }
    }

    /// <summary>
    /// Being static, it works without an Instance, and it writes only to the Unity console.
    /// </summary>
    public static void Log(string l)
    {
        Debug.Log(l);
    }
}
