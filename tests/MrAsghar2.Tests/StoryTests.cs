// Jobs 17 and 18: the first story scene, a story level, and the upgrade tutorial on the map after a
// won mission. The builders lay out what sce_dastani_01, a story level, sce_Minigame and
// sce_NewGameMap hold and wire the Inspector's listeners; the scenes load as the game loads them;
// the tests play the engine's part (animator states, animation events) and tap as a player would.
using System;
using System.Linq;
using Minigame;
using MrAsghar2.Cinematic;
using MrAsghar2.GamePlay;
using MrAsghar2.Tut;
using MrAsghar2.Tutorial;
using MrAsghar2.UI;
using Sky.Audio;
using Sky.CameraControll;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace MrAsghar2.Tests
{
    /// <summary>
    /// Tests that boot the game through GameTest, load scenes by name through StubHost, then play
    /// and tap through them. The assertions pin what each scene shows, saves and pauses. Builders
    /// and per-scene fields are grouped by scene, and each builder refills the fields when its
    /// scene loads.
    /// </summary>
    public class StoryTests : GameTest
    {
        /// <summary>
        /// Set by each test's Boot call and used afterwards for the save, property, scene and game
        /// services.
        /// </summary>
        MrAsgharContext ctx;

        #region Helpers
        /// <summary>
        /// Gives each story part a length in seconds, so a director can run it to its end in
        /// simulated time; for example, Cinematic(4) lasts four seconds.
        /// </summary>
        static PlayableAsset Cinematic(double seconds) { var a = ScriptableObject.CreateInstance<PlayableAsset>(); a.length = seconds; return a; }
        /// <summary>
        /// Steps StubHost until the condition holds or max seconds pass, and reports whether it
        /// held; 20 seconds is the default for the longer waits.
        /// </summary>
        static bool Run(Func<bool> until, float max = 20f) { return StubHost.RunUntil(until, max); }
        #endregion

        #region sce_dastani_01
        StoryGamePlayController story;
        StoryPlayerController storyPlayer;
        StoryZombieController storyZombie;
        FirstTutorialController firstTut;
        /// <summary>
        /// Counts how many of the zombie animator's triggers Play has already answered, so each
        /// trigger gets one state change and linker call. BuildFirstStory resets it because a retry
        /// brings a fresh zombie with an empty trigger list.
        /// </summary>
        int zombieTriggersSeen;

        // The story's director with its three parts, the story and gameplay cameras, the game-over
        // panel with its retry button, the skip button, the tutorial panel, the player by his cover and
        // the zombie with its animation linker.
        void BuildFirstStory()
        {
            // Built inactive and switched on only at the end, so the components wake up with every
            // field the builder sets already in place.
            Transform root = Go("Story", null, false).transform;
            story = Lay(Make<StoryGamePlayController>("StoryGamePlay", root));
            (story.storyFirstPart, story.storySecondPart, story.storyLastPart) = (Cinematic(4), Cinematic(2), Cinematic(2));
            // The retry button is moved under the game-over panel, so it shows only while that
            // panel is shown.
            story.retryButton.transform.SetParent(story.gameOverPanel.transform);
            firstTut = Lay(Make<FirstTutorialController>("FirstTutorial", root));
            // The panel starts open, as the tests expect the first page of the tutorial to be
            // showing when it appears.
            firstTut.tutPanel.SetActive(true);
            (firstTut.descOne, firstTut.descTwo) = ("stay behind the cover", "hold to take the pipe");
            storyPlayer = Lay(Make<StoryPlayerController>("Player", root));
            storyZombie = Make<StoryZombieController>("Zombie", root);
            // The zombie's animator is added by hand so the tests can read its triggers and set
            // its state tag.
            storyZombie.anim = storyZombie.gameObject.AddComponent<Animator>();
            storyZombie.minNextLookTime = 3f;            // a look never comes sooner than the pipe takes (2.5 s)
            // Gives the zombie the linker whose flag Play sets and clears.
            storyZombie.gameObject.AddComponent<StoryZombieAnimationLinker>();
            zombieTriggersSeen = 0;
            root.gameObject.SetActive(true);
        }

        // The zombie's animator: turning to the player its animation event sets the linker's flag,
        // turning back clears it.
        bool Play(Func<bool> until, float max = 20f)
        {
            // On each step, the triggers set since the last step are turned into the state the
            // real animator would reach. A "LookAtPlayer" trigger becomes the "Look" tag plus
            // SetLookingAtPlayer, and a "BackToIdle" trigger becomes the "Idle" tag plus
            // UnsetLookingAtPlayer. After that, the caller's condition is checked.
            return Run(() =>
            {
                Animator anim = storyZombie.anim;
                var linker = storyZombie.GetComponent<StoryZombieAnimationLinker>();
                // The loop runs from the last trigger answered to the end of the list, so a
                // trigger set twice is answered twice, in order.
                for (; zombieTriggersSeen < anim.triggers.Count; zombieTriggersSeen++)
                {
                    // The tag is set before the linker call, so code that reads the flag also sees
                    // the matching animator state.
                    if (anim.triggers[zombieTriggersSeen] == "LookAtPlayer") { anim.currentStateTag = "Look"; linker.SetLookingAtPlayer(); }
                    if (anim.triggers[zombieTriggersSeen] == "BackToIdle") { anim.currentStateTag = "Idle"; linker.UnsetLookingAtPlayer(); }
                }
                return until();
            }, max);
        }

        /// <summary>
        /// Pages through the two-page tutorial. A tap is taken only once the page has shown for a
        /// second: the first page is waited out, the second page is tapped once too early, then
        /// waited out before the tap that closes it.
        /// </summary>
        void CloseFirstTutorial()
        {
            // The text must match the first description before any tap, so the panel opens on page
            // one.
            Assert.Equal(firstTut.descOne, firstTut.descText.text);
            StubHost.Run(1f);
            Tap(firstTut.confirmButton);
            Assert.Equal(firstTut.descTwo, firstTut.descText.text);
            Tap(firstTut.confirmButton);                 // too soon: each page stays a second
            Assert.True(firstTut.PanelIsOpen);
            StubHost.Run(1f);
            Tap(firstTut.confirmButton);
            Assert.False(firstTut.PanelIsOpen);
        }

        /// <summary>Holds the action: the player leaves his cover (its animation event) towards the pipe.</summary>
        void StepOut()
        {
            // The action only starts the walk from cover while the player's animator is tagged
            // "Idle"; the assert after the call checks that the "MoveToPipe" trigger was set.
            storyPlayer.anim.currentStateTag = "Idle";
            storyPlayer.ActionBegan();
            Assert.Contains("MoveToPipe", storyPlayer.anim.triggers);
            // The state tag is moved to "MoveToPipe" before SetUnHide, as the animation would do,
            // so the player counts as out of cover from this point.
            storyPlayer.anim.currentStateTag = "MoveToPipe";
            storyPlayer.SetUnHide();
        }
        #endregion

        #region sce_Minigame and sce_NewGameMap
        /// <summary>
        /// These three fields are filled by BuildMap each time sce_NewGameMap loads, and the map
        /// tests read them.
        /// </summary>
        MainMenuHUDManager hud;
        CharacterMenuController charMenu;
        TutorialPanelController tutPanel;

        /// <summary>
        /// Builds one tutorial step. A pointer is used only when there is a button to point at, and
        /// then it sits on that button's RectTransform on the canvas. veryBack is true exactly when
        /// the step has no confirm button. Steps with no objects to show or hide get empty arrays
        /// instead of null.
        /// </summary>
        static TutorialStep Step(string text, Button confirm, Button pointAt)
        {
            return new TutorialStep
            {
                description = text, confirmStepButton = confirm, objectsToActive = new GameObject[0], objectsToDeactive = new GameObject[0],
                needPointer = pointAt != null, isCanvasPos = true, canvasPoint = pointAt == null ? null : (RectTransform)pointAt.transform, focusAlpha = 0.7f, veryBack = confirm == null,
            };
        }

        // sce_NewGameMap: the HUD and chip counter under MainMenuUIContext, the map UI a dialog hides,
        // the dialog chains (0: the first map dialog, 1: after the first mission), the character menu
        // with its upgrade tab and food list, and the upgrade tutorial with its panel and six steps.
        void BuildMap()
        {
            // The canvas stays inactive until the last line, so every component is wired before it
            // wakes.
            Transform canvas = Go("MapCanvas", null, false).transform;
            var ui = Make<MainMenuUIContext>("UIContext", canvas);
            ui.mainMenuHUDManager = hud = Lay(Make<MainMenuHUDManager>("HUD", canvas));
            ui.chipUIManager = Lay(Make<ChipUIManager>("Chips", canvas));
            var mapUI = Lay(Make<NewMapUIActivator>("MapUI", canvas));
            // The only map control to hide is one inactive-by-default object, so the test can
            // watch the map UI being held back while a dialog plays.
            mapUI.mapCanvasObjects = new[] { Go("MapButtons", canvas) };
            var dialogs = Make<MapStoryDialogManager>("StoryDialogs", canvas);
            // Two chains of two clips each, named "0a", "0b", "1a" and "1b", each 0.1 s long.
            // Chain 0 is the first map dialog, chain 1 plays after a won mission, and the short
            // clips let the tests reach each chain's end within a second or two.
            for (int chain = 0; chain < 2; chain++)
                dialogs.chainDialogs.Add(new DialogChain { dialogs = new[] { new AudioClip { name = chain + "a", length = 0.1f }, new AudioClip { name = chain + "b", length = 0.1f } } });

            charMenu = ui.characterMenuController = Make<CharacterMenuController>("CharacterMenu", canvas);
            // The character menu is given the HUD's button before it is laid out, so it uses that
            // same button.
            charMenu.characterMenuBtn = hud.characterMenuButton;
            Lay(charMenu);
            // The upgrade tab goes under the character menu's upgrade panel, so it is only seen
            // when that panel is open.
            var upgrade = charMenu.chUpgradeMenu = Lay(Make<CharacterUpgradeMenu>("UpgradeTab", charMenu.upgradeMenuPanel.transform));
            var list = upgrade.listMenu = Make<ItemListMenu>("FoodList", canvas);
            list.menuPanel = Go("ListPanel", list.transform, false);
            // The food list has one item button, inside the list's panel; the test takes the first
            // child of the list's container to pick a food.
            var item = Make<ItemButton>("FoodButton", list.menuPanel.transform);
            list.itemButton = item.myBtn = item.gameObject.AddComponent<Button>();
            list.itemButtonRect = (RectTransform)Lay(item).transform;
            Lay(list);

            tutPanel = Lay(Make<TutorialPanelController>("TutorialPanel", canvas));
            // The pointer hand gets an Image and two frames loaded from Resources. It starts on
            // frame 1, so when it shows frame 2 the test knows the tap animation ran.
            var hand = tutPanel.pointerTransform.gameObject.AddComponent<TutPointerController>();
            (hand.image, hand.frame_1, hand.frame_2) = (hand.gameObject.AddComponent<Image>(), Resources.Load<Sprite>("hand_1"), Resources.Load<Sprite>("hand_2"));
            hand.image.sprite = hand.frame_1;
            var tut = Make<MapTutorialController>("MapTutorial", canvas);
            tut.characterUpgradeMenu = upgrade;
            tut.completeUpgradeTutButton = upgrade.upgradeButton;
            // The six steps in order: point at the character menu button, confirm the explanation,
            // point at each of the three food slots, then point at the upgrade button, which also
            // ends the tutorial. The food-slot steps have no confirm button.
            tut.upgradeSteps = new[]
            {
                Step("open your character", hud.characterMenuButton, hud.characterMenuButton), Step("three foods and coins make him stronger", tutPanel.confirmButton, null),
                Step("a drink", null, upgrade.selectDrinkButton), Step("a fruit", null, upgrade.selectFruitButton),
                Step("a sweet", null, upgrade.selectSweetyButton), Step("now upgrade", upgrade.upgradeButton, upgrade.upgradeButton),
            };
            // The character menu's close button is locked while the upgrade tutorial runs, so the
            // player cannot leave halfway through.
            tut.upgradeTutorial_buttonsToUnInteractible = new[] { charMenu.closeBtn };
            // Holds the tutorial panel's object; once the tutorial ends, the third test expects
            // that panel to be gone.
            tut.tutorialRelatedObject = new[] { tutPanel.gameObject };
            canvas.gameObject.SetActive(true);
        }
        #endregion

        #region A story level
        EnemyController zombie;
        StoryLevelController_2 opening;
        StoryLevelsController stories;

        /// <summary>
        /// Builds a story entry with fresh start and end events and attaches the given end handler,
        /// so the story-level controller calls back into StoryEvents_2 when each story finishes.
        /// </summary>
        static PlayableStories Story(PlayableAsset asset, UnityAction onEnd)
        {
            var s = new PlayableStories { playable = asset, onStart = new UnityEvent(), onEnd = new UnityEvent() };
            s.onEnd.AddListener(onEnd);
            return s;
        }

        // The current mission's scene: the level with its HUD, action button, power-up and game-over
        // panels, the player behind his cover at x 0 and a zombie at x 3. With withOpening the level
        // opens on StoryLevelController_2's cinematic and ends on its second once the zombie is dead;
        // else StoryEvents_2 plays its first story at a spot in the street, and the zombie waits in
        // the yard, the level's next part.
        void BuildLevel(bool withOpening)
        {
            // LevelScene sets up the shared level, with the player, HUD and panels; this builder
            // only adds the story parts and the zombie.
            Transform root = LevelScene();
            // The level's own flag must match the kind of level, so the level waits for the
            // opening cinematic before it starts, or starts straight away.
            level.startWithCinematic = withOpening;

            Transform zombiePlace = root;
            StoryEvents_2 events = null;
            if (withOpening)
            {
                opening = Lay(Make<StoryLevelController_2>("Story", root));
                (opening.storyFirstPart, opening.storySecondPart, opening.levelController) = (Cinematic(3), Cinematic(2), level);
            }
            else
            {
                var scenery = level.scenePartManager = Make<ScenePartManager>("Parts", root);
                scenery.backgroundRenderer = scenery.gameObject.AddComponent<SpriteRenderer>();
                // The street starts active and the yard inactive, so the zombie in the yard only
                // appears once the level has moved on to its second part.
                GameObject street = Go("Street", root), yard = Go("Yard", root, false);
                scenery.sceneParts = new[] { new ScenePart { part = street, backgroundAddress = "street" }, new ScenePart { part = yard, backgroundAddress = "yard" } };
                zombiePlace = yard.transform;
                stories = Lay(Make<StoryLevelsController>("Stories", root));
                events = Make<StoryEvents_2>("StoryEvents", root);
                (events.levelController, events.storyLevelController, events.toStorySpot) = (level, stories, Spot(street.transform, SpotType.Other, 3f));
                // The first story's end calls EndStory_PartOne and the second's calls
                // EndStory_PartTwo; the second test waits for the second story to be playing after
                // the zombie dies.
                stories.playableStories = new[] { Story(Cinematic(3), events.EndStory_PartOne), Story(Cinematic(2), events.EndStory_PartTwo) };
            }
            LevelSpot zombieSpot = Spot(zombiePlace, SpotType.AliveZombie, 3f);
            zombie = zombieSpot.enemyController = Make<EnemyController>("Zombie", zombieSpot.transform);
            zombie.anim = zombie.gameObject.AddComponent<Animator>();
            (zombie.health, zombie.instantLookBackChance, zombie.minNextLookTime, zombie.maxNextLookTime) = (1f, 0f, 60f, 60f);
            // Whichever controller runs the level's stories is the one told about the zombie, so
            // that controller can react to its death.
            if (withOpening) opening.zombieCtrl = zombie;
            else events.zombieCtrl = zombie;
            root.gameObject.SetActive(true);
        }

        /// <summary>Boots a player past the first story and loads the current mission's scene as the game does.</summary>
        void StartLevel(bool withOpening)
        {
            // Marks the first story as done before Boot, so the game goes to the map and missions
            // instead of sce_dastani_01.
            new SaveLoadService().SaveCinematicPassed("dastani_01_completed");
            // The level scene is registered under this name, so the current mission's scene number
            // loads this builder.
            StubHost.RegisterScene("sce_level_09", () => BuildLevel(withOpening));
            StubHost.RegisterScene("sce_Minigame", DriveScene);
            StubHost.RegisterScene("sce_NewGameMap", BuildMap);
            ctx = Boot();
        }

        /// <summary>
        /// Lifts the pointer from the action button, which ends a Hold.
        /// </summary>
        void Release() { actionButton.OnPointerUp(new PointerEventData(EventSystem.current)); }
        #endregion

        [Fact]
        public void FirstStorySeenOutOfCoverIsGameOverAndRetriedPlaysToItsEndAndTheDrive()
        {
            // Only the first story scene, the drive and the map are registered; Boot must start in
            // sce_dastani_01 because nothing marks the first story as seen.
            StubHost.RegisterScene("sce_dastani_01", BuildFirstStory);
            StubHost.RegisterScene("sce_Minigame", DriveScene);
            StubHost.RegisterScene("sce_NewGameMap", BuildMap);
            ctx = Boot();
            Assert.True(Play(() => story.director.state == PlayState.Playing));
            Assert.Same(story.storyFirstPart, story.director.playableAsset);
            Assert.True(story.storyCamera.activeSelf && !story.gameplayCamera.activeSelf && !story.skipBtn.gameObject.activeSelf);
            // The switch to the gameplay camera shows that the first part has ended; the saved
            // "dastani_01_part1" flag is what lets a retry skip that part.
            Assert.True(Play(() => story.gameplayCamera.activeSelf));
            Assert.False(story.storyCamera.activeSelf);
            Assert.True(ctx.saveLoadService.LoadCinematicPassed("dastani_01_part1"));
            CloseFirstTutorial();

            // Out of cover while the zombie looks at him: the zombie comes, the game is over.
            Assert.True(Play(() => storyZombie.lookAtPlayer));
            StepOut();
            // The game-over panel must appear within 2 s of leaving cover while the zombie is
            // looking.
            Assert.True(Play(() => story.gameOverPanel.activeSelf, 2f));
            Assert.True(storyPlayer.anim.GetBool("Scare"));
            Assert.Contains("Walk", storyZombie.anim.triggers);

            // Retried: the scene again, past its first part, which may now be skipped.
            StoryGamePlayController first = story;
            // Keeping the old controller lets the test tell the reloaded scene apart by instance.
            Tap(story.retryButton);
            Assert.True(Play(() => story != first && story.gameplayCamera.activeSelf, 2f));
            Assert.True(story.skipBtn.gameObject.activeSelf);
            // On a retry the first part is not played again, so the director is idle when the
            // gameplay camera comes on.
            Assert.NotEqual(PlayState.Playing, story.director.state);
            CloseFirstTutorial();

            // Right after the zombie turns away he steps out and takes the pipe.
            int turns = storyZombie.anim.triggers.Count;
            // Waits for a new "BackToIdle" trigger after the count saved above, so the step-out
            // happens right after a turn-away. With at least 3 s before the next look, the 2.5 s
            // pipe finishes first.
            Assert.True(Play(() => storyZombie.anim.triggers.Count > turns && storyZombie.anim.triggers.Last() == "BackToIdle"));
            StepOut();
            storyPlayer.StartTakingPipeTimer();          // its animation event at the pipe
            Assert.True(Play(() => storyPlayer.anim.triggers.Contains("TakePipe"), 3f));
            Assert.False(story.gameOverPanel.activeSelf);
            Assert.True(Play(() => story.director.playableAsset == story.storySecondPart, 3f));
            Assert.True(Play(() => story.director.playableAsset == story.storyLastPart, 5f));
            Assert.True(story.storyCamera2.activeSelf);
            // After the last part the game moves to sce_Minigame, with the map loaded beside it.
            Assert.True(Play(() => SceneManager.GetActiveScene().name == "sce_Minigame", 5f));
            Assert.Equal(1, PlayerPrefs.GetInt("dastani_01_completed"));
            Assert.True(SceneManager.GetSceneByName("sce_NewGameMap").isLoaded);

            // On the map the first dialog chain plays its clips in order; the map's controls wait for its end.
            DialogChain chain = MapStoryDialogManager.instance.chainDialogs[0];
            AudioSource dialog = AudioContext2D.Instance.dialogSource;
            GameObject startCar = SceneController.Instance.startTheCarButtonGameObject;
            Assert.Same(chain.dialogs[0], dialog.clip);
            Assert.False(startCar.activeSelf);
            // RunRealtime is used because the clip change is checked on the real clock. The 0.1 s
            // first clip must give way to the second within a second, and the car button must stay
            // hidden until the second ends.
            Assert.True(RunRealtime(() => dialog.clip == chain.dialogs[1], 1f));
            Assert.False(startCar.activeSelf);
            Assert.True(RunRealtime(() => startCar.activeSelf, 2f));
            // The dialog's end is saved, so the first map dialog does not play again.
            Assert.False(ctx.saveLoadService.LoadProperty("firstMapStoryDialog", true));
            Assert.False(hud.characterMenuButton.interactable);    // no upgrade tutorial before a mission
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void StoryLevelPlaysItsStoryAtTheSpotGoesOnAndWinsWithTheZombieStoryTimerPausedThroughBoth()
        {
            // This level has no opening cinematic, so its story starts at the spot in the street.
            StartLevel(withOpening: false);
            ctx.sceneManagerService.LoadSceneSingle(ctx.gameService.missionControllerV2.currentMission.sceneNum);
            // The level's power-up panel shows first and is closed by hand before the player sits
            // in cover.
            Assert.True(Run(() => level != null && level.powerUpUI.powerUpPanel.activeSelf));
            level.powerUpUI.ClosePanel();
            Assert.True(Run(() => playerAnim.triggers.Contains("Sit")));

            // Holding the action moves the player until the story at the spot begins playing.
            Hold(() => stories.director.state == PlayState.Playing);
            Release();
            Assert.True(LevelController.gameIsPause);
            Assert.True(stories.storyCamera.activeSelf);
            // Old triggers are cleared, so the wait below needs a fresh "Sit" after the story has
            // ended and the game has been unpaused.
            playerAnim.triggers.Clear();
            Assert.True(Run(() => !LevelController.gameIsPause && playerAnim.triggers.Contains("Sit")));
            // The zombie is only active once the level has moved on to the yard.
            Assert.True(stories.gameplayCamera.activeSelf && zombie.isActiveAndEnabled);

            Hold(() => playerAnim.triggers.Contains("Attack"));
            // Fired by hand, as the attack animation's event would, to land the single blow that
            // kills the one-health zombie.
            playerEvents.HurtEnemy();
            Release();
            Assert.False(zombie.isAlive);
            Assert.True(Run(() => stories.director.playableAsset == stories.playableStories[1].playable, 3f));
            Assert.True(LevelController.gameIsPause);     // the level's clock waits through the zombie's story too
            Assert.True(Run(() => gameOver.gameOverPanel.activeSelf, 5f));
            Assert.Equal(gameOver.successEndTitle, gameOver.gameOverTitleText.text);
            Assert.True(stories.gameplayCamera.activeSelf);
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void WonMissionBackOnTheMapPlaysItsAfterDialogAndTheUpgradeTutorialUpgradesTheCharacter()
        {
            StartLevel(withOpening: true);
            ctx.sceneManagerService.LoadSceneSingle(ctx.gameService.missionControllerV2.currentMission.sceneNum);
            // With the opening cinematic, the level stays paused under the story camera until that
            // part ends.
            Assert.True(Run(() => opening != null && opening.director.state == PlayState.Playing));
            Assert.True(LevelController.gameIsPause && opening.storyCamera.activeSelf);
            // The level counts as started only after the opening, and only then does the player
            // sit in cover.
            Assert.True(Run(() => LevelController.gameStarted && playerAnim.triggers.Contains("Sit")));
            Assert.False(LevelController.gameIsPause);

            Hold(() => playerAnim.triggers.Contains("Attack"));
            playerEvents.HurtEnemy();
            Release();
            Assert.False(zombie.isAlive);
            Assert.True(Run(() => opening.director.playableAsset == opening.storySecondPart, 3f));
            Assert.True(LevelController.gameIsPause);     // and through the closing one
            Assert.True(Run(() => gameOver.gameOverPanel.activeSelf, 5f));
            // The map button is found by its tag, as the game-over panel's button to go back to
            // the map.
            Tap(GameObject.FindGameObjectWithTag("MapButton").GetComponent<Button>());
            Assert.True(Run(() => SceneManager.GetActiveScene().name == "sce_Minigame", 3f));
            // One more frame, so the map's start-up, with its dialog and tutorial, has run before
            // the checks below.
            StubHost.Frame();

            PlayerPropertyService props = ctx.playerPropertyService;
            // 600 coins after the won mission. The upgrade below costs 400 of them, leaving 200.
            Assert.Equal(600, props.GetItValue("coin"));
            DialogChain chain = MapStoryDialogManager.instance.chainDialogs[1];
            Assert.Same(chain.dialogs[0], AudioContext2D.Instance.dialogSource.clip);
            // The test expects one of each food in the save, so the upgrade tutorial has a drink,
            // a fruit and a sweet to pick.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { "Sprite", "Apple", "PechPech" }.Select(n => ctx.saveLoadService.LoadProperty(n, 0)));
            Assert.True(tutPanel.tutPanel.activeSelf);
            Assert.Equal("open your character", tutPanel.descText.text);
            var hand = tutPanel.pointerTransform.GetComponent<TutPointerController>();
            Assert.Same(hud.characterMenuButton.transform, hand.transform.parent);
            // After 0.1 s the pointer hand has moved on to its second frame.
            StubHost.Run(0.1f);
            Assert.Same(hand.frame_2, hand.image.sprite);   // the pointing hand taps
            Tap(hud.characterMenuButton);
            Assert.True(charMenu.characterMenuPanel.activeSelf);
            // The close button was locked by the tutorial when the menu opened.
            Assert.False(charMenu.closeBtn.interactable);
            Tap(tutPanel.confirmButton);
            CharacterUpgradeMenu upgrade = charMenu.chUpgradeMenu;
            // For each food slot the pointer must be on the slot, then the slot is tapped and the
            // first food in the list is picked; each pick moves the tutorial to the next step.
            foreach (Button select in new[] { upgrade.selectDrinkButton, upgrade.selectFruitButton, upgrade.selectSweetyButton })
            {
                Assert.Same(select.transform, tutPanel.pointerTransform.parent);
                Tap(select);
                Tap(upgrade.listMenu.buttonContainer.GetChild(0).GetComponent<Button>());
            }
            Assert.Equal("now upgrade", tutPanel.descText.text);
            Tap(upgrade.upgradeButton);

            Assert.Equal(2, ctx.gameService.charactersManager.currentCharacter.level);
            Assert.Equal("2", hud.playerLevelText.text);
            Assert.Equal(200, props.GetItValue("coin"));
            // Ending the upgrade tutorial clears its flag both in the game service and in the
            // save.
            Assert.False(ctx.gameService.upgradeTutorial);
            Assert.False(ctx.saveLoadService.LoadProperty("upgradeTutorial", true));
            Assert.True(charMenu.closeBtn.interactable);
            StubHost.Frame();
            // Compared with Unity's equality, the panel counts as null a frame after the tutorial
            // ends, which means its object was destroyed.
            Assert.True(tutPanel == null);
            // The map's controls come back only once the after-mission dialog ends, with chain 1's
            // second clip as the last one played.
            Assert.True(RunRealtime(() => SceneController.Instance.startTheCarButtonGameObject.activeSelf, 2f));
            Assert.Same(chain.dialogs[1], AudioContext2D.Instance.dialogSource.clip);
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void NavigationTutorialsLastStepPointsAtTheMissionReleasesTheCameraAndItsEndIsSaved()
        {
            // Only a map tutorial is built here, without a scene; its steps are called directly,
            // not through the chain.
            ctx = Boot();
            Transform canvas = Go("MapCanvas", null, false).transform;
            tutPanel = Lay(Make<TutorialPanelController>("TutorialPanel", canvas));
            var tut = Lay(Make<MapTutorialController>("MapTutorial", canvas));
            tut.missionSpot = Make<MapSpot>("Mission", null);
            tut.missionSpot.transform.position = new Vector3(100f, 0f, 0f);
            // The camera follower is tagged MainCamera and given a Camera, so it is the scene's
            // main camera. It follows the car and is not held to a boundary, so it can move freely
            // to the mission.
            tut.cameraFollower = Make<Follower>("Main Camera", null, false);
            tut.cameraFollower.tag = "MainCamera";
            (tut.cameraFollower.followObj, tut.cameraFollower.hasBoundry) = (Go("Car", null).transform, false);
            tut.cameraFollower.gameObject.AddComponent<Camera>();
            tut.cameraFollower.gameObject.SetActive(true);
            GameObject missionMark = Go("MissionMark", canvas, false);
            TutorialStep last = Step("your first mission", Make<Button>("GotIt", canvas), null);
            (last.needPointer, last.isCanvasPos, last.worldPoint, last.objectsToActive) = (true, false, tut.missionSpot.transform, new[] { missionMark });
            // Steps two to four are null because this test only calls the first and fifth steps.
            tut.navigationSteps = new[] { Step("the map", null, tut.completeNavigateTutButton), null, null, null, last };
            canvas.gameObject.SetActive(true);

            tut.StartNavigateTutorial_StepOne();          // pointed at a button on the canvas
            Assert.Same(tut.completeNavigateTutButton.transform, tutPanel.pointerTransform.parent);
            // The 1.3 s wait gives the camera's move to the mission at x 100 time to finish, after
            // which the last step shows its text and the mission mark.
            tut.StartNavigationTutorial_StepFive();       // as the chain reaches it: the camera goes to the mission
            StubHost.Run(1.3f);
            Assert.Equal(("your first mission", true), (tutPanel.descText.text, missionMark.activeSelf));
            // A step pointing at a world position parents the pointer to the canvas itself, not to
            // a button.
            Assert.Same(tutPanel.canvasRect, tutPanel.pointerTransform.parent);
            Tap(last.confirmStepButton);
            float x = tut.cameraFollower.transform.position.x;
            StubHost.Run(1f);
            // After the last step is confirmed, the camera's x stays where it was for a whole
            // second.
            Assert.Equal(x, tut.cameraFollower.transform.position.x);
            Assert.False(missionMark.activeSelf);
            // Ending the navigation tutorial saves it as done.
            Tap(tut.completeNavigateTutButton);
            Assert.False(ctx.saveLoadService.LoadProperty("navigateTutorial", true));
            Assert.Empty(StubHost.exceptions);
        }
    }
}
