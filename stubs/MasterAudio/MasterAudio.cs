// Stand-in for DarkTonic.MasterAudio.MasterAudio (Master Audio): a static record of the sounds asked for, the voices playing them, group and bus volumes, mute and pause. No sound is made.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        /// <summary>Voices a sound group (or one named variation of it) has; a play when all are busy takes over the oldest.</summary>
        public const int VoicesPerVariation = 4;
        const int MaxRecorded = 1000;

        static readonly List<PlayedSound> played = new List<PlayedSound>();
        static readonly Dictionary<string, List<SoundGroupVariation>> voices = new Dictionary<string, List<SoundGroupVariation>>();
        static readonly Dictionary<string, float> groupVolumes = new Dictionary<string, float>();
        static readonly Dictionary<string, float> busVolumes = new Dictionary<string, float>();
        static readonly Dictionary<string, float> variationPitches = new Dictionary<string, float>();
        static GameObject holder;
        static float masterVolume = 1f;

        static MasterAudio()
        {
            Engine.Resetting += ClearRecord;
        }

        // ---- what tests read

        /// <summary>Every play call so far, oldest first (the last 1000).</summary>
        public static IReadOnlyList<PlayedSound> Played => played;

        /// <summary>The voices playing now.</summary>
        public static IEnumerable<SoundGroupVariation> PlayingVariations =>
            voices.Values.SelectMany(v => v).Where(v => v != null && v.IsPlaying);

        /// <summary>Volume set with SetBusVolumeByName (1 when never set).</summary>
        public static float GetBusVolume(string busName) => busVolumes.TryGetValue(busName, out float v) ? v : 1f;

        public static bool EverythingMuted { get; private set; }

        public static bool EverythingPaused { get; private set; }

        /// <summary>Forgets every recorded play, voice, volume and setting (Engine.Reset does this too).</summary>
        public static void ClearRecord()
        {
            played.Clear();
            voices.Clear();
            groupVolumes.Clear();
            busVolumes.Clear();
            variationPitches.Clear();
            holder = null;
            masterVolume = 1f;
            EverythingMuted = false;
            EverythingPaused = false;
        }

        // ---- volumes

        public static float MasterVolumeLevel
        {
            get => masterVolume;
            set => masterVolume = Mathf.Clamp01(value);
        }

        /// <summary>
        /// Stores the volume only: nothing here reads groupVolumes back, so neither playing voices
        /// nor later plays change. Master Audio, by contrast, applies a group volume to that
        /// group's variations.
        /// </summary>
        public static void SetGroupVolume(string sType, float volumeLevel) => groupVolumes[sType] = volumeLevel;

        /// <summary>
        /// Clamped and kept for GetBusVolume, but no voice or later play uses it. In Master Audio,
        /// a bus volume changes the groups routed to that bus.
        /// </summary>
        public static void SetBusVolumeByName(string busName, float newVolume) => busVolumes[busName] = Mathf.Clamp01(newVolume);

        /// <summary>Sets the pitch of the group's variations (all of them, or the one named), now and for later plays.</summary>
        public static void ChangeVariationPitch(string sType, bool changeAllVariations, string variationName, float pitch)
        {
            string key = changeAllVariations ? sType : sType + "/" + variationName;
            variationPitches[key] = pitch;
            foreach (var pair in voices)
            {
                bool match = changeAllVariations ? pair.Key == sType || pair.Key.StartsWith(sType + "/", StringComparison.Ordinal) : pair.Key == key;
                if (!match) continue;
                foreach (var v in pair.Value)
                    if (v != null) v.Pitch = pitch;
            }
        }

        // ---- playing

        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null,
            float delaySoundTime = 0f, string variationName = null) =>
            Play(sType, null, false, volumePercentage, pitch, delaySoundTime, variationName, false);

        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null,
            float delaySoundTime = 0f, string variationName = null) =>
            Play(sType, null, false, volumePercentage, pitch, delaySoundTime, variationName, true) != null;

        /// <summary>Plays at the transform's position (it doesn't follow it). The two trailing flags callers pass as false have no effect here.</summary>
        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f,
            float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool reserved1 = false, bool reserved2 = false) =>
            Play(sType, sourceTrans, false, volumePercentage, pitch, delaySoundTime, variationName, false);

        public static bool PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f,
            float? pitch = null, float delaySoundTime = 0f, string variationName = null) =>
            Play(sType, sourceTrans, false, volumePercentage, pitch, delaySoundTime, variationName, true) != null;

        /// <summary>Plays at the transform and moves with it.</summary>
        public static PlaySoundResult PlaySound3DFollowTransform(string sType, Transform sourceTrans, float volumePercentage = 1f,
            float? pitch = null, float delaySoundTime = 0f, string variationName = null) =>
            Play(sType, sourceTrans, true, volumePercentage, pitch, delaySoundTime, variationName, false);

        public static bool PlaySound3DFollowTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f,
            float? pitch = null, float delaySoundTime = 0f, string variationName = null) =>
            Play(sType, sourceTrans, true, volumePercentage, pitch, delaySoundTime, variationName, true) != null;

        // ---- stopping, fading, mute and pause

        public static void StopAllOfSound(string sType)
        {
            foreach (var v in PlayingVariations.Where(v => v.GroupName == sType).ToList()) v.Stop();
        }

        public static void StopAllSoundsOfTransform(Transform sourceTrans)
        {
            if (sourceTrans == null) return;
            foreach (var v in PlayingVariations.Where(v => v.SourceTransform == sourceTrans).ToList()) v.Stop();
        }

        public static void StopEverything()
        {
            foreach (var v in PlayingVariations.ToList()) v.Stop();
        }

        public static void FadeOutAllOfSound(string sType, float fadeTime)
        {
            foreach (var v in PlayingVariations.Where(v => v.GroupName == sType).ToList()) v.StartFade(0f, fadeTime, true);
        }

        public static void FadeOutSoundGroupOfTransform(Transform sourceTrans, string sType, float fadeTime)
        {
            if (sourceTrans == null) return;
            foreach (var v in PlayingVariations.Where(v => v.GroupName == sType && v.SourceTransform == sourceTrans).ToList())
                v.StartFade(0f, fadeTime, true);
        }

        /// <summary>
        /// Sets only the flag that tests read: voices keep playing unchanged. Master Audio's
        /// MuteEverything instead silences all sound groups and playlists.
        /// </summary>
        public static void MuteEverything() => EverythingMuted = true;

        public static void UnmuteEverything() => EverythingMuted = false;

        public static void PauseEverything()
        {
            EverythingPaused = true;
            foreach (var v in PlayingVariations) v.IsPaused = true;
        }

        public static void UnpauseEverything()
        {
            EverythingPaused = false;
            foreach (var v in PlayingVariations) v.IsPaused = false;
        }

        // ---- the record

        static PlaySoundResult Play(string sType, Transform source, bool follow, float volume, float? pitch, float delay,
            string variationName, bool forget)
        {
            if (string.IsNullOrEmpty(sType)) return null;
            var sound = new PlayedSound
            {
                GroupName = sType,
                VariationName = string.IsNullOrEmpty(variationName) ? null : variationName,
                Source = source,
                FollowsSource = follow && source != null,
                VolumePercentage = volume,
                Pitch = pitch,
                Delay = delay,
                Forget = forget,
                Time = Time.time,
                Frame = Time.frameCount
            };
            played.Add(sound);
            if (played.Count > MaxRecorded) played.RemoveRange(0, played.Count - MaxRecorded);

            var voice = TakeVoice(sType, sound.VariationName);
            if (!pitch.HasValue && (variationPitches.TryGetValue(sType + "/" + sound.VariationName, out float p) || variationPitches.TryGetValue(sType, out p)))
                sound.Pitch = p;
            voice.Play(sound);
            if (EverythingPaused) voice.IsPaused = true;
            return new PlaySoundResult { ActingVariation = voice, SoundPlayed = delay <= 0f, SoundScheduled = delay > 0f };
        }

        static SoundGroupVariation TakeVoice(string sType, string variationName)
        {
            string key = variationName == null ? sType : sType + "/" + variationName;
            if (holder == null)
            {
                holder = new GameObject("[MasterAudio]");
                holder.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(holder);
                voices.Clear();
            }
            if (!voices.TryGetValue(key, out var list)) voices[key] = list = new List<SoundGroupVariation>();
            list.RemoveAll(v => v == null);
            var free = list.FirstOrDefault(v => !v.IsPlaying);
            if (free != null) return free;
            if (list.Count >= VoicesPerVariation)
            {
                var oldest = list.OrderBy(v => v.startedAt).First();
                oldest.Stop();
                return oldest;
            }
            var go = new GameObject(variationName ?? sType);
            go.transform.SetParent(holder.transform, false);
            var voice = go.AddComponent<SoundGroupVariation>();
            list.Add(voice);
            return voice;
        }
    }
}
