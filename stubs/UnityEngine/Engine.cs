// A plain stand-in for the Unity engine, which no registry serves: only the members that the
// game's scripts call, plus Engine.Frame, SceneManager.AddScene and Input.Press for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal virtual bool Gone => false;

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Gone, bNull = b is null || b.Gone;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        // Clones the object with its children and components, field values copied.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // This stub casts the original to GameObject and ignores the rotation. Unity also
            // clones a component's object, returning the component, and applies the rotation.
            GameObject copy = Clone((GameObject)(Object)original, null);
            copy.transform.position = position;
            return (T)(Object)copy;
        }
        static GameObject Clone(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.angle = original.transform.angle;
            // The transform is always the first component, and the copy has its own.
            foreach (Component c in original.components.Skip(1))
            {
                copy.components.Add(c.CopyTo(copy));
            }
            foreach (Transform child in original.transform)
            {
                Clone(child.gameObject, copy.transform);
            }
            return copy;
        }

        // Takes an object and its children out of the scene.
        public static void Destroy(Object obj)
        {
            // Destruction here is immediate and works only on GameObjects. Unity's Destroy waits
            // until the current frame's updates end and can also remove a single component.
            var gameObject = (GameObject)obj;
            foreach (Transform child in gameObject.transform)
            {
                Destroy(child.gameObject);
            }
            gameObject.destroyed = true;
            gameObject.transform.SetParent(null);
            Engine.objects.Remove(gameObject);
        }

        public static T[] FindObjectsOfType<T>()
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
        public static T FindObjectOfType<T>()
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string name;
        internal bool destroyed;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal override bool Gone => destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }
        /// <summary>
        /// No OnEnable or OnDisable is called here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Finds an active object by name, or by a path such as "Canvas/Timer"; else null.
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            foreach (GameObject g in Engine.objects.Where(g => g.name == names[0] && g.activeInHierarchy))
            {
                Transform t = g.transform;
                for (int i = 1; i < names.Length && t != null; i++)
                {
                    t = t.Find(names[i]);
                }
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        internal override bool Gone => gameObject.destroyed;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
        internal virtual Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        // Turn about the z axis in degrees; the game only turns in 2D.
        internal float angle;
        readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        float WorldAngle => (parent is null ? 0 : parent.WorldAngle) + angle;
        Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180, cos = Math.Cos(r), sin = Math.Sin(r);
            return new Vector3((float)(v.x * cos - v.y * sin), (float)(v.x * sin + v.y * cos), v.z);
        }
        public Vector3 position
        {
            get { return parent is null ? localPosition : parent.position + parent.Turn(localPosition, parent.WorldAngle); }
            set { localPosition = parent is null ? value : parent.Turn(value - parent.position, -parent.WorldAngle); }
        }
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
        public void Rotate(float x, float y, float z)
        {
            // Only z turns here; Unity's Rotate also turns about x and y.
            angle += z;
        }
        public Transform Find(string childName)
        {
            return children.FirstOrDefault(c => c.name == childName);
        }
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started;
        internal bool Plays => enabled && !Gone && gameObject.activeInHierarchy;

        internal override Component CopyTo(GameObject owner)
        {
            var copy = (Behaviour)base.CopyTo(owner);
            copy.started = false;
            return copy;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Start and Update are private in the scripts, so the engine calls them by reflection.
        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        // Plays one frame: a scene asked for is loaded, then each enabled behaviour on an active
        // object gets Start once, then Update. Objects made during the frame play from the next.
        public static void Frame(float seconds)
        {
            // Only Start and Update are called here; Unity also calls Awake, OnEnable, LateUpdate
            // and its other event methods.
            SceneManagement.SceneManager.LoadPending();
            Time.time += seconds;
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours.Where(b => b.Plays && !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.Plays && b.started)
                {
                    b.Call("Update");
                }
            }
            Input.down.Clear();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        LeftArrow, RightArrow, UpArrow, DownArrow, Escape, R
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        // The key is down during the next frame only.
        public static void Press(KeyCode key)
        {
            down.Add(key);
        }
        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }
    }

    public static class Application
    {
        public static bool hasQuit { get; private set; }

        /// <summary>
        /// Quit only sets the flag that the host's loop reads, while Unity's player closes.
        /// </summary>
        public static void Quit()
        {
            hasQuit = true;
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Mathf
    {
        public static float Round(float f)
        {
            return MathF.Round(f);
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
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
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
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        /// <summary>
        /// All fields are zero here, while Unity's identity is (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static string pending;
        public static string activeScene { get; private set; }

        // The host registers each scene's builder, in build order.
        public static void AddScene(string name, Action build)
        {
            scenes.Add((name, build));
        }
        public static void LoadScene(string name)
        {
            pending = name;
        }
        public static void LoadScene(int buildIndex)
        {
            pending = scenes[buildIndex].name;
        }

        // Between frames: every object of the scene is destroyed, then the new scene is built.
        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            foreach (GameObject g in Engine.objects.ToArray())
            {
                Object.Destroy(g);
            }
            activeScene = pending;
            pending = null;
            scenes.First(s => s.name == activeScene).build();
        }
    }
}
