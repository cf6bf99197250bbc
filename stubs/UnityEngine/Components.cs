// Stand-in for the Unity engine's built-in components and assets: Camera (orthographic and
// perspective maths), colliders and raycasts, Rigidbody2D, renderers, Animator (a recorder), audio,
// particles, and art assets as blank placeholders. Not Unity itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect = new Rect(0, 0, 100, 100);
        public Texture2D texture;
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;
        /// <summary>
        /// Bounds here are always centred on the sprite's origin, whatever its pivot, whereas Unity
        /// moves the centre with the pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
    }
    public class Texture : Object
    {
        public int width = 1, height = 1;
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Shader : Object { }
    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public void SetFloat(string name, float value) { props[name] = value; }
    }
    public class AudioClip : Object
    {
        public float length = 1f;
        public bool loaded = true;
        public bool UnloadAudioData() { loaded = false; return true; }
    }
    public class TextAsset : Object
    {
        public string text = "";
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public int sortingOrder;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }
    public class MeshRenderer : Renderer { }
    public class LineRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }
        public Bounds bounds { get { return WorldBounds(); } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            // Rotation is ignored here and the box is only scaled, whereas Unity's Collider.bounds
            // is the axis-aligned box that encloses the rotated collider.
            return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
        }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        /// <summary>
        /// The radius ignores the transform's scale here, whereas Unity scales it by the largest
        /// absolute axis of lossyScale.
        /// </summary>
        internal override Bounds WorldBounds() { return new Bounds(transform.TransformPoint(center), Vector3.one * radius * 2f); }
    }
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Contains(Vector3 p)
        {
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        }
        public bool Intersects(Bounds b)
        {
            return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        }
        public bool IntersectRay(Ray ray, out float distance)
        {
            float tmin = 0f, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = min[i], hi = max[i];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) { distance = 0; return false; }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) { distance = 0; return false; }
            }
            distance = tmin;
            return true;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static void Reset() { touching.Clear(); }

        static IEnumerable<Collider> Active()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.MaxValue); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Active())
            {
                // Every collider is tested here as its axis-aligned bounds box, and a ray that
                // starts inside one hits it at distance 0, whereas Unity tests each collider's
                // real shape and does not report a collider the ray starts inside.
                if (c.WorldBounds().IntersectRay(ray, out float d) && d <= best)
                {
                    best = d;
                    found = true;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return found;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out _, maxDistance);
        }

        // Trigger messages: OnTriggerEnter/OnTriggerExit when two colliders, one a trigger, begin or
        // end to overlap. Run once a frame by the host loop.
        internal static void UpdateTriggers()
        {
            var cols = Active().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // No Rigidbody is needed here, whereas Unity sends trigger messages only when
                    // at least one of the two colliders has a Rigidbody.
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if (!a.WorldBounds().Intersects(b.WorldBounds())) continue;
                    var pair = (a, b);
                    now.Add(pair);
                    if (!touching.Contains(pair)) { Send(a.gameObject, "OnTriggerEnter", b); Send(b.gameObject, "OnTriggerEnter", a); }
                }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToArray())
            {
                if (a) Send(a.gameObject, "OnTriggerExit", b);
                if (b) Send(b.gameObject, "OnTriggerExit", a);
            }
            touching.Clear();
            touching.UnionWith(now);
        }
        static void Send(GameObject go, string message, Collider other)
        {
            if (!go) return;
            foreach (var c in go.GetComponents<MonoBehaviour>())
                if (c.isActiveAndEnabled) c.CallMessage(message, other);
        }
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1f, mass = 1f, drag, angularDrag;
        public bool simulated = true, isKinematic;
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += mode == ForceMode2D.Impulse ? force / mass : force * Time.fixedDeltaTime / mass;
        }
        public void AddTorque(float torque) { angularVelocity += torque / mass; }
        /// <summary>
        /// The mode is ignored here, whereas in Unity ForceMode2D.Force scales the torque by the
        /// time step and Impulse does not, and both divide by the body's inertia rather than its
        /// mass.
        /// </summary>
        public void AddTorque(float torque, ForceMode2D mode) { AddTorque(torque); }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float depth;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
            }
        }

        // Half the view's height at the given distance in front of the camera.
        float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z), w = h * aspect;
            Transform t = transform;
            return t.position + t.right * ((v.x - 0.5f) * 2f * w) + t.up * ((v.y - 0.5f) * 2f * h) + t.forward * v.z;
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Transform t = transform;
            Vector3 d = p - t.position;
            float z = Vector3.Dot(d, t.forward);
            float h = HalfHeight(z), w = h * aspect;
            return new Vector3(Vector3.Dot(d, t.right) / (2f * w) + 0.5f, Vector3.Dot(d, t.up) / (2f * h) + 0.5f, z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
        public Ray ViewportPointToRay(Vector3 v)
        {
            if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
            Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
    }

    public struct AnimatorStateInfo
    {
        internal string stateTag;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsTag(string tag) { return stateTag == tag; }
    }

    /// <summary>Records what the code sets; the host sets the current state as the controller would.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public readonly List<string> triggers = new List<string>();
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        /// <summary>Stand-in only: the current state's name and tag, as the host sets them.</summary>
        public string currentStateName = "", currentStateTag = "";
        public float currentStateNormalizedTime;

        /// <summary>
        /// A trigger stays set here until ResetTrigger, whereas Unity's Animator clears it once a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); parameters[name] = true; }
        public void ResetTrigger(string name) { parameters[name] = false; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public void Play(string stateName) { currentStateName = stateName; }
        public void Play(string stateName, int layer) { Play(stateName); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); currentStateNormalizedTime = normalizedTime; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // Length is fixed at 1 here and the layer index is ignored, whereas Unity gives the
            // state's length in seconds for the layer asked for.
            return new AnimatorStateInfo { stateTag = currentStateTag, normalizedTime = currentStateNormalizedTime, length = 1f };
        }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake;
        float startedAt = -1f;
        public bool isPlaying
        {
            // Pitch is ignored here when deciding whether a clip has ended, whereas in Unity a
            // higher pitch ends the clip sooner.
            get { return startedAt >= 0f && (loop || clip == null || Time.realtimeSinceStartup - startedAt < clip.length); }
        }
        public void Play() { startedAt = Time.realtimeSinceStartup; }
        public void Stop() { startedAt = -1f; }
        /// <summary>
        /// Pause here is the same as Stop and keeps no position, whereas in Unity UnPause resumes
        /// from the point where playback was paused.
        /// </summary>
        public void Pause() { startedAt = -1f; }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShot = c; }
        /// <summary>Stand-in only: the clip of the last PlayOneShot.</summary>
        public AudioClip lastOneShot;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
            public float rateOverTime { get { return system.emissionRate; } set { system.emissionRate = value; } }
        }
        internal bool emissionEnabled = true;
        internal float emissionRate = 10f;
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
        public float startSpeed = 5f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void Clear() { }
    }
}
