/*
 * Binds three sliders (sounds, music, ambient) to PlayerPrefs keys and MasterAudio buses. Init
 * must run once first: it loads the stored levels (1 when none is stored) into the sliders and
 * registers handlers. After that, each slider move writes its key, sets its bus and, through the
 * text handlers, shows a percentage. Save, LoadAndApplySettings and ReadSettings push slider or
 * stored values through the same setters on demand, and Close reapplies all three when the window
 * is hidden.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class GUIAudioSettings : MonoBehaviour
{
    [SerializeField]
    private Slider soundsSlider;

    [SerializeField]
    private Slider musicSlider;

    [SerializeField]
    private Slider ambientSlider;

    [SerializeField]
    private Text soundsValueText;

    [SerializeField]
    private Text ambientValueText;

    [SerializeField]
    private Text musicValueText;

    [SerializeField]
    private Radio radio;

    /// <summary>
    /// Guards Init so the handlers are registered only once; a second registration would run each
    /// handler twice per slider change.
    /// </summary>
    private bool initialized = false;
    /// <summary>
    /// PlayerPrefs keys. Each stored value is the slider value as given, and it is read back with a
    /// default of 1.
    /// </summary>
    const string musicVol    = "musicVol";
    const string SoundsVol   = "soundsVol";
    const string AmbientVol  = "ambientVol";

    [SerializeField]
    private bool inScene = true;

    public void Init()
    {
        if (initialized)
        {
            return;
        }

        // Slider values are set before the listeners are added, so these assignments do not run
        // the handlers; the volumes are applied explicitly below.
        soundsSlider.value  = PlayerPrefs.GetFloat(SoundsVol, 1);
        musicSlider.value   = PlayerPrefs.GetFloat(musicVol, 1);
        ambientSlider.value = PlayerPrefs.GetFloat(AmbientVol, 1);

        soundsSlider.onValueChanged.AddListener(SetSoundsText);
        soundsSlider.onValueChanged.AddListener(SetSoundsVolume);
        musicSlider.onValueChanged.AddListener(SetMusicText);
        musicSlider.onValueChanged.AddListener(SetMusicVolume);
        ambientSlider.onValueChanged.AddListener(SetAmbientVolume);
        ambientSlider.onValueChanged.AddListener(SetAmbientText);


        SetSoundsVolume(soundsSlider.value);
        SetMusicVolume(musicSlider.value);
        SetAmbientVolume(ambientSlider.value);
        this.initialized = true;
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        // Reapplies volumes only if the window was showing; closing an already hidden window does
        // nothing.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
            SetSoundsVolume(soundsSlider.value);
            SetMusicVolume(musicSlider.value);
            SetAmbientVolume(ambientSlider.value);
        }
    }

    private void SetSoundsVolume(float vol)
    {
        PlayerPrefs.SetFloat(SoundsVol, vol);
        // Stores vol, but the bus level is taken from the slider's current value.
        MasterAudio.SetBusVolumeByName("[SFX]", soundsSlider.value);
    }

    public void SetSoundsText(float vol)
    {
        // F0 rounds to a whole percent: 0.456 becomes 45.6, shown as 46%.
        soundsValueText.text = (vol * 100).ToString("F0") + "%";
    }

    private void SetMusicVolume(float vol)
    {
        PlayerPrefs.SetFloat(musicVol, vol);
        MusicMenager.Me.UpdateVolume();
        MasterAudio.SetBusVolumeByName("[Music]", musicSlider.value);
    }

    private void SetAmbientVolume(float vol)
    {
        PlayerPrefs.SetFloat(AmbientVol, vol);
        MasterAudio.SetBusVolumeByName("[Ambient]", ambientSlider.value);
    }

    private void SetAmbientText(float vol)
    {
        ambientValueText.text = (vol * 100).ToString("F0") + "%";
    }

    public void SetMusicText(float vol)
    {
        musicValueText.text = (vol * 100).ToString("F0") + "%";
    }

    public void Save()
    {
        SetSoundsVolume(soundsSlider.value);
        SetSoundsText(soundsSlider.value);
        SetMusicVolume(musicSlider.value);
        SetMusicText(musicSlider.value);
        SetAmbientVolume(ambientSlider.value);
        SetAmbientText(ambientSlider.value);
    }

    public void LoadAndApplySettings()
    {
        // The volume setters store the value read from PlayerPrefs, while the labels show the
        // sliders' own current values.
        SetSoundsVolume(PlayerPrefs.GetFloat(SoundsVol, 1));
        SetSoundsText(soundsSlider.value);
        SetMusicVolume(PlayerPrefs.GetFloat(musicVol, 1));
        SetMusicText(musicSlider.value);
        SetAmbientVolume(PlayerPrefs.GetFloat(AmbientVol, 1));
        SetAmbientText(ambientSlider.value);
    }

    public void ReadSettings()
    {
        // Setting a slider value raises onValueChanged when the value changes, so after Init this
        // also stores the value and updates the label through the registered handlers.
        soundsSlider.value = PlayerPrefs.GetFloat(SoundsVol, 1);
        MasterAudio.SetBusVolumeByName("[SFX]", soundsSlider.value);
        musicSlider.value   = PlayerPrefs.GetFloat(musicVol, 1);
        MasterAudio.SetBusVolumeByName("[Music]", musicSlider.value);
        ambientSlider.value = PlayerPrefs.GetFloat(AmbientVol, 1);
        MasterAudio.SetBusVolumeByName("[Ambient]", ambientSlider.value);
    }
}
