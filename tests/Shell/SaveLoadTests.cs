using System;
using System.IO;
using System.Linq;
using Example;
using Ionic.Zip;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveLoadTests : ShellTest
    {
        static string Saves => SaveLoadManager.Me.SavePath;

        // The pause menu's Save, the "new save" row, a name typed in the name field and confirmed.
        static void SaveToSlot(string name)
        {
            Press("Cancel");
            Click("Save");
            Click(Row(e => e.Index == -1));
            var field = GUISaveLoad.Me.GetComponentInChildren<UnityEngine.UI.InputField>();
            Click(field);
            field.text = name;
            Click("Ok");
            Click("Resume");
        }

        // The pause menu's Load, the slot's row, the load button.
        static void LoadSlot(string name)
        {
            Press("Cancel");
            Click("Load");
            Click(Row(e => e.FileName == name));
            WaitForKitchen(() => Click("actionButton"));
        }

        // The shown row of the save/load window.
        static GUISaveLoadElement Row(Func<GUISaveLoadElement, bool> which)
            => GUISaveLoad.Me.GetComponentsInChildren<GUISaveLoadElement>().Single(which);

        [Fact]
        public void SaveToSlotWritesTheZipItsSheetLineAndPicture()
        {
            StartCareer();
            float cash = PlayerStats.Me.Cash;

            SaveToSlot("slot1");

            Assert.False(GameManager.Paused);
            using (var zip = ZipFile.Read(Path.Combine(Saves, "slot1.cssave")))
            {
                var json = JObject.Parse(new StreamReader(zip["JSON"].OpenReader()).ReadToEnd());
                Assert.Equal(16, Convert.FromBase64String((string)json["md5"]).Length);
                Assert.Equal(cash, (float)json["toSave"].First(s => ((string)s["$type"]).StartsWith("PlayerStats,"))["cash"]);
            }
            var sheet = JObject.Parse(File.ReadAllText(Path.Combine(Saves, "sheet_v1.json")));
            Assert.Equal(cash, (float)sheet["thumbnails"]["slot1"]["money"]);
            Assert.True(File.Exists(Path.Combine(Saves, "slot1.jpg")));
        }

        [Fact]
        public void LoadFromPauseMenuBringsTheSavedKitchenBack()
        {
            StartCareer();
            float cash = PlayerStats.Me.Cash;
            SaveToSlot("slot1");
            PlayerStats.Me.ChangeCash(-500, PlayerStats.CashType.PRODUCTS);

            LoadSlot("slot1");

            Assert.Equal(cash, PlayerStats.Me.Cash);
            Assert.True(GameManager.DuringGame);
            Assert.False(GameManager.Paused);
            Assert.False(GUIKitchen.Me.pauseMenu.IsActive);
        }

        // Each saved part: changed once (the state saved), changed again, then the slot loaded: the saved state.
        [Theory]
        [InlineData("skills")]
        [InlineData("clock")]
        [InlineData("movable")]
        [InlineData("order")]
        [InlineData("switch")]
        public void EachSavedPartComesBack(string part)
        {
            StartCareer();
            Action change = null;
            Func<object> read = null;
            switch (part)
            {
                case "skills":
                    change = () => SkillSystem.Me.SkillPoints++;
                    read = () => SkillSystem.Me.SkillPoints;
                    break;
                case "clock":
                    change = () => { for (int i = 0; i < 40; i++) GameStart.Step(0.25f); };
                    read = () => TimeManager.Me.GetHourMinuteString();
                    break;
                case "movable":
                    change = () => FirstContainer().transform.position += new Vector3(0.2f, 0f, 0f);
                    read = () => string.Join(", ", UnityEngine.Object.FindObjectsOfType<Container>().OrderBy(c => c.GlobalId)
                        .Select(c => c.id + " at " + c.transform.position.x.ToString("F2")));
                    break;
                case "switch":
                    change = () => LastSwitch().Mode = LastSwitch().Mode == 0 ? 1 : 0;
                    read = () => LastSwitch().Mode;
                    break;
                case "order":
                    change = () => RecipesManager.Me.StartRecipe(1);
                    read = () => RecipesManager.Me.currentRecipes.Count(r => r.ID == 1);
                    break;
            }
            change();
            var saved = read();
            SaveToSlot("slot1");
            change();
            Assert.NotEqual(saved, read());

            LoadSlot("slot1");

            Assert.Equal(saved, read());
        }

        // A container the kitchen starts with (a loaded one keeps its global id).
        static Container FirstContainer() => UnityEngine.Object.FindObjectsOfType<Container>().OrderBy(c => c.GlobalId).First();

        // A switch of the kitchen (a door, a knob), known by its id.
        static Switch LastSwitch() => UnityEngine.Object.FindObjectsOfType<Switch>().OrderBy(s => s.id).Last();

        [Fact]
        public void SlotsAreListedNewestFirstWithTheirDayAndMoneyAndDeleted()
        {
            StartCareer();
            SaveToSlot("older");
            PlayerStats.Me.ChangeCash(100, PlayerStats.CashType.PROFIT);
            string cash = PlayerStats.Me.Cash.ToString("F0");
            SaveToSlot("newer");
            File.SetLastWriteTime(Path.Combine(Saves, "older.cssave"), DateTime.Now.AddHours(-1));

            Press("Cancel");
            Click("Load");
            var rows = GUISaveLoad.Me.GetComponentsInChildren<GUISaveLoadElement>();
            Assert.Equal(new[] { "newer", "older" }, rows.Select(r => r.FileName));
            Assert.Contains(rows[0].GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text.EndsWith(" " + cash));

            Click(rows[1]);
            Click("deleteButton");
            Click("Yes");

            Assert.Equal(new[] { "newer" }, GUISaveLoad.Me.GetComponentsInChildren<GUISaveLoadElement>().Select(r => r.FileName));
            Assert.False(File.Exists(Path.Combine(Saves, "older.cssave")));
            Assert.False(File.Exists(Path.Combine(Saves, "older.jpg")));
        }

        // Saving over a slot asks first: No keeps the slot as it was, Yes writes over it.
        [Fact]
        public void SavingOverASlotAsksFirst()
        {
            StartCareer();
            SaveToSlot("slot1");
            PlayerStats.Me.ChangeCash(100, PlayerStats.CashType.PROFIT);
            float cash = PlayerStats.Me.Cash;
            Press("Cancel");
            Click("Save");
            Click(Row(e => e.FileName == "slot1"));

            Click("actionButton");
            Click("No");
            Assert.Equal(cash - 100, SheetMoney("slot1"));
            Click("actionButton");
            Click("Yes");

            Assert.Equal(cash, SheetMoney("slot1"));
            Assert.False(GUISaveLoad.Me.gameObject.activeSelf);
        }

        static float SheetMoney(string slot) => (float)JObject.Parse(File.ReadAllText(Path.Combine(Saves, "sheet_v1.json")))["thumbnails"][slot]["money"];

        // A damaged sheet is replaced by an empty one: the slot is still listed, without its day line.
        [Fact]
        public void DamagedSheetStillListsTheSlots()
        {
            StartCareer();
            string cash = PlayerStats.Me.Cash.ToString("F0");
            SaveToSlot("slot1");
            File.WriteAllText(Path.Combine(Saves, "sheet_v1.json"), "{ not json");

            Press("Cancel");
            Click("Load");

            var row = GUISaveLoad.Me.GetComponentsInChildren<GUISaveLoadElement>().Single();
            Assert.Equal("slot1", row.FileName);
            Assert.DoesNotContain(row.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text.EndsWith(" " + cash));
        }

        // A slot whose file is gone: the kitchen is shown as the scene holds it, the game state unchanged.
        [Fact]
        public void MissingSaveLeavesTheGameAsItWas()
        {
            StartCareer();
            SaveToSlot("slot1");
            Press("Cancel");
            Click("Load");
            File.Delete(Path.Combine(Saves, "slot1.cssave"));
            PlayerStats.Me.ChangeCash(-500, PlayerStats.CashType.PRODUCTS);
            float cash = PlayerStats.Me.Cash;

            Click(Row(e => true));
            WaitForKitchen(() => Click("actionButton"));

            Assert.Equal(cash, PlayerStats.Me.Cash);
            Assert.True(GameManager.DuringGame);
        }

        // A save made in the sandbox is named with the sandbox prefix; saving it again in a career game drops
        // the prefix and removes the prefixed file.
        [Theory]
        [InlineData(true, "slot1", "[Sandbox] slot1")]
        [InlineData(false, "[Sandbox] slot1", "slot1")]
        public void SandboxSavesCarryThePrefix(bool sandbox, string name, string file)
        {
            StartCareer();
            Directory.CreateDirectory(Saves);
            File.WriteAllText(Path.Combine(Saves, "[Sandbox] slot1.cssave"), "");
            SandboxManager.Me.IsSandBox = sandbox;

            SaveLoadManager.Me.Save(name);

            Assert.Equal(new[] { file + ".cssave" }, Directory.GetFiles(Saves, "*.cssave").Select(Path.GetFileName));
        }

        // The first-play tutorial from the first-play choice; returns the save its first phase made as it began.
        static string StartTutorial()
        {
            GameStart.NewGame();
            Click("Tutorial");
            string folder = Saves + GUILoadTutorialPhase.tutorialSavePath;
            GameStart.StepUntil(() => Directory.Exists(folder) && Directory.GetFiles(folder, "*.cssave").Length > 0, 10f, "the phase's save");
            return Directory.GetFiles(folder, "*.cssave").Single();
        }

        // During the tutorial the pause menu lists the saves its phases made; loading one plays that phase again.
        [Fact]
        public void TutorialPhaseIsLoadedAgainFromThePauseMenu()
        {
            StartTutorial();
            int phase = FirstPlayTutorial.Me.CurrentClass.ID;
            Press("Cancel");
            Click("LoadTutorial");

            Click(GUILoadTutorialPhase.Me.GetComponentsInChildren<GUISaveLoadElement>().Single());
            WaitForKitchen(() => Click("loadButton"));

            Assert.True(FirstPlayTutorial.Active);
            Assert.Equal(phase, FirstPlayTutorial.Me.CurrentClass.ID);
            Assert.False(GameManager.Paused);
        }

        // F5 saves the game as the quicksave slot; during the first-play tutorial it copies the save the running
        // phase made when it began.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void F5QuickSaves(bool tutorial)
        {
            string phaseSave = null;
            if (tutorial)
            {
                phaseSave = StartTutorial();
                File.Delete(Path.Combine(Saves, "quicksave.cssave"));
            }
            else
                StartCareer();

            PressKey(KeyCode.F5);

            Assert.True(File.Exists(Path.Combine(Saves, "quicksave.jpg")));
            var quicksave = File.ReadAllBytes(Path.Combine(Saves, "quicksave.cssave"));
            Assert.Equal(tutorial, phaseSave != null && quicksave.SequenceEqual(File.ReadAllBytes(phaseSave)));
        }
    }
}
