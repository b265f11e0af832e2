// The game shell's part of the scene: the main menu's buttons and windows (credits, the cook school's lesson
// picker, the version label, the error window), the pause menu's panel and buttons, the save/load windows,
// the developer console and the FPS meter.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class GameStart
    {
        static void BuildShell(GameObject managers, GameObject kitchen, GameObject gui)
        {
            var kitchenGui = gui.GetComponent<GUIKitchen>();

            // The pause menu: its panel and one button per action, each shown in the modes it is flagged for
            // (in a career game, in the cook school, in the first-play tutorial).
            var pause = kitchenGui.pauseMenu;
            Wire(pause);
            var panel = FindField(typeof(GUIPauseMenu), "mainPanel").GetValue(pause) as GameObject;
            var buttons = new[]
            {
                PauseButton(panel, "Resume", pause.BackToGame, true, true, true),
                PauseButton(panel, "Settings", pause.OpenSettings, true, true, true),
                PauseButton(panel, "Save", pause.OpenSave, true, false, false),
                PauseButton(panel, "Load", pause.OpenLoad, true, false, false),
                PauseButton(panel, "LoadTutorial", pause.OpenLoadTutorial, false, false, true),
                PauseButton(panel, "RestoreNotes", pause.RestoreNotes, true, false, true),
                // Back to the menu: the session ends and the main menu shows again.
                PauseButton(panel, "BackToMenu", pause.BackToMenu, true, true, true),
            };
            Set(pause, new { _buttons = buttons.ToList(), selectOnOpen = buttons[0].Button });

            // The save/load window (closed): a row's click selects its slot, the action button saves or loads it, the
            // delete button asks to delete it. Over the list its dialogs, closed: the new save's name (ending the edit
            // of the field saves; Ok ends it, as its click takes the focus off the field), overwriting a save and
            // deleting one.
            var saveLoad = Win<GUISaveLoad>("SaveLoad", gui, new { elementTemplate = Row<GUISaveLoadElement>(row => row.Click) }, active: false);
            Control<Button>(saveLoad, "actionButton").onClick.AddListener(saveLoad.DoAction);
            Control<Button>(saveLoad, "deleteButton").onClick.AddListener(saveLoad.RemoveSave);
            var nameWindow = Dialog(saveLoad, "newNameWindow");
            var nameField = UI<InputField>("Name", nameWindow);
            nameField.textComponent = UI<Text>("Text", nameField.gameObject);
            nameField.onValueChanged.AddListener(text => saveLoad.OnSaveNameChanged(nameField));
            nameField.onEndEdit.AddListener(saveLoad.SetNewFileNameAndDoAction);
            Button("Ok", nameWindow, nameField.DeactivateInputField);
            var overwrite = Dialog(saveLoad, "oversaveWindow");
            Button("Yes", overwrite, saveLoad.Overwrite);
            Button("No", overwrite, saveLoad.CancelOverwrite);
            var delete = Dialog(saveLoad, "deleteWindow");
            Button("Yes", delete, saveLoad.ApplyRemovingSave);
            Button("No", delete, saveLoad.CancelRemovingSave);
            // The first-play tutorial's phase list: a row's click selects the phase, the load button plays it again.
            var phases = Win<GUILoadTutorialPhase>("LoadTutorialPhase", gui, new { elementTemplate = Row<GUISaveLoadElement>(row => row.Click) }, active: false);
            Control<Button>(phases, "loadButton").onClick.AddListener(phases.Load);
            // The saving notice the tutorial fades in while it saves a phase (unless the scene has one).
            if (gui.GetComponentInChildren<GUISavingInfo>(true) == null)
                Win<GUISavingInfo>("SavingInfo", gui, new { fader = Add<CanvasGroup>(UI("Fader", gui)) });

            // The main menu (on the managers' root, kept across scenes): New game, the cook school, credits, the settings,
            // the version label and the error window. The lesson picker: a row's click selects the lesson (a second
            // one starts it), the open button starts it.
            var menu = managers.transform.Find("MainMenu").gameObject;
            var choice = Win<GUICookSchoolChoice>("CookSchoolChoice", menu, new { elementTemplate = Row<GUICookSchoolChoiceElement>(row => row.Click) }, active: false);
            var card = Win<GUICookSchoolChoiceCard>("Card", choice.gameObject, new { parent = choice }, active: false);
            Set(choice, new { card, classesIcons = new IdSpriteDictionary() });
            Control<Button>(choice, "openButton").onClick.AddListener(choice.DoAction);
            Set(menu.GetComponent<MainMenu>(), new { cookSchoolChoice = choice });
            Button("NewGame", menu, () => MainMenu.Me.NewGame());
            Button("CookSchool", menu, () => MainMenu.Me.CookSchool());
            var credits = Win<GUICredits>("Credits", menu, new { data = Resources.Load<TextAsset>("Credits"), header = UI<AutoLocalizedText>("Header", templates) }, active: false);
            foreach (var name in new[] { "separator", "bigSeparator" })
                FindField(typeof(GUICredits), name).SetValue(credits, UI(name, templates));
            Set(credits, new
            {
                centeredText = UI<TMPro.TextMeshProUGUI>("CenteredText", templates),
                row = Win<GUICreditsRow>("Row", templates),
                licenses = new[] { UI("License", menu).GetComponent<RectTransform>() },
            });
            // The text rises on its display; the mark under its last line tells when it has all passed.
            var display = (RectTransform)FindField(typeof(GUICredits), "display").GetValue(credits);
            credits.grid.SetParent(display, false);
            var bottom = (Transform)FindField(typeof(GUICredits), "bottomOfText").GetValue(credits);
            bottom.SetParent(display, false);
            bottom.localPosition = new Vector3(0f, -400f, 0f);
            Button("Credits", menu, () => credits.Show());
            Button("Settings", menu, () => GUIKitchen.Me.settings.Show());
            Add<GUIVersionLabel>(UI<Text>("Version", menu).gameObject);
            var error = Win<ErrorWindow>("ErrorWindow", menu, active: false);
            Button("Ok", error.gameObject, error.ClickOk);

            Add<KitchenConsole>(Obj("Console", kitchen));
            Add<FPSMeasureManager>(Obj("FPSMeasureManager", managers));
        }

        static PauseMenuButtons PauseButton(GameObject panel, string name, UnityAction onClick, bool inGame, bool inCookingSchool, bool inFirstPlay)
            => new PauseMenuButtons { Button = Button(name, panel, onClick), ActiveInGame = inGame, ActiveInCookingSchool = inCookingSchool, ActiveInFirstPlay = inFirstPlay };

        static Button Button(string name, GameObject parent, UnityAction onClick)
        {
            var button = UI<Button>(name, parent);
            button.onClick.AddListener(onClick);
            return button;
        }

        // A list window's row template: a button with a highlight switcher. Its click goes to the row, a listener set in
        // the editor, so each copy of the row keeps it, pointed at that copy.
        static T Row<T>(Func<T, UnityAction> click) where T : Component
        {
            var go = UI(typeof(T).Name, templates);
            var button = Add<Button>(go);
            var row = Add<T>(go);
            Wire(row, 1);
            FindField(typeof(T), "switcher").SetValue(row, Add<SelectedDeselectedSpriteSwitcher>(UI("Switcher", go)));
            UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, click(row));
            return row;
        }

        // An event trigger's entry set in the editor: that event calls the method (kept by copies of the object, pointed at
        // the copy).
        static void Trigger(GameObject go, EventTriggerType type, UnityAction call)
        {
            var entry = new EventTrigger.Entry { eventID = type };
            UnityEditor.Events.UnityEventTools.AddVoidPersistentListener(entry.callback, call);
            (go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>()).triggers.Add(entry);
        }

        // A dialog over a window (a child object its field names), closed.
        static GameObject Dialog(Component window, string field)
        {
            var dialog = (GameObject)FindField(window.GetType(), field).GetValue(window);
            dialog.SetActive(false);
            return dialog;
        }

        // The first component of that type under the root, shown or not.
        static T FindObjectOfType<T>(GameObject root) where T : Component => root.GetComponentsInChildren<T>(true).First();
    }
}
