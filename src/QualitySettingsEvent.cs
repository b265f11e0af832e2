/*
 * Analytics event recording the active quality preset, sent when the application quits. It takes
 * no payload: Initialize reads QualityManager.CurrentQualityPreset once and builds a record of the
 * preset type, antialiasing, ambient occlusion, screen space reflection, bloom, anisotropic
 * filtering, shadows, vertical sync, effects, resolution, fullscreen and game version. Each value
 * is listed under a Unity Analytics name and a DeltaDNA name. The payload overload of Initialize
 * throws.
 */
using System;

public class QualitySettingsEvent : AnalyticsEvent, IAnalyticsEvent
{
    AnalyticsEventData eventData;

    public void Initialize()
    {
        // The preset is read once here, so the event reflects the settings at the moment it is
        // created.
        QualityPreset currentQualityPreset = QualityManager.CurrentQualityPreset;

        eventData = new AnalyticsEventData
        {
            AnalyticsKey = "QualitySettingsEvent",
            DeltaDNAKey = "qualitySettingsEvent",
            Data = new System.Collections.Generic.Dictionary<string[], object[]>
                {
                    {new string[]{"quality_preset", "qualityPreset"}, new object[]{(int)currentQualityPreset.QualityType}},
                    {new string[]{"quality_antialiasing", "qualityAntialiasing"}, new object[]{currentQualityPreset.Antialiasing}},
                    {
                        new string[] {"quality_ambient_occlusion", "qualityAmbientOcclusion"},
                        new object[] {currentQualityPreset.AmbientOcclusion}
                    },
                    {
                        new string[] {"quality_screen_space_reflection", "qualityScreenSpaceReflection"},
                        new object[] {currentQualityPreset.ScreenSpaceReflection}
                    },
                    {new string[]{"quality_bloom", "qualityBloom"}, new object[]{currentQualityPreset.Bloom}},
                    {
                        new string[] {"quality_anisotropic_filtering", "qualityAnisotropicFiltering"},
                        new object[] {currentQualityPreset.AnisotropicFiltering}
                    },
                    {new string[]{"quality_shadows", "qualityShadows"}, new object[]{currentQualityPreset.Shadows}},
                    {
                        new string[] {"quality_vertical_synchronization", "qualityVerticalSynchronization"},
                        new object[] {currentQualityPreset.VerticalSynchronization}
                    },
                    {new string[]{ "quality_effects", "qualityEffects"}, new object[]{currentQualityPreset.Effects}},
                    {new string[]{"quality_resolution", "qualityResolution"}, new object[]{currentQualityPreset.Resolution}},
                    {new string[]{"quality_fullscreen", "qualityFullscreen"}, new object[]{currentQualityPreset.Fullscreen}},
                    {new string[]{"game_version", "gameVersion"}, new object[] { VersionCheck.Version }}
                }
        };
    }

    public void Initialize(object value)
    {
        // Calling this overload throws, so the event must be created with Create<T>() and no
        // payload.
        throw new NotSupportedException("QualitySettingsEvent takes no event data");
    }

    public void Send(AnalyticsEventType analyticsEventType = AnalyticsEventType.All, Action callback = null)
    {
        SendEvent(eventData, analyticsEventType, callback);
    }
}
