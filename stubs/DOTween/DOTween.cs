// Stand-in for DOTween's code API (Tween, Tweener, TweenCallback, Ease and the extension methods the game calls): tweens run on the engine clock and call onComplete after delay + duration.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Kept for the calls; the stand-in moves linearly whatever the ease.
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InBack, OutBack, InOutBack }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal float delay;
        internal float duration;
        internal bool isIndependentUpdate;
        float elapsed;
        bool playing;

        internal Tween(float duration)
        {
            this.duration = duration;
            playing = true;
            DOTweenComponent.Add(this);
        }

        // Sets the tweened value at factor 0..1 (0 = where it started).
        internal abstract void Apply(float factor);

        /// <summary>
        /// Works here even after the tween has completed, because completion only stops it; in
        /// DOTween a tween that was killed on completion, which is the default, can no longer be
        /// restarted.
        /// </summary>
        public void Restart(bool includeDelay = true, float changeDelayTo = -1)
        {
            if (changeDelayTo >= 0) delay = changeDelayTo;
            elapsed = includeDelay ? 0f : delay;
            Apply(0f);
            if (!playing) { playing = true; DOTweenComponent.Add(this); }
        }

        // Goes back to the start and stops there (at once; the rewind is not animated).
        public void SmoothRewind()
        {
            elapsed = 0f;
            playing = false;
            Apply(0f);
        }

        // Advances the tween; false once it no longer plays.
        internal bool Tick()
        {
            if (!playing) return false;
            elapsed += isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            if (elapsed < delay) return true;
            float f = duration > 0f ? (elapsed - delay) / duration : 1f;
            Apply(f < 1f ? f : 1f);
            if (f < 1f) return true;
            playing = false;
            if (onComplete != null) onComplete();
            return playing;
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 endValue;
        Vector3 startValue;
        bool hasStart;

        internal Tweener(float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue) : base(duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
        }

        internal override void Apply(float f)
        {
            if (setter == null) return;
            if (!hasStart) { startValue = getter(); hasStart = true; }
            setter(startValue * (1f - f) + endValue * f);
        }
    }

    // The hidden object whose Update drives every playing tween.
    class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            if (!tweens.Contains(t)) tweens.Add(t);
        }

        void Update()
        {
            foreach (var t in tweens.ToArray())
                if (!t.Tick()) tweens.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping flag is ignored here, while DOTween rounds the values to whole numbers when
        /// it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(duration, () => target.position, v => { if (target != null) target.position = v; }, endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Tweener(duration, () => target.localScale, v => { if (target != null) target.localScale = v; },
                new Vector3(endValue, endValue, endValue));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { return t; }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
    }
}
