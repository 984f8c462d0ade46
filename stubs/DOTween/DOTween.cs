// Replacement for DOTween (DG.Tweening): tweens that really run, frame by frame, on the engine's tick.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// This stub has only three eases, while DOTween defines many more. As in DOTween, new tweens
    /// default to OutQuad.
    /// </summary>
    public enum Ease { OutQuad, OutCirc, InCirc }

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        static Tween() => Engine.Tick += Update;

        internal Object target;
        internal Ease ease = Ease.OutQuad;
        readonly float duration;
        readonly Action<float> apply;
        float elapsed;
        public Action onComplete;

        internal Tween(Object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            running.Add(this);
        }

        static void Update()
        {
            foreach (var t in running.ToList())
            {
                if (!running.Contains(t)) continue;
                if (t.target == null) { running.Remove(t); continue; }
                t.elapsed += Time.deltaTime;
                if (t.elapsed >= t.duration) t.Finish();
                else t.apply(Eased(t.ease, t.elapsed / t.duration));
            }
        }

        internal void Finish()
        {
            running.Remove(this);
            apply(1);
            onComplete?.Invoke();
        }

        internal static void Kill(Tween t, bool complete)
        {
            if (!running.Remove(t)) return;
            if (complete) { running.Add(t); t.Finish(); }
        }

        internal static int KillAll(Object target, bool complete)
        {
            var killed = running.Where(t => t.target == target).ToList();
            killed.ForEach(t => Kill(t, complete));
            return killed.Count;
        }

        static float Eased(Ease e, float x) => e switch
        {
            Ease.OutCirc => (float)Math.Sqrt(1 - (x - 1) * (x - 1)),
            Ease.InCirc => 1 - (float)Math.Sqrt(1 - x * x),
            _ => 1 - (1 - x) * (1 - x),
        };
    }

    public static class ShortcutExtensions
    {
        public static Tween DOFade(this CanvasGroup g, float to, float duration)
        {
            float from = g.alpha;
            return new Tween(g, duration, t => g.alpha = Mathf.Lerp(from, to, t));
        }

        /// <summary>
        /// Sets the body's position directly on each tick. DOTween's Rigidbody2D tween moves the
        /// body through MovePosition.
        /// </summary>
        public static Tween DOMove(this Rigidbody2D rb, Vector2 to, float duration)
        {
            var from = rb.position;
            return new Tween(rb, duration, t => rb.position = Vector2.Lerp(from, to, t));
        }

        public static Tween DOScale(this Transform tr, float to, float duration)
        {
            var from = tr.localScale;
            return new Tween(tr, duration, t => tr.localScale = from + (Vector3.one * to - from) * t);
        }

        public static Tween DOValue(this Slider s, float to, float duration)
        {
            float from = s.value;
            return new Tween(s, duration, t => s.value = Mathf.Lerp(from, to, t));
        }

        public static int DOKill(this Component target, bool complete = false) => Tween.KillAll(target, complete);

        public static Tween SetEase(this Tween t, Ease ease)
        {
            t.ease = ease;
            return t;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) Tween.Kill(t, complete);
        }
    }
}
