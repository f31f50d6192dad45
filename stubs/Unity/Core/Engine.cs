// Stand-in for the Unity player's engine loop: component lifecycle, coroutines, Invoke, Destroy, Instantiate, placeholder wiring.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        internal static string ActiveScene = "";
        internal static bool BuildingAsset;
        internal static GameObject NextOwner;
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        internal static readonly List<(Object obj, float at)> PendingDestroy = new List<(Object, float)>();
        internal class InvokeEntry { public MonoBehaviour Owner; public string Method; public float At, Rate; }
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Reset()
        {
            foreach (var g in All.Where(g => !g._destroyed && g._transform._parent == null).ToList()) DestroyNow(g);
            foreach (var g in All) { g._destroyed = true; foreach (var c in g._components) c._destroyed = true; }
            All.Clear(); Behaviours.Clear(); Coroutines.Clear(); Invokes.Clear(); PendingDestroy.Clear();
            ActiveScene = ""; BuildingAsset = false; NextOwner = null;
        }

        #region lookup
        internal static List<GameObject> Live() => All.Where(g => !g._destroyed).ToList();
        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var c in go._transform._children.ToList()) foreach (var g in Tree(c.gameObject)) yield return g;
        }
        static bool ActiveChain(GameObject g) => !g._destroyed && g._activeSelf && (g._transform._parent == null || ActiveChain(g._transform._parent.gameObject));
        internal static IEnumerable<Component> InChildren(GameObject go, Type type, bool includeInactive) =>
            Tree(go).Where(g => includeInactive || ActiveChain(g)).SelectMany(g => g.GetComponents(type));
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            var live = Live().Where(g => g.activeInHierarchy);
            if (type == typeof(GameObject)) return live;
            return live.SelectMany(g => g._components).Where(c => type.IsInstanceOfType(c) && !c._destroyed);
        }
        internal static MethodInfo FindMethod(Type t, string name, int argc = -1)
        {
            var key = (t, name, argc);
            if (_methods.TryGetValue(key, out var m)) return m;
            for (var bt = t; bt != null && m == null && bt != typeof(Component); bt = bt.BaseType)
                m = bt.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == name && (argc < 0 ? x.GetParameters().Length <= 1 : x.GetParameters().Length == argc))
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return _methods[key] = m;
        }
        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name, args.Length);
            return m == null ? null : Invoke(mb, m, args);
        }
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }
        internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var mb in go._components.OfType<MonoBehaviour>().ToList())
            {
                var m = FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0);
                if (m == null) continue;
                found = true;
                Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : new object[0]);
            }
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {name} has no receiver!");
        }
        #endregion

        #region lifecycle
        internal static Component Attach(GameObject go, Type t)
        {
            NextOwner = go;
            var c = (Component)Activator.CreateInstance(t, true);
            NextOwner = null;
            c._gameObject = go;
            go._components.Add(c);
            return c;
        }
        internal static Component AddComponent(GameObject go, Type type, bool lifecycle)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go._transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError($"AddComponent: cannot add {type.Name}"); return null; }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (rt != null && go.Find(rt) == null) AddComponent(go, rt, lifecycle);
            var c = Attach(go, type);
            if (lifecycle && go.activeInHierarchy) Awaken(c);
            return c;
        }
        static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb._destroyed) return;
            if (!mb._awoken) { mb._awoken = true; Behaviours.Add(mb); Call(mb, "Awake"); }
            if (mb._enabled && !mb._live && !mb._destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }
        internal static void Enable(MonoBehaviour mb) { if (mb._live) return; mb._live = true; Call(mb, "OnEnable"); }
        internal static void Disable(MonoBehaviour mb) { if (!mb._live) return; mb._live = false; Call(mb, "OnDisable"); }
        internal static void ActivateTree(GameObject go)
        {
            foreach (var c in go._components.ToList()) { if (!go.activeInHierarchy) return; Awaken(c); }
            foreach (var t in go._transform._children.ToList()) if (go.activeInHierarchy && t.gameObject.activeInHierarchy) ActivateTree(t.gameObject);
        }
        internal static void DeactivateTree(GameObject go)
        {
            foreach (var g in Tree(go).ToList()) foreach (var mb in g._components.OfType<MonoBehaviour>().ToList()) Disable(mb);
        }
        /// <summary>
        /// Destroying a Transform here destroys the whole GameObject it belongs to, whereas Unity
        /// refuses to destroy a Transform and logs an error instead.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                var tree = Tree(go).ToList();
                foreach (var g in tree) foreach (var mb in g._components.OfType<MonoBehaviour>().ToList()) Disable(mb);
                foreach (var g in tree) foreach (var mb in g._components.OfType<MonoBehaviour>().ToList()) if (mb._awoken && !mb._destroyed) Call(mb, "OnDestroy");
                foreach (var g in tree) { g._destroyed = true; foreach (var c in g._components) c._destroyed = true; All.Remove(g); }
                go._transform._parent?._children.Remove(go._transform);
                go._transform._parent = null;
                Behaviours.RemoveAll(b => b._destroyed);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) { Disable(mb); if (mb._awoken) Call(mb, "OnDestroy"); Behaviours.Remove(mb); }
                c._destroyed = true;
                c.gameObject?._components.Remove(c);
            }
            else obj._destroyed = true;
        }
        #endregion

        #region coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy) { Debug.LogWarning($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!"); return null; }
            var co = new Coroutine { _owner = owner, _root = routine, _method = method };
            co._stack.Push(routine);
            Coroutines.Add(co);
            Step(co, false);
            return co;
        }
        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co._wait == null) return true;
            if (co._wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= co._waitFrame) return false;
            switch (co._wait)
            {
                case WaitForSeconds _: return Time.time >= co._until;
                case Coroutine c: return c._done;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }
        internal static void Step(Coroutine co, bool endOfFrame)
        {
            while (!co._done)
            {
                if (co._owner == null || !co._owner.gameObject.activeInHierarchy) { co._done = true; return; }
                if (!Ready(co, endOfFrame)) return;
                co._wait = null;
                var top = co._stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co._done = true; return; }
                if (!more) { co._stack.Pop(); if (co._stack.Count == 0) co._done = true; continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co._stack.Push(nested); continue; }
                co._wait = y ?? co; co._waitFrame = Time.frameCount;
                if (y == null) co._wait = new object();
                if (y is WaitForSeconds ws) co._until = Time.time + ws._seconds;
                return;
            }
            // As in Unity, a coroutine waiting on this one goes on in the same frame.
            foreach (var waiting in Coroutines.Where(c => c._wait == co).ToList()) { waiting._wait = null; Step(waiting, endOfFrame); }
        }
        #endregion

        #region frame
        internal static void Frame()
        {
            // Time advances by a fixed step rather than by measured frame time. For example, a
            // targetFrameRate of 60 adds 1/60 s (times timeScale) to Time.time each frame, and a
            // non-positive rate gives 1/30 s. Unity instead measures real elapsed time and does
            // not fall back to 30 frames a second.
            float dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
            Time._frameCount++; Time._unscaledDeltaTime = dt; Time._unscaledTime += dt;
            Time._deltaTime = dt * Time.timeScale; Time._time += Time._deltaTime;
            SceneManagement.SceneManager.ProcessPending();
            // This loop sends Start, Update, the due Invokes, coroutine steps and LateUpdate, but
            // it sends no FixedUpdate, physics callbacks or OnGUI, all of which Unity's player
            // loop also runs each frame.
            foreach (var mb in Behaviours.ToList())
                if (mb._live && !mb._started && !mb._destroyed)
                {
                    mb._started = true;
                    if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, "Start");
                }
            foreach (var mb in Behaviours.ToList()) if (mb._live && mb._started && !mb._destroyed) Call(mb, "Update");
            foreach (var inv in Invokes.ToList())
            {
                if (inv.At > Time.time) continue;
                if (inv.Owner._destroyed || inv.Rate < 0) Invokes.Remove(inv); else inv.At += Math.Max(inv.Rate, 1e-4f);
                if (!inv.Owner._destroyed) Call(inv.Owner, inv.Method);
            }
            foreach (var co in Coroutines.ToList()) Step(co, false);
            foreach (var mb in Behaviours.ToList()) if (mb._live && mb._started && !mb._destroyed) Call(mb, "LateUpdate");
            foreach (var co in Coroutines.ToList()) Step(co, true);
            Coroutines.RemoveAll(c => c._done);
            foreach (var p in PendingDestroy.ToList()) if (p.at <= Time.time) { PendingDestroy.Remove(p); DestroyNow(p.obj); }
        }
        internal static void Broadcast(string name, params object[] args)
        {
            foreach (var mb in Behaviours.ToList()) if (!mb._destroyed && mb.gameObject.activeInHierarchy) Call(mb, name, args);
        }
        #endregion

        #region instantiate and placeholders
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3 pos, Quaternion rot)? place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                // A non-GameObject original is copied field by field over every field below
                // Object, serialized or not, and reference-typed values such as lists are shared
                // with the original. Unity clones such an object through serialization, so its
                // non-serialized fields start at their defaults and serialized lists are copied.
                foreach (var f in Fields(original.GetType(), typeof(Object))) f.SetValue(copy, f.GetValue(original));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(srcRoot, map, parent);
            root.name = srcRoot.name + "(Clone)";
            foreach (var pair in map.ToList()) if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            var rt = root._transform;
            if (place != null) { rt.position = place.Value.pos; rt.rotation = place.Value.rot; }
            else if (parent != null && worldPositionStays) { rt.position = srcRoot._transform.position; rt.rotation = srcRoot._transform.rotation; }
            if (root.activeInHierarchy) ActivateTree(root);
            return map[original];
        }
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, Transform parent)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, _activeSelf = src._activeSelf, _placeholder = src._placeholder };
            if (parent != null) { go._transform._parent = parent; parent._children.Add(go._transform); go._scene = parent.gameObject._scene; }
            map[src] = go; map[src._transform] = go._transform;
            CopyFields(src._transform, go._transform, map);
            foreach (var c in src._components) if (!(c is Transform) && !c._destroyed) map[c] = Attach(go, c.GetType());
            foreach (var ct in src._transform._children) CopyTree(ct.gameObject, map, go._transform);
            return go;
        }
        static IEnumerable<FieldInfo> Fields(Type t, Type stop)
        {
            for (; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) yield return f;
        }
        internal static bool IsStub(Type t) => t.Assembly == typeof(Engine).Assembly;
        internal static Component PlaceholderComponent(GameObject go, Type t)
        {
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || typeof(Transform).IsAssignableFrom(t) || RootTypes.Contains(t)) return null;
            var c = AddComponent(go, t, false);
            Fill(c, 1);
            if (go.activeInHierarchy) ActivateTree(go);
            return c;
        }
        internal static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType(), typeof(Behaviour)))
            {
                if (f.DeclaringType == typeof(Transform) && f.FieldType != typeof(Vector3) && f.FieldType != typeof(Quaternion)) continue;
                var ft = f.FieldType;
                bool stub = IsStub(f.DeclaringType);
                if (!stub && !Serialized(f)) continue;
                var v = f.GetValue(src);
                if (v is Object o) f.SetValue(dst, o != null && map.TryGetValue(o, out var m) ? m : o);
                else if (ft.IsValueType || ft == typeof(string)) f.SetValue(dst, v);
                else if (stub || v == null) continue;
                else if (v is Array a)
                {
                    var na = Array.CreateInstance(ft.GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    f.SetValue(dst, na);
                }
                else if (v is IList l && ft.IsGenericType)
                {
                    var nl = (IList)Activator.CreateInstance(ft);
                    foreach (var e in l) nl.Add(Remap(e, map));
                    f.SetValue(dst, nl);
                }
                else f.SetValue(dst, v);
            }
        }
        static object Remap(object v, Dictionary<Object, Object> map) => v is Object o && map.TryGetValue(o, out var m) ? m : v;

        static readonly Dictionary<(string, Type), Type> _types = new Dictionary<(string, Type), Type>();
        /// The project's class of that simple name (stand-ins last), e.g. a scene root or the script a prefab is named after.
        internal static Type FindType(string name, Type baseType)
        {
            if (_types.TryGetValue((name, baseType), out var hit)) return hit;
            var types = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == typeof(Engine).Assembly ? 1 : 0)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } });
            return _types[(name, baseType)] = types.FirstOrDefault(t => t.Name == name && baseType.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);
        }

        static HashSet<Type> _rootTypes;
        static Dictionary<(string, string), string[]> _counts;
        internal static void ResetRootTypes() { _rootTypes = null; _counts = null; }
        static IEnumerable<string> Entries => UnityHost.Scenes.Values.Concat(UnityHost.Prefabs.Values).SelectMany(v => v);
        /// The classes of the objects of some scene or prefab in the host's table: only the same scene's (or prefab's) instances fill a field of such a type.
        static HashSet<Type> RootTypes => _rootTypes ??= new HashSet<Type>(Entries.Where(e => !IsField(e))
            .Select(e => FindType(Entry(e).cls, typeof(Component))).Where(t => t != null));
        /// "Class.Field*N" entries: the names of the N blank placeholders that serialized array or list gets; "Class.Field=Name,...":
        /// the placeholders it gets, so named (a plain GameObject field: the prefab of that name, carrying the script it is named after).
        static Dictionary<(string, string), string[]> Counts => _counts ??= Entries.Where(IsField).Select(e => (p: e.Split('.', '*', '='), n: e.Contains('*')))
            .GroupBy(x => (x.p[0], x.p[1])).ToDictionary(g => g.Key, g => g.First().n ? Enumerable.Range(0, int.Parse(g.First().p[2])).Select(i => g.Key.Item2 + i).ToArray() : g.First().p[2].Split(','));

        static bool IsField(string entry) => entry.Split(' ')[0].Contains('.');
        /// An object entry "Class+Other@Name#Tag Field=Value ...": its class, its object's name (default: the class), tag (or null), serialized
        /// values, and the engine components its object carries beside it.
        internal static (string cls, string name, string tag, string[] values, string[] with) Entry(string entry)
        {
            var words = entry.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var head = words[0].Split('#');
            var at = head[0].Split('@');
            var classes = at[0].Split('+');
            return (classes[0], at[^1].Split('+')[0], head.Length > 1 ? head[1] : null, words.Skip(1).ToArray(), classes.Skip(1).ToArray());
        }
        /// Makes the objects of a scene's or prefab's entries (field entries aside) on the GameObjects aMake gives, with their values set.
        internal static List<Component> Build(string[] entries, Func<string, GameObject> aMake)
        {
            var built = new List<Component>();
            foreach (var e in entries.Where(e => !IsField(e)).Select(Entry))
            {
                var go = aMake(e.name);
                if (e.tag != null) go.tag = e.tag;
                foreach (var with in e.with) AddComponent(go, FindType(with, typeof(Component)), false);
                var type = FindType(e.cls, typeof(Component));
                if (type == null) { Debug.LogWarning($"No class {e.cls}"); continue; }
                var c = AddComponent(go, type, false);
                foreach (var kv in e.values.Select(v => v.Split('=', 2)))
                {
                    var f = Fields(type, typeof(MonoBehaviour)).First(x => x.Name == kv[0]);
                    f.SetValue(c, UnityHost.Parse(kv[1], f.FieldType));
                }
                built.Add(c);
            }
            return built;
        }
        /// The instances of t among the objects of c's scene, or of c's prefab, in table order.
        static IEnumerable<Component> SceneObjects(Component c, Type t) =>
            (c.gameObject._isAsset ? Tree(c.transform.root.gameObject) : All.Where(g => !g._destroyed && !g._isAsset && g._scene == c.gameObject._scene))
            .SelectMany(g => g._components).Where(x => x.GetType() == t && !x._destroyed);

        /// Gives the null serialized fields of a component made from a scene or a placeholder prefab the values a loaded scene would have:
        /// "" for strings, new serializable objects, blank placeholders for Unity object references, and for empty arrays and lists the
        /// scene's objects of their element class, or the blank placeholders (for strings, the names) the host's table gives them.
        static readonly HashSet<Type> _filling = new HashSet<Type>();
        internal static void Fill(Component c, int depth)
        {
            if (!(c is MonoBehaviour) || IsStub(c.GetType()) || !_filling.Add(c.GetType())) return;
            try { FillFields(c, c, depth); } finally { _filling.Remove(c.GetType()); }
        }
        /// Fills the fields of aTarget: c itself, or a data asset (ScriptableObject) that c refers to.
        static void FillFields(Object aTarget, Component c, int depth)
        {
            foreach (var f in Fields(aTarget.GetType(), aTarget is Component ? typeof(MonoBehaviour) : typeof(ScriptableObject)))
            {
                var ft = f.FieldType;
                if (IsStub(f.DeclaringType) || !Serialized(f)) continue;
                var v = f.GetValue(aTarget);
                var et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                if (et != null ? v is ICollection col && col.Count > 0 : v != null && !(v is Object o0 && o0 == null)) continue;
                if (ft == typeof(string)) { f.SetValue(aTarget, ""); continue; }
                if (et != null)
                {
                    var items = (RootTypes.Contains(et) ? SceneObjects(c, et).ToList<object>()
                        : (Counts.TryGetValue((f.DeclaringType.Name, f.Name), out var names) ? names : new string[0]).Select(n => et == typeof(string) ? n : Blank(c, et, n, depth)).ToList()).Where(x => x != null).ToList();
                    var list = ft.IsArray ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(ft);
                    for (int i = 0; i < items.Count; i++) if (ft.IsArray) list[i] = items[i]; else list.Add(items[i]);
                    f.SetValue(aTarget, list);
                    continue;
                }
                if (ft.IsAbstract || ft.IsInterface || f.IsDefined(typeof(HideInInspector))) continue;
                if (!typeof(Object).IsAssignableFrom(ft))
                {
                    if (ft.IsClass && (ft.IsDefined(typeof(SerializableAttribute)) || IsStub(ft)) && ft.GetConstructor(Type.EmptyTypes) != null && !ft.Assembly.FullName.StartsWith("System"))
                        f.SetValue(aTarget, Activator.CreateInstance(ft));
                    continue;
                }
                var b = ft == typeof(GameObject) && Counts.TryGetValue((f.DeclaringType.Name, f.Name), out var prefab) ? Resources.Load(prefab[0]) : Blank(c, ft, f.Name, depth);
                if (b != null) f.SetValue(aTarget, b);
            }
        }
        /// What a scene would hold for a reference of type ft named aName in c (of a scene's class: its object of that name, else its first), or null.
        static object Blank(Component c, Type ft, string aName, int depth)
        {
            if (ft.IsAbstract || ft.IsInterface || !typeof(Object).IsAssignableFrom(ft)) return null;
            if (ft == typeof(GameObject)) return Child(c, aName);
            if (ft == typeof(Transform) || ft == typeof(RectTransform)) return Child(c, aName)._transform;
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (RootTypes.Contains(ft))
                {
                    var same = SceneObjects(c, ft).OrderBy(x => x.name != aName).FirstOrDefault();
                    if (same != null || !IsStub(ft)) return same;
                }
                if ((depth >= UnityHost.PlaceholderDepth || _filling.Contains(ft)) && !IsStub(ft)) return null;
                var nc = AddComponent(Child(c, aName), ft, false);
                if (nc != null) Fill(nc, depth + 1);
                return nc;
            }
            if (ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var o = (Object)Activator.CreateInstance(ft, true);
            o.name = aName;
            if (o is ScriptableObject) FillFields(o, c, depth + 1);
            return o;
        }
        internal static GameObject Child(Component c, string name)
        {
            bool asset = BuildingAsset;
            BuildingAsset = c.gameObject._isAsset;
            var go = new GameObject(name) { _placeholder = true };
            BuildingAsset = asset;
            go._scene = c.gameObject._scene;
            go._transform._parent = c.transform;
            c.transform._children.Add(go._transform);
            return go;
        }
        #endregion
    }
}
