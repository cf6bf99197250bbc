// Jobs 5 and 6: the drive to the next mission in sce_Minigame with sce_NewGameMap loaded beside it,
// as the title screen loads them, and the dialog chain a reached mission plays before its level (job
// 17); and the rules the drive rests on. The scene builders lay out what the two scenes hold and
// wire the Inspector's listeners; the test taps as a player would.
using System;
using Minigame;
using MrAsghar2.UI;
using Sky.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace MrAsghar2.Tests
{
    public class DriveTests : GameTest
    {
        /// <summary>
        /// Set by LoadDrive and by the scene builders as the registered scenes load; the tests read
        /// them only after LoadDrive returns.
        /// </summary>
        MrAsgharContext context;
        SceneController sc;
        PlayButtonController play;
        Button rpmButton, acButton, windowButton;
        MainMenuHUDManager hud;
        ConfirmMissionPanelControllerV2 confirm;
        FuelBuyMenuController fuelMenu;
        RepairMissionOfferPanel repair;

        PlayerPropertyService props { get { return context.playerPropertyService; } }
        float health { get { return sc.healthBar.CurrentHealth; } }

        [Fact]
        public void PlayButtonDrivesToTheMissionWhoseConfirmPanelPlaysIt()
        {
            // Three stages seen covers every stage of the tutorial window built below, so this
            // drive runs without a tutorial pause.
            LoadDrive(3);
            Assert.Equal("start the car", play.text.text);
            Tap(play.button);
            Drive(() => sc.DistanceCovered > 20f, 30f);
            // For example, 20 units covered leave 1500 - 20 * 0.5 = 1490 fuel, checked to within
            // 0.2.
            float fuel = props.GetFatValue("fuel", 0f);
            Assert.Equal(1500f - sc.DistanceCovered * 0.5f, fuel, 0.2f);   // Peykan: 2 a unit at 0.25
            // The distance text uses the builder's "{0:f0}/{1:f0}" format with the mission length,
            // 300, as its second value.
            Assert.Equal(string.Format("{0:f0}/300", sc.DistanceCovered), sc.distanceText.text);
            // The map scene loaded beside the drive shows the fuel as it burns: its HUD count must
            // be within 1 of the stored fuel.
            Assert.InRange(float.Parse(hud.fuelText.text.Split('/')[0]), fuel - 1f, fuel + 1f);

            // Drives to the end of the 300-unit leg; the 4.5 s that follow let the arrival open
            // the confirm panel.
            Drive(() => sc.CurrentCar.IsStopped, 400f);
            StubHost.Run(4.5f);
            Assert.True(confirm.panel.activeSelf);
            // The panel shows the mission name, its energy cost of 2 and its coin reward of 100.
            Assert.Equal(("Tehran", "2", "100"), (confirm.missionNameText.text, confirm.playButtonEnergyText.text, confirm.coinRewardText.text));
            Assert.Equal("play mission", play.text.text);
            var save = context.saveLoadService;
            Assert.Equal(props.GetFatValue("fuel", 0f), save.LoadProperty("fuel", 0f), 0.1f); // saved before the last frame's burn
            int savedHealth = 0, level = 0;
            // Arrival saves the Peykan's health as the int part of the bar's current health.
            Assert.True(save.TryLoadCarStatus(CarType.Peykan, ref savedHealth, ref level));
            Assert.Equal((int)health, savedHealth);
            // After the full 300-unit drive the saved covered distance is 1, not 300.
            Assert.Equal(1f, save.LoadCurrentMissionCoveredDistance());

            Tap(fuelMenu.openBtn);   // fuel bought at the mission re-arms the car, which arrives again at once
            Tap(fuelMenu.buyBtn);
            Tap(play.button);
            Assert.True(StubHost.RunUntil(() => play.text.text == "play mission", 10f));
            // Playing costs the mission's 2 energy: 9 becomes 7, and the map HUD shows it out of
            // 20.
            Tap(confirm.playButton);
            Assert.Equal(7, props.GetItValue("energy"));
            Assert.Equal("7/20", hud.energyText.text);
            Assert.True(StubHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "sce_level_09", 5f));
            // Energy is still 7 once the level has loaded, so it is charged once, at the tap.
            Assert.Equal(7, props.GetItValue("energy"));
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void TheSecondMissionReachedPlaysItsDialogChainBeforeItsLevel()
        {
            // Saves written before LoadDrive's boot, which reads them as an earlier session's
            // progress.
            var earlier = new SaveLoadService();
            earlier.SaveCurrentMissionNum(1);                  // the first mission won, the drive to the second done
            earlier.SaveCurrentMissionCoveredDistance(1f);
            LoadDrive(3);
            // The confirm tap that follows spends energy, so its panel is already up: with the leg
            // saved as covered, play goes straight to the mission.
            Tap(play.button);
            Tap(confirm.playButton);
            Assert.Equal(7, props.GetItValue("energy"));
            // The dialog source holds the first clip of chain 2; each chain's single clip lasts
            // 0.1 s, as BuildMap sets.
            Assert.Same(MapStoryDialogManager.instance.chainDialogs[2].dialogs[0], AudioContext2D.Instance.dialogSource.clip);
            // This mission's level is sce_level_10, where the first mission's is sce_level_09.
            Assert.True(RunRealtime(() => SceneManager.GetActiveScene().name == "sce_level_10", 3f));
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void OutOfFuelSellsFuelAndABrokenCarIsRepairedForCoins()
        {
            // Fuel is cut to 10 before the drive; at 0.5 a unit that lasts about 20 units, well
            // short of the 300-unit leg.
            LoadDrive(3, 10f);
            Tap(play.button);
            Drive(() => sc.CurrentCar.IsStopped, 40f);
            Assert.InRange(props.GetFatValue("fuel", 0f), 0f, 0.06f);
            StubHost.Run(40f);   // parked: no zombies come, nothing costs health
            Assert.False(Minigame.Environment.Instance.zombiesPack.IsActive);
            Assert.Equal(100f, health);
            // With the tank empty, the play button's label and action switch to buying fuel.
            Assert.Equal("buy fuel", play.text.text);
            Tap(play.button);
            Assert.True(fuelMenu.panel.activeSelf);
            // One purchase costs the menu's 100 coins, 500 becoming 400, adds 750 to the
            // up-to-0.06 left, closes the menu and lets the car start again.
            Tap(fuelMenu.buyBtn);
            Assert.Equal(400, props.GetItValue("coin"));
            Assert.InRange(props.GetFatValue("fuel", 0f), 750f, 750.06f);
            Assert.False(fuelMenu.panel.activeSelf);
            Assert.Equal("start the car", play.text.text);

            float covered = sc.DistanceCovered;
            Tap(play.button);
            // At the builder's 10 health a second for high RPM, the 100 health lasts about 10 s
            // once the RPM runs high; frames here are 0.1 s.
            Assert.True(StubHost.RunUntil(() => health <= 0f, 60f, 0.1f));   // nobody tends the RPM meter
            Assert.True(sc.DistanceCovered > covered);
            // 4.5 s after health runs out, the car has stopped and smokes, and the repair offer
            // shows the Peykan's cost of 50 set in BuildMap.
            StubHost.Run(4.5f);
            Assert.True(sc.CurrentCar.IsStopped);
            Assert.True(sc.CurrentCar.breakDownSmoke.activeSelf);
            Assert.True(repair.rapairMissionPanel.activeSelf);
            Assert.Equal("50", repair.coinText.text);
            // Repair takes the 50 coins, 400 becoming 350, restores and saves full health and
            // clears the smoke.
            Tap(repair.repairCarBtn);
            Assert.Equal(350, props.GetItValue("coin"));
            Assert.Equal(100f, health);
            Assert.False(sc.CurrentCar.breakDownSmoke.activeSelf);
            Assert.False(repair.rapairMissionPanel.activeSelf);
            int savedHealth = 0, level = 0;
            Assert.True(context.saveLoadService.TryLoadCarStatus(CarType.Peykan, ref savedHealth, ref level));
            Assert.Equal(100, savedHealth);
            Assert.Equal("start the car", play.text.text);
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void HighRpmAndATemperatureOutsideItsBandCostHealth()
        {
            LoadDrive(3);
            Tap(play.button);
            // Untended, the RPM passes 0.8 while the temperature is still under 0.7, so the next
            // second's loss comes from the RPM alone.
            Assert.True(StubHost.RunUntil(() => sc.rpmMeter.RPM > 0.8f, 20f));
            Assert.True(sc.thermometer.Temprature < 0.7f);
            float before = health;
            StubHost.Run(1f);
            // 10 health over that second is the builder's highRPMDamagePerSecond.
            Assert.Equal(before - 10f, health, 0.5f);
            Tap(rpmButton);
            // The second after the tap lets the RPM fall before the loss is measured over the
            // following second.
            StubHost.Run(1f);
            before = health;
            StubHost.Run(1f);
            Assert.Equal(before, health);

            // With the AC left alone, the temperature rises to 0.7; Drive still taps the RPM
            // meter, so the next second's 4 health is the builder's TemperatureDamagePerSecond
            // alone.
            Drive(() => sc.thermometer.Temprature >= 0.7f, 30f, ac: false);
            before = health;
            // The condition never holds; Drive here only runs 1 s of frames while tending the
            // other controls.
            Drive(() => false, 1f, ac: false, fail: false);
            Assert.Equal(before - 4f, health, 0.3f);
            // Turning the AC on brings the temperature back under 0.7 within 3 s, after which two
            // seconds cost nothing.
            Tap(acButton);
            Drive(() => sc.thermometer.Temprature < 0.7f, 3f);
            before = health;
            Drive(() => false, 2f, fail: false);
            Assert.Equal(before, health);
        }

        [Fact]
        public void TutorialStagePausesTheClockUntilItsControlIsUsed()
        {
            // No stage seen, so the first stage's window appears during the drive.
            LoadDrive(0);
            Tap(play.button);
            // The window pauses the game with timeScale 0, and 2 s of frames then leave the
            // distance unchanged.
            Assert.True(StubHost.RunUntil(() => Time.timeScale == 0f, 20f));
            Assert.True(sc.tutorialWindow.isActiveAndEnabled);
            float covered = sc.DistanceCovered;
            StubHost.Run(2f);
            Assert.Equal(covered, sc.DistanceCovered);
            Tap(rpmButton);   // not yet: the window is still up
            while (sc.tutorialWindow.isActiveAndEnabled) Tap(windowButton);
            // Each stage has two pages, so the loop above takes two taps, after which one stage
            // counts as seen.
            Assert.Equal(1, TutorialWindow.ToturialSeen);
            StubHost.Run(1f);
            // Closing the window does not resume the clock; only the tap on the RPM control the
            // stage taught does.
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(covered, sc.DistanceCovered);
            Tap(rpmButton);
            Assert.Equal(1f, Time.timeScale);
            StubHost.Run(1f);
            Assert.True(sc.DistanceCovered > covered);
        }

        [Fact]
        public void AHealthBarSetUpEmptyTellsItsListenersOnce()
        {
            var bar = Lay(Make<HealthBar>("HealthBar"));
            int told = 0;
            bar.OnHealthEmpty += () => told++;
            // Init with a current health of 0 must raise OnHealthEmpty at once, and only once.
            bar.Init(0f, 100f);
            Assert.Equal(1, told);
        }

        /// <summary>Boots a player back from an earlier session (past the first story and the first
        /// map dialog, with the given tutorial stages seen) and loads the drive as the title screen does.</summary>
        void LoadDrive(int tutorialSeen, float fuel = -1f)
        {
            var earlier = new SaveLoadService();
            earlier.SaveCinematicPassed("dastani_01_completed");
            earlier.SaveProperty("firstMapStoryDialog", false);
            // ToturialSeen is static, so it is set before the boot and before the scenes wake.
            TutorialWindow.ToturialSeen = tutorialSeen;
            // Registered before the boot so each load of these scene names runs its builder, which
            // fills the fields above.
            StubHost.RegisterScene("sce_Minigame", BuildMinigame);
            StubHost.RegisterScene("sce_NewGameMap", BuildMap);
            context = Boot();
            // Consumes the current fuel minus the wanted amount: from 1500, asking for 10 consumes
            // 1490 and leaves 10.
            if (fuel >= 0f) Assert.True(props.TryConsumeFatValue("fuel", props.GetFatValue("fuel", 0f) - fuel));
            context.sceneManagerService.LoadSceneSingle("sce_Minigame");
            // The map scene loads beside the drive under the name the boot kept in lastSceneName.
            context.sceneManagerService.LoadSceneAdditive(context.lastSceneName);
            // 1.5 s of frames let both loaded scenes wake before the test taps anything.
            StubHost.Run(1.5f);
        }

        /// <summary>Runs frames until the condition holds, tending the meters and the brake as a player does.</summary>
        void Drive(Func<bool> until, float maxSeconds, bool ac = true, bool fail = true)
        {
            // RunUntil runs this check once every 0.1 s frame, so the tending happens each frame
            // until the condition holds or maxSeconds pass.
            bool held = StubHost.RunUntil(() =>
            {
                // Tapping at 0.6 keeps the RPM below the 0.8 at which
                // HighRpmAndATemperatureOutsideItsBandCostHealth sees it cost health.
                if (sc.rpmMeter.RPM > 0.6f) Tap(rpmButton);
                var t = sc.thermometer;
                // The AC goes on at 0.65 and off at 0.35, a gap that keeps the temperature under
                // 0.7 without switching every frame; with ac false the temperature is left to
                // drift.
                if (ac && (t.Temprature >= 0.65f && !t.AcOn || t.Temprature <= 0.35f && t.AcOn)) Tap(acButton);
                if (sc.brakePedal.IsWarning)
                {
                    // A press and a release answer the brake warning.
                    sc.brakePedal.Pedal_Pressed();
                    sc.brakePedal.Pedal_Released();
                }
                // A closed window is cranked anticlockwise, direction 1, to open it; any other
                // state is cranked clockwise, -1.
                if (sc.windowHandle.IsWarning) Crank(sc.CurrentCar.forwardWindow.GetState() == CarManager.WindowState.Closed ? 1 : -1);
                return until();
            }, maxSeconds, 0.1f);
            // With fail false, a caller can run a fixed time under a condition that never holds.
            if (fail) Assert.True(held);
        }

        /// <summary>Drags the window crank round three and a bit turns: anticlockwise opens the window.</summary>
        void Crank(int direction)
        {
            var drag = new PointerEventData(null);
            // 41 points from 0 to 1200 degrees, 30 apart, on a circle of radius 100 about the
            // origin: three turns and a third, anticlockwise for a positive direction.
            for (int angle = 0; angle <= 1200; angle += 30)
            {
                drag.position = new Vector2(Mathf.Cos(direction * angle * Mathf.Deg2Rad), Mathf.Sin(direction * angle * Mathf.Deg2Rad)) * 100f;
                // The first point starts the drag, the rest move it, and the last one also ends
                // it.
                if (angle == 0) sc.windowHandle.OnBeginDrag(drag);
                else sc.windowHandle.OnDrag(drag);
            }
            sc.windowHandle.OnEndDrag(drag);
        }


        #region Scenes
        /// <summary>
        /// Makes a named object under parent at local (x, y); SetParent with false keeps the local
        /// placement, which is set right after.
        /// </summary>
        static GameObject Node(string name, Transform parent = null, bool active = true, float x = 0f, float y = 0f)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0f);
            // Active is set last, so an inactive node's components can be added and filled before
            // they wake.
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// The node is active when the component is added, unlike in Wired, so fields set
        /// afterwards are not in place when it wakes.
        /// </summary>
        static T Part<T>(string name, Transform parent) where T : Component { return Node(name, parent).AddComponent<T>(); }

        /// <summary>A component whose Inspector fields are set before it wakes, as a loaded scene's are.</summary>
        static T Wired<T>(string name, Transform parent, Action<T> fields) where T : Component
        {
            // Built inactive so the fields callback runs before SetActive(true) wakes the
            // component.
            var go = Node(name, parent, false);
            T c = go.AddComponent<T>();
            fields(c);
            go.SetActive(true);
            return c;
        }

        /// <summary>
        /// The cast throws unless the node's transform is a RectTransform.
        /// </summary>
        static RectTransform Rect(string name, Transform parent) { return (RectTransform)Node(name, parent).transform; }

        /// <summary>A car prefab (an asset, never in the scene) with wheels, windows, bumper and smoke.</summary>
        static GameObject CarPrefab(CarType type)
        {
            // Loaded by name, such as Peykan_prefab, then given its parts here.
            var car = Resources.Load<GameObject>(type + "_prefab");
            var cm = car.AddComponent<CarManager>();
            cm.myTransform = car.transform;
            cm.wheelSprite = Part<SpriteRenderer>("wheel", car.transform);
            cm.wheelSprite.sprite = Resources.Load<Sprite>("wheel");
            // The first wheel is the sprite's own object; the second is a bare node.
            cm.wheels = new[] { cm.wheelSprite.transform, Node("wheel", car.transform).transform };
            cm.carAnimator = Part<Animator>("body", car.transform);
            cm.exhaust = Part<ParticleSystem>("exhaust", car.transform);
            cm.bumperPos = Node("bumper", car.transform, true, 2f).transform;
            cm.breakDownSmoke = Node("smoke", car.transform);
            // Both windows start at y 0.5, their upY, and can travel down to -0.5.
            cm.forwardWindow = new CarManager.WindowData { transform = Node("window", car.transform, true, 0f, 0.5f).transform, upY = 0.5f, downY = -0.5f };
            cm.backWindow = new CarManager.WindowData { transform = Node("back window", car.transform, true, 0f, 0.5f).transform, upY = 0.5f, downY = -0.5f };
            return car;
        }

        void BuildMinigame()
        {
            // The SceneController's object stays inactive until every field below is set and is
            // woken near the end.
            var scGo = Node("SceneController", null, false);
            sc = scGo.AddComponent<SceneController>();

            var ui = Node("Canvas").transform;
            var pack = Wired<ZombiesPack>("Zombies", null, z =>
            {
                z.myGameObject = z.gameObject;
                z.myTransform = z.transform;
                // Two zombies, 1.5 apart, each with an Animator on a body child; the indicator
                // sits on the canvas.
                z.zombiesAnimators = new[] { Part<Animator>("body", Node("zombie", z.transform).transform), Part<Animator>("body", Node("zombie", z.transform, true, 1.5f).transform) };
                z.zombieIndicator = Rect("zombie indicator", ui);
                z.zombieIndicatorImage = z.zombieIndicator.gameObject.AddComponent<Image>();
                z.minimum_distance = 20f;
            });
            var cam = Wired<CameraInfo>("Main Camera", null, c =>
            {
                c.cam = c.gameObject.AddComponent<Camera>();
                c.cameraTransform = c.transform;
                c.cameraAnimator = c.gameObject.AddComponent<Animator>();
                c.transform.position = new Vector3(3f, 0f, -10f);
            });
            // Five layers: poles, street and three plain layers.
            var layers = new BackgroundLayer[5];
            layers[0] = Wired<BackgroundEqualLayer>("poles", null, l =>
            {
                // Four poles, 8 units apart.
                l.items = new[] { Node("pole", l.transform).transform, Node("pole", l.transform, true, 8f).transform, Node("pole", l.transform, true, 16f).transform, Node("pole", l.transform, true, 24f).transform };
            });
            layers[1] = Wired<BackgroundUnequalLayer>("street", null, l =>
            {
                l.elements = new BackgroundElement[3];
                for (int i = 0; i < 3; i++)
                {
                    l.elements[i] = Part<BackgroundElement>("piece", l.transform);
                    l.elements[i].myTransform = l.elements[i].transform;
                    // Street pieces 10, 14 and 18 wide.
                    l.elements[i].streetSurface = new UnityEngine.Rect(0f, 0f, 10f + 4f * i, 1f);
                }
            });
            for (int i = 2; i < 5; i++) layers[i] = Part<BackgroundLayer>("layer", null);
            for (int i = 0; i < 5; i++)
            {
                layers[i].myTransform = layers[i].transform;
                // Move amounts work out to 0.1, 0 for the street, then 0.5, 0.7 and 0.9.
                layers[i].moveAmount = i == 1 ? 0f : 0.2f * i + 0.1f;
            }
            // Built after the camera, layers and zombies so its fields can point at them before it
            // wakes.
            Wired<Minigame.Environment>("Environment", null, e =>
            {
                e.cameraInfo = cam;
                e.layers = layers;
                e.zombiesPack = pack;
                e.bloodyScreen = Part<Animator>("blood", ui);
                e.speedMultiplyer = 1f;
            });

            var miniGameUI = Node("MiniGameUI", ui).transform;
            var rpm = Wired<RPMMeter>("RPM meter", miniGameUI, r =>
            {
                r.slotAnimator = r.gameObject.AddComponent<Animator>();
                r.handTransform = Node("needle", r.transform).transform;
                // The button sits on the meter's own object and calls Click as an Inspector
                // listener would; the tests tap it through rpmButton.
                rpmButton = r.gameObject.AddComponent<Button>();
                rpmButton.onClick.AddListener(r.Click);
            });
            // The AC button is made first so the thermometer's arrows can be its children; its
            // listener is added once the thermometer exists.
            acButton = Part<Button>("AC", miniGameUI);
            var thermometer = Wired<Thermometer>("thermometer", miniGameUI, t =>
            {
                t.slotAnimator = t.gameObject.AddComponent<Animator>();
                t.thermometerBar = Part<Image>("bar", t.transform);
                (t.coldColor, t.idealColor, t.hotColor) = (Color.white, Color.green, Color.red);
                t.upArrows = Node("up arrows", acButton.transform);
                t.downArrows = Node("down arrows", acButton.transform);
                t.windowMoveSpeed = 0.5f;
            });
            acButton.onClick.AddListener(thermometer.ACButton_Click);
            var crank = Wired<WindowCrankHandle>("window crank", miniGameUI, w =>
            {
                w.slotAnimator = w.gameObject.AddComponent<Animator>();
                (w.handleBack, w.handle, w.backLayer) = (Rect("back", w.transform), Rect("handle", w.transform), Rect("back layer", w.transform));
            });
            var brake = Wired<BrakePedal>("brake pedal", miniGameUI, b =>
            {
                b.slotAnimator = b.gameObject.AddComponent<Animator>();
                b.pedalNormal = Part<Image>("normal", b.transform);
                b.pedalPressed = Part<Image>("pressed", b.transform);
                b.dangerSign = Node("danger", b.transform);
            });
            var otherUI = Node("OtherUI", ui);
            var quote = Wired<QuoteBox>("quote", otherUI.transform, q =>
            {
                q.myGameObject = Node("box", q.transform, false);
                q.myText = Part<Text>("text", q.myGameObject.transform);
                q.myAnimator = q.gameObject.AddComponent<Animator>();
            });
            var tutorial = Wired<TutorialWindow>("tutorial window", ui, t =>
            {
                t.myGameObject = t.gameObject;
                t.myTransform = (RectTransform)t.transform;
                t.myText = Part<Text>("text", t.transform);
                t.states = new TutorialWindow.TutorialContent[3];
                // Three stages of two pages each; the tutorial test taps through the first.
                for (int i = 0; i < 3; i++) t.states[i] = new TutorialWindow.TutorialContent { pages = new[] { "stage " + (i + 1), "tap it" } };
                windowButton = t.gameObject.AddComponent<Button>();
                windowButton.onClick.AddListener(t.Window_Click);
            });
            // The four labels are the strings the tests read back from play.text.
            play = Wired<PlayButtonController>("play button", ui, p =>
            {
                p.button = p.gameObject.AddComponent<Button>();
                p.text = Part<Text>("label", p.transform);
                (p.noFuelFaString, p.playMissionFaString, p.startCarFaString, p.missionsEndFaString) = ("buy fuel", "play mission", "start the car", "the end");
            });

            sc.healthBar = Wired<HealthBar>("health bar", ui, h =>
            {
                (h.healthBar, h.healthBarShadow) = (Rect("bar", h.transform), Rect("shadow", h.transform));
                (h.shadowCatchUpDuration, h.shadowDelay) = (0.5f, 0.3f);
            });
            (sc.distanceText, sc.distanceFormat, sc.distanceBar) = (Part<Text>("distance", ui), "{0:f0}/{1:f0}", Rect("distance bar", ui));
            (sc.quoteBox, sc.rpmMeter, sc.thermometer, sc.windowHandle, sc.brakePedal) = (quote, rpm, thermometer, crank, brake);
            sc.carPrefabs = new[] { CarPrefab(CarType.Peykan), CarPrefab(CarType.Samand), CarPrefab(CarType.Benz), CarPrefab(CarType.Camaro) };
            (sc.MiniGameUI, sc.OtherUI, sc.startTheCarButtonGameObject) = (miniGameUI.gameObject, otherUI, play.gameObject);
            (sc.zombieIndicator, sc.tutorialWindow, sc.handTransform) = (pack.zombieIndicator, tutorial, Rect("hand", ui));
            // Every dialog list shares one single-line array.
            sc.hotDialogs = sc.coldDialogs = sc.rpmTooHighDialogs = sc.openWindowDialogs = sc.closeWindowDialogs = sc.zombiesAheadDialog
                = sc.weAreThereDialogs = sc.ranOutOfFuelDialogs = sc.carBreakDownDialogs = new[] { "a line" };
            (sc.minZombieTime, sc.maxZombieTime, sc.zombieCrashDamage) = (25f, 35f, 10f);
            (sc.highRPMDamagePerSecond, sc.TemperatureDamagePerSecond) = (10f, 4f);
            // Woken once every reference is set; the events listener is added after it.
            scGo.SetActive(true);
            Part<MiniGameEventsListener>("events listener", null);
        }

        void BuildMap()
        {
            var ui = Node("Map Canvas").transform;
            hud = Wired<MainMenuHUDManager>("HUD", ui, h =>
            {
                var fuel = Node("fuel", h.transform).transform;
                (h.fuelText, h.fuelProduceTimerText) = (Part<Text>("count", fuel), Part<Text>("timer", fuel));
                (h.coinText, h.energyText, h.energyProduceTimerText, h.playerLevelText) = (Part<Text>("coin", h.transform), Part<Text>("energy", h.transform), Part<Text>("energy timer", h.transform), Part<Text>("level", h.transform));
                (h.backToFirstMenuBtn, h.characterMenuButton) = (Part<Button>("back", h.transform), Part<Button>("character", h.transform));
            });
            var chips = Wired<ChipUIManager>("chips", ui, c =>
            {
                (c.currentChipCountText, c.chipProduceTimerText) = (Part<Text>("count", c.transform), Part<Text>("timer", c.transform));
                (c.chipBarImage, c.backLightObject) = (Part<Image>("bar", c.transform), Node("light", c.transform));
            });
            // The panel starts hidden; arrival at a mission shows it.
            confirm = Wired<ConfirmMissionPanelControllerV2>("confirm mission", ui, c =>
            {
                c.panel = Node("panel", c.transform, false);
                var p = c.panel.transform;
                (c.thumbnailImage, c.playButton, c.closeButton) = (Part<Image>("thumbnail", p), Part<Button>("play", p), Part<Button>("close", p));
                (c.playButtonEnergyText, c.coinRewardText, c.chancePackText, c.fuelRewardText, c.missionNameText)
                    = (Part<Text>("energy", p), Part<Text>("coin", p), Part<Text>("packs", p), Part<Text>("fuel", p), Part<Text>("name", p));
                c.streetThumbnail = c.gasStationThumbnail = c.marketThumbnail = c.buildingThumbnail = Resources.Load<Sprite>("thumbnail");
            });
            // A purchase costs 100 coins, which leaves the 400 the out-of-fuel test expects.
            fuelMenu = Wired<FuelBuyMenuController>("fuel menu", ui, f =>
            {
                f.panel = Node("panel", f.transform, false);
                (f.openBtn, f.closeBtn, f.buyBtn) = (Part<Button>("open", f.transform), Part<Button>("close", f.panel.transform), Part<Button>("buy", f.panel.transform));
                (f.costText, f.cost, f.faCoin) = (Part<Text>("cost", f.panel.transform), 100, "coins");
            });
            repair = Wired<RepairMissionOfferPanel>("repair offer", ui, r =>
            {
                r.rapairMissionPanel = Node("panel", r.transform, false);
                var p = r.rapairMissionPanel.transform;
                (r.startMissionBtn, r.repairCarBtn, r.coinText) = (Part<Button>("mission", p), Part<Button>("repair", p), Part<Text>("cost", p));
                // A Peykan repair costs 50, the figure the repair test expects on the panel.
                r.repairDatas = new[] { new CarRepairData { type = CarType.Peykan, cost = 50 }, new CarRepairData { type = CarType.Samand, cost = 80 } };
                r.rapirMissionsScenes = new[] { 12, 13 };
            });
            // The fuel UI object is the fuel node that holds the HUD's fuel text.
            Wired<NewMapUIActivator>("map UI", ui, a =>
            {
                (a.fuelBuyButton, a.mapCanvasObjects, a.fuelUIObject) = (fuelMenu.openBtn, new[] { Node("map buttons", ui) }, hud.fuelText.transform.parent.gameObject);
            });
            var dialogs = Part<MapStoryDialogManager>("story dialogs", ui);
            // Three chains of one 0.1 s clip each; chain 2 is the one the second mission plays.
            for (int chain = 0; chain < 3; chain++)
                dialogs.chainDialogs.Add(new DialogChain { dialogs = new[] { new AudioClip { name = "chain " + chain, length = 0.1f } } });
            // Wired last, so every panel it points at already exists.
            Wired<MainMenuUIContext>("UI context", ui, c =>
            {
                (c.mainMenuHUDManager, c.chipUIManager, c.confirmMissionPanelControllerV2) = (hud, chips, confirm);
                (c.fuelMenuController, c.repairMissionPanel) = (fuelMenu, repair);
            });
        }
        #endregion
    }
}
