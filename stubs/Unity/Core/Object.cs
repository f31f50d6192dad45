// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour (lifecycle driven by Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        internal readonly int _id = ++_nextId;
        internal bool _destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value ?? ""; }
        public HideFlags hideFlags { get; set; }
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override bool Equals(object o) => o is Object u ? this == u : (o == null && this == null);
        public override int GetHashCode() => _id;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = (object)x == null, yn = (object)y == null;
            if (xn && yn) return true;
            if (yn) return x._destroyed;
            if (xn) return y._destroyed;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => o != null;

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, true, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, parent, true, (position, rotation));
        public static Object Instantiate(Object original) => Engine.Clone(original, null, true, null);
        public static Object Instantiate(Object original, Transform parent) => Engine.Clone(original, parent, false, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, null, true, (position, rotation));

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) { if (obj != null) Engine.PendingDestroy.Add((obj, Time.time + t)); }
        public static void DestroyImmediate(Object obj) { if (obj != null) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._scene = Engine.DontDestroyScene;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Engine.FindObjects(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Engine.FindObjects(type).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true, _isAsset, _placeholder;
        internal string _scene;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
        /// is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            _scene = Engine.ActiveScene;
            _isAsset = Engine.BuildingAsset;
            // Every object gets a RectTransform here, where Unity gives objects created in code a
            // plain Transform.
            _transform = (Transform)Engine.Attach(this, typeof(RectTransform));
            if (!_isAsset) Engine.All.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !_destroyed && !_isAsset && _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);
        public SceneManagement.Scene scene => new SceneManagement.Scene(_scene);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (!was && activeInHierarchy) Engine.ActivateTree(this);
            else if (was && !activeInHierarchy) Engine.DeactivateTree(this);
        }
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Engine.AddComponent(this, type, true);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        internal Component Find(Type type) => _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);
        /// A placeholder object (standing for an unwritten scene or prefab object) gets the engine or UI component a script asks it for,
        /// and the project's class it stands for: the one it carries, or else the first one asked.
        internal Component OrPlaceholder(Component found, Type type) =>
            found ?? (_placeholder && (Engine.IsStub(type) || !_components.Any(c => !Engine.IsStub(c.GetType()))) ? Engine.PlaceholderComponent(this, type) : null);
        public Component GetComponent(Type type) => OrPlaceholder(Find(type), type);
        public Component GetComponent(string type) => _components.FirstOrDefault(c => c.GetType().Name == type);
        public T[] GetComponents<T>() => _components.Where(c => c is T && !c._destroyed).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => _components.Where(c => type.IsInstanceOfType(c) && !c._destroyed).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => OrPlaceholder(Engine.InChildren(this, type, includeInactive).FirstOrDefault(), type);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Engine.InChildren(this, typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Engine.InChildren(this, type, includeInactive).ToArray();
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            // Inactive parents are searched too; Unity's GetComponentInParent without
            // includeInactive only returns components on active objects.
            for (var t = _transform; t != null; t = t._parent) { var c = t.gameObject.Find(type); if (c != null) return c; }
            return OrPlaceholder(null, type);
        }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.SendMessage(this, methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string first = name.TrimStart('/').Split('/')[0], rest = name.TrimStart('/').Substring(first.Length).TrimStart('/');
                foreach (var r in Engine.Live().Where(g => g._transform._parent == null && g.name == first && g.activeInHierarchy))
                {
                    var t = rest.Length == 0 ? r._transform : r._transform.Find(rest);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject _gameObject;
        public Component() { _gameObject = Engine.NextOwner; Engine.NextOwner = null; }
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?._transform;
        public override string name { get => _gameObject?.name ?? base.name; set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        public bool CompareTag(string t) => _gameObject.tag == t;
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public Component GetComponent(string type) => _gameObject.GetComponent(type);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public Component[] GetComponents(Type type) => _gameObject.GetComponents(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => _gameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => _gameObject.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public Component GetComponentInParent(Type type) => _gameObject.GetComponentInParent(type);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _gameObject.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => _gameObject.SendMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && mb._awoken && gameObject.activeInHierarchy) { if (value) Engine.Enable(mb); else Engine.Disable(mb); }
            }
        }
        public bool isActiveAndEnabled => _enabled && !_destroyed && _gameObject != null && _gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _live, _started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            var args = m.GetParameters().Length == 1 ? new[] { value } : new object[0];
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
        }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Engine.Coroutines) if (c._owner == this && c._root == routine) c._done = true; }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine._owner == this) routine._done = true; }
        public void StopCoroutine(string methodName) { foreach (var c in Engine.Coroutines) if (c._owner == this && c._method == methodName) c._done = true; }
        public void StopAllCoroutines() { foreach (var c in Engine.Coroutines) if (c._owner == this) c._done = true; }

        public void Invoke(string methodName, float time) => Engine.Invokes.Add(new Engine.InvokeEntry { Owner = this, Method = methodName, At = Time.time + time, Rate = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invokes.Add(new Engine.InvokeEntry { Owner = this, Method = methodName, At = Time.time + time, Rate = repeatRate });
        public void CancelInvoke() => Engine.Invokes.RemoveAll(i => i.Owner == this);
        public void CancelInvoke(string methodName) => Engine.Invokes.RemoveAll(i => i.Owner == this && i.Method == methodName);
        public bool IsInvoking() => Engine.Invokes.Any(i => i.Owner == this);
        public bool IsInvoking(string methodName) => Engine.Invokes.Any(i => i.Owner == this && i.Method == methodName);
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _root;
        internal string _method;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal int _waitFrame;
        internal float _until;
        internal bool _done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float _seconds; public WaitForSeconds(float seconds) { _seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitWhile : CustomYieldInstruction { readonly Func<bool> _p; public WaitWhile(Func<bool> predicate) { _p = predicate; } public override bool keepWaiting => _p(); }
    public sealed class WaitUntil : CustomYieldInstruction { readonly Func<bool> _p; public WaitUntil(Func<bool> predicate) { _p = predicate; } public override bool keepWaiting => !_p(); }

    public class AsyncOperation : YieldInstruction
    {
        internal bool _isDone;
        internal float _progress;
        public bool isDone => _isDone;
        public float progress => _isDone ? 1 : _progress;
        public bool allowSceneActivation { get; set; } = true;
        internal void Finish() { _isDone = true; _progress = 1; }
    }
}
