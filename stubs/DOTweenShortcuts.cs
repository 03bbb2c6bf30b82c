// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions): DOMove, DOLocalMove, DOScale, DORotate on Transform.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => On(target, DOTween.To(() => target.position, x => target.position = Snap(x, snapping), endValue, duration));

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => On(target, DOTween.To(() => target.localPosition, x => target.localPosition = Snap(x, snapping), endValue, duration));

        /// <summary>
        /// Only a Vector3 end value is taken here; DOTween also has a DOScale overload with a
        /// single float that scales all three axes alike.
        /// </summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => On(target, DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration));

        // Euler angles along the shortest way on each axis (DOTween's RotateMode.Fast).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
            => On(target, DOTween.Add(new TweenerCore<Vector3>(() => target.eulerAngles, x => target.rotation = Quaternion.Euler(x),
                endValue, duration, (a, b, k) => a + new Vector3(Delta(a.x, b.x), Delta(a.y, b.y), Delta(a.z, b.z)) * k)));

        static float Delta(float a, float b) => ((b - a) % 360 + 540) % 360 - 180;
        static Vector3 Snap(Vector3 v, bool snapping)
            => snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        static Tweener On(Object target, Tweener t) { t.target = target; return t; }
    }
}
