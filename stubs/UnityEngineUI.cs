// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems): the widgets'
// state that the scripts set and read, button clicks and ScrollRect drags. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 delta;
    }

    public interface IEventSystemHandler { }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        [SerializeField] private float _fillAmount = 1;

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp(value, 0, 1); }
        }

        public void SetNativeSize() { }
    }

    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private readonly List<Action> _listeners = new List<Action>();
            public void AddListener(Action call) { _listeners.Add(call); }
            public void RemoveListener(Action call) { _listeners.Remove(call); }
            public void Invoke() { foreach (Action call in _listeners.ToArray()) call(); }
        }
    }

    public class CanvasGroup : MonoBehaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }

    public class Canvas : MonoBehaviour { }

    public class GridLayoutGroup : MonoBehaviour { }

    /// <summary>A drag moves the content by the pointer's delta along the axes that are allowed.</summary>
    public class ScrollRect : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }

        public virtual void OnDrag(PointerEventData eventData)
        {
            content.anchoredPosition += new Vector2(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0);
        }
    }
}
