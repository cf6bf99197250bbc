/*
 * Runs the driving minigame scene. It sets up the selected car and health bar, tracks distance
 * toward the current mission, and each frame turns the RPM meter, thermometer and brake-pedal
 * state into health damage, quote-box lines and zombie-pack spawns. When no framework context
 * exists it runs in test mode with a hard-coded car and mission. The car reports progress through
 * CarCoveredDistance, which burns fuel and ends the run on arrival or an empty tank. An emptied
 * health bar ends it through healthBar_OnHealthEmpty, and each ending stops the car, disables the
 * minigames, saves fuel, health and distance, then shows a delayed dialog. A staged tutorial
 * pauses time and points a hand at one control per stage.
 */
using MrAsghar2;
using MrAsghar2.UI;
using Sky.Audio;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Minigame
{



    /// <summary>
    /// Publishes itself through the static Instance, which is set in Awake and cleared in
    /// OnDestroy, and ZombiesPack reaches the car and brake pedal through it, so one live
    /// controller per scene is expected.
    /// </summary>
    public class SceneController : OpenFramework.MonoService
    {


        public HealthBar healthBar;
        public Text distanceText;
        public string distanceFormat;
        public Transform distanceBar;
        /// <summary>
        /// Assigned only when a framework context exists, so both stay null in test mode and every
        /// use is guarded by the test flag.
        /// </summary>
        MrAsgharContext asgharContext;
        GameService gameService;

        public QuoteBox quoteBox;
        public RPMMeter rpmMeter;
        public Thermometer thermometer;
        public WindowCrankHandle windowHandle;
        public BrakePedal brakePedal;
        public GameObject[] carPrefabs;
        public GameObject MiniGameUI;
        public GameObject OtherUI;
        public GameObject startTheCarButtonGameObject;

        public Transform zombieIndicator;
        public TutorialWindow tutorialWindow;

        public RectTransform handTransform;
        GameObject handGameObject;

        /// <summary>
        /// Each dialog array is indexed with Random.Range(0, Length), so any array that gets shown
        /// must hold at least one line; Random.Range(0, 0) returns 0 and indexing an empty array
        /// throws.
        /// </summary>
        [Multiline]
        public string[] hotDialogs;
        [Multiline]
        public string[] coldDialogs;
        [Multiline]
        public string[] rpmTooHighDialogs;
        [Multiline]
        public string[] openWindowDialogs;
        [Multiline]
        public string[] closeWindowDialogs;
        [Multiline]
        public string[] zombiesAheadDialog;
        [Multiline]
        public string[] weAreThereDialogs;
        [Multiline]
        public string[] ranOutOfFuelDialogs;
        [Multiline]
        public string[] carBreakDownDialogs;



        /// <summary>
        /// Seconds between zombie packs; each wait is drawn with the float Random.Range, which can
        /// return either bound.
        /// </summary>
        public float minZombieTime;
        public float maxZombieTime;
        /// <summary>
        /// Subtracted from health once for every zombie the bumper reaches.
        /// </summary>
        public float zombieCrashDamage;

        /// <summary>
        /// Per-second rates that Update scales by Time.deltaTime, so the damage does not depend on
        /// frame rate.
        /// </summary>
        public float highRPMDamagePerSecond;
        public float TemperatureDamagePerSecond;



        public CarType currentCarType { get; private set; }

        CarManager currentCar;
        public CarManager CurrentCar
        {
            get
            {
                return currentCar;
            }
        }

        /// <summary>
        /// Code of the line now in the quote box: 1 hot, 2 cold, 3 RPM too high, 6 zombies ahead, 7
        /// arrival, 8 out of fuel, 9 breakdown. Update uses it to decide when to dismiss the box.
        /// </summary>
        int messageType;


        /// <summary>
        /// zombieTime counts seconds since the last spawn and zombieDuration is the wait it must
        /// reach.
        /// </summary>
        float zombieTime;
        float zombieDuration;

        /// <summary>
        /// Mission whose distanceToMission is the full trip length that both distance properties
        /// divide or multiply by.
        /// </summary>
        MrAsghar2.MissionsVersion2.MissionV2 nextLevelInfo;


        float distanceCovered;


        /// <summary>
        /// -1 means no tutorial, 1 to 3 is the pending stage, and 0 means the stage was completed
        /// this run.
        /// </summary>
        int tutorialState = -1;




        /// <summary>
        /// Handlers receive the covered fraction of the trip, from 0 to 1.
        /// </summary>
        public delegate void _eventHappened(float distanceCoveredInPercent);


        public event _eventHappened OnCarBrokeDown;
        public event _eventHappened OnRanOutOfFuel;
        public event _eventHappened OnReachedDestination;

        /// <summary>
        /// Setting this also refreshes the label and the bar; with 250 of 1000 covered,
        /// distanceFormat gets 250 and 1000 and the bar's x scale becomes 0.25.
        /// </summary>
        public float DistanceCovered
        {
            get
            {
                return distanceCovered;
            }
            private set
            {
                distanceCovered = value;

                distanceText.text = string.Format(distanceFormat, distanceCovered, nextLevelInfo.distanceToMission);

                Vector3 myScale = distanceBar.localScale;
                myScale.x = DistanceCoveredPercent;
                distanceBar.localScale = myScale;
            }
        }

        /// <summary>
        /// A value between 0 and 1 represneting 0% to 100%
        /// </summary>
        public float DistanceCoveredPercent
        {
            get
            {
                // Clamped, so 1200 covered of 1000 reads as 1, while the raw distance can still
                // exceed the total.
                return Mathf.Clamp01(distanceCovered / nextLevelInfo.distanceToMission);
            }
            set
            {
                // Converts the fraction back to distance, so 0.1 of 1000 sets 100 and runs the
                // label and bar update.
                DistanceCovered = (value * nextLevelInfo.distanceToMission);
            }
        }

        static SceneController _instance;
        public static SceneController Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// A global gate for the background banter; while it is false the banter only reschedules
        /// itself.
        /// </summary>
        public static bool canPlayDialog = true;

        [Space(15)] public float guysTalkInterval = 8f;
        public float chanceGuysTalk = 0.25f;

        private void OnEnable()
        {
            // Started by name so that StopCoroutine("cGuysTalk") can stop it; every later link in
            // the chain is also started by name, so OnDisable stops whichever link is waiting.
            StartCoroutine("cGuysTalk", guysTalkInterval);
        }

        private void OnDisable()
        {
            StopCoroutine("cGuysTalk");
        }

        /// <summary>
        /// Each run waits, then restarts itself. With an interval of 8 and a chance of 0.25, a line
        /// plays about one check in four and the next check comes after 32 seconds, otherwise after
        /// 8. When dialog is blocked, the next check comes after 16.
        /// </summary>
        IEnumerator cGuysTalk(float delay)
        {
            yield return new WaitForSeconds(delay);
            if (SceneController.canPlayDialog)
            {
                float random = UnityEngine.Random.Range(0f, 1f);
                if (random <= chanceGuysTalk)
                {
                    // Test mode always takes the MapGuys_NoHeshmat set, because asgharContext is
                    // null there.
                    if (!test && asgharContext.gameService.HeshmatOnBoard)
                        AudioContext2D.Instance.PlayDialog("MapGuys", AudioSelectType.Random);
                    else
                        AudioContext2D.Instance.PlayDialog("MapGuys_NoHeshmat", AudioSelectType.Random);
                    StartCoroutine("cGuysTalk", guysTalkInterval * 4);
                }
                else
                {
                    StartCoroutine("cGuysTalk", guysTalkInterval);
                }

            }
            else
            {
                StartCoroutine("cGuysTalk", guysTalkInterval * 2);
            }
        }

        /// <summary>
        /// Runs before Start, so Instance and the mission are ready before other components' Start
        /// methods and before this class's own Start.
        /// </summary>
        void Awake()
        {
            _instance = this;
            CarType carType = CarType.Camaro;
            float speed = 10;
            float fuelUsage = 2;
            float health = 100f;
            float temp = 80f;

            test = OpenFramework.MonoService.context == null;

            if (!test)
            {
                asgharContext = (MrAsgharContext)OpenFramework.MonoService.context;
                gameService = asgharContext.gameService;
                nextLevelInfo = gameService.missionControllerV2.currentMission;
                // nextLevelInfo must be assigned first, because the percent setter multiplies by
                // its distanceToMission and updates the label.
                DistanceCoveredPercent = gameService.missionControllerV2.coveredPercentDistanceToCurrentMission;
            }
            else
            {
                // Test trip: 1000 units, starting at 10%, so 100 units are already covered.
                nextLevelInfo = new MrAsghar2.MissionsVersion2.MissionV2();
                nextLevelInfo.faName = "Tehran";
                nextLevelInfo.distanceToMission = 1000;
                DistanceCoveredPercent = 0.1f;


                SelectCar(carType, speed, fuelUsage, 0.25f);
                healthBar.Init(temp, health);
                healthBar.OnHealthEmpty += healthBar_OnHealthEmpty;
            }
        }

        /// <summary>
        /// Raises the breakdown event with the current fraction, then stops the car, disables the
        /// minigames and saves before the dialog appears 1.5 seconds later through Invoke by method
        /// name.
        /// </summary>
        void healthBar_OnHealthEmpty()
        {
            if (OnCarBrokeDown != null)
            {
                OnCarBrokeDown(DistanceCoveredPercent);
            }
            currentCar.Stop(true);
            DisableMinigames();
            SaveConsumables();
            quoteBox.Deactivate();
            Invoke("ShowCarBreakDownDialog", 1.5f);
        }

        void OnDestroy()
        {
            _instance = null;
        }


        /// <summary>
        /// Starts as true and is overwritten in Awake from whether a context exists.
        /// </summary>
        bool test = true;

        void Start()
        {

            handGameObject = handTransform.gameObject;
            handGameObject.SetActive(false);

            tutorialWindow.Deactivate();
            tutorialWindow.OnDone += tutorialWindow_OnDone;

            // The saved stage picks the tutorial step. 0 teaches the RPM meter and hides the
            // thermometer and brake, 1 teaches the thermometer, 2 teaches the brake, and any other
            // value skips the tutorial. The taught control stays non-interactable until
            // tutorialWindow_OnDone.
            if (TutorialWindow.ToturialSeen == 0)
            {
                thermometer.gameObject.SetActive(false);
                brakePedal.gameObject.SetActive(false);

                rpmMeter.SetTutorialMode(true);
                rpmMeter.GetComponent<Button>().interactable = false;
                tutorialState = 1;
            }
            else if (TutorialWindow.ToturialSeen == 1)
            {
                brakePedal.gameObject.SetActive(false);
                thermometer.SetTutorialMode(true);
                thermometer.upArrows.transform.parent.GetComponent<Button>().interactable = false;
                tutorialState = 2;
                rpmMeter.SetSlow();
            }
            else if (TutorialWindow.ToturialSeen == 2)
            {
                brakePedal.SetTutorialMode(true);
                brakePedal.IsInteractable = false;
                tutorialState = 3;
                rpmMeter.SetSlow();
            }
            else
            {
                tutorialState = -1;
            }
            // Once all missions have ended, the play button leaves start mode, so StartTheCar
            // cannot be triggered from it.
            if (test || !asgharContext.gameService.missionsEnd)
            {
                PlayButtonController.instance.SetOnStartCarMode(StartTheCar);
            }
            else
            {
                PlayButtonController.instance.SetMissionsEndMode();
            }
            if (!test)
            {
                // Builds the car from the saved selection, restoring its current health against
                // the option's maximum health.
                CarType carType = gameService.carsDatas.currentSelectedCar.myType;
                int health = gameService.carsDatas.currentSelectedCar.currentHealth;
                int maxHealth = gameService.carsDatas.currentSelectedCar.currentOptions.health;
                float fuelUsage = gameService.carsDatas.currentSelectedCar.currentOptions.fuelUsage;
                int speed = gameService.carsDatas.currentSelectedCar.currentOptions.speed;

                SelectCar(carType, speed, fuelUsage, gameService.carsDatas.currentSelectedCar.currentOptions.fuelUsageEfficency);
                healthBar.OnHealthEmpty += healthBar_OnHealthEmpty;
                healthBar.Init(health, maxHealth);
            }

            MiniGameUI.SetActive(false);
            quoteBox.Deactivate();

            // With no wait in tutorial stage 3, Update spawns a pack on its first zombie check so
            // the brake lesson can begin.
            if (tutorialState == 3)
                zombieDuration = 0;
            else
                zombieDuration = UnityEngine.Random.Range(minZombieTime, maxZombieTime);

            Environment.Instance.zombiesPack.Deactivate();

            // A run loaded at or past 100% reports arrival immediately instead of waiting for
            // CarCoveredDistance.
            if (DistanceCoveredPercent >= 1f && OnReachedDestination != null && !gameService.missionsEnd)
            {
                OnReachedDestination(1);
            }

        }

        void tutorialWindow_OnDone()
        {
            // Records the finished stage, so the next Start moves on to the following stage, then
            // re-enables the control that Start locked for it.
            TutorialWindow.ToturialSeen = tutorialState;
            switch (tutorialState)
            {
                case 1:
                    rpmMeter.GetComponent<Button>().interactable = true;
                    break;
                case 2:
                    thermometer.upArrows.transform.parent.GetComponent<Button>().interactable = true;
                    break;
                case 3:
                    brakePedal.IsInteractable = true;
                    break;
            }
        }

        /// <summary>
        /// Only the control for the current stage ends it. This restores the time scale that Update
        /// set to 0, and state 0 also stops Update's zombie timer for the rest of the run.
        /// </summary>
        public void TutorialDone(int level)
        {
            if (level == tutorialState)
            {
                tutorialState = 0;
                Time.timeScale = 1;
                handGameObject.SetActive(false);
            }
        }

        private void Zombie()
        {
            Environment.Instance.PutZombiesPack(50);
        }


        /// <summary>
        /// Registered as the play button's start callback. It re-enables Update's minigame logic
        /// and moves the camera to the driving view, and _StartProcess shows the minigame UI only
        /// after the car's start sequence finishes.
        /// </summary>
        public void StartTheCar()
        {
            minigamesDisabled = false;
            Sky.Audio.AudioContext2D.Instance.PlaySFX("FrequentUI");
            quoteBox.Deactivate();
            MrAsghar2.UI.NewMapUIActivator.instance.SetActiveMapCanvasObjects(false);
            OtherUI.SetActive(true);

            Environment.Instance.cameraInfo.MoveTo(-0.33f);
            StartCoroutine(_StartProcess());

            startTheCarButtonGameObject.SetActive(false);
        }


        IEnumerator _StartProcess()
        {
            // Waits on whatever the car's StartTheCar yields before revealing the controls.
            yield return currentCar.StartTheCar();
            MiniGameUI.SetActive(true);
        }


        /// <summary>
        /// DestroyImmediate removes the old car within the same call, so the new instance never
        /// coexists with it. The prefab is chosen by the enum's integer value, so carPrefabs must
        /// follow CarType's order.
        /// </summary>
        public void SelectCar(CarType car, float speed, float fuelUsage, float fuelEfficency)
        {
            if (currentCar != null)
            {
                DestroyImmediate(currentCar.gameObject);
                currentCar = null;
            }

            currentCarType = car;
            Vector3 position = Environment.Instance.GetCarPositionRelativeToEnv();
            position.z = 0;
            currentCar = GameObject.Instantiate(carPrefabs[(int)car], position, Quaternion.identity).GetComponent<CarManager>();
            currentCar.Speed = speed;
            currentCar.FuelUsageEfficency = fuelEfficency;
            currentCar.FuelUsage = fuelUsage;
        }

        void Update()
        {

            // All per-frame minigame work stops once any ending sets minigamesDisabled.
            if (!minigamesDisabled)
            {
                // Each tutorial trigger requires the window and the hand to be hidden. The hand
                // stays visible until TutorialDone, so a stage pauses the game only once per
                // activation.
                if (!tutorialWindow.isActiveAndEnabled && !handGameObject.activeSelf &&
                    tutorialState == 1 && rpmMeter.RPM > 0.68f)
                {
                    Time.timeScale = 0;
                    var rectTransform = rpmMeter.transform as RectTransform;
                    tutorialWindow.Activate(rectTransform.anchoredPosition.x, 1);

                    handTransform.anchoredPosition = rectTransform.anchoredPosition;
                    handGameObject.SetActive(true);
                }

                if (!tutorialWindow.isActiveAndEnabled && !handGameObject.activeSelf &&
                    tutorialState == 2 && thermometer.Temprature > 0.7f)
                {
                    Time.timeScale = 0;
                    var rectTransform = thermometer.transform as RectTransform;
					tutorialWindow.Activate(rectTransform.anchoredPosition.x, 2);

                    rectTransform = thermometer.upArrows.transform.parent as RectTransform;
                    // The hand targets the arrow button's parent by world position, not the
                    // thermometer's anchored position.
                    handTransform.position = rectTransform.position;
                    handGameObject.SetActive(true);
                }

                if (!tutorialWindow.isActiveAndEnabled && !handGameObject.activeSelf &&
            tutorialState == 3)
                {
                    // The indicator scale is 1 - dist/minimum_distance, so 0.55 means the pack is
                    // within 45% of that distance; with 20 that is 9 units.
                    if (Environment.Instance.zombiesPack.zombieIndicator.localScale.x >= 0.55f)
                    {
                        Time.timeScale = 0;
                        var rectTransform = brakePedal.transform as RectTransform;
						tutorialWindow.Activate(rectTransform.anchoredPosition.x, 3);

                        handTransform.anchoredPosition = rectTransform.anchoredPosition;
                        handGameObject.SetActive(true);
                    }

                }

                // These checks run in priority order, hot, cold, high RPM, then zombies ahead, and
                // once the box is showing the later checks are skipped.
                if (!quoteBox.IsActive && thermometer.Temprature >= 0.7f)
                {
                    messageType = 1;
                    quoteBox.Show(hotDialogs[UnityEngine.Random.Range(0, hotDialogs.Length)]);
                }

                if (!quoteBox.IsActive && thermometer.Temprature <= 0.3f)
                {
                    messageType = 2;
                    quoteBox.Show(coldDialogs[UnityEngine.Random.Range(0, coldDialogs.Length)]);
                }

                if (!quoteBox.IsActive && rpmMeter.RPM > 0.8f)
                {
                    messageType = 3;
                    quoteBox.Show(rpmTooHighDialogs[UnityEngine.Random.Range(0, rpmTooHighDialogs.Length)]);
                }



                // Damage from high RPM and from temperature stacks; at 5 per second and 60 frames
                // a second each frame removes about 0.083.
                if (rpmMeter.RPM > 0.8f)
                {
                    healthBar.CurrentHealth -= highRPMDamagePerSecond * Time.deltaTime;
                }

                if (thermometer.Temprature >= 0.7f || thermometer.Temprature <= 0.3f)
                {
                    healthBar.CurrentHealth -= TemperatureDamagePerSecond * Time.deltaTime;
                }
                if (tutorialState == -1 || tutorialState == 3)
                {
                    zombieTime += Time.deltaTime;

                    // The timer keeps counting while a pack is on screen, so if the wait has
                    // already passed, a new pack appears 60 units ahead as soon as the old one
                    // deactivates.
                    if (!Environment.Instance.zombiesPack.IsActive && zombieTime >= zombieDuration)
                    {
                        zombieTime = 0;
                        zombieDuration = UnityEngine.Random.Range(minZombieTime, maxZombieTime);

                        Environment.Instance.PutZombiesPack(currentCar.myTransform.position.x + 60);
                    }
                }

                if (!quoteBox.IsActive && brakePedal.IsWarning)
                {
                    messageType = 6;
                    quoteBox.Show(zombiesAheadDialog[UnityEngine.Random.Range(0, zombiesAheadDialog.Length)]);
                }

                // Each line is dismissed when its cause clears. The RPM line shows above 0.8 but
                // closes only below 0.67, which keeps it from flickering near the limit.
                if (quoteBox.IsActive)
                {
                    switch (messageType)
                    {
                        case 1: //hot

                            if (thermometer.AcOn)
                            {
                                quoteBox.Deactivate();
                            }
                            break;
                        case 2://cold
                            if (!thermometer.AcOn)
                            {
                                quoteBox.Deactivate();
                            }
                            break;
                        case 3://rpm too high

                            if (rpmMeter.RPM < 0.67f)
                            {
                                quoteBox.Deactivate();
                            }
                            break;
                        case 4://window opened for first time

                            if (currentCar.forwardWindow.GetState() != CarManager.WindowState.Closed)
                            {
                                quoteBox.Deactivate();
                            }
                            break;
                        case 5://close the window 
                            if (currentCar.forwardWindow.GetState() == CarManager.WindowState.Closed)
                            {
                                quoteBox.Deactivate();
                            }
                            break;
                        case 6:
                            if (!brakePedal.IsWarning)
                            {
                                quoteBox.Deactivate();
                            }

                            break;

                    }
                }

            }

        }




        /// <summary>
        /// Called by the car with each frame's movement. Fuel costs distance times fuelUsage, so
        /// 0.5 units at a usage of 2 consume 1 fuel, and this part still runs in the frame the
        /// destination is reached.
        /// </summary>
        public void CarCoveredDistance(float distanceCoveredInThisFrame, float fuelUsage)
        {

            DistanceCovered += distanceCoveredInThisFrame;
            if (DistanceCovered >= nextLevelInfo.distanceToMission)
            {
                CurrentCar.Stop();
                // In a real run, arrival is not reported once the mission list has ended.
                if (OnReachedDestination != null && (test || !gameService.missionsEnd))
                {
                    OnReachedDestination(1);
                }
                if (quoteBox.IsActive)
                {
                    quoteBox.Deactivate();
                }
                Invoke("ShowEndDialog", 1.5f);
                DisableMinigames();
                SaveConsumables();
            }



            if (!test)
            {
                bool result = asgharContext.playerPropertyService.TryConsumeFatValue(
                    "fuel",
                    distanceCoveredInThisFrame * fuelUsage);

                // A failed consume ends the run as out of fuel, using the same stop, disable and
                // save sequence as the other endings.
                if (!result)
                {
                    if (OnRanOutOfFuel != null)
                    {
                        OnRanOutOfFuel(DistanceCoveredPercent);
                    }
                    currentCar.Stop();
                    DisableMinigames();
                    SaveConsumables();
                    quoteBox.Deactivate();
                    Invoke("ShowRanOutOfFuelDialog", 1.25f);
                }

                // The fuel HUD refreshes at most once per second, and immediately when fuel runs
                // out.
                if (!result || Time.time - lastTimeFuelUIRefreshed >= 1f)
                {
                    lastTimeFuelUIRefreshed = Time.time;
                    MainMenuUIContext.instance.mainMenuHUDManager.RefreshFuelCount();
                }
            }

        }

        void ShowEndDialog()
        {
            // Codes 7 to 9 are shown after the minigames are disabled, so Update never dismisses
            // these closing lines.
            messageType = 7;
            quoteBox.Show(weAreThereDialogs[UnityEngine.Random.Range(0, weAreThereDialogs.Length)]);
        }

        void ShowRanOutOfFuelDialog()
        {
            messageType = 8;
            quoteBox.Show(ranOutOfFuelDialogs[UnityEngine.Random.Range(0, ranOutOfFuelDialogs.Length)]);
        }



        void ShowCarBreakDownDialog()
        {
            messageType = 9;
            quoteBox.Show(carBreakDownDialogs[UnityEngine.Random.Range(0, carBreakDownDialogs.Length)]);
        }


        /// <summary>
        /// Set by every ending and cleared by StartTheCar; it gates the whole of Update.
        /// </summary>
        bool minigamesDisabled;

        void DisableMinigames()
        {
            minigamesDisabled = true;
            // Moves the camera back out of the driving view and returns both meters to their rest
            // state.
            Environment.Instance.cameraInfo.MoveTo(-2.33f);
            MiniGameUI.SetActive(false);
            rpmMeter.Reset();
            thermometer.Reset();
        }
        /// <summary>
        /// Time.time of the last fuel HUD refresh, used for the one-second throttle.
        /// </summary>
        float lastTimeFuelUIRefreshed;


        void SaveConsumables()
        {
            // Test runs have no services, so nothing is saved.
            if (test)
                return;

            asgharContext.saveLoadService.SaveProperty("fuel",
                asgharContext.playerPropertyService.GetFatValue("fuel", 0));

            // Health is truncated to an int when saved, so 37.9 becomes 37.
            asgharContext.gameService.carsDatas.currentSelectedCar.currentHealth = (int)healthBar.CurrentHealth;

            asgharContext.saveLoadService.SaveCarStatus(asgharContext.gameService.carsDatas.currentSelectedCar);

            // Updates the mission controller in memory and in the save, so the next Awake resumes
            // from this fraction.
            asgharContext.gameService.missionControllerV2.coveredPercentDistanceToCurrentMission = DistanceCoveredPercent;
            asgharContext.saveLoadService.SaveCurrentMissionCoveredDistance(DistanceCoveredPercent);
        }


        /// <summary>
        /// Called by ZombiesPack once for each zombie the bumper reaches.
        /// </summary>
        public void ZombieCrashedTheCar()
        {
            healthBar.CurrentHealth -= zombieCrashDamage;
            Sky.Audio.AudioContext2D.Instance.PlaySFX("RareCar", 2);
        }
    }

}
