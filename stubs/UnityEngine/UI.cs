// Stand-in for the Unity engine's UI components and events: texts, images, buttons, toggles and
// toggle groups, sliders, input fields and canvas groups, keeping their state for the start to show.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> calls = new List<Delegate>();

        /// <summary>A copy whose listeners bound to objects of a copied prefab call the copies.</summary>
        internal UnityEventBase CopyMapped(Func<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var d in calls)
                copy.calls.Add(d.Target is Object ? Delegate.CreateDelegate(d.GetType(), map(d.Target), d.Method) : d);
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction c in calls.ToList()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg) { foreach (UnityAction<T0> c in calls.ToList()) c(arg); }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public Image image => GetComponent<Image>();
    }

    public class Toggle : Behaviour
    {
        bool on;
        public ToggleGroup group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        /// <summary>Switching on a toggle of a group switches the group's others off.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                // Switching a grouped toggle off always works here; Unity keeps the last toggle of
                // a group on unless the group's allowSwitchOff is set.
                if (on == value) return;
                on = value;
                if (on && group != null) group.TurnOthersOff(this);
                onValueChanged.Invoke(on);
            }
        }
    }

    public class ToggleGroup : Behaviour
    {
        [NonSerialized] readonly List<Toggle> toggles = new List<Toggle>();

        public void RegisterToggle(Toggle toggle)
        {
            if (!toggles.Contains(toggle)) toggles.Add(toggle);
            toggle.group = this;
        }

        internal void TurnOthersOff(Toggle on)
        {
            foreach (var t in toggles) if (t != on) t.isOn = false;
        }
    }

    public class Slider : Behaviour
    {
        float current;
        public float minValue = 0f, maxValue = 1f;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>A new value, kept within the range, fires onValueChanged.</summary>
        public float value
        {
            get => current;
            set
            {
                // Math.Clamp throws when minValue is above maxValue, whereas Unity's slider clamps
                // without an exception.
                float v = Math.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Behaviour
    {
        /// <summary>
        /// Setting text here fires nothing; in Unity, changing an InputField's text raises its
        /// onValueChanged.
        /// </summary>
        public string text = "";
    }
}
