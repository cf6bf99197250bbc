/*
 * Shows power-up prices and sends each power-up button to an action the caller supplies. The close
 * button path plays a sound and runs the close callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Sky.Audio;

public class PowerUpUIController : MonoBehaviour
{
    public GameObject powerUpPanel;

    [Space(8)]
    public Button extraLiveBtn;
    public Button extraChanceBtn;
    public Button energyDrinkBtn;

    [Space(8)]
    public Text extraLiveCost;
    public Text energyDrinkCost;
    public Text extraChanceCost;

    [Space(8)]
    public string coinFaText;

    /// <summary>
    /// Starts as an empty lambda so that ClosePanel can call it without a null check. Assigning
    /// null to it would make ClosePanel throw.
    /// </summary>
    public UnityEngine.Events.UnityAction OnClosePanel = () => { };
    public void SetPowerUpCosts(string extraLive, string energyDrink, string extraChance)
    {
        // Each price is followed by a space and coinFaText, so "250" is shown as "250 " followed
        // by that text.
        extraLiveCost.text = extraLive + " " + coinFaText;
        energyDrinkCost.text = energyDrink + " " + coinFaText;
        extraChanceCost.text = extraChance + " " + coinFaText;
    }

    public void SetExtraLiveBtnAction(UnityEngine.Events.UnityAction action)
    {
        // Clearing first keeps a single runtime action per button, so calling again replaces the
        // action instead of stacking another one.
        extraLiveBtn.onClick.RemoveAllListeners();
        extraLiveBtn.onClick.AddListener(action);
    }

    public void SetExtraChanceBtnAction(UnityEngine.Events.UnityAction action)
    {
        extraChanceBtn.onClick.RemoveAllListeners();
        extraChanceBtn.onClick.AddListener(action);
    }

    public void SetEnergyDrinkBtnAction(UnityEngine.Events.UnityAction action)
    {
        energyDrinkBtn.onClick.RemoveAllListeners();
        energyDrinkBtn.onClick.AddListener(action);
    }


    public void OpenPanel()
    {
        powerUpPanel.SetActive(true);
    }

    public void ClosePanel()
    {
        AudioContext2D.Instance.PlaySFX("FrequentUI");

        // The close callback runs before the panel is hidden.
        OnClosePanel();
        powerUpPanel.SetActive(false);
    }


}
