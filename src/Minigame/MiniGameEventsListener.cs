/*
 * Turns the scene controller's breakdown, out-of-fuel and arrival events into menu flow. Each
 * handler waits, hides the driving UI and rebinds the shared play button to the matching panel.
 * For the first second after Start, handlers use no delay and arrival does not auto-open the
 * confirm panel. Confirming a mission spends its energy, then either plays its pre-mission dialog
 * or fades straight into loading the mission scene.
 */
using System.Collections;
using MrAsghar2.UI;
using OpenFramework;
using Sky.Audio;
using UnityEngine;
namespace Minigame
{
    /// <summary>
    /// receives event from sceneController and uses UIController and ConfirmMissionController
    /// to handle them
    /// </summary>
    public class MiniGameEventsListener : MonoService
    {
        /// <summary>
        /// Cast once in Start and used by every later handler for player properties, mission data
        /// and scene loading.
        /// </summary>
        private MrAsghar2.MrAsgharContext asgharContext;
        /// <summary>
        /// True for the first second after Start; it chooses zero delays and keeps the confirm
        /// panel from opening by itself on arrival.
        /// </summary>
        private bool gameJustStarted = true;
        MrAsghar2.TBProductsSettings tbSettings = new MrAsghar2.TBProductsSettings();
        void Awake()
        {
            SceneController.Instance.OnCarBrokeDown += OnEmptyHealth;
            SceneController.Instance.OnRanOutOfFuel += OnFuelEnd;
            SceneController.Instance.OnReachedDestination += OnReachDestination;
        }
        void Start()
        {
            // Coroutines here are started by name, so renaming cGameJustStarted or the other
            // coroutines breaks these calls without a compile error.
            StartCoroutine("cGameJustStarted");

            asgharContext = (MrAsghar2.MrAsgharContext)context;
            // If stored fuel cannot cover the selected car's fuel usage, the no-fuel screen is
            // shown immediately instead of waiting for the event.
            if (asgharContext.playerPropertyService.GetFatValue("fuel", 0f) <
                asgharContext.gameService.carsDatas.currentSelectedCar.currentOptions.fuelUsage)
            {
                StartCoroutine("cOnFuelEnd", 0);
            }
        }
        IEnumerator cGameJustStarted()
        {
            yield return new WaitForSeconds(1f);
            gameJustStarted = false;
        }

        public void OnEmptyHealth(float dis)
        {
            // A 4 second pause lets the breakdown play out before the repair panel opens and the
            // driving UI is hidden. The same delay goes to both so they happen together.
            var delay = gameJustStarted ? 0f : 4f;
            MainMenuUIContext.instance.repairMissionPanel.Open(delay);
            StartCoroutine("cDeactiveOtherUI", delay);
        }

        IEnumerator cDeactiveOtherUI(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            SceneController.Instance.quoteBox.Deactivate();
            SceneController.Instance.OtherUI.SetActive(false);
        }

        public void OnFuelEnd(float dis)
        {
            StartCoroutine("cOnFuelEnd", 4);
        }

        IEnumerator cOnFuelEnd(float delay)
        {
            yield return new WaitForSeconds(delay);
            SceneController.Instance.quoteBox.Deactivate();

            NewMapUIActivator.instance.SetActiveMapCanvasObjects(true);

            SceneController.Instance.OtherUI.SetActive(false);

            //activate "Start Car" button and show panel
            SceneController.Instance.startTheCarButtonGameObject.SetActive(true);
            PlayButtonController.instance.SetOnNoFuelMode(MainMenuUIContext.instance.fuelMenuController.Open);

        }

        public void OnReachDestination(float dis)
        {
            if (!gameJustStarted)
            {
                StartCoroutine("cOnReachDestination", 4);
            }
            else
            {
                StartCoroutine("cOnReachDestination", 0);
            }
        }

