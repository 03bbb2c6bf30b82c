// Stand-in for Unity's UI Button (UnityEngine.UI): pressed state and onClick from the pointer handlers.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Button : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] bool m_Interactable = true;
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        bool _down;

        // Interactable unless switched off here or by a CanvasGroup above it.
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var cg = t.GetComponent<CanvasGroup>();
                if (cg != null && !cg.interactable) return false;
            }
            return true;
        }

        public bool IsPressed() => isActiveAndEnabled && IsInteractable() && _down;

        public virtual void OnPointerDown(PointerEventData eventData) { _down = true; }
        public virtual void OnPointerUp(PointerEventData eventData) { _down = false; }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }

        /// <summary>
        /// Ignores which pointer button clicked; Unity's Button invokes onClick only for the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && IsInteractable()) onClick.Invoke(); }

        protected virtual void OnDisable() { _down = false; }
    }
}
