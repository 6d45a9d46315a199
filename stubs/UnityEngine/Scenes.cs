// Stand-in for the Unity engine's scene management, video player and Android bridge.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    /// <summary>Loading a scene destroys the objects not kept by DontDestroyOnLoad, makes it the
    /// active scene, then raises sceneLoaded (where the host builds the scene's objects, as a
    /// scene file would) and activeSceneChanged.</summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        static Scene active;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(int sceneBuildIndex) => Load(sceneBuildIndex);
        public static void LoadScene(string sceneName) => Load(Host.buildList.IndexOf(sceneName));

        /// <summary>
        /// The load happens at once, inside the caller; Unity completes LoadScene in the next
        /// frame.
        /// </summary>
        static void Load(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= Host.buildList.Count)
            {
                Debug.LogError("Scene " + buildIndex + " is not in the build list");
                return;
            }
            foreach (GameObject go in GameObject.all.Where(g => g.transform.parent == null && !g.kept).ToList()) Object.Destroy(go);
            Scene previous = active;
            active = new Scene { name = Host.buildList[buildIndex], buildIndex = buildIndex };
            Debug.Log("Loaded scene " + active.name);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            activeSceneChanged?.Invoke(previous, active);
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            activeSceneChanged = null;
            active = new Scene { name = "", buildIndex = -1 };
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; }
        public VideoClip(string name, double length) { this.name = name; this.length = length; }
    }

    /// <summary>Prepare makes it prepared in the next frame; Play plays the clip for its length.</summary>
    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        int preparedAfterFrame = int.MaxValue;
        Texture frameTexture;
        bool playing;
        double started;

        public bool isPrepared => Time.frameCount > preparedAfterFrame;
        public Texture texture => isPrepared ? frameTexture ??= new Texture { name = clip?.name } : null;
        public bool isPlaying => playing && clip != null && Host.now < started + clip.length;

        public void Prepare() => preparedAfterFrame = Math.Min(preparedAfterFrame, Time.frameCount);

        public void Play()
        {
            playing = true;
            started = Host.now;
        }
    }
}

namespace UnityEngine
{
    /// <summary>The Java side of an Android device: every call is logged, object results are new
    /// objects named after the call, getPackageName answers the application's identifier.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string description;

        public AndroidJavaObject(string className, params object[] args) : this(Describe("new " + className, args), true) { }
        internal AndroidJavaObject(string description, bool log)
        {
            this.description = description;
            if (log) Debug.Log("AndroidJava: " + description);
        }

        static string Describe(string call, object[] args) => call + "(" + string.Join(", ", (args ?? new object[] { null }).Select(a => a?.ToString() ?? "null")) + ")";

        protected T Result<T>(string call)
        {
            Debug.Log("AndroidJava: " + call);
            if (typeof(T) == typeof(string)) return (T)(object)(call.EndsWith(".getPackageName()") ? Application.identifier : null);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(call, false) : default;
        }

        public void Call(string methodName, params object[] args) => Result<object>(Describe(description + "." + methodName, args));
        public T Call<T>(string methodName, params object[] args) => Result<T>(Describe(description + "." + methodName, args));
        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(Describe(description + "." + methodName, args));
        public T GetStatic<T>(string fieldName) => Result<T>(description + "." + fieldName);
        public override string ToString() => description;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false) { }
    }
}
