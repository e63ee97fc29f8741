/*
 * Stand-in for Unity's UI types (UnityEngine.UI, UnityEngine.EventSystems): graphics keep their
 * color, sprite and text for the console's `show`; the renderer is not rebuilt. A ScrollRect moves
 * its content by a drag's distance and raises its value-changed event.
 */
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 delta;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        /// <summary>Sizes come from the art, which is blank here; the size is kept.</summary>
        public virtual void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// The value-changed event. A listener stands for one set on the prefab: a method of an
        /// object, which a clone calls on its own copy of that object (see Host.Clone).
        /// </summary>
        public class ScrollRectEvent
        {
            internal List<Action> listeners = new List<Action>();

            public void AddListener(Action call) { listeners.Add(call); }

            internal void Invoke() { foreach (Action call in listeners.ToArray()) call(); }
        }

        public RectTransform content;
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public virtual void OnBeginDrag(PointerEventData eventData) { }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content != null)
            {
                content.localPosition += (Vector3)eventData.delta;
                onValueChanged.Invoke();
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData) { }

        public virtual void StopMovement() { velocity = Vector2.zero; }
    }

    public class Scrollbar : UIBehaviour
    {
        public float value;
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Names the namespace the debug routes import; nothing in it is called.</summary>
    internal static class NetworkingNamespace { }
}
