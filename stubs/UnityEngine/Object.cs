// Stand-in for the Unity engine (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour):
// objects, components and their life cycle, driven by StubHost's frame loop. Not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;
        public string name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// A runtime hash code, so two live objects can share an ID in this stub, unlike Unity,
        /// where each live object's instance ID is unique.
        /// </summary>
        public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override int GetHashCode() { return GetInstanceID(); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        /// <summary>
        /// Gives just the name here; Unity's Object.ToString appends the type in parentheses, as in
        /// "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name ?? GetType().Name; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        internal virtual void DestroyNow() { destroyed = true; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t <= 0f) StubHost.pendingDestroy.Add(obj);
            else StubHost.delayedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // This stub moves the whole root hierarchy of any object passed in; Unity accepts only
            // root objects and warns for a child.
            if (go != null) go.transform.root.gameObject.SetSceneRecursive(StubHost.dontDestroyScene);
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in GameObject.all.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) { list.Add(go); continue; }
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour b) || b.enabled)) list.Add(c);
            }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            T clone = Instantiate(original);
            Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            t?.SetParent(parent, worldPositionStays);
            return clone;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original);
            Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = Instantiate(original, parent);
            Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }
        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return Cloner.CloneGameObject(go);
            if (original is Component c)
            {
                GameObject clone = Cloner.CloneGameObject(c.gameObject);
                int index = c.gameObject.components.IndexOf(c);
                return clone.components[index];
            }
            // A shallow copy in this stub, so list and array fields stay shared with the original;
            // Unity's Instantiate deep-copies the serialized fields of a ScriptableObject.
            Object copy = (Object)original.MemberwiseCloneObject();
            copy.name = original.name + "(Clone)";
            return copy;
        }
        internal object MemberwiseCloneObject() { return MemberwiseClone(); }
    }

    // As the engine's serialization does for a new component: serialized strings start empty,
    // arrays and lists empty, and [Serializable] classes as new instances.
    internal static class Serialization
    {
        internal static void InitFields(object target, int depth)
        {
            if (depth > 4) return;
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.GetValue(target) != null) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                        && (ft.IsSerializable || typeof(Events.UnityEventBase).IsAssignableFrom(ft)) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object v = Activator.CreateInstance(ft);
                        f.SetValue(target, v);
                        InitFields(v, depth + 1);
                    }
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            // Neither Awake nor OnEnable is called here, whereas Unity calls both on a newly
            // created ScriptableObject.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            return so;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool _activeSelf = true;
        internal Scene scene;
        internal bool isPrefab;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            isPrefab = prefab;
            scene = prefab ? default : StubHost.SceneForNewObjects();
            // Every object gets a RectTransform in this stub, so GetComponent<RectTransform>()
            // succeeds on any object; in Unity a plain GameObject has only a Transform.
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            all.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isPrefab) return false;
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject._activeSelf || t.gameObject.isPrefab) return false;
                return true;
            }
        }

        internal void SetActiveQuiet(bool value) { _activeSelf = value; }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now) transform.PropagateActive(now);
        }

        internal void SetSceneRecursive(Scene s)
        {
            scene = s;
            foreach (Transform child in transform) child.gameObject.SetSceneRecursive(s);
        }

        /// <summary>
        /// Any string is compared plainly here; Unity reports an error for a tag that is not
        /// defined.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            Serialization.InitFields(c, 0);
            c.gameObject = this;
            // The name is copied once, so renaming the GameObject later leaves its components'
            // names behind; in Unity a component's name always reads the GameObject's.
            c.name = name;
            components.Add(c);
            if (activeInHierarchy) c.Activate();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.isPrefab) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform) Collect(child.gameObject, list, includeInactive);
        }
        public T GetComponentInParent<T>()
        {
            // Inactive parents count here; Unity's GetComponentInParent skips inactive objects by
            // default.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            // Silent when no component has the method and sent even to inactive objects, whereas
            // Unity by default logs an error when there is no receiver and sends nothing to
            // inactive objects.
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb) mb.CallMessage(methodName, value);
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only; Unity's GameObject.Find also accepts a path with
            // slashes through the hierarchy.
            return all.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return all.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.tag == tag);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.Children()) child.gameObject.DestroyNow();
            bool wasActive = activeInHierarchy;
            foreach (var c in components.ToArray())
            {
                if (wasActive && c is Behaviour b && b.enabled && b.awoken) b.CallMessage("OnDisable", null);
                if (c is MonoBehaviour mb && mb.awoken) { mb.StopAllCoroutines(); mb.CallMessage("OnDestroy", null); }
                c.destroyed = true;
            }
            if (transform.parent != null) transform.parent.RemoveChild(transform);
            destroyed = true;
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        GameObject _gameObject;
        public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
        public Transform transform { get { return _gameObject.transform; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
        internal bool awoken;

        internal virtual void Activate() { awoken = true; }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return gameObject.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            // Destroying a Transform destroys its whole GameObject in this stub; Unity refuses to
            // destroy a Transform and logs an error.
            if (this is Transform) { gameObject.DestroyNow(); return; }
            if (this is Behaviour b && b.enabled && b.awoken && gameObject.activeInHierarchy) b.CallMessage("OnDisable", null);
            if (this is MonoBehaviour mb && mb.awoken) { mb.StopAllCoroutines(); mb.CallMessage("OnDestroy", null); }
            destroyed = true;
            gameObject.components.Remove(this);
        }

        // Finds a message (Awake, Start, Update, ...) by name on the most derived class, public or not.
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
                if (m != null) break;
            }
            messages[(type, name)] = m;
            return m;
        }
        internal object CallMessage(string name, object arg)
        {
            MethodInfo m = FindMessage(GetType(), name);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            try
            {
                object result = m.Invoke(this, args);
                if (result is IEnumerator e && this is MonoBehaviour mb) mb.StartCoroutine(e);
                return result;
            }
            catch (TargetInvocationException ex)
            {
                // As the engine does, an exception in a message is logged and the frame goes on.
                StubHost.exceptions.Add(ex.InnerException);
                Debug.LogException(ex.InnerException);
                return null;
            }
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (!awoken || destroyed || !gameObject.activeInHierarchy) return;
                CallMessage(value ? "OnEnable" : "OnDisable", null);
            }
        }
        public bool isActiveAndEnabled { get { return !destroyed && _enabled && gameObject.activeInHierarchy; } }

        internal override void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                CallMessage("Awake", null);
            }
            if (_enabled && !destroyed && gameObject.activeInHierarchy) CallMessage("OnEnable", null);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool startCalled;
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal List<InvokeEntry> invokes = new List<InvokeEntry>();

        internal void ResetRuntimeState()
        {
            startCalled = false;
            coroutines = new List<Coroutine>();
            invokes = new List<InvokeEntry>();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even on an inactive object here; Unity refuses to start a coroutine when the
            // GameObject is inactive and logs an error.
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = FindMessage(GetType(), methodName);
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var co = StartCoroutine(routine);
            co.methodName = methodName;
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => c.root == routine).ToArray()) StopCoroutine(co);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var co in coroutines.Where(c => c.methodName == methodName).ToArray()) StopCoroutine(co);
        }
        public void StopAllCoroutines() { foreach (var co in coroutines.ToArray()) StopCoroutine(co); }

        public void Invoke(string methodName, float time) { invokes.Add(new InvokeEntry { method = methodName, time = Time.time + time }); }
        public void CancelInvoke() { invokes.Clear(); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }

        internal class InvokeEntry
        {
            public string method;
            public float time;
        }
    }
}
