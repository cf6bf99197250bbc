// Stand-in for the Unity engine's player loop, clock, coroutines and scene loading. StubHost is a
// stand-in-only class: the host (the example or a test) drives frames and registers what scenes hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StubHost
    {
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<KeyValuePair<float, Object>> delayedDestroy = new List<KeyValuePair<float, Object>>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<string> buildScenes = new List<string>();
        internal static readonly List<Scene> loadedScenes = new List<Scene>();
        internal static readonly List<(Scene scene, LoadSceneMode mode, AsyncOperation op)> pendingLoads = new List<(Scene, LoadSceneMode, AsyncOperation)>();
        internal static Scene activeScene;
        internal static Scene dontDestroyScene;
        internal static Scene loadingScene;
        internal static int nextHandle;
        internal static readonly List<Action> endOfFrame = new List<Action>();
        /// <summary>Exceptions thrown by the game's messages and coroutines, logged as the engine does.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        static StubHost() { Reset(); }

        /// <summary>Clears every object, scene, clock and input, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToArray()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            GameObject.all.Clear();
            pendingDestroy.Clear();
            delayedDestroy.Clear();
            sceneBuilders.Clear();
            buildScenes.Clear();
            loadedScenes.Clear();
            pendingLoads.Clear();
            endOfFrame.Clear();
            exceptions.Clear();
            SceneManager.ClearEvents();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            PlayerPrefs.Reload();
            nextHandle = 1;
            dontDestroyScene = new Scene("DontDestroyOnLoad", -1, nextHandle++) { loaded = true };
            activeScene = new Scene("Boot", -1, nextHandle++) { loaded = true };
            loadedScenes.Add(activeScene);
            loadingScene = null;
        }

        /// <summary>Names the build's scenes in build index order.</summary>
        public static void SetBuildScenes(params string[] names)
        {
            buildScenes.Clear();
            buildScenes.AddRange(names);
        }

        /// <summary>Registers what a scene holds: the action builds its objects when the scene loads.</summary>
        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

        internal static Scene SceneForNewObjects() { return loadingScene ?? activeScene; }

        /// <summary>Advances the clock by dt seconds of real time and runs one frame.</summary>
        public static void Frame(float dt = 1f / 30f)
        {
            Time.Advance(dt);
            ProcessLoads();
            var behaviours = AllBehaviours();
            foreach (var mb in behaviours)
                if (!mb.startCalled && mb.isActiveAndEnabled) { mb.startCalled = true; mb.CallMessage("Start", null); }
            // FixedUpdate runs exactly once per frame and fixedDeltaTime is never read, unlike
            // Unity, which runs it zero or more times per frame on a fixed step.
            foreach (var mb in behaviours) if (mb.startCalled && mb.isActiveAndEnabled) mb.CallMessage("FixedUpdate", null);
            Physics.UpdateTriggers();
            foreach (var mb in behaviours) if (mb.startCalled && mb.isActiveAndEnabled) mb.CallMessage("Update", null);
            foreach (var mb in AllBehaviours()) RunInvokes(mb);
            foreach (var mb in AllBehaviours()) foreach (var co in mb.coroutines.ToArray()) co.Tick(false);
            foreach (var mb in behaviours) if (mb.startCalled && mb.isActiveAndEnabled) mb.CallMessage("LateUpdate", null);
            foreach (var mb in AllBehaviours()) foreach (var co in mb.coroutines.ToArray()) co.Tick(true);
            foreach (var a in endOfFrame.ToArray()) a();
            endOfFrame.Clear();
            foreach (var d in delayedDestroy.Where(d => d.Key <= Time.time).ToArray())
            {
                delayedDestroy.Remove(d);
                pendingDestroy.Add(d.Value);
            }
            foreach (var o in pendingDestroy.ToArray()) o.DestroyNow();
            pendingDestroy.Clear();
            Input.EndFrame();
        }

        /// <summary>Runs frames until the condition holds or the time runs out; true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f, float dt = 1f / 30f)
        {
            for (float t = 0; t < maxSeconds; t += dt)
            {
                if (condition()) return true;
                Frame(dt);
            }
            return condition();
        }

        /// <summary>Runs frames for the given seconds of real time.</summary>
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
        }

        static List<MonoBehaviour> AllBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in GameObject.all.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            return list;
        }

        static void RunInvokes(MonoBehaviour mb)
        {
            if (!mb.isActiveAndEnabled) return;
            foreach (var inv in mb.invokes.ToArray())
            {
                if (inv.time > Time.time || Time.timeScale == 0f && inv.time > Time.time - 1e-6f) continue;
                mb.invokes.Remove(inv);
                mb.CallMessage(inv.method, null);
            }
        }

        internal static void ProcessLoads()
        {
            while (pendingLoads.Count > 0)
            {
                var (scene, mode, op) = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var old in loadedScenes.ToArray()) UnloadNow(old);
                }
                scene.loaded = true;
                loadedScenes.Add(scene);
                if (mode == LoadSceneMode.Single) activeScene = scene;
                loadingScene = scene;
                try
                {
                    if (sceneBuilders.TryGetValue(scene.name, out var build)) build();
                }
                finally { loadingScene = null; }
                SceneManager.RaiseLoaded(scene, mode);
                if (op != null) op.Complete();
            }
        }

        internal static void UnloadNow(Scene scene)
        {
            loadedScenes.Remove(scene);
            SceneManager.RaiseUnloaded(scene);
            foreach (var go in GameObject.all.ToArray())
                if (go.scene == scene && go.transform.parent == null) go.DestroyNow();
            scene.loaded = false;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Advances only by the dt the host passes, not by wall-clock time as in Unity, so
            // WaitForSecondsRealtime also runs on frames.
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until - 1e-5f; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// Only 0 or 1 here, while Unity reports progress in between during loading.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator root;
        internal string methodName;
        internal bool done;
        object waiting;
        float waitUntil;
        int frameStarted;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        bool Ready(bool endOfFrame)
        {
            switch (waiting)
            {
                case null: return !endOfFrame && Time.frameCount > frameStarted;
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= waitUntil - 1e-5f && Time.frameCount > frameStarted;
                case Coroutine co: return co.done;
                case AsyncOperation op: return op.isDone;
                // WaitForFixedUpdate falls to this case, so it resumes after the next frame's
                // Update; Unity resumes it after FixedUpdate.
                default: return !endOfFrame && Time.frameCount > frameStarted;
            }
        }

        internal void Tick(bool endOfFrame)
        {
            // A coroutine on an inactive object only pauses here and resumes when the object is
            // active again, while Unity stops such coroutines for good when the object is
            // deactivated.
            if (done || !owner.gameObject.activeInHierarchy) return;
            if (!Ready(endOfFrame)) return;
            Step();
        }

        internal void Step()
        {
            while (!done)
            {
                if (stack.Count == 0) { Finish(); return; }
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex)
                {
                    // As the engine does, an exception ends the coroutine and is logged.
                    StubHost.exceptions.Add(ex);
                    Debug.LogException(ex);
                    Finish();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object cur = top.Current;
                frameStarted = Time.frameCount;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction cyi && !cyi.keepWaiting))
                {
                    stack.Push(nested);
                    if (nested is CustomYieldInstruction) { waiting = null; return; }
                    continue;
                }
                waiting = cur;
                if (cur is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                return;
            }
        }

        void Finish()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
