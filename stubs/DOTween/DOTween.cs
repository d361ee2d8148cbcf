// Stand-in for Demigiant's DOTween (DG.Tweening, with its Sprite and UI modules): tweens that really interpolate,
// advanced by the engine stand-in's frame step (EngineLoop.Step); sequences, loops, eases, callbacks, DOKill.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool speedBased;
        internal TweenCallback onComplete;
        internal object target;
        internal bool sequenced;
        internal bool killed;
        internal bool complete;
        private bool _started;
        private float _position;
        private int _loop;

        internal virtual void Startup()
        {
        }

        internal abstract void ApplyLocal(float localTime, bool loopChanged);

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        internal bool Goto(float position)
        {
            if (!_started)
            {
                _started = true;
                Startup();
            }

            _position = position;
            var total = loops < 0 ? double.PositiveInfinity : (double) loops * duration;
            if (position >= total)
            {
                // On finishing, the stub applies the end value even after an even number of Yoyo
                // loops, where DOTween leaves the start value.
                ApplyLocal(duration, false);
                complete = true;
                return true;
            }

            var loop = (int) Math.Floor(position / duration);
            var local = position - loop * duration;
            // Incremental loops replay like Restart in this stub, while DOTween shifts each loop
            // by the start-to-end difference.
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            ApplyLocal(local, loop != _loop);
            _loop = loop;
            return false;
        }

        internal void Advance(float deltaTime)
        {
            if (killed || complete) return;
            if (target is UnityEngine.Object o && o == null)
            {
                killed = true;
                return;
            }

            if (!Goto(_position + deltaTime)) return;
            killed = true;
            onComplete?.Invoke();
        }

        internal void Rewind()
        {
            complete = false;
            _position = 0f;
            _loop = 0;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> _items =
            new List<(float, Tween, TweenCallback)>();
        private readonly HashSet<int> _fired = new HashSet<int>();

        internal Sequence() => ease = Ease.Linear;

        internal void Add(Tween tween, TweenCallback callback, float length)
        {
            if (tween != null)
            {
                tween.sequenced = true;
                length = tween.duration * Math.Max(tween.loops, 1);
            }

            _items.Add((duration, tween, callback));
            duration += length;
        }

        internal override void ApplyLocal(float localTime, bool loopChanged)
        {
            if (loopChanged)
            {
                _fired.Clear();
                foreach (var item in _items) item.tween?.Rewind();
            }

            for (var i = 0; i < _items.Count; i++)
            {
                var (at, tween, callback) = _items[i];
                if (at > localTime) break;
                if (callback != null)
                {
                    if (_fired.Add(i)) callback();
                    continue;
                }

                if (tween != null && !tween.complete && tween.Goto(localTime - at)) tween.onComplete?.Invoke();
            }
        }
    }

    public class DOTween
    {
        public static Sequence Sequence() => TweenManager.Add(new Sequence());

        public static int Kill(object target, bool complete = false) => TweenManager.Kill(target, complete);
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> Active = new List<Tween>();

        static TweenManager()
        {
            EngineLoop.TweenUpdate += (dt, unscaled) =>
            {
                foreach (var t in Active.ToList())
                {
                    if (!t.sequenced) t.Advance(dt);
                }

                Active.RemoveAll(t => t.killed || t.sequenced);
            };
            EngineLoop.ResetHooks += Active.Clear;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            Active.Add(tween);
            return tween;
        }

        internal static int Kill(object target, bool complete)
        {
            var killed = Active.Where(t => !t.killed && Equals(t.target, target)).ToList();
            foreach (var t in killed)
            {
                if (complete) t.Advance(float.MaxValue / 4);
                t.killed = true;
            }

            return killed.Count;
        }

        internal static TweenerCore<T, T, TOptions> To<T, TOptions>(object target, Func<T> getter, Action<T> setter,
            T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, float> distance = null)
            where TOptions : struct =>
            Add(new TweenerCore<T, T, TOptions>(getter, setter, endValue, lerp, distance)
                {target = target, duration = duration});
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.speedBased = true;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t, null, 0f);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.Add(null, null, interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(null, callback, 0f);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// The unscaled delta is ignored here, unlike DOTween, which uses it for tweens that run
        /// independently of time scale.
        /// </summary>
        public static void ManualUpdate(this Tween t, float deltaTime, float unscaledDeltaTime) => t.Advance(deltaTime);
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping flag is ignored here, unlike DOTween, which rounds the tweened values to
        /// whole numbers when it is set.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue,
            float duration, bool snapping = false) =>
            TweenManager.To<Vector3, VectorOptions>(target, () => target.position, v => target.position = v, endValue,
                duration, Vector3.LerpUnclamped, Vector3.Distance);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Material target, float endValue,
            float duration)
        {
            var end = target.color;
            end.a = endValue;
            return TweenManager.To<Color, ColorOptions>(target, () => target.color, c => target.color = c, end,
                duration, LerpAlpha);
        }

        public static int DOKill(this Component target, bool complete = false) => TweenManager.Kill(target, complete);

        internal static Color LerpAlpha(Color from, Color to, float t)
        {
            var c = from;
            c.a = from.a + (to.a - from.a) * t;
            return c;
        }
    }

    public static class DOTweenModuleSprite
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue,
            float duration)
        {
            var end = target.color;
            end.a = endValue;
            return TweenManager.To<Color, ColorOptions>(target, () => target.color, c => target.color = c, end,
                duration, ShortcutExtensions.LerpAlpha);
        }
    }

    public static class DOTweenModuleUI
    {
        /// <summary>
        /// The snapping flag is ignored here, unlike DOTween, which rounds the values when it is
        /// set.
        /// </summary>
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target,
            Vector2 endValue, float duration, bool snapping = false) =>
            TweenManager.To<Vector2, VectorOptions>(target, () => target.anchoredPosition,
                v => target.anchoredPosition = v, endValue, duration, (a, b, t) => a + (b - a) * t,
                Vector2.Distance);
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private readonly Func<T1> _getter;
        private readonly Action<T1> _setter;
        private readonly T1 _endValue;
        private readonly Func<T1, T1, float, T1> _lerp;
        private readonly Func<T1, T1, float> _distance;
        private T1 _startValue;

        internal TweenerCore(Func<T1> getter, Action<T1> setter, T1 endValue, Func<T1, T1, float, T1> lerp,
            Func<T1, T1, float> distance)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _lerp = lerp;
            _distance = distance;
        }

        internal override void Startup()
        {
            _startValue = _getter();
            if (speedBased && _distance != null) duration = duration > 0 ? _distance(_startValue, _endValue) / duration : 0f;
        }

        internal override void ApplyLocal(float localTime, bool loopChanged) =>
            _setter(_lerp(_startValue, _endValue, duration > 0 ? Eased(localTime / duration) : 1f));
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }

    public struct ColorOptions
    {
    }
}
