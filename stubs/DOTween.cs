// Stand-in for DOTween (DG.Tweening): a small working tween engine. A tween moves a value from where it
// stands when it starts to its target over its duration, one step a frame, driven by a behaviour of its
// own in the player loop, then calls OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutCirc, OutExpo, OutFlash, OutBounce, InBack }

    public class Tween
    {
        internal Func<Action<float>> Begin;
        internal float Duration;
        internal Ease Ease = Ease.OutQuad;
        internal float Overshoot = 1.70158f;
        internal TweenCallback Complete;
        private Action<float> _apply;
        private float _elapsed;

        /// <summary>Advances the tween; true once it has finished.</summary>
        internal virtual bool Step(float deltaTime)
        {
            _apply ??= Begin();
            _elapsed += deltaTime;
            float t = Duration <= 0 ? 1 : Math.Min(_elapsed / Duration, 1);
            _apply(Evaluate(t));
            if (t < 1) return false;
            Complete?.Invoke();
            return true;
        }

        private float Evaluate(float t)
        {
            switch (Ease)
            {
                case Ease.OutQuad:
                case Ease.OutFlash: // taken as a plain deceleration
                    return 1 - (1 - t) * (1 - t);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.OutExpo:
                    return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InBack:
                    return t * t * ((Overshoot + 1) * t - Overshoot);
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + .75f;
                    if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + .9375f;
                    return 7.5625f * (t -= 2.625f / 2.75f) * t + .984375f;
                default:
                    return t;
            }
        }
    }

    /// <summary>Plays its tweens one after another.</summary>
    public class Sequence : Tween
    {
        private readonly List<Tween> _tweens = new List<Tween>();

        private bool _killed;

        /// <summary>A killed sequence takes no more tweens; the tween then plays on its own.</summary>
        public Sequence Append(Tween tween)
        {
            if (_killed) return this;
            DOTween.Active.Remove(tween);
            _tweens.Add(tween);
            DOTween.Play(this);
            return this;
        }

        /// <summary>Stops the sequence and its tweens where they are.</summary>
        public void Kill()
        {
            _killed = true;
            _tweens.Clear();
        }

        internal override bool Step(float deltaTime)
        {
            if (_tweens.Count > 0 && _tweens[0].Step(deltaTime)) _tweens.RemoveAt(0);
            return _tweens.Count == 0;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Active = new List<Tween>();
        private static GameObject _runner;

        public static Sequence Sequence() { return new Sequence(); }

        /// <summary>A tween whose value is read by get when it starts and moved to its target through at(from, t).</summary>
        internal static Tween To<TValue>(Func<TValue> get, Action<TValue> set, Func<TValue, float, TValue> at, float duration)
        {
            return Play(new Tween
            {
                Begin = () =>
                {
                    TValue from = get();
                    return t => set(at(from, t));
                },
                Duration = duration
            });
        }

        internal static Tween Play(Tween tween)
        {
            if (_runner == null) (_runner = new GameObject("[DOTween]")).AddComponent<TweenRunner>();
            if (!Active.Contains(tween)) Active.Add(tween);
            return tween;
        }

        private class TweenRunner : MonoBehaviour
        {
            private void Update()
            {
                foreach (Tween tween in Active.ToArray())
                {
                    if (Active.Contains(tween) && tween.Step(Time.deltaTime)) Active.Remove(tween);
                }
            }
        }
    }

    public static class TweenExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.Ease = ease;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease, float overshoot, float period) where T : Tween
        {
            tween.Overshoot = overshoot;
            return tween.SetEase(ease);
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.Complete = action;
            return tween;
        }

        private static Tween Move(Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration)
        {
            return DOTween.To(get, set, (from, t) => from + (to - from) * t, duration);
        }

        private static Tween Fade(Func<float> get, Action<float> set, float to, float duration)
        {
            return DOTween.To(get, set, (from, t) => from + (to - from) * t, duration);
        }

        public static Tween DOMove(this Transform target, Vector3 to, float duration)
        {
            return Move(() => target.position, v => target.position = v, to, duration);
        }

        public static Tween DOLocalMove(this Transform target, Vector3 to, float duration)
        {
            return Move(() => target.localPosition, v => target.localPosition = v, to, duration);
        }

        public static Tween DOScale(this Transform target, Vector3 to, float duration)
        {
            return Move(() => target.localScale, v => target.localScale = v, to, duration);
        }

        public static Tween DOAnchorPosY(this RectTransform target, float to, float duration)
        {
            return Fade(() => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), to, duration);
        }

        public static Tween DOFade(this CanvasGroup target, float to, float duration)
        {
            return Fade(() => target.alpha, a => target.alpha = a, to, duration);
        }

        public static Tween DOFade(this Image target, float to, float duration)
        {
            return Fade(() => target.color.a, a => target.color.a = a, to, duration);
        }
    }
}
