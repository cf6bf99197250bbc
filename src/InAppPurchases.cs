/*
 * Turns item indices into purchase requests and sends each outcome back to a per-request callback.
 * Buy stores the index and callback. In debug builds it then reports success at once with a
 * placeholder token; otherwise it asks AndroidBridge to buy items[index]. The bridge later calls
 * InAppPurchaseDone or InAppPurchaseFailed, which invoke the stored callback. Only one request is
 * tracked at a time, so a second Buy replaces the first one's index and callback.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(AndroidBridge))]
public class InAppPurchases : MonoBehaviour
{
    static InAppPurchases _instance;
    public string base64Key;
    string correctWaitText;

    public static InAppPurchases Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        _instance = null;
    }

    public event logged OnLog;
    public delegate void logged(string log);

    public delegate void inAppPurchaseDoneDelegate(int index, bool successful, string desc);
    public StoreItems[] items;


    inAppPurchaseDoneDelegate doneMethod;
    int index;
    float time;

    void Start()
    {
        // Trim removes stray whitespace from the Inspector value before the bridge stores it. A
        // null base64Key throws here.
        AndroidBridge.Instance.SetBase64Key(base64Key.Trim());
    }

    public void Buy(int index, inAppPurchaseDoneDelegate action = null)
    {
        Debug.Log("in-app item #" + index + " requested");

        this.index = index;
        doneMethod = action;

        if (Debug.isDebugBuild)
            InAppPurchaseDone(index, "[simulated_token]");
        else AndroidBridge.Instance.DoPurchase(items[index].id, items[index].isConsumable);
	}

    IEnumerator DoIAPIn(float wait, int index)
    {
        yield return new WaitForSeconds(wait);
        if (doneMethod != null)
			doneMethod(index, true, "[simulated_token]");
    }

    public void InAppPurchaseDone(string id, string token)
    {
        // The match ignores case, so "Gems" finds an item with id "gems". An unknown id fires no
        // callback.
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].id.ToLower() == id.ToLower())
            {
                InAppPurchaseDone(i, token);
                return;
            }
        }
    }

    public void InAppPurchaseDone(int index, string token)
    {
        if (doneMethod != null)
            doneMethod(index, true, token);
    }

    public void InAppPurchaseFailed(string message)
    {
        if (doneMethod != null)
            doneMethod(index, false, message);
    }

    public void Log(string s)
    {
        if (OnLog != null)
            OnLog(s);
    }

}

[Serializable]
public class StoreItems
{
    public string id;
    public bool isConsumable;
}
