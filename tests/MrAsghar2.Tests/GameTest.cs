// The base of the tests: a fresh engine stand-in and an empty save folder for each test, and the
// boot as the start does it. Tests run one at a time, as they share the engine's static state.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MrAsghar2;
using MrAsghar2.GamePlay;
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
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveFolder);
            StubHost.Reset();
        }

        /// <summary>Boots the game as the start does and runs frames until the first scene has loaded.</summary>
        protected MrAsgharContext Boot()
        {
            MrAsgharContext context = Program.Boot();
            Assert.True(StubHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Boot", 30f));
            return context;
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
