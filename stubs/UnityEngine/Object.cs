// Stand-in of the Unity engine, not Unity itself: objects, components and their lifecycle
// (Awake, OnEnable, Start, Update, OnDisable, coroutines), run by the Engine class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o) => o is null || o.destroyed;

        /// <summary>Unity's rule: a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b) =>
            IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void DontDestroyOnLoad(Object target) =>
            ((target as Component)?.gameObject ?? (GameObject)target).keep = true;

        public static void Destroy(GameObject obj)
        {
            // The object is removed from its parent and marked destroyed at once, unlike Unity,
            // which destroys at the end of the frame. This stub takes only GameObjects, whereas
            // Unity's Destroy also takes components.
            obj.transform.Siblings.Remove(obj.transform);
            obj.Kill();
        }

        /// <summary>
        /// Clones the whole hierarchy and copies the fields Unity would serialize; references
        /// inside the original point at their clones. Event listeners are not copied.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var wasBuilding = Engine.building;
            Engine.building = true;
            var root = Clone((original as Component)?.gameObject ?? (GameObject)(Object)original, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            Engine.building = wasBuilding;
            root.Sync();
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            // The clone keeps the original's name, unlike Unity, which appends "(Clone)".
            var clone = new GameObject(source.name) { activeSelf = source.activeSelf };
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var c in source.components.Skip(1))
            {
                var copy = clone.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                Clone(child.gameObject, map).transform.SetParent(clone.transform);
            }
            return clone;
        }

        static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            // Only public fields are copied, unlike Unity, which also serializes private fields
            // marked SerializeField and List fields.
            foreach (var field in source.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
                if (!(type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))) continue;
                object value = field.GetValue(source);
                if (value is Array array)
                {
                    var copy = Array.CreateInstance(type, array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(Map(array.GetValue(i), map), i);
                    value = copy;
                }
                field.SetValue(target, Map(value, map));
            }
        }

        static object Map(object value, Dictionary<Object, Object> map) =>
            value is Object o && map.TryGetValue(o, out var clone) ? clone : value;
    }
#pragma warning restore CS0660, CS0661

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, whereas a new GameObject in Unity gets a
            // plain Transform.
            transform = Attach(new RectTransform());
            Engine.roots.Add(transform);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        /// <summary>Sees active objects only.</summary>
        public static GameObject Find(string name) => Engine.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Sync();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = Attach(new T());
            Sync();
            return component;
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>Brings every behaviour below this object in step with its active state.</summary>
        internal void Sync()
        {
            if (Engine.building || destroyed) return;
            foreach (var behaviour in GetComponents<Behaviour>()) behaviour.Sync();
            foreach (var child in transform.children.ToArray()) child.gameObject.Sync();
        }

        internal void Kill()
        {
            SetActive(false);
            foreach (var c in components) c.destroyed = true;
            destroyed = true;
            foreach (var child in transform.children.ToArray()) child.gameObject.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        internal List<Transform> Siblings => parent?.children ?? Engine.roots;

        /// <summary>Positions are not nested, so worldPositionStays changes nothing here.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Siblings.Remove(this);
            parent = newParent;
            Siblings.Add(this);
            gameObject.Sync();
        }

        public void SetAsFirstSibling()
        {
            Siblings.Remove(this);
            Siblings.Insert(0, this);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta;

        public void SetSizeWithCurrentAnchors(Axis axis, float size) =>
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true, awoken, isLive, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                Sync();
            }
        }

        /// <summary>Awake once on first activation, then OnEnable or OnDisable as the state changes.</summary>
        internal void Sync()
        {
            if (Engine.building || destroyed) return;
            if (gameObject.activeInHierarchy && !awoken)
            {
                awoken = true;
                Send("Awake");
            }
            bool live = gameObject.activeInHierarchy && isEnabled;
            if (live != isLive)
            {
                isLive = live;
                Send(live ? "OnEnable" : "OnDisable");
            }
        }

        /// <summary>Calls a message method, public or private, found by name.</summary>
        internal void Send(string message, params object[] args)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || method.GetParameters().Length != args.Length) return;
            try
            {
                method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            if (coroutine.Step()) Engine.coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeTime;

        /// <summary>Runs to the next yield; false once the routine has ended.</summary>
        internal bool Step()
        {
            if (!routine.MoveNext()) return false;
            resumeTime = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f);
            return true;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    /// <summary>There is no art: a sprite is a blank placeholder named after its path.</summary>
    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
    }
}
