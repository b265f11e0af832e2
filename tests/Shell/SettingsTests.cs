// The settings window (controls and gameplay, video quality, audio): what Save applies and PlayerPrefs keep
// over a restart, the defaults of a first start, and the preset a first start picks from the hardware.
using System.Linq;
using DarkTonic.MasterAudio;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests : ShellTest
    {
        /// <summary>Quits and starts the game again on the same data folder (PlayerPrefs, saves).</summary>
        internal static void Restart()
        {
            // activeWindows is static, so it is emptied here so that windows from the earlier run
            // do not count as open after Boot.
            Engine.Reset();
            GUIGenericWindow.activeWindows.Clear();
            GameStart.Boot();
        }

        /// <summary>A part a window's (private) field names.</summary>
        internal static T Field<T>(object window, string field)
            => (T)window.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(window);

        /// <summary>
        /// Searches the settings window including inactive children, so controls on hidden tabs are
        /// found. Single throws unless exactly one T has the name.
        /// </summary>
        internal static T Control<T>(string name) where T : Component
            => GUIKitchen.Me.settings.GetComponentsInChildren<T>(true).Single(c => c.name == name);

        /// <summary>Clicks an arrow of a settings switcher.</summary>
        internal static void Arrow(string switcher, bool right)
        {
            // Each switcher has child buttons named "Right" and "Left".
            Click(Control<GUISettingsArrows>(switcher).transform.Find(right ? "Right" : "Left").GetComponent<Button>());
        }

        /// <summary>
        /// With no tab, the window stays on the tab it opens with.
        /// </summary>
        static void OpenSettings(string tab = null)
        {
            Click("Settings");
            if (tab != null)
                Click(tab);
        }

        [Fact]
        public void ControlSettingIsAppliedAndKeptOverARestart()
        {
            OpenSettings();
            // Values are set on the controls directly, and SaveSettings is clicked before the
            // game's values are checked.
            Control<Slider>("Mouse").value = 1.5f;
            Control<Slider>("TextSpeed").value = 2f;
            Control<Toggle>("InvertY").isOn = true;
            Click("SaveSettings");

            Assert.Equal(1.5f, KitchenInput.Me.mouseSensitivity);
            Assert.Equal(2f, Intercom.TextSpeed);
            Assert.True(JoyfulInput.InvertYAxis);

            // After the restart, the sensitivity must come back from PlayerPrefs both in
            // KitchenInput and on the slider.
            Restart();
            Assert.Equal(1.5f, KitchenInput.Me.mouseSensitivity);
            OpenSettings();
            Assert.Equal(1.5f, Control<Slider>("Mouse").value);
            Assert.True(Control<Toggle>("InvertY").isOn);
        }

        [Fact]
        public void SavingUntouchedSettingsKeepsTheDefaults()
        {
            OpenSettings();
            Click("SaveSettings");

            // Saving without touching anything must keep each default: sensitivity 1, hints
            // raised, context control on, no X inversion, force feedback locked and vSync off.
            Assert.Equal(1f, KitchenInput.Me.mouseSensitivity);
            Assert.True(Hintorial.Me.raisingEnabled);
            Assert.True(ContextStrategyController.Me.IsContextControllMode);
            Assert.False(JoyfulInput.InvertXAxis);
            Assert.True(KitchenInput.Me.IsForceFeedbackLocked);
            Assert.Equal(0, QualitySettings.vSyncCount);
        }

        [Fact]
        public void VideoPresetIsAppliedAndKept()
        {
            OpenSettings("TabVideo");
            // The left arrow is clicked until the switcher reaches VeryLow. From there, two steps
            // right must land on Medium in this switcher's order.
            while (Control<GUISettingsArrows>("Preset").value > (int)QualityPresetType.VeryLow)
                Arrow("Preset", false);
            Arrow("Preset", true);
            Arrow("Preset", true);
            Click("SaveSettings");

            Assert.Equal(QualityPresetType.Medium, QualityManager.CurrentQualityPreset.QualityType);
            Assert.Equal((int)QualityPresetType.Medium, PlayerPrefs.GetInt("Quality_TypePreset"));
            // The Medium preset gives all shadows at medium resolution.
            Assert.Equal(ShadowQuality.All, QualitySettings.shadows);
            Assert.Equal(ShadowResolution.Medium, QualitySettings.shadowResolution);

            Restart();
            Assert.Equal(QualityPresetType.Medium, QualityManager.CurrentQualityPreset.QualityType);
        }

        [Fact]
        public void CustomVideoSettingIsAppliedAndKept()
        {
            OpenSettings("TabVideo");
            // Changing a single setting turns the Preset switcher to Custom.
            while (Control<GUISettingsArrows>("Shadows").value < 3)
                Arrow("Shadows", true);
            Assert.Equal((int)QualityPresetType.Custom, Control<GUISettingsArrows>("Preset").value);
            Click("SaveSettings");

            Assert.Equal(QualityPresetType.Custom, QualityManager.CurrentQualityPreset.QualityType);
            // Shadows level 3 maps to ShadowResolution.VeryHigh and is stored under
            // Quality_Shadows.
            Assert.Equal(ShadowResolution.VeryHigh, QualitySettings.shadowResolution);
            Assert.Equal(3, PlayerPrefs.GetInt("Quality_Shadows"));

            Restart();
            Assert.Equal(QualityPresetType.Custom, QualityManager.CurrentQualityPreset.QualityType);
            Assert.Equal(3, QualityManager.CurrentQualityPreset.Shadows);
        }

        [Fact]
        public void FirstStartPicksThePresetFromTheHardwareScoreLaterStartsTheSavedOne()
        {
            // A score above 80 gives High, above 72 up to 80 gives Medium, and anything else gives
            // Low. For example, 75 gives Medium, 80 gives Medium and 72 gives Low.
            float score = eageramoeba.DeviceRating.DeviceRating.TotalScore;
            var expected = score > 80 ? QualityPresetType.High : score > 72 ? QualityPresetType.Medium : QualityPresetType.Low;
            Assert.Equal(expected, QualityManager.CurrentQualityPreset.QualityType);

            // A stored preset then takes precedence over the hardware score on the next start.
            PlayerPrefs.SetInt("Quality_TypePreset", (int)QualityPresetType.VeryLow);
            Restart();
            Assert.Equal(QualityPresetType.VeryLow, QualityManager.CurrentQualityPreset.QualityType);
        }

        [Fact]
        public void VolumesGoToTheBusesAndTheMusicPlayingNow()
        {
            var music = MusicMenager.Me;
            // MenuMusic is a private AudioSource, so reflection reads it to check its volume.
            var menuMusic = (AudioSource)typeof(MusicMenager).GetField("MenuMusic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(music);
            OpenSettings("TabAudio");
            Control<Slider>("Sounds").value = 0.3f;
            Control<Slider>("Music").value = 0.4f;
            // Volume sliders take effect as they move, with no Save: the buses and the menu music
            // change at once.
            Assert.Equal(0.3f, MasterAudio.GetBusVolume("[SFX]"));
            Assert.Equal(0.4f, MasterAudio.GetBusVolume("[Music]"));
            Assert.Equal(0.4f, menuMusic.volume);
            Click("CloseSettings");

            // In a game the radio plays; the pause menu plays the menu music while the settings are changed.
            StartCareer();
            // The radio fades in, so the test waits for a level just under 0.4 and does not
            // compare floats exactly.
            GameStart.StepUntil(() => music.RadioLocal.volume > 0.39f, 5f, "the radio music to fade in");
            // The menu music is silent during a game.
            Assert.Equal(0f, menuMusic.volume);
            Press("Cancel");
            Click("Settings");
            Click("TabAudio");
            Control<Slider>("Music").value = 0.7f;
            // In the pause menu the menu music is playing, so it takes the new volume at once.
            Assert.Equal(0.7f, menuMusic.volume);
            Click("CloseSettings");
            Click("Resume");
            // After Resume the radio must fade back to the new 0.7 level while the menu music
            // drops to 0.
            GameStart.StepUntil(() => music.RadioLocal.volume > 0.69f && menuMusic.volume == 0f, 5f, "the radio music to come back");
        }
    }
}
