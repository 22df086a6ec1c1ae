// Stand-in for DOTween (DG.Tweening), which no registry serves: tweens that really move their values
// frame by frame through the engine stand-in's loop, with the eases, paths, sequences and callbacks
// the scripts use. A tween whose target object is destroyed stops, as in DOTween's safe mode.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only six eases exist here, and any ease without its own case in Eased, OutQuad included,
    /// falls to the quadratic ease-out. DOTween has many more eases.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InOutCubic }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D }
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool done;

        internal abstract void Apply(float t);

        /// <summary>Moves time on; true once finished.</summary>
        internal bool Advance(float dt)
        {
            if (done) return true;
            if (target is UnityEngine.Object o && !o) { done = true; return true; }
            elapsed += dt;
            float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            Apply(Eased(t));
            if (t < 1f) return false;
            done = true;
            onComplete?.Invoke();
            return true;
        }

        float Eased(float t) => ease switch
        {
            Ease.Linear => t,
            Ease.InSine => 1f - Mathf.Cos(t * Mathf.PI / 2f),
            Ease.OutSine => Mathf.Sin(t * Mathf.PI / 2f),
            Ease.InOutSine => -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f,
            Ease.InOutCubic => t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f,
            _ => 1f - (1f - t) * (1f - t),
        };
    }

    public class Tweener : Tween
    {
        readonly Action<float> setter;
        internal Tweener(object target, float duration, Action<float> setter)
        {
            this.target = target;
            this.duration = duration;
            this.setter = setter;
        }
        internal override void Apply(float t) => setter(t);
    }

    /// <summary>Joined tweens run together; the sequence ends with the longest.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<Tween> parts = new List<Tween>();
        /// <summary>
        /// Join is the only way to add parts in this stub, so every part starts when the sequence
        /// does. DOTween's Sequence also offers Append, Insert and Prepend for placing parts in
        /// time.
        /// </summary>
        public Sequence Join(Tween t)
        {
            DOTween.active.Remove(t);
            parts.Add(t);
            duration = Math.Max(duration, t.duration);
            ease = Ease.Linear;
            return this;
        }
        internal override void Apply(float t)
        {
            float now = t * duration;
            foreach (var p in parts) p.Advance(now - p.elapsed);
        }
        internal bool Targets(object o) => parts.Any(p => p.target == o);
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static Runner runner;

        class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (var t in active.ToList())
                    if (t.Advance(Time.deltaTime)) active.Remove(t);
            }
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!runner)
            {
                active.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            active.Add(tween);
            return tween;
        }

        public static Sequence Sequence() => Add(new Sequence());
        public static bool IsTweening(object target) => active.Any(t => !t.done && (t.target == target || (t is Sequence s && s.Targets(target))));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(Vector3.one * endValue, duration);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.localScale;
            return DOTween.Add(new Tweener(target, duration, t => target.localScale = Vector3.LerpUnclamped(from, endValue, t)));
        }
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.position;
            return DOTween.Add(new Tweener(target, duration, t => target.position = Vector3.LerpUnclamped(from, endValue, t)));
        }
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            var from = target.fillAmount;
            return DOTween.Add(new Tweener(target, duration, t => target.fillAmount = Mathf.LerpUnclamped(from, endValue, t)));
        }

        /// <summary>From the current position through the waypoints, straight or along a Catmull-Rom curve.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            // The pathMode argument is not used in this stub. In DOTween it affects how the target
            // is oriented along the path, and this stub never orients the target.
            var points = new[] { target.position }.Concat(path).ToArray();
            return DOTween.Add(new Tweener(target, duration, t =>
            {
                float f = t * (points.Length - 1);
                int i = Math.Min((int)f, points.Length - 2);
                float s = f - i;
                Vector3 p1 = points[i], p2 = points[i + 1];
                if (pathType == PathType.Linear) { target.position = Vector3.LerpUnclamped(p1, p2, s); return; }
                Vector3 p0 = points[Math.Max(i - 1, 0)], p3 = points[Math.Min(i + 2, points.Length - 1)];
                target.position = 0.5f * (2f * p1 + (p2 - p0) * s + (2f * p0 - 5f * p1 + 4f * p2 - p3) * s * s + (3f * p1 - p0 - 3f * p2 + p3) * s * s * s);
            }));
        }
    }
}
