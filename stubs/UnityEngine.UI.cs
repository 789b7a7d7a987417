// Unity engine stand-in: not the real engine. The UI, event and TextMeshPro members that the scripts
// in src/ call; nothing is drawn, the host prints texts, images and buttons instead.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>A listener that throws is logged, and the others still run.</summary>
        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray())
            {
                try
                {
                    listener();
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        // A property, so each copy of a button gets its own event.
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
