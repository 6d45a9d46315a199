// Stand-in for the Unity engine's assets and scene components: sprites, renderers, text meshes,
// cameras, the animator and audio. Each keeps the state the game reads back and advances it in
// game time (clip lengths, animation states); nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { public Sprite(string name) { this.name = name; } }
    public class Texture : Object { }
    public class Font : Object { public Font(string name) { this.name = name; } }
    public class ScriptableObject : Object { }
    public class RuntimeAnimatorController : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingLayerID;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The first camera on an active object tagged MainCamera.</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        /// <summary>An orthographic camera: the screen's height spans twice the size in world units.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * unitsPerPixel, centre.y + (position.y - Screen.height / 2f) * unitsPerPixel, centre.z + position.z);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    /// <summary>A trigger plays the state of that name, which returns to "Empty" when its clip ends.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        /// <summary>Clip length in seconds of each state, as the host's animation clips give it.</summary>
        public Dictionary<string, float> clipLengths = new Dictionary<string, float>();
        string state = "Empty";
        double stateEnd;

        public void SetTrigger(string name)
        {
            state = name;
            stateEnd = Host.now + (clipLengths.TryGetValue(name, out float length) ? length : 0);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(Host.now < stateEnd ? state : "Empty");
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>Plays its clip in game time: isPlaying until the clip's length has passed, or
    /// until stopped when it loops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing;
        double started;

        public bool isPlaying => playing && enabled && clip != null && (loop || Host.now < started + clip.length);

        public void Play()
        {
            playing = true;
            started = Host.now;
        }

        public void Stop() => playing = false;
        public void Pause() => playing = false;
    }
}
