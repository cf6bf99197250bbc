/*
 * Initializes the ad SDK with fixed settings when the scene starts.
 */
using ir.myteam.plugin;
using UnityEngine;

public class starter : MonoBehaviour
{
    private void Start()
    {
        adsdk.init("YOUR_APP_ID", true, true);
    }
}
