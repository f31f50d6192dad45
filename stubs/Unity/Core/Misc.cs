// Stand-in for UnityEngine's runtime services and assets: Debug, Time, Screen, Input, Application, PlayerPrefs, attributes, Sprite/Texture/Material.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always true here, whereas in Unity it is false in a non-development player.
        /// </summary>
        public static bool isDebugBuild => true;
        /// <summary>
        /// Every overload writes to standard output, prefixed for warnings, errors and exceptions,
        /// and ignores the context object, which Unity uses to point at that object in the Editor.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }

    public static class Time
    {
        internal static float _time, _unscaledTime, _deltaTime, _unscaledDeltaTime;
        internal static int _frameCount;
        /// <summary>
        /// The clock starts when this class is initialised, so realtimeSinceStartup counts from
        /// about its first use rather than from startup as in Unity.
        /// </summary>
        internal static readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time => _time;
        public static float deltaTime => _deltaTime;
        public static float unscaledTime => _unscaledTime;
        public static float unscaledDeltaTime => _unscaledDeltaTime;
        public static float realtimeSinceStartup => (float)_clock.Elapsed.TotalSeconds;
        public static int frameCount => _frameCount;
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    /// <summary>
    /// These sizes and this dpi are fixed whatever the display, unlike Unity, which reports the
    /// actual screen.
    /// </summary>
    public static class Screen
    {
        public static int width => 2048;
        public static int height => 1536;
        public static float dpi => 264;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        internal static bool _quit;
        /// <summary>
        /// isEditor, platform and internetReachability are fixed values here. Quit, OpenURL and
        /// ExternalEval only print, and Quit also sets the flag. In Unity they report on and act on
        /// the real player.
        /// </summary>
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version => "1.0";
        /// <summary>
        /// Defaults to 30 here, whereas Unity starts at -1, the platform's default rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = 30;
        /// <summary>
        /// The process's working directory, not a per-application folder as in Unity.
        /// </summary>
        public static string persistentDataPath => Directory.GetCurrentDirectory();
        public static string srcValue => UnityHost.SrcValue ?? "";
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void Quit() { Console.WriteLine("Application.Quit"); _quit = true; }
        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL: " + url);
        public static void ExternalEval(string script) => Console.WriteLine("Application.ExternalEval: " + script);
    }

    /// <summary>
    /// Values live in a JSON file in the working directory, read in full on first access and
    /// written only by Save. Unity keeps them in platform storage and also writes them when the
    /// application quits.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";
        static Dictionary<string, object> _values;
        static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, object>();
                if (File.Exists(FileName))
                    foreach (var p in Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(FileName)).Properties())
                        _values[p.Name] = p.Value.Type == Newtonsoft.Json.Linq.JTokenType.Integer ? p.Value.ToObject<int>() : p.Value.Type == Newtonsoft.Json.Linq.JTokenType.Float ? p.Value.ToObject<float>() : (object)p.Value.ToString();
                return _values;
            }
        }
        internal static void Reset() => _values = null;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();
        public static void Save() => File.WriteAllText(FileName, Newtonsoft.Json.JsonConvert.SerializeObject(Values, Newtonsoft.Json.Formatting.Indented));
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public class Texture : Object { public int width, height; public FilterMode filterMode = FilterMode.Bilinear; }
    public class Texture2D : Texture
    {
        Color[] _pixels = new Color[0];
        public Texture2D() { }
        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public bool Resize(int width, int height) { this.width = width; this.height = height; _pixels = new Color[width * height]; return true; }
        public Color[] GetPixels() => (Color[])_pixels.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, _pixels, Math.Min(colors.Length, _pixels.Length));
        /// <summary>
        /// Apply and ReadPixels do nothing here, whereas Unity uploads the pixels to the GPU and
        /// copies pixels from the active render target into the texture.
        /// </summary>
        public void Apply() { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        /// Reads the size from a PNG header (the stand-in decodes no pixels).
        public bool LoadImage(byte[] data)
        {
            // Only PNG data loads, and anything else, JPG included, returns false, whereas Unity
            // also decodes JPG. After a load the pixels are all zero, since Resize replaces the
            // array.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            Resize(data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19], data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]);
            return true;
        }
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++) { Color32 c = _pixels[y * width + x]; raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4); }
            }
            var z = new MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", new[] { (byte)(width >> 24), (byte)(width >> 16), (byte)(width >> 8), (byte)width, (byte)(height >> 24), (byte)(height >> 16), (byte)(height >> 8), (byte)height, (byte)8, (byte)6, (byte)0, (byte)0, (byte)0 });
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, body, 0); data.CopyTo(body, 4);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            crc ^= 0xFFFFFFFF;
            int n = data.Length;
            s.Write(new[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n }, 0, 4);
            s.Write(body, 0, body.Length);
            s.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
        }
    }
    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public Vector2 pivot { get; internal set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
    }
    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; foreach (var v in source._values) _values[v.Key] = v.Value; }
        public void SetFloat(string name, float value) => _values[name] = value;
        public void SetTextureOffset(string name, Vector2 value) => _values[name + "_ST"] = value;
    }

    public class UnityException : Exception { public UnityException() { } public UnityException(string message) : base(message) { } }

    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public static class QualitySettings
    {
        static int _level = 5;
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int GetQualityLevel() => _level;
        public static void SetQualityLevel(int index) => _level = Math.Max(0, Math.Min(index, names.Length - 1));
    }

    public static class RenderSettings { public static float ambientIntensity { get; set; } = 1; }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}

namespace UnityEngine.Networking { internal static class Module { } }
namespace UnityEngine.SocialPlatforms { internal static class Module { } }

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAs : Attribute { public FormerlySerializedAs(string oldName) { } }
}
