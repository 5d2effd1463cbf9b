// Stands in for the Unity engine (namespace UnityEngine): not Unity, a plain replacement with only
// the members that the scripts in src/ and the start in example/ call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        /// <summary>
        /// Drops trailing zeros and prints at most two decimals, so (100, -50, 0) prints as it
        /// reads. Unity's Vector3 prints a fixed number of decimals.
        /// </summary>
        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
    }

    // Keeps the Euler angles it was made from.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static float Atan(float f) => (float)Math.Atan(f);
    }

    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        static bool dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => dead(a) || dead(b) ? dead(a) && dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        // A prefab here is a recipe, so the copy's inner references and listeners point into the copy.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = original.recipe();
            copy.transform.SetParent(parent, false);
            return copy;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) => Engine.pending.Add(obj);

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.objects.SelectMany(g => g.GetComponents<T>()).ToArray();

        internal virtual void kill() => destroyed = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Func<GameObject> recipe;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            Engine.objects.Add(this);
        }

        // A prefab: an asset outside the scene that builds a fresh copy on each Instantiate.
        public GameObject(string name, Func<GameObject> recipe)
        {
            // The prefab gets no transform and is never added to Engine.objects, so it appears
            // neither in a scene nor in FindObjectsOfType. A Unity prefab asset has its own
            // Transform.
            this.name = name;
            this.recipe = recipe;
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => !destroyed;

        /// <summary>
        /// A tag no object uses gives null here, unlike Unity, which throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();
        public bool TryGetComponent<T>(out T component) where T : class => (component = GetComponent<T>()) != null;

        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

        // Takes its children and components with it.
        internal override void kill()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.kill();
            }
            foreach (Component component in components)
            {
                component.kill();
            }
            transform.parent?.children.Remove(transform);
            base.kill();
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) where T : class => gameObject.TryGetComponent(out component);
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() where T : class => gameObject.GetComponentInParent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    // Positions add up along the parents; no rotation or scale is passed on to children.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation;

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        // Refuses the transform itself or one of its descendants as parent.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (Transform t = p; t != null; t = t.parent)
            {
                if (t == this)
                {
                    return;
                }
            }
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        /// <summary>
        /// A root transform has no parent, so this throws NullReferenceException here. Unity moves
        /// a root among the scene's root objects.
        /// </summary>
        public void SetAsFirstSibling()
        {
            parent.children.Remove(this);
            parent.children.Insert(0, this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    // Orthographic, over a screen of pixelWidth x pixelHeight.
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public int pixelWidth = 800;
        public int pixelHeight = 600;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        float unitsPerPixel => 2 * orthographicSize / pixelHeight;

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            transform.position + new Vector3((p.x - pixelWidth / 2f) * unitsPerPixel, (p.y - pixelHeight / 2f) * unitsPerPixel, p.z);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x / unitsPerPixel + pixelWidth / 2f, d.y / unitsPerPixel + pixelHeight / 2f, d.z);
        }
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    // The state of this frame, set by the start and the tests; buttonDown and scrollWheel last one frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool buttonDown;
        public static bool buttonHeld;
        public static float scrollWheel;
        public static Touch[] touches = new Touch[0];

        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// Only button 0 exists here, and any other button reads false. Unity also reports the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
        public static bool GetMouseButton(int button) => button == 0 && buttonHeld;
        /// <summary>
        /// Any other axis name gives 0 here. Unity returns the configured axis value, or throws for
        /// a name not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scrollWheel : 0;
    }

    public static class Application
    {
        public static string persistentDataPath;
        // Read by the start's loop.
        public static bool quitRequested;

        /// <summary>
        /// Only sets the flag, and the process goes on until the start's loop sees it. A Unity
        /// player shuts down.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    // Kept as key<TAB>value lines in a file under persistentDataPath, so they outlive the program.
    public static class PlayerPrefs
    {
        static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> read() =>
            File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

        static void write(string key, string value)
        {
            Dictionary<string, string> prefs = read();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
        }

        public static string GetString(string key) => read().TryGetValue(key, out string value) ? value : "";
        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;
        public static void SetString(string key, string value) => write(key, value);
        public static void SetInt(string key, int value) => write(key, value.ToString());
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine(exception.GetType().Name + ": " + exception.Message);
    }

    public static class Resources
    {
        // Filled by the start: what Unity keeps under Assets/Resources.
        public static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => prefabs.TryGetValue(path, out Object asset) ? asset as T : null;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }

    /// <summary>
    /// AddComponent ignores this attribute here. Unity adds the required component along with the
    /// one that asks for it.
    /// </summary>
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    // The player loop: the start calls frame() once a frame.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pending = new List<Object>();

        // Start for new behaviours, Update for all, then the destroys and a pending scene load,
        // which gets its first frame at once.
        public static void frame()
        {
            // Only Start and Update are called. Awake, OnEnable, LateUpdate and OnDestroy, which
            // Unity's player loop also calls, never run here.
            for (int i = 0; i < behaviours.Count; i++)
            {
                if (!behaviours[i].started && behaviours[i] != null)
                {
                    behaviours[i].started = true;
                    call(behaviours[i], "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && behaviour != null)
                {
                    call(behaviour, "Update");
                }
            }
            pending.ForEach(o => o?.kill());
            pending.Clear();
            Input.buttonDown = false;
            Input.scrollWheel = 0;
            if (SceneManager.pending is int scene)
            {
                SceneManager.pending = null;
                objects.ToList().ForEach(g => g.kill());
                SceneManager.scenes[scene]();
                frame();
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        // Start and Update are found by name, private or not; an exception is logged and the frame goes on.
        static void call(MonoBehaviour behaviour, string method)
        {
            try
            {
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Filled by the start: build index -> what builds that scene.
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int? pending;

        // Takes effect at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
    }
}
