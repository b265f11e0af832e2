// Stand-in for DG.Tweening.Tweener (DOTween): a tween that moves one value from its start to its end with an ease.
using System;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        /// <summary>Rounds moved values to whole numbers (the `snapping` argument of the shortcuts).</summary>
        internal bool snapping;

        /// <summary>What SetOptions(bool) means for this kind of tween.</summary>
        internal virtual void SetBoolOption(bool value) => snapping = value;

        /// <summary>Writes the value at eased progress `t` (0 start, 1 end; may leave 0..1 with Back/Elastic).</summary>
        internal abstract void Apply(float t);

        internal override void Rewind()
        {
            if (started && active) SafeRun(() => Apply(0f));
        }

        internal override void Render(float previous, float position, bool backwards)
        {
            float d = Math.Max(0f, duration);
            float t = d > 0f ? position / d : 1f;
            float eased = EaseCurves.Evaluate(ease, t);
            SafeRun(() => Apply(eased));
        }
    }
}
