/*
 * Drives the video settings screen: it loads arrow switchers from a quality preset, marks the
 * preset selector as custom when any single switcher changes, and passes the chosen values to the
 * quality manager. Start builds the switcher array, attaches listeners, then loads the current
 * preset. Picking a preset on the type switcher reloads every switcher from that preset.
 * ApplyUIValues either applies the named preset or builds a Custom one from the switcher values.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GUISettingsVideo : MonoBehaviour
{
    [SerializeField]
    GUISettingsArrows videoSettingsTypeSwitcher;
    [SerializeField]
    GUISettingsArrows antialiasingSwitcher;
    [SerializeField]
    GUISettingsArrows ambientOcclusionSwitcher;
    [SerializeField]
    GUISettingsArrows reflectionsSwitcher;
    [SerializeField]
    GUISettingsArrows bloomSwitcher;
    [SerializeField]
    GUISettingsArrows anisoSwitcher;
    [SerializeField]
    GUISettingsArrows shadowsSwitcher;
    [SerializeField]
    GUISettingsArrows particlesSwitcher;
    [SerializeField]
    GUISettingsArrows resolutionSwitcher;
    [SerializeField]
    GUISettingsArrows fullscreenSwitcher;
    [SerializeField]
    GUISettingsArrows glassQualitySwitcher;
    [SerializeField]
    GUISettingsArrows defaultMonitorSwitchers;

    /// <summary>
    /// Every switcher except the preset selector; changing any of them turns the selector to
    /// custom. Built in Start, or in InitQualityPresets if that runs first.
    /// </summary>
    GUISettingsArrows[] customSettings = null;
    public Action<float> OnFOVChange;

    private bool initialized = false;
    private bool initializedUi = false;
    
    void Start()
    {

        customSettings = new GUISettingsArrows[] { antialiasingSwitcher, ambientOcclusionSwitcher, reflectionsSwitcher, bloomSwitcher,
        anisoSwitcher,shadowsSwitcher, particlesSwitcher, resolutionSwitcher , fullscreenSwitcher, glassQualitySwitcher, defaultMonitorSwitchers };

        InitListeners();

        InitQualityPresets();
    }

    void InitQualityPresets()
    {
        if(customSettings == null)
        {
            customSettings = new GUISettingsArrows[] { antialiasingSwitcher, ambientOcclusionSwitcher, reflectionsSwitcher, bloomSwitcher,
        anisoSwitcher,shadowsSwitcher, particlesSwitcher, resolutionSwitcher , fullscreenSwitcher, glassQualitySwitcher, defaultMonitorSwitchers };

        }
        QualityPreset preset = QualityManager.CurrentQualityPreset;

        // Switchers flagged for resolutions get their text list from the screen's modes here,
        // before SetUIValuesFromPreset looks up the saved resolution in that list.
        foreach (var s in customSettings)
        {
            if (s.AvaiableResolutions)
            {
                Resolutions res = new Resolutions();
                s.textValues = res.GetAvaiableResolutions();
            }
        }

        videoSettingsTypeSwitcher.value = (int)preset.QualityType;

        SetUIValuesFromPreset(preset);
    }
	
	void Update()
    {
	}

    void OnEnable()
    {
    }

    public void ToggleChangedSettings(bool active)
    {
        settingsChangedText.SetActive(active);   
    }

    void InitListeners()
    {
        // The guard stops repeated calls from subscribing the same handlers again, which would run
        // each handler more than once per press.
        if (initialized)
        {
            return;
        }
        foreach (var s in customSettings)
        {
            s.Init();
            s.AddListenerToButtons(() => SetVideoPresetCustom());
            s.OnPadLeft += SetVideoPresetCustom;
            s.OnPadRight += SetVideoPresetCustom;
        }

        videoSettingsTypeSwitcher.Init();
        videoSettingsTypeSwitcher.AddListenerToButtons(() => SetVideoPreset());
        videoSettingsTypeSwitcher.OnPadLeft += SetVideoPreset;
        videoSettingsTypeSwitcher.OnPadRight += SetVideoPreset;

        initialized = true;
    }


    /// <summary>
    /// A manual change points the selector at its lastValue, which ApplyUIValues treats as the
    /// custom choice, so the edited values are saved as a Custom preset instead of a named one.
    /// </summary>
    public void SetVideoPresetCustom()
    {
        videoSettingsTypeSwitcher.value = videoSettingsTypeSwitcher.lastValue;
        SetUnsavedChangesWarrning();
    }

    /// <summary>
    /// The selector index is cast straight to QualityPresetType, so the order of its options has to
    /// match the order of that enum.
    /// </summary>
    public void SetVideoPreset()
    {
        SetUIValuesFromPreset((QualityPresetType)videoSettingsTypeSwitcher.value);
        SetUnsavedChangesWarrning();
    }

    void SetUnsavedChangesWarrning()
    {
        // Only the particles value is compared, against the Effects of the active preset. For
        // example, with active Effects 2 and the switcher at 1 the warning shows, and moving back
        // to 2 hides it.
        ToggleChangedSettings(!(particlesSwitcher.value == QualityManager.CurrentQualityPreset.Effects));
    }

    public void SetUIValuesFromPreset(QualityPreset preset)
    {
        videoSettingsTypeSwitcher.value = (int)preset.QualityType;

        ambientOcclusionSwitcher.value = preset.AmbientOcclusion;
        anisoSwitcher.value = preset.AnisotropicFiltering;
        antialiasingSwitcher.value = preset.Antialiasing;
        bloomSwitcher.value = preset.Bloom;
        reflectionsSwitcher.value = preset.ScreenSpaceReflection;
        shadowsSwitcher.value = preset.Shadows;
        particlesSwitcher.value = preset.Effects;
        // FindIndex gives -1 when the saved resolution is not among the listed ones; the switcher
        // clamps it to the first listed resolution.
        resolutionSwitcher.value = Array.FindIndex(resolutionSwitcher.textValues, x => x == preset.Resolution);
        fullscreenSwitcher.value = preset.Fullscreen;
        glassQualitySwitcher.value = preset.GlassQuality;
        // The monitor choice is not part of a preset. It is read from PlayerPrefs with a default
        // of 0, and ApplyUIValues writes it back under the same key.
        defaultMonitorSwitchers.value = PlayerPrefs.GetInt("UnitySelectMonitor", 0);
    }

    public void SetUIValuesFromPreset(QualityPresetType type)
    {
        QualityPreset preset = LanleTix.Singleton<QualityManager>.Me.Qualities[type];

        SetUIValuesFromPreset(preset);
    }

    public void ReadLastPreset()
    {
        QualityPreset preset = QualityManager.CurrentQualityPreset;
        SetUIValuesFromPreset(preset);
    }

    public void ApplyUIValues()
    {
        // If Start has not run yet, the switchers are first loaded from the current preset, so the
        // values read below are filled in.
        if (!initialized)
        {
            InitQualityPresets();
        }

        PlayerPrefs.SetInt("UnitySelectMonitor", defaultMonitorSwitchers.value);

        // On the custom choice, a Custom preset is built from every switcher, and the resolution
        // index is turned back into its text. Otherwise the named preset type is applied as a
        // whole.
        if (videoSettingsTypeSwitcher.value == videoSettingsTypeSwitcher.lastValue)
        {
            QualityPreset customPreset = new QualityPreset(QualityPresetType.Custom, antialiasingSwitcher.value, ambientOcclusionSwitcher.value,
reflectionsSwitcher.value, bloomSwitcher.value, anisoSwitcher.value, shadowsSwitcher.value, particlesSwitcher.value, resolutionSwitcher.textValues[resolutionSwitcher.value],
fullscreenSwitcher.value, glassQualitySwitcher.value);
            LanleTix.Singleton<QualityManager>.Me.UpdateOverallQualitySettings(customPreset, false, false);
        }
        else
            LanleTix.Singleton<QualityManager>.Me.UpdateOverallQualitySettings((QualityPresetType)videoSettingsTypeSwitcher.value, false);
    }

    [SerializeField]
    GameObject settingsChangedText;
}
