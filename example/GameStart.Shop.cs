// The restaurant's shops and schooling as the kitchen scene holds them: the decorated kitchen and the notebook's
// decoration window, the box of stuff and its shop window, the repair companies, the social and sandbox windows,
// the cook school's lessons, the first-play tutorial's quest steps, and the bankrupt and end-of-game screens.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example
{
    public static partial class GameStart
    {
        static void BuildShop(GameObject managers, GameObject kitchen, GameObject gui)
        {
            var screen = kitchen.GetComponentInChildren<ScreenGUI>(true);
            BuildDecorations(kitchen, screen);
            BuildBoxOfStuff(managers, kitchen, gui);
            BuildRepairCompanies(managers, gui);
            BuildReviews(screen);
            BuildSandbox(screen);
            BuildEndScreens(gui);
            BuildCookSchool(managers, kitchen);
            BuildTutorial(kitchen, gui);
        }

        // ---- decorations (R20) ----

        // Two decorated parts of the kitchen, each with its levels in the order their ids run (1, 2, ...): the first
        // level is what the kitchen starts with, the second can be bought from the start, the third is unlocked by an
        // experience level (Constants.ExperienceLevelsThreshold[].DecorationIDs). The floor's third level, oak, is wood:
        // it burns.
        static readonly (KitchenSceneDecoration.DecorationType type, string name, int[] prices)[] Decorations =
        {
            (KitchenSceneDecoration.DecorationType.WALL_0, "wall", new[] { 0, 500, 2000 }),
            (KitchenSceneDecoration.DecorationType.FLOOR, "floor", new[] { 0, 700, 2500 }),
        };

        static void BuildDecorations(GameObject kitchen, ScreenGUI screen)
        {
            var setter = kitchen.GetComponentInChildren<KitchenSceneSetter>(true);
            var modules = new List<KitchenSceneDecoration>();
            int id = 0;
            foreach (var (type, name, prices) in Decorations)
            {
                var part = Obj(name, kitchen);
                var renderer = Add<MeshRenderer>(part);
                // One component per decorated part, all on the scene setter (Add would give back the first).
                var module = setter.gameObject.AddComponent<KitchenSceneDecoration>();
                Set(module, new
                {
                    type,
                    renderers = new List<Renderer> { renderer },
                    levels = prices.Select((price, level) => new KitchenSceneDecoration.DecorationLevel
                    {
                        ID = ++id,
                        Price = price,
                        LocKey = "deco_" + name + "_" + level,
                        TextureName = "deco_" + name + "_" + level,
                        materialFromResources = "deco_" + name + "_" + level,
                        materialDirect = new Material(Shader.Find("Standard")) { name = "deco_" + name + "_" + level },
                        flamable = type == KitchenSceneDecoration.DecorationType.FLOOR && level == 2,
                    }).ToList(),
                });
                modules.Add(module);
            }
            Set(kitchen.GetComponentInChildren<DecorationManager>(true), new
            {
                KitchenSceneDecorations = modules,
                KitchenSceneSetterGameObject = setter.gameObject,
                BoughtOnStart = modules.Select(m => m.levels[0].ID).ToList(),
                UnlockedOnStart = modules.SelectMany(m => m.levels.Take(2)).Select(l => l.ID).ToList(),
            });

            // The window: a tab per decorated part, the Owned / Not owned filter, the choices (a click chooses one, a click
            // beside them drops the choice) and the buy button.
            var window = Win<ScreenGUIDecoration>("Decoration", screen.gameObject, active: false);
            Set(window, new
            {
                btnBuy = Win<TMPButton>("Buy", window.gameObject),
                tabs = modules.Select((m, i) => (RectTransform)Button("Tab" + m.type, window.gameObject, () => window.ShowTabAction(i)).transform).ToList(),
                tooltipReceiver = Win<TooltipAgent>("Tooltip", window.gameObject),
            });
            Control<UnityEngine.UI.Button>(window, "btnFilterOwned").onClick.AddListener(window.SwitchFilterAction);
            Control<UnityEngine.UI.Button>(window, "btnFilterNotOwned").onClick.AddListener(window.SwitchFilterAction);
            Button("Deselect", window.gameObject, window.DeselectButtonAction);
            var choice = (ScreenGUIButtonOfDecorationChoice)FindField(typeof(ScreenGUIDecoration), "prefabDecoBtn").GetValue(window);
            Set(choice, new { textButton = Win<TextButton>("TextButton", choice.gameObject), tooltip = UI<TooltipTrigger>("Tooltip", choice.gameObject) });
            UnityEditor.Events.UnityEventTools.AddPersistentListener(choice.GetComponentInChildren<TextButton>(true).onClick, choice.ClickAction);
            AddNotebookWindow(screen, window);
        }

        // A window of the notebook and its button in the side menu (a click on it shows the window).
        static ScreenGUISideButton AddNotebookWindow(ScreenGUI screen, ScreenGUIWindowBase window, bool sandbox = false)
        {
            ((List<ScreenGUIWindowBase>)FindField(typeof(ScreenGUI), "allWindows").GetValue(screen)).Add(window);
            var menu = (ScreenGUISideMenu)FindField(typeof(ScreenGUI), "sideMenu").GetValue(screen);
            var button = UI<ScreenGUISideButton>(window.name + "Button", menu.gameObject, new { targetWindow = window });
            Set(button, new { buttonHightlight = UI(window.name + "Highlight", button.gameObject) });
            button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(button.Click);
            ((List<ScreenGUISideButton>)FindField(typeof(ScreenGUISideMenu), sandbox ? "sandboxButtons" : "classicButtons").GetValue(menu)).Add(button);
            return button;
        }

        // ---- the box of stuff (R21) ----

        static void BuildBoxOfStuff(GameObject managers, GameObject kitchen, GameObject gui)
        {
            // The box the kitchen starts with (among the movables a skipped tutorial shows); the spawner brings a new
            // one at a day's end when the kitchen has none.
            var box = Obj("BoxOfStuff", kitchen.transform.Find("Movables").gameObject);
            box.transform.localPosition = new Vector3(1.5f, 0.9f, 1f);
            box.layer = LayerMask.NameToLayer("Clickable");
            Add<BoxCollider>(box, new { size = new Vector3(0.5f, 0.35f, 0.4f), center = new Vector3(0f, 0.175f, 0f) });
            Add<Rigidbody>(box, new { mass = 2f });
            var mesh = Obj("Mesh", box);
            mesh.transform.localPosition = new Vector3(0f, 0.175f, 0f);
            mesh.transform.localScale = new Vector3(0.5f, 0.35f, 0.4f);
            Add<MeshFilter>(mesh);
            Add<MovablePhysics>(box, new { renderers = new List<Renderer> { Add<MeshRenderer>(mesh) } });
            Add<BoxOfStuff>(box, new { id = 40, movableDestinations = new List<MovableDestination> { MovableDestination.Movables } });
            var spawner = managers.GetComponentInChildren<BoxOfStuffSpawner>(true);
            spawner.boxesPrefabs.Add(Add<BoxOfStuff>(Obj("BoxOfStuff", templates), new { id = 40 }).gameObject);

            // The shop window: four store tabs (products, spices, liquids, utensils), the plate styles (checkout
            // plates, category 2), the sort buttons and the rows.
            var window = gui.GetComponent<GUIKitchen>().boxOfStuff;
            var content = window.transform.Find("contentPanel").gameObject;
            Add<UnityEngine.UI.VerticalLayoutGroup>(content);
            var row = (GUIBoxOfStuffButton)FindField(typeof(GUIBoxOfStuff), "buttonTemplate").GetValue(window);
            Add<UnityEngine.UI.LayoutElement>(row.gameObject, new { minHeight = 80f });
            Set(row, new { price = Win<GUIPriceLabel>("Price", row.gameObject) });
            // A row's click chooses it: a listener set in the editor, so each row keeps it, pointed at that row.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(row.button.onClick, row.Click);
            // The arrows step through the tabs; a tab's header (its highlight on it) shows that tab.
            GUIBoxOfStuffTabContols Tabs(string name, GUIBoxOfStuffTabContols.TabsType mode, int count)
            {
                var tabs = Win<GUIBoxOfStuffTabContols>(name, window.gameObject, new { Mode = mode, window });
                tabs.leftButton.onClick.AddListener(tabs.SwitchLeft);
                tabs.rightButton.onClick.AddListener(tabs.SwitchRight);
                Set(tabs, new { tabHighlights = Enumerable.Range(0, count).Select(i => UI("Highlight", Button("Tab" + i, tabs.gameObject, () => tabs.React(i)).gameObject)).ToList() });
                return tabs;
            }
            // A sort button slides out under the pointer; its click sorts the rows by its mode.
            var ordering = Win<GUIBoxOfStuffOrderingControls>("Ordering", window.gameObject, new { window });
            Set(ordering, new
            {
                buttons = Enum.GetNames(typeof(GUIBoxOfStuff.SortMode)).Select((n, i) =>
                {
                    var sort = Win<SlidingOutButton>(n, ordering.gameObject);
                    sort.onClick.AddListener(() => ordering.React(i));
                    Trigger(sort.gameObject, EventTriggerType.PointerEnter, sort.OnPointerEnter);
                    Trigger(sort.gameObject, EventTriggerType.PointerExit, sort.OnPointerExit);
                    Trigger(sort.gameObject, EventTriggerType.PointerClick, sort.OnClick);
                    return sort;
                }).ToList(),
            });
            Set(window, new
            {
                storeTabs = Tabs("StoreTabs", GUIBoxOfStuffTabContols.TabsType.Store, 4),
                plateTabs = Tabs("PlateTabs", GUIBoxOfStuffTabContols.TabsType.Plates, 1),
                ordering,
            });
            ((UnityEngine.UI.Button)FindField(typeof(GUIBoxOfStuff), "buyButton").GetValue(window)).onClick.AddListener(window.BuyPressed);
        }

        // ---- repairs (R22): the companies the phone's repair screen scrolls through ----

        static void BuildRepairCompanies(GameObject managers, GameObject gui)
        {
            Set(managers.GetComponentInChildren<RepairCompanyList>(true), new
            {
                AvibleCompany = Resources.LoadAll<RepairCompany>("RepairCompanies").OrderBy(c => c.ID).ToList(),
            });
            // The chosen company's logo in the middle, its neighbours on either side.
            var screen = gui.GetComponent<GUIKitchen>().repairMode;
            Set(screen, new { ShowedCompany = Enumerable.Range(0, 3).Select(i => UI<UnityEngine.UI.RawImage>("Company" + i, screen.gameObject)).ToList() });
        }

        // ---- reviews (R25): the notebook's social page with the guests' and the critics' scores ----

        static void BuildReviews(ScreenGUI screen)
        {
            var social = Deep<ScreenGUISocial>("Social", screen.gameObject, active: false);
            var critics = Control<ScreenGUISocialScore>(social.GetComponentInChildren<ScreenGUIMetacritic>(true), "criticScore");
            foreach (var score in social.GetComponentsInChildren<ScreenGUISocialScore>(true))
                Set(score, new
                {
                    bgSprites = Sprites("score_bg", 3),
                    fillSprites = Sprites("score_fill", 3),
                    greyBgSprite = Resources.Load<Sprite>("UI/score_bg_grey"),
                    // A click on a bar lists the reviews of that many stars, the guests' or the critics'.
                    scoreBars = Enumerable.Range(1, 5).Select(stars =>
                    {
                        var bar = Deep<ScreenGUIScoreBar>("Bar" + stars, score.gameObject);
                        var filter = Add<ScreenGUIScoreBarButtonParams>(bar.gameObject, new { stars, critics = score == critics });
                        Add<UnityEngine.UI.Button>(bar.gameObject).onClick.AddListener(() => social.ShowWithStars(filter));
                        return bar;
                    }).ToArray(),
                });
            // The critics' reviews, the positive or the negative ones; the chosen button's label is shown black and bold.
            var filters = new[] { Button("Positive", social.gameObject, social.ShowPositive), Button("Negative", social.gameObject, social.ShowNegative) };
            foreach (var filter in filters)
            {
                UI<AutoLocalizedText>("Text", filter.gameObject, new { stringID = "ui_" + filter.name.ToLower() });
                filter.onClick.AddListener(() => social.SelectButton(filter.gameObject));
            }
            Set(social, new { reviewsSelectionButtons = filters.Select(b => b.gameObject).ToArray() });
            AddNotebookWindow(screen, social);
        }

        // ---- sandbox (R27): the notebook's list of every recipe, each startable at will ----

        static void BuildSandbox(ScreenGUI screen)
        {
            var sandbox = UI<ScreenGUISandbox>("Sandbox", screen.gameObject, active: false);
            var list = Deep<ScreenGUISandboxRecipeStarter>("List", sandbox.gameObject, new { windowManager = sandbox });
            // A recipe tile's start button orders its recipe (the tile's own, in each copy of the tile).
            var tile = (SandboxRecipeButton)FindField(typeof(ScreenGUISandboxRecipeStarter), "prefabRecipeButton").GetValue(list);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Control<UnityEngine.UI.Button>(tile, "btnStartRecipe").onClick, tile.StartRecipe);
            var details = UI<ScreenGUISandboxDetailsView>("Details", sandbox.gameObject, new { windowManager = sandbox });
            var info = RecipeInfo("RecipeInfo", details.gameObject, new { IsTV = false });
            Set(details, new { recipeInfo = info, btnBack = Deep<SelectedDeselectedSpriteSwitcher>("Back", details.gameObject) });
            Wire(details);
            Set(sandbox, new { listView = list, detailsView = details });
            var button = AddNotebookWindow(screen, sandbox, sandbox: true);
            var menu = (ScreenGUISideMenu)FindField(typeof(ScreenGUI), "sideMenu").GetValue(screen);
            if (FindField(typeof(ScreenGUISideMenu), "sandboxDefaultBtn").GetValue(menu) == null)
                Set(menu, new { sandboxDefaultBtn = button });
        }

        // ---- bankruptcy (R23) and the end of the game (R24) ----

        static void BuildEndScreens(GameObject gui)
        {
            var bankrupt = Win<BankruptAnimation>("Bankrupt", gui);
            Add<UnityEngine.UI.Image>(bankrupt.bg.gameObject);

            var end = Deep<GameEndAnimation>("GameEnd", gui, new { blockInput = true }, active: false);
            Set(end, new
            {
                // Five stars punched in turn, the summary's text lines.
                stars = Enumerable.Range(0, 5).Select(i =>
                {
                    var star = UI("Star" + i, end.gameObject);
                    return new GameEndAnimation.EndGameStar
                    {
                        star = star.transform,
                        normal = UI<UnityEngine.UI.Image>("Normal", star),
                        highlight = UI<UnityEngine.UI.Image>("Highlight", star),
                        blur = UI<UnityEngine.UI.Image>("Blur", star),
                    };
                }).ToList(),
                lines = Enumerable.Range(0, 5).Select(i => Add<CanvasGroup>(UI("Line" + i, end.gameObject))).ToList(),
            });
            Button("Continue", end.buttons.gameObject, end.ContinueGame);
            Button("BackToMenu", end.buttons.gameObject, end.BackToMenu);
        }

        // ---- the cook school (R28): its lessons, each a row of tasks set up and finished in turn ----

        static void BuildCookSchool(GameObject managers, GameObject kitchen)
        {
            var school = Add<CookSchoolManager>(Obj("CookSchool", kitchen), new { ShowClassesWithID = new[] { 1, 100 } });
            // Every lesson counts towards the achievement for finishing them all.
            Set(managers.GetComponentInChildren<AchievementsManager>(true), new { cookSchoolIds = new List<int> { 1, 100 } });

            // Lesson 1 (a tutorial): the box of stuff is brought in; buy a tomato, then put it down.
            var lesson = Lesson(school, 1);
            var buy = LessonTask(lesson, "BuyTomato");
            var box = Add<CSTSCreateObject>(Obj("BoxOfStuff", buy), new { type = AssetBundleType.DUMMY, assetId = 40 });
            box.transform.position = new Vector3(1.5f, 0.9f, 1f);
            Add<CSTSGrantResources>(buy, new { SetOrAddMoney = true, money = 100 });
            Add<CSTFCHoldObject>(buy, new { objectType = ObjectType.ProductPart, idsToTrue = new[] { 100 } });
            Add<CSTFCEmptyHands>(LessonTask(lesson, "PutItDown"));

            // Lesson 100 (a sandbox challenge): sliced tomato, ordered again and again until served with 6 of 10 stars;
            // its task sets a checkout plate out on the side table (a sandbox keeps the kitchen's own movables hidden).
            lesson = Lesson(school, 100);
            Add<CookSchoolChallengeDish>(lesson, new { dishId = 1, minimumStars = 6, timeLimit = 180f });
            Add<CookSchoolStartRecipeInLoopUnlessItHasStars>(lesson, new { recipeId = 1, minimumStars = 6 });
            var serve = LessonTask(lesson, "ServeSlicedTomato");
            var plateSpot = Obj("PlateSpot", serve);
            plateSpot.transform.position = new Vector3(-1.6f, 0.9f, 0.1f);
            Add<CSTSCreateContainer>(serve, new { idToCreate = 201, spawn = plateSpot.transform });
            Add<CSTFCRecipeFinishedWithMinStars>(serve, new { recipeId = 1, minimumStars = 6 });
        }

        static GameObject Lesson(CookSchoolManager school, int id)
        {
            var lesson = Obj("Lesson" + id, school.gameObject);
            lesson.SetActive(false);
            Add<CookSchoolClass>(lesson, new { id });
            return lesson;
        }

        static GameObject LessonTask(GameObject lesson, string name)
        {
            var task = Obj(name, lesson);
            Add<CookSchoolTask>(task);
            return task;
        }

        // ---- the first-play tutorial (R29): its quest steps and the panel that lists them ----

        static void BuildTutorial(GameObject kitchen, GameObject gui)
        {
            // One phase: the box of stuff is brought in and a tomato bought from it, then put down.
            var tutorial = kitchen.GetComponentInChildren<FirstPlayTutorial>(true);
            var phase = Add<CS.Quests.QuestPhase>(Obj("Phase1", tutorial.gameObject), new { ID = 1, PhaseDescriptionID = "tutorial_phase_1" });
            phase.gameObject.SetActive(false);
            var buy = QuestStep(phase, "BuyTomato", "tutorial_step_buy");
            var putDown = QuestStep(phase, "PutItDown", "tutorial_step_putdown");
            Set(buy, new { nextSteps = new List<CS.Quests.QuestStep> { putDown } });
            Add<CS.Quests.CSQCEmptyHands>(putDown.gameObject);
            var box = Add<CSTSCreateObject>(Obj("BoxOfStuff", buy.gameObject), new { type = AssetBundleType.DUMMY, assetId = 40 });
            box.transform.position = new Vector3(1.5f, 0.9f, 1f);
            Add<CS.Quests.CSQCBuyItems>(buy.gameObject, new
            {
                itemsToBuy = new List<CS.Quests.ShopItemDescription>
                {
                    new CS.Quests.ShopItemDescription { Type = QIBuyTarget.Product, AcceptableIds = new List<int> { 100 }, Quantity = 1 },
                },
            });

            // Then the fame intro: earn the first fame points, then enough for the first star.
            var nodes = new[] { 0, 99 }.Select((fame, id) =>
            {
                var node = Obj("FameNode" + id, tutorial.fameTutorial.gameObject);
                node.SetActive(false);
                return Add<CS.Quests.QuestNode>(node, new
                {
                    ID = id,
                    textIDs = new[] { "quest_fame_" + id },
                    targetID = (fame + 1).ToString(),
                    successConditions = new List<CS.Quests.CSQuestCondition> { Add<CS.Quests.CSQCHasFame>(node, new { targetFame = fame }) },
                });
            }).ToList();
            Set(nodes[0], new { questOnSuccess = nodes[1] });
            Set(tutorial.fameTutorial, new { questNodes = nodes, PhaseDescriptionID = "tutorial_fame", QuestNodesDescriptionID = "tutorial_fame_nodes" });

            // The quests panel: a row per step, a line per quest, each kind of line its own template.
            var panel = gui.GetComponentInChildren<CS.Quests.QuestsPanel>(true);
            var stepItem = Win<CS.Quests.QuestStepItem>("QuestStepItem", templates);
            Set(stepItem, new { tmpDescription = Deep<TMPPack>("Description", stepItem.gameObject), fadeDuration = 0.3f });
            Set(panel, new
            {
                fadeSpeed = 2f,
                resetSpeed = 2f,
                animationDuration = 0.3f,
                minScale = new Vector2(0.8f, 0.8f),
                maxScale = Vector2.one,
                minAlpha = 0.5f,
                maxAlpha = 1f,
                questStepPrefab = stepItem,
                standardPrefab = Deep<CS.Quests.QIStandard>("QIStandard", templates),
                buyItemsPrefab = Deep<CS.Quests.QIBuyItems>("QIBuyItems", templates),
                repairStandsPrefab = Deep<CS.Quests.QIRepairStands>("QIRepairStands", templates),
                pickItemPrefab = Deep<CS.Quests.QIPickItem>("QIPickItem", templates),
                goToPrefab = Deep<CS.Quests.QIGoTo>("QIGoTo", templates),
                moveToPrefab = Deep<CS.Quests.QIMoveItemToArea>("QIMoveItemToArea", templates),
                emptyHandsPrefab = Deep<CS.Quests.QIEmptyHands>("QIEmptyHands", templates),
                seasonPrefab = Deep<CS.Quests.QISeasonWithSpices>("QISeasonWithSpices", templates),
                pourPrefab = Deep<CS.Quests.QIPouring>("QIPouring", templates),
                productContainerPrefab = Deep<CS.Quests.QIProductInContainer>("QIProductInContainer", templates),
            });
        }

        static CS.Quests.QuestStep QuestStep(CS.Quests.QuestPhase phase, string name, string description)
            => Add<CS.Quests.QuestStep>(Obj(name, phase.gameObject), new { descriptionID = description });
    }
}
