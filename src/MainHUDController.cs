/*
 * Keeps the most recently awakened HUD in a static field so any code can write the current coin
 * total into its text label.
 */
using Sky.Tapsell;
using UnityEngine;
using UnityEngine.UI;

public class MainHUDController : MonoBehaviour
{
    static MainHUDController instance;

    public Text coinText;
    void Awake()
    {
        instance = this;
    }

    public static void RefreshHUD()
    {
        instance.coinText.text = PlayerPropertyManager.coinAmount.ToString();
    }
}
