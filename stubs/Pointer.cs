// Stand-in for the pointer input of Unity's EventSystem (host API): the host presses, releases, clicks and drags an object,
// or taps a point of the screen.
using System;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class Pointer
    {
        static PointerEventData _e = new PointerEventData();
        static GameObject _drag;

        public static void Down(GameObject go)
        {
            var p = (Vector2)go.transform.position;
            _e = new PointerEventData { position = p, pressPosition = p };
            if (hit(go)) send<IPointerDownHandler>(go, h => h.OnPointerDown(_e));
        }

        // Release: the pointer-up, then the end of a drag in progress, as Unity's input module orders them.
        public static void Up(GameObject go)
        {
            _e.delta = Vector2.zero;
            send<IPointerUpHandler>(go, h => h.OnPointerUp(_e));
            if (_drag == null) return;
            var d = _drag;
            _drag = null;
            send<IEndDragHandler>(d, h => h.OnEndDrag(_e));
        }

        public static void Click(GameObject go)
        {
            _e.delta = Vector2.zero;
            if (hit(go)) send<IPointerClickHandler>(go, h => h.OnPointerClick(_e));
        }

        public static void Tap(GameObject go) { Down(go); Up(go); Click(go); }

        // Taps the screen at a point for one frame, which it runs: Input.GetMouseButtonDown(0) is true in it.
        public static void Tap(Vector2 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Input.down = true;
            try { EngineHost.Step(); }
            finally { Input.down = false; }
        }

        // Moves a held pointer by delta over go: the first move begins the drag on go's drag handler, Up ends it.
        public static void Drag(GameObject go, Vector2 delta)
        {
            if (_drag == null)
            {
                if (!hit(go) || (_drag = target<IDragHandler>(go)) == null) return;
                send<IBeginDragHandler>(_drag, h => h.OnBeginDrag(_e));
            }
            _e.delta = delta;
            _e.position += delta;
            send<IDragHandler>(_drag, h => h.OnDrag(_e));
        }

        // A raycast misses a graphic that is no raycast target and anything under a CanvasGroup that blocks no raycasts.
        static bool hit(GameObject go)
        {
            var g = go.GetComponent<Graphic>();
            if (g != null && !g.raycastTarget) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                var cg = t.GetComponent<CanvasGroup>();
                if (cg != null && cg.enabled && !cg.blocksRaycasts) return false;
            }
            return true;
        }

        static bool handles<T>(Component c) where T : class
        {
            return c is T && (!(c is Behaviour b) || b.isActiveAndEnabled);
        }

        // The object, or its nearest parent, that has an enabled component handling T.
        static GameObject target<T>(GameObject go) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var c in t.GetComponents<Component>())
                    if (handles<T>(c)) return t.gameObject;
            return null;
        }

        static void send<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null || !go.activeInHierarchy) return;
            var to = target<T>(go);
            if (to == null) return;
            foreach (var c in to.GetComponents<Component>())
                if (handles<T>(c)) call(c as T);
        }
    }
}
