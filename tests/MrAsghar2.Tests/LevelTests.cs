// Job 7, a mission level. The level scene is laid out in Build as the scene would hold it and loaded
// as the game loads the current mission's scene; the tests play the engine's part: the animator's
// states (with their StateMachineBehaviours), its animation events, and the touches on buttons.
using System.Linq;
using System.Reflection;
using MrAsghar2.GamePlay;
using MrAsghar2.UI;
using MrAsghar2.WeaponSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace MrAsghar2.Tests
{
    public class LevelTests : GameTest
    {
        /// <summary>
        /// Set by Build and StartLevel so the cases and helpers reach the player, zombie, animation
        /// events, shoot button and cover point.
        /// </summary>
        MrAsgharContext ctx;
        PlayerController player;
        Animator zombieAnim;
        PlayerAnimatorEventConector events;
        EnemyController zombie;
        EventTrigger shootButton;
        Transform hidingPoint;

        static GameObject Obj(Transform parent, string name, string tag = "Untagged")
        {
            // Objects are tagged so lookups by tag, such as the one for the retry button, can find
            // them.
            var go = new GameObject(name) { tag = tag };
            go.transform.SetParent(parent);
            return go;
        }

        // A panel and its widgets: each widget the panel's Inspector names gets its own child object.
        static T Ui<T>(Transform parent, string name, string tag = "Untagged") where T : Component
        {
            // Only public instance fields are filled: a GameObject field gets a child named after
            // it, a Text, Image, Button, RectTransform or Animator field a child carrying that
            // component; any other field stays unset for the caller.
            T panel = Obj(parent, name, tag).AddComponent<T>();
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (f.FieldType == typeof(GameObject)) f.SetValue(panel, Obj(panel.transform, f.Name));
                else if (new[] { typeof(Text), typeof(Image), typeof(Button), typeof(RectTransform), typeof(Animator) }.Contains(f.FieldType))
                    f.SetValue(panel, Obj(panel.transform, f.Name).AddComponent(f.FieldType));
            return panel;
        }

        // The level: the player behind cover at x 0, one zombie at x 3 whose body holds a few coins,
        // the exit at x 8, the HUD with the action and shoot buttons, the power-up and game-over panels.
        void Build(float lookBackAtOnceChance, LevelConditions conditions)
        {
            // The root stays inactive until every field is set, so the components wake on a
            // complete level.
            Transform root = new GameObject("Level").transform;
            root.gameObject.SetActive(false);
            Transform Point(string name, float x) { Transform t = Obj(root, name).transform; t.position = new Vector3(x, 0, 0); return t; }

            level = Obj(root, "LevelController").AddComponent<LevelController>();
            level.myConditions = conditions;
            hidingPoint = Point("Hiding", 0);
            // Private fields are set by reflection; the exit point at 12 lies past the exit spot
            // at 8.
            SetField(level, "hidingPoint", hidingPoint);
            SetField(level, "runawayPoint", Point("Runaway", -10));
            SetField(level, "exitLevelPoint", Point("ExitLevel", 12));
            level.hudController = Ui<LevelHUDController>(root, "HUD");
            Obj(root, "ActionIcon", "ActionImageIcon").AddComponent<Image>();
            level.powerUpUI = Ui<PowerUpUIController>(root, "PowerUps");
            gameOver = Ui<GameOverUIController2>(root, "GameOver");
            // The titles the cases compare against.
            gameOver.successEndTitle = "win";
            gameOver.failEndTitle = "lose";
            Obj(root, "Map", "MapButton").AddComponent<Button>();
            Obj(root, "Retry", "RetryButton").AddComponent<Button>();

            GameObject action = Obj(root, "ActionButton");
            actionButton = action.AddComponent<EventTrigger>();
            actionButton.triggers.Add(new EventTrigger.Entry());
            actionButton.triggers.Add(new EventTrigger.Entry());
            action.AddComponent<ActionButtonsSyncer>();
            shootButton = Ui<ShootButtonController>(root, "ShootButton").gameObject.AddComponent<EventTrigger>();

            GameObject playerGo = Obj(root, "Player");
            player = level.player = playerGo.AddComponent<PlayerController>();
            player.startPos = new Vector3(-4, 0, 0);
            player.shotgunManager = Ui<ShotgunManager>(playerGo.transform, "Shotgun");
            GameObject model = Obj(playerGo.transform, "Model");
            playerAnim = model.AddComponent<Animator>();
            events = model.AddComponent<PlayerAnimatorEventConector>();
            Obj(playerGo.transform, "Center", "PlayerCenter");
            // The animator and both materials are private on the player and set by reflection.
            SetField(player, "anim", playerAnim);
            SetField(player, "weaponMat", new Material());
            SetField(player, "appearanceMat", new Material());

            LevelSpot zombieSpot = Spot(root, SpotType.AliveZombie, 3);
            zombie = zombieSpot.enemyController = Obj(zombieSpot.transform, "Zombie", "Enemy").AddComponent<EnemyController>();
            zombie.anim = zombieAnim = zombie.gameObject.AddComponent<Animator>();
            // Health 41 outlasts one melee hit, so in the win case the shotgun has to finish it;
            // look times of 100 s keep its own look-backs out of the cases, leaving
            // instantLookBackChance to decide.
            zombie.health = 41;
            zombie.minNextLookTime = zombie.maxNextLookTime = 100;
            zombie.instantLookBackChance = lookBackAtOnceChance;
            // The loot box at the zombie's spot scavenges in 1 s and holds 3..4 coins and 1..2
            // items.
            var loot = zombieSpot.lootBoxController = zombieSpot.gameObject.AddComponent<LootBoxController>();
            loot.lootSplashPoint = zombieSpot.transform;
            loot.scavengingTime = 1;
            loot.includeItemsCount_min = 1;
            loot.includeItemsCount_max = 2;
            loot.minCoinCount = 3;
            loot.maxCoinCount = 4;
            GameObject coin = Resources.Load<GameObject>("LootItems/Coin");
            // The coin prefab gets its tag, a Rigidbody2D and a LootItemController, so each coin
            // spawned from it can be picked as a coin.
            coin.tag = "LootItem";
            coin.AddComponent<Rigidbody2D>();
            var coinItem = coin.AddComponent<LootItemController>();
            coinItem.type = LootItemType.OtherInt;
            coinItem.otherIntModel = OtherIntItem.Coin;
            loot.otherItems.Add(new LootBoxItem { itemObject = coin, itemChance = 1 });
            Spot(root, SpotType.ExitLevel, 8);

            root.gameObject.SetActive(true);
        }

        /// <summary>Boots, loads the current mission's scene as the game does, and closes the power-up panel.</summary>
        void StartLevel(float lookBackAtOnceChance = 0f, LevelConditions conditions = null, System.Action<MrAsgharContext> beforeLevel = null)
        {
            // beforeLevel runs after Boot but before the scene loads, so its changes are in place
            // when the level starts; the level is then entered as the game does and the player
            // left in HidingIdle.
            ctx = Boot();
            beforeLevel?.Invoke(ctx);
            StubHost.RegisterScene("sce_level_09", () => Build(lookBackAtOnceChance, conditions ?? new LevelConditions()));
            ctx.gameService.shotgunUnlocked = true;
            ctx.sceneManagerService.LoadSceneSingle((int)ctx.gameService.missionControllerV2.currentMission.sceneNum);
            Assert.True(StubHost.RunUntil(() => level != null && level.powerUpUI.powerUpPanel.activeSelf));
            level.powerUpUI.ClosePanel();
            Assert.True(StubHost.RunUntil(() => playerAnim.triggers.Contains("Sit")));
            Enter("HidingIdle");
        }

        void Enter(string stateTag, StateMachineBehaviour behaviour = null)
        {
            // This tag becomes the animator's current state; a behaviour passed in also gets
            // OnStateEnter, as the engine calls it on entering a state.
            playerAnim.currentStateTag = stateTag;
            behaviour?.OnStateEnter(playerAnim, playerAnim.GetCurrentAnimatorStateInfo(0), 0);
        }

        static PointerEventData Touch() { return new PointerEventData(EventSystem.current); }

        /// <summary>Holds the action button: the player stands up out of cover and walks, until the trigger.</summary>
        void Hold(string untilTrigger)
        {
            // Clearing first means the awaited trigger must come from this hold, not from earlier;
            // up to 10 s are given.
            playerAnim.triggers.Clear();
            actionButton.OnPointerDown(Touch());
            Enter("Walking", ScriptableObject.CreateInstance<ReachWalkingState>());
            events.SetUnHiding();
            Assert.True(StubHost.RunUntil(() => playerAnim.triggers.Contains(untilTrigger), 10f));
        }

        /// <summary>Lets go of the action button; the animator takes the player back into cover.</summary>
        void BackToCover()
        {
            // Letting go and entering HidingIdle with ReachHidingState brings the player back
            // behind cover.
            actionButton.OnPointerUp(Touch());
            Enter("HidingIdle", ScriptableObject.CreateInstance<ReachHidingState>());
        }

        [Fact]
        public void KillTheZombieScavengeItsCoinsAndReachTheExitToWinWithThreeStars()
        {
            StartLevel();
            int coin = ctx.playerPropertyService.GetItValue("coin", 0);

            // One melee hit leaves the zombie alive; within 3 s it looks back, and the player in
            // cover keeps the level going.
            Hold("Attack");
            events.HurtEnemy();
            BackToCover();
            Assert.True(zombie.isAlive);
            StubHost.Run(3f);                          // the hurt zombie looks back at the cover, then away
            Assert.Contains("HurtLookBack", zombieAnim.triggers);

            // Shooting from cover: press, Shooting state, its animation events, release, then back
            // to cover; the zombie dies and two bullets remain.
            shootButton.OnPointerDown(Touch());
            Enter("Shooting");
            events.SetUnHiding();
            events.ShowShootEffect();
            events.ShootToEnemy();
            shootButton.OnPointerUp(Touch());
            Enter("HidingIdle", ScriptableObject.CreateInstance<ReachHidingState>());
            Assert.False(zombie.isAlive);
            Assert.Contains("Dead", zombieAnim.triggers);
            Assert.Equal(2, player.shotgunManager.bullets);
            StubHost.Run(0.5f);                        // the shot's half second before the next action

            Hold("SitdownScavenging");
            // Scavenging the body spawns three loot items within 5 s; clicking each adds three
            // coins in all, in memory and in the save.
            Assert.True(StubHost.RunUntil(() => Object.FindObjectsOfType<LootItemController>().Length == 3, 5f));
            BackToCover();
            foreach (var item in Object.FindObjectsOfType<LootItemController>()) item.SendMessage("OnMouseDown");
            Assert.Equal(coin + 3, ctx.playerPropertyService.GetItValue("coin", 0));
            Assert.Equal(coin + 3, ctx.saveLoadService.LoadProperty("coin", 0));

            // Running for the exit ends the level within a second with the win title and all three
            // stars.
            Hold("Run");
            StubHost.Run(1f);
            Assert.True(LevelController.gameIsEnd);
            Assert.True(gameOver.gameOverPanel.activeSelf);
            Assert.Equal("win", gameOver.gameOverTitleText.text);
            Assert.True(gameOver.starThree.activeSelf);
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void ZombieLookingBackWhileThePlayerIsOutOfCoverLosesTheLevel()
        {
            // Chance 1 makes the zombie look back at once; caught out of cover it walks, the
            // player runs, and the level ends lost with no star.
            StartLevel(lookBackAtOnceChance: 1f);
            Hold("Scare");
            Assert.Contains("Walk", zombieAnim.triggers);
            events.StartToRun();
            Assert.True(StubHost.RunUntil(() => LevelController.gameIsEnd, 5f));
            Assert.Equal("lose", gameOver.gameOverTitleText.text);
            Assert.False(gameOver.starOne.activeSelf);
            Assert.Empty(StubHost.exceptions);
        }

        [Theory]
        [InlineData(0, 5, 2)]
        [InlineData(1, 0, 2)]
        [InlineData(0, 0, 1)]
        public void StarsCountFairTimeAndFairUnhidingCount(int fairMinutes, int fairUnhiding, int stars)
        {
            // In these cases the stars are three less one for each limit passed: the single
            // unhiding passes a fair count of 0 and 1.1 s passes a fair time of 0 minutes, so (0,
            // 5) and (1, 0) each pass one and (0, 0) both.
            StartLevel(conditions: new LevelConditions { levelFairTime_minute = fairMinutes, fairUnhidingCount = fairUnhiding });
            Hold("Attack");
            StubHost.Run(1.1f);                        // the level's clock ticks past a fair time of zero
            level.SetGameEnd(true);
            StubHost.Run(1f);
            Assert.Equal(stars, new[] { gameOver.starOne, gameOver.starTwo, gameOver.starThree }.Count(s => s.activeSelf));
        }

        [Fact]
        public void BrokenWeaponFallsBackToTheDefaultWeaponAndIsSavedLocked()
        {
            Weapon axe = null;
            StartLevel(beforeLevel: c =>           // an axe bought earlier, worn down to its last hit
            {
                // The axe is unlocked, saved unlocked and selected with strength 1 before the
                // level loads.
                axe = c.gameService.weaponManager.weapons.First(w => w.enName == "Axe");
                axe.unlocked = true;
                axe.currentStrenght = 1;
                c.saveLoadService.SaveWeaponUnlocked(axe, true);
                c.gameService.weaponManager.SelectWeapon(axe);
            });
            WeaponsManager weapons = ctx.gameService.weaponManager;

            Hold("Attack");
            // The one hit breaks it: the default weapon becomes current and is saved as the
            // current weapon.
            events.HurtEnemy();
            Assert.Same(weapons.defaultWeapon, weapons.currentWeapon);
            Assert.Equal(weapons.defaultWeapon.enName, ctx.saveLoadService.LoadCurrentWeapon());
            // Loading status into a fresh weapon named Axe reads the axe's saved state, which must
            // now be locked.
            var saved = new[] { ScriptableObject.CreateInstance<Weapon>() };
            saved[0].enName = "Axe";
            ctx.saveLoadService.LoadWeaponsStatus(ref saved);
            Assert.False(saved[0].unlocked);
            Assert.Empty(StubHost.exceptions);
        }
    }
}
