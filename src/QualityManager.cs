/*
 * Loads quality presets from Resources, chooses the active settings at startup and applies them to
 * the post-processing profile, Unity QualitySettings, the screen and the window glass, then saves
 * them to PlayerPrefs. Init runs Initialize only when a profile is assigned. Initialize fills
 * Qualities, then LoadSettings sets CurrentQualityPreset from a DeviceRating score on first launch
 * or from saved prefs. After that, VFX controllers matching its Effects level are registered and
 * everything is applied with init set. Later changes go through UpdateOverallQualitySettings,
 * whose per-setting Update methods write each handled value back into CurrentQualityPreset. Lights
 * registered through UpdateLightReferences follow the shadow setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using TelteVel;
using LanleTix;
using Object = UnityEngine.Object;

public class QualityManager : Singleton<QualityManager>
{
    /// <summary>
    /// PlayerPrefs key holding the preset type as an int; a negative value is read back as Custom.
    /// </summary>
    private const string QType = "Quality_TypePreset";

    public PostProcessingProfile PostProcessing;

    /// <summary>
    /// Every assignment stores a fresh copy from CreateQualityPresetCopy, never an entry of
    /// Qualities, so the Update methods that write into it leave the stored presets untouched.
    /// </summary>
    public static QualityPreset CurrentQualityPreset { get; private set; }

    /// <summary>
    /// One preset per type, filled in Initialize; CreateQualityPresetCopyFromPrefs also stores the
    /// saved Custom preset here, so Custom needs no asset.
    /// </summary>
    public Dictionary<QualityPresetType, QualityPreset> Qualities { get; private set; }
    /// <summary>
    /// Filled once in Initialize with the controllers whose level matches the Effects value at that
    /// moment, plus the Universal ones.
    /// </summary>
    public Dictionary<VFXType, QualityVFXController> VFXs { get; private set; }

    /// <summary>
    /// Lights supplied by UpdateLightReferences whose shadows follow the Shadows setting; while
    /// this is null, shadow toggling does nothing.
    /// </summary>
    private List<Light> LightsMarkToTurnOffShadows;
    /// <summary>
    /// Each registered light's shadow type as it was at registration, used to restore it when
    /// Shadows is above 0.
    /// </summary>
    private Dictionary<Light, LightShadows> LightsDefaultShadowType;

    private void OnApplicationFocus(bool focus)
    {
        // Each time the application regains focus, the stored resolution and fullscreen flag are
        // passed to Screen.SetResolution again.
        if (focus)
        {
            UpdateResolution(CurrentQualityPreset);
        }
    }

    protected override void Init()
    {
        base.Init();

        // Without a profile the object is deactivated and Initialize never runs, so Qualities,
        // VFXs and CurrentQualityPreset stay null.
        if (PostProcessing == null)
        {
            Debug.LogErrorFormat("Post processing profile in quality manager is null!");
            Disable();
            return;
        }

        Initialize();
    }

    private void Initialize()
    {
        // Every asset of this type under the QualityData/Presets resources folder becomes a
        // preset.
        QualityPreset[] presets = Resources.LoadAll<QualityPreset>("QualityData/Presets");
        Qualities = new Dictionary<QualityPresetType, QualityPreset>(); 
        VFXs = new Dictionary<VFXType, QualityVFXController>();

        for (int i = 0; i < presets.Length; ++i)
        {
            QualityPresetType type = presets[i].QualityType;

            // If two assets share a type, the later one in the loaded array replaces the earlier.
            if (Qualities.ContainsKey(type))
            {
                Qualities[type] = presets[i];
            }
            else
            {
                Qualities.Add(type, presets[i]);
            }
        }

        // Must follow the loop, because both load paths index Qualities by type and a missing type
        // throws KeyNotFoundException.
        LoadSettings();

        QualityVFXController[] vfx = Resources.LoadAll<QualityVFXController>("QualityData/Vfx/");

        for (var i = 0; i < vfx.Length; i++)
        {
            // A controller is kept when its level cast to int equals the preset's Effects value,
            // or when it is Universal. With Effects 2, for example, controllers at level value 2
            // and Universal ones are added. Add throws on a repeated VFXType, so each type may
            // have only one accepted controller.
            if ((int)vfx[i].VFXQualityLevel == CurrentQualityPreset.Effects || vfx[i].VFXQualityLevel == QualityVFX.Universal)
            {
                VFXs.Add(vfx[i].VFXType, vfx[i]);
            }
        }

        // Here data and CurrentQualityPreset are the same object, so every comparison is equal.
        // Init forces each setting to be applied anyway and suppresses saving.
        UpdateOverallQualitySettings(CurrentQualityPreset, true);
    }

    private void LoadSettings()
    {
        // A missing FirstLaunch key counts as a first launch; the key is set to 0 at the end, so
        // later starts read from prefs.
        bool firstLaunch = PlayerPrefs.GetInt("FirstLaunch", 1) == 1;

        if (firstLaunch)
        {
            LoadSettingsBasedOnHardware();
            // Only the chosen preset type is saved here; the individual values are written the
            // first time UpdateOverallQualitySettings runs without init.
            SetQualityTypePlayerPrefs(CurrentQualityPreset.QualityType);
        }
        else
        {
            CurrentQualityPreset = LoadSettingsFromPrefs();
        }

        PlayerPrefs.SetInt("FirstLaunch", 0);
    }


    private void LoadSettingsBasedOnHardware()
    {
        // Worked thresholds: 85 gives High, 75 gives Medium and 70 gives Low. A score of 67 or
        // below also gives Low, but applies it at once with init set, before Initialize applies it
        // again.
        if(eageramoeba.DeviceRating.DeviceRating.TotalScore >80){
            CurrentQualityPreset = CreateQualityPresetCopy(QualityPresetType.High);
        } else if (eageramoeba.DeviceRating.DeviceRating.TotalScore > 72)
        {
            CurrentQualityPreset = CreateQualityPresetCopy(QualityPresetType.Medium);
        } else if (eageramoeba.DeviceRating.DeviceRating.TotalScore > 67)
        {
            CurrentQualityPreset = CreateQualityPresetCopy(QualityPresetType.Low);
        } else
        {
            CurrentQualityPreset = CreateQualityPresetCopy(QualityPresetType.Low);
            UpdateOverallQualitySettings(CurrentQualityPreset, true);
        }
    }

    //external
    public void UpdateOverallQualitySettings(QualityPreset data, bool init = false, bool custom = false)
    {
        // Each Update method below runs only when its value differs from CurrentQualityPreset or
        // init is true, and on success it copies the value into CurrentQualityPreset, so the next
        // call compares against what was applied. Moving from Shadows 1 to 3 with all else equal,
        // for example, calls only UpdateShadows and then saves.
        if (CurrentQualityPreset.Antialiasing != data.Antialiasing || init)
        {
            UpdateAntialiasing(data);
        }

        if (CurrentQualityPreset.AmbientOcclusion != data.AmbientOcclusion || init)
        {
            UpdateAmbientOcclusion(data);
        }

        if (CurrentQualityPreset.ScreenSpaceReflection != data.ScreenSpaceReflection || init)
        {
            UpdateScreenSpaceReflection(data);
        }

        if (CurrentQualityPreset.Bloom != data.Bloom || init)
        {
            UpdateBloom(data);
        }

        if (CurrentQualityPreset.AnisotropicFiltering != data.AnisotropicFiltering || init)
        {
            UpdateAnisotropicFiltering(data);
        }

        if (CurrentQualityPreset.Shadows != data.Shadows || init)
        {
            UpdateShadows(data);
        }

        if (CurrentQualityPreset.VerticalSynchronization != data.VerticalSynchronization || init)
        {
            UpdateVerticalSynchronization(data);
        }

        // Resolution comes before fullscreen. UpdateResolution already passes the fullscreen flag
        // to Screen.SetResolution, and UpdateFullscreen sets it again only when it changed.
        if (CurrentQualityPreset.Resolution != data.Resolution || init)
        {
            UpdateResolution(data);
        }

        if (CurrentQualityPreset.Fullscreen != data.Fullscreen || init)
        {
            UpdateFullscreen(data);
        }

        if (CurrentQualityPreset.GlassQuality != data.GlassQuality || init)
        {
            UpdateGlassQuality(data);
        }

        if (CurrentQualityPreset.Effects != data.Effects || init)
        {
            UpdateEffects(data);
        }

        // The type is copied after the individual values. Choosing a Custom preset that is a
        // different object also stores it as the Custom entry of Qualities, where calls by type
        // find it later.
        if (CurrentQualityPreset.QualityType != data.QualityType || init)
        {
            CurrentQualityPreset.QualityType = data.QualityType;

            if (CurrentQualityPreset.QualityType == QualityPresetType.Custom && data != CurrentQualityPreset)
            {
                Qualities[QualityPresetType.Custom] = data;
            }
        }

        // During init nothing is written here, which keeps loaded values from being saved before
        // the player changes anything. On first launch LoadSettings saves only the preset type.
        if (!init)
        {
            SaveSettingsToPrefs();
        }
    }

    /// <summary>
    /// Copies the current resolution and fullscreen into the chosen stored preset first, so
    /// switching presets by type keeps the display mode; the stored preset object keeps these
    /// values afterwards.
    /// </summary>
    public void UpdateOverallQualitySettings(QualityPresetType qualityType, bool init = false)
    {
        Qualities[qualityType].Resolution = CurrentQualityPreset.Resolution;
        Qualities[qualityType].Fullscreen = CurrentQualityPreset.Fullscreen;
        UpdateOverallQualitySettings(Qualities[qualityType], init);
    }

    private QualityPreset LoadSettingsFromPrefs()
    {
        // A missing key defaults to High. Any negative stored value, such as the -1 written by
        // ResetPrefsValues, is read as Custom.
        int value = GetQualityTypePlayerPrefs((int)QualityPresetType.High);
        var qualityType = value < 0 ? QualityPresetType.Custom : (QualityPresetType)value;

        // Custom values are rebuilt from the Quality_ prefixed keys, while any other type is
        // copied from its preset in Qualities.
        if (qualityType == QualityPresetType.Custom)
        {
            return CreateQualityPresetCopyFromPrefs();
        }
        else
        {
            return CreateQualityPresetCopy(qualityType);
        }
    }

    private void SaveSettingsToPrefs()
    {
        SetQualityTypePlayerPrefs(CurrentQualityPreset.QualityType);

        bool custom = CurrentQualityPreset.QualityType == QualityPresetType.Custom ? true : false;

        // Resolution and fullscreen always use unprefixed keys, where CreateQualityPresetBase
        // reads them. The other values get the Quality_ prefix only while the preset is Custom,
        // matching CreateQualityPresetCopyFromPrefs: Bloom is saved as Quality_Bloom for Custom
        // and as Bloom otherwise.
        SetPlayerPrefs(QualityType.Resolution, CurrentQualityPreset.Resolution);
        SetPlayerPrefs(QualityType.Fullscreen, CurrentQualityPreset.Fullscreen);

        SetPlayerPrefs(QualityType.Antialiasing, CurrentQualityPreset.Antialiasing, custom);
        SetPlayerPrefs(QualityType.AmbientOcclusion, CurrentQualityPreset.AmbientOcclusion, custom);
        SetPlayerPrefs(QualityType.ScreenSpaceReflection, CurrentQualityPreset.ScreenSpaceReflection, custom);
        SetPlayerPrefs(QualityType.Bloom, CurrentQualityPreset.Bloom, custom);
        SetPlayerPrefs(QualityType.AnisotropicFiltering, CurrentQualityPreset.AnisotropicFiltering, custom);
        SetPlayerPrefs(QualityType.Shadows, CurrentQualityPreset.Shadows, custom);
        SetPlayerPrefs(QualityType.VerticalSynchronization, CurrentQualityPreset.VerticalSynchronization, custom);
        SetPlayerPrefs(QualityType.Effects, CurrentQualityPreset.Effects, custom);
        SetPlayerPrefs(QualityType.GlassQuality, CurrentQualityPreset.GlassQuality, custom);
    }

    /// <summary>
    /// Builds a fresh preset with the display values from prefs and the nine graphic values from
    /// the stored preset of this type, so later writes to the copy do not reach Qualities.
    /// </summary>
    private QualityPreset CreateQualityPresetCopy(QualityPresetType type)
    {
        QualityPreset newPreset = CreateQualityPresetBase();

        newPreset.QualityType = type;
        newPreset.Antialiasing = Qualities[type].Antialiasing;
        newPreset.AmbientOcclusion = Qualities[type].AmbientOcclusion;
        newPreset.ScreenSpaceReflection = Qualities[type].ScreenSpaceReflection;
        newPreset.Bloom = Qualities[type].Bloom;
        newPreset.AnisotropicFiltering = Qualities[type].AnisotropicFiltering;
        newPreset.Shadows = Qualities[type].Shadows;
        newPreset.VerticalSynchronization = Qualities[type].VerticalSynchronization;
        newPreset.Effects = Qualities[type].Effects;
        newPreset.GlassQuality = Qualities[type].GlassQuality;

        return newPreset;
    }

    /// <summary>
    /// Missing prefixed keys fall back to 2, 2, 2, 1, 2, 3, 0, 2 and 0 in the order below. The
    /// result is stored as the Custom entry and then copied, so the current preset and the stored
    /// entry are separate objects with equal values.
    /// </summary>
    private QualityPreset CreateQualityPresetCopyFromPrefs()
    {
        QualityPreset newPreset = CreateQualityPresetBase();

        newPreset.QualityType = QualityPresetType.Custom;
        newPreset.Antialiasing = GetPlayerPrefs(QualityType.Antialiasing, 2, true);
        newPreset.AmbientOcclusion = GetPlayerPrefs(QualityType.AmbientOcclusion, 2, true);
        newPreset.ScreenSpaceReflection = GetPlayerPrefs(QualityType.ScreenSpaceReflection, 2, true);
        newPreset.Bloom = GetPlayerPrefs(QualityType.Bloom, 1, true);
        newPreset.AnisotropicFiltering = GetPlayerPrefs(QualityType.AnisotropicFiltering, 2, true);
        newPreset.Shadows = GetPlayerPrefs(QualityType.Shadows, 3, true);
        newPreset.VerticalSynchronization = GetPlayerPrefs(QualityType.VerticalSynchronization, 0, true);
        newPreset.Effects = GetPlayerPrefs(QualityType.Effects, 2, true);
        newPreset.GlassQuality = GetPlayerPrefs(QualityType.GlassQuality, 0, true);

        Qualities[QualityPresetType.Custom] = newPreset;

        return CreateQualityPresetCopy(QualityPresetType.Custom);
    }

    private QualityPreset CreateQualityPresetBase()
    {
        QualityPreset preset = new QualityPreset();

        // Both callers replace the type read here afterwards.
        int value = GetQualityTypePlayerPrefs((int)QualityPresetType.High);
        preset.QualityType = value < 0 ? QualityPresetType.Custom : (QualityPresetType)value;

        // Both display values come from unprefixed keys and default to the current screen
        // resolution and fullscreen 1.
        preset.Resolution = GetPlayerPrefs(QualityType.Resolution, GetDefaultResolution());
        preset.Fullscreen = GetPlayerPrefs(QualityType.Fullscreen, 1);

        // Every stored preset receives the same display values, so any later copy or switch by
        // type keeps them.
        foreach (var qualityPreset in Qualities)
        {
            qualityPreset.Value.Resolution = preset.Resolution;
            qualityPreset.Value.Fullscreen = preset.Fullscreen;
        }

        return preset;
    }

    private string GetDefaultResolution()
    {
        // For a 1920 by 1080 screen this yields 1920x1080, the form that UpdateResolution splits
        // on x.
        Resolution current = Screen.currentResolution;
        return
            current.width + "x" + current.height;
    }

    #region update_setting

    private void UpdateAntialiasing(QualityPreset data)
    {
        if (data == null)
        {
            Debug.LogErrorFormat("Qualitys preset is null during setting antialiasing!");
            return;
        }

        // The profile settings are edited on a local copy and assigned back at the end. An unknown
        // value returns from the default case before that assignment, leaving both the profile and
        // CurrentQualityPreset unchanged.
        AntialiasingModel.Settings modelSettings = PostProcessing.antialiasing.settings;

        switch (data.Antialiasing)
        {
            // off
            case 0:
                {
                    // Off only clears the enabled flag, so the method and preset keep their last
                    // values in the profile.
                    PostProcessing.antialiasing.enabled = false;
                    break;
                }

            // fxaa low
            case 1:
                {
                    PostProcessing.antialiasing.enabled = true;

                    modelSettings.method = AntialiasingModel.Method.Fxaa;
                    modelSettings.fxaaSettings.preset = AntialiasingModel.FxaaPreset.Quality;
                    break;
                }

            // fxaa high
            case 2:
                {
                    PostProcessing.antialiasing.enabled = true;

                    modelSettings.method = AntialiasingModel.Method.Fxaa;
                    modelSettings.fxaaSettings.preset = AntialiasingModel.FxaaPreset.ExtremeQuality;
                    break;
                }

            default:
                {
                    Debug.LogErrorFormat("Setted quality preset, doesn't contains specified key for antialiasing!");
                    return;
                }
        }

        PostProcessing.antialiasing.settings = modelSettings;
        CurrentQualityPreset.Antialiasing = data.Antialiasing;
    }

    private void UpdateAmbientOcclusion(QualityPreset data)
    {
        if (data == null)
        {
            Debug.LogErrorFormat("Qualitys preset is null during setting ambient occlusion!");
            return;
        }

        AmbientOcclusionModel.Settings modelSettings = PostProcessing.ambientOcclusion.settings;

        // No value here disables ambient occlusion. Value 0 keeps the High sample count but
        // downsamples, 1 uses Medium at full resolution and 2 uses High at full resolution.
        // Unknown values return early as in UpdateAntialiasing.
        switch (data.AmbientOcclusion)
        {
            // downsampled
            case 0:
                {
                    modelSettings.sampleCount = AmbientOcclusionModel.SampleCount.High;
                    modelSettings.downsampling = true;
                    break;
                }

            // low        
            case 1:
                {
                    modelSettings.sampleCount = AmbientOcclusionModel.SampleCount.Medium;
                    modelSettings.downsampling = false;
                    break;
                }

            // high       
            case 2:
                {
                    modelSettings.sampleCount = AmbientOcclusionModel.SampleCount.High;
                    modelSettings.downsampling = false;
                    break;
                }

            default:
                {
                    Debug.LogErrorFormat("Setted quality preset, doesn't contains specified key for ambient occlusion!");
                    return;
                }
        }

        PostProcessing.ambientOcclusion.settings = modelSettings;
        CurrentQualityPreset.AmbientOcclusion = data.AmbientOcclusion;
    }

    private void UpdateScreenSpaceReflection(QualityPreset data)
    {
        if (data == null)
        {
            Debug.LogErrorFormat("Qualitys preset is null during setting screen space reflection!");
            return;
        }

        ScreenSpaceReflectionModel.Settings modelSettings = PostProcessing.screenSpaceReflection.settings;

        switch (data.ScreenSpaceReflection)
        {
            // off
            case 0:
                {
                    // Turning reflections off leaves their last resolution in the profile; values
                    // 1 and 2 set it again when re-enabling.
                    PostProcessing.screenSpaceReflection.enabled = false;
                    break;
                }

            // low        
            case 1:
                {
                    PostProcessing.screenSpaceReflection.enabled = true;
                    modelSettings.reflection.reflectionQuality = ScreenSpaceReflectionModel.SSRResolution.Low;
                    break;
                }

            // high       
            case 2:
                {
                    PostProcessing.screenSpaceReflection.enabled = true;
                    modelSettings.reflection.reflectionQuality = ScreenSpaceReflectionModel.SSRResolution.High;
                    break;
                }

            default:
                {
                    Debug.LogErrorFormat("Setted quality preset, doesn't contains specified key for screen space reflection!");
                    return;
                }
        }

        PostProcessing.screenSpaceReflection.settings = modelSettings;
        CurrentQualityPreset.ScreenSpaceReflection = data.ScreenSpaceReflection;
    }

    private void UpdateBloom(QualityPreset data)
    {
        if (data == null)
        {
            Debug.LogErrorFormat("Qualitys preset is null during setting bloom!");
            return;
        }

        BloomModel.Settings modelSettings = PostProcessing.bloom.settings;

        // Only the enabled flag changes here; the settings copy is written back unmodified.
        switch (data.Bloom)
        {
            // off
            case 0:
                {                    
                    PostProcessing.bloom.enabled = false;
                    break;
                }

            // on
            case 1:
                {                   
                    PostProcessing.bloom.enabled = true;
                    break;
                }

            default:
                {
                    Debug.LogErrorFormat("Setted quality preset, doesn't contains specified key for bloom!");
                    return;
                }
        }

        PostProcessing.bloom.settings = modelSettings;
        CurrentQualityPreset.Bloom = data.Bloom;
    }

    private void UpdateAnisotropicFiltering(QualityPreset data)
    {
        if (data == null)
        {
            Debug.LogErrorFormat("Qualitys preset is null during setting anisotropic filtering!");
            return;
        }

        // Writes the global QualitySettings value rather than the profile; unknown values return
        // without updating CurrentQualityPreset.
        switch (data.AnisotropicFiltering)
        {
            // disable
            case 0:
                {
                    QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
                    break;
                }

            // enable
            case 1:
                {
                    QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
                    break;
                }

            // force enable
            case 2:
                {
                    QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
                    break;
                }

            default:
                {
                    Debug.LogErrorFormat("Setted quality preset, doesn't contains specified key for anisotropic filtering!");
                    return;
                }
        }

        CurrentQualityPreset.AnisotropicFiltering = data.AnisotropicFiltering;
    }

    private void UpdateShadows(QualityPreset data)
    {
        if (data == null)
        {
            Debug.LogErrorFormat("Qualitys preset is null during setting shadows!");
            return;
        }

        // Value 0 allows hard shadows only at Medium resolution, and values 1 to 3 allow all
        // shadows at Medium, High and VeryHigh resolution.
        switch (data.Shadows)
        {
            // low
            case 0:
                {
                    QualitySettings.shadows = ShadowQuality.HardOnly;
                    QualitySettings.shadowResolution = ShadowResolution.Medium;
                    break;
                }

            // medium  
            case 1:
                {
                    QualitySettings.shadows = ShadowQuality.All;
                    QualitySettings.shadowResolution = ShadowResolution.Medium;
                    break;
                }

            // high
            case 2:
                {
                    QualitySettings.shadows = ShadowQuality.All;
                    QualitySettings.shadowResolution = ShadowResolution.High;
                    break;
                }

            // ultra    
            case 3:
                {
                    QualitySettings.shadows = ShadowQuality.All;  
                    QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
                    break;
                }

            default:
                {
                    Debug.LogErrorFormat("Setted quality preset, doesn't contains specified key for shadows!");
                    return;
                }
        }

        // Registered lights follow the same level: at 0 they lose their shadows, and at 1 to 3
        // they get back their recorded types.
        SetOtherShadowsQuality(data.Shadows);

        CurrentQualityPreset.Shadows = data.Shadows;
    }

    private void SetOtherShadowsQuality(int quality)
    {
        SetModuleShadowActive(quality > 0);
    }

    /// <summary>
    /// Lets callers reapply the current level to registered lights, for example right after
    /// UpdateLightReferences, which does not switch them itself.
    /// </summary>
    public void UpdateOtherShadowsQuality()
    {
        SetOtherShadowsQuality(CurrentQualityPreset.Shadows);
    }

    private void SetModuleShadowActive(bool value)
    {
        // Nothing to do until UpdateLightReferences has supplied lights.
        if (LightsMarkToTurnOffShadows == null)
        {
            return;
        }

        if (value)
        {
            // Restoring looks up each light in LightsDefaultShadowType, so every light in the list
            // needs an entry recorded by UpdateLightReferences.
            LightsMarkToTurnOffShadows.ForEach(x => x.shadows = LightsDefaultShadowType[x]);
        }
        else
        {
            LightsMarkToTurnOffShadows.ForEach(x => x.shadows = LightShadows.None);
        }
    }

    private void UpdateVerticalSynchronization(QualityPreset data)
    {
        if (data == null)
        {
            Debug.LogErrorFormat("Qualitys preset is null during setting vertical synchronization!");
            return;
        }

        switch (data.VerticalSynchronization)
        {
            // off
            case 0:
                {
                    QualitySettings.vSyncCount = 0;
                    break;
                }

            // every v blank       
            case 1:
                {
                    QualitySettings.vSyncCount = 1;
                    break;
                }

            // every second v blank    
            case 2:
                {
                    QualitySettings.vSyncCount = 2;
                    break;
                }

            default:
                {
                    Debug.LogErrorFormat("Setted quality preset, doesn't contains specified key for vertical synchronization!");
                    break;
                }
        }

        CurrentQualityPreset.VerticalSynchronization = data.VerticalSynchronization;
    }

    private void UpdateResolution(QualityPreset data)
    {
        if (data == null)
        {
            Debug.LogErrorFormat("Qualitys preset is null during setting resolution!");
            return;
        }

        string[] splited = data.Resolution.Split('x');

        // The string must split into exactly two parts on x; otherwise nothing is applied and
        // CurrentQualityPreset.Resolution keeps its old value. A part that fails to parse falls
        // back to the current screen size: 1920x1080 gives 1920 by 1080, while abcx1080 keeps the
        // current width and uses 1080.
        if (splited.Length == 2)
        {
            // Passes when at least one part is non-empty, so x alone is skipped, but 1920x is
            // applied with the current height.
            if (splited.Any(x => !string.IsNullOrEmpty(x)))
            {
                var width = int.TryParse(splited[0], out int value) ? value : Screen.currentResolution.width;
                var height = int.TryParse(splited[1], out int value2) ? value2 : Screen.currentResolution.height;
                // Applies width, height and the preset's fullscreen flag in one call.
                Screen.SetResolution(width,height, data.Fullscreen == 1);

                CurrentQualityPreset.Resolution = data.Resolution;
            }               
        }
    }

    private void UpdateFullscreen(QualityPreset data)
    {
        if (data == null)
        {
            Debug.LogErrorFormat("Qualitys preset is null during fullscreen!");
            return;
        }

        // Only 1 counts as fullscreen; 0 or any other number gives a window.
        Screen.fullScreen = data.Fullscreen == 1 ? true : false;

        CurrentQualityPreset.Fullscreen = data.Fullscreen;
    }
    
    private void UpdateEffects(QualityPreset data)
    {
        if (data == null)
        {
            Debug.LogErrorFormat("Qualitys preset is null during setting effects!");
            return;
        }

        // Only the stored level changes here; VFXs keeps the controllers chosen in Initialize by
        // the level in effect then.
        CurrentQualityPreset.Effects = data.Effects;
    }

    private void UpdateGlassQuality(QualityPreset data)
    {
        if (data == null)
        {
            Debug.LogErrorFormat("Qualitys preset is null during glass quality!");
            return;
        }

        // The glass level is passed to the WindowController singleton, and this class keeps only
        // the number.
        WindowController.Me.SetQuality(data.GlassQuality);

        CurrentQualityPreset.GlassQuality = data.GlassQuality;
    }
    #endregion
    
    #region utils

    private void SetPlayerPrefs(QualityType type, int value, bool custom = false)
    {
        // The custom flag decides, through GetKeyName, whether the plain key or the Quality_
        // prefixed key is written.
        var key = GetKeyName(type, custom);
        PlayerPrefs.SetInt(key, value);
    }

    private void SetPlayerPrefs(QualityType type, string value, bool custom = false)
    {
        var key = GetKeyName(type, custom);
        PlayerPrefs.SetString(key, value);
    }

    private void SetQualityTypePlayerPrefs(QualityPresetType value)
    {
        PlayerPrefs.SetInt(QType, (int)value);
    }

    private int GetPlayerPrefs(QualityType type, int defaultValue, bool custom = false)
    {
        var key = GetKeyName(type, custom);
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    private string GetPlayerPrefs(QualityType type, string defaultValue, bool custom = false)
    {
        var key = GetKeyName(type, custom);
        return PlayerPrefs.GetString(key, defaultValue);
    }

    private int GetQualityTypePlayerPrefs(int defaultValue)
    {
        return PlayerPrefs.GetInt(QType, defaultValue);
    }

    /// <summary>
    /// With custom set, the enum name gets a Quality_ prefix, so Shadows becomes Quality_Shadows;
    /// otherwise the key is the bare name Shadows. Plain and Custom values therefore sit side by
    /// side in prefs.
    /// </summary>
    private string GetKeyName(QualityType type, bool custom)
    {
        if (custom)
        {
            return "Quality_" + type;
        }
        else
        {
            return type.ToString();
        }
    }

    #endregion

    #region VFX_methods

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for a type that had no accepted
    /// controller at the startup Effects level.
    /// </summary>
    public QualityVFXController GetVFX(VFXType type)
    {
        return VFXs[type];
    }

    #endregion

    /// <summary>
    /// Instantiates a copy of the controller's object, takes the particle system from the copy
    /// rather than the prefab, parents the copy under parent and starts emission. SetParent keeps
    /// the copy's world position, so zeroing the particle's local transform afterwards places it on
    /// parent only when the system sits on the copy's root. A Custom child system is zeroed
    /// relative to the copy instead.
    /// </summary>
    public ParticleSystem CreateAndPlayParticle(QualityVFXController vfxController, Transform parent)
    {
        GameObject newEffect = Instantiate(vfxController.gameObject);
        QualityVFXController VFXController = newEffect.GetComponent<QualityVFXController>();
        ParticleSystem particle = VFXController.GetParticleSystem();

        newEffect.transform.SetParent(parent);
        particle.transform.localPosition = Vector3.zero;
        particle.transform.localRotation = Quaternion.identity;
        particle.EnableEmission(true, true);
        particle.Play();

        return particle;
    }

    /// <summary>
    /// Keeps the given list itself and records each light's current shadow type as its default, so
    /// it needs to run while the lights still have their scene shadows. A light listed twice makes
    /// Dictionary.Add throw ArgumentException.
    /// </summary>
    public void UpdateLightReferences(List<Light> lights)
    {
        LightsMarkToTurnOffShadows = lights;
        LightsDefaultShadowType = new Dictionary<Light, LightShadows>();
        LightsMarkToTurnOffShadows.ForEach(x => LightsDefaultShadowType.Add(x, x.shadows));
    }

    private void Disable()
    {
        gameObject.SetActive(false);
    }

    #region reset prefs for tests
    [ContextMenu("Reset prefs values")]
    public void ResetPrefsValues()
    {
        // Editor context menu entry. The preset type key ends at -1, so the next start that is not
        // a first launch loads Custom. Seven settings are set to 1 under both plain and prefixed
        // keys, while Effects, GlassQuality and the display keys keep their saved values or
        // defaults.
        SetQualityTypePlayerPrefs(QualityPresetType.Medium);
        PlayerPrefs.SetInt(QType, -1);

        SetPlayerPrefs(QualityType.Antialiasing, 1);
        SetPlayerPrefs(QualityType.AmbientOcclusion, 1);
        SetPlayerPrefs(QualityType.ScreenSpaceReflection, 1);
        SetPlayerPrefs(QualityType.Bloom, 1);
        SetPlayerPrefs(QualityType.AnisotropicFiltering, 1);
        SetPlayerPrefs(QualityType.Shadows, 1);
        SetPlayerPrefs(QualityType.VerticalSynchronization, 1);

        SetPlayerPrefs(QualityType.Antialiasing, 1, true);
        SetPlayerPrefs(QualityType.AmbientOcclusion, 1, true);
        SetPlayerPrefs(QualityType.ScreenSpaceReflection, 1, true);
        SetPlayerPrefs(QualityType.Bloom, 1, true);
        SetPlayerPrefs(QualityType.AnisotropicFiltering, 1, true);
        SetPlayerPrefs(QualityType.Shadows, 1, true);
        SetPlayerPrefs(QualityType.VerticalSynchronization, 1, true);
    }
    #endregion
}
