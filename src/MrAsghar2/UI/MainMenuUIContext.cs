/*
 * Holds one reference to each main menu UI controller and publishes itself through the static
 * instance, which other panels use to reach each other. In Awake any reference left unassigned in
 * the inspector is looked up in the scene with FindObjectOfType. The V2 confirmation panel has no
 * such lookup and comes only from the inspector.
 */
using MrAsghar2.UI;
using Sky.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace MrAsghar2.UI
{
    public class MainMenuUIContext : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; code that reads it, such as the message box or the fuel and repair panels,
        /// needs this object to have woken first.
        /// </summary>
        public static MainMenuUIContext instance;
        
        
        public ConfirmMissionPanelController confirmMissionPanelController;
        public ConfirmMissionPanelControllerV2 confirmMissionPanelControllerV2;
        public MainMenuHUDManager mainMenuHUDManager;
        public CharacterMenuController characterMenuController;
        public RepairMissionOfferPanel repairMissionPanel;
        public ChipUIManager chipUIManager;
        public RadioUIController radioUIController;
        public BlackMarketUI blackMarketUI;
        public CoinShopController coinShopController;
        public MessageBox messageBox;
        public EnergyMakingMenuController energyMakingPanelController;

        public FuelBuyMenuController fuelMenuController;

        private void Awake()
        {
            instance = this;
            if (confirmMissionPanelController == null)
            {
                // FindObjectOfType returns null when no active object of that type exists, so the
                // field can still be null after this.
                confirmMissionPanelController = FindObjectOfType<ConfirmMissionPanelController>();
            }

            if (mainMenuHUDManager == null)
            {
                mainMenuHUDManager = FindObjectOfType<MainMenuHUDManager>();
            }

            if (characterMenuController == null)
            {
                characterMenuController = FindObjectOfType<CharacterMenuController>();
            }

            if (repairMissionPanel == null)
            {
                repairMissionPanel = FindObjectOfType<RepairMissionOfferPanel>();
            }

            if (chipUIManager == null)
            {
                chipUIManager = FindObjectOfType<ChipUIManager>();
            }

            if (radioUIController == null)
            {
                radioUIController = FindObjectOfType<RadioUIController>();
            }

            if (blackMarketUI == null)
            {
                blackMarketUI = FindObjectOfType<BlackMarketUI>();
            }

            if (messageBox == null)
            {
                messageBox = FindObjectOfType<MessageBox>();
            }

            if (coinShopController == null)
            {
                coinShopController = FindObjectOfType<CoinShopController>();
            }

            if (energyMakingPanelController == null)
            {
                // MessageBox uses this reference for its no-energy button.
                energyMakingPanelController = FindObjectOfType<EnergyMakingMenuController>();
            }

            if (fuelMenuController == null)
            {
                // MessageBox uses this reference for its no-fuel button.
                fuelMenuController = FindObjectOfType<FuelBuyMenuController>();
            }
        }
    }
}
