// Stand-in for DOTween's tween manager (DOTween): keeps the playing tweens and advances them once a frame from a hidden driver object.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        static TweenManager()
        {
            Engine.Resetting += Clear;
        }

        internal static void Add(Tween t)
        {
            EnsureDriver();
            tweens.Add(t);
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        static void EnsureDriver()
        {
            if (driver != null) return;
            var go = new GameObject("[DOTween]");
            go.hideFlags = HideFlags.HideAndDontSave;
            Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<DOTweenComponent>();
        }

        /// <summary>One frame: each tween advances by Time.deltaTime, or Time.unscaledDeltaTime when SetUpdate(true).</summary>
        internal static void Update()
        {
            if (tweens.Count == 0) return;
            float scaled = Time.deltaTime, unscaled = Time.unscaledDeltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (t.parent != null || !t.active) continue;
                t.Advance(t.unscaled ? unscaled : scaled);
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        internal static int KillAll(object target, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.parent != null) continue;
                if (target != null && !Equals(t.target, target)) continue;
                t.DoKill(complete);
                n++;
            }
            return n;
        }

        /// <summary>Engine.Reset: every tween is dropped without callbacks; the driver is made again on next use.</summary>
        static void Clear()
        {
            foreach (var t in tweens) t.Drop();
            tweens.Clear();
            driver = null;
        }
    }
}
