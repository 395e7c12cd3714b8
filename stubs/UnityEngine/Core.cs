// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform, MonoBehaviour)
// and, in Engine, the host's part: scenes, frames, lifecycle messages and device input. Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name { get; set; }
        [NonSerialized] internal bool destroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);

        public static void DontDestroyOnLoad(Object target) => Engine.kept.Add(target as GameObject ?? ((Component)target).gameObject);

        /// <summary>A deep copy: references into the original's tree point into the copy's.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, parent, map);
            copy.name = original.name + "(Clone)";
            foreach (var (from, to) in map.Where(p => p.Key is Component))
                for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField)) || type.Assembly == typeof(Object).Assembly)
                            && !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                        {
                            object value = field.GetValue(from);
                            field.SetValue(to, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                        }
            if (copy.activeInHierarchy) Engine.Wake(copy);
            return copy;
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { active = source.activeSelf };
            copy.transform.SetParent(parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType());
                clone.owner = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform) Copy(child.gameObject, copy.transform, map);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { owner = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (activeInHierarchy && !was) Engine.Wake(this);
            if (was && !activeInHierarchy)
                foreach (MonoBehaviour behaviour in Engine.Tree(this).SelectMany(go => go.GetComponents<MonoBehaviour>()).ToList()) Engine.Disable(behaviour);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { owner = this };
            components.Add(component);
            if (activeInHierarchy) Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>Self first, then the active children, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            T found = activeInHierarchy ? GetComponent<T>() : default;
            foreach (Transform child in transform)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] private Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new();
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 right => rotation * new Vector3(1, 0, 0);
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Transform parent => parentTransform;

        public void SetParent(Transform newParent)
        {
            if (parentTransform == null) Engine.roots.Remove(gameObject); else parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent == null) Engine.roots.Add(gameObject); else newParent.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, live, started;
    }

    /// <summary>The host's part of the engine: scene registry, frames, device input. Not a Unity class.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new();
        internal static readonly HashSet<GameObject> kept = new();
        internal static readonly Dictionary<string, Action> scenes = new();
        internal static readonly HashSet<KeyCode> keys = new();
        internal static readonly List<InputAction> actions = new();
        private static bool building;

        public static IReadOnlyList<GameObject> Roots => roots.ToList();
        public static bool HasQuit { get; internal set; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Start for behaviours not yet started, then Update for all; then input is cleared.</summary>
        public static void RunFrame()
        {
            List<MonoBehaviour> pending;
            while ((pending = Live().Where(b => !b.started).ToList()).Count > 0)
                foreach (MonoBehaviour behaviour in pending.Where(b => IsLive(b) && !b.started))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            foreach (MonoBehaviour behaviour in Live().ToList().Where(IsLive)) Send(behaviour, "Update");
            keys.Clear();
            actions.ForEach(a => a.triggered = false);
        }

        public static void PressKey(KeyCode key) => keys.Add(key);

        /// <summary>Performs every enabled input action of that name, with the value it reads.</summary>
        public static void Perform(string action, object value = null) => actions.Where(a => a.name == action).ToList().ForEach(a => a.Perform(value));

        public static void Release(string action) => actions.Where(a => a.name == action).ToList().ForEach(a => a.Cancel());

        /// <summary>Destroys every object, kept ones too, as leaving play mode does.</summary>
        public static void Reset()
        {
            roots.ToList().ForEach(Destroy);
            keys.Clear();
            HasQuit = false;
        }

        /// <summary>Destroys the roots not kept, builds the scene, then wakes it, as Unity deserializes before Awake.</summary>
        internal static void LoadScene(string name)
        {
            roots.Where(r => !kept.Contains(r)).ToList().ForEach(Destroy);
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            roots.ToList().ForEach(Wake);
        }

        internal static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        private static IEnumerable<MonoBehaviour> Live() => roots.ToList().SelectMany(Tree).SelectMany(go => go.GetComponents<MonoBehaviour>()).Where(IsLive);

        private static bool IsLive(MonoBehaviour behaviour) => behaviour.live && behaviour.enabled && !behaviour.destroyed;

        /// <summary>Awake, then OnEnable, for each behaviour of the active part of the tree.</summary>
        internal static void Wake(GameObject root)
        {
            if (building) return;
            foreach (GameObject go in Tree(root))
                foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
                {
                    if (!behaviour.awoken && go.activeInHierarchy) { behaviour.awoken = true; Send(behaviour, "Awake"); }
                    if (!behaviour.live && go.activeInHierarchy && !behaviour.destroyed) { behaviour.live = true; Send(behaviour, "OnEnable"); }
                }
        }

        internal static void Disable(MonoBehaviour behaviour)
        {
            if (behaviour.live) { behaviour.live = false; Send(behaviour, "OnDisable"); }
        }

        internal static void Destroy(GameObject root)
        {
            if (root.destroyed) return;
            foreach (GameObject go in Tree(root).ToList())
            {
                foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
                {
                    Disable(behaviour);
                    if (behaviour.awoken) Send(behaviour, "OnDestroy");
                }
                go.components.ForEach(c => c.destroyed = true);
                go.destroyed = true;
            }
            if (root.transform.parent == null) roots.Remove(root); else root.transform.parent.children.Remove(root.transform);
            kept.Remove(root);
        }

        /// <summary>Calls a lifecycle message by name; an exception is logged and play goes on, as in Unity.</summary>
        private static void Send(MonoBehaviour behaviour, string message)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method == null) continue;
                try { method.Invoke(behaviour, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return;
            }
        }
    }
}
