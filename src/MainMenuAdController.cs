/*
 * Drives the main-menu ad button: on start it queues an availability check for the "MainMenuAd"
 * zone, shows the button once availability is reported, retries after errors, and pays out gold
 * when a finished ad carries a gold reward.
 */
using Sky.Tapsell;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuAdController : MonoBehaviour
{
    public Button mainMenuAdButton;
    public Button enegryButton;

    void Start()
    {
        mainMenuAdButton.onClick.AddListener(ShowMainMenuAd);
        CheckMainMenuAdAvailability();
    }

    void SetActiveAdButton(bool active)
    {
        mainMenuAdButton.gameObject.SetActive(active);
    }

    void CheckMainMenuAdAvailability()
    {
        TapsellAdManager.AddToCheckAvailabilityQueue("MainMenuAd");
    }

    public void ShowMainMenuAd()
    {
        TapsellAdManager.ShowAd("MainMenuAd");
    }

    public void OnMainMenuAdAvailable(bool available, bool error)
    {
        // When the ad is unavailable without an error, the button is left as it is and no retry is
        // scheduled.
        if (available)
        {
            SetActiveAdButton(true);
        }
        else if (error)
        {
            // Invoke finds the method by its name string, so renaming CheckMainMenuAdAvailability
            // would silently stop this 20-second retry.
            Invoke("CheckMainMenuAdAvailability", 20f);
        }
    }

    public void OnMainMenuAdEnd(bool completed, bool rewarded, RewardOption rOption)
    {
        if (completed && rOption.rewarded)
        {
            if (rOption.rewardType == RewardType.Gold)
            {
                PlayerPropertyManager.AddCoin((int)rOption.rewardAmount);
            }

            MainHUDController.RefreshHUD();
        }
    }

}
