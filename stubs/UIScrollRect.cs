// Stand-in for Unity's UI ScrollRect (UnityEngine.UI): drags and inertia move the content; onValueChanged reports the normalized position.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] RectTransform m_Content;
        public RectTransform content { get => m_Content; set => m_Content = value; }
        [SerializeField] bool m_Horizontal = true, m_Vertical = true, m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        bool _dragging;
        Vector2 _prev;

        /// <summary>
        /// Starts a drag for any pointer button; Unity's ScrollRect begins and follows drags only
        /// for the left button.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { if (isActiveAndEnabled) _dragging = true; }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || !isActiveAndEnabled) return;
            var d = eventData.delta;
            if (!horizontal) d.x = 0;
            if (!vertical) d.y = 0;
            // Moves the content by the raw pointer delta with no bounds. Unity's ScrollRect holds
            // the content at its edges by its movement type, which is elastic by default and
            // springs it back.
            content.anchoredPosition += d;
        }

        public virtual void OnEndDrag(PointerEventData eventData) { _dragging = false; }

        public void StopMovement() { velocity = Vector2.zero; }

        protected virtual void OnEnable() { EngineHost.frame += LateUpdate; }
        protected virtual void OnDisable() { EngineHost.frame -= LateUpdate; _dragging = false; }

        // Unity's LateUpdate, run on the host's frame event after the frame's updates: a released content glides on
        // with decaying velocity, a dragged one measures it; any move of the content raises onValueChanged.
        protected virtual void LateUpdate()
        {
            if (!content) return;
            float dt = Time.unscaledDeltaTime;
            var pos = content.anchoredPosition;
            if (!_dragging && velocity != Vector2.zero)
            {
                var v = m_Inertia ? velocity * Mathf.Pow(m_DecelerationRate, dt) : Vector2.zero;
                if (Mathf.Abs(v.x) < 1) v.x = 0;
                if (Mathf.Abs(v.y) < 1) v.y = 0;
                velocity = v;
                content.anchoredPosition = pos += v * dt;
            }
            if (_dragging && m_Inertia && dt > 0) velocity = Vector2.Lerp(velocity, (pos - _prev) / dt, dt * 10);
            if (pos != _prev) { _prev = pos; onValueChanged.Invoke(normalizedPosition); }
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(GetNormalizedPosition(0), GetNormalizedPosition(1));
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get => GetNormalizedPosition(0); set => SetNormalizedPosition(value, 0); }
        /// <summary>
        /// Read-only in this stub, while Unity's verticalNormalizedPosition can also be set.
        /// </summary>
        public float verticalNormalizedPosition => GetNormalizedPosition(1);

        // Along an axis, how far the view's rect (this object's) has travelled over the content: 0 with their
        // low edges together, 1 with their high edges together.
        float Hidden(int axis) => content.rect.size[axis] - GetComponent<RectTransform>().rect.size[axis];
        float Offset(int axis)
        {
            var view = GetComponent<RectTransform>();
            Vector2 min = view.InverseTransformPoint(content.TransformPoint(content.rect.min));
            return view.rect.min[axis] - min[axis];
        }
        float GetNormalizedPosition(int axis)
        {
            float h = Hidden(axis), o = Offset(axis);
            return h <= 0.001f ? (o > 0 ? 1 : 0) : o / h;
        }
        void SetNormalizedPosition(float value, int axis)
        {
            var p = content.anchoredPosition;
            p[axis] += Offset(axis) - value * Hidden(axis);
            content.anchoredPosition = p;
            var v = velocity; v[axis] = 0; velocity = v;
        }
    }
}
