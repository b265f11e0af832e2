using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays the own-music playlist on the radio's local audio source, one file after another.
/// </summary>
public class RadioMP3Player : MonoBehaviour
{
    private readonly List<string> playlist = new List<string>();
    private AudioSource source;
    private int index;

    public bool Playing { get; private set; }

    /// <summary>
    /// Title of the current file (its name without extension), or null when nothing plays.
    /// </summary>
    public string CurrentTitle
    {
        get { return Playing && playlist.Count > 0 ? Path.GetFileNameWithoutExtension(playlist[index]) : null; }
    }

    public void Play(AudioSource source, List<string> files, int startIndex)
    {
        this.source = source;
        playlist.Clear();
        playlist.AddRange(files);
        if (playlist.Count == 0)
        {
            Stop();
            return;
        }

        index = Mathf.Clamp(startIndex, 0, playlist.Count - 1);
        Playing = true;
        PlayCurrent();
    }

    /// <summary>
    /// Moves step files along the playlist, wrapping at both ends.
    /// </summary>
    public void Step(int step)
    {
        if (!Playing || playlist.Count == 0)
        {
            return;
        }

        index = ((index + step) % playlist.Count + playlist.Count) % playlist.Count;
        PlayCurrent();
    }

    public void Stop()
    {
        Playing = false;
        if (source != null)
        {
            source.Stop();
        }
    }

    public int Index
    {
        get { return index; }
    }

    private void PlayCurrent()
    {
        if (source == null)
        {
            return;
        }

        source.Stop();
        source.clip = new WWW("file://" + playlist[index]).GetAudioClip(false, true);
        source.Play();
    }
}
