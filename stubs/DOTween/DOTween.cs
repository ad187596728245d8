// Stand-in for DOTween (Demigiant): tweens run on the stand-in engine's frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static bool _subscribed;

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            // The value moves in a straight line with progress, with no easing, while DOTween
            // applies its default ease, OutQuad unless changed.
            return Add(new ValueTweener<float>(getter, setter, (s, p) => s + (endValue - s) * p, duration));
        }

        /// <summary>Kills the running tweens whose target is the given object; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                // Only the target is compared, by reference; DOTween's Kill also matches tweens
                // whose id equals the argument.
                if (t.active && !t.isSequenced && ReferenceEquals(t.target, targetOrId))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        public static int KillAll(bool complete = false)
        {
            int count = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (t.active && !t.isSequenced)
                {
                    t.Kill(complete);
                    count++;
                }
            }
            _tweens.Clear();
            return count;
        }

        /// <summary>Sends every running tween back to its start and pauses it; returns how many.</summary>
        public static int RewindAll(bool includeDelay = true)
        {
            int count = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (t.active && !t.isSequenced)
                {
                    // includeDelay is ignored: every tween goes back to position 0, before its
                    // delay, which DOTween does only when includeDelay is true.
                    t.Goto(t.position, 0f);
                    t.position = 0f;
                    t.playing = false;
                    count++;
                }
            }
            return count;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (!_subscribed)
            {
                _subscribed = true;
                Engine.Tick += Update;
                Engine.Resetting += () => KillAll();
            }
            _tweens.Add(t);
            return t;
        }

        private static void Update()
        {
            _tweens.RemoveAll(t => !t.active || t.isSequenced);
            foreach (Tween t in _tweens.ToArray())
            {
                if (!t.active || t.isSequenced)
                {
                    continue;
                }
                try
                {
                    if (t.TargetDestroyed())
                    {
                        t.Kill();
                        continue;
                    }
                    if (!t.playing)
                    {
                        continue;
                    }
                    float prev = t.position;
                    t.position += t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                    t.Goto(prev, t.position);
                    if (t.isComplete)
                    {
                        if (t.autoKill)
                        {
                            t.Kill();
                        }
                        else
                        {
                            t.playing = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a failing tween is killed and the others go on.
                    Debug.LogWarning("DOTween: a tween failed and was killed: " + e);
                    t.Kill();
                }
            }
        }
    }
}
