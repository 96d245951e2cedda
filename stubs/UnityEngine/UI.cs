// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): plain values the game reads and writes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// Unlike Unity's Toggle, setting isOn here raises no onValueChanged event.
        /// </summary>
        public bool isOn;
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// Unlike Unity, which clamps Slider.value to its min and max and raises onValueChanged,
        /// this stub stores any value silently.
        /// </summary>
        public float value;
    }

    public class Scrollbar : Selectable
    {
        /// <summary>
        /// Unlike Unity, which clamps Scrollbar.value to 0..1 and notifies listeners, this stub
        /// stores any value silently.
        /// </summary>
        public float value;
    }

    public class ScrollRect : Behaviour
    {
        float h;   // the content comes back within its ends (Unity's elastic scroll settles there)
        public float horizontalNormalizedPosition { get => h; set => h = Mathf.Clamp01(value); }
        public Vector2 velocity;
    }
}
