// The base of the tests: a fresh engine stand-in and an empty save folder for each test, and the
// boot as the start does it. Tests run one at a time, as they share the engine's static state.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Minigame;
using MrAsghar2;
using MrAsghar2.GamePlay;
using MrAsghar2.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MrAsghar2.Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string saveFolder;

        protected GameTest()
        {
            saveFolder = Path.Combine(Path.GetTempPath(), "mrasghar2-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(saveFolder);
            System.Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveFolder);
            StubHost.Reset();
        }

        /// <summary>Boots the game as the start does and runs frames until the first scene has loaded.</summary>
        protected MrAsgharContext Boot()
        {
            MrAsgharContext context = Program.Boot();
            Assert.True(StubHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Boot", 30f));
            return context;
        }

        /// <summary>Runs frames at the pace of real time until the condition holds, for the dialog
        /// chains, which time their clips on the wall clock.</summary>
        protected static bool RunRealtime(Func<bool> until, float max)
        {
            for (float t = 0; t < max; t += 0.02f)
            {
                if (until()) return true;
                Thread.Sleep(20);
                StubHost.Frame(0.02f);
            }
            return until();
        }

        /// <summary>A tap on a button, as a touch gives it.</summary>
        protected static void Tap(Button button) { button.OnPointerClick(new PointerEventData(EventSystem.current)); }

        /// <summary>A new object under the parent, holding the component.</summary>
        protected static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(active);
            go.transform.SetParent(parent);
            return go.AddComponent<T>();
        }

        // The parts a scene gives a component's Inspector fields, each on an object of its own.
        static readonly Type[] parts = { typeof(Button), typeof(Text), typeof(Image), typeof(Animator), typeof(Transform), typeof(RectTransform), typeof(ScrollRect), typeof(AudioSource), typeof(PlayableDirector) };

        /// <summary>As the scene holds them: each unset Inspector field of the component gets its own
        /// object (hidden, as panels start), part, material or texture, under the component or `under`.</summary>
        protected static T Lay<T>(T c, Transform under = null) where T : Component
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || f.GetValue(c) is UnityEngine.Object o && o != null) continue;
                if (f.FieldType == typeof(GameObject)) f.SetValue(c, Make<Transform>(f.Name, under ?? c.transform, false).gameObject);
                else if (parts.Contains(f.FieldType)) f.SetValue(c, Make<Transform>(f.Name, under ?? c.transform).gameObject.AddComponent(f.FieldType));
                else if (f.FieldType == typeof(Material) || f.FieldType == typeof(Texture2D)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
            return c;
        }

        /// <summary>A new object under the parent.</summary>
        protected static GameObject Go(string name, Transform parent, bool active = true) { return Make<Transform>(name, parent, active).gameObject; }

        /// <summary>Reads a private field, as the engine fills it.</summary>
        protected static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }

        /// <summary>Sets a private field, as the Inspector would.</summary>
        protected static void SetField(object o, string name, object value) { o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value); }

        /// <summary>sce_Minigame: the drive's controller with what its Start and Update reach, its play
        /// button, car prefabs and environment; the dashboard widgets wait hidden.</summary>
        protected static void DriveScene()
        {
            Transform root = Go("Minigame", null, false).transform;
            var sc = Make<SceneController>("SceneController", root);
            sc.startTheCarButtonGameObject = Lay(Make<PlayButtonController>("PlayButton", root)).gameObject;
            (sc.healthBar, sc.quoteBox, sc.tutorialWindow) = (Lay(Make<HealthBar>("HealthBar", root)), Lay(Make<QuoteBox>("QuoteBox", root)), Lay(Make<TutorialWindow>("TutorialWindow", root)));
            Transform widgets = Go("Widgets", root, false).transform;
            (sc.rpmMeter, sc.thermometer, sc.brakePedal) = (Make<RPMMeter>("RPM", widgets), Make<Thermometer>("Thermometer", widgets), Make<BrakePedal>("Pedal", widgets));
            sc.rpmMeter.gameObject.AddComponent<Button>();
            sc.carPrefabs = Enum.GetNames(typeof(CarType)).Select(n => { var car = Make<CarManager>(n, root, false); car.myTransform = car.transform; return car.gameObject; }).ToArray();
            Lay(sc);
            var env = Make<Minigame.Environment>("Environment", root);
            env.cameraInfo = Make<CameraInfo>("Camera", root);
            (env.cameraInfo.cam, env.cameraInfo.cameraTransform) = (env.cameraInfo.gameObject.AddComponent<Camera>(), env.cameraInfo.transform);
            env.zombiesPack = Lay(Make<ZombiesPack>("Zombies", root, false));
            env.zombiesPack.myGameObject = env.zombiesPack.gameObject;
            root.gameObject.SetActive(true);
        }

        #region A level scene
        protected LevelController level;
        protected Animator playerAnim;
        protected PlayerAnimatorEventConector playerEvents;
        protected EventTrigger actionButton;
        protected GameOverUIController2 gameOver;

        /// <summary>The current mission's level, not yet active: HUD, action button, power-up and
        /// game-over panels, the player behind his cover at x 0. The caller lays the rest and activates the root.</summary>
        protected Transform LevelScene()
        {
            Transform root = Go("Level", null, false).transform;
            level = Lay(Make<LevelController>("LevelController", root));
            level.hudController = Lay(Make<LevelHUDController>("HUD", root));
            Make<Image>("ActionIcon", root).gameObject.tag = "ActionImageIcon";
            level.powerUpUI = Lay(Make<PowerUpUIController>("PowerUps", root));
            gameOver = Lay(Make<GameOverUIController2>("GameOver", root));
            (gameOver.successEndTitle, gameOver.failEndTitle) = ("won", "lost");
            Make<Button>("Map", gameOver.gameOverPanel.transform).gameObject.tag = "MapButton";
            Make<Button>("Retry", gameOver.gameOverPanel.transform).gameObject.tag = "RetryButton";
            actionButton = Make<EventTrigger>("ActionButton", root);
            actionButton.triggers.AddRange(new[] { new EventTrigger.Entry(), new EventTrigger.Entry() });
            actionButton.gameObject.AddComponent<ActionButtonsSyncer>();
            level.player = Lay(Make<PlayerController>("Player", root));
            level.player.startPos = new Vector3(-4f, 0f, 0f);
            playerAnim = Field<Animator>(level.player, "anim");
            playerEvents = playerAnim.gameObject.AddComponent<PlayerAnimatorEventConector>();
            return root;
        }

        /// <summary>Holds the action button: the player stands up out of his cover and walks, until the condition.</summary>
        protected void Hold(Func<bool> until)
        {
            playerAnim.currentStateTag = "HidingIdle";
            actionButton.OnPointerDown(new PointerEventData(EventSystem.current));
            playerAnim.currentStateTag = "Walking";
            ScriptableObject.CreateInstance<ReachWalkingState>().OnStateEnter(playerAnim, default, 0);
            playerEvents.SetUnHiding();
            Assert.True(StubHost.RunUntil(until, 10f));
        }
        #endregion

        /// <summary>A level spot of the given kind at x, tagged as the level's spots are.</summary>
        protected static LevelSpot Spot(Transform parent, SpotType type, float x)
        {
            var spot = Make<LevelSpot>(type.ToString(), parent);
            spot.tag = "LevelSpot";
            spot.transform.position = new Vector3(x, 0f, 0f);
            spot.type = type;
            (spot.myAnim, spot.mySprRend, spot.myBoxCollider) = (spot.gameObject.AddComponent<Animator>(), spot.gameObject.AddComponent<SpriteRenderer>(), spot.gameObject.AddComponent<BoxCollider>());
            spot.aliveZombiePoint = spot.deadZombiePoint = spot.lootPoint = spot.generalPoint = spot.transform;
            return spot;
        }

        public virtual void Dispose()
        {
            StubHost.Reset();
            try { Directory.Delete(saveFolder, true); } catch (IOException) { }
        }
    }
}
