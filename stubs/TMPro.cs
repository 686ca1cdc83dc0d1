// A stand-in for TextMesh Pro that lets the game's scripts run without Unity: a text and a dropdown.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int selected;

        // As in Unity, a new value is kept within the options and reported only when it changes.
        public int value
        {
            get { return selected; }
            set
            {
                value = Math.Clamp(value, 0, options.Count - 1);
                if (value == selected) return;
                selected = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
