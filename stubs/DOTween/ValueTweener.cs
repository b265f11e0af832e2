// Stand-in for DOTween's value tweens (DOTween): reads a start value when the tween starts and writes start..end at the eased progress.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, bool, T> lerp;
        readonly Func<T> startOverride;
        T start;
        readonly T end;

        /// <summary>`lerp(start, end, t, snapping)` gives the value at eased progress t.</summary>
        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, bool, T> lerp,
            Func<T> startOverride = null)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
            this.startOverride = startOverride;
        }

        internal override void Startup()
        {
            start = startOverride != null ? startOverride() : getter();
        }

        internal override void Apply(float t) => setter(lerp(start, end, t, snapping));
    }
}
