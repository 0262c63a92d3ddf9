// Stand-in for the Unity engine (UnityEngine): objects, GameObjects with components, transforms
// with parents, Instantiate, the fixed-step loop, vectors and blank assets. Plain: it renders,
// simulates no physics and plays nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// In this stub only a null reference reads as false. In Unity a destroyed object also
        /// reads as false.
        /// </summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null);

        internal Object Clone() => (Object)MemberwiseClone();

        /// <summary>Gives an independent, live copy of the object and its children: references
        /// inside the copied hierarchy point into the copy, and its components wake up.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            // Here the copy keeps the original's name, where Unity appends "(Clone)".
            GameObject copy = original.CopyTree(map, null);
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(c, Remap(f.GetValue(c), map));
            Component[] all = map.Values.OfType<Component>().ToArray();
            foreach (Component c in all) c.Call("Awake");
            foreach (Component c in all) c.Call("Start");
            GameObject.live.Add(copy);
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (!(value is Array array)) return value;
            array = (Array)array.Clone();
            for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
            return array;
        }

        /// <summary>
        /// Here Destroy only takes the object off the list that Time.FixedStep walks, and does so
        /// at once. Unity destroys the object at the end of the frame, after which it reads as
        /// false.
        /// </summary>
        public static void Destroy(GameObject gameObject) => GameObject.live.Remove(gameObject);

        /// <summary>
        /// Here DestroyImmediate only unlists the component, which still reads as true, unlike in
        /// Unity.
        /// </summary>
        public static void DestroyImmediate(Component component) => component.gameObject.components.Remove(component);
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public int layer;
        public bool activeSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public GameObject gameObject => this;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            component.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Inactive children are included here. Unity's call without arguments skips inactive
        /// objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        /// <summary>
        /// In this stub only the flag changes, and FixedStep still runs the components of an
        /// inactive object. Unity does not run them.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        internal GameObject CopyTree(Dictionary<Object, Object> map, Transform parent)
        {
            var copy = (GameObject)Clone();
            map[this] = copy;
            copy.components = components.Select(c =>
            {
                var cc = (Component)c.Clone();
                cc.gameObject = copy;
                map[c] = cc;
                return cc;
            }).ToList();
            copy.transform = (Transform)map[transform];
            copy.transform.children = new List<Transform>();
            copy.transform.SetParent(parent);
            foreach (Transform child in transform.children) child.gameObject.CopyTree(map, copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        /// <summary>Runs one of the engine's message methods (Awake, Start, FixedUpdate), whatever
        /// its access.</summary>
        internal void Call(string message)
        {
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) { m.Invoke(this, null); return; }
            }
        }
    }

    public class Behaviour : Component { }
    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // Only parent offsets are summed here. Rotation and scale, which Unity applies, are
            // not modelled.
            get => parent ? parent.position + localPosition : localPosition;
            set => localPosition = parent ? value - parent.position : value;
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T));
    }

    public static class Time
    {
        /// <summary>
        /// Starts at 1/60 s here. Unity's default fixed timestep is 0.02 s.
        /// </summary>
        public static float fixedDeltaTime = 1f / 60f;
        public static float fixedTime;

        /// <summary>Stand-in for the engine's loop: advances the world one fixed step, running
        /// FixedUpdate on every component of the live (instantiated) objects.</summary>
        public static void FixedStep()
        {
            fixedTime += fixedDeltaTime;
            foreach (GameObject go in GameObject.live.ToArray())
                foreach (Component c in go.GetComponentsInChildren<Component>())
                    c.Call("FixedUpdate");
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public float magnitude => (float)Math.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 1E-05f ? this / magnitude : zero;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1E-05f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color yellow => new Color(1f, 0.92f, 0.016f);
        public static Color red => new Color(1f, 0f, 0f);
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Max(0f, Math.Min(1f, t));
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Texture : Object { }
    public class Sprite : Object { }
    public class Material : Object { }
    public class Mesh : Object { }
    public class Renderer : Component { }
    public class Animator : Behaviour { }

    /// <summary>Stand-in for an asset bundle: the file lists, one a line, the names of the blank
    /// assets it holds. A name it does not hold loads as null.</summary>
    public class AssetBundle : Object
    {
        private HashSet<string> assetNames;

        public static AssetBundle LoadFromFile(string path) =>
            new AssetBundle { name = Path.GetFileName(path), assetNames = new HashSet<string>(File.ReadAllLines(path).Select(l => l.Trim())) };

        public T LoadAsset<T>(string name) where T : Object => assetNames.Contains(name) ? Blank<T>(name) : null;

        /// <summary>A blank asset of the type, named.</summary>
        internal static T Blank<T>(string name) where T : Object
        {
            T asset = typeof(T) == typeof(GameObject) ? (T)(Object)new GameObject() : (T)Activator.CreateInstance(typeof(T));
            asset.name = name;
            return asset;
        }
    }
}
