// Stand-in for UnityEngine.SceneManagement, Resources and WWW: scenes built from the host's scene table, placeholder assets, real HTTP.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> _pending = new List<(string, LoadSceneMode, AsyncOperation)>();

        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => _pending.Add((sceneName, mode, new AsyncOperation()));
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            _pending.Add((sceneName, mode, op));
            return op;
        }

        internal static void Reset() => _pending.Clear();

        internal static void ProcessPending()
        {
            foreach (var p in _pending.ToList())
            {
                if (!p.op.allowSceneActivation) { p.op._progress = 0.9f; continue; }
                _pending.Remove(p);
                Load(p.name, p.mode);
                p.op.Finish();
            }
        }

        internal static void Load(string name, LoadSceneMode mode)
        {
            if (!UnityHost.Scenes.TryGetValue(name, out var roots)) { Debug.LogError($"Scene '{name}' couldn't be loaded because it is not in the host's scene table"); return; }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in Engine.Live().Where(g => g._transform._parent == null && g._scene != Engine.DontDestroyScene)) Engine.DestroyNow(g);
            }
            string active = Engine.ActiveScene;
            Engine.ActiveScene = name;
            var built = Engine.Build(roots, n => new GameObject(n) { _activeSelf = false, _placeholder = true });
            // Where the table gives the scene a canvas, its other objects stand under it (not shown while it is disabled).
            var canvas = built.OfType<Canvas>().FirstOrDefault();
            if (canvas != null) foreach (var c in built.Where(c => c != canvas)) c.transform.SetParent(canvas.transform, false);
            foreach (var c in built) Engine.Fill(c, 0);
            foreach (var c in built) c.gameObject.SetActive(true);
            if (mode == LoadSceneMode.Additive) Engine.ActiveScene = active;
        }
    }
}

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object _asset;
        public Object asset => _asset;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> _cache = new Dictionary<(string, Type), Object>();
        internal static void Reset() => _cache.Clear();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        /// <summary>
        /// A path with no asset behind it still yields a placeholder here, where Unity returns
        /// null; a request for Object is served as a GameObject.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
            if (_cache.TryGetValue((path, type), out var hit)) return hit;
            string last = path.Substring(path.LastIndexOf('/') + 1);
            Object asset;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = Template(path, last);
                asset = type == typeof(GameObject) ? go : go.GetComponent(type) ?? Engine.AddComponent(go, type, false);
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = last;
                // A data asset the game ships (Resources/<path>.json beside the program) fills its fields.
                string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (System.IO.File.Exists(file)) Newtonsoft.Json.JsonConvert.PopulateObject(System.IO.File.ReadAllText(file), asset);
            }
            return _cache[(path, type)] = asset;
        }
        static GameObject Template(string path, string last)
        {
            if (_cache.TryGetValue((path, typeof(GameObject)), out var hit)) return (GameObject)hit;
            Engine.BuildingAsset = true;
            try
            {
                var go = new GameObject(last) { _placeholder = true };
                var type = Engine.FindType(UnityHost.PrefabScripts.TryGetValue(last, out var script) ? script : last, typeof(MonoBehaviour));
                if (type != null)
                {
                    var root = Engine.AddComponent(go, type, false);
                    // The prefab's other objects (the host's prefab table) are its children.
                    var parts = UnityHost.Prefabs.TryGetValue(last, out var entries) ? Engine.Build(entries, n => Engine.Child(root, n)) : new List<Component>();
                    Engine.Fill(root, 0);
                    foreach (var c in parts) Engine.Fill(c, 0);
                }
                _cache[(path, typeof(GameObject))] = go;
                return go;
            }
            finally { Engine.BuildingAsset = false; }
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The request is finished before it is returned, while Unity completes a load request
            // on a later frame.
            var r = new ResourceRequest { _asset = Load(path, type) };
            r.Finish();
            return r;
        }
        /// <summary>
        /// Nothing is unloaded, and the operation is done at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object _asset;
        public Object asset => _asset;
    }

    /// A downloaded bundle; its assets are blank placeholders named like the asked asset.
    public class AssetBundle : Object
    {
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            var a = (Object)Activator.CreateInstance(typeof(T), true);
            a.name = name;
            var r = new AssetBundleRequest { _asset = a };
            r.Finish();
            return r;
        }
    }

    public static class Caching
    {
        internal static readonly HashSet<(string, int)> _cached = new HashSet<(string, int)>();
        public static bool IsVersionCached(string url, int version) { lock (_cached) return _cached.Contains((url, version)); }
        public static bool CleanCache() { lock (_cached) _cached.Clear(); return true; }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient _http = new HttpClient();
        readonly Task _task;
        byte[] _bytes;
        string _error;
        public string url { get; }
        public WWW(string url)
        {
            this.url = url;
            _task = Task.Run(async () =>
            {
                try
                {
                    var resp = await _http.GetAsync(url);
                    _bytes = await resp.Content.ReadAsByteArrayAsync();
                    if (!resp.IsSuccessStatusCode) _error = $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
                }
                catch (Exception e) { _error = e.GetBaseException().Message; _bytes = new byte[0]; }
            });
        }
        public bool isDone => _task.IsCompleted;
        public override bool keepWaiting => !isDone;
        public string error => isDone ? _error : null;
        public byte[] bytes => isDone ? _bytes : new byte[0];
        public string text => isDone && _bytes != null ? System.Text.Encoding.UTF8.GetString(_bytes) : "";
        public Texture2D texture { get { var t = new Texture2D(2, 2) { name = url }; t.LoadImage(bytes); return t; } }
        public Texture2D textureNonReadable => texture;
        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);
        /// <summary>
        /// Empty here, while Unity's Dispose aborts a download still in progress.
        /// </summary>
        public void Dispose() { }
        /// <summary>
        /// Encodes a space as %20, so "a b" gives "a%20b"; Unity's EscapeURL gives "a+b".
        /// </summary>
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        public AssetBundle assetBundle => isDone && _error == null ? new AssetBundle { name = url } : null;
        /// <summary>
        /// Always downloads and records the url and version only after a success, while Unity loads
        /// an already cached version from the cache.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            var w = new WWW(url);
            w._task.ContinueWith(_ => { if (w._error == null) lock (Caching._cached) Caching._cached.Add((url, version)); });
            return w;
        }
    }
}
