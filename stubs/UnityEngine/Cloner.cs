// Stand-in for the Unity engine's Object.Instantiate: copies a GameObject's hierarchy with its
// components' fields, pointing references inside the copied hierarchy at the copies. Not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static GameObject CloneGameObject(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(original, null, map);
            foreach (var kv in map)
                if (kv.Value is Component c && !(c is Transform)) Remap(c, map);
            root.name = original.name + "(Clone)";
            if (root.activeInHierarchy) Activate(root);
            return root;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            map[src] = go;
            go.SetActiveQuiet(src.activeSelf);
            Transform t = go.transform, st = src.transform;
            map[st] = t;
            if (parent != null) t.SetParent(parent, false);
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (st is RectTransform sr && t is RectTransform tr)
            {
                tr.sizeDelta = sr.sizeDelta; tr.anchorMin = sr.anchorMin; tr.anchorMax = sr.anchorMax; tr.pivot = sr.pivot;
            }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                // Every field is copied here, serialized or not, whereas Unity's Instantiate
                // builds a new component and carries over only its serialized fields.
                var copy = (Component)c.MemberwiseCloneObject();
                copy.gameObject = go;
                copy.awoken = false;
                if (copy is MonoBehaviour mb) mb.ResetRuntimeState();
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st) CopyTree(child.gameObject, t, map);
            return go;
        }

        static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c is Behaviour b) b.Activate();
            foreach (Transform child in go.transform) if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // A [Serializable] class held by value in a component is copied with it, as the engine does.
        static bool IsSerializedClass(Type t)
        {
            return t != null && t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.IsSerializable && !t.IsArray && !t.IsGenericType;
        }

        static object CopySerialized(object value, Dictionary<Object, Object> map, int depth)
        {
            object copy = memberwiseClone.Invoke(value, null);
            // A UnityEvent's copy gets a listener list of its own, holding what the original held.
            if (copy is Events.UnityEventBase)
                for (Type type = copy.GetType(); type != typeof(Events.UnityEventBase); type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(copy) is IList calls) f.SetValue(copy, Activator.CreateInstance(f.FieldType, calls));
            if (depth < 4) Remap(copy, map, depth + 1);
            return copy;
        }

        static void Remap(object target, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type type = target.GetType(); type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(target);
                    if (v is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(target, mapped);
                    else if (v != null && IsSerializedClass(v.GetType()) && !f.IsInitOnly) f.SetValue(target, CopySerialized(v, map, depth));
                    else if (v is Array arr && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var m)) copy.SetValue(m, i);
                        f.SetValue(target, copy);
                    }
                    else if (v is Array sarr && IsSerializedClass(f.FieldType.GetElementType()))
                    {
                        var copy = (Array)sarr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) != null) copy.SetValue(CopySerialized(copy.GetValue(i), map, depth), i);
                        f.SetValue(target, copy);
                    }
                    else if (v is IList list && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        var copy = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var m) ? m : e);
                        f.SetValue(target, copy);
                    }
                }
            }
        }
    }
}
