// Stand-in for the Unity engine's UI components (UnityEngine.UI) and events (UnityEngine.Events): each
// keeps its values for the game's code and the host to read; no layout is computed and nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> Listeners = new List<UnityAction<T0>>();

        public int ListenerCount { get { return Listeners.Count; } }

        public void AddListener(UnityAction<T0> call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in Listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material { get; set; }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic {}

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class LayoutElement : Behaviour
    {
        public float preferredHeight = -1f;
    }

    public class RectOffset
    {
        public int left;
        public int bottom;
    }

    public class VerticalLayoutGroup : Behaviour
    {
        public float spacing;
        public RectOffset padding = new RectOffset();
    }

    public class ContentSizeFitter : Behaviour
    {
        public void SetLayoutVertical() {}
    }

    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> {}

        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();
    }
}
