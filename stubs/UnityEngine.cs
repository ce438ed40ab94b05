// Stand-in for the Unity engine, which is not on these machines: only the members that src/ calls,
// with Unity's meaning where the scripts rely on it. Engine.Frame is the host's frame call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

    public static class Time { public static float deltaTime, time; }

    public class WaitForSeconds { public readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

    /// <summary>The host's side: the scene's root objects, running coroutines and the frame call.</summary>
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<(IEnumerator routine, float resumeAt)> coroutines = new List<(IEnumerator, float)>();

        public static void Clear() { roots.Clear(); coroutines.Clear(); Time.time = 0; }

        internal static IEnumerable<GameObject> Active(IEnumerable<GameObject> objects) =>
            objects.Where(o => o.activeSelf).SelectMany(o => Active(o.transform.children.Select(c => c.gameObject)).Prepend(o));

        internal static IEnumerable<MonoBehaviour> Behaviours() =>
            Active(roots).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (GameObject root in roots.ToList()) root.Refresh();
            foreach (MonoBehaviour m in Behaviours().Where(m => !m.started))
                if (m.gameObject.activeInHierarchy) { m.started = true; m.Call("Start"); }
            foreach (MonoBehaviour m in Behaviours().Where(m => m.started))
                if (m.gameObject.activeInHierarchy) m.Call("Update");
            foreach (var c in coroutines.Where(c => Time.time >= c.resumeAt).ToList())
            {
                coroutines.Remove(c);
                Resume(c.routine);
            }
        }

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Unity's Object also converts to false once destroyed; here only a null reference is
        /// false.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null;

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = original.Copy(null);
            copy.name = original.name + "(Clone)";
            copy.Refresh();
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Component =>
            Engine.Active(Engine.roots).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
            Refresh();
        }

        /// <summary>Awake (once) and OnEnable for each behaviour that has become active in the hierarchy.</summary>
        internal void Refresh()
        {
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
            {
                if (m.enabledInHierarchy == activeInHierarchy) continue;
                m.enabledInHierarchy = activeInHierarchy;
                if (!m.enabledInHierarchy) continue;
                if (!m.awake) { m.awake = true; m.Call("Awake"); }
                m.Call("OnEnable");
            }
            foreach (Transform child in transform.children.ToList()) child.gameObject.Refresh();
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList()) m.Call(methodName, value);
        }

        public static GameObject Find(string path)
        {
            GameObject found = null;
            foreach (string part in path.Split('/'))
            {
                IEnumerable<GameObject> candidates = found == null ? Engine.roots : found.transform.children.Select(c => c.gameObject);
                found = candidates.FirstOrDefault(o => o.activeSelf && o.name == part);
                if (found == null) return null;
            }
            return found;
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components.Skip(1)) copy.components.Add(c.Copy(copy));
            if (parent != null) copy.transform.Attach(parent);
            foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component Copy(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started, enabledInHierarchy;

        internal void Call(string methodName, params object[] args) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);

        internal override Component Copy(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy(owner);
            copy.awake = copy.started = copy.enabledInHierarchy = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition, localEulerAngles, localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // Only adds the parent's position; unlike Unity, the parent's rotation and scale are
            // ignored.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// worldPositionStays is ignored and localPosition is kept, as Unity does only for false;
        /// with true Unity would keep the world position instead.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Attach(newParent);
            gameObject.Refresh();
        }

        internal void Attach(Transform newParent)
        {
            if (parent == null) Engine.roots.Remove(gameObject); else parent.children.Remove(this);
            parent = newParent;
            if (parent == null) Engine.roots.Add(gameObject); else parent.children.Add(this);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

        public static Vector3 Normalize(Vector3 v)
        {
            float length = MathF.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            return length > 1e-5f ? v * (1 / length) : default;
        }

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);

        public static Color HSVToRGB(float H, float S, float V)
        {
            float Channel(float n)
            {
                float k = (n + H * 6) % 6;
                return V - V * S * Math.Clamp(Math.Min(k, 4 - k), 0, 1);
            }
            return new Color(Channel(5), Channel(3), Channel(1));
        }
    }

    /// <summary>
    /// No overlaps are detected; OnTriggerEnter and OnTriggerStay arrive only by SendMessage, where
    /// Unity's physics sends them itself.
    /// </summary>
    public class Collider : Component { }
    /// <summary>
    /// Velocity is only stored and never moves the Transform, unlike a Unity body under physics.
    /// </summary>
    public class Rigidbody : Component { public Vector3 velocity; }
    public class Sprite : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"sound: {clip.name}");
    }

    public class ParticleSystem : Component
    {
        public void Play() => Console.WriteLine($"particles at {transform.position}");
    }

    /// <summary>Kept in memory; Save writes them to PlayerPrefs.txt in the working folder, read at the next start.</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static readonly Dictionary<string, string> values = File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key) => values.TryGetValue(key, out string v) ? int.Parse(v) : 0;
        public static void SetInt(string key, int value) => values[key] = value.ToString();
        public static string GetString(string key) => values.TryGetValue(key, out string v) ? v : "";
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
        public static void Save() => File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction call in listeners.ToList()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text = ""; public Color color = Color.white; }
    public class Image : Component { public Sprite sprite; }

    public class Button : Component
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();

        internal override Component Copy(GameObject owner)
        {
            Button copy = (Button)base.Copy(owner);
            copy.onClick = new Events.UnityEvent();
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Only prints the name; Unity would unload this scene and load that one.
        /// </summary>
        public static void LoadScene(string sceneName) => Console.WriteLine($"load scene: {sceneName}");
    }
}
