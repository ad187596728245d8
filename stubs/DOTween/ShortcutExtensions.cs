// Stand-in for DOTween (Demigiant): the DO... shortcut tweens on engine objects.
using System;
using System.Text;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static readonly System.Random _random = new System.Random();

        // ---- Transform ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored here and in every other shortcut that takes it; DOTween rounds
            // the tweened values to whole numbers when it is true.
            return Make(target, () => target.position, v => target.position = v, V3To(endValue), duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, FloatTo(endValue), duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.localPosition, v => target.localPosition = v, V3To(endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = v, V3To(endValue), duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Turns the local euler angles to endValue, each axis the short way round.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // mode is ignored: each axis always takes the short way round, so FastBeyond360 never
            // turns more than half a turn per axis as DOTween would.
            return Make(target, () => target.localEulerAngles, v => target.localEulerAngles = v, (s, p) =>
            {
                Vector3 delta = new Vector3(ShortAngle(s.x, endValue.x), ShortAngle(s.y, endValue.y), ShortAngle(s.z, endValue.z));
                return s + delta * p;
            }, duration);
        }

        /// <summary>Swings the scale towards punch and back, dying out; it ends at the start scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // elasticity is ignored here and in DOPunchPosition, so the swing past the start is
            // never narrowed as DOTween does for elasticity below 1.
            return Make(target, () => target.localScale, v => target.localScale = v, Punch(punch, vibrato), duration);
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            return Make(target, () => target.localPosition, v => target.localPosition = v, Punch(punch, vibrato), duration);
        }

        /// <summary>Shakes the scale at random by up to strength, fading out; it ends at the start scale.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            // vibrato and randomness are ignored and a new random offset is drawn each frame,
            // while DOTween uses them to shape how often and in which directions it shakes.
            return Make(target, () => target.localScale, v => target.localScale = v, (s, p) =>
            {
                if (p >= 1f)
                {
                    return s;
                }
                float k = strength * (fadeOut ? 1f - p : 1f);
                return s + new Vector3(RandomSign() * k, RandomSign() * k, RandomSign() * k);
            }, duration);
        }

        /// <summary>Moves along straight lines from the current position through the given points.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathType, pathMode, resolution and gizmoColor are ignored, so a CatmullRom path is
            // walked as straight segments here, unlike DOTween, which curves it.
            Vector3[] points = (Vector3[])path.Clone();
            return Make(target, () => target.position, v => target.position = v, (s, p) => PathPoint(s, points, p), duration);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // ---- Physics, renderers and UI ----

        public static Tweener DOMove(this Rigidbody2D target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position, v => target.MovePosition(v), (s, p) => s + (endValue - s) * p, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Make(target, () => target.color.a, a =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, a);
            }, FloatTo(endValue), duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Make(target, () => target.color.a, a =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, a);
            }, FloatTo(endValue), duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Make(target, () => target.fillAmount, v => target.fillAmount = v, FloatTo(endValue), duration);
        }

        /// <summary>
        /// Types endValue in over the duration. The characters not yet written show the rest of the
        /// old text, or random digits with ScrambleMode.Numerals.
        /// </summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            string end = endValue ?? string.Empty;
            return Make(target, () => target.text ?? string.Empty, v => target.text = v, (s, p) =>
            {
                if (p >= 1f)
                {
                    return end;
                }
                int n = Math.Clamp((int)(end.Length * p), 0, end.Length);
                StringBuilder sb = new StringBuilder(end, 0, n, end.Length);
                // Only ScrambleMode.Numerals scrambles; the other scramble modes, scrambleChars
                // and richTextEnabled are ignored, while DOTween fills the unwritten part with
                // random letters for those modes.
                if (scrambleMode == ScrambleMode.Numerals)
                {
                    for (int i = n; i < end.Length; i++)
                    {
                        sb.Append((char)('0' + _random.Next(10)));
                    }
                }
                else if (s.Length > n)
                {
                    sb.Append(s, n, s.Length - n);
                }
                return sb.ToString();
            }, duration);
        }

        // ---- helpers ----

        private static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, Func<T, float, T> evaluate, float duration)
        {
            ValueTweener<T> t = new ValueTweener<T>(getter, setter, evaluate, duration);
            t.target = target;
            return DOTween.Add(t);
        }

        private static Func<Vector3, float, Vector3> V3To(Vector3 end)
        {
            return (s, p) => s + (end - s) * p;
        }

        private static Func<float, float, float> FloatTo(float end)
        {
            return (s, p) => s + (end - s) * p;
        }

        private static Func<Vector3, float, Vector3> Punch(Vector3 punch, int vibrato)
        {
            return (s, p) =>
            {
                if (p >= 1f)
                {
                    return s;
                }
                float swing = (float)Math.Sin(p * Math.Max(vibrato, 1) * Math.PI) * (1f - p);
                return s + punch * swing;
            };
        }

        private static float RandomSign()
        {
            return (float)(_random.NextDouble() * 2.0 - 1.0);
        }

        private static float ShortAngle(float from, float to)
        {
            float d = ((to - from) % 360f + 540f) % 360f - 180f;
            return d;
        }

        private static Vector3 PathPoint(Vector3 start, Vector3[] points, float p)
        {
            if (points.Length == 0)
            {
                return start;
            }
            float total = 0f;
            Vector3 prev = start;
            foreach (Vector3 point in points)
            {
                total += (point - prev).magnitude;
                prev = point;
            }
            if (p >= 1f || total <= 0f)
            {
                return points[points.Length - 1];
            }
            float left = Math.Max(p, 0f) * total;
            prev = start;
            foreach (Vector3 point in points)
            {
                float len = (point - prev).magnitude;
                if (left <= len && len > 0f)
                {
                    return prev + (point - prev) * (left / len);
                }
                left -= len;
                prev = point;
            }
            return points[points.Length - 1];
        }
    }
}
