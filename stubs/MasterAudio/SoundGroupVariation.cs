// Stand-in for DarkTonic.MasterAudio.SoundGroupVariation (Master Audio): one voice of a sound group; holds whether it plays, its volume, pitch and fades. No sound is made.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class SoundGroupVariation : MonoBehaviour
    {
        /// <summary>Length of FadeOutNow's fade, in seconds.</summary>
        internal const float FadeOutNowTime = 0.5f;

        public string GroupName { get; internal set; }
        /// <summary>Volume of this play, 0..1 (fades move it).</summary>
        public float VolumeLevel { get; internal set; } = 1f;
        public float Pitch { get; internal set; } = 1f;
        /// <summary>The transform the sound plays at (null for 2D).</summary>
        public Transform SourceTransform { get; internal set; }
        public bool FollowsSource { get; internal set; }
        public bool IsPaused { get; internal set; }

        internal float startedAt;
        bool playing;
        bool fading;
        float fadeFrom, fadeTo, fadeTime, fadeElapsed;
        bool stopAfterFade;

        /// <summary>True from the play call until it is stopped (sounds have no length here).</summary>
        public bool IsPlaying => playing;

        /// <summary>Fades this voice's volume to newVolume over fadeTime seconds.</summary>
        public void FadeToVolume(float newVolume, float fadeTime)
        {
            if (!playing) return;
            StartFade(newVolume, fadeTime, newVolume <= 0f);
        }

        /// <summary>Fades out and stops.</summary>
        public void FadeOutNow()
        {
            if (!playing) return;
            StartFade(0f, FadeOutNowTime, true);
        }

        public void Stop()
        {
            playing = false;
            fading = false;
            IsPaused = false;
            SourceTransform = null;
        }

        internal void Play(PlayedSound sound)
        {
            playing = true;
            fading = false;
            IsPaused = false;
            GroupName = sound.GroupName;
            VolumeLevel = Mathf.Clamp01(sound.VolumePercentage);
            if (sound.Pitch.HasValue) Pitch = sound.Pitch.Value;
            SourceTransform = sound.Source;
            FollowsSource = sound.FollowsSource;
            startedAt = Time.time;
            if (sound.Source != null) transform.position = sound.Source.position;
        }

        internal void StartFade(float to, float time, bool stop)
        {
            stopAfterFade = stop;
            if (time <= 0f)
            {
                VolumeLevel = to;
                fading = false;
                if (stop) Stop();
                return;
            }
            fading = true;
            fadeFrom = VolumeLevel;
            fadeTo = to;
            fadeTime = time;
            fadeElapsed = 0f;
        }

        void Update()
        {
            if (!playing || IsPaused) return;
            if (FollowsSource && SourceTransform != null) transform.position = SourceTransform.position;
            if (!fading) return;
            fadeElapsed += Time.deltaTime;
            float t = Mathf.Clamp01(fadeElapsed / fadeTime);
            VolumeLevel = Mathf.Lerp(fadeFrom, fadeTo, t);
            if (t >= 1f)
            {
                fading = false;
                if (stopAfterFade) Stop();
            }
        }
    }
}
