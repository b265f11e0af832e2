using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests.Kitchen
{
    public class TrashTests : GameTest
    {
        public TrashTests() => Hands.StartInKitchen();

        // The other plates broken and the money spent: the plate in the hand is the last one to serve on.
        static void LeaveOnlyThePlateAndNoMoney()
        {
            foreach (var plate in Object.FindObjectsOfType<Container>().Where(c => c.PhysicsController.CanBreak && c != GameStart.Plate))
                Object.Destroy(plate.gameObject);
            PlayerStats.Me.ForceSetCash(0f);
        }

        // A plate with a tomato on it taken to the trash: the tomato goes, the plate stays in the hand.
        [Fact]
        public void TheTrashEmptiesTheHeldPlate()
        {
            Hands.ClickOn(GameStart.Tomatoes);
            var tomato = (ProductPart)Hands.Held;
            Hands.ClickOn(GameStart.Plate);
            Hands.WaitUntil(() => GameStart.Plate.parts.Contains(tomato), 5f, "the tomato to lie in the plate");
            Hands.ClickOn(GameStart.Plate, new Vector3(0.1f, 0f, 0f));
            Assert.Same(GameStart.Plate, Hands.Held);
            LeaveOnlyThePlateAndNoMoney();

            Hands.ClickOn(GameStart.Trash);
            Hands.Wait(1f);

            Assert.True(tomato == null);
            Assert.Empty(GameStart.Plate.parts);
            Assert.Same(GameStart.Plate, Hands.Held);
            Assert.True(PlateCounter.Me.IsPossibleToTakePlate());
        }

        // The tongs' load goes into the trash, the tongs stay in the hand.
        [Fact]
        public void TheTrashTakesTheTongsLoad()
        {
            Hands.ClickOn(GameStart.Tomatoes);
            var tomato = (ProductPart)Hands.Held;
            Hands.PutDownAt(GameStart.Counter.transform.position + new Vector3(0.6f, 0f, -0.2f));
            Hands.ClickOn(GameStart.Fork);
            Hands.ClickOn(tomato);
            Hands.WaitUntil(() => GameStart.Fork.HoldsItem(), 5f, "the tongs to close");

            Hands.ClickOn(GameStart.Trash);
            Hands.Wait(1f);

            Assert.True(tomato == null);
            Assert.Same(GameStart.Fork, Hands.Held);
            Assert.False(GameStart.Fork.HoldsItem());
        }

        // What can be dumped goes into the trash and is gone; what cannot (an empty plate) stays in the hand.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OnlyWhatCanBeDumpedGoesIntoTheTrash(bool food)
        {
            if (food)
                Hands.ClickOn(GameStart.Tomatoes);
            else
            {
                LeaveOnlyThePlateAndNoMoney();
                Hands.ClickOn(GameStart.Plate);
            }
            var held = Hands.Held;

            Hands.ClickOn(GameStart.Trash);
            Hands.Wait(1f);

            Assert.Equal(food, held.Equals(null));
            Assert.Equal(food ? null : held, Hands.Held);
            Assert.True(PlateCounter.Me.IsPossibleToTakePlate());
        }
    }
}
