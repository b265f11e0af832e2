// The progression's part of the scene: the day's end windows (experience summary, perk choice, skills), the
// notebook's skills page, the fame-level stars, the contests, the daily quests and their panel, and what the
// player does on the day's end windows when a test or the start plays on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CS.DailyQuests;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class GameStart
    {
        /// <summary>The day's end windows and their buttons (what the player clicks to go on).</summary>
        public static GuiExperienceSummary ExperienceSummary;
        public static GuiPerksScreen PerksScreen;
        public static GuiSkillScreen SkillScreen;
        public static Button ExperienceNext, PerkChoose, SkillScreenUpgrade, SkillScreenNext;
        /// <summary>The notebook's skills page, its side button, its buttons and the reset popup's accept.</summary>
        public static ScreenGUISkills SkillsPage;
        public static ScreenGUISideButton SkillsPageButton;
        public static Button SkillsPageUpgrade, SkillsPageReset, ResetAccept;
        /// <summary>The notebook's perks page and its side button.</summary>
        public static ScreenGUIPerks PerksPage;
        public static ScreenGUISideButton PerksPageButton;

        // Daily quest packs per fame level (asset names under Resources/DailyQuests).
        static readonly string[][] QuestPacks =
        {
            new[] { "NoReroll", "NoReset", "NoTimeEnhance", "NoRepairs" },
            new[] { "GiveOutDishes", "EarnSomeMoney", "GetSomeFame", "NoReroll", "NoReset" },
            new[] { "GiveOutDishes", "DontLooseFame", "GiveOutDishWithScore", "NoRefunds", "NoTimeEnhance" },
            new[] { "GiveOutDishWithScore", "NoRefunds", "GetCookingPoints", "NoOvertimeDishes", "NoRepairs" },
            new[] { "GiveOutDishWithScore", "GetCookingPoints", "NoOvertimeDishes", "DontLooseFame" },
        };

        static void BuildProgression(GameObject managers, GameObject kitchen, GameObject gui)
        {
            var kitchenGui = gui.GetComponent<GUIKitchen>();

            // The contests (Resources/Contests) and the daily quests, a pack per fame level from 1.
            var contests = Resources.LoadAll<Contest>("Contests").OrderBy(c => c.ID).ToList();
            Set(managers.GetComponentInChildren<EventsManager>(true), new { Contests = contests });
            var quests = new DailyQuestsPackDictionary
            {
                DailyQuestsPerFameLevel = QuestPacks.Select((pack, i) => new DailyQuestsPack
                {
                    FameLevel = i + 1,
                    DailyQuests = pack.Select(name => Resources.Load<DailyQuest>("DailyQuests/" + name)).ToList(),
                }).ToList(),
            };
            quests.OnAfterDeserialize();
            Set(managers.GetComponentInChildren<DailyQuestsManager>(true), new { dailyQuestsDictionary = quests });
            Set(managers.GetComponentInChildren<AchievementsManager>(true), new
            {
                questIds = Resources.LoadAll<DailyQuest>("DailyQuests").Select(q => int.Parse(q.ID)).ToList(),
            });
            var questItem = Deep<DQStandardQuestItem>("DailyQuestItem", templates);
            Set(gui.GetComponentInChildren<DailyQuestsPanel>(true), new { questPrefab = questItem });

            // The keys perk descriptions show (an icon per input device).
            if (managers.GetComponentInChildren<TextIconsBank>(true) == null)
            {
                var icons = new InputIconCollectionDictionary();
                FindField(typeof(InputIconCollectionDictionary), "iconsCollection").SetValue(icons, new[] { "Space", "Shift" }.Select(key =>
                {
                    var perLibrary = new InputLibraryStringDictionary { icons = Enum.GetValues(typeof(InputLibrary)).Cast<InputLibrary>().Select(l => new InputLibraryStringStruct(l, key)).ToList() };
                    perLibrary.OnBeforeSerialize();
                    return new InputIconCollection(key, perLibrary);
                }).ToList());
                icons.OnBeforeSerialize();
                Add<TextIconsBank>(Obj("TextIconsBank", managers), new { inputIcons = icons });
            }

            // The day's end: the experience summary, then the perk choice, then the skills.
            ExperienceSummary = Deep<GuiExperienceSummary>("ExperienceSummary", gui, active: false);
            // The name of each row, a fixed label.
            foreach (var (row, key) in new[] { ("pDaily", "ui_exp_daily"), ("pDishStars", "ui_exp_dish_stars"), ("pQuests", "daily_quests"),
                ("pEvent", "ui_exp_event"), ("pContest", "ui_exp_contest"), ("pFameStar", "ui_exp_fame_star") })
                Set(Control<AutoLocalizedText>(Control<GUIExpNameValuePair>(ExperienceSummary, row), "txtName"), new { stringID = key });
            ExperienceNext = Button("Next", ((CanvasGroup)FindField(typeof(GuiExperienceSummary), "btnNext").GetValue(ExperienceSummary)).gameObject, ExperienceSummary.CloseWindow);
            PerksScreen = Deep<GuiPerksScreen>("PerksScreen", gui, new { spLocalizationKey = "perk_skillpoints" }, active: false);
            Add<Button>(((Component)FindField(typeof(GuiPerksScreen), "skillpointsPerk").GetValue(PerksScreen)).gameObject);
            Add<Button>(((Component)FindField(typeof(GuiPerksScreen), "prefabPerkItem").GetValue(PerksScreen)).gameObject);
            PerkChoose = Button("Choose", PerksScreen.gameObject, PerksScreen.BuyAndExitViewAction);
            SkillScreen = Deep<GuiSkillScreen>("SkillScreen", gui, active: false);
            Add<Button>(((Component)FindField(typeof(GuiSkillScreen), "prefabSkillItem").GetValue(SkillScreen)).gameObject);
            SkillScreenUpgrade = Button("Upgrade", SkillScreen.gameObject, SkillScreen.UpgradeSkillAction);
            SkillScreenNext = Button("Next", ((Component)FindField(typeof(GuiSkillScreen), "tmpNextBtn").GetValue(SkillScreen)).gameObject, SkillScreen.ExitViewAction);
            Set(kitchenGui.experienceController, new { windowsInAppearingOrder = new GUIGenericWindow[] { ExperienceSummary, PerksScreen, SkillScreen } });

            // The notebook's skills page: one tab for all skills and one per level, the reset popup.
            var screen = kitchen.GetComponentInChildren<ScreenGUI>(true);
            SkillsPage = Deep<ScreenGUISkills>("Skills", screen.gameObject, active: false);
            Add<Button>(((Component)FindField(typeof(ScreenGUISkills), "prefabSkillItem").GetValue(SkillsPage)).gameObject);
            // Tab 0 shows every skill (index -1), tab i + 1 the skills of level i.
            Set(SkillsPage, new { tabs = Enumerable.Range(0, SkillSystem.MaxUpgradeLvL + 2).Select(i => Button("Tab" + i, SkillsPage.gameObject, () => SkillsPage.ShowTabAction(i - 1)).transform).ToList() });
            var popup = (GUIPopup)FindField(typeof(ScreenGUISkills), "resetPopup").GetValue(SkillsPage);
            popup.gameObject.SetActive(false);
            ResetAccept = (Button)FindField(typeof(GUIPopup), "btnAccept").GetValue(popup);
            SkillsPageUpgrade = (Button)FindField(typeof(ScreenGUISkills), "btnUpgrade").GetValue(SkillsPage);
            SkillsPageUpgrade.onClick.AddListener(SkillsPage.UpgradeAction);
            SkillsPageReset = (Button)FindField(typeof(ScreenGUISkills), "btnReset").GetValue(SkillsPage);
            SkillsPageReset.onClick.AddListener(SkillsPage.ShowPopupAction);
            SkillsPageButton = AddNotebookWindow(screen, SkillsPage);

            // The notebook's perks page, in a career and in the sandbox: the owned perks (and the levels that bring the
            // next), or in the sandbox every perk, a card chosen (selected by a press) switching its perk.
            PerksPage = Deep<ScreenGUIPerks>("Perks", screen.gameObject, active: false);
            Add<Button>(((Component)FindField(typeof(ScreenGUIPerks), "prefabPerk").GetValue(PerksPage)).gameObject);
            Add<TooltipTrigger>(((Component)FindField(typeof(ScreenGUIPerks), "prefabLockedPerk").GetValue(PerksPage)).gameObject);
            PerksPageButton = AddNotebookWindow(screen, PerksPage);
            ((List<ScreenGUISideButton>)FindField(typeof(ScreenGUISideMenu), "sandboxButtons").GetValue(FindField(typeof(ScreenGUI), "sideMenu").GetValue(screen))).Add(PerksPageButton);

            // The contest's results: their lines and the day's fame; the day summary's trophy per contest (won or
            // not) and the last place's, and the ribbons of places 1 to 3.
            DeepWire(kitchenGui.contestSummary, 0);
            Set(kitchenGui.daySummary, new
            {
                trophies = contests.Select(c => c.ID).Concat(new[] { 1000 }).Select(id => new GUIDaySummary.SummaryTrophyIcons
                {
                    ID = id,
                    achieved = Resources.Load<Sprite>("UI/trophy" + id),
                    notAchieved = Resources.Load<Sprite>("UI/trophy" + id + "_locked"),
                }).ToList(),
                ribbons = Sprites("ribbon_place", 3).ToList(),
            });

            // The stars shown when the fame level changes.
            Deep<FameLevelAnimation>("FameLevelAnimation", gui);
        }

        /// <summary>What the player does when a day's end window waits: goes on from the experience summary
        /// and the skills screen, takes the perk screen's default choice (skill points) with their buttons, closes
        /// the contest's results with a right click (and lets go).</summary>
        static void PassDayEndScreens()
        {
            var gui = GUIKitchen.Me;
            if (gui == null || ExperienceSummary == null)
                return;
            bool resultsWait = gui.contestSummary.IsActive && gui.contestSummary.FullyVisible;
            rightClicked = PressOnce("RightClick", resultsWait, rightClicked);
            if (resultsWait)
                return;
            if (ExperienceSummary.IsActive && ExperienceSummary.FullyVisible && ExperienceNext.interactable)
                Click(ExperienceNext);
            else if (PerksScreen.IsActive && PerksScreen.FullyVisible)
                Click(PerkChoose);
            else if (SkillScreen.IsActive && SkillScreen.FullyVisible)
                Click(SkillScreenNext);
        }

        static bool rightClicked;

        // A game component with its parts as the scene holds them: the engine's parts (Wire) and the game's own
        // (a child with that component, itself with its parts; templates under the templates holder).
        static T Deep<T>(string name, GameObject parent, object fields = null, bool active = true) where T : Component
        {
            var c = UI<T>(name, parent, fields, active);
            DeepWire(c, 0);
            return c;
        }

        static void DeepWire(Component c, int depth)
        {
            for (var t = c.GetType(); t != null && t.Assembly == typeof(PlayerStats).Assembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) as UnityEngine.Object != null
                        || !typeof(MonoBehaviour).IsAssignableFrom(ft) || ft.IsAbstract || ft.Assembly != typeof(PlayerStats).Assembly || depth > 2)
                        continue;
                    bool template = f.Name.IndexOf("template", StringComparison.OrdinalIgnoreCase) >= 0 || f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
                    var part = Add(UI(template ? ft.Name : f.Name, template ? templates : c.gameObject), ft);
                    f.SetValue(c, part);
                    DeepWire(part, depth + 1);
                }
            }
            Wire(c);
        }
    }
}
