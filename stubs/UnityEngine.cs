// Stand-in for the Unity engine's core (UnityEngine): objects and their hierarchy, components, the
// frame loop with Start/Update and coroutines, and the assets of a bundle. Written from what the
// plug-in and its host call; it is not Unity's code and renders, simulates and plays nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // As in Unity, a destroyed object reads as null and as false.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? (bool)b && ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        internal Object CloneMembers() => (Object)MemberwiseClone();

        /// <summary>
        /// Unlike Unity, which destroys at the end of the frame and calls OnDisable and OnDestroy,
        /// this stub marks the object and detaches it at once and calls neither.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj) return;
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) Destroy(child.gameObject);
                foreach (var component in go.components) component.destroyed = true;
                go.transform.SetParent(null);
                EngineLoop.objects.Remove(go);
            }
            else if (obj is Component component) component.gameObject.components.Remove(component);
        }

        /// <summary>Copies the object with its children and components; references inside the copy
        /// point at the copy's own parts, and each copied component is awoken.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var clone = Copy(original, map, null);
            foreach (var copy in map.Values.OfType<Component>()) Remap(copy, map);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            // Awake runs here on copies of inactive objects too, and no OnEnable follows. Unity
            // awakes components only on active objects and then calls OnEnable.
            foreach (var copy in map.Values.OfType<Component>().ToList()) EngineLoop.Call(copy, "Awake");
            return clone;
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> map, Transform parent)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.SetActive(source.activeSelf);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)component.CloneMembers();
                if (copy is MonoBehaviour behaviour) behaviour.started = false;
                go.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform) Copy(child.gameObject, map, go.transform);
            return go;
        }

        private static void Remap(object target, Dictionary<Object, Object> map)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(target);
                    if (value is Object o && map.TryGetValue(o, out var mapped)) field.SetValue(target, mapped);
                    else if (value is IList list && !(value is string))
                    {
                        var copy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType(), list);
                        for (var i = 0; i < copy.Count; i++)
                            if (copy[i] is Object item && map.TryGetValue(item, out var mappedItem)) copy[i] = mappedItem;
                        field.SetValue(target, copy);
                    }
                }
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));

        /// <summary>Components of the type on active objects, in an array of that very type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = EngineLoop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(type.IsInstanceOfType).ToArray();
            var result = Array.CreateInstance(type, found.Length);
            found.CopyTo(result, 0);
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool isPrefab;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            EngineLoop.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;

        /// <summary>A prefab (an asset) and everything under it is outside the scene.</summary>
        public bool activeInHierarchy => activeSelf && !destroyed &&
            (transform.parent ? transform.parent.gameObject.activeInHierarchy : !isPrefab);

        /// <summary>
        /// Unlike Unity, switching an object on or off here calls no OnEnable or OnDisable, and the
        /// first activation calls no Awake.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            // Awake runs here even when the object is inactive, and no OnEnable follows. Unity
            // awakes only components on active objects and then calls OnEnable.
            if (!transform.root.gameObject.isPrefab) EngineLoop.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;

        /// <summary>
        /// Inactive children and their components are included here. Unity's
        /// GetComponentsInChildren without arguments skips inactive ones.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.Cast<Transform>().SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// A tag that was never defined gives an empty array in this stub. Unity throws for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineLoop.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get; private set; }
        public Transform root => parent ? parent.root : this;

        public Vector3 position
        {
            get => parent ? parent.position + parent.rotation * localPosition : localPosition;
            set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
        }

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var (worldPosition, worldRotation) = (position, rotation);
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) (position, rotation) = (worldPosition, worldRotation);
        }

        /// <summary>Finds a child by name or by a "a/b" path, inactive ones too.</summary>
        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
                if ((current = current.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return current;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine to its first yield now, then once a frame from the loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            if (coroutine.Step()) EngineLoop.routines.Add(coroutine);
            return coroutine;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unlike Unity, this stub builds the instance with new and calls no Awake or OnEnable on
        /// it.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        /// <summary>Advances to the next yield that waits; false once the routine is over. A yielded
        /// enumerator (a nested routine, WaitForSeconds, WaitUntil) runs until it ends.</summary>
        internal bool Step()
        {
            while (stack.Count > 0)
            {
                // A yielded Coroutine from StartCoroutine is not an IEnumerator, so here it waits
                // just one frame. Unity waits until that coroutine has ended.
                var top = stack.Peek();
                if (!top.MoveNext()) stack.Pop();
                else if (top.Current is IEnumerator nested) stack.Push(nested);
                else return true;
            }
            return false;
        }
    }

    public class WaitForSeconds : IEnumerator
    {
        private readonly float seconds;
        private double end = -1;
        public WaitForSeconds(float seconds) => this.seconds = seconds;

        public bool MoveNext()
        {
            if (end < 0) end = EngineLoop.clock + seconds;
            return EngineLoop.clock < end - 1e-6;
        }

        public object Current => null;
        public void Reset() { }
    }

    public class WaitUntil : IEnumerator
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public bool MoveNext() => !predicate();
        public object Current => null;
        public void Reset() { }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)EngineLoop.clock;
    }

    /// <summary>
    /// The stand-in engine's frame loop, which the host drives: each Frame advances the clock, runs
    /// Start once and then Update on active, enabled behaviours (private methods too, as Unity finds
    /// them) and steps the coroutines of active objects.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Coroutine> routines = new();
        internal static double clock;
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new();

        public static void Frame(float deltaTime = 0.02f)
        {
            Time.deltaTime = deltaTime;
            clock += deltaTime;
            var behaviours = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started && Runs(b)).ToList())
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.started && Runs(b)).ToList()) Call(behaviour, "Update");
            foreach (var routine in routines.ToList())
                if (!routine.owner || !routine.owner.gameObject.activeInHierarchy || !routine.Step()) routines.Remove(routine);
        }

        /// <summary>Runs frames of the given length for the given time.</summary>
        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            for (var end = clock + seconds - 1e-6; clock < end;) Frame(deltaTime);
        }

        /// <summary>Makes an object that is an asset (a prefab): it stays out of the scene, and its
        /// copies made with Instantiate are awoken.</summary>
        public static GameObject Prefab(string name) => new(name) { isPrefab = true };

        /// <summary>What physics reports when two colliders touch: OnTriggerEnter on each side.</summary>
        public static void Trigger(Collider a, Collider b)
        {
            foreach (var behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(behaviour, "OnTriggerEnter", b);
            foreach (var behaviour in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(behaviour, "OnTriggerEnter", a);
        }

        /// <summary>Destroys every object in the scene and its coroutines, as a new scene would;
        /// prefabs stay.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(g => !g.transform.parent && !g.isPrefab).ToList()) Object.Destroy(go);
            routines.Clear();
        }

        internal static void Call(Component target, string message, params object[] args)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static bool Runs(MonoBehaviour behaviour) => behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
    }

    /// <summary>A bundle file here is a list of asset names, one a line; each listed asset loads as
    /// a blank object of the asked type, named after the file.</summary>
    public class AssetBundle : Object
    {
        private HashSet<string> names;
        private readonly Dictionary<string, Object> loaded = new();

        public static AssetBundle LoadFromFile(string path) =>
            File.Exists(path) ? new AssetBundle { names = new HashSet<string>(File.ReadAllLines(path).Select(l => l.Trim())) } : null;

        public T LoadAsset<T>(string name) where T : Object
        {
            if (!names.Contains(name)) return null;
            if (!loaded.TryGetValue(name, out var asset))
            {
                asset = typeof(T) == typeof(GameObject) ? EngineLoop.Prefab("") : (Object)Activator.CreateInstance(typeof(T));
                asset.name = Path.GetFileNameWithoutExtension(name);
                loaded[name] = asset;
            }
            return (T)asset;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class HideInInspector : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
