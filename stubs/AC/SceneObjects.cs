// Stand-in for the adventure framework's scene objects (namespace AC): menus, sounds, the player,
// hotspots, action lists and the main camera. Each does the part of its work the game relies on,
// in game time: sounds fade and stop, the player walks to a point, action lists run their actions.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AC
{
    public class Menu : UnityEngine.Object
    {
        bool isOn;
        public Menu(string title) { name = title; }
        public void TurnOn(bool doFade = true) => isOn = true;
        public void TurnOff(bool doFade = true) => isOn = false;
        public bool IsOff() => !isOn;
        public bool IsVisible() => isOn;
    }

    public static class PlayerMenus
    {
        /// <summary>The menus made in the framework's menu editor.</summary>
        public static readonly List<Menu> menus = new List<Menu>();
        public static Menu GetMenuWithName(string menuName) => menus.FirstOrDefault(m => m.name == menuName);
    }

    /// <summary>Plays through the AudioSource on its object; fades move the volume over time.</summary>
    public class Sound : MonoBehaviour
    {
        public SoundType soundType;
        public float relativeVolume = 1;
        public float maxVolume = 1;
        float fadeFrom, fadeTo, fadeLength;
        double fadeStart = -1;

        AudioSource Source => GetComponent<AudioSource>();

        public void FadeIn(float fadeTime, bool loop)
        {
            Source.loop = loop;
            Source.Play();
            Fade(0, maxVolume, fadeTime);
        }

        public void FadeOut(float fadeTime) => Fade(Source.volume, 0, fadeTime);

        void Fade(float from, float to, float time)
        {
            (fadeFrom, fadeTo, fadeLength, fadeStart) = (from, to, time, Time.time);
            Source.volume = from;
        }

        public void Stop()
        {
            fadeStart = -1;
            Source.Stop();
        }

        public bool IsPlaying() => Source.isPlaying;
        public float GetClipLength() => Source.clip ? Source.clip.length : 0;

        void Update()
        {
            if (fadeStart < 0) return;
            float t = fadeLength <= 0 ? 1 : Mathf.Clamp01((float)((Time.time - fadeStart) / fadeLength));
            Source.volume = fadeFrom + (fadeTo - fadeFrom) * t;
            if (t < 1) return;
            fadeStart = -1;
            if (fadeTo == 0) Source.Stop();
        }
    }

    /// <summary>Walks toward the point it is sent to, each frame, at its walk or run speed.</summary>
    public class Player : MonoBehaviour
    {
        public float walkSpeedScale = 2, runSpeedScale = 6;
        public string idleAnimSprite = "AntIdle", walkAnimSprite = "AntWalkC", runAnimSprite = "AntRun";
        public AudioClip walkSound;
        public bool isRunning;
        public Transform spriteChild;
        public Sound soundChild;
        public CharDirection spriteDirection = CharDirection.Down;
        public bool lockDirection;
        Vector3? target;

        public void SetSpriteDirection(CharDirection direction, bool isLocked = false)
        {
            spriteDirection = direction;
            lockDirection = isLocked;
        }

        public void MoveToPoint(Vector3 point, bool run = false)
        {
            target = new Vector3(point.x, point.y, transform.position.z);
            isRunning = run;
        }

        public bool IsMovingAlongPath() => target.HasValue;
        public void Halt() => target = null;
        public Vector3 GetMoveDirection() => target.HasValue ? (target.Value - transform.position).normalized : Vector3.zero;

        void Update()
        {
            if (!target.HasValue) return;
            Vector3 offset = target.Value - transform.position;
            float step = (isRunning ? runSpeedScale : walkSpeedScale) * Time.deltaTime;
            if (offset.magnitude <= step) { transform.position = target.Value; target = null; }
            else transform.position += offset.normalized * step;
        }
    }

    public class Marker : MonoBehaviour { }

    public class HotspotButton { public bool isDisabled; }

    public class Hotspot : MonoBehaviour
    {
        public bool isOn = true;
        public Marker walkToMarker;
        public List<HotspotButton> invButtons = new List<HotspotButton>();
        public ActionList useInteraction;

        public bool IsOn() => isOn;

        public void RunUseInteraction(int buttonIndex)
        {
            Debug.Log("Hotspot " + name + " use interaction");
            if (useInteraction) useInteraction.Interact();
        }
    }

    /// <summary>A scene action list: Interact runs the actions the scene gave it.</summary>
    public class ActionList : MonoBehaviour
    {
        public List<Action> actions = new List<Action>();

        public void Interact()
        {
            Debug.Log("ActionList " + name);
            foreach (Action action in actions) action();
        }
    }

    /// <summary>An action list kept as an asset: Interact runs its actions.</summary>
    public class ActionListAsset : ScriptableObject
    {
        public List<Action> actions = new List<Action>();

        public void Interact()
        {
            Debug.Log("ActionListAsset " + name);
            foreach (Action action in actions) action();
        }
    }

    /// <summary>A game camera; the main camera takes its view.</summary>
    public class _Camera : MonoBehaviour
    {
        public UnityEngine.Camera _camera => GetComponent<UnityEngine.Camera>();
    }

    /// <summary>Follows its attached camera's size each frame and keeps the shake it was given.</summary>
    public class MainCamera : MonoBehaviour
    {
        public _Camera attachedCamera;
        public float shakeIntensity;
        public CameraShakeEffect shakeEffect;
        double shakeEnd;

        public bool IsShaking() => shakeIntensity > 0 && Time.time < shakeEnd;

        public void Shake(float intensity, float duration, CameraShakeEffect effect)
        {
            (shakeIntensity, shakeEffect, shakeEnd) = (intensity, effect, Time.time + duration);
            Debug.Log("Camera shake " + effect + " of " + intensity + " started");
        }

        public void StopShaking() => shakeIntensity = 0;

        void Update()
        {
            UnityEngine.Camera camera = GetComponent<UnityEngine.Camera>();
            if (camera && attachedCamera) camera.orthographicSize = attachedCamera._camera.orthographicSize;
        }
    }
}
