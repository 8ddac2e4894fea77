// A stand-in for the Unity engine: UI components (Canvas, Text, Image, Button, Toggle, Slider, Dropdown).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class GraphicRaycaster : MonoBehaviour
    {
    }

    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
    }

    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// Turning this off leaves the object selected in this stub, unlike Unity, which clears the
        /// EventSystem selection when the selected Selectable stops being interactable.
        /// </summary>
        public bool interactable { get; set; } = true;

        public void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // Host-facing: a click (pointer or submit) on the button.
        public void Press()
        {
            if (isActiveAndEnabled && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                onValueChanged.Invoke(on);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float val, min, max = 1f;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get => min; set { min = value; this.value = val; } }
        public float maxValue { get => max; set { max = value; this.value = val; } }

        public float value
        {
            get => val;
            set
            {
                float v = Math.Clamp(value, Math.Min(min, max), Math.Max(min, max));
                if (v == val)
                {
                    return;
                }
                val = v;
                onValueChanged.Invoke(val);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        int val;

        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public int value
        {
            get => val;
            set
            {
                if (options.Count == 0)
                {
                    return;
                }
                int v = Math.Clamp(value, 0, options.Count - 1);
                if (v == val)
                {
                    return;
                }
                val = v;
                onValueChanged.Invoke(val);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            val = 0;
        }

        public void AddOptions(List<string> texts)
        {
            foreach (var text in texts)
            {
                options.Add(new OptionData(text));
            }
        }
    }
}
