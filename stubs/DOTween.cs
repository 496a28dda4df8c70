// Stand-in for DOTween (DG.Tweening): float and local-move tweens that advance each frame by
// Time.deltaTime, driven by a MonoBehaviour on an object of their own, as DOTween's are.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InOutSine }

    public class Tweener
    {
        internal object target;
        internal float duration;
        internal bool killed;
        internal Func<Action<float>> begin;
        Action<float> apply;
        float delay, elapsed;
        /// <summary>
        /// A tween given no SetEase runs Linear, the enum's first value, while DOTween's default
        /// ease is OutQuad.
        /// </summary>
        Ease ease;
        Action complete;

        public Tweener SetEase(Ease value) { ease = value; return this; }
        public Tweener SetDelay(float value) { delay = value; return this; }
        public Tweener OnComplete(Action action) { complete = action; return this; }

        // The start value is read when the tween starts, after its delay. Returns true once it has ended.
        internal bool Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay) return false;
            apply ??= begin();
            float t = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
            apply(ease == Ease.InOutSine ? (1 - MathF.Cos(MathF.PI * t)) / 2 : t);
            if (t < 1) return false;
            complete?.Invoke();
            return true;
        }
    }

    public static class DOTween
    {
        internal static List<Tweener> tweens = new List<Tweener>();
        static GameObject host;

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            Add(null, duration, () =>
            {
                float start = getter();
                return p => setter(start + (endValue - start) * p);
            });

        public static Tweener DOLocalMove(this Transform transform, Vector3 endValue, float duration) =>
            Add(transform, duration, () =>
            {
                Vector3 start = transform.localPosition;
                return p => transform.localPosition = start + (endValue - start) * p;
            });

        public static void DOKill(this Transform transform)
        {
            foreach (Tweener t in tweens.Where(t => t.target == transform)) t.killed = true;
        }

        static Tweener Add(object target, float duration, Func<Action<float>> begin)
        {
            if (host == null || !GameObject.scene.Contains(host))
            {
                tweens.Clear();
                host = new GameObject("[DOTween]");
                host.AddComponent<TweenRunner>();
            }
            var tween = new Tweener { target = target, duration = duration, begin = begin };
            tweens.Add(tween);
            return tween;
        }
    }

    class TweenRunner : MonoBehaviour
    {
        void Update()
        {
            foreach (Tweener t in DOTween.tweens.ToList())
                if (t.killed || t.Advance(Time.deltaTime)) DOTween.tweens.Remove(t);
        }
    }
}
