// Stand-in for the Unity engine's UI, events and event systems: graphics with their cross-fades,
// buttons, sliders, UnityEvents and EventTrigger. Nothing is drawn; the state is kept and read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (UnityAction call in listeners.ToList()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToList()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    /// <summary>Runs its entries when the host presses the pointer on its object (Host.PointerDown).</summary>
    public class EventTrigger : MonoBehaviour
    {
        public List<Entry> triggers = new List<Entry>();

        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        float fadeFrom = 1, fadeTo = 1, fadeLength;
        double fadeStart;

        /// <summary>The alpha the cross-fade has reached at the current time.</summary>
        public float crossFadeAlpha => fadeLength <= 0 || Host.now >= fadeStart + fadeLength ? fadeTo : fadeFrom + (fadeTo - fadeFrom) * (float)((Host.now - fadeStart) / fadeLength);

        /// <summary>
        /// ignoreTimeScale is ignored here. Unity uses unscaled time when it is true.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = crossFadeAlpha;
            fadeTo = alpha;
            fadeStart = Host.now;
            fadeLength = duration;
        }
    }

    public class Image : Graphic { public Sprite sprite; }
    public class RawImage : Graphic { public Texture texture; }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public Graphic targetGraphic;
    }

    public class Slider : Behaviour
    {
        public class SliderEvent : Events.UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float current;

        /// <summary>Between 0 and 1; a change raises onValueChanged.</summary>
        public float value
        {
            get => current;
            set
            {
                // The range is fixed at 0 to 1. Unity clamps to minValue and maxValue instead.
                value = Mathf.Clamp01(value);
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
