using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CookSchoolTests : GameTest
    {
        [Fact]
        public void TheShoppingLessonEndsOnceTheTomatoIsBoughtAndPutDown()
        {
            // The main menu's cook school: the lesson picker's "Shopping", opened.
            Click("CookSchool");
            Click(MainMenu.Me.GetComponentsInChildren<GUICookSchoolChoiceElement>().First(e => e.LessonId == 1));
            Hands.Step(6);
            Click("openButton");
            GameStart.StepUntil(() => CookSchoolManager.Active && GameManager.DuringGame, 30f, "the lesson");
            Hands.Wait(1f);
            var lesson = CookSchoolManager.Me.CurrentClass;
            Assert.Equal("BuyTomato", lesson.CurrentTask.name);
            Assert.Equal(100f, PlayerStats.Me.Cash);

            // Its first task brought the box of stuff in: a tomato is bought from it, then put down on the counter.
            Hands.ClickOn(Object.FindObjectOfType<BoxOfStuff>());
            Click(GUIKitchen.Me.boxOfStuff.GetComponentsInChildren<GUIBoxOfStuffButton>().First(b => b.LabelID == "product_100").button);
            Hands.Click(Hands.AltClick);
            Hands.WaitForMoves();
            Hands.WaitUntil(() => lesson.CurrentTask.name == "PutItDown", 5f, "the next task");
            Hands.ClickOn(GameStart.Counter);
            Hands.WaitUntil(() => lesson.Finished, 5f, "the lesson's end");

            Assert.Equal(1, PlayerPrefs.GetInt("DoneCookSchool_1"));
            // Back to the menu after a moment.
            GameStart.StepUntil(() => !GameManager.DuringGame, 30f, "the menu");
            Assert.False(CookSchoolManager.Active);
        }

        [Fact]
        public void TheSlicedTomatoChallengeIsOrderedAgainUntilServedWithSixStars()
        {
            // The cook school's picker: the challenge's row chosen, then chosen again to open it (a sandbox session).
            Click("CookSchool");
            var row = MainMenu.Me.GetComponentsInChildren<GUICookSchoolChoiceElement>().First(e => e.LessonId == 100);
            Click(row);
            Hands.Step(6);
            Click(row);
            GameStart.StepUntil(() => CookSchoolManager.Active && GameManager.DuringGame, 30f, "the challenge");
            var challenge = CookSchoolManager.Me.CurrentClass;
            Assert.True(SandboxManager.Me.IsSandBox);

            // A steak on the plate set out by the challenge: no stars, and the dish is ordered again.
            var order = Checkout.WaitForOrder(1);
            Checkout.PlateInHand(order, 120);
            Assert.Equal(0, Checkout.Serve(order).stars);
            Checkout.Accept();
            order = Checkout.WaitForOrder(1);
            Assert.False(challenge.Finished);

            // The tomato: six stars end the challenge, booked as done, and the picker comes back with its lessons.
            Checkout.PlateInHand(order);
            Assert.Equal(6, Checkout.Serve(order).stars);
            Checkout.Accept();
            Hands.WaitUntil(() => challenge.Finished, 5f, "the challenge's end");
            Assert.Equal(1, PlayerPrefs.GetInt("DoneCookSchool_100"));
            var picker = MainMenu.Me.GetComponentInChildren<GUICookSchoolChoice>(true);
            GameStart.StepUntil(() => !GameManager.DuringGame && picker.isActiveAndEnabled, 30f, "the cook school's menu");
            Assert.Equal(2, picker.GetComponentsInChildren<GUICookSchoolChoiceElement>().Length);
        }

        // A hold condition passes for the held object's kind and, when ids are listed, one of them.
        [Theory]
        [InlineData(ObjectType.ProductPart, new[] { 100 }, true)]
        [InlineData(ObjectType.ProductPart, new[] { 120 }, false)]
        [InlineData(ObjectType.ProductPart, new int[0], true)]
        [InlineData(ObjectType.Container, new int[0], false)]
        public void AHoldConditionChecksTheKindAndIdOfWhatIsHeld(ObjectType kind, int[] ids, bool passes)
        {
            Hands.StartInKitchen();
            ProductsManager.Me.CreateProduct(100, Player.Me.MainSpawnPoint, false);
            Hands.WaitForMoves();
            var condition = new GameObject("Condition").AddComponent<CSTFCHoldObject>();
            condition.objectType = kind;
            condition.idsToTrue = ids;

            Assert.Equal(passes, condition.Check());
        }

        // A lesson's setup element makes the kitchen's containers of its id unbreakable, and only those.
        [Fact]
        public void ASetupElementMakesOnlyTheContainersOfItsIdUnbreakable()
        {
            Hands.StartInKitchen();
            var breakable = Object.FindObjectsOfType<Container>().Where(c => c.PhysicsController.CanBreak).ToArray();
            int id = breakable.First().id;
            var element = new GameObject("Setup").AddComponent<CSTSSetContainerNotBreakable>();
            element.containerId = id;

            element.Apply();
            Assert.Contains(breakable, c => c.id != id);
            Assert.All(breakable, c => Assert.Equal(c.id != id, c.PhysicsController.CanBreak));
        }

        // A task ends when all its conditions pass at once, and stays ended.
        [Fact]
        public void ATaskEndsOnlyWhenAllItsConditionsPassAndStaysEnded()
        {
            Hands.StartInKitchen();
            var task = new GameObject("Task");
            var hold = task.AddComponent<CSTFCHoldObject>();
            hold.objectType = ObjectType.ProductPart;
            hold.idsToTrue = new[] { 100 };
            var time = task.AddComponent<CSTFCTime>();
            time.timeToTrue = 5f;
            var cookSchoolTask = task.AddComponent<CookSchoolTask>();

            Assert.False(cookSchoolTask.IsFinished());
            ProductsManager.Me.CreateProduct(100, Player.Me.MainSpawnPoint, false);
            Hands.WaitForMoves();
            Assert.False(cookSchoolTask.IsFinished());
            Hands.Wait(5f);
            Assert.True(cookSchoolTask.IsFinished());
            Hands.ClickOn(GameStart.Counter);
            Assert.True(cookSchoolTask.IsFinished());
        }
    }
}
