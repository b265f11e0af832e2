// Stand-in for DOTween's shake and punch tweens (DOTween): the value runs through offsets from its start and comes back to it.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class PointsTweener : Tweener
    {
        readonly DOGetter<Vector3> getter;
        readonly DOSetter<Vector3> setter;
        readonly Vector3[] offsets;
        Vector3 start;

        /// <summary>`offsets` starts and ends with zero; the value visits each one in turn over the duration.</summary>
        internal PointsTweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] offsets, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.offsets = offsets;
            this.duration = duration;
        }

        internal override void Startup() => start = getter();

        internal override void Apply(float t)
        {
            t = Mathf.Clamp01(t);
            float f = t * (offsets.Length - 1);
            int i = Math.Min((int)f, offsets.Length - 2);
            Vector3 v = start + Vector3.LerpUnclamped(offsets[i], offsets[i + 1], f - i);
            if (snapping) v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
            setter(v);
        }

        /// <summary>Back-and-forth along `direction`, each swing smaller; elasticity scales the swings back past the start.</summary>
        internal static Vector3[] Punch(Vector3 direction, float duration, int vibrato, float elasticity)
        {
            int n = Math.Max(2, (int)(Math.Max(1, vibrato) * duration));
            var points = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
            {
                float decay = 1f - (float)(i - 1) / n;
                points[i] = (i % 2 == 1 ? direction : -direction * Mathf.Clamp01(elasticity)) * decay;
            }
            return points;
        }

        /// <summary>Random offsets up to `strength` (smaller towards the end when fadeOut); `randomness` (0..180 degrees) limits how far each shake turns from the last.</summary>
        internal static Vector3[] Shake(float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            int n = Math.Max(2, (int)(Math.Max(1, vibrato) * duration));
            var points = new Vector3[n + 1];
            Vector3 dir = UnityEngine.Random.onUnitSphere;
            for (int i = 1; i < n; i++)
            {
                float size = strength * (fadeOut ? 1f - (float)(i - 1) / n : 1f);
                float turn = 180f - UnityEngine.Random.Range(-randomness, randomness);
                dir = Quaternion.AngleAxis(turn, UnityEngine.Random.onUnitSphere) * dir;
                points[i] = dir.normalized * size;
            }
            return points;
        }
    }
}
