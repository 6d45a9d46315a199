// Stand-in for the Unity engine: objects, GameObjects, transforms and behaviours with their
// lifecycle (Awake, OnEnable, Start, Update, OnDisable), coroutines, Invoke and SendMessage. Not the
// engine itself: the part of it that the game's scripts call, doing that work for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get => _name; set => _name = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override string ToString() => name;

        /// <summary>
        /// Takes effect at once, where Unity destroys objects at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }

        /// <summary>Keeps the root of the object's hierarchy across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.kept = true;
        }

        public static Object FindObjectOfType(Type type) => FindAll(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T)).Cast<T>().ToArray();

        static IEnumerable<Object> FindAll(Type type) => GameObject.all.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToList();
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;
        /// <summary>
        /// Any string is taken, where Unity throws when a tag is not defined in its tag list.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "GameObject", params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            all.Add(this);
            foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(type);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                behaviour.addedFrame = Time.frameCount;
                MonoBehaviour.all.Add(behaviour);
                if (activeInHierarchy) behaviour.Activate();
            }
            return component;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.ToList().SelectMany(t => t.gameObject.Tree()));

        IEnumerable<MonoBehaviour> Behaviours() => Tree().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        public void SetActive(bool value)
        {
            if (active == value) return;
            var behaviours = Behaviours().Select(b => (b, b.gameObject.activeInHierarchy)).ToList();
            active = value;
            foreach (var (behaviour, wasActive) in behaviours)
            {
                if (behaviour.destroyed || behaviour.gameObject.activeInHierarchy == wasActive) continue;
                if (wasActive) behaviour.Deactivate();
                else behaviour.Activate();
            }
        }

        /// <summary>Calls the named method of every behaviour on this object; a method that returns
        /// an IEnumerator is started as a coroutine, as an action list's call does.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = MonoBehaviour.Find(behaviour.GetType(), methodName, value == null ? 0 : 1);
                if (method == null || behaviour.destroyed) continue;
                received = true;
                object[] args = value == null ? null : new[] { Convert.ChangeType(value, method.GetParameters()[0].ParameterType) };
                if (method.Invoke(behaviour, args) is IEnumerator routine) behaviour.StartCoroutine(routine);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        internal void RemoveComponent(Component component)
        {
            if (component is MonoBehaviour behaviour && activeInHierarchy) behaviour.Deactivate();
            component.destroyed = true;
            components.Remove(component);
            MonoBehaviour.all.Remove(component as MonoBehaviour);
        }

        internal void DestroyTree()
        {
            foreach (GameObject go in Tree().ToList())
            {
                if (go.activeInHierarchy) foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) b.Deactivate();
                foreach (Component c in go.components) { c.destroyed = true; MonoBehaviour.all.Remove(c as MonoBehaviour); }
                go.destroyed = true;
                all.Remove(go);
            }
            transform.SetParent(null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;

        /// <summary>
        /// Keeps localPosition, so the world position moves with the new parent, where Unity's
        /// SetParent(parent) keeps the world position by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
        }

        public Vector3 position
        {
            // Adds parent positions only and ignores the parents' localRotation and localScale,
            // unlike Unity, which applies the whole parent transform.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour b && b.awoken && gameObject.activeInHierarchy) b.Call(value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal bool awoken, started;
        internal int addedFrame;

        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = found;
        }

        /// <summary>Calls an engine message such as Update; an exception is logged, as the engine does.</summary>
        internal object Call(string name, params object[] args)
        {
            MethodInfo method = Find(GetType(), name, args.Length);
            if (method == null) return null;
            try
            {
                object result = method.Invoke(this, args);
                return result is IEnumerator routine ? StartCoroutine(routine) : result;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal void Activate()
        {
            if (!awoken) { awoken = true; Call("Awake"); }
            if (!destroyed && enabled && gameObject.activeInHierarchy) Call("OnEnable");
        }

        internal void Deactivate()
        {
            if (awoken && enabled) Call("OnDisable");
            StopAllCoroutines();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because " + name + " is inactive");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Coroutine.all.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null) coroutine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Coroutine.all) if (c.owner == this) c.done = true;
        }

        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Host.now + time));

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: yield null waits a frame, WaitForSeconds waits in game time,
    /// a nested IEnumerator runs to its end.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int resumeFrame;
        double resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal bool Due => !done && Time.frameCount >= resumeFrame && Host.now >= resumeTime - 1e-6;

        internal void Step()
        {
            try
            {
                while (!done && stack.Count > 0)
                {
                    IEnumerator top = stack.Peek();
                    if (!top.MoveNext()) { stack.Pop(); continue; }
                    if (done) return;
                    resumeFrame = Time.frameCount + 1;
                    resumeTime = 0;
                    switch (top.Current)
                    {
                        case WaitForSeconds wait: resumeTime = Host.now + wait.seconds; return;
                        case IEnumerator nested: stack.Push(nested); continue;
                        // Any other yielded value, a Coroutine included, waits only one frame,
                        // where Unity waits for a yielded Coroutine to finish.
                        default: return;
                    }
                }
                done = true;
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// These constructors drop the header text and the range limits, which Unity's attributes keep.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
