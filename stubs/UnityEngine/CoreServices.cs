// Stand-in for the Unity engine's services: Debug (to the console), Application, PlayerPrefs (a file in
// persistentDataPath), Input (set by the player), Screen, an orthographic Camera, JsonUtility (Newtonsoft),
// TextAsset and WWW over local files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, Android = 11, WebGLPlayer = 17 }

    public enum SystemLanguage { English = 10, Portuguese = 28, Spanish = 34 }

    public enum KeyCode { Escape = 27, LeftShift = 304, LeftControl = 306 }

    public enum CameraClearFlags { SolidColor = 2, Depth = 3 }

    public static class Debug
    {
        /// <summary>Set by a test to keep the console quiet; the player leaves it on.</summary>
        public static bool Enabled { get; set; } = true;

        static void Write(string level, object message)
        {
            if (Enabled) Console.WriteLine(level + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message) { Write("", message); }
        /// <summary>
        /// The context object is ignored in this stub, unlike Unity, which links the log entry to
        /// that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        /// <summary>
        /// This stub draws nothing, unlike Unity, which shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Application
    {
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(AppContext.BaseDirectory, "persistent");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// The platform is always Android in this stub, unlike Unity, which reports the platform
        /// the game is actually running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string identifier { get { return "com.puzzle.minigame"; } }
        /// <summary>
        /// The language is always English in this stub, unlike Unity, which reports the device's
        /// language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static void Quit() { Engine.Quit(); }

        /// <summary>
        /// The URL is only printed here, unlike Unity, which opens it in the browser or another
        /// handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    var stored = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath));
                    foreach (var pair in stored) s_values[pair.Key] = pair.Value;
                }
                return s_values;
            }
        }

        internal static void Reload() { s_values = null; }

        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Every set writes the whole file at once in this stub, unlike Unity, which holds
            // changes in memory until Save is called or the application quits.
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }
    }

    public static class Input
    {
        static bool s_mouseHeld;
        static int s_downFrame = -1;
        static int s_upFrame = -1;
        static readonly Dictionary<KeyCode, int> s_keyDownFrame = new Dictionary<KeyCode, int>();
        static readonly HashSet<KeyCode> s_keysHeld = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>The player and tests press or release the mouse button; the change is seen in the next frame.</summary>
        public static void SetMouseButton(bool held)
        {
            if (held == s_mouseHeld) return;
            s_mouseHeld = held;
            if (held) s_downFrame = Time.frameCount + 1;
            else s_upFrame = Time.frameCount + 1;
        }

        /// <summary>The player and tests press a key for the next frame.</summary>
        public static void PressKey(KeyCode key) { s_keyDownFrame[key] = Time.frameCount + 1; }

        /// <summary>
        /// Only button 0 ever reads as held in this stub, unlike Unity, which also reports the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_downFrame == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_upFrame == Time.frameCount; }

        public static bool GetKeyDown(KeyCode key) { return s_keyDownFrame.TryGetValue(key, out var f) && f == Time.frameCount; }
        public static bool GetKey(KeyCode key) { return s_keysHeld.Contains(key) || GetKeyDown(key); }

        internal static void Reset()
        {
            s_mouseHeld = false;
            s_downFrame = s_upFrame = -1;
            s_keyDownFrame.Clear();
            s_keysHeld.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.SolidColor;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        public static Camera[] allCameras
        {
            get { return Engine.AllSceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray(); }
        }

        /// <summary>
        /// This stub renders nothing, unlike Unity, which renders the camera's view into its
        /// target.
        /// </summary>
        public void Render() { }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        }

        /// <summary>
        /// The camera's rotation and the perspective mode are ignored here, and p.z is simply added
        /// to the camera's z, unlike Unity, which applies the full camera transform and projection.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (p.y - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (w.y - c.y) / (2f * orthographicSize) + 0.5f, w.z - c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var v = WorldToViewportPoint(w);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttributes(typeof(SerializeField), true).Length > 0))
                    .Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        /// <summary>
        /// Newtonsoft also writes dictionaries and does not require [Serializable] on nested types,
        /// unlike Unity's JsonUtility, which skips both.
        /// </summary>
        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_settings);
        }

        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, s_settings); }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }

        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly int m_frame = Time.frameCount;

        public WWW(string url)
        {
            this.url = url;
            var path = url ?? "";
            if (path.StartsWith("file://")) path = path.Substring(7);
            if (path.StartsWith("jar:")) path = path.Substring(path.IndexOf('!') + 2);
            if (path.Length > 0 && File.Exists(path))
            {
                bytes = File.ReadAllBytes(path);
                text = System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
            }
            else
            {
                bytes = new byte[0];
                text = "";
                error = path.Length == 0 ? null : "Couldn't open file " + path;
            }
        }

        public string url { get; private set; }
        string m_text;
        bool m_disposed;
        /// <summary>As in Unity, the text is gone once the WWW is disposed: reading it then throws.</summary>
        public string text { get { if (m_disposed) throw new NullReferenceException("the WWW was disposed"); return m_text; } private set { m_text = value; } }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        /// <summary>A read is done from the frame after the request, as a download is never done within its frame.</summary>
        public bool isDone { get { return Time.frameCount > m_frame; } }
        public override bool keepWaiting { get { return !isDone; } }

        public void Dispose() { m_disposed = true; }
    }
}
