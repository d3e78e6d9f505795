// Stand-in for DOTween (DG.Tweening): a small working replacement. Float tweens advance every frame
// in the stand-in engine's loop, on scaled time or, after SetUpdate(true), unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, OutQuad }
    public enum LoopType { Restart, Yoyo, Incremental }
    public delegate void TweenCallback();

    public class Tweener
    {
        internal object target;
        internal bool killed;
        readonly Func<float> getter;
        readonly Action<float> setter;
        readonly float endValue, duration;
        float from, delay, elapsed;
        int loops = 1;
        LoopType loopType;
        Ease ease = Ease.OutQuad;
        bool independent, started;
        TweenCallback onComplete;

        internal Tweener(Func<float> _getter, Action<float> _setter, float _endValue, float _duration)
        {
            getter = _getter;
            setter = _setter;
            endValue = _endValue;
            duration = _duration;
        }

        public Tweener OnComplete(TweenCallback _action) { onComplete = _action; return this; }
        public Tweener SetUpdate(bool _isIndependentUpdate) { independent = _isIndependentUpdate; return this; }
        public Tweener SetEase(Ease _ease) { ease = _ease; return this; }
        public Tweener SetDelay(float _delay) { delay = _delay; return this; }
        public Tweener SetLoops(int _loops, LoopType _loopType = LoopType.Restart) { loops = _loops; loopType = _loopType; return this; }
        internal Tweener SetTarget(object _target) { target = _target; return this; }

        /// <summary>Kills the tween; completing it first applies its end value and runs OnComplete.</summary>
        public void Kill(bool _complete = false)
        {
            if (killed) return;
            if (_complete) complete();
            killed = true;
        }

        void begin()
        {
            if (started) return;
            started = true;
            from = getter();
        }

        void complete()
        {
            begin();
            int n = loops < 0 ? 1 : Math.Max(loops, 1);
            apply(n - 1, 1f);
            killed = true;
            onComplete?.Invoke();
        }

        void apply(int _loop, float _t)
        {
            float e = ease == Ease.Linear ? _t : _t * (2f - _t);
            float a = from, b = endValue, step = (endValue - from) * _loop;
            if (loopType == LoopType.Yoyo && _loop % 2 == 1) (a, b) = (b, a);
            if (loopType == LoopType.Incremental) { a += step; b += step; }
            setter(a + (b - a) * e);
        }

        internal void Step(float _scaled, float _unscaled)
        {
            if (killed) return;
            if (target is UnityEngine.Object o && o == null) { killed = true; return; }
            float dt = independent ? _unscaled : _scaled;
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return;
                dt = -delay;
                delay = 0f;
            }
            begin();
            elapsed += dt;
            if (duration <= 0f || (loops >= 0 && elapsed >= duration * Math.Max(loops, 1))) { complete(); return; }
            int loop = (int)(elapsed / duration);
            apply(loop, (elapsed - loop * duration) / duration);
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        public static Tweener To(Func<float> _getter, Action<float> _setter, float _endValue, float _duration)
        {
            var t = new Tweener(_getter, _setter, _endValue, _duration);
            tweens.Add(t);
            return t;
        }

        public static int Kill(object _target, bool _complete = false)
        {
            var hit = tweens.FindAll(t => !t.killed && ReferenceEquals(t.target, _target));
            foreach (var t in hit) t.Kill(_complete);
            return hit.Count;
        }

        internal static void Step(float _scaled, float _unscaled)
        {
            foreach (var t in tweens.ToArray()) t.Step(_scaled, _unscaled);
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic _target, float _endValue, float _duration) =>
            DOTween.To(() => _target.color.a, a => { Color c = _target.color; c.a = a; _target.color = c; }, _endValue, _duration).SetTarget(_target);

        public static Tweener DOFade(this AudioSource _target, float _endValue, float _duration) =>
            DOTween.To(() => _target.volume, v => _target.volume = v, _endValue, _duration).SetTarget(_target);

        /// <summary>Random offsets within the strength, shrinking to rest at the start position.</summary>
        public static Tweener DOShakePosition(this Transform _target, float _duration, Vector3 _strength, int _vibrato = 10)
        {
            Vector3 rest = _target.position;
            Vector3 offset() => new Vector3(UnityEngine.Random.Range(-1f, 1f) * _strength.x, UnityEngine.Random.Range(-1f, 1f) * _strength.y, UnityEngine.Random.Range(-1f, 1f) * _strength.z);
            return DOTween.To(() => 0f, p => _target.position = p >= 1f ? rest : rest + offset() * (1f - p), 1f, _duration).SetEase(Ease.Linear).SetTarget(_target);
        }

        public static int DOKill(this Component _target, bool _complete = false) => DOTween.Kill(_target, _complete);
    }
}
