// Stand-in for the Unity player's host side: scene table, start, frame stepping, key presses and calls into live components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class UnityHost
    {
        /// Scene name -> its objects "Class", "Class@Name", "Class#Tag" or "Class Field=Value ..." (a root GameObject carrying that component,
        /// so named, tagged, with those serialized values), "Class.Field*N" (that serialized array or list gets N blank placeholders) and
        /// "Class.Field=Name,..." (it gets placeholders of those names; a plain GameObject field the prefab of that name).
        public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>();
        /// Prefab name (the last segment of its Resources path) -> the objects it holds beside its own script, as in Scenes.
        public static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>();
        /// Prefab name -> the script it carries, where it is not named after it.
        public static readonly Dictionary<string, string> PrefabScripts = new Dictionary<string, string>();
        /// Class name -> an object shown beside the scenes' components (e.g. the debug console's options), reached by typed calls.
        public static readonly Dictionary<string, object> Shown = new Dictionary<string, object>();
        static readonly List<KeyCode> _pressed = new List<KeyCode>();

        /// What Application.srcValue reports (the page's player address with its query, e.g. "?ticket=...").
        public static string SrcValue = "";
        /// How deep placeholders of the project's own classes nest (besides, a placeholder never nests a class it is inside of).
        public static int PlaceholderDepth = 8;
        public static bool IsQuit => Application._quit;

        public static void Start(string firstScene)
        {
            SceneManagement.SceneManager.Load(firstScene, SceneManagement.LoadSceneMode.Single);
            Engine.ActiveScene = firstScene;
        }

        public static void RunFrame()
        {
            lock (_pressed) { foreach (var k in _pressed) Input._down.Add(k); _pressed.Clear(); }
            Engine.Frame();
            Input._down.Clear();
        }

        public static void PressKey(KeyCode key) { lock (_pressed) _pressed.Add(key); }

        /// Calls the public method "Class.Method" on the shown (active) component of that class ("Class[n].Method": the n-th of them,
        /// from 0; "Class[name].Method": the one on the object of that name); string args are converted to the parameter types (a
        /// component parameter takes a shown component named the same way), and an event-data parameter gets a blank one.
        public static object Call(string classAndMethod, params string[] args)
        {
            int dot = classAndMethod.LastIndexOf('.');
            var target = Pick(classAndMethod.Substring(0, dot));
            string method = classAndMethod.Substring(dot + 1);
            bool IsEventData(ParameterInfo p) => typeof(EventSystems.BaseEventData).IsAssignableFrom(p.ParameterType);
            var m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !IsEventData(p)) == args.Length)
                ?? throw new MissingMethodException(target.GetType().Name, method);
            var queue = new Queue<string>(args);
            var values = m.GetParameters().Select(p => IsEventData(p) ? Activator.CreateInstance(p.ParameterType)
                : typeof(Component).IsAssignableFrom(p.ParameterType) ? Pick(queue.Dequeue()) : Parse(queue.Dequeue(), p.ParameterType)).ToArray();
            return Engine.Invoke(target, m, values);
        }

        /// The shown component "Class", "Class[n]" or "Class[name]" (or the shown object of that class): as in a scene, only what is
        /// shown (active, under no disabled canvas) can be clicked.
        static object Pick(string selector)
        {
            var parts = Regex.Match(selector, @"^(\w+)(?:\[(.*)\])?$");
            if (!parts.Success) throw new ArgumentException($"Not Class, Class[n] or Class[name]: {selector}");
            string cls = parts.Groups[1].Value, pick = parts.Groups[2].Success ? parts.Groups[2].Value : null;
            var active = Engine.Live().SelectMany(g => g._components).Where(c => !c._destroyed && c.GetType().Name == cls && IsShown(c)).ToList();
            var target = pick == null ? active.FirstOrDefault() : int.TryParse(pick, out int n) ? active.Skip(n).FirstOrDefault() : active.FirstOrDefault(c => c.name == pick);
            return (object)target ?? (pick == null && Shown.TryGetValue(cls, out var shown) ? shown : null) ?? throw new InvalidOperationException($"No shown component {selector}");
        }

        static bool IsShown(Component c)
        {
            for (var t = c.transform; t != null; t = t.parent) if (t.gameObject._components.OfType<Canvas>().Any(k => !k.enabled)) return false;
            return c.gameObject.activeInHierarchy;
        }

        /// A typed value (an input argument, a table value; a list's items comma-separated) as type t.
        internal static object Parse(string s, Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Newtonsoft.Json.Linq.JArray.FromObject(s.Split(',')).ToObject(t)
            : t.IsEnum ? Enum.Parse(t, s, true) : Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);

        /// Tells live scripts the application lost or got focus (OnApplicationFocus/OnApplicationPause), or is quitting.
        public static void Focus(bool focus) { Engine.Broadcast("OnApplicationFocus", focus); Engine.Broadcast("OnApplicationPause", !focus); }
        public static void Quit() => Engine.Broadcast("OnApplicationQuit");

        public static void Reset()
        {
            Engine.Reset();
            SceneManagement.SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Engine.ResetRootTypes();
            Scenes.Clear();
            Prefabs.Clear();
            PrefabScripts.Clear();
            Shown.Clear();
            lock (_pressed) _pressed.Clear();
            Input._down.Clear();
            Application._quit = false;
            SrcValue = "";
            Time._time = Time._unscaledTime = Time._deltaTime = Time._unscaledDeltaTime = 0; Time._frameCount = 0; Time.timeScale = 1;
        }
    }
}
