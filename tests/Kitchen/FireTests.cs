using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests.Kitchen
{
    // The hazards corner: a cardboard box and a gas canister on the corner table, the gas stove beside it, a wooden
    // floor in front, sprinklers and lights overhead, the extinguisher on the wall.
    public class FireTests : GameTest
    {
        public FireTests()
        {
            Hands.StartInKitchen();
            Hands.FrameTime = 0.1f;
        }

        static T OnCornerTable<T>() where T : Component
            => Object.FindObjectsOfType<T>().First(c => ReferenceEquals(((IMovable)c.GetComponent(typeof(IMovable))).OwnerSpawnPoint, GameStart.CornerTable));

        // Lights the burner and puts the item on its flame.
        static void OnTheLitBurner(Component item)
        {
            Hands.ClickOn(GameStart.GasBurner.sw);
            Hands.LookAt(item, null, 1.3f);
            Hands.Click();
            Hands.WaitForMoves();
            Hands.ClickOn(GameStart.GasBurner);
        }

        // The oak floor (unlocked at experience level 2, bought for 2500 on the notebook's decoration page) laid in the
        // kitchen: a wooden floor that burns.
        static void LayTheOakFloor()
        {
            PlayerStats.Me.AddExperience(2000, PlayerStats.ExperienceType.Debug);
            PlayerStats.Me.SumUpLeveling();
            PlayerStats.Me.ChangeCash(2500, PlayerStats.CashType.PROFIT);
            NotebookTests.OpenAtTheDesk();
            Click(ScreenGUI.Me.GetComponentsInChildren<ScreenGUISideButton>().First(b => b.name == "DecorationButton"));
            var page = ScreenGUI.Me.GetComponentInChildren<ScreenGUIDecoration>();
            Click(DecorationTests.Control(page, "Tab" + KitchenSceneDecoration.DecorationType.FLOOR));
            Click(DecorationTests.Control(page, "btnFilterNotOwned"));
            Click(DecorationTests.Choice(page, 6).GetComponentInChildren<TextButton>());
            Click(page.GetComponentsInChildren<TMPButton>().First(b => b.name == "Buy"));
            Hands.WaitUntil(() => !ScreenGUI.Me.Locked, 10f, "the floor to be laid");
            // Back to the kitchen: a right click closes the notebook.
            Hands.Click(Hands.RightClick);
            Hands.WaitUntil(() => !ScreenGUI.Me.IsActive && Stand.LockedStand == Player.Me && !Player.Me.locking, 5f, "the notebook to close");
        }

        [Fact]
        public void BoxOnTheFlameCatchesFireThatSpreadsOverTheFloorTillSprinklersAndLightsReact()
        {
            LayTheOakFloor();
            var box = OnCornerTable<BurnPart>();
            OnTheLitBurner(box);

            int burningBoards = 0;
            GameStart.StepUntil(() => GameStart.Sprinklers.All(s => s.SprinklerActive), 40f, "the sprinklers", Hands.FrameTime,
                () => burningBoards = Mathf.Max(burningBoards, GameStart.Floorboards.Count(board => board.IsBurning)));

            Assert.True(box.IsBurning);
            // Board by board from the stove, till half the fires of the kitchen burn on the floor.
            Assert.Equal(3, burningBoards);
            Assert.False(GameStart.CornerLights.TurnedOn);
            // The floor is put out.
            Hands.Wait(1.5f);
            Assert.DoesNotContain(GameStart.Floorboards, board => board.IsBurning);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FireSpreadsToTheFloorOnlyWhenItsKindBurns(bool floorBurns)
        {
            // The kitchen starts with a stone floor.
            if (floorBurns)
                LayTheOakFloor();
            OnTheLitBurner(OnCornerTable<BurnPart>());
            var board = GameStart.Floorboards[0];

            Hands.WaitUntil(() => board.thermalAreaCheckers[0].Active, 20f, "the flames to reach the floor");
            Hands.Wait(2f);

            Assert.Equal(floorBurns, board.IsBurning);
        }

        [Fact]
        public void ExtinguisherPutsTheFireOut()
        {
            var box = OnCornerTable<BurnPart>();
            OnTheLitBurner(box);
            Hands.WaitUntil(() => box.IsBurning, 10f, "the box to catch fire");
            var extinguisher = (Extinguisher)GameStart.ExtinguisherHolder.spawn;
            Hands.LookAt(extinguisher, null, 1.3f);
            Hands.Click();
            Hands.WaitForMoves();

            // The pin out, then the nozzle aimed at the box (eye level) while the lever is held.
            Hands.Click(Hands.AltClick);
            Hands.LookAt(box.transform.position + Vector3.up * 0.15f, Vector3.back);
            Hands.Hold(Hands.LeftClick, 1f);
            Hands.Wait(3f);

            Assert.False(box.IsBurning);
            Assert.Same(extinguisher, Hands.Held);
        }

        [Fact]
        public void BurntBoxFallsApartIntoPieces()
        {
            var box = OnCornerTable<BurnPart>();
            var burner = GameStart.GasBurner.transform.position;
            OnTheLitBurner(box);

            Hands.WaitUntil(() => box == null, 60f, "the box to burn through");

            var pieces = StandsManager.Me.FracturedObjects.Select(o => o.GetComponent<FracturedDummyMovable>()).ToList();
            Assert.Equal(3, pieces.Count);
            Assert.All(pieces, piece => Assert.True(Vector3.Distance(burner, piece.transform.position) < 0.5f));
            // A piece is picked up and put down on the counter as any item is; another is thrown into the trash.
            Hands.ClickOn(pieces[0]);
            Assert.Same(pieces[0], Hands.Held);
            Hands.PutDownAt(GameStart.Counter.transform.position + new Vector3(0.6f, 0f, -0.2f));
            Assert.Same(GameStart.Counter, pieces[0].OwnerSpawnPoint);
            Hands.ClickOn(pieces[1]);
            Hands.ClickOn(GameStart.Trash);
            Hands.Wait(1f);
            Assert.True(pieces[1] == null);
            Assert.Null(Hands.Held);
        }

        [Fact]
        public void OverheatedGasCanisterExplodesAndBringsTheLampDown()
        {
            var canister = OnCornerTable<Explosive>();
            var heat = canister.GetComponent<MovablePhysics>();
            var lamp = GameStart.CornerLights.lightIntensityToChange[0].GetComponent<LightDestruction>();
            Hands.FrameTime = 0.25f;
            OnTheLitBurner(canister);

            Hands.WaitUntil(() => heat.temperature > 150f, 60f, "the canister to heat up");
            Assert.NotNull(canister);
            Hands.WaitUntil(() => canister == null, 30f, "the canister to explode");
            Hands.Wait(3f);

            Assert.Equal(0f, lamp.Condition);
            Assert.True(lamp.Broken);
        }
    }
}
