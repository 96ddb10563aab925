// A stand-in for the Unity engine, not the engine: the members that the scripts in src/ call, done
// as Unity does them, and Engine, through which the start does the host's part (frames, a new scene).
// There is no renderer, no gravity and no collision detection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Copies the object with its children and components. Public fields of the scripts and the
        /// engine's own fields are copied; a reference into the original points at the copy's part.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = Copy(original, null, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    {
                        if (t == typeof(MonoBehaviour)) continue;
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (!(f.IsPublic || t.Assembly == typeof(Object).Assembly)) continue;
                            object value = f.GetValue(from);
                            f.SetValue(pair.Value, value != null && map.TryGetValue(value, out object mapped) ? mapped : value);
                        }
                    }
                }
            }
            copy.SetActive(original.activeSelf);
            return copy;
        }

        static GameObject Copy(GameObject from, Transform parent, Dictionary<object, object> map)
        {
            var to = new GameObject(parent == null ? from.name + "(Clone)" : from.name) { tag = from.tag };
            to.SetActive(parent != null && from.activeSelf);
            to.transform.parent = parent;
            to.transform.local = from.transform.local;
            to.transform.angle = from.transform.angle;
            map[from] = to;
            map[from.transform] = to.transform;
            foreach (Component c in from.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                to.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in from.transform.children)
            {
                Copy(child.gameObject, to.transform, map);
            }
            return to;
        }
    }

    public class GameObject : Object
    {
        public string name;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        bool active = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy) b.Wake();
        }

        /// <summary>
        /// Waking calls Awake the first time and OnEnable each time; going out stops the coroutines
        /// of every script below.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Changed(!was);
        }

        void Changed(bool on)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                // Deactivation here stops coroutines but never calls OnDisable, unlike Unity,
                // which calls it on each enabled script that goes inactive.
                if (on) b.Wake(); else Engine.routines.RemoveAll(r => r.owner == b);
            }
            foreach (Transform child in transform.children.ToList())
            {
                if (child.gameObject.active) child.gameObject.Changed(on);
            }
        }

        /// <summary>Calls the named method on every script of the object, as the physics engine does for a contact.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A script without the method is silently skipped here, unlike Unity, whose
            // SendMessage by default logs an error when no receiver exists.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) b.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public T GetComponent<T>() => owner.GetComponent<T>();
    }

    /// <summary>Position and a rotation about z only; a child keeps its place relative to its parent.</summary>
    public class Transform : Component
    {
        internal Vector3 local;
        internal float angle;
        Transform up;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // Only the parent's position is added here; a parent's rotation does not turn its
            // children's positions, unlike Unity.
            get => up == null ? local : up.position + local;
            set => local = up == null ? value : value - up.position;
        }

        public Transform parent
        {
            get => up;
            set
            {
                Vector3 keep = position;
                up?.children.Remove(this);
                up = value;
                value?.children.Add(this);
                position = keep;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only the z angle is used here, unlike Unity, which rotates about all three axes.
        /// </summary>
        public void Rotate(Vector3 eulers) => angle += eulers.z;
        float worldAngle => angle + (up == null ? 0 : up.worldAngle);
        public Vector3 right => TransformDirection(new Vector3(1, 0, 0));

        public Vector3 TransformDirection(Vector3 direction)
        {
            double radians = worldAngle * Math.PI / 180;
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            return new Vector3(direction.x * cos - direction.y * sin, direction.x * sin + direction.y * cos, direction.z);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    /// <summary>Life-cycle methods and coroutines are found by name, whatever their access.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        MethodInfo Find(string name)
        {
            var key = (GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                methods[key] = m = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return m;
        }

        internal object Call(string name, object arg = null)
        {
            MethodInfo m = Find(name);
            return m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (enabled) Call("OnEnable");
        }

        /// <summary>Runs the named IEnumerator method at once up to its first yield.</summary>
        public void StartCoroutine(string methodName)
        {
            if (Find(methodName) == null) throw new MissingMethodException(GetType().Name, methodName);
            var r = new Engine.Routine { owner = this, body = (IEnumerator)Call(methodName) };
            Engine.routines.Add(r);
            Engine.Resume(r);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        /// <summary>Mass 1, applied over one fixed step of 0.02 s.</summary>
        public void AddForce(Vector2 force)
        {
            velocity = velocity + force * 0.02f;
        }
    }

    public class Collider2D : Component
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        /// <summary>Returns target itself once it is within maxDistanceDelta.</summary>
        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            Vector2 d = target - current;
            float distance = (float)Math.Sqrt(d.x * d.x + d.y * d.y);
            if (distance <= maxDistanceDelta || distance == 0) return target;
            return current + d * (maxDistanceDelta / distance);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        /// <summary>The frame's step times timeScale.</summary>
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        /// <summary>max is excluded.</summary>
        public static int Range(int min, int max) => source.Next(min, max);

        /// <summary>Both ends are included.</summary>
        public static float Range(float min, float max) => min + (float)(source.Next() / (double)(int.MaxValue - 1)) * (max - min);
    }

    public static class Mathf
    {
        public static float Round(float f) => (float)Math.Round(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Kept in PlayerPrefs.txt in the working directory, so that the values outlive the run.</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";

        static Dictionary<string, float> Load() => File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture))
            : new Dictionary<string, float>();

        public static float GetFloat(string key) => Load().TryGetValue(key, out float value) ? value : 0;

        public static void SetFloat(string key, float value)
        {
            Dictionary<string, float> all = Load();
            all[key] = value;
            File.WriteAllLines(file, all.Select(p => p.Key + "=" + p.Value.ToString("R", CultureInfo.InvariantCulture)));
        }

        public static void DeleteAll() => File.Delete(file);
    }

    /// <summary>
    /// The host's part: the scene's objects and the frame loop. In a frame, scripts that were active
    /// when it began get Start (once), FixedUpdate, Update and LateUpdate; coroutines resume after Update.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static double time;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double until;
        }

        /// <summary>A new, empty scene and a fresh clock, as when the game is started again.</summary>
        public static void NewScene()
        {
            objects.Clear();
            routines.Clear();
            time = 0;
            Time.timeScale = 1;
        }

        internal static void Resume(Routine r)
        {
            if (r.body.MoveNext())
            {
                r.until = time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
            }
            else
            {
                routines.Remove(r);
            }
        }

        public static void Frame(float step)
        {
            Time.deltaTime = step * Time.timeScale;
            time += Time.deltaTime;
            List<GameObject> live = objects.Where(o => o.activeInHierarchy).ToList();
            List<MonoBehaviour> scripts = live.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in scripts)
            {
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            if (Time.deltaTime > 0)
            {
                // FixedUpdate and the body moves run exactly once per frame over the frame's
                // deltaTime, unlike Unity, which runs them on a separate fixed step zero or more
                // times per frame.
                Each(scripts, "FixedUpdate");
                foreach (Rigidbody2D body in live.SelectMany(o => o.components.OfType<Rigidbody2D>()))
                {
                    if (body.gameObject.activeInHierarchy) body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                }
            }
            Each(scripts, "Update");
            foreach (Routine r in routines.ToList())
            {
                if (routines.Contains(r) && time >= r.until - 1e-6) Resume(r);
            }
            Each(scripts, "LateUpdate");
        }

        static void Each(List<MonoBehaviour> scripts, string name)
        {
            foreach (MonoBehaviour b in scripts)
            {
                if (b.started && b.isActiveAndEnabled) b.Call(name);
            }
        }
    }
}
