// Stand-in for DOTween's rotation tweens (DOTween): turns a rotation to Euler angles; by default each axis takes its shortest way.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class RotationTweener : Tweener
    {
        readonly DOGetter<Quaternion> getter;
        readonly DOSetter<Quaternion> setter;
        readonly Func<Quaternion, Vector3> endAtStart;
        Vector3 end;
        Vector3 startEuler;
        Vector3 endEuler;
        bool shortest = true;

        internal RotationTweener(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endEuler, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            end = endEuler;
            this.duration = duration;
        }

        /// <summary>The end is worked out from the start rotation when the tween starts (DOLookAt).</summary>
        internal RotationTweener(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Func<Quaternion, Vector3> endAtStart, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endAtStart = endAtStart;
            this.duration = duration;
        }

        /// <summary>SetOptions(useShortest360Route): false turns each Euler angle literally from start to end.</summary>
        internal override void SetBoolOption(bool value) => shortest = value;

        internal override void Startup()
        {
            Quaternion q = getter();
            startEuler = q.eulerAngles;
            if (endAtStart != null) end = endAtStart(q);
            endEuler = end;
            if (shortest)
            {
                endEuler = new Vector3(
                    startEuler.x + Mathf.DeltaAngle(startEuler.x, end.x),
                    startEuler.y + Mathf.DeltaAngle(startEuler.y, end.y),
                    startEuler.z + Mathf.DeltaAngle(startEuler.z, end.z));
            }
        }

        internal override void Apply(float t)
        {
            if (t >= 1f && shortest)
            {
                setter(Quaternion.Euler(end));
                return;
            }
            setter(Quaternion.Euler(Vector3.LerpUnclamped(startEuler, endEuler, t)));
        }
    }
}
