// Stand-in for DG.Tweening.ShortcutExtensions (DOTween): tweens of Transform, Rigidbody, RectTransform, Material, Light, CanvasGroup and UI graphics, with the object as target.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- Transform

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Vector(target, () => target.position, v => target.position = v, endValue, duration, snapping);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, () => target.position, v => target.position = v, 1, endValue, duration, snapping);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration, snapping);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration, snapping);

        /// <summary>Turns the world rotation to the Euler angles, each axis the shortest way.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            Targeted(target, new RotationTweener(() => target.rotation, q => target.rotation = q, endValue, duration));

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            Targeted(target, new RotationTweener(() => target.localRotation, q => target.localRotation = q, endValue, duration));

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            Targeted(target, new ValueTweener<Quaternion>(() => target.rotation, q => target.rotation = q, endValue, duration,
                (a, b, t, snap) => Quaternion.SlerpUnclamped(a, b, t)));

        /// <summary>Turns to look at `towards`; with an axis constraint only that Euler angle changes.</summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration,
            AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            Vector3 upward = up ?? Vector3.up;
            return Targeted(target, new RotationTweener(() => target.rotation, q => target.rotation = q, start =>
            {
                Vector3 dir = towards - target.position;
                Vector3 from = start.eulerAngles;
                if (dir.sqrMagnitude < 1e-10f) return from;
                Vector3 to = Quaternion.LookRotation(dir, upward).eulerAngles;
                switch (axisConstraint)
                {
                    case AxisConstraint.X: return new Vector3(to.x, from.y, from.z);
                    case AxisConstraint.Y: return new Vector3(from.x, to.y, from.z);
                    case AxisConstraint.Z: return new Vector3(from.x, from.y, to.z);
                    default: return to;
                }
            }, duration));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            Axis(target, () => target.localScale, v => target.localScale = v, 0, endValue, duration, false);

        /// <summary>Moves from the current position through the waypoints.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear) =>
            DOTween.Register(new PathTweener(target, path, duration, pathType));

        /// <summary>Shakes localPosition around where it is and brings it back.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            var t = new PointsTweener(() => target.localPosition, v => target.localPosition = v,
                PointsTweener.Shake(duration, strength, vibrato, randomness, fadeOut), duration);
            t.snapping = snapping;
            t.ease = Ease.Linear;
            return Targeted(target, t);
        }

        /// <summary>Kills the tweens of this object; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        // ---- Rigidbody (moves through MovePosition/MoveRotation)

        public static Tweener DOMove(this Rigidbody target, Vector3 endValue, float duration, bool snapping = false) =>
            Vector(target, () => target.position, target.MovePosition, endValue, duration, snapping);

        public static Tweener DOMoveZ(this Rigidbody target, float endValue, float duration, bool snapping = false) =>
            Axis(target, () => target.position, target.MovePosition, 2, endValue, duration, snapping);

        public static Tweener DORotate(this Rigidbody target, Vector3 endValue, float duration) =>
            Targeted(target, new RotationTweener(() => target.rotation, target.MoveRotation, endValue, duration));

        // ---- RectTransform

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Targeted(target, new ValueTweener<Vector2>(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                (a, b, t, snap) => { Vector2 v = Vector2.LerpUnclamped(a, b, t); return snap ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v; })
            { snapping = snapping });

        // ---- Material, Light

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration) =>
            Targeted(target, new ValueTweener<Color>(() => target.GetColor(property), c => target.SetColor(property, c), endValue, duration, LerpColor));

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration) =>
            Targeted(target, new ValueTweener<float>(() => target.GetFloat(property), f => target.SetFloat(property, f), endValue, duration, Lerp));

        public static Tweener DOIntensity(this Light target, float endValue, float duration) =>
            Targeted(target, new ValueTweener<float>(() => target.intensity, f => target.intensity = f, endValue, duration, Lerp));

        // ---- UI

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Targeted(target, new ValueTweener<float>(() => target.alpha, f => target.alpha = f, endValue, duration, Lerp));

        /// <summary>Fades the alpha of a UI graphic (Image, Text and their subclasses).</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Targeted(target, new ValueTweener<float>(() => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; },
                endValue, duration, Lerp));

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            Targeted(target, new ValueTweener<Color>(() => target.color, c => target.color = c, endValue, duration, LerpColor));

        /// <summary>Types the new text over the old one, character by character.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true) =>
            Targeted(target, new ValueTweener<string>(() => target.text ?? string.Empty, s => target.text = s, endValue ?? string.Empty, duration,
                (a, b, t, snap) =>
                {
                    // richTextEnabled is never read in this stub, so rich-text tags in endValue
                    // are typed out one character at a time like plain text. DOTween, with that
                    // flag on, keeps tags whole while typing.
                    if (t >= 1f) return b;
                    int n = (int)Math.Round(Mathf.Clamp01(t) * b.Length);
                    return b.Substring(0, n) + (a.Length > n ? a.Substring(n) : string.Empty);
                }));

        // ---- helpers

        internal static float Lerp(float a, float b, float t, bool snap)
        {
            float v = a + (b - a) * t;
            return snap ? Mathf.Round(v) : v;
        }

        static Color LerpColor(Color a, Color b, float t, bool snap) => Color.LerpUnclamped(a, b, t);

        static Vector3 LerpVector(Vector3 a, Vector3 b, float t, bool snap)
        {
            Vector3 v = Vector3.LerpUnclamped(a, b, t);
            return snap ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }

        static Tweener Vector(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping) =>
            Targeted(target, new ValueTweener<Vector3>(() => get(), v => set(v), end, duration, LerpVector) { snapping = snapping });

        /// <summary>Moves one axis (0 x, 1 y, 2 z) of a vector, leaving the others as they are at each step.</summary>
        static Tweener Axis(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, int axis, float end, float duration, bool snapping) =>
            Targeted(target, new ValueTweener<float>(() => get()[axis], f => { Vector3 v = get(); v[axis] = f; set(v); }, end, duration, Lerp)
            { snapping = snapping });

        static Tweener Targeted(object target, Tweener t)
        {
            t.target = target;
            return DOTween.Register(t);
        }
    }
}
