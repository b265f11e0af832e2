using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests.Kitchen
{
    // K26 and K27: the knife block and the whetstone, and a knife thrown at the dart board.
    public class KnifeTests : GameTest
    {
        public KnifeTests() => Hands.StartInKitchen();

        [Fact]
        public void TheKnifeIsStoredInTheBlockAndTakenBack()
        {
            var knife = GameStart.Knife;
            Hands.ClickOn(knife);

            Hands.ClickOn(GameStart.KnifeBlock);

            Assert.Null(Hands.Held);
            Assert.Same(GameStart.KnifeBlock, knife.Owner);
            Assert.Contains(knife.OwnerSpawnPoint, GameStart.KnifeBlock.spawnPoints);
            Assert.True(knife.PhysicsController.MoveRigidbody.isKinematic);
            Hands.ClickOn(knife);
            Assert.Same(knife, Hands.Held);
        }

        // The whetstone takes the knife on its stone (the stand it is registered with); taken back, the knife is
        // whole in the hand.
        [Fact]
        public void TheKnifeIsPutOnTheWhetstoneAndTakenBack()
        {
            var knife = GameStart.Knife;
            Hands.ClickOn(knife);

            Hands.ClickOn(GameStart.Whetstone.MainSpawnPoint);

            Assert.Null(Hands.Held);
            Assert.Same(GameStart.Whetstone, knife.Owner);
            Hands.ClickOn(knife);
            Hands.Step(2);
            Assert.True(knife != null);
            Assert.Same(knife, Hands.Held);
        }

        // Thrown from right in front of the board (the stand-in's physics carries no flight), the knife's tip
        // strikes the 20 field: the knife sticks and a started 501 game counts the points and the throw.
        [Fact]
        public void AKnifeThrownAtTheDartBoardScores()
        {
            Hands.ClickOn(GameStart.DartStart);
            Assert.Equal(DartsShield.GameStage.Started, DartsShield.Me.stage);
            var knife = GameStart.Knife;
            Hands.ClickOn(knife);
            var field = GameStart.DartField.GetComponent<Collider>().bounds;
            Hands.LookAt(field.center, Vector3.right, 0.6f);
            // The tip just touching the field's face, the blade still clear of it.
            Hands.MoveBy(new Vector3(field.max.x + 0.175f, field.center.y, field.center.z) - knife.transform.position);

            Hands.ThrowHeld();

            Assert.True(knife.PhysicsController.MoveRigidbody.isKinematic);
            Assert.Equal(481, DartsShield.Me.Points);
            Assert.Equal(29, DartsShield.Me.throws);
        }
    }
}
