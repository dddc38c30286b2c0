// Replacement for DOTween (DG.Tweening): a small tween engine for the calls the scripts make. Tweens are linear in
// scaled time and are stepped every frame by a hidden MonoBehaviour that it creates.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public enum LoopType { Restart, Yoyo }

    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative;
        internal bool started;

        /// <summary>Infinite with loops of -1.</summary>
        public float Duration(bool includeLoops = true) =>
            !includeLoops ? duration : loops < 0 ? float.PositiveInfinity : duration * loops;

        internal abstract void Begin();

        /// <summary>Sets the values at a position from 0 to 1 within one loop.</summary>
        internal abstract void Apply(float position);

        /// <summary>Sets the values at this time since the start; true once complete.</summary>
        internal bool Goto(float time)
        {
            bool complete = loops >= 0 && time >= Duration();
            int loop = complete ? loops - 1 : duration > 0 ? (int)(time / duration) : 0;
            float position = complete || duration <= 0 ? 1 : time / duration - loop;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - position : position);
            return complete;
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly Action begin;
        private readonly Action<float> apply;

        internal Tweener(float duration, Action begin, Action<float> apply)
        {
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        internal override void Begin() => begin();
        internal override void Apply(float position) => apply(position);
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float start, Tween tween)> items = new List<(float, Tween)>();
        private float lastStart;

        public Sequence Append(Tween tween) => Insert(duration, tween);
        public Sequence Join(Tween tween) => Insert(lastStart, tween);

        public Sequence Insert(float atPosition, Tween tween)
        {
            // A nested tween is run by the sequence, no longer on its own.
            DOTween.Running.Remove(tween);
            items.Add((atPosition, tween));
            lastStart = atPosition;
            duration = Math.Max(duration, atPosition + tween.Duration());
            return this;
        }

        internal override void Begin()
        {
        }

        internal override void Apply(float position)
        {
            foreach (var (start, tween) in items)
            {
                if (!tween.started && position * duration >= start)
                {
                    tween.started = true;
                    tween.Begin();
                }
                if (tween.started)
                {
                    tween.Goto(Math.Max(0, position * duration - start));
                }
            }
        }
    }

    public static class DOTween
    {
        private static DOTweenComponent component;

        internal static List<Tween> Running => (component == null ? component = CreateComponent() : component).tweens;

        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            To(getter, setter, endValue, duration, (a, b) => a + b, (a, b, t) => a + (b - a) * t);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            To(getter, setter, endValue, duration, (a, b) => a + b, (a, b, t) => a + (b - a) * t);

        public static Sequence Sequence() => Run(new Sequence());

        private static Tweener To<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
                                     Func<T, T, T> add, Func<T, T, float, T> lerp)
        {
            T startValue = default;
            Tweener tweener = null;
            tweener = new Tweener(duration, () => startValue = getter(),
                                  t => setter(lerp(startValue, tweener.relative ? add(startValue, endValue) : endValue, t)));
            return Run(tweener);
        }

        private static T Run<T>(T tween) where T : Tween
        {
            Running.Add(tween);
            return tween;
        }

        private static DOTweenComponent CreateComponent()
        {
            var gameObject = new GameObject("[DOTween]");
            gameObject.hideFlags = HideFlags.DontSave;
            return gameObject.AddComponent<DOTweenComponent>();
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        private void Update()
        {
            foreach (var tween in tweens.ToList())
            {
                if (!tween.started)
                {
                    tween.started = true;
                    tween.Begin();
                }
                tween.elapsed += Time.deltaTime;
                if (tween.Goto(tween.elapsed))
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T tween) where T : Tween
        {
            tween.relative = true;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }
    }
}