        /// <summary>
        /// Binds the confirm panel's accept action before showing anything, so the panel has the
        /// right callback whether it opens now or later through the play button.
        /// </summary>
        IEnumerator cOnReachDestination(float delay)
        {
            yield return new WaitForSeconds(delay);

            var currentMission = asgharContext.gameService.missionControllerV2.currentMission;

            if (!currentMission.haveBeforeDialog)
                 MainMenuUIContext.instance.confirmMissionPanelControllerV2.SetPanel(PlayMission, currentMission);
            else
                MainMenuUIContext.instance.confirmMissionPanelControllerV2.SetPanel(PlayBeforeMissionDialogs, currentMission);

            // Arriving within the first second leaves the panel closed; the player opens it with
            // the play button bound below.
            if (!gameJustStarted)
            {
                MainMenuUIContext.instance.confirmMissionPanelControllerV2.AutoOpen();
            }

            NewMapUIActivator.instance.SetActiveMapCanvasObjects(true);
            SceneController.Instance.startTheCarButtonGameObject.SetActive(true);
            SceneController.Instance.OtherUI.SetActive(false);

            PlayButtonController.instance.SetOnPlayMissionMode(OpenConfirmMissionPanel);

        }

        void OpenConfirmMissionPanel()
        {
            AudioContext2D.Instance.PlaySFX("FrequentUI");
            MainMenuUIContext.instance.confirmMissionPanelControllerV2.AutoOpen();
        }

        /// <summary>
        /// Spends the mission's energy first. On failure it only shows the no-energy message and
        /// leaves the panel and map as they are.
        /// </summary>
        void PlayBeforeMissionDialogs()
        {
            //consume mission energy
            if (!asgharContext.playerPropertyService.TryConsumeItValue(
                tbSettings.energyProductName,
                asgharContext.gameService.missionControllerV2.currentMission.needEnergy))
            {
                //show no energy message
                MainMenuUIContext.instance.messageBox.OpenNoEnergyMessage();
                return;
            }

            NewMapUIActivator.instance.SetActiveFuelUI(false);
            NewMapUIActivator.instance.SetActiveMapCanvasObjects(false);

            MainMenuUIContext.instance.confirmMissionPanelControllerV2.ClosePanel();
            SceneController.Instance.startTheCarButtonGameObject.SetActive(false);

            // canPlayDialog stays false for the whole dialog and fade, and is set back just before
            // the mission scene loads.
            SceneController.canPlayDialog = false;
            MapStoryDialogManager.instance.Play(asgharContext.gameService.missionControllerV2.currentMission.beforeDialogIndex, () =>
            {
                FadeInOutController.Instance.FadeIn(() =>
                {
                    SceneController.canPlayDialog = true;
                    asgharContext.sceneManagerService.LoadSceneSingle((int)asgharContext.gameService.missionControllerV2.currentMission.sceneNum);
                },0.5f);
            });

        }

        /// <summary>
        /// Works like PlayBeforeMissionDialogs but skips the dialog: after spending energy it stops
        /// dialog audio and fades over 0.5 seconds into the mission scene.
        /// </summary>
        void PlayMission()
        {
            //consume mission energy
            if (!asgharContext.playerPropertyService.TryConsumeItValue(
                tbSettings.energyProductName,
                asgharContext.gameService.missionControllerV2.currentMission.needEnergy))
            {
                //show no energy message
                MainMenuUIContext.instance.messageBox.OpenNoEnergyMessage();
                return;
            }
            AudioContext2D.Instance.StopDialog();
            FadeInOutController.Instance.FadeIn(() =>
            {
                asgharContext.sceneManagerService.LoadSceneSingle((int)asgharContext.gameService.missionControllerV2.currentMission.sceneNum);

            },0.5f);

            // These run right after the fade starts, so the energy count shown already reflects
            // the amount just spent.
            MainMenuUIContext.instance.mainMenuHUDManager.RefreshEnergyCount();
            MainMenuUIContext.instance.confirmMissionPanelControllerV2.ClosePanel();

        }

    }
}
