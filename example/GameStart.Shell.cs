// The game shell's part of the scene: the main menu's buttons and windows (credits, the cook school's lesson
// picker, the version label, the error window), the pause menu's panel and buttons, the save/load windows,
// the developer console and the FPS meter.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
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
                PauseButton(panel, "BackToMenu", () => { pause.BackToMenu(); MainMenu.Me.gameObject.SetActive(true); }, true, true, true),
            };
            Set(pause, new { _buttons = buttons.ToList(), selectOnOpen = buttons[0].Button });

            // The save/load window (closed) and the first-play tutorial's phase list.
            var saveLoad = Win<GUISaveLoad>("SaveLoad", gui, active: false);
            ListElement(saveLoad, "elementTemplate");
            ListElement(Win<GUILoadTutorialPhase>("LoadTutorialPhase", gui, active: false), "elementTemplate");
            // The saving notice the tutorial fades in while it saves a phase (unless the scene has one).
            if (gui.GetComponentInChildren<GUISavingInfo>(true) == null)
                Win<GUISavingInfo>("SavingInfo", gui, new { fader = Add<CanvasGroup>(UI("Fader", gui)) });

            // The main menu (on the managers' root, kept across scenes): New game, the cook school, credits,
            // the version label and the error window.
            var menu = managers.transform.Find("MainMenu").gameObject;
            var choice = Win<GUICookSchoolChoice>("CookSchoolChoice", menu, active: false);
            var card = Win<GUICookSchoolChoiceCard>("Card", choice.gameObject, new { parent = choice }, active: false);
            Set(choice, new { card, classesIcons = new IdSpriteDictionary() });
            ListElement(choice, "elementTemplate");
            Set(menu.GetComponent<MainMenu>(), new { cookSchoolChoice = choice });
            Button("NewGame", menu, () => { MainMenu.Me.gameObject.SetActive(false); GameManager.Me.NewGame(0); });
            Button("CookSchool", menu, () => MainMenu.Me.CookSchool());
            var credits = Win<GUICredits>("Credits", menu, new { data = Resources.Load<TextAsset>("Credits") }, active: false);
            foreach (var name in new[] { "separator", "bigSeparator" })
                FindField(typeof(GUICredits), name).SetValue(credits, UI(name, templates));
            Set(credits, new
            {
                header = UI<AutoLocalizedText>("Header", templates),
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

        // A list window's row template: a selectable row with a highlight switcher.
        static void ListElement(Component window, string field)
        {
            var element = (Component)FindField(window.GetType(), field).GetValue(window);
            var switcher = Add<SelectedDeselectedSpriteSwitcher>(UI("Switcher", element.gameObject));
            FindField(element.GetType(), "switcher").SetValue(element, switcher);
        }

        // The first component of that type under the root, shown or not.
        static T FindObjectOfType<T>(GameObject root) where T : Component => root.GetComponentsInChildren<T>(true).First();
    }
}
