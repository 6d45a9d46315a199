// Stand-in for the Unity engine's player loop: what the engine does between frames, driven by a
// host program (the example or a test) in place of the real engine. One Step is one frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static double now;
        internal static readonly List<(MonoBehaviour target, string method, double time)> invokes = new List<(MonoBehaviour, string, double)>();

        /// <summary>The scene names of the build, in build-index order.</summary>
        public static readonly List<string> buildList = new List<string>();

        /// <summary>Advances one frame: Starts, Updates, due coroutines and Invokes, then clears
        /// the input pressed for the frame.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            now += deltaTime;
            Time.time = (float)now;
            Time.deltaTime = deltaTime;
            Time.frameCount++;
            foreach (MonoBehaviour b in MonoBehaviour.all.ToList())
                if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled && b.addedFrame < Time.frameCount)
                {
                    b.started = true;
                    b.Call("Start");
                }
            foreach (MonoBehaviour b in MonoBehaviour.all.ToList())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) b.Call("Update");
            foreach (Coroutine c in Coroutine.all.ToList()) if (c.Due) c.Step();
            Coroutine.all.RemoveAll(c => c.done);
            foreach (var call in invokes.Where(i => i.time <= now + 1e-6).ToList())
            {
                invokes.Remove(call);
                if (call.target) call.target.Call(call.method);
            }
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given simulated seconds.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (double end = now + seconds - 1e-6; now < end;) Step(deltaTime);
        }

        /// <summary>Empties the engine: no objects, no scene handlers, time zero, default settings.
        /// Prefs start empty in a new data folder unless keepData is set, which is how a restart
        /// of the same installation looks.</summary>
        public static void Reset(bool keepData = false)
        {
            foreach (GameObject go in GameObject.all.Where(g => g.transform.parent == null).ToList()) Object.Destroy(go);
            MonoBehaviour.all.Clear();
            Coroutine.all.Clear();
            invokes.Clear();
            buildList.Clear();
            SceneManager.Reset();
            now = 0;
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            Input.Reset();
            Application.Reset(keepData);
            PlayerPrefs.Reload();
            Screen.width = 1920;
            Screen.height = 1080;
            Debug.logs.Clear();
            Random.InitState(0);
            AC.KickStarter.Reset();
            global::DevicePlugins.Reset();
        }

        public static void PressKey(KeyCode key) => Input.down.Add(key);
        public static void HoldKey(KeyCode key, bool held) { if (held) Input.held.Add(key); else Input.held.Remove(key); }
        public static void PressButton(string button) => Input.buttons.Add(button);
        public static void MoveMouse(Vector3 position) => Input.mousePosition = position;
        public static void Click(Vector3 position) { Input.mousePosition = position; Input.mouse[0] = true; }
        public static void Touch(params Touch[] touches) => Input.touches.AddRange(touches);

        /// <summary>Presses the pointer on an object: its EventTriggers' PointerDown entries run.</summary>
        public static void PointerDown(GameObject target)
        {
            foreach (EventTrigger trigger in target.GetComponentsInChildren<EventTrigger>())
                foreach (EventTrigger.Entry entry in trigger.triggers.Where(e => e.eventID == EventTriggerType.PointerDown))
                    entry.callback.Invoke(new BaseEventData());
        }

        /// <summary>Sends OnApplicationPause or OnApplicationFocus to every active behaviour.</summary>
        public static void SendApplicationMessage(string message, bool value)
        {
            foreach (MonoBehaviour b in MonoBehaviour.all.ToList()) if (!b.destroyed && b.isActiveAndEnabled) b.Call(message, value);
        }

        /// <summary>The next Random.Range calls take these fractions of their range, in order.</summary>
        public static void NextRandom(params float[] fractions) { foreach (float f in fractions) Random.queued.Enqueue(f); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None, Escape, Space, Return, LeftAlt, RightAlt }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        internal static readonly HashSet<string> buttons = new HashSet<string>();
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static bool[] mouse = new bool[3];

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key) || down.Contains(key);
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);
        public static bool GetMouseButtonDown(int button) => mouse[button];
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        internal static void EndFrame()
        {
            down.Clear();
            buttons.Clear();
            touches.Clear();
            mouse = new bool[3];
        }

        internal static void Reset()
        {
            EndFrame();
            held.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed fields that the host sets, 1920 by 1080 after a reset, where Unity reports the
        /// real screen size through read-only properties.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public enum RuntimePlatform { WindowsPlayer, WindowsEditor, LinuxPlayer, OSXPlayer, IPhonePlayer, Android }

    public enum SystemLanguage { English, Ukrainian, Russian, German, Italian, French, Spanish, ChineseSimplified, ChineseTraditional, Japanese, Korean, Portuguese, Finnish, Polish, Dutch, Unknown }

    public static class Application
    {
        public static RuntimePlatform platform;
        public static bool isEditor;
        public static string productName, identifier, persistentDataPath;
        public static SystemLanguage systemLanguage;
        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested;

        /// <summary>
        /// Records the address and logs it, but opens nothing, unlike Unity, which hands the
        /// address to the system.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
            openedURLs.Add(url);
        }

        /// <summary>
        /// Only sets quitRequested, so the program keeps running, unlike a Unity player, which
        /// exits.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitRequested = true;
        }

        internal static void Reset(bool keepData)
        {
            platform = RuntimePlatform.WindowsPlayer;
            isEditor = false;
            productName = "AntVentor";
            identifier = "com.example.game";
            systemLanguage = SystemLanguage.English;
            openedURLs.Clear();
            quitRequested = false;
            // Unity gives each application one fixed data folder; here each reset without keepData
            // makes a fresh temporary folder, so prefs start empty.
            if (!keepData || persistentDataPath == null)
                persistentDataPath = Directory.CreateTempSubdirectory("game-").FullName;
        }
    }

    public static class Debug
    {
        /// <summary>Every line logged since the last reset.</summary>
        public static readonly List<string> logs = new List<string>();

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);

        static void Write(string kind, object message)
        {
            logs.Add(kind + message);
            Console.WriteLine($"[{Time.time,7:0.00}] {kind}{message}");
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random(0);
        internal static readonly Queue<float> queued = new Queue<float>();

        public static void InitState(int seed) { random = new System.Random(seed); queued.Clear(); }
        /// <summary>
        /// The host's queued fractions come first, which Unity's Random has no way to do; after
        /// them comes a seeded System.Random, whose sequence for a seed differs from Unity's.
        /// </summary>
        static double Next() => queued.Count > 0 ? queued.Dequeue() : random.NextDouble();
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : minInclusive + (int)(Next() * (maxExclusive - minInclusive));
        /// <summary>
        /// Next stays below 1 unless a queued fraction is 1, so maxInclusive is returned only then,
        /// while Unity's float Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)Next() * (maxInclusive - minInclusive);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Abs(float f) => Math.Abs(f);
    }

    /// <summary>Kept in a file under Application.persistentDataPath, written on each change.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data => store ??= File.Exists(FilePath) ? System.Text.Json.JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

        internal static void Reload() => store = null;

        static void Set<T>(Dictionary<string, T> values, string key, T value)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
            values[key] = value;
            // Each change is written to the file at once, where Unity writes prefs to disk on Save
            // or when the application quits.
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Data));
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(Data.ints, key, value);
        public static void SetFloat(string key, float value) => Set(Data.floats, key, value);
        public static void SetString(string key, string value) => Set(Data.strings, key, value);
        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            bool removed = Data.ints.Remove(key) | Data.floats.Remove(key) | Data.strings.Remove(key);
            if (removed) Save();
        }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }
    }

    /// <summary>Loads text assets that an assembly embeds under Resources/.</summary>
    public static class Resources
    {
        /// <summary>
        /// Only text assets embedded in a loaded assembly are found, and a T other than TextAsset
        /// gives null, unlike Unity, which loads any asset type under a Resources folder.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                foreach (string resource in assembly.GetManifestResourceNames().Where(r => Path.ChangeExtension(r, null) == "Resources/" + path))
                    using (var reader = new StreamReader(assembly.GetManifestResourceStream(resource)))
                        return new TextAsset(reader.ReadToEnd()) { name = path } as T;
            return null;
        }
    }
}
