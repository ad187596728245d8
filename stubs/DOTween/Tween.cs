// Stand-in for DOTween (Demigiant): tweens, tweeners and sequences, moved by positions in seconds.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool isIndependentUpdate;
        internal bool autoKill = true;
        internal TweenCallback onComplete;

        internal bool active = true;
        internal bool playing = true;
        internal bool isSequenced;
        internal bool started;
        internal bool isComplete;
        // Seconds played since the tween began (delay included); used by top-level tweens only.
        internal float position;

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
        }

        /// <summary>
        /// Moves the tween from one position to another (seconds from its start, delay included).
        /// Forward moves fire OnComplete when the end is reached; backward moves rewind.
        /// </summary>
        internal void Goto(float from, float to)
        {
            float full = FullDuration;
            from = Math.Clamp(from, 0f, full);
            to = Math.Clamp(to, 0f, full);
            float prevT = from - delay;
            float newT = to - delay;
            if (!started)
            {
                if (newT < 0f)
                {
                    return;
                }
                started = true;
                Startup();
            }
            Render(Math.Max(prevT, 0f), Math.Max(newT, 0f), to >= from);
            if (to < full)
            {
                isComplete = false;
            }
            else if (!isComplete && to >= from)
            {
                isComplete = true;
                // Only OnComplete is called; this stub has no onStart, onUpdate or onStepComplete
                // callbacks, which DOTween fires at those points.
                onComplete?.Invoke();
            }
        }

        /// <summary>Captures start values when the tween first starts after its delay.</summary>
        internal virtual void Startup()
        {
        }

        /// <summary>Shows the tween at newT (seconds after the delay), coming from prevT.</summary>
        internal abstract void Render(float prevT, float newT, bool forward);

        internal virtual bool TargetDestroyed()
        {
            return target is UnityEngine.Object o && o == null;
        }

        internal void DoKill()
        {
            active = false;
            playing = false;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>A tweener of one value of type T between the start value read at startup and an end value.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly Func<T, float, T> _evaluate;
        private T _start;

        // evaluate(start, progress): the value at progress 0..1 (beyond 1 for incremental loops).
        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, Func<T, float, T> evaluate, float duration)
        {
            _getter = getter;
            _setter = setter;
            _evaluate = evaluate;
            this.duration = duration;
        }

        internal override void Startup()
        {
            _start = _getter();
        }

        internal override void Render(float prevT, float newT, bool forward)
        {
            float progress;
            if (duration <= 0f)
            {
                progress = 1f;
            }
            else
            {
                int loop = (int)Math.Floor(newT / duration);
                float frac = (newT - loop * duration) / duration;
                if (loops > 0 && loop >= loops)
                {
                    loop = loops - 1;
                    frac = 1f;
                }
                switch (loopType)
                {
                    case LoopType.Yoyo:
                        progress = loop % 2 == 1 ? 1f - frac : frac;
                        break;
                    case LoopType.Incremental:
                        progress = loop + frac;
                        break;
                    default:
                        progress = frac;
                        break;
                }
            }
            // The progress reaches evaluate unchanged, so every tween here is linear; DOTween
            // eases it, with OutQuad by default.
            _setter(_evaluate(_start, progress));
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public Tween tween;
            public float start;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _lastStart;

        internal void Insert(float atPosition, Tween t)
        {
            t.isSequenced = true;
            t.position = 0f;
            _items.Add(new Item { tween = t, start = atPosition });
            _lastStart = atPosition;
            duration = Math.Max(duration, atPosition + t.FullDuration);
        }

        internal float LastStart
        {
            get { return _lastStart; }
        }

        internal void KillChildren()
        {
            foreach (Item item in _items)
            {
                item.tween.DoKill();
                if (item.tween is Sequence s)
                {
                    s.KillChildren();
                }
            }
        }

        internal override bool TargetDestroyed()
        {
            if (base.TargetDestroyed())
            {
                return true;
            }
            foreach (Item item in _items)
            {
                if (item.tween.TargetDestroyed())
                {
                    return true;
                }
            }
            return false;
        }

        internal override void Render(float prevT, float newT, bool forward)
        {
            if (duration <= 0f)
            {
                RenderLocal(0f, 0f);
                return;
            }
            if (!forward)
            {
                RenderLocal(LocalPosition(prevT), LocalPosition(newT));
                return;
            }
            int prevLoop = LoopIndex(prevT);
            int newLoop = LoopIndex(newT);
            for (int k = prevLoop; k <= newLoop; k++)
            {
                float a = k == prevLoop ? prevT - k * duration : 0f;
                float b = k == newLoop ? newT - k * duration : duration;
                bool backwards = loopType == LoopType.Yoyo && k % 2 == 1;
                if (k > prevLoop && loopType != LoopType.Yoyo)
                {
                    // A new Restart loop: the nested tweens go back to their start values.
                    RenderLocal(duration, 0f);
                }
                if (backwards)
                {
                    a = duration - a;
                    b = duration - b;
                }
                RenderLocal(a, b);
            }
        }

        private int LoopIndex(float t)
        {
            int loop = (int)Math.Floor(t / duration);
            if (loops > 0 && loop >= loops)
            {
                loop = loops - 1;
            }
            return loop;
        }

        private float LocalPosition(float t)
        {
            int loop = LoopIndex(t);
            float local = Math.Min(t - loop * duration, duration);
            return loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - local : local;
        }

        // Moves the nested tweens from one position inside one loop to another: in order when going
        // forward, in reverse order when going back.
        private void RenderLocal(float from, float to)
        {
            if (to >= from)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    Item item = _items[i];
                    if (item.tween.active && to >= item.start && from <= item.start + item.tween.FullDuration)
                    {
                        item.tween.Goto(from - item.start, to - item.start);
                    }
                }
            }
            else
            {
                for (int i = _items.Count - 1; i >= 0; i--)
                {
                    Item item = _items[i];
                    if (item.tween.active && from >= item.start && to <= item.start + item.tween.FullDuration)
                    {
                        item.tween.Goto(from - item.start, to - item.start);
                    }
                }
            }
        }
    }
}
