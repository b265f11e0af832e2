// Stand-in for DarkTonic.MasterAudio.PlaySoundResult (Master Audio): what a play call started.
namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
        /// <summary>The variation (voice) that plays the sound.</summary>
        public SoundGroupVariation ActingVariation { get; internal set; }

        public bool SoundPlayed { get; internal set; }

        /// <summary>True when the sound waits for its delay before it is heard.</summary>
        public bool SoundScheduled { get; internal set; }
    }
}
