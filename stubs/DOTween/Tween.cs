// Stand-in for DOTween (DG.Tweening): tweens that move their target over their duration as the host
// steps frames, then fire OnComplete. Only the members the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Called when a tween completes.</summary>
    public delegate void TweenCallback();

    /// <summary>The easing curves the scripts name.</summary>
    public enum Ease
    {
        Linear,
        OutQuad,
    }

    /// <summary>A running tween: it advances each frame until its duration has passed.</summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true;
        internal TweenCallback onComplete;

        internal abstract void Apply(float t);

        internal float Eased(float t)
        {
            return ease == Ease.Linear ? t : 1f - (1f - t) * (1f - t);
        }

        /// <summary>Advances by dt; returns false once the tween is over.</summary>
        internal bool Advance(float dt)
        {
            if (!active)
            {
                return false;
            }
            if (target is UnityEngine.Object unityTarget && unityTarget == null)
            {
                active = false;
                return false;
            }
            elapsed += dt;
            float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            Apply(Eased(t));
            if (t < 1f)
            {
                return true;
            }
            active = false;
            onComplete?.Invoke();
            return false;
        }
    }

    /// <summary>A tween that moves a value from its start to an end.</summary>
    public class Tweener : Tween
    {
        private readonly Action<float> apply;

        internal Tweener(object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
        }

        internal override void Apply(float t)
        {
            apply(t);
        }
    }

    /// <summary>The tween manager: ticks every live tween once a frame.</summary>
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenRunner runner;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Tick(float dt)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.Advance(dt))
                {
                    tweens.Remove(tween);
                }
            }
        }

        /// <summary>Stops every tween whose target is the given object.</summary>
        public static void Kill(object targetOrId)
        {
            foreach (Tween tween in tweens)
            {
                if (ReferenceEquals(tween.target, targetOrId))
                {
                    tween.active = false;
                }
            }
        }
    }

    /// <summary>Hidden behaviour that ticks the tweens on the host's frames.</summary>
    internal class DOTweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Tick(Time.deltaTime);
        }
    }
}
