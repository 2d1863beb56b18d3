// Stands in for the Unity engine's UI, events and event systems (not Unity's code; written from the game's calls).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() => listeners.Clear();
        // As in Unity, a listener whose target is a destroyed Object is not invoked.
        internal IEnumerable<T> Live<T>() => listeners.ToList().Where(l => !(l.Target is UnityEngine.Object o) || o != null).Cast<T>();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (UnityAction l in Live<UnityAction>()) l();
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> l in Live<UnityAction<T0>>()) l(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public abstract class AbstractEventData { }
    public class BaseEventData : AbstractEventData { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        /// <summary>
        /// Does nothing here, unlike Unity, which changes the current selection and sends deselect
        /// and select events.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { }
    }

    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4 }

    public class EventTrigger : MonoBehaviour
    {
        /// <summary>
        /// Entries are only stored; nothing here runs them on pointer events, unlike Unity, which
        /// invokes each matching entry's callback.
        /// </summary>
        public List<Entry> triggers { get; set; } = new List<Entry>();

        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public class ButtonClickedEvent : UnityEvent { }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Toggle : Selectable
    {
        bool on = true;
        ToggleGroup g;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleGroup group
        {
            get => g;
            // Joining a group leaves its other toggles alone even when this one is on, unlike
            // Unity, which turns them off.
            set { g?.toggles.Remove(this); g = value; g?.toggles.Add(this); }
        }

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                // Turning off a group's only toggle that is on is allowed here; Unity keeps it on
                // unless the group allows switch-off.
                on = value;
                if (value && g != null) foreach (var t in g.toggles.Where(t => t != this).ToList()) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        int v;
        public Text captionText { get; set; }
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public class DropdownEvent : UnityEvent<int> { }

        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        public int value
        {
            get => v;
            set
            {
                value = Math.Max(0, Math.Min(value, options.Count - 1));
                if (v == value) return;
                v = value;
                Refresh();
                onValueChanged.Invoke(v);
            }
        }

        void Refresh()
        {
            if (captionText != null) captionText.text = v < options.Count ? options[v].text : "";
        }

        public void AddOptions(List<OptionData> list) { options.AddRange(list); Refresh(); }
        public void AddOptions(List<string> list) => AddOptions(list.Select(s => new OptionData(s)).ToList());
        public void ClearOptions() { options.Clear(); v = 0; Refresh(); }
    }

    public class InputField : Selectable
    {
        string t = "";
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        public string text
        {
            get => t;
            set
            {
                value = value ?? "";
                if (t == value) return;
                t = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        float v;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public class SliderEvent : UnityEvent<float> { }

        public float value
        {
            get => v;
            set
            {
                // No clamp here, unlike Unity, which keeps the value between minValue and maxValue
                // (0 and 1 by default).
                if (v == value) return;
                v = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredHeight { get; set; } = -1;
    }

    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
    }
}
