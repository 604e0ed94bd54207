// Stand-in for DOTween (DG.Tweening): the tween shortcuts the game calls. Each tween eases its value
// (out-quad, DOTween's default ease) over the engine stand-in's frames and ends at its target.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Action<float> apply;
        float elapsed;
        bool active = true;

        internal Tween(UnityEngine.Object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            if (Engine.tweenStep == null)
            {
                Engine.tweenStep = StepAll;
                Engine.tweenReset = running.Clear;
            }
            running.Add(this);
        }

        public bool IsActive() => active;

        public void Complete()
        {
            if (!active) return;
            elapsed = duration;
            Update(0);
        }

        void Update(float dt)
        {
            if (target == null) { active = false; return; }
            elapsed += dt;
            float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            apply(t);
            if (t >= 1) active = false;
        }

        static void StepAll()
        {
            foreach (var tween in running.ToList()) tween.Update(Time.deltaTime);
            running.RemoveAll(t => !t.active);
        }

        internal static float OutQuad(float t) => 1 - (1 - t) * (1 - t);
    }

    public static class ShortcutExtensions
    {
        public static Tween DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float start = target.anchoredPosition.x;
            return new Tween(target, duration, t =>
            {
                var p = target.anchoredPosition;
                p.x = start + (endValue - start) * Tween.OutQuad(t);
                target.anchoredPosition = p;
            });
        }

        public static Tween DOMoveY(this Transform target, float endValue, float duration)
        {
            float start = target.position.y;
            return new Tween(target, duration, t =>
            {
                var p = target.position;
                p.y = start + (endValue - start) * Tween.OutQuad(t);
                target.position = p;
            });
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.localScale;
            return new Tween(target, duration, t => target.localScale = start + (endValue - start) * Tween.OutQuad(t));
        }

        // Shakes the local position along the punch vector, vibrato times, fading out, and returns it to the start.
        public static Tween DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            var start = target.localPosition;
            return new Tween(target, duration, t =>
            {
                // elasticity is ignored here, whereas DOTween uses it to set how far the punch
                // swings back past the start.
                float wave = t >= 1 ? 0 : Mathf.Sin(t * vibrato * Mathf.PI) * (1 - t);
                target.localPosition = start + punch * wave;
            });
        }
    }
}
