/*
 * Drives a clickable radio through three sources: a list of local clips, a set of internet
 * streams, and the player's own files played by a separate component. Clicks, scrolling and the
 * AltClick button change TurnedOn, ActualMode and the two indices. Each of these changes ends in
 * Play, which stops every source, starts the one for the current mode and refreshes the
 * now-playing panel. Station and own music share the local audio source from MusicMenager, streams
 * use a second one, and UpdateVolume sets or fades both to one volume. SaveYourself and Load carry
 * the mode and the indices across a save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The kitchen radio. Click turns it on or moves to the next station: the built-in station, then
/// each internet station, then the player's own music. Right click turns it off, AltClick skips a
/// track, and the scroll wheel changes songs of the own music.
/// </summary>
public class Radio : Clickable
{
    /// <summary>
    /// NextStation steps with ((int)mode + 1) % 3. The order of these values is therefore the
    /// station order, and adding a value also means changing that 3.
    /// </summary>
    public enum Mode
    {
        Station,
        Internet,
        OwnMusic
    }

    [SerializeField]
    private List<AudioClip> stationTracks = new List<AudioClip>();

    /// <summary>
    /// Localization key of the built-in station's name.
    /// </summary>
    [SerializeField]
    private string stationName = "radio_station";

    [SerializeField]
    private RadioInternetMenager internetRadio;

    [SerializeField]
    private RadioOwnMusicMenager ownMusic;

    [SerializeField]
    private RadioMP3Player mp3Player;

    /// <summary>
    /// This value is stored as given, from clicks or a save, and Play wraps it into the list's
    /// range before using it.
    /// </summary>
    private int trackIndex;
    private int streamIndex;
    /// <summary>
    /// Holds the running fade so that UpdateVolume can stop it before starting another.
    /// </summary>
    private Coroutine volumeFade;

    public bool TurnedOn { get; private set; }

    public Mode ActualMode { get; private set; }

    /// <summary>
    /// Both sources come from MusicMenager and are null when it is absent, so every user of them
    /// checks for null.
    /// </summary>
    private static AudioSource LocalSource
    {
        get { return MusicMenager.Me != null ? MusicMenager.Me.RadioLocal : null; }
    }

    private static AudioSource StreamSource
    {
        get { return MusicMenager.Me != null ? MusicMenager.Me.RadiouAudio : null; }
    }

    private static float MusicVolume
    {
        get { return PlayerPrefs.GetFloat("musicVol", 1f); }
    }

    public override void Awake()
    {
        base.Awake();
        // Fields left empty in the inspector fall back to components on the same object. They can
        // still end up null, and IsModeAvailable treats that as the mode being unavailable.
        if (internetRadio == null)
        {
            internetRadio = GetComponent<RadioInternetMenager>();
        }
        if (ownMusic == null)
        {
            ownMusic = GetComponent<RadioOwnMusicMenager>();
        }
        if (mp3Player == null)
        {
            mp3Player = GetComponent<RadioMP3Player>();
        }
    }

    public override void OnLeftClick()
    {
        base.OnLeftClick();
        if (!TurnedOn)
        {
            TurnOn();
        }
        else
        {
            NextStation();
        }
    }

    public override void OnRightClick()
    {
        base.OnRightClick();
        // Turning off needs a free hand.
        if (TurnedOn && Player.Me.ActiveMovable == null)
        {
            TurnOff();
        }
    }

    public override bool OnScroll(bool next)
    {
        // Scrolling is consumed only while own music plays. In that case the method returns true
        // without calling the base handler.
        if (TurnedOn && ActualMode == Mode.OwnMusic)
        {
            ChangeTrack(next ? 1 : -1);
            return true;
        }
        return base.OnScroll(next);
    }

    private void Update()
    {
        // In own-music mode the scroll wheel changes songs instead, so AltClick does nothing
        // there.
        if (TurnedOn && IsHovered && ActualMode != Mode.OwnMusic && JoyfulInput.GetButtonDown("AltClick", InputLibraryType.BOTH))
        {
            ChangeTrack(1);
        }
    }

    public void TurnOn()
    {
        TurnedOn = true;
        Play();
        // Play runs first, then the volume jumps to the music level without a fade.
        UpdateVolume(true);
    }

    public void TurnOff()
    {
        TurnedOn = false;
        StopSources();
        if (GUIKitchen.Me != null && GUIKitchen.Me.nowPlaying != null)
        {
            GUIKitchen.Me.nowPlaying.Hide();
        }
    }

    /// <summary>
    /// Sets the radio's sources to the music volume, or silence while off; instant skips the
    /// one-second fade.
    /// </summary>
    public void UpdateVolume(bool instant)
    {
        float target = TurnedOn ? MusicVolume : 0f;
        // StopCoroutine has to be called on the MonoBehaviour that started the coroutine, which is
        // CoroutineManager.Me. Stopping first also keeps two fades from fighting over the volume.
        if (volumeFade != null)
        {
            CoroutineManager.Me.StopCoroutine(volumeFade);
            volumeFade = null;
        }

        // Without a CoroutineManager there is nothing to run the fade on, so the volume is set at
        // once.
        if (instant || CoroutineManager.Me == null)
        {
            SetVolume(target);
        }
        else
        {
            volumeFade = CoroutineManager.Me.StartCoroutine(FadeVolume(target));
        }
    }

    public ISaveable SaveYourself()
    {
        return new RadioSave
        {
            turnedOn = TurnedOn,
            mode = ActualMode,
            trackIndex = trackIndex,
            streamIndex = streamIndex,
            ownMusicIndex = mp3Player != null ? mp3Player.Index : 0
        };
    }

    /// <summary>
    /// Restores the state written by SaveYourself.
    /// </summary>
    public void Load(RadioSave save)
    {
        ActualMode = save.mode;
        trackIndex = save.trackIndex;
        streamIndex = save.streamIndex;
        // A saved mode that is no longer available, for example own music with no files left,
        // falls back to Station.
        if (!IsModeAvailable(ActualMode))
        {
            ActualMode = Mode.Station;
        }

        if (save.turnedOn)
        {
            // TurnOn starts own music from its first file. The call below then restarts it at the
            // saved index.
            TurnOn();
            if (ActualMode == Mode.OwnMusic && mp3Player != null)
            {
                mp3Player.Play(LocalSource, ownMusic.Files, save.ownMusicIndex);
                ShowNowPlaying();
            }
        }
        else
        {
            TurnOff();
        }
    }

    /// <summary>
    /// Steps through the stations: built-in, each internet station, own music, then around.
    /// </summary>
    private void NextStation()
    {
        // Worked path with two streams and own music unavailable: Station goes to Internet at
        // index 0, then to index 1, and the next click skips OwnMusic and lands on Station. The
        // loop always ends because reaching Station stops it, whatever else is available.
        if (ActualMode == Mode.Internet && streamIndex + 1 < StreamCount)
        {
            streamIndex++;
        }
        else
        {
            Mode next = ActualMode;
            do
            {
                next = (Mode)(((int)next + 1) % 3);
            }
            while (!IsModeAvailable(next) && next != Mode.Station);

            ActualMode = next;
            streamIndex = 0;
        }
        Play();
    }

    private void ChangeTrack(int step)
    {
        switch (ActualMode)
        {
            case Mode.Station:
                if (stationTracks.Count > 0)
                {
                    // Wrap keeps the index inside the list in both directions, so stepping back
                    // from track 0 of 5 gives track 4.
                    trackIndex = Wrap(trackIndex + step, stationTracks.Count);
                    Play();
                }
                break;
            case Mode.Internet:
                if (StreamCount > 0)
                {
                    streamIndex = Wrap(streamIndex + step, StreamCount);
                    Play();
                }
                break;
            case Mode.OwnMusic:
                if (mp3Player != null)
                {
                    mp3Player.Step(step);
                    ShowNowPlaying();
                }
                break;
        }
    }

    private void Play()
    {
        StopSources();
        switch (ActualMode)
        {
            case Mode.Station:
                if (LocalSource != null && stationTracks.Count > 0)
                {
                    trackIndex = Wrap(trackIndex, stationTracks.Count);
                    LocalSource.clip = stationTracks[trackIndex];
                    LocalSource.Play();
                }
                break;
            case Mode.Internet:
                if (StreamSource != null)
                {
                    // The clip streams from the URL in StreamsPath. The two arguments ask for a
                    // clip that is not 3D and that is streamed.
                    StreamSource.clip = new WWW(internetRadio.StreamsPath[streamIndex]).GetAudioClip(false, true);
                    StreamSource.Play();
                }
                break;
            case Mode.OwnMusic:
                if (mp3Player != null && ownMusic != null)
                {
                    // A mode change always starts own music at file 0, and the scroll wheel moves
                    // on from there.
                    mp3Player.Play(LocalSource, ownMusic.Files, 0);
                }
                break;
        }
        ShowNowPlaying();
    }

    private void StopSources()
    {
        if (mp3Player != null)
        {
            mp3Player.Stop();
        }
        if (LocalSource != null)
        {
            LocalSource.Stop();
        }
        if (StreamSource != null)
        {
            StreamSource.Stop();
        }
    }

    private void ShowNowPlaying()
    {
        if (GUIKitchen.Me == null || GUIKitchen.Me.nowPlaying == null)
        {
            return;
        }

        switch (ActualMode)
        {
            case Mode.Station:
                AudioClip clip = stationTracks.Count > 0 ? stationTracks[trackIndex] : null;
                GUIKitchen.Me.nowPlaying.Show(Localization.Get(stationName), clip != null ? clip.name : string.Empty, null);
                break;
            case Mode.Internet:
                if (StreamCount > 0)
                {
                    // A stream with no entry in StreamsNames shows its path as the title.
                    string name = streamIndex < internetRadio.StreamsNames.Length ? internetRadio.StreamsNames[streamIndex] : internetRadio.StreamsPath[streamIndex];
                    GUIKitchen.Me.nowPlaying.Show(name, internetRadio.StreamsPath[streamIndex], null);
                }
                break;
            case Mode.OwnMusic:
                if (mp3Player != null && mp3Player.Playing)
                {
                    GUIKitchen.Me.nowPlaying.Show(Localization.Get("radio_ownmusic"), mp3Player.CurrentTitle, null);
                }
                break;
        }
    }

    private bool IsModeAvailable(Mode mode)
    {
        switch (mode)
        {
            case Mode.Internet:
                return StreamCount > 0;
            case Mode.OwnMusic:
                // Own music needs both components and at least one file. Station is always
                // available, which the loop in NextStation relies on to end.
                return ownMusic != null && mp3Player != null && ownMusic.Files.Count > 0;
            default:
                return true;
        }
    }

    private int StreamCount
    {
        get { return internetRadio != null ? internetRadio.StreamsPath.Length : 0; }
    }

    private IEnumerator FadeVolume(float target)
    {
        AudioSource source = LocalSource;
        // The fade starts from the local source's current volume and applies each step to both
        // sources. With no local source it starts at the target.
        float start = source != null ? source.volume : target;
        float time = 0f;
        // Unscaled time, so the fade also runs while the game is paused.
        while (time < 1f)
        {
            time += Time.unscaledDeltaTime;
            // Mathf.Lerp clamps time at 1, so the last frame cannot overshoot. SetVolume(target)
            // after the loop then makes the final value exact.
            SetVolume(Mathf.Lerp(start, target, time));
            yield return null;
        }
        SetVolume(target);
        volumeFade = null;
    }

    private static void SetVolume(float volume)
    {
        if (LocalSource != null)
        {
            LocalSource.volume = volume;
        }
        if (StreamSource != null)
        {
            StreamSource.volume = volume;
        }
    }

    private static int Wrap(int value, int count)
    {
        // C#'s % keeps the sign of the dividend, so adding count before the second % turns -1 with
        // count 3 into 2 instead of -1. Count must be positive, and every caller checks this
        // first.
        return ((value % count) + count) % count;
    }
}
