// Stand-in for the Unity player's host side: scene table, start, frame stepping, key presses and calls into live components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class UnityHost
    {
        /// Scene name -> root entries "ClassName" or "ClassName#Tag" (a root GameObject carrying that component, tagged).
        public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>();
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

        /// Calls the public method "Class.Method" on the live component of that class; string args are converted to the parameter types.
        public static object Call(string classAndMethod, params string[] args)
        {
            int dot = classAndMethod.LastIndexOf('.');
            string cls = classAndMethod.Substring(0, dot), method = classAndMethod.Substring(dot + 1);
            var target = Engine.Live().SelectMany(g => g._components).FirstOrDefault(c => !c._destroyed && c.GetType().Name == cls && c.gameObject.activeInHierarchy)
                ?? Engine.Live().SelectMany(g => g._components).FirstOrDefault(c => !c._destroyed && c.GetType().Name == cls);
            if (target == null) throw new InvalidOperationException($"No live component {cls}");
            var m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
                ?? throw new MissingMethodException(cls, method);
            var ps = m.GetParameters();
            var values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                var pt = ps[i].ParameterType;
                values[i] = pt.IsEnum ? Enum.Parse(pt, args[i], true) : Convert.ChangeType(args[i], pt, System.Globalization.CultureInfo.InvariantCulture);
            }
            return Engine.Invoke(target, m, values);
        }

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
            lock (_pressed) _pressed.Clear();
            Input._down.Clear();
            Application._quit = false;
            SrcValue = "";
            Time._time = Time._unscaledTime = Time._deltaTime = Time._unscaledDeltaTime = 0; Time._frameCount = 0; Time.timeScale = 1;
        }
    }
}
