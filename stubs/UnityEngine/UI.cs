// Part of the Unity engine stand-in: the UI components (UnityEngine.UI) with Unity's event firing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class UIBehaviour : MonoBehaviour { }

    public class Text : UIBehaviour
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : UIBehaviour
    {
        public Sprite sprite;
    }

    /// <summary>
    /// Nothing here invokes onClick; Unity's Button invokes it on a pointer click or a submit while
    /// interactable.
    /// </summary>
    public class Button : UIBehaviour
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : UIBehaviour
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        string current = "";

        public string text
        {
            get => current;
            set
            {
                value = value ?? "";
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(current);
            }
        }
    }

    public class Dropdown : UIBehaviour
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public Text captionText;
        int current;

        public int value
        {
            get => current;
            set
            {
                if (value == current || options.Count == 0) return;
                current = Mathf.Max(0, Mathf.Min(value, options.Count - 1));
                RefreshShownValue();
                onValueChanged.Invoke(current);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = current < options.Count ? options[current].text : "";
        }
    }

    public class Toggle : UIBehaviour
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(on);
            }
        }
    }

    /// <summary>
    /// Only holds its settings here; no children are arranged, unlike Unity's layout groups, which
    /// size and place them.
    /// </summary>
    public class VerticalLayoutGroup : UIBehaviour
    {
        public float spacing;
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public int constraintCount = 2;
    }
}
