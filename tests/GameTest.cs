// Base of the tests that run the game: a fresh data folder and a clean engine for each test, then the
// game booted through the same setup as the start (example/GameStart); the player's clicks on buttons.
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    public abstract class GameTest : IDisposable
    {
        /// <summary>The test's own folder: persistent data (PlayerPrefs), documents (the game's saves) and
        /// local application data.</summary>
        protected readonly string Folder;

        protected GameTest()
        {
            Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            // The documents and local data folders must exist, or the system reports none.
            Directory.CreateDirectory(Path.Combine(Folder, "Documents"));
            Directory.CreateDirectory(Path.Combine(Folder, "LocalData"));
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", Path.Combine(Folder, "PersistentData"));
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.Combine(Folder, "Documents"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Folder, "LocalData"));
            Engine.Reset();
            // The same draws on every run: orders, events and visits come as they came before.
            UnityEngine.Random.InitState(1);
            // The game's statics outlive a scene; a new start has them as a new process would.
            typeof(GameManager).GetField("duringGame", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            typeof(GameManager).GetProperty("Paused").SetValue(null, false);
            typeof(MusicMenager).GetField("startMenuWasSet", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            GUIBoxOfStuff.currentSortMode = GUIBoxOfStuff.SortMode.Name;
            foreach (var list in new[] { "all", "discarded" })
                ((System.Collections.IList)typeof(GUITrickNote).GetField(list, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
            // Windows a previous test left open (a static list of the game) would block this one.
            GUIGenericWindow.activeWindows.Clear();
            // The frame length a previous test chose for its player.
            Hands.FrameTime = 1f / 30f;
            GameStart.Boot();
        }

        /// <summary>Clicks the shown button of that name.</summary>
        protected static void Click(string name)
        {
            Click(Resources.FindObjectsOfTypeAll<Button>().Single(b => b.name == name && b.gameObject.activeInHierarchy));
        }

        /// <summary>Clicks that button, list row or text field with the mouse (press, release, click).</summary>
        public static void Click(Component target)
        {
            GameStart.Click(target);
            GameStart.Step(0.1f);
        }

        public void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(Folder, true); }
            catch (IOException) { }
        }
    }
}
