/*
 * Keeps one music controller that crossfades between a main-menu track and a pair of radio
 * sources, with every fade and unmute reading the "musicVol" preference (default 1). Awake
 * registers the first instance and starts moving toward menu music, while later copies destroy
 * their own game object. Start plays the menu track and hooks a one-second master-volume dip onto
 * the game manager's next-day event. ChangeMusicSource raises one mode and lowers the other,
 * either instantly or through the shared fade coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LanleTix;
using DarkTonic.MasterAudio;

public class MusicMenager : MonoBehaviour {

    #region Singleton

    private static MusicMenager me = null;
    public static MusicMenager Me {
        get {
            if(me != null)
                return me;
            else
            {
                // When the static field is unset, this falls back to a scene search but does not
                // store the result, so each such call searches again.
                MusicMenager menager = FindObjectOfType<MusicMenager>();
                if (menager != null)
                    return menager;
                else
                {
                    Debug.LogError("MusicMenager doeasn't exist");
                    return null;
                }
            }
        }
    }

    #endregion

    public enum MusicMode { MainMenu,Radio};
    public MusicMode ActualMode;
    /// <summary>
    /// Static, so it outlives this instance: only the first Start in the process plays the menu
    /// track and applies the instant mute and unmute.
    /// </summary>
    static bool startMenuWasSet;

    [SerializeField] public AudioSource RadiouAudio;
    [SerializeField] public AudioSource RadioLocal;
    [SerializeField] AudioSource MenuMusic;

    private void Awake()
    {
        if (me == null)
        {
            me = this;

            // Fades menu music in at once and radio down from the stored volume to zero, each over
            // about one second.
            ChangeMusicSource(MusicMode.MainMenu);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start () {
        if (!startMenuWasSet)
        {
            SetStartSet();
        }
        // Each new day triggers StartVolume.
        Singleton<GameManager>.Me.OnNextDay += StartVolume;

	}

    public void StartVolume()
    {
        StartCoroutine(StartVolumeProgress());
    }

    /// <summary>
    /// Silences the MasterAudio master level for one second of scaled time, then sets it to 1
    /// regardless of its earlier value.
    /// </summary>
    IEnumerator StartVolumeProgress()
    {
        MasterAudio.MasterVolumeLevel = 0;
        yield return new WaitForSeconds(1f);
        MasterAudio.MasterVolumeLevel = 1;
    }

    void SetStartSet()
    {
        MenuMusic.Play();
        InstantMute(MusicMode.Radio);
        InstantUnmute(MusicMode.MainMenu);
        startMenuWasSet = true;
    }
	
    
	/// <summary>
	/// With a flag set, the chosen mode jumps to the stored volume, or the other mode drops to
	/// zero; otherwise that side fades. ActualMode is not changed here.
	/// </summary>
	public void ChangeMusicSource(MusicMode onWhich, bool instantDecreasePreviousMode = false, bool instantIncreaseCurrentMode = false)
    {
        
        switch (onWhich)
        {
            case MusicMode.MainMenu:
                if (instantIncreaseCurrentMode)
                    InstantUnmute(onWhich);
                else
                    IncreaseMenuMusic();
                
                
                if(!instantDecreasePreviousMode)
                    DecreaseRadio();
                else InstantMute(MusicMode.Radio);
                break;
            case MusicMode.Radio:
                if (instantIncreaseCurrentMode)
                    InstantUnmute(onWhich);
                else
                    IncreaseRadio();
                
                if(!instantDecreasePreviousMode)
                    DecreaseMenuMusic();
                else InstantMute(MusicMode.MainMenu);
                break;
            default:
                break;
        }
    }

    public void DecreaseRadio()
    {
        StartCoroutine(ChangeAudioSourceVolume(false, 0, RadiouAudio, RadioLocal));
    }

    public void IncreaseRadio()
    {
        
        // Radio fade-ins wait one second before starting, while menu fades and radio fade-outs
        // start at once.
        StartCoroutine(ChangeAudioSourceVolume(true, 1f, RadiouAudio, RadioLocal));
    }
    public void IncreaseMenuMusic()
    { 
       StartCoroutine(ChangeAudioSourceVolume(true, 0f, MenuMusic));


    }

    public void DecreaseMenuMusic()
    {
       StartCoroutine(ChangeAudioSourceVolume(false,0f,MenuMusic));
        
    }

    public void InstantMute(MusicMode which)
    {
        switch (which)
        {
            case MusicMode.MainMenu:
                MenuMusic.volume = 0;
                break;
            case MusicMode.Radio:
                RadiouAudio.volume = 0;
                RadioLocal.volume = 0;
                break;
            default:
                break;
        }
    }
    public void InstantUnmute(MusicMode which)
    {
        switch (which)
        {
            case MusicMode.MainMenu:
                MenuMusic.volume = PlayerPrefs.GetFloat("musicVol",1f);
                break;
            case MusicMode.Radio:
                // Before the radio sources are restored, a Radio found in the scene is told to
                // refresh its volume.
                Radio radio = FindObjectOfType<Radio>();
                if(radio)
                radio.UpdateVolume(true);
                RadiouAudio.volume = PlayerPrefs.GetFloat("musicVol", 1f);
                RadioLocal.volume = PlayerPrefs.GetFloat("musicVol", 1f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// After the delay, lerps from 0 to musicVol when increasing, or from musicVol to 0 otherwise,
    /// ignoring the source's current volume. It uses unscaled time, so a timeScale of 0 does not
    /// stall it. Example: with musicVol 0.8, a decrease reads 0.6 after 0.25 s.
    /// </summary>
    IEnumerator ChangeAudioSourceVolume(bool increase,float delay,AudioSource one, AudioSource two= null)
    {

        yield return new WaitForSeconds(delay);

        float target;
        float startValue;

        if (increase)
        {
            target = PlayerPrefs.GetFloat("musicVol",1f);
            startValue = 0f;
        }
        else
        {
            startValue = PlayerPrefs.GetFloat("musicVol",1f);
            target = 0f;
        }

        float time = 0f;
        while(time < 1f)
        {
            time += Time.unscaledDeltaTime;
            one.volume = Mathf.Lerp(startValue, target, time);
            if(two != null)
            two.volume = Mathf.Lerp(startValue, target, time);
           
            yield return null;
        }
        // After two end-of-frame waits, both sources are set to the exact target.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        one.volume = target;
        if (two != null)
            two.volume = target;
    }
	
    /// <summary>
    /// Chooses by ActualMode, and calls GetFloat with no default, so a missing key gives 0.
    /// </summary>
    public void UpdateVolume()
    {
        switch (ActualMode)
        {
            case MusicMode.MainMenu:
                MenuMusic.volume = PlayerPrefs.GetFloat("musicVol");
                break;
            case MusicMode.Radio:
                RadioLocal.volume = PlayerPrefs.GetFloat("musicVol");
                RadiouAudio.volume = PlayerPrefs.GetFloat("musicVol");
                break;
            default:
                break;
        }
       
    }
}
