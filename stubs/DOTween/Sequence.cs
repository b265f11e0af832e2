// Stand-in for DG.Tweening.Sequence (DOTween): tweens, callbacks and intervals placed on one timeline and played in order.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t) => Insert(duration, t);

        public Sequence Join(Tween t) => Insert(lastStart, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            if (!CanAdd(t)) return this;
            return Place(atPosition, t);
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            if (started || callback == null) return this;
            lastStart = duration;
            items.Add(new Item { start = duration, callback = callback });
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            if (started) return this;
            lastStart = duration;
            duration += Math.Max(0f, interval);
            return this;
        }

        bool CanAdd(Tween t)
        {
            if (t == null || !t.active || started || t.parent != null || t == this)
            {
                Debug.LogWarning("DOTween: a tween can't be added to this Sequence (null, killed, already nested, or the Sequence has started)");
                return false;
            }
            return true;
        }

        void Shift(float by)
        {
            foreach (var item in items) item.start += by;
            duration += by;
        }

        Sequence Place(float at, Tween t)
        {
            if (t.Infinite) t.loops = 1;
            t.parent = this;
            TweenManager.Remove(t);
            items.Add(new Item { start = at, tween = t });
            lastStart = at;
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }

        internal override void Render(float previous, float position, bool backwards)
        {
            if (!backwards)
            {
                foreach (var item in items.ToArray())
                {
                    if (!active) return;
                    if (item.callback != null)
                    {
                        if (item.start > previous && item.start <= position) Call(item.callback);
                        continue;
                    }
                    var t = item.tween;
                    float local = position - item.start;
                    if (local < 0f) continue;
                    if (t.completed && local >= t.FullDuration) continue;
                    t.GotoFromParent(local);
                }
            }
            else
            {
                // Going backwards only moves the nested tweens: callbacks are skipped here,
                // whereas DOTween's Sequence also fires the callbacks it passes when it plays
                // backwards.
                for (int i = items.Count - 1; i >= 0 && active; i--)
                {
                    var t = items[i].tween;
                    if (t == null || !t.started) continue;
                    t.GotoFromParent(Math.Max(0f, Math.Min(position - items[i].start, t.FullDuration)));
                }
            }
        }

        internal override void OnLoopRestart()
        {
            if (loopType != LoopType.Restart) return;
            // Rewind the nested tweens to their starts, last first, then let the next loop play them again.
            Rewind();
            ResetNested();
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var t = items[i].tween;
                if (t != null && t.active && t.started) t.Rewind();
            }
        }

        internal override void ResetNested()
        {
            foreach (var item in items)
                if (item.tween != null) item.tween.ResetForRestart();
        }

        internal override void OnKilled()
        {
            foreach (var item in items)
                if (item.tween != null) item.tween.Drop();
        }

        internal override void Drop()
        {
            base.Drop();
            OnKilled();
        }
    }
}
