// Stand-in helper for Master Audio: one play call as recorded by the stand-in (MasterAudio.Played), for tests to read.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public sealed class PlayedSound
    {
        public string GroupName { get; internal set; }
        /// <summary>The variation asked for, or null for any.</summary>
        public string VariationName { get; internal set; }
        /// <summary>Where it plays (null for a 2D sound).</summary>
        public Transform Source { get; internal set; }
        public bool FollowsSource { get; internal set; }
        public float VolumePercentage { get; internal set; }
        public float? Pitch { get; internal set; }
        public float Delay { get; internal set; }
        /// <summary>Played with an ...AndForget call (no result handed back).</summary>
        public bool Forget { get; internal set; }
        /// <summary>Time.time and Time.frameCount of the call.</summary>
        public float Time { get; internal set; }
        public int Frame { get; internal set; }

        public override string ToString() => GroupName + (VariationName != null ? "/" + VariationName : "") + (Source != null ? " at " + Source.name : "");
    }
}
