// Job 8: the legacy map (a map scene as the game loads it, with its spots, road graph, car and
// zombie spot), its guys' chatter held by the dialog flag, and the mission chain of
// MissionControllerV2 from the mission data in Resources.
using System.Collections.Generic;
using MrAsghar2.Missions;
using MrAsghar2.MissionsVersion2;
using MrAsghar2.UI;
using Sky.Audio;
using Sky.Indicator;
using Sky.NodeNav;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace MrAsghar2.Tests
{
    /// <summary>
    /// Drives the map scene from BuildMapOne through the booted game and checks what the player's
    /// moves leave in the services and in the save. Each scene test registers the builder under
    /// sce_mapOne, boots, loads the scene and advances frames with StubHost, then reads
    /// MapController, MapMissionController and the context's services. The repair and mission-chain
    /// tests call StubHost.Reset and Boot again, so a value passes only if the second start reads
    /// it back. The last two tests need no scene: one walks the mission chain from Resources, the
    /// other runs FindPath on a bare node graph.
    /// </summary>
    public class MapTests : GameTest
    {
        /// <summary>
        /// Every map object comes from here, on the z=0 plane that the camera at z=-10 looks at, so
        /// touches can be placed with Camera.main.WorldToScreenPoint.
        /// </summary>
        static GameObject Make(string name, Transform parent, float x, float y, string tag = "Untagged")
        {
            var go = new GameObject(name) { tag = tag };
            go.transform.SetParent(parent);
            go.transform.position = new Vector3(x, y, 0f);
            return go;
        }

        /// <summary>
        /// A spot is tagged MapSpot and gets a collider and a NodeController for the road graph;
        /// the MapSpot component is returned.
        /// </summary>
        static MapSpot Spot(string name, Transform parent, float x, float y)
        {
            var go = Make(name, parent, x, y, "MapSpot");
            go.AddComponent<BoxCollider>();
            go.AddComponent<NodeController>();
            return go.AddComponent<MapSpot>();
        }

        // sce_mapOne: spots A-B-C on a road and a longer detour A-E-C, a zombie spot on the road A-B,
        // the car with its health bar, the pin with its fuel text and confirm button.
        static void BuildMapOne()
        {
            var root = new GameObject("Map");
            // Root stays inactive while the scene is wired, so no component wakes before its
            // references are set.
            root.SetActive(false);
            var cam = Make("Main Camera", root.transform, 0f, 0f, "MainCamera").AddComponent<Camera>();
            cam.transform.position = new Vector3(0f, 0f, -10f);
            MapSpot a = Spot("A", root.transform, -6f, 0f), b = Spot("B", root.transform, 0f, 0f);
            MapSpot c = Spot("C", root.transform, 6f, 0f), e = Spot("E", root.transform, 0f, 4f);
            // Links are listed only on A and C, giving the roads A-B, A-E, C-B and C-E. A-B-C is
            // 6+6=12 units long and A-E-C about 7.2+7.2=14.4, so the shorter route runs through B.
            a.GetComponent<NodeController>().linkedNodes.AddRange(new[] { b.GetComponent<NodeController>(), e.GetComponent<NodeController>() });
            c.GetComponent<NodeController>().linkedNodes.AddRange(new[] { b.GetComponent<NodeController>(), e.GetComponent<NodeController>() });

            // This trigger at (-3, 0) sits halfway along the A-B road, so a car on the shorter
            // route passes through it.
            var zombieSpot = Make("ZombieSpot", root.transform, -3f, 0f, "ZombieSpot");
            zombieSpot.AddComponent<BoxCollider>().isTrigger = true;
            var zombies = zombieSpot.AddComponent<MapZombieSpotController>();
            zombies.zombies = Make("Zombies", zombieSpot.transform, -3f, 0f);
            root.AddComponent<ZombieSpotsManager>().zombieSpots.Add(zombies);

            var car = Make("Car", root.transform, 0f, 0f, "PlayerCar");
            car.AddComponent<BoxCollider>();
            SetField(car.AddComponent<CarUIController>(), "foreHealthImage", Make("HealthBar", car.transform, 0f, 0f).AddComponent<Image>());
            var cars = root.AddComponent<CarsManager>();
            cars.carParent = car.transform;
            cars.carController = car.AddComponent<PlayerCarController>();
            cars.carController.normalCarObj = Make("Normal", car.transform, 0f, 0f);
            cars.carController.crashedCarObj = Make("Crashed", car.transform, 0f, 0f);

            var pin = Make("Pin", root.transform, 0f, 0f).AddComponent<SpotPinController>();
            pin.fuelText = Make("FuelText", pin.transform, 0f, 0f).AddComponent<Text>();
            pin.confirmButton = Make("Confirm", pin.transform, 0f, 0f).AddComponent<Button>();
            // The pin starts hidden; the first test expects it to show after a tap on a spot.
            pin.gameObject.SetActive(false);

            var map = root.AddComponent<MapController>();
            map.nodeNavManager = root.AddComponent<NodeNavManager>();
            map.pin = pin;
            map.car = car.transform;
            map.beginSpot = a;
            map.endSpot = c;
            // E is registered with the other spots even though the shortest A-to-C route never
            // uses it.
            map.mapSpots.AddRange(new[] { a, b, c, e });

            // The missions at A and C (C's needs 3 energy, its level is build index 9), their
            // confirm panel and the HUD under the map's canvas.
            MapMission Mission(MapSpot spot, int energy)
            {
                var mission = Lay(spot.gameObject.AddComponent<MapMission>());
                (mission.myMapSpot, mission.unlocked, mission.necessaryEnergy, mission.missionSceneNum) = (spot, true, energy, 9);
                return mission;
            }
            root.AddComponent<IndicatorsController>();
            var missions = root.AddComponent<MapMissionController>();
            // A's mission needs 2 energy and C's needs 3; the first test reads C's 3 from the
            // panel's energy text.
            missions.missions.AddRange(new[] { Mission(a, 2), Mission(c, 3) });
            missions.unlockExitMapRequirMissions = new[] { 1 };
            var canvas = Make("Canvas", root.transform, 0f, 0f);
            Lay(canvas.AddComponent<ConfirmMissionPanelController>());
            Lay(canvas.AddComponent<MainMenuHUDManager>());
            Lay(canvas.AddComponent<ChipUIManager>());
            Lay(canvas.AddComponent<RepairMissionOfferPanel>()).repairDatas = new CarRepairData[0];
            missions.mainMenuUIContext = canvas.AddComponent<MainMenuUIContext>();
            // Activating root last wakes every component at once, with all fields already set.
            root.SetActive(true);
        }

        [Fact]
        public void TapPinsSpotConfirmDrivesCarSpendsFuelSavesSpotAndZombiesStayDead()
        {
            // The registered builder is what LoadSceneSingle("sce_mapOne") runs as the scene's
            // content.
            StubHost.RegisterScene("sce_mapOne", BuildMapOne);
            MrAsgharContext context = Boot();
            context.sceneManagerService.LoadSceneSingle("sce_mapOne");
            StubHost.Frame();
            MapController map = MapController.instance;
            Transform car = map.car;
            Vector3 target = map.endSpot.transform.position;
            // The car starts on beginSpot A at (-6, 0).
            Assert.Equal(map.beginSpot.transform.position, car.position);
            ConfirmMissionPanelController panel = MainMenuUIContext.instance.confirmMissionPanelController;
            // A's panel is opened and shut first, so the later map tap arrives with the panel
            // closed.
            Tap(MapMissionController.instance.missions[0].startButton);   // A's mission panel, closed again
            Tap(panel.closeButton);

            // A touch that ends over C's screen position is the player's tap on spot C; the pin
            // should be showing one frame later.
            Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = Camera.main.WorldToScreenPoint(target) });
            StubHost.Frame();
            Assert.True(map.pin.gameObject.activeSelf);
            // A-B-C is two segments, 2 x 2 = 4 fuel; the detour through E would also be two
            // segments but is longer.
            Assert.Equal("4", map.pin.fuelText.text); // two road segments at the Peykan's 2 fuel each

            map.pin.confirmButton.OnPointerClick(null);
            // The 4 fuel is spent on the click, before the car moves: the property reads 1496
            // right away.
            Assert.Equal(1496f, context.playerPropertyService.GetFatValue("fuel", 0f));
            // Waits up to 40 seconds of game time for the car to reach C exactly.
            Assert.True(StubHost.RunUntil(() => car.position == target, 40f, 0.1f));
            StubHost.Frame();
            // After arrival the save holds C's index as the last map spot and the reduced fuel.
            Assert.True(context.saveLoadService.LoadLastMapSpotIndex(out int spot));
            Assert.Equal(map.endSpot.myIndex, spot);
            Assert.Equal(1496f, context.saveLoadService.LoadProperty("fuel", 0f));

            // The route crosses the zombie spot on A-B; the test expects the Peykan at 90 health
            // both in memory and in its saved status.
            Car peykan = context.gameService.carsDatas.currentSelectedCar;
            Assert.Equal(90, peykan.currentHealth);
            int health = 0, level = 0;
            Assert.True(context.saveLoadService.TryLoadCarStatus(peykan.myType, ref health, ref level));
            Assert.Equal(90, health);

            // Reaching C opened its mission's panel: one Play takes its energy once and loads its level once.
            var loaded = new List<string>();
            // Every scene loaded from here on is recorded, so a doubled load would show up as a
            // second entry.
            SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
            Assert.Equal("3", panel.playButtonEnergyText.text);
            Tap(panel.playButton);
            StubHost.Run(2f);
            // One deduction of C's 3 energy leaves 6; a second deduction would leave 3.
            Assert.Equal(6, context.playerPropertyService.GetItValue("energy"));
            Assert.Equal(new[] { "sce_level_09" }, loaded);

            // Back on the map from the title screen, as FirstMenuController.StartGame loads it.
            context.sceneManagerService.LoadSceneSingle("sce_MainMenu");
            StubHost.Frame();
            context.sceneManagerService.LoadSceneSingle("sce_Minigame");
            context.sceneManagerService.LoadSceneAdditive("sce_mapOne");
            StubHost.Frame();
            var zombieSpot = Object.FindObjectOfType<MapZombieSpotController>();
            Assert.False(zombieSpot.ZombiesIsAlive);
            Assert.False(zombieSpot.zombies.activeSelf);
            Assert.Equal(target, MapController.instance.car.position);
            // StubHost caught no exception in any frame of the test.
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void ABrokenCarComesCrashedOntoTheMapAndARepairKitMendsItForGood()
        {
            // The Peykan asset is saved at 0 health before boot, so the game starts with a wrecked
            // car.
            var broken = Resources.Load<Car>("cars/Peykan");
            broken.currentHealth = 0;
            new SaveLoadService().SaveCarStatus(broken);
            StubHost.RegisterScene("sce_mapOne", BuildMapOne);
            MrAsgharContext context = Boot();
            context.sceneManagerService.LoadSceneSingle("sce_mapOne");
            StubHost.Run(1.5f);
            PlayerCarController car = PlayerCarController.instance;
            // A wrecked car shows its crashed model instead of the normal one, and the repair
            // offer panel opens.
            Assert.Equal((false, true), (car.normalCarObj.activeSelf, car.crashedCarObj.activeSelf));
            Assert.True(MainMenuUIContext.instance.repairMissionPanel.rapairMissionPanel.activeSelf);

            // The kit flag is saved first, then the host is reset and booted again so the next map
            // load reads the flag.
            context.saveLoadService.SaveProperty("RepairKit", true);   // a kit found in a level
            StubHost.Reset();
            StubHost.RegisterScene("sce_mapOne", BuildMapOne);
            context = Boot();
            context.sceneManagerService.LoadSceneSingle("sce_mapOne");
            StubHost.Frame();
            car = PlayerCarController.instance;
            // With a kit present at load, the car returns at 66 health with the normal model
            // shown. The Peykan's status is saved at 66 and the kit flag is cleared, so one kit
            // mends the car once.
            Assert.Equal((66, true, false), (car.Health, car.normalCarObj.activeSelf, car.crashedCarObj.activeSelf));
            int health = 0, level = 0;
            Assert.True(context.saveLoadService.TryLoadCarStatus(CarType.Peykan, ref health, ref level));
            Assert.Equal(66, health);
            Assert.False(context.saveLoadService.LoadProperty("RepairKit", true));
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void MapGuysKeepQuietWhileADialogHoldsTheFlag()
        {
            StubHost.RegisterScene("sce_mapOne", BuildMapOne);
            MrAsgharContext context = Boot();
            AudioContext2D audio = AudioContext2D.Instance;
            var radio = new AudioClip { name = "RadioStart", length = 200f };
            // Both groups are Dialog type. The 200-second radio clip is still running after the
            // 150-second run below.
            audio.groups.Add(new AudioContext2D.AudioGroup { name = "RadioStart", type = AudioType.Dialog, clips = new[] { radio } });
            audio.groups.Add(new AudioContext2D.AudioGroup { name = "MapGuys_NoHeshmat", type = AudioType.Dialog, clips = new[] { new AudioClip() } });
            context.sceneManagerService.LoadSceneSingle("sce_mapOne");
            StubHost.Frame();

            // With the static flag false, the map guys' group must not take over the dialog
            // source; the radio clip must still be loaded and playing afterwards.
            Minigame.SceneController.canPlayDialog = false; // as RadioMissionsManager.PlayStartSound
            audio.PlayDialog("RadioStart", 0, true);
            StubHost.Run(150f, 0.5f);
            // The flag is static, so it is set back to true before the asserts and later tests
            // start with it open.
            Minigame.SceneController.canPlayDialog = true;
            Assert.Same(radio, audio.dialogSource.clip);
            Assert.True(audio.dialogSource.isPlaying);
        }

        [Fact]
        public void MissionChainRestoresCurrentMissionAndDistanceAndAdvancesToTheEnd()
        {
            MrAsgharContext context = Boot();
            MissionControllerV2 chain = context.gameService.missionControllerV2;
            // With nothing saved, a first boot starts at mission 0 with no distance covered.
            Assert.Equal(0, chain.currentMission.missionNum);
            Assert.Equal(0f, chain.coveredPercentDistanceToCurrentMission);

            // What a win (LevelController) and a drive (SceneController) save, read back by the next start.
            context.saveLoadService.SaveCurrentMissionNum(1);
            context.saveLoadService.SaveCurrentMissionCoveredDistance(0.4f);
            StubHost.Reset();
            // The second boot reads back mission 1 and the 0.4 covered distance.
            chain = Boot().gameService.missionControllerV2;
            Assert.Equal(1, chain.currentMissionNum);
            Assert.Equal(1, chain.currentMission.missionNum);
            Assert.Equal(0.4f, chain.coveredPercentDistanceToCurrentMission);

            // Each call from mission 1 up to the last index returns true, moves one mission on and
            // resets the covered distance to 0. With four missions, for example: 1 to 2, 2 to 3,
            // then false with 3 kept.
            for (int next = 2; next < chain.missions.Length; next++)
            {
                Assert.True(chain.GoForNextMission());
                Assert.Equal(next, chain.currentMission.missionNum);
                Assert.Equal(0f, chain.coveredPercentDistanceToCurrentMission);
            }
            Assert.False(chain.GoForNextMission()); // missions end: the last one stays current
            Assert.Equal(chain.missions.Length - 1, chain.currentMissionNum);
        }

        [Fact]
        public void FindPathTakesTheShortestRoadAndNoneWhenUnlinked()
        {
            NodeController Node(float x, float y)
            {
                var go = new GameObject("Node");
                go.transform.position = new Vector3(x, y, 0f);
                return go.AddComponent<NodeController>();
            }
            // a-b1-b2-c is about 1.12+1+1.12 = 3.24 units long and a-far-c about 5.22+5.22 =
            // 10.44. Node alone has no links in either direction.
            NodeController a = Node(0f, 0f), far = Node(5f, 1.5f), b1 = Node(0.5f, 1f), b2 = Node(0.5f, 2f), c = Node(0f, 3f), alone = Node(1f, 1f);
            a.linkedNodes.AddRange(new[] { far, b1 });
            b1.linkedNodes.Add(b2);
            c.linkedNodes.AddRange(new[] { far, b2 }); // a link listed on one end counts both ways
            var nav = new GameObject("Nav").AddComponent<NodeNavManager>();

            Assert.Equal(new[] { a, b1, b2, c }, nav.FindPath(a, c)); // shorter than a-far-c with fewer nodes
            Assert.Null(nav.FindPath(a, alone));
        }
    }
}
