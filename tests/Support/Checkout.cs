// The restaurant tests' cook at the pass: waits for orders, has a plate with the order's products made by the
// game's own classes (the kitchen work itself is the kitchen tests'), carries it to the checkout and serves it
// through the tablet and the final window, as a player clicks them.
using System.Linq;
using Example;
using UnityEngine;

namespace Game.Tests
{
    public static class Checkout
    {
        /// <summary>Plays until an order (of the recipe, if given) is running, the game's time sped up tenfold
        /// meanwhile; returns it.</summary>
        public static Recipe WaitForOrder(int recipe = -1)
        {
            Accelerate(10f);
            GameStart.StepUntil(() => RecipesManager.Me.currentRecipes.Any(r => recipe < 0 || r.ID == recipe), 120f, "an order", 0.1f);
            Accelerate(1f);
            return RecipesManager.Me.currentRecipes.First(r => recipe < 0 || r.ID == recipe);
        }

        /// <summary>The game's time acceleration: game seconds (orders, the day's clock) per real second.</summary>
        public static void Accelerate(float factor) => StandsManager.Me.simTickTimeMod = factor;

        /// <summary>The kitchen's checkout plate on the side table (once served, a new one bought from the stack of
        /// plates on the pass) with one part of each product the order's components ask for (or of the given
        /// products), picked up by the player.</summary>
        public static Container PlateInHand(Recipe order, params int[] products)
        {
            var plate = GameStart.CheckoutPlate;
            // Outside a career the kitchen's own plate stays hidden: the one a cook-school lesson set out, if any.
            if (plate != null && !plate.gameObject.activeInHierarchy)
                plate = Object.FindObjectsOfType<Container>().FirstOrDefault(c => c.id == 201);
            if (plate == null)
            {
                // The plate window of the stack: the plate's row (still chosen from the last plate bought, if any),
                // then the buy button; the plate lands in the hand.
                Hands.ClickOn(GameStart.PlateStack);
                var window = GUIKitchen.Me.boxOfStuff;
                if (window.CurrentSelectedButton == null || window.CurrentSelectedButton.LabelID != "container_201")
                    GameTest.Click(window.GetComponentsInChildren<GUIBoxOfStuffButton>().First(b => b.LabelID == "container_201").button);
                GameTest.Click(window.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == "buyButton"));
                Hands.WaitForMoves();
                plate = (Container)Hands.Held;
            }
            else
                Hands.ClickOn(plate);
            if (products.Length == 0)
                products = order.dishComponents.Select(c => c.qualityRequirements[0].productID).ToArray();
            foreach (int id in products)
                ProductsManager.Me.CreateProduct(id, plate.MainSpawnPoint, false);
            Hands.WaitUntil(() => plate.parts.Count == products.Length, 10f, "the parts on the plate");
            Hands.WaitForMoves();
            return plate;
        }

        /// <summary>A dish of the recipe as the checkout scores it: a new order of the recipe whose plate (the
        /// kitchen's checkout plate, left on the side table) holds one part of each given product, the parts
        /// assigned to the order's components.</summary>
        public static Recipe Dish(int recipe, params int[] products)
        {
            var plate = GameStart.CheckoutPlate;
            foreach (int id in products)
            {
                ProductsManager.Me.UnlockProduct(id);
                ProductsManager.Me.CreateProduct(id, plate.MainSpawnPoint, false);
            }
            Hands.WaitUntil(() => plate.parts.Count == products.Length, 10f, "the parts on the plate");
            var dish = RecipesManager.Me.GetRecipeTemplate(recipe).GetInstance();
            dish.finalContainer = plate;
            CheckoutStand.Me.PrepareDishToCheckout(dish);
            return dish;
        }

        /// <summary>Puts the held plate on the pass, chooses the order on the tablet and waits for the final
        /// window; returns the dish's history.</summary>
        public static RecipeHistory Serve(Recipe order)
        {
            PutOnPass();
            Choose(order);
            var window = GUIKitchen.Me.finalWindow;
            Hands.WaitUntil(() => window.IsActive && window.FullyVisible, 20f, "the final window");
            return PlayerStats.Me.recipesHistory.Last();
        }

        /// <summary>Puts the held plate on the pass; returns when the tablet is in the player's hands.</summary>
        public static void PutOnPass()
        {
            Hands.ClickOn(CheckoutStand.Me.SpawnPoint);
            Hands.WaitUntil(() => CheckoutStand.Me.isActive && !CheckoutStand.Me.LockedAction, 10f, "the tablet");
        }

        /// <summary>Clicks the order's row in the tablet's order list (opening the list with the main screen's orders
        /// button first).</summary>
        public static void Choose(Recipe order)
        {
            var tablet = CheckoutStand.Me.Tablet.GUI;
            if (tablet.CurrentMode != TabletGUI.Mode.Recipes && tablet.CurrentMode != TabletGUI.Mode.DishAnalyzer)
                GameTest.Click(tablet.mainScreen.GetComponentsInChildren<UnityEngine.UI.Button>().Single(b => b.name == "Orders"));
            GameTest.Click(tablet.recipeChoice.GetComponentsInChildren<TabletGUIRecipeChoiceButton>()[RecipesManager.Me.currentRecipes.IndexOf(order)]);
        }

        /// <summary>Clicks the final window's Accept: the earnings are kept.</summary>
        public static void Accept() => GameTest.Click(GUIKitchen.Me.finalWindow.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == "Accept"));
    }
}
