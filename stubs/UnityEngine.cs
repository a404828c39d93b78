// Stand-in for the Unity engine: only the members GoodVibes' scripts and the start call.
// EngineLoop is not Unity's: it is how the start (example/) runs frames, as the engine would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Unlike Unity, which adds a (Clone) suffix, the copy keeps the original's name.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<object, object>();
            var copy = original.Copy(map);
            foreach (var component in map.Values.OfType<Component>())
                for (var type = component.GetType(); type != null; type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out var mapped))
                            field.SetValue(component, mapped);
            return copy;
        }

        /// <summary>
        /// Only a GameObject may be passed: a component throws InvalidCastException here, whereas
        /// Unity destroys the component. Removal happens at the end of Step, and unlike Unity no
        /// OnDisable or OnDestroy is sent.
        /// </summary>
        public static void Destroy(Object obj)
        {
            EngineLoop.destroyed.Add(((GameObject)obj).transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        internal bool started, live;
        internal List<Routine> routines = new List<Routine>();

        /// <summary>
        /// Returns void, whereas Unity returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator body)
        {
            var routine = new Routine { body = body };
            routines.Add(routine);
            routine.Step(this);
        }

        internal void Send(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    class Routine
    {
        public IEnumerator body;
        public object wait;
        public int frame;
        public float until;

        public void Step(MonoBehaviour owner)
        {
            if (!body.MoveNext()) { owner.routines.Remove(this); return; }
            wait = body.Current;
            frame = Time.frameCount;
            if (wait is WaitForSeconds seconds) until = Time.time + seconds.seconds;
        }
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class GameObject : Object
    {
        public Transform transform;
        public bool activeSelf = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            EngineLoop.roots.Add(transform);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// OnEnable and OnDisable are sent only once a frame has run, whereas Unity sends them
        /// during SetActive itself.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (Time.frameCount > 0) EngineLoop.Sync();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public static GameObject Find(string name) => EngineLoop.All().FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        internal GameObject Copy(Dictionary<object, object> map)
        {
            var copy = new GameObject(name) { activeSelf = activeSelf };
            map[this] = copy;
            foreach (var component in components)
            {
                var clone = component.Clone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour) { behaviour.started = behaviour.live = false; behaviour.routines = new List<Routine>(); }
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in transform.children.ToList())
                child.gameObject.Copy(map).transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Transform parent;
        /// <summary>
        /// Left at zero, whereas a new Unity Transform has a scale of one.
        /// </summary>
        public Vector3 localScale;
        internal List<Transform> children = new List<Transform>();

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            (parent == null ? EngineLoop.roots : parent.children).Remove(this);
            parent = newParent;
            (parent == null ? EngineLoop.roots : parent.children).Add(this);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public static class EngineLoop
    {
        public static List<Transform> roots = new List<Transform>();
        internal static List<Transform> destroyed = new List<Transform>();

        public static void Reset()
        {
            roots.Clear();
            destroyed.Clear();
            Time.time = 0;
            Time.frameCount = 0;
        }

        public static IEnumerable<GameObject> All() => roots.ToList().SelectMany(Tree);

        static IEnumerable<GameObject> Tree(Transform t) => new[] { t.gameObject }.Concat(t.children.ToList().SelectMany(Tree));

        static List<MonoBehaviour> Behaviours() => All().SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();

        internal static void Sync()
        {
            foreach (var b in Behaviours())
            {
                bool on = b.gameObject.activeInHierarchy;
                if (on == b.live) continue;
                b.live = on;
                b.Send(on ? "OnEnable" : "OnDisable");
            }
        }

        public static void Step(float deltaTime)
        {
            Time.time += deltaTime;
            Time.frameCount++;
            Sync();
            foreach (var b in Behaviours().Where(b => b.gameObject.activeInHierarchy && !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            var behaviours = Behaviours();
            foreach (var b in behaviours.Where(b => b.gameObject.activeInHierarchy)) b.Send("Update");
            Resume(behaviours, r => r.wait is WaitForSeconds ? Time.time >= r.until : r.wait == null && r.frame < Time.frameCount);
            var endOfFrame = behaviours.SelectMany(b => b.routines.Where(r => r.wait is WaitForEndOfFrame)).ToList();
            Resume(behaviours, endOfFrame.Contains);
            foreach (var t in destroyed)
                (t.parent == null ? roots : t.parent.children).Remove(t);
            destroyed.Clear();
        }

        static void Resume(List<MonoBehaviour> behaviours, Func<Routine, bool> ready)
        {
            foreach (var b in behaviours.Where(b => b.gameObject.activeInHierarchy))
                foreach (var r in b.routines.Where(ready).ToList())
                    r.Step(b);
        }
    }

    public static class Time
    {
        public static float time;
        public static int frameCount;
    }

    public enum KeyCode { None, Escape }
    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static Vector3 acceleration;
        public static Touch[] touches = new Touch[0];
        public static KeyCode keyDown;
        public static bool GetKeyDown(KeyCode key) => key == keyDown;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, so values are lost when the process ends; Unity saves them across
        /// runs.
        /// </summary>
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static string GetString(string key) => values.TryGetValue(key, out var value) ? value : "";
        public static void SetString(string key, string value) { values[key] = value; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float sqrMagnitude => x * x + y * y + z * z;
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public override string ToString() => FormattableString.Invariant($"({x}, {y}, {z}, {w})");
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Vector4 color = new Vector4(1, 1, 1, 1);
    }

    public class Image : Component
    {
        public Vector4 color = new Vector4(1, 1, 1, 1);
    }

    public class InputField : Component
    {
        public enum ContentType { Standard, Alphanumeric, IntegerNumber }

        public string text = "";
        public Text textComponent;
        public ContentType contentType;
        public int characterLimit;
    }
}
