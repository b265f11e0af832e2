// Languages: the settings' language list switching the texts and fonts, the table's fallbacks, and the
// localization files' merging tool.
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The settings' language list drives every localized text through the static Localization
    /// state, which is why Dispose resets it after each test.
    /// </summary>
    public class LanguageTests : ShellTest, System.IDisposable
    {
        /// <summary>
        /// new hides ShellTest's Dispose. Because the class lists IDisposable again, xUnit's call
        /// through the interface reaches this method, which then chains to the base.
        /// </summary>
        public new void Dispose()
        {
            // The language is the game's static state: the next test starts in English again.
            Localization.language = "English";
            base.Dispose();
        }

        [Fact]
        public void ChosenLanguageSwitchesTextsAndFontsAndIsKept()
        {
            Click("Settings");
            var title = SettingsTests.Control<AutoLocalizedText>("Title");
            var vibration = SettingsTests.Control<GUISettingsArrows>("Vibration").GetComponentsInChildren<Text>().Single(t => t.name == "Value");
            Assert.Equal("Settings", title.text);
            Assert.Equal("Off", vibration.text);

            // The list opens on a click; the player picks the second language.
            var list = SettingsTests.Control<Dropdown>("Language");
            Click(list);
            // The toggle is found by the end of its name, since the dropdown's item names carry a
            // prefix.
            Click(list.GetComponentsInChildren<Toggle>().Single(t => t.name.EndsWith("Polski")));

            Assert.Equal("Ustawienia", title.text);
            // Switching language also changes the font, here to one covering the extended Latin
            // letters.
            Assert.Equal("SansLatinExt-Regular", title.font.name);
            Assert.Equal("Wył.", vibration.text);
            Assert.Equal("Polish", PlayerPrefs.GetString("Language"));

            // The language survives a restart through the Language key in PlayerPrefs; the
            // dropdown then shows index 1, the second entry.
            SettingsTests.Restart();
            Click("Settings");
            Assert.Equal("Ustawienia", SettingsTests.Control<AutoLocalizedText>("Title").text);
            Assert.Equal(1, SettingsTests.Control<Dropdown>("Language").value);
        }

        [Theory]
        [InlineData("Polish", "settings_on", "Wł.")]
        [InlineData("Polish", "radio_station", "Kitchen FM")]
        [InlineData("Polish", "no_such_text", "no_such_text")]
        [InlineData("Klingon", "settings_on", "On")]
        public void TextFallsBackToTheFirstLanguageThenToItsKey(string language, string key, string text)
        {
            Localization.language = language;
            // The rows trace the fallbacks: a key missing in Polish gives the English text, an
            // unknown key comes back as itself, and an unknown language reads English.
            Assert.Equal(text, Localization.Get(key));
        }

        [Fact]
        public void MergerJoinsLanguageFilesIntoTheTable()
        {
            // The language files lie in Resources beside the game's own table.
            string resources = Resources.Root;
            // Resources.Root is pointed at the test's folder and restored in the finally block, so
            // a failed load can't leave later tests reading the wrong folder.
            Resources.Root = Path.Combine(Folder, "Resources");
            Directory.CreateDirectory(Resources.Root);
            File.Copy(Path.Combine(resources, Localization.FileName + ".txt"), Path.Combine(Resources.Root, Localization.FileName + ".txt"));
            File.WriteAllText(Path.Combine(Resources.Root, "Localization_english.txt"), "greeting;Hello\nfarewell;Goodbye\ncheers;Goodbye");
            // Polish leaves cheers empty. Cheers has the same English text as farewell, so the
            // duplicate fill gives it farewell's Polish text, as the expected table shows.
            File.WriteAllText(Path.Combine(Resources.Root, "Localization_polish.txt"), "greeting;Witaj\nfarewell;Do widzenia\ncheers;");
            var merger = new GameObject("Merger").AddComponent<LocalizationMerger>();
            merger.LocKeysDictionary = new LocKeysDictionary();
            merger.ResetLocalization();
            // The merger's private settings are set by reflection: nothing ignored, no known
            // mistakes, and a print range large enough for all three keys.
            Set(merger, "ignoreIDs", new string[0]);
            Set(merger, "localizationMistakes", new string[0]);
            Set(merger, "printRangeMax", 10);

            try
            {
                merger.FindLocalizationAssets();
                merger.LoadLocalizations();
            }
            finally
            {
                Resources.Root = resources;
            }
            merger.FillLocalizationWithDuplicates();
            merger.SortKeys();
            // The editor's serializer builds the dictionary from the rows.
            merger.LocKeysDictionary.OnBeforeSerialize();
            // The printed part is the last entry in Debug.Recent. Its rows are sorted by key and
            // its columns follow the header's language order.
            merger.PrintLocalizationPart();

            Assert.Equal("KEY;English;German;Russian;Spanish;Portuguese;French;Polish;Italian;Turkish;Chinese;Korean\n"
                + "cheers;Goodbye;;;;;;Do widzenia;;;;\n"
                + "farewell;Goodbye;;;;;;Do widzenia;;;;\n"
                + "greeting;Hello;;;;;;Witaj;;;;\n", Debug.Recent.Last());

            merger.ReloadFromLocalziationFile();
            Assert.Equal(Localization.dictionary.Count + 1, merger.LocKeysDictionary.LocKeys.Count);
        }

        /// <summary>
        /// Writes a private instance field by reflection; a wrong name throws, just as in the
        /// readers of the other test classes.
        /// </summary>
        static void Set(object target, string field, object value)
            => target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }
}
