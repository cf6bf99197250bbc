using UnityEngine;
using ir.myteam.plugin;

public class AdAdsStart : MonoBehaviour
{

	// Use this for initialization
	void Start () {
		adsdk.init("YOUR_AD_APP_ID",false,true);
	}
}
