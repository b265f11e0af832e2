// The restaurant's side of the kitchen scene: the checkout's pass (where a plate is set down to be served) and
// its dumbwaiter path, the TV with the running orders and the once-a-day perks' buttons, the final window's
// buttons, the result windows' mistakes panels, the day's end recipe offer, and the notebook's recipe shop and
// management pages (finance, fame, restaurant info, dish sets), as the kitchen scene holds them.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class GameStart
    {
        static void BuildRestaurant(GameObject managers, GameObject kitchen, GameObject gui)
        {
            BuildTv(kitchen);
            BuildNotebookPages(kitchen);
            // The final window's buttons: keep the earnings, or (with the Refund perk) refund the dish.
            var final = gui.GetComponent<GUIKitchen>().finalWindow;
            var refund = (Button)FindField(typeof(GUIFinalWindow), "refundButton").GetValue(final);
            refund.onClick.AddListener(final.RefundDish);
            UI<Button>("Accept", final.gameObject).onClick.AddListener(final.Accept);
            Mistakes(final);
            // The dish analyzer's buttons: serve the analyzed dish, or leave it for the tablet's main screen.
            var analyzer = gui.GetComponent<GUIKitchen>().dishAnalyzerWindow;
            Control<Button>(analyzer, "okButton").onClick.AddListener(analyzer.ServeAnalyzed);
            Control<Button>(analyzer, "guestSuggestionButton").onClick.AddListener(analyzer.CloseSelfAndBackTablet);
            Mistakes(analyzer);

            // The day's end offer of recipes to buy: a row per recipe (as the recipe shop's) with its buy button.
            var unlock = gui.GetComponent<GUIKitchen>().unlockRecipeAtEndDay;
            Set(unlock, new { RecipesInfo = RecipeInfo("RecipesInfo", unlock.gameObject, active: false) });
            DeepWire(unlock, 0);
            DeepWire(unlock.ButtonTemplate, 1);
            RecipeRowClicks(unlock.ButtonTemplate);
        }

        // A recipe's panel (on the TV, in the notebook, in the day's end offer, in the sandbox) with its ingredients.
        static TVUIRecipeInfo RecipeInfo(string name, GameObject parent, object fields = null, bool active = true)
        {
            var info = Win<TVUIRecipeInfo>(name, parent, fields, active);
            Set(info, new { ingredientsInfo = Deep<TVUIRecipeIngredientsInfo>("Ingredients", info.gameObject) });
            return info;
        }

        // A recipe row (a template the lists copy): a click on it shows its recipe, a click on its upgrade info shows the
        // upgrade's; editor-set listeners, so each copy keeps them, pointed at that copy.
        static void RecipeRowClicks(ScreenGUIRecipeButton row)
        {
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Add<Button>(row.gameObject).onClick, row.Click);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(UI<Button>("UpgradeInfo", row.gameObject).onClick, row.ClickUpgradeInfo);
        }

        // The mistakes panel of a dish's result window (it hides itself and its holder until shown): the worst
        // component's name and three product cells per row (taste, technique, temperature).
        static void Mistakes(Component window)
        {
            var mistakes = UI<GUIMistakes>("Panel", UI("Mistakes", window.gameObject));
            GUIMistakeElement[] Cells(string row) => Enumerable.Range(0, 3).Select(i => Win<GUIMistakeElement>(row + i, mistakes.gameObject)).ToArray();
            Set(mistakes, new { TasteImages = Cells("Taste"), TechnicalImages = Cells("Technical"), TemperatureImages = Cells("Temperature") });
            Wire(mistakes);
            Set(window, new { mistakesUI = mistakes });
        }

        /// <summary>The notebook's recipe shop: the page, its side button and the tabs of its two lists.</summary>
        public static ScreenGUIRecipes RecipesPage;
        public static ScreenGUISideButton RecipesPageButton;
        public static Button RecipesNotOwnedTab, RecipesOwnedTab;
        /// <summary>The notebook's management pages and their side buttons.</summary>
        public static ScreenGUISideButton FinancePageButton, FamePageButton, RestaurantInfoPageButton, DishesPageButton;

        static void BuildNotebookPages(GameObject kitchen)
        {
            var screen = kitchen.GetComponentInChildren<ScreenGUI>(true);
            var book = screen.gameObject;

            // The recipe shop: the list of recipes not owned yet (to buy) or owned (to upgrade), one row per recipe
            // with its buy or upgrade button, and the details page.
            RecipesPage = UI<ScreenGUIRecipes>("Recipes", book, active: false);
            var list = UI<ScreenGUIRecipesList>("List", RecipesPage.gameObject, new { parent = RecipesPage });
            var grid = UI("Grid", list.gameObject);
            Add<ContentSizeFitter>(grid);
            Set(list, new { buttonGrid = grid.transform });
            DeepWire(list, 1);
            RecipeRowClicks((ScreenGUIRecipeButton)FindField(typeof(ScreenGUIRecipesList), "buttonTemplate").GetValue(list));
            RecipesNotOwnedTab = Add<Button>(((Component)FindField(typeof(ScreenGUIRecipesList), "notOwnedButtonSwitcher").GetValue(list)).gameObject);
            RecipesNotOwnedTab.onClick.AddListener(() => list.ShowRecipes(true));
            RecipesOwnedTab = Add<Button>(((Component)FindField(typeof(ScreenGUIRecipesList), "ownedButtonSwitcher").GetValue(list)).gameObject);
            RecipesOwnedTab.onClick.AddListener(() => list.ShowRecipes(false));
            var details = UI<ScreenGUIRecipeInfoWrapper>("Details", RecipesPage.gameObject, new { recipeList = list }, active: false);
            Set(details, new { recipeInfo = RecipeInfo("RecipeInfo", details.gameObject, new { IsTV = false }) });
            DeepWire(details, 1);
            Set(RecipesPage, new { list, recipeInfo = details });
            Wire(RecipesPage);
            RecipesPageButton = AddNotebookWindow(screen, RecipesPage);

            // The management pages: the finance page with the balance graph, the fame graph, the restaurant's
            // figures, and the dish sets (a plate and a bowl shown on a preview stand by its own camera).
            var finance = UI<ScreenGUIFinance>("Finance", book, active: false);
            var balance = UI<ScreenGUIBalansPanel>("Balance", finance.gameObject);
            // A plain text: the panel writes it as it is switched on, before its children wake.
            Set(balance, new { currentBalanceText = UI<Text>("CurrentBalance", balance.gameObject) });
            DeepWire(balance, 0);
            // The graph's spans: the last week, month or all days.
            Control<Button>(balance, "btnWeek").onClick.AddListener(balance.ShowWeek);
            Control<Button>(balance, "btnMonth").onClick.AddListener(balance.ShowMonth);
            Control<Button>(balance, "btnAll").onClick.AddListener(balance.ShowAll);
            Set(finance, new { tabs = new[] { UI<SelectedDeselectedSpriteSwitcher>("BalanceTab", finance.gameObject) }, panels = new[] { balance.gameObject } });
            FinancePageButton = AddNotebookWindow(screen, finance);
            var fame = Deep<ScreenGUIFame>("Fame", book, active: false);
            Button("Week", fame.gameObject, fame.ShowWeek);
            Button("Month", fame.gameObject, fame.ShowMonth);
            FamePageButton = AddNotebookWindow(screen, fame);
            var info = Win<ScreenGUIRestaurantInfo>("RestaurantInfo", book, active: false);
            RestaurantInfoPageButton = AddNotebookWindow(screen, info);
            var menu = (ScreenGUISideMenu)FindField(typeof(ScreenGUI), "sideMenu").GetValue(screen);
            if (FindField(typeof(ScreenGUISideMenu), "classicDefaultBtn").GetValue(menu) == null)
                Set(menu, new { classicDefaultBtn = RestaurantInfoPageButton });

            var stage = Obj("DishPreview", kitchen);
            stage.transform.localPosition = new Vector3(0f, -20f, 0f);
            var camera = Obj("Camera", stage);
            camera.transform.localPosition = new Vector3(0f, 0.4f, -0.4f);
            camera.transform.localRotation = Quaternion.Euler(45f, 0f, 0f);
            Add<Camera>(camera);
            camera.SetActive(false);
            var dishes = Win<ScreenGUIDishes>("Dishes", book, new { cameraForPreview = camera.GetComponent<Camera>() }, active: false);
            Button("Next", dishes.gameObject, dishes.Next);
            Button("Prev", dishes.gameObject, dishes.Prev);
            DishesPageButton = AddNotebookWindow(screen, dishes);
            // The dish sets, made with the kitchen (their preview stand is the kitchen's): plate 51, then bowl 52.
            if (AssetBundleManager.Me != null && AssetBundleManager.Me.BundlesLoaded)
            {
                var place = Add<SpawnPoint>(Obj("Place", stage));
                place.movableDestinations.Add(MovableDestination.Any);
                // A root of its own: the manager keeps its root across scenes.
                var sets = Obj("DishesSetMenager");
                Add<DishesSetMenager>(sets, new { plateSpawnPoint = place, lastIDPlate = 51, stepInInt = 1 });
                sets.SetActive(true);
            }
        }

        /// <summary>The TV over the pass: its order list (and perk buttons).</summary>
        public static TVUIOrdersChoice TvOrders;

        // The TV over the pass: the running orders in groups of three (each order an icon the player clicks) and
        // the buttons of the reroll, reset-time and time-enhancer perks.
        static void BuildTv(GameObject kitchen)
        {
            var tv = Obj("TV", kitchen);
            tv.transform.localPosition = new Vector3(-1.6f, 2f, 2.2f);
            var screen = UI("Screen", tv);
            Add<Canvas>(screen);
            var grid = UI("Grid", screen);
            Add<ContentSizeFitter>(grid);
            var ui = UI<TVUI>("TVUI", screen);
            TvOrders = Win<TVUIOrdersChoice>("Orders", screen, new { _tv = ui, gridParent = grid.transform });
            // The recipe of an order clicked on the grid, with the way back to the grid; the button that skips to the day's
            // next phase (shown while nothing is ordered out of the serve).
            var info = RecipeInfo("RecipeInfo", screen, new { _tv = ui, spritesToUse = Sprites("ribbon", 4) }, active: false);
            Button("Back", info.gameObject, info.Back);
            var skip = Button("SkipTime", screen, ui.SkipTime);
            skip.gameObject.SetActive(false);
            Set(ui, new { ordersChoice = TvOrders, recipeInfo = info, skipTimeButton = skip.gameObject });

            var icon = (TVUIOrderIcon)FindField(typeof(TVUIOrdersChoice), "templateOfIcon").GetValue(TvOrders);
            var clock = UI("Clock", icon.gameObject, active: false);
            icon.anim = Add<TVUIPerkTimeAnimation>(clock, new { minutes = UI("Minutes", clock), seconds = UI("Seconds", clock) });
            icon.contentMover = UI<GUIContentMover>("Content", icon.gameObject);
            var group = (TVUIOrdersGroup)FindField(typeof(TVUIOrdersChoice), "templateOfGroup").GetValue(TvOrders);
            var icons = (Transform)FindField(typeof(TVUIOrdersGroup), "gridParent").GetValue(group);
            Add<GridLayoutGroup>(icons.gameObject);
            Add<ContentSizeFitter>(icons.gameObject);
        }

        /// <summary>The stack of checkout plates on the pass.</summary>
        public static CheckoutPlateSpawner PlateStack;

        // The pass: a counter beyond the side table, left of the work counter, whose top (y 0.9) is the spot the
        // player clicks with a plate in hand; the plate lands on its place there and the dumbwaiter takes it away.
        static void BuildCheckoutPass(GameObject stand, CheckoutSpawnPoint pass)
        {
            stand.transform.localPosition = new Vector3(-1.6f, 0f, 1.8f);
            stand.layer = LayerMask.NameToLayer("Clickable");
            Set(stand.GetComponent<BoxCollider>(), new { size = new Vector3(0.8f, 0.88f, 0.8f), center = new Vector3(0f, 0.44f, 0f) });
            pass.gameObject.layer = stand.layer;
            pass.transform.localPosition = new Vector3(0f, 0.9f, 0f);
            Set(pass.GetComponent<BoxCollider>(), new { isTrigger = false, size = new Vector3(0.5f, 0.02f, 0.5f), center = new Vector3(0f, -0.01f, 0f) });
            var place = Add<SpawnPoint>(Obj("PlatePlace", pass.gameObject));
            place.movableDestinations.Add(MovableDestination.Any);
            pass.spawnPoints.Add(place);
            pass.movableDestinations.Add(MovableDestination.Any);
            // The stack of plates in the pass's corner by the dumbwaiter: a click opens the plate window to buy a new one.
            PlateStack = Add<CheckoutPlateSpawner>(Box("PlateStack", stand, new Vector3(0.32f, 0.88f, 0.32f), new Vector3(0.14f, 0.12f, 0.14f)));
        }

        // The dumbwaiter: the plate goes from the pass through the open door and up the shaft (the checkout opens
        // the door when an order is chosen and closes it when the plate has gone).
        static TransportPath DumbwaiterPath(GameObject stand)
        {
            var path = new TransportPath();
            var door = Obj("DumbwaiterDoor", stand);
            door.transform.localPosition = new Vector3(0f, 0.95f, 0.3f);
            var shaft = Obj("DumbwaiterShaft", stand);
            shaft.transform.localPosition = new Vector3(0f, 2f, 0.3f);
            path.steps.Add(new TransportStep { point = door.transform, time = 0.5f });
            path.steps.Add(new TransportStep { point = shaft.transform, time = 1f });
            return path;
        }
    }
}
