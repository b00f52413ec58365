// A stand-in for Unity: Object, GameObject, Component and Behaviour, headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Marks a private field that is copied by Instantiate, as Unity serializes it.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        [SerializeField] private string _objectName = "";
        internal bool _destroyed;

        public virtual string name { get { return _objectName; } set { _objectName = value; } }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            return other == null ? IsNull(this) : this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Takes effect at the end of the frame, or after t seconds.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
                PlayerLoop.QueueDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
                obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            _destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // This stub marks the root of whatever hierarchy the object is in; Unity applies
            // DontDestroyOnLoad only to root objects and logs a warning when given a child.
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (go != null)
                go.transform.root.gameObject._keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            // Only components of active scene objects are searched, so
            // FindObjectOfType<GameObject> always gives null here, while Unity can return a
            // GameObject.
            foreach (GameObject go in PlayerLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                T c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }

        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }

        internal override void DestroyNow()
        {
            if (_destroyed) return;
            // Destroying a Transform destroys its whole GameObject in this stub; Unity refuses to
            // destroy a Transform and logs an error instead.
            if (this is Transform)
            {
                _gameObject.DestroyNow();
                return;
            }
            Behaviour b = this as Behaviour;
            if (b != null) b.Shutdown();
            _gameObject._components.Remove(this);
            _destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool _enabled = true;
        internal bool _awoken, _started, _onEnabled;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (_gameObject != null && _gameObject._alive && _gameObject.activeInHierarchy)
                {
                    if (value) Activate(); else Deactivate();
                }
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && _gameObject.activeInHierarchy && !_destroyed; } }

        internal virtual void EngineUpdate() { }

        internal void Activate()
        {
            if (!_awoken)
            {
                _awoken = true;
                PlayerLoop.Register(this);
                Messages.Send(this, "Awake");
                if (_destroyed || !_gameObject.activeInHierarchy) return;
            }
            if (_enabled && !_onEnabled)
            {
                _onEnabled = true;
                Messages.Send(this, "OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (_onEnabled)
            {
                _onEnabled = false;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && !_gameObject.activeInHierarchy) mb.StopAllCoroutines();
                Messages.Send(this, "OnDisable");
            }
        }

        internal void Shutdown()
        {
            Deactivate();
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
            }
            if (_awoken) Messages.Send(this, "OnDestroy");
            PlayerLoop.Unregister(this);
        }
    }

    public sealed class GameObject : Object, IEnumerable<Component>
    {
        internal List<Component> _components = new List<Component>();
        internal Transform _transform;
        [SerializeField] private bool _activeSelf = true;
        internal bool _alive;      // part of a scene, not a loaded asset
        internal bool _keepOnLoad;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool alive)
        {
            this.name = name;
            _alive = alive;
            // Every object gets a RectTransform here, so a transform is always a RectTransform; in
            // Unity a new GameObject has a plain Transform.
            _transform = new RectTransform();
            _transform._gameObject = this;
            _components.Add(_transform);
            if (alive) PlayerLoop.AddObject(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                    if (!t._gameObject._activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            if (!value) Deactivate();
            _activeSelf = value;
            if (value) Wake();
        }

        /// <summary>Awake/OnEnable for everything that is now active, this object first.</summary>
        internal void Wake()
        {
            if (!_alive || _destroyed || !activeInHierarchy) return;
            foreach (Component c in _components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && !b._destroyed && activeInHierarchy) b.Activate();
            }
            foreach (Transform child in _transform._children.ToArray())
                child._gameObject.Wake();
        }

        internal void Deactivate()
        {
            if (!_alive || !activeInHierarchy) return;
            foreach (Transform child in _transform._children.ToArray())
                child._gameObject.Deactivate();
            foreach (Component c in _components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null) b.Deactivate();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform))
                return _transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            Behaviour b = c as Behaviour;
            if (b != null && _alive && activeInHierarchy) b.Activate();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
                if (c is T && !c._destroyed) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (type.IsInstanceOfType(c) && !c._destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return _components.Where(c => c is T && !c._destroyed).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in _transform._children)
            {
                T found = child._gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in _transform._children)
                child._gameObject.CollectInChildren(list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                T found = t._gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>An active scene object by name, or by path from a root ("a/b").</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    string path = name.TrimStart('/');
                    string rootName = path.Split('/')[0];
                    if (go._transform._parent == null && go.name == rootName)
                    {
                        Transform found = path == rootName ? go._transform : go._transform.Find(path.Substring(rootName.Length + 1));
                        if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                    }
                }
                else if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        internal override void DestroyNow()
        {
            if (_destroyed) return;
            Deactivate();
            _transform.SetParent(null, false);
            DestroyTree();
        }

        void DestroyTree()
        {
            foreach (Transform child in _transform._children.ToArray())
                child._gameObject.DestroyTree();
            foreach (Component c in _components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null) b.Shutdown();
                c._destroyed = true;
            }
            _destroyed = true;
            PlayerLoop.RemoveObject(this);
        }

        /// <summary>Calls the method on every script of this object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method name that no component has is silently ignored here; Unity's default
            // SendMessageOptions.RequireReceiver logs an error in that case.
            foreach (Component c in _components.ToArray())
            {
                for (Type t = c.GetType(); t != null && t != typeof(object); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == (value == null ? 0 : 1));
                    if (m == null) continue;
                    m.Invoke(c, value == null ? null : new[] { value });
                    break;
                }
            }
        }

        public IEnumerator<Component> GetEnumerator() { return _components.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Finds and calls Unity's messages (Awake, Start, Update …) by name, as Unity does.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> _cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            MethodInfo m;
            if (_cache.TryGetValue((type, name), out m)) return m;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                                null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            _cache[(type, name)] = m;
            return m;
        }

        internal static void Send(object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return;
            object result;
            try
            {
                result = m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a message is logged and play goes on.
                Debug.LogException(e.InnerException);
                return;
            }
            IEnumerator routine = result as IEnumerator;
            if (routine != null && target is MonoBehaviour)
                ((MonoBehaviour)target).StartCoroutine(routine);
        }

        internal static object Invoke(MethodInfo m, object target)
        {
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
