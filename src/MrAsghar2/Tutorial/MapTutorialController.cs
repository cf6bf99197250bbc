/*
 * Drives two scripted map tutorials as chains of steps: navigation with five steps and upgrade
 * with six. Each Start method toggles its TutorialStep objects and shows the step through
 * TutorialPanelController.instance. Each Start also hooks an advance trigger: a button listener, a
 * MapSpot pin event or a CharacterUpgradeMenu selection callback. The matching End method reverts
 * the toggles and calls the next Start. Steps are read by fixed index, so navigationSteps needs at
 * least five entries and upgradeSteps at least six. Completion writes flags through
 * saveLoadService, and when upgradeTutorial is already false at start, every tutorial-related
 * object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OpenFramework;
using Prime31.ZestKit;
using MrAsghar2.UI;

namespace MrAsghar2.Tutorial
{
    public class MapTutorialController : MonoService
    {
        public static MapTutorialController instance;

        public TutorialStep[] navigationSteps;
        public Button completeNavigateTutButton;
        [Space(8)]
        public TutorialStep[] upgradeSteps;
        public Button completeUpgradeTutButton;

        [Space(15)]
        public Sky.CameraControll.Pan cameraPan;
        public Sky.CameraControll.Follower cameraFollower;

        [Space(8)]
        public MapSpot firstSpotToMove;
        public BoxCollider firstStepSpotCollider;
        public MapSpot missionSpot;

        [Space(8)]
        public GameObject carHealthBar;

        [Space(8)]
        public BoxCollider[] deactiveColliders;

        [Space(8)]
        public Button[] navigateTutorial_buttonsToUnInteractible;
        public Button[] upgradeTutorial_buttonsToUnInteractible;

        [Space(8)]
        public GameObject darkBack;

        [Space(8)]
        public CharacterUpgradeMenu characterUpgradeMenu;

        [Space(8)]
        public GameObject[] tutorialRelatedObject;

        [Space(8)]
        public float cameraEaseSpeed = 50;
        public float cameraEaseDuration = 5;

        MrAsgharContext asgharContext;

        private void Awake()
        {
            // The explicit cast throws if the inherited context is some other context type.
            asgharContext = (MrAsgharContext)context;
            instance = this;
        }

        IEnumerator Start()
        {
            // Waiting one frame means the flag is read only after every object's Awake and the
            // first frame's Start calls have run.
            yield return null;

            if (!asgharContext.gameService.upgradeTutorial)
                DestroyAllTutorialRelatedObjects();
        }

        /// <summary>
        /// Each food category with nothing available gets one item granted and saved before the
        /// tutorial begins. Steps three to five wait for a drink, a fruit and a sweety selection,
        /// so without this grant they could never advance.
        /// </summary>
        public void StartUpgradeTutorial()
        {
            if(asgharContext.gameService.itemManager.GetAvailableFoods(FoodType.Drink).Count <= 0)
            {
                asgharContext.playerPropertyService.AddItValue("Sprite", 1);
                asgharContext.saveLoadService.SaveProperty("Sprite", 1);
            }

            if (asgharContext.gameService.itemManager.GetAvailableFoods(FoodType.Sweety).Count <= 0)
            {
                asgharContext.playerPropertyService.AddItValue("PechPech", 1);
                asgharContext.saveLoadService.SaveProperty("PechPech", 1);
            }

            if (asgharContext.gameService.itemManager.GetAvailableFoods(FoodType.Fruit).Count <= 0)
            {
                asgharContext.playerPropertyService.AddItValue("Apple", 1);
                asgharContext.saveLoadService.SaveProperty("Apple", 1);
            }

            // This listener is what finally clears the upgrade flag. The step chain itself ends at
            // step six without saving anything.
            completeUpgradeTutButton.onClick.AddListener(CompleteUpgradeTutorial);

            StartUpgradeTutorial_StepOne();
        }

        #region OnDemandMethods

        void CompleteNavigateTutorial()
        {
            // The listener removes itself so later clicks on the same button do not save the flag
            // again.
            asgharContext.saveLoadService.SaveProperty("navigateTutorial", false);
            completeNavigateTutButton.onClick.RemoveListener(CompleteNavigateTutorial);
        }

        void CompleteUpgradeTutorial()
        {
            // The in-memory flag and the saved flag are both cleared, so this session and later
            // launches agree.
            asgharContext.gameService.upgradeTutorial = false;
            asgharContext.saveLoadService.SaveProperty("upgradeTutorial", false);
            ReverseUnInteractibleButtons_UpgradeTutorial();

            completeUpgradeTutButton.onClick.RemoveListener(CompleteUpgradeTutorial);
            DestroyAllTutorialRelatedObjects();
        }

        /// <summary>
        /// Deactivation runs before activation, so an object listed in both arrays ends up active.
        /// </summary>
        void DoSetActives(TutorialStep step)
        {
            for (int i = step.objectsToDeactive.Length - 1; i >= 0; i--)
                step.objectsToDeactive[i].SetActive(false);
            for (int i = step.objectsToActive.Length - 1; i >= 0; i--)
                step.objectsToActive[i].SetActive(true);
        }

        /// <summary>
        /// This sets the opposite of DoSetActives rather than restoring earlier state. An object
        /// that was already inactive and is listed in objectsToDeactive comes out active. An object
        /// listed in both arrays ends inactive.
        /// </summary>
        void ReverseSetActives(TutorialStep step)
        {
            for (int i = step.objectsToDeactive.Length - 1; i >= 0; i--)
                step.objectsToDeactive[i].SetActive(true);
            for (int i = step.objectsToActive.Length - 1; i >= 0; i--)
                step.objectsToActive[i].SetActive(false);
        }

        void DeactiveColliders()
        {
            for (int i = deactiveColliders.Length - 1; i >= 0; i--)
                deactiveColliders[i].enabled = false;
        }

        void SetUnInteractibleButtons_NavigateTutorial()
        {
            for (int i = navigateTutorial_buttonsToUnInteractible.Length - 1; i >= 0; i--)
                navigateTutorial_buttonsToUnInteractible[i].interactable = false;
        }

        void ReverseUnInteractibleButtons_NavigateTutorial()
        {
            for (int i = navigateTutorial_buttonsToUnInteractible.Length - 1; i >= 0; i--)
                navigateTutorial_buttonsToUnInteractible[i].interactable = true;
        }

        void SetUnInteractibleButtons_UpgradeTutorial()
        {
            for (int i = upgradeTutorial_buttonsToUnInteractible.Length - 1; i >= 0; i--)
                upgradeTutorial_buttonsToUnInteractible[i].interactable = false;
        }

        void ReverseUnInteractibleButtons_UpgradeTutorial()
        {
            for (int i = upgradeTutorial_buttonsToUnInteractible.Length - 1; i >= 0; i--)
                upgradeTutorial_buttonsToUnInteractible[i].interactable = true;
        }

        void SetActiveIndicators(bool active)
        {
            // FindGameObjectsWithTag returns only active objects, so passing true cannot bring
            // back indicators that an earlier false call hid.
            GameObject[] iObjs = GameObject.FindGameObjectsWithTag("Indicator");
            foreach (var iObj in iObjs)
            {
                iObj.SetActive(active);
            }
        }

        void DestroyAllTutorialRelatedObjects()
        {
            for (int i = 0; i <= tutorialRelatedObject.Length-1; i++)
                Destroy(tutorialRelatedObject[i]);
        }
        #endregion

        #region Navigate Tutorial Methods
        public void StartNavigateTutorial_StepOne()
        {
            // The health bar stays hidden through the zoom and returns half a second after
            // cZoomOutCamera finishes.
            carHealthBar.SetActive(false);
            completeNavigateTutButton.onClick.AddListener(CompleteNavigateTutorial);

            DoSetActives(navigationSteps[0]);
            // Starting zoomed in at size 1 is what cZoomOutCamera eases out from, toward 4.
            Camera.main.orthographicSize = 1;
            TutorialPanelController.instance.OpenPanel(navigationSteps[0]);

            // Step one is the only navigation step whose confirm button is optional; later steps
            // dereference it without a check.
            if(navigationSteps[0].confirmStepButton != null)
                navigationSteps[0].confirmStepButton.onClick.AddListener(EndNavigateTutorial_StepOne);
        }

        public void EndNavigateTutorial_StepOne()
        {
            TutorialPanelController.instance.ClosePanel();
            // The coroutine is started by its name string, so the string must match the method
            // name exactly.
            StartCoroutine("cZoomOutCamera");
        }

        IEnumerator cZoomOutCamera()
        {
            float t = 0;

            // The loop ends only when the size is exactly 4, so the ease must land on 4 once t
            // reaches cameraEaseDuration rather than just near it.
            while(Camera.main.orthographicSize != 4)
            {
                t += Time.deltaTime;
                // The start value passed is the current size, not the original 1, so the curve is
                // re-based every frame. With cameraEaseDuration 5, t reaches the full duration
                // after about five seconds of frames.
                Camera.main.orthographicSize = Zest.ease(EaseType.ExpoInOut, Camera.main.orthographicSize, 4, t, cameraEaseDuration);
                yield return null;
            }


            cameraFollower.SetCanFollow(true);

            yield return new WaitForSeconds(.5f);

            carHealthBar.SetActive(true);

            // This resets the panel's confirm button to ClosePanel alone before step two opens the
            // panel again.
            TutorialPanelController.instance.ClearConfirmBtnListners();
            ReverseSetActives(navigationSteps[0]);
            StartNavigationTutorial_StepTwo();
        }

        public void StartNavigationTutorial_StepTwo()
        {
            DoSetActives(navigationSteps[1]);
            TutorialPanelController.instance.OpenPanel(navigationSteps[1]);

            // Step two advances only when the player pins the first spot, not by any button.
            firstSpotToMove.SubscribeOnPinHereEvent(EndNavigationTutorial_StepTwo);
        }

        public void EndNavigationTutorial_StepTwo()
        {
            ReverseSetActives(navigationSteps[1]);
            TutorialPanelController.instance.HidePointer();

            // Clearing the pin event keeps later pins on this spot from re-running the step chain.
            firstSpotToMove.ClearOnPinEvent();

            StartNavigatopnTutorial_StepThree();
        }

        public void StartNavigatopnTutorial_StepThree()
        {
            DoSetActives(navigationSteps[2]);
            TutorialPanelController.instance.OpenPanel(navigationSteps[2]);

            // Unlike step one, a null confirmStepButton here throws.
            navigationSteps[2].confirmStepButton.onClick.AddListener(EndNavigationTutorial_StepThree);

            if (darkBack != null)
                darkBack.SetActive(true);
        }

        public void EndNavigationTutorial_StepThree()
        {
            TutorialPanelController.instance.ClearConfirmBtnListners();
            ReverseSetActives(navigationSteps[2]);

            StartNavigationTutorial_StepFour();
        }

        public void StartNavigationTutorial_StepFour()
        {
            DoSetActives(navigationSteps[3]);
            TutorialPanelController.instance.OpenPanel(navigationSteps[3]);

            // The extra listener goes on the shared panel button, so closing the step four panel
            // also hides darkBack. The next ClearConfirmBtnListners call removes it.
            TutorialPanelController.instance.confirmButton.onClick.AddListener(DeactiveDarkBack);
            navigationSteps[3].confirmStepButton.onClick.AddListener(EndNavigationTutorial_StepFour);
        }

        public void EndNavigationTutorial_StepFour()
        {
            TutorialPanelController.instance.HidePointer();
            // Clearing the panel listeners drops DeactiveDarkBack. If the step button is pressed
            // before the panel is closed, darkBack stays on.
            TutorialPanelController.instance.ClearConfirmBtnListners();

            StartCoroutine("cEndNavigationTutorial_StepFour");
        }

        void DeactiveDarkBack()
        {
            if (darkBack != null)
                darkBack.SetActive(false);
        }

        IEnumerator cEndNavigationTutorial_StepFour()
        {
            // Disabling the first spot's collider keeps that spot from taking further input for
            // the rest of the flow.
            firstStepSpotCollider.enabled = false;
            navigationSteps[3].confirmStepButton.onClick.RemoveListener(EndNavigationTutorial_StepFour);
            // Step four's objects stay active for 2.3 seconds after confirmation before being
            // reverted.
            yield return new WaitForSeconds(2.3f);
            ReverseSetActives(navigationSteps[3]);

            StartNavigationTutorial_StepFive();
        }
        
        public void StartNavigationTutorial_StepFive()
        {
            // The camera is retargeted to the mission spot first. The step's panel and listeners
            // wait 1.2 seconds in the coroutine below.
            cameraFollower.followObj = missionSpot.transform;
            cameraFollower.SetCanFollow(true);

            DoSetActives(navigationSteps[4]);

            StartCoroutine("cStartNavigationTutorial_StepFive");
        }

        IEnumerator cStartNavigationTutorial_StepFive()
        {
            yield return new WaitForSeconds(1.2f);
            navigationSteps[4].confirmStepButton.onClick.AddListener(EndNavigatopnTutorial_StepFive);

            missionSpot.SubscribeOnPinHereEvent(OnMissionSpotPin);
            TutorialPanelController.instance.OpenPanel(navigationSteps[4]);
        }

        /// <summary>
        /// A pin on the mission spot only hides the pointer. The tutorial advances through step
        /// five's confirm button instead.
        /// </summary>
        void OnMissionSpotPin()
        {
            TutorialPanelController.instance.HidePointer();
            missionSpot.ClearOnPinEvent();
        }

        public void EndNavigatopnTutorial_StepFive()
        {
            ReverseSetActives(navigationSteps[4]);
            // This is the last navigation step. It stops camera following but saves nothing;
            // saving happens through completeNavigateTutButton.
            cameraFollower.SetCanFollow(false);
        }
        #endregion

        #region Upgrade Tutorial Methods
        public void StartUpgradeTutorial_StepOne()
        {
            DoSetActives(upgradeSteps[0]);
            upgradeSteps[0].confirmStepButton.onClick.AddListener(EndUpgradeTutorial_StepOne);

            TutorialPanelController.instance.OpenPanel(upgradeSteps[0]);
        }

        public void EndUpgradeTutorial_StepOne()
        {
            ReverseSetActives(upgradeSteps[0]);
            TutorialPanelController.instance.HidePointer();
            // Hides the very-back overlay that OpenPanel turns on for veryBack steps. Other panel
            // calls never turn it off.
            TutorialPanelController.instance.HideVeryBackOverlay();

            upgradeSteps[0].confirmStepButton.onClick.RemoveListener(EndUpgradeTutorial_StepOne);
            StartUpgradeTutorial_StepTwo();
        }

        public void StartUpgradeTutorial_StepTwo()
        {
            // Buttons are locked from step two onward and unlocked only in
            // CompleteUpgradeTutorial.
            SetUnInteractibleButtons_UpgradeTutorial();

            DoSetActives(upgradeSteps[1]);
            upgradeSteps[1].confirmStepButton.onClick.AddListener(EndUpgradeTutorial_StepTwo);
            TutorialPanelController.instance.OpenPanel(upgradeSteps[1]);
        }

        public void EndUpgradeTutorial_StepTwo()
        {
            TutorialPanelController.instance.ClearConfirmBtnListners();
            ReverseSetActives(upgradeSteps[1]);

            StartUpgradeTutorial_StepThree();
        }

        public void StartUpgradeTutorial_StepThree()
        {
            DoSetActives(upgradeSteps[2]);

            // Assignment replaces any earlier handler on the menu instead of adding to it. The End
            // method sets it back to null so later drink picks do not re-run the chain.
            characterUpgradeMenu.OnDrinkSelected = EndUpgradeTutorial_StepThree;
            TutorialPanelController.instance.OpenPanel(upgradeSteps[2]);
        }

        public void EndUpgradeTutorial_StepThree()
        {
            ReverseSetActives(upgradeSteps[2]);
            characterUpgradeMenu.OnDrinkSelected = null;
            
            StartUpgradeTutorial_StepFour();
        }

        public void StartUpgradeTutorial_StepFour()
        {
            DoSetActives(upgradeSteps[3]);

            // Same pattern as step three, this time for a fruit pick.
            characterUpgradeMenu.OnFruitSelected = EndUpgradeTutorial_StepFour;
            TutorialPanelController.instance.OpenPanel(upgradeSteps[3]);
        }

        public void EndUpgradeTutorial_StepFour()
        {
            ReverseSetActives(upgradeSteps[3]);
            characterUpgradeMenu.OnFruitSelected = null;

            StartUpgradeTutorial_StepFive();
        }

        public void StartUpgradeTutorial_StepFive()
        {
            DoSetActives(upgradeSteps[4]);

            // Same pattern as step three, this time for a sweety pick.
            characterUpgradeMenu.OnSweetySelected = EndUpgradeTutorial_StepFive;
            TutorialPanelController.instance.OpenPanel(upgradeSteps[4]);
        }

        public void EndUpgradeTutorial_StepFive()
        {
            ReverseSetActives(upgradeSteps[4]);
            characterUpgradeMenu.OnSweetySelected = null;

            StartUpgradeTutorial_StepSix();
        }

        public void StartUpgradeTutorial_StepSix()
        {
            DoSetActives(upgradeSteps[5]);
            upgradeSteps[5].confirmStepButton.onClick.AddListener(EndUpgradeTutorial_StepSix);

            TutorialPanelController.instance.OpenPanel(upgradeSteps[5]);
        }

        public void EndUpgradeTutorial_StepSix()
        {
            ReverseSetActives(upgradeSteps[5]);
            upgradeSteps[5].confirmStepButton.onClick.RemoveListener(EndUpgradeTutorial_StepSix);

            // The chain stops here. The upgrade flag is cleared only when completeUpgradeTutButton
            // is pressed.
            TutorialPanelController.instance.HidePointer();
        }
        #endregion Upgrade Tutorial Methods
    }
}
