// Stand-in for DOTween's shortcut extensions on Unity components and materials (DG.Tweening).
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut builds a tween with the receiver as its target, so DOKill finds it by that
    /// reference. Unlike DOTween, only these few shortcuts exist, and DOMoveX and DOMoveY take no
    /// snapping argument.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale, v => target.localScale = v, 0, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale, v => target.localScale = v, 1, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.position, v => target.position = v, 0, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.position, v => target.position = v, 1, endValue, duration);
        }

        static Tweener Axis(Transform target, System.Func<Vector3> getter, System.Action<Vector3> setter, int axis, float endValue, float duration)
        {
            float s = 0f;
            return new Tweener(target, duration, () => s = getter()[axis], f =>
            {
                Vector3 v = getter();
                v[axis] = (f == 1f) ? endValue : s + (endValue - s) * f;
                setter(v);
            });
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion s = Quaternion.identity;
            return new Tweener(target, duration, () => s = target.rotation, f => target.rotation = (f == 1f) ? endValue : Quaternion.SlerpUnclamped(s, endValue, f));
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            float s = 0f;
            return new Tweener(target, duration, () => s = target.volume, f => target.volume = (f == 1f) ? endValue : s + (endValue - s) * f);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            Color s = default;
            return new Tweener(target, duration, () => s = target.color, f => target.color = (f == 1f) ? endValue : s + (endValue - s) * f);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
