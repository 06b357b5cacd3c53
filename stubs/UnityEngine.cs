// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI). It is not the engine: it holds only the
// members that PlayerRotation, its classes and the start call, and does that work plainly so that the
// script runs as it would in a scene. Engine is the loop that the start drives in the engine's place.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // A turn about x (pitch) and then about y (yaw), without roll, that makes forward point along the
        // given direction.
        public static Quaternion LookRotation(Vector3 forward)
        {
            double yaw = Math.Atan2(forward.x, forward.z) / 2;
            double pitch = -Math.Atan2(forward.y, Math.Sqrt(forward.x * forward.x + forward.z * forward.z)) / 2;
            float sy = (float)Math.Sin(yaw), cy = (float)Math.Cos(yaw), sx = (float)Math.Sin(pitch), cx = (float)Math.Cos(pitch);
            return new Quaternion(cy * sx, sy * cx, -sy * sx, cy * cx);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        public override string ToString() => $"({x:0}, {y:0}, {width:0}, {height:0})";
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public enum KeyCode { Escape }
    public enum ScaleMode { StretchToFill }
    public enum AndroidActivityIndicatorStyle { Large }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // As in the engine, an object tests as false once it is destroyed.
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        /// <summary>
        /// The original is cast to GameObject, so instantiating a component throws
        /// InvalidCastException here, unlike Unity, which clones the component's whole object.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = (GameObject)original;
            var clone = new GameObject(source.name + "(Clone)") { tag = source.tag, activeSelf = source.activeSelf };
            clone.components.Clear();
            foreach (var component in source.components)
                clone.Attach(component.Copy());
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Log("made " + clone.name);
            return clone;
        }

        /// <summary>
        /// Only the given object is marked destroyed and removed from the scene. Its components
        /// still test true afterwards, unlike Unity, where destroying a GameObject also destroys
        /// its components.
        /// </summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (obj != null) Engine.destroys.Add((obj, Time.time + t));
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public Transform transform => GetComponent<Transform>();
        public GameObject gameObject => this;
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.activeSelf && g.name == name);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            // What the engine's serializer does for a new component: public styles are never null.
            foreach (var field in typeof(T).GetFields())
                if (field.FieldType == typeof(GUIStyle) && field.GetValue(component) == null)
                    field.SetValue(component, new GUIStyle { name = field.Name });
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
        /// <summary>
        /// Writes straight to standard output rather than to Engine.log, unlike Unity's print,
        /// which goes through Debug.Log.
        /// </summary>
        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => Engine.scene.Where(g => g.activeSelf && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        // Only the centre of the view is asked for: the ray goes from the camera along where it faces.
        public Ray ViewportPointToRay(Vector3 position) => new Ray(transform.position, transform.rotation * Vector3.forward);
    }

    public class CharacterController : Component { }

    // A box of the given size around the object's position.
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public Vector3 force;
        /// <summary>
        /// The force only adds up in the field and nothing is simulated, so a body never moves,
        /// unlike Unity.
        /// </summary>
        public void AddForce(Vector3 force) => this.force += force;
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, float> clips = new Dictionary<string, float>();
        float end = float.MinValue;

        public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip.length;
        public bool isPlaying => Time.time < end;

        public void Play(string animation)
        {
            if (!clips.TryGetValue(animation, out var length)) return;
            end = Time.time + length;
            Engine.Log(name + " plays " + animation);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Only logs the clip's name and plays nothing, unlike Unity, which plays the clip at that
        /// position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Engine.Log("sound " + clip.name);
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class GUIText : Behaviour { }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public string name;
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
        public int fontSize;
        public float fixedWidth, fixedHeight;
    }

    public class GUISkin : Object
    {
        public GUIStyle[] customStyles;
        public GUIStyle horizontalSlider = new GUIStyle(), horizontalSliderThumb = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin;
        // The frame's tap, in GUI points with the origin at the top left.
        public static Vector2? click;
        public static readonly List<(string kind, Rect rect, string what)> drawn = new List<(string, Rect, string)>();

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill) => drawn.Add(("texture", position, image.name));
        public static void Label(Rect position, string text, GUIStyle style) => drawn.Add(("label", position, text));

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            drawn.Add(("button", position, style.name));
            // Returns true whenever this frame's tap lies inside the rect, with no press and
            // release. If buttons overlap, every one that contains the tap reports a press.
            return click is Vector2 point && position.Contains(point);
        }
    }

    public static class Screen
    {
        public static int width, height;
    }

    public static class Time
    {
        public static float time;
    }

    public static class Input
    {
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly List<KeyCode> keysDown = new List<KeyCode>();
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Physics
    {
        // The nearest box of an active object that the ray enters, not counting one that it starts in.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            foreach (var g in Engine.scene)
            {
                var collider = g.GetComponent<Collider>();
                if (!g.activeSelf || collider == null) continue;
                Vector3 min = g.transform.position - collider.size * .5f, max = g.transform.position + collider.size * .5f;
                float near = float.MinValue, far = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float t1 = (min[i] - ray.origin[i]) / ray.direction[i], t2 = (max[i] - ray.origin[i]) / ray.direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near < 0 || near > far || near >= nearest) continue;
                nearest = near;
                hitInfo = new RaycastHit { collider = collider, point = ray.origin + ray.direction * near };
            }
            return hitInfo.collider != null;
        }
    }

    public static class Resources
    {
        // The game's textures are PNG files in Resources beside the build; a PNG keeps its width and
        // height big-endian at bytes 16 and 20.
        public static Object Load(string path, Type systemTypeInstance = null)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file)) return null;
            var png = File.ReadAllBytes(file);
            return new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))) { name = path };
        }
    }

    public static class PlayerPrefs
    {
        public static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static string GetString(string key) => values.GetValueOrDefault(key) as string ?? "";
        public static void SetString(string key, string value) => values[key] = value;
        public static void SetInt(string key, int value) => values[key] = value;
        /// <summary>
        /// Writes nothing, unlike Unity, which saves the preferences to disk. The values live only
        /// in the dictionary and are cleared by Engine.Reset.
        /// </summary>
        public static void Save() { }
    }

    public static class Application
    {
        public static int loadedLevel;

        public static void LoadLevel(int index)
        {
            // Only records and logs the index; no scene is loaded, unlike Unity.
            loadedLevel = index;
            Engine.Log("load level " + index);
        }
    }

    public static class Handheld
    {
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        /// <summary>
        /// Shows nothing and only logs, and the style call above ignores its argument.
        /// </summary>
        public static void StartActivityIndicator() => Engine.Log("activity indicator");
    }

    /// <summary>
    /// The engine's own loop, which the start drives: the scene, what happened in the frame, the
    /// coroutines waiting to resume and the destroys waiting for their delay.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> scene = new List<GameObject>();
        public static readonly List<string> log = new List<string>();
        static readonly List<(IEnumerator routine, float due, int frame)> coroutines = new List<(IEnumerator, float, int)>();
        internal static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static int frame;

        public static void Log(string line) => log.Add(line);

        public static void Reset()
        {
            scene.Clear();
            log.Clear();
            coroutines.Clear();
            destroys.Clear();
            PlayerPrefs.values.Clear();
            GUI.drawn.Clear();
            Time.time = 0;
        }

        // Runs a coroutine to its next yield; it resumes on a later frame once its wait has passed.
        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), frame));
        }

        // The end of a frame: due coroutines resume, then due destroys remove their objects.
        public static void EndFrame()
        {
            foreach (var c in coroutines.ToList())
                if (c.frame < frame && c.due <= Time.time)
                {
                    coroutines.Remove(c);
                    Resume(c.routine);
                }
            foreach (var d in destroys.ToList())
                if (d.due <= Time.time)
                {
                    destroys.Remove(d);
                    if (d.obj.destroyed) continue;
                    d.obj.destroyed = true;
                    scene.Remove(d.obj as GameObject);
                    Log("destroyed " + d.obj.name);
                }
            frame++;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour { }
}
