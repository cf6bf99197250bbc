// Job 7's other paths (pause menu, game over then retry or back to the map, the next area, the
// shotgun's recharge), job 17's story levels that end on StoryEvents_3/4 and job 18's off-screen
// pointer. The level scene is GameTest's LevelScene, loaded as the game loads the current
// mission's scene.
using System;
using System.Linq;
using MrAsghar2.GamePlay;
using MrAsghar2.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace MrAsghar2.Tests
{
    public class LevelMoreTests : GameTest
    {
        /// <summary>
        /// Set by StartLevel and Build, then read by each case once the level is running.
        /// </summary>
        MrAsgharContext ctx;
        LevelPauseMenuController pause;
        StoryLevelsController stories;

        // The level: HUD, action button, power-up, pause and game-over panels, the player behind his
        // cover at x 0; what else the scene holds is laid by the caller.
        void Build(Action<Transform> content)
        {
            // The pause menu and shotgun are added, then the caller's content, and only then is
            // the root activated, so every component wakes with its fields set.
            Transform root = LevelScene();
            level.pauseMenuController = pause = Lay(Make<LevelPauseMenuController>("Pause", root));
            level.player.shotgunManager = Lay(Make<ShotgunManager>("Shotgun", level.player.transform));
            content(root);
            root.gameObject.SetActive(true);
        }

        void StartLevel(Action<Transform> content)
        {
            // Saved before Boot so the booted game reads it.
            new SaveLoadService().SaveCinematicPassed("dastani_01_completed");
            new SaveLoadService().SaveProperty("upgradeTutorial", false);     // the map's scene is not laid out here
            // The current mission's scene is expected to be sce_level_09; loading it runs Build
            // with this case's content.
            StubHost.RegisterScene("sce_level_09", () => Build(content));
            ctx = Boot();
            ctx.sceneManagerService.LoadSceneSingle(ctx.gameService.missionControllerV2.currentMission.sceneNum);
            // The level runs once its power-up panel shows; closing it lets the player go to
            // cover, seen as the Sit trigger.
            Assert.True(StubHost.RunUntil(() => level != null && level.powerUpUI.powerUpPanel.activeSelf));
            level.powerUpUI.ClosePanel();
            Assert.True(StubHost.RunUntil(() => playerAnim.triggers.Contains("Sit")));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void StoryLevelPlaysItsStoryAtTheSpotAndWinsStoryEvents3TakesHeshmatOnBoard(bool heshmat)
        {
            StartLevel(root =>
            {
                // A single two-second story whose end calls EndStory on StoryEvents_3 or
                // StoryEvents_4, as the theory's argument picks, both with a spot 3 units ahead.
                stories = Lay(Make<StoryLevelsController>("Stories", root));
                var asset = ScriptableObject.CreateInstance<PlayableAsset>();
                asset.length = 2;
                var story = new MrAsghar2.PlayableStories { playable = asset, onStart = new UnityEngine.Events.UnityEvent(), onEnd = new UnityEngine.Events.UnityEvent() };
                stories.playableStories = new[] { story };
                if (heshmat)
                {
                    var events = Make<StoryEvents_3>("StoryEvents", root);
                    (events.levelController, events.storyLevelController, events.toStorySpot) = (level, stories, Spot(root, SpotType.Other, 3f));
                    story.onEnd.AddListener(events.EndStory);
                }
                else
                {
                    var events = Make<StoryEvents_4>("StoryEvents", root);
                    (events.levelController, events.storyLevelController, events.toStorySpot) = (level, stories, Spot(root, SpotType.Other, 3f));
                    story.onEnd.AddListener(events.EndStory);
                }
            });
            // Before the spot the gameplay camera is on; once the director plays, the level is
            // paused and the story camera shows; the story's end then wins within 5 s and gives
            // the gameplay camera back.
            Assert.True(stories.gameplayCamera.activeSelf);
            Hold(() => stories.director.state == PlayState.Playing);
            Assert.True(LevelController.gameIsPause && stories.storyCamera.activeSelf);
            Assert.True(StubHost.RunUntil(() => gameOver.gameOverPanel.activeSelf, 5f));
            Assert.Equal("won", gameOver.gameOverTitleText.text);
            Assert.True(stories.gameplayCamera.activeSelf);
            // Of the two, StoryEvents_3 takes Heshmat on board and StoryEvents_4 does not, in the
            // game service and in the save alike.
            Assert.Equal(heshmat, ctx.gameService.HeshmatOnBoard);
            Assert.Equal(heshmat, ctx.saveLoadService.LoadProperty("HeshmatOnBoard", false));
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void PauseMenuPausesAndResumesTheLevelAndItsMenuButtonGoesBackToTheMap()
        {
            // An exit spot at 8 gives the level an end; the banner ad is on once the level runs.
            StartLevel(root => Spot(root, SpotType.ExitLevel, 8f));
            Assert.Equal("EnableBannerAds", AdadPlugin.calls.Last());
            // Pausing stops time (timeScale 0); resuming hides the panel and restores 1.
            Tap(pause.pauseBtn);
            Assert.True(pause.pauseMenuPanel.activeSelf && LevelController.gameIsPause);
            Assert.Equal(0f, Time.timeScale);
            Tap(pause.resumeBtn);
            Assert.False(pause.pauseMenuPanel.activeSelf || LevelController.gameIsPause);
            Assert.Equal(1f, Time.timeScale);
            Tap(pause.pauseBtn);
            // The menu button turns the banner off, makes the minigame scene active with the map
            // scene loaded beside it, and leaves time at 1.
            Tap(pause.menuBtn);
            Assert.Equal("DisableBannerAds", AdadPlugin.calls.Last());
            Assert.True(StubHost.RunUntil(() => SceneManager.GetActiveScene().name == "sce_Minigame", 3f));
            Assert.True(SceneManager.GetSceneByName("sce_NewGameMap").isLoaded);
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void LostLevelRetriesForItsEnergyAndWithoutEnergyItsMessageGoesBackToTheMap()
        {
            StartLevel(root => { });
            // Losing shows the 'lost' title and the mission's energy cost.
            level.SetGameEnd(false);
            StubHost.Frame();
            Assert.Equal("lost", gameOver.gameOverTitleText.text);
            int energy = ctx.playerPropertyService.GetItValue("energy");
            int need = ctx.gameService.missionControllerV2.currentMission.needEnergy;
            Assert.Equal(need.ToString(), gameOver.energyCountText.text);
            LevelController first = level;
            // Retry reloads the same scene with a new LevelController and charges the mission's
            // cost once, in memory and in the save.
            Tap(GameObject.FindGameObjectWithTag("RetryButton").GetComponent<Button>());
            Assert.True(StubHost.RunUntil(() => level != first && level.powerUpUI.powerUpPanel.activeSelf, 3f));
            Assert.Equal("sce_level_09", SceneManager.GetActiveScene().name);
            Assert.Equal(energy - need, ctx.playerPropertyService.GetItValue("energy"));
            Assert.Equal(energy - need, ctx.saveLoadService.LoadProperty("energy", 0));

            // One energy short, Retry opens the message panel instead of reloading; closing it
            // returns to the minigame and map scenes with currentMissionNum at 0.
            ctx.playerPropertyService.SetItValue("energy", need - 1);
            level.SetGameEnd(false);
            Tap(GameObject.FindGameObjectWithTag("RetryButton").GetComponent<Button>());
            Assert.True(gameOver.messagePanel.activeSelf);
            gameOver.CloseMessagePanel();
            Assert.True(StubHost.RunUntil(() => SceneManager.GetActiveScene().name == "sce_Minigame", 3f));
            Assert.True(SceneManager.GetSceneByName("sce_NewGameMap").isLoaded);
            Assert.Equal(0, ctx.gameService.missionControllerV2.currentMissionNum);
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void NextAreaSpotLoadsTheNextPartWhoseZombieTheShotgunKillsAndItsBulletRecharges()
        {
            ScenePartManager scenery = null;
            EnemyController zombie = null;
            ShootButtonController shootButton = null;
            StartLevel(root =>
            {
                // Both parts are built inactive; the first is expected to show on start, with its
                // background taken from backgroundAddress.
                scenery = level.scenePartManager = Make<ScenePartManager>("Parts", root);
                scenery.backgroundRenderer = scenery.gameObject.AddComponent<SpriteRenderer>();
                GameObject street = Go("Street", root, false), yard = Go("Yard", root, false);
                scenery.sceneParts = new[] { new ScenePart { part = street, backgroundAddress = "street" }, new ScenePart { part = yard, backgroundAddress = "yard" } };
                Spot(street.transform, SpotType.NextArea, 3f);
                LevelSpot zombieSpot = Spot(yard.transform, SpotType.AliveZombie, 3f);
                // Health 30, look-back chance 0 and 60 s between looks keep the zombie from
                // looking back within the case's time.
                zombie = zombieSpot.enemyController = Make<EnemyController>("Zombie", zombieSpot.transform);
                zombie.anim = zombie.gameObject.AddComponent<Animator>();
                (zombie.health, zombie.instantLookBackChance, zombie.minNextLookTime, zombie.maxNextLookTime) = (30f, 0f, 60f, 60f);
                shootButton = Lay(Make<ShootButtonController>("ShootButton", root));
                shootButton.bulletsObjects = new GameObject[0];
                shootButton.gameObject.AddComponent<EventTrigger>();
                // Set inside content, which runs during the scene load after Boot.
                ctx.gameService.shotgunUnlocked = true;
            });
            Assert.True(scenery.sceneParts[0].part.activeSelf);
            Assert.Equal("street", scenery.backgroundRenderer.sprite.name);
            playerAnim.triggers.Clear();
            // Holding the action button until the second part shows, then letting go: the first
            // part hides, the player sits in the yard, its background shows and the zombie's spot
            // is selected.
            Hold(() => scenery.sceneParts[1].part.activeSelf);
            actionButton.OnPointerUp(new PointerEventData(EventSystem.current));
            Assert.False(scenery.sceneParts[0].part.activeSelf);
            Assert.True(StubHost.RunUntil(() => playerAnim.triggers.Contains("Sit"), 5f));
            Assert.Equal("yard", scenery.backgroundRenderer.sprite.name);
            Assert.True(zombie.GetComponentInParent<LevelSpot>().selected);

            var trigger = shootButton.GetComponent<EventTrigger>();
            // Setting the animator's state tag plays the engine's part: from HidingIdle a press
            // triggers StandToShoot, then the Shooting state and its animation events fire the
            // shot.
            playerAnim.currentStateTag = "HidingIdle";
            trigger.OnPointerDown(new PointerEventData(EventSystem.current));
            Assert.Contains("StandToShoot", playerAnim.triggers);
            playerAnim.currentStateTag = "Shooting";
            playerEvents.SetUnHiding();
            playerEvents.ShowShootEffect();
            playerEvents.ShootToEnemy();
            trigger.OnPointerUp(new PointerEventData(EventSystem.current));
            // One shot kills the 30-health zombie and leaves 2 of 3 bullets.
            Assert.False(zombie.isAlive);
            ShotgunManager shotgun = level.player.shotgunManager;
            Assert.Equal(2, shotgun.bullets);
            // The spent bullet recharges over time: the third image is half full (0.45..0.55) at
            // 7.5 s, and by 15.5 s there are 3 bullets with a full image.
            StubHost.Run(7.5f);
            Assert.Equal(2, shotgun.bullets);
            Assert.InRange(shootButton.bulletImage_Three.fillAmount, 0.45f, 0.55f);
            StubHost.Run(8f);
            Assert.Equal(3, shotgun.bullets);
            Assert.Equal(1f, shootButton.bulletImage_Three.fillAmount);
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void TutorialPointerShowsAtTheScreenEdgeTowardsAnOffScreenTargetAndHidesWhenItIsInView()
        {
            // A main camera ten units back from the origin; the pointer starts at (960, 540) on
            // the canvas.
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
            var canvas = new GameObject("Canvas").AddComponent<Canvas>();
            var rect = Make<RectTransform>("Pointer", canvas.transform);
            rect.position = new Vector3(960f, 540f, 0f);
            var image = rect.gameObject.AddComponent<Image>();
            var pointer = rect.gameObject.AddComponent<PointerController>();
            (pointer.canvas, pointer.target, pointer.moveSpeed) = (canvas, new GameObject("Target").transform, 2000f);
            pointer.target.position = new Vector3(20f, 0f, 0f);     // right of the view
            // After a second at 2000 px/s the pointer has reached the right edge at Screen.width -
            // 55 and turned to 270 degrees about Z, towards the target; once the target at (2, 1)
            // is in view, one frame hides it.
            StubHost.Run(1f);
            Assert.True(image.enabled);
            Assert.Equal(Screen.width - 50f - 5f, rect.position.x, 2);
            Assert.Equal(270f, rect.rotation.eulerAngles.z, 0);
            pointer.target.position = new Vector3(2f, 1f, 0f);
            StubHost.Frame();
            Assert.False(image.enabled);
        }
    }
}
