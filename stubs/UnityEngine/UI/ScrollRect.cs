// Stand-in for UnityEngine.UI.ScrollRect (Unity engine): scroll position held (0..1 each way) and mirrored to its scrollbars; no content is moved.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IInitializePotentialDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2,
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector2 m_Normalized = new Vector2(0f, 1f);

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
        public Vector2 velocity { get; set; }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_HorizontalScrollbar != null ? m_HorizontalScrollbar.value : m_Normalized.x; }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_VerticalScrollbar != null ? m_VerticalScrollbar.value : m_Normalized.y; }
            set { SetNormalizedPosition(value, 1); }
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_MovementType != MovementType.Unrestricted) value = Mathf.Clamp01(value);
            Vector2 n = m_Normalized;
            if ((axis == 0 ? n.x : n.y) == value) return;
            if (axis == 0) n.x = value; else n.y = value;
            m_Normalized = n;
            Scrollbar bar = axis == 0 ? m_HorizontalScrollbar : m_VerticalScrollbar;
            if (bar != null) bar.SetValueWithoutNotify(value);
            // Raised at once here; Unity raises it from LateUpdate after the content has moved.
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        /// <summary>
        /// Drags and scrolls move nothing here; Unity's OnDrag and OnScroll shift the content.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// Clears velocity for any button; Unity does so only for the left button.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData data) { }
    }
}
