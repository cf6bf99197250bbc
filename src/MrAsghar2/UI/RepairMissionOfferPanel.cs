/*
 * Offers two ways out when the current car needs repair: play a repair mission for energy, or pay
 * coins to repair it at once. Open looks up the cost for the selected car's type, shows it and
 * shows the panel after an optional delay. The mission path spends 2 energy, records the current
 * scene as the mission's map name and fades into a random scene from the configured list. The coin
 * path restores full health in data, health bar and car, saves car and coins, and brings back the
 * map UI and play button.
 */
using System.Collections;
using System.Collections.Generic;
using Minigame;
using Sky.Audio;
using OpenFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MrAsghar2.UI
{
    public class RepairMissionOfferPanel : MonoService
    {
        public GameObject rapairMissionPanel;

        [Space(7)] public Button startMissionBtn;
        public Button repairCarBtn;

        [Space(7)] public Text coinText;

        /// <summary>
        /// Cost table searched by car type in GetRepairCost.
        /// </summary>
        [Space(7)] public CarRepairData[] repairDatas;

        /// <summary>
        /// Scene entries passed to the scene manager; one is picked at random per repair mission.
        /// </summary>
        [Space(7)] public int[] rapirMissionsScenes;

        private MrAsgharContext asgharContext;
        private Car currentCar;
        /// <summary>
        /// Computed in Open and charged later by RepairCar.
        /// </summary>
        private int repairCost;
        private TBProductsSettings tbSettings;

        private void Awake()
        {
            asgharContext = (MrAsgharContext) context;
        }

        void Start()
        {
            tbSettings = new TBProductsSettings();
            startMissionBtn.onClick.AddListener(StartRepariMission);
            repairCarBtn.onClick.AddListener(RepairCar);
        }

        /// <summary>
        /// Linear search that returns the cost of the first entry whose type matches the current
        /// car; with no match the cost is 0.
        /// </summary>
        int GetRepairCost()
        {
            for (int i = 0; i <= repairDatas.Length - 1; i++)
            {
                if (repairDatas[i].type == currentCar.myType)
                {
                    return repairDatas[i].cost;
                }
            }

            return 0;
        }

        /// <summary>
        /// The current car and cost are read here, so RepairCar uses the values from the last Open.
        /// </summary>
        public void Open(float delay = 0)
        {
            currentCar = asgharContext.gameService.carsDatas.currentSelectedCar;
            repairCost = GetRepairCost();
            coinText.text = repairCost.ToString();
            // The coroutine is started by its method name, so the string has to match cOpen
            // exactly.
            StartCoroutine("cOpen",delay);
        }

        IEnumerator cOpen(float delay)
        {
            yield return new WaitForSeconds(delay);
            rapairMissionPanel.SetActive(true);
        }

        void Close()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            rapairMissionPanel.SetActive(false);
        }

        void StartRepariMission()
        {
            // The mission costs 2 energy; the check and deduction are one call, and on failure the
            // no-energy message offers the energy maker.
            if (asgharContext.playerPropertyService.TryConsumeItValue(tbSettings.energyProductName, 2))
            {
                AudioContext2D.Instance.StopDialog();
                AudioContext2D.Instance.PlaySFX("FrequentUI");

                // The current scene is stored before leaving so the mission agent knows which map
                // the player came from.
                asgharContext.gameService.missionAgent.currentPlayingMissionMapName =
                    asgharContext.gameService.currentSceneName;
                FadeInOutController.Instance.FadeIn(() =>
                {
                    // Range with int arguments excludes the upper bound, so with 3 scenes the
                    // index is 0, 1 or 2; the list must not be empty.
                    var rand = UnityEngine.Random.Range(0, rapirMissionsScenes.Length);
                    asgharContext.sceneManagerService.LoadSceneSingle(rapirMissionsScenes[rand]);
                }, .5f);
                // The HUD is refreshed right away, before the fade finishes, to show the spent
                // energy.
                MainMenuUIContext.instance.mainMenuHUDManager.RefreshEnergyCount();
                Close();
            }
            else
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI");
                MainMenuUIContext.instance.messageBox.OpenNoEnergyMessage();
            }
        }

        void RepairCar()
        {
            if (asgharContext.playerPropertyService.TryConsumeItValue("coin", repairCost))
            {
                AudioContext2D.Instance.PlaySFX("RareUI",1);
                // The car's option health is used as the full value and copied into the saved car
                // data, the health bar and the car object.
                var fullHealth = asgharContext.gameService.carsDatas.currentSelectedCar.currentOptions.health;
                asgharContext.gameService.carsDatas.currentSelectedCar.currentHealth = fullHealth;
                SceneController.Instance.healthBar.CurrentHealth = fullHealth;
                SceneController.Instance.CurrentCar.Repair();
                // Car state and the new coin balance are both saved, so a restart keeps the paid
                // repair.
                asgharContext.saveLoadService.SaveCarStatus(asgharContext.gameService.carsDatas.currentSelectedCar);
                asgharContext.saveLoadService.SaveProperty("coin", asgharContext.playerPropertyService.GetItValue("coin", 0));

                // Map canvas objects and the start button are shown again after the repair.
                NewMapUIActivator.instance.SetActiveMapCanvasObjects(true);
                SceneController.Instance.startTheCarButtonGameObject.SetActive(true);
                
                // While missions remain the play button goes back to starting the car; otherwise
                // it switches to its missions-ended mode.
                if (!asgharContext.gameService.missionsEnd)
                {
                    PlayButtonController.instance.SetOnStartCarMode(SceneController.Instance.StartTheCar);
                }
                else
                {
                    PlayButtonController.instance.SetMissionsEndMode();
                }
                Close();
            }
            else
            {
                AudioContext2D.Instance.PlaySFX("FrequentUI");
                MainMenuUIContext.instance.messageBox.OpenNoCoinMessage();
            }
        }
    }
}
