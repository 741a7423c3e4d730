// Stand-in for the Unity engine (namespace UnityEngine): only the members that the scripts in src/ call,
// plus the player loop that the example drives. Nothing is drawn and no sound is played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static float Distance(Vector2 a, Vector2 b) => Vector3.Distance(a, b);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var distance = Distance(current, target);
            return distance <= maxDistanceDelta || distance == 0 ? target : current + (target - current) / distance * maxDistanceDelta;
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public Vector2 size;
        public Rect(float width, float height) { size = new Vector2(width, height); }
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Makes a bare GameObject with only the original's name and position, without its
        /// components or children, and casts it to T, so the result casts only to GameObject; Unity
        /// copies the whole object.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = new GameObject(original.name);
            copy.transform.position = position;
            return (T)(Object)copy;
        }

        /// <summary>
        /// A GameObject is taken away at once by hiding it, unparenting it and dropping it from
        /// All; anything else, such as a component, is left in place. Unity destroys at the end of
        /// the frame and removes components too.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.SetActive(false);
                go.transform.SetParent(null);
                GameObject.All.Remove(go);
            }
        }

        public static T FindObjectOfType<T>() where T : Component =>
            GameObject.All.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>A placeholder image: a name and a size.</summary>
    public class Sprite : Object
    {
        public Rect rect;
        public Sprite(string name, float width, float height) { this.name = name; rect = new Rect(width, height); }
    }

    /// <summary>A placeholder sound: only a name.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        private readonly List<Component> _components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public RectTransform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            All.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Awake is not called here when the object is active; it waits for Load or the next frame,
        /// whereas Unity calls it at once.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => _components.OfType<T>().FirstOrDefault();
        internal IEnumerable<Component> Components => _components;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public RectTransform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// World position is the sum of the local positions up the chain, ignoring the parents'
        /// scale and rotation that Unity applies.
        /// </summary>
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public void SetParent(Transform newParent)
        {
            var world = position;
            _parent?._children.Remove(this);
            _parent = newParent;
            _parent?._children.Add(this);
            position = world;
        }

        public Transform GetChild(int index) => _children[index];

        public void SetAsFirstSibling()
        {
            _parent._children.Remove(this);
            _parent._children.Insert(0, this);
        }

        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Canvas : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public void Play() { }
        public void Stop() { }
    }

    public class Coroutine
    {
        internal IEnumerator Routine;
        internal float ResumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken, Started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { Routine = routine };
            PlayerLoop.Resume(coroutine);
            return coroutine;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Debug
    {
        /// <summary>Unity's console log: standard error here, off the screen.</summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();
        public static void InitState(int seed) => _random = new System.Random(seed);
        /// <summary>As Unity's int form: min included, max excluded.</summary>
        public static int Range(int min, int max) => min < max ? _random.Next(min, max) : min;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Every frame lasts exactly Step seconds, unlike Unity's measured frame time.
        /// </summary>
        public static float deltaTime => PlayerLoop.Step;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        /// <summary>Set by the host for one frame.</summary>
        public static KeyCode Down, Up;
        public static bool GetKeyDown(KeyCode key) => Down == key;
        public static bool GetKeyUp(KeyCode key) => Up == key;
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        public static event Action quitting;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath => Environment.CurrentDirectory;
        public static void OpenURL(string url) => Console.WriteLine("Opened URL: " + url);

        public static void Quit()
        {
            // This only prints and raises quitting; the process keeps running, unlike a Unity
            // player, which closes.
            Console.WriteLine("Application quit");
            quitting?.Invoke();
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int height = 1080;
        public static int sleepTimeout;
    }

    /// <summary>
    /// The player loop on a simulated clock: Awake for every component, then Start, then each frame
    /// FixedUpdate and Update, never on an object that is not active in the hierarchy; then the coroutines that are due.
    /// </summary>
    public static class PlayerLoop
    {
        public const float Step = 0.02f;
        private static readonly List<Coroutine> Waiting = new List<Coroutine>();
        public static int Pending => Waiting.Count;

        private static IEnumerable<MonoBehaviour> Behaviours() =>
            GameObject.All.ToList().Where(go => go.activeInHierarchy).SelectMany(go => go.Components.OfType<MonoBehaviour>().ToList());

        private static void Send(MonoBehaviour behaviour, string message) =>
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);

        /// <summary>Loads the scene: an empty list for every list field that the scene left empty, then Awake for all, then Start.</summary>
        public static void Load()
        {
            foreach (var behaviour in GameObject.All.SelectMany(go => go.Components.OfType<MonoBehaviour>()))
                foreach (var field in behaviour.GetType().GetFields().Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(behaviour) == null))
                    field.SetValue(behaviour, Activator.CreateInstance(field.FieldType));
            foreach (var behaviour in Behaviours()) Wake(behaviour);
            foreach (var behaviour in Behaviours()) Begin(behaviour);
        }

        private static void Wake(MonoBehaviour behaviour)
        {
            if (behaviour.Awoken) return;
            behaviour.Awoken = true;
            Send(behaviour, "Awake");
        }

        private static void Begin(MonoBehaviour behaviour)
        {
            if (behaviour.Started || !behaviour.gameObject.activeInHierarchy) return;
            behaviour.Started = true;
            Send(behaviour, "Start");
        }

        /// <summary>One frame: FixedUpdate, Update, then the coroutines that are due; the keys set for it are then released.</summary>
        public static void Frame()
        {
            Time.time += Step;
            // FixedUpdate runs exactly once per frame here, whereas Unity may run it zero or
            // several times per frame by its fixed timestep.
            foreach (var message in new[] { "FixedUpdate", "Update" })
                foreach (var behaviour in Behaviours())
                {
                    if (!behaviour.gameObject.activeInHierarchy) continue;
                    Wake(behaviour);
                    Begin(behaviour);
                    Send(behaviour, message);
                }
            foreach (var coroutine in Waiting.Where(c => c.ResumeAt <= Time.time + Step / 2).ToList())
            {
                Waiting.Remove(coroutine);
                Resume(coroutine);
            }
            Input.Down = Input.Up = KeyCode.None;
        }

        internal static void Resume(Coroutine coroutine)
        {
            if (!coroutine.Routine.MoveNext()) return;
            coroutine.ResumeAt = Time.time + (coroutine.Routine.Current is WaitForSeconds wait ? wait.Seconds : 0);
            Waiting.Add(coroutine);
        }
    }
}
