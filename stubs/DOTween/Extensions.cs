// Stand-in for DOTween (DG.Tweening): the shortcut, settings and control extensions the scripts call.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Transform shortcuts that start tweens.</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return DOTween.Add(new Tweener(target, duration, t => target.position = Vector3.LerpUnclamped(start, endValue, t)));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localPosition;
            return DOTween.Add(new Tweener(target, duration, t => target.localPosition = Vector3.LerpUnclamped(start, endValue, t)));
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = target.rotation;
            return DOTween.Add(new Tweener(target, duration, t => target.rotation = Quaternion.Slerp(start, endValue, t)));
        }
    }

    /// <summary>Settings chained onto a tween.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    /// <summary>Control of a running tween.</summary>
    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it is; the scripts always pass complete = false.</summary>
        public static void Kill(this Tween t, bool complete)
        {
            t.active = false;
        }

        public static bool IsActive(this Tween t)
        {
            return t.active;
        }
    }
}
