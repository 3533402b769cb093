// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): images, texts and buttons that
// keep their state; a button's onClick is invoked by the host's click.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A list of listeners called by Invoke.</summary>
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { this.listeners.Add(call); }
        public void Invoke() { foreach (var call in this.listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    /// <summary>A UI element with a colour.</summary>
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    /// <summary>A UI image.</summary>
    public class Image : Graphic
    {
        public Sprite sprite;
    }

    /// <summary>A UI text.</summary>
    public class Text : Graphic
    {
        public string text = "";
    }

    /// <summary>A UI button.</summary>
    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
