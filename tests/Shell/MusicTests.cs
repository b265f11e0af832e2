// Music and sounds: the menu music and the kitchen radio cross-fading, the radio's stations (the built-in one,
// the player's internet stations, the player's own music folder) with their "now playing" toast, and the
// ambient sounds of the city and the restaurant.
using System.IO;
using System.Linq;
using DarkTonic.MasterAudio;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MusicTests : ShellTest
    {
        static Radio Radio => Object.FindObjectOfType<Radio>();

        static AudioSource MenuMusic => SettingsTests.Field<AudioSource>(MusicMenager.Me, "MenuMusic");

        static string NowPlaying(string field) => SettingsTests.Field<Text>(GUIKitchen.Me.nowPlaying, field).text;

        static float ToastAlpha => SettingsTests.Field<CanvasGroup>(GUIKitchen.Me.nowPlaying, "canvasGroup").alpha;

        [Fact]
        public void MenuMusicGivesWayToTheRadioWhichShowsWhatItPlays()
        {
            Assert.True(MenuMusic.isPlaying);
            Assert.Equal(1f, MenuMusic.volume);

            StartCareer();
            GameStart.Step(1f);
            Assert.Equal(0f, MenuMusic.volume);
            Assert.Equal(1f, MusicMenager.Me.RadioLocal.volume);

            Hands.ClickOn(Radio);
            Assert.True(MusicMenager.Me.RadioLocal.isPlaying);
            Assert.Equal("Station1", MusicMenager.Me.RadioLocal.clip.name);
            Assert.Equal("Now playing: Kitchen FM", NowPlaying("stationText"));
            Assert.Equal("Station1", NowPlaying("titleText"));
            Assert.Equal(1f, ToastAlpha);
            GameStart.StepUntil(() => ToastAlpha == 0f, 4f, "the toast to fade");

            // The pause menu brings the menu music back over the radio; leaving it, the radio again.
            Press("Cancel");
            GameStart.Step(1.2f);
            Assert.Equal((1f, 0f), (MenuMusic.volume, MusicMenager.Me.RadioLocal.volume));
            Click("Resume");
            GameStart.Step(1.2f);
            Assert.Equal((0f, 1f), (MenuMusic.volume, MusicMenager.Me.RadioLocal.volume));

            Hands.ClickOn(Radio, Hands.RightClick);
            Assert.False(Radio.TurnedOn);
            Assert.False(MusicMenager.Me.RadioLocal.isPlaying);
        }

        [Fact]
        public void InternetStationAddedInTheSettingsIsKeptAndTunedIn()
        {
            StartCareer();
            Press("Cancel");
            Click("Settings");
            Click("TabAudio");
            // Three stations added, the last deleted with its row's button, the second dragged by its handle to the top.
            Click("AddStation");
            Click("AddStation");
            Click("AddStation");
            var cells = Object.FindObjectsOfType<GUIOptionsInternetStreamCell>();
            cells[0].Link.text = "http://radio.example/rock";
            cells[1].Link.text = "http://radio.example/jazz";
            cells[1].OwnName.text = "Jazz";
            Click(cells[2].GetComponentsInChildren<Button>().Single(b => b.name == "Delete"));
            GameStart.Drag(cells[1].transform.Find("DragHandle"), new Vector2(400f, 1000f));
            Click(Object.FindObjectOfType<GUIOptionsRadioInternet>().SaveButton);
            GameStart.Step(0.1f);
            Assert.Equal(new[] { "http://radio.example/jazz\tJazz", "http://radio.example/rock\tNONE" }, File.ReadAllLines(Path.Combine(Application.persistentDataPath, "radioStreams.txt")));
            Click("CloseSettings");
            Click("Resume");

            // On, then the next station: the internet one.
            Hands.ClickOn(Radio);
            Hands.ClickOn(Radio);
            Assert.Equal(Radio.Mode.Internet, Radio.ActualMode);
            Assert.Equal("Now playing: Jazz", NowPlaying("stationText"));
            Assert.Equal("http://radio.example/jazz", NowPlaying("titleText"));
            Assert.True(MusicMenager.Me.RadiouAudio.isPlaying);
            Assert.Equal("http://radio.example/jazz", MusicMenager.Me.RadiouAudio.clip.name);

            SettingsTests.Restart();
            StartCareer();
            Assert.Equal(new[] { "Jazz", "NONE" }, Radio.GetComponent<RadioInternetMenager>().StreamsNames);
        }

        [Fact]
        public void OwnMusicFolderChosenInTheSettingsIsPlayed()
        {
            string folder = Path.Combine(Folder, "Music");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "b-side.mp3"), new byte[1]);
            File.WriteAllBytes(Path.Combine(folder, "a-side.mp3"), new byte[1]);
            StartCareer();
            Press("Cancel");
            Click("Settings");
            Click("TabAudio");
            var path = Object.FindObjectOfType<GUIOptionsOwnMusic>().PathWindow;
            path.text = Path.Combine(Folder, "NoSuchFolder");
            Assert.True(Object.FindObjectOfType<GUIOptionsOwnMusic>().pathError.activeSelf);
            // The folder button goes back to the default folder.
            Click("SelectFolder");
            Assert.Equal(Radio.GetComponent<RadioOwnMusicMenager>().defaultPath, path.text);
            path.text = folder;
            Assert.False(Object.FindObjectOfType<GUIOptionsOwnMusic>().pathError.activeSelf);
            Click("SaveSettings");
            Click("CloseSettings");
            Click("Resume");

            // On, then the next station: no internet ones, so the own music, its files by name.
            Hands.ClickOn(Radio);
            Hands.ClickOn(Radio);
            Assert.Equal(Radio.Mode.OwnMusic, Radio.ActualMode);
            Assert.Equal("a-side", NowPlaying("titleText"));
            Assert.True(MusicMenager.Me.RadioLocal.isPlaying);
            Assert.Equal("file://" + Path.Combine(folder, "a-side.mp3"), MusicMenager.Me.RadioLocal.clip.name);
            Hands.Wheel(1);
            Assert.Equal("b-side", NowPlaying("titleText"));
            Assert.Equal("file://" + Path.Combine(folder, "b-side.mp3"), MusicMenager.Me.RadioLocal.clip.name);
            Assert.Equal(folder, PlayerPrefs.GetString("ownMusicPath"));
        }

        [Fact]
        public void CityAndRestaurantSoundAndTheCityCalmsAtItsQuietHours()
        {
            StartCareer();
            var ambient = AmbientManager.Me;
            Assert.Contains(MasterAudio.Played, p => p.GroupName == "Ambient_City" && p.Source == ambient.CitySoundPosition);
            Assert.Contains(MasterAudio.Played, p => p.GroupName == "Ambient_Restaurant" && p.Source == ambient.RestauranceSoundPosition);

            // The quiet hours (11 to 13) turn the city calm when an hour strikes.
            GameStart.StepUntil(() => TimeManager.Me.Hour == 12, 120f, "noon", 0.1f, () => StandsManager.Me.simTickTimeMod = 30f);
            GameStart.Step(0.1f);
            Assert.Equal(AmbientManager.CitySoundTypes.Calm, ambient.currentType);
            Assert.Contains(MasterAudio.Played, p => p.GroupName == "Ambient_City_Calm");

            // A helicopter passes every two to four minutes, from its start point to its end point (no physics
            // takes part: coarse fixed steps meanwhile).
            Time.fixedDeltaTime = 1f;
            GameStart.StepUntil(() => MasterAudio.Played.Any(p => p.GroupName == "Ambient_Heli"), 245f, "the helicopter", 1f);
            var heli = MasterAudio.Played.Last(p => p.GroupName == "Ambient_Heli").Source;
            GameStart.Step(ambient.DurationTime);
            Assert.Equal(ambient.EndHeliPoint.position, heli.position);
        }
    }
}
