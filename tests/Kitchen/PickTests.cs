/*
 * Checks how the hand takes, puts down and throws objects in the kitchen, and the rule that food
 * too hot for the bare hand needs the heat-proof gloves perk. It also checks the hover window that
 * names the crate or part being looked at.
 */
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests.Kitchen
{
    public class PickTests : GameTest
    {
        public PickTests() => Hands.StartInKitchen();

        [Fact]
        public void PlateIsPickedPutDownAndThrown()
        {
            var plate = GameStart.Plate;
            Hands.ClickOn(plate);
            Assert.Same(plate, Hands.Held);

            // Putting the plate down gives it the counter as its spawn point. The x check relies
            // on the counter standing at x 0, so that the world x equals the 0.6 offset.
            Hands.PutDownAt(GameStart.Counter.transform.position + new Vector3(0.6f, 0f, -0.2f));
            Assert.Null(Hands.Held);
            Assert.Same(GameStart.Counter, plate.OwnerSpawnPoint);
            Assert.Equal(0.6f, plate.transform.position.x, 2);

            Hands.ClickOn(plate);
            Hands.ThrowHeld();
            Assert.Null(Hands.Held);
            Assert.True(plate.IsThrow);
            Assert.False(plate.PhysicsController.ThrowRigidbody.isKinematic);
            // The throw hands the plate to physics: the rigidbody is no longer kinematic and its
            // velocity points the way the camera faces.
            Assert.True(Vector3.Dot(plate.PhysicsController.ThrowRigidbody.velocity, Camera.main.transform.forward) > 0f);
        }

        // A part hot enough to burn the hand is not taken into the bare hand, but is with the heat-proof gloves.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void HotFoodNeedsTheHeatProofGloves(bool gloves)
        {
            Hands.ClickOn(GameStart.Tomatoes);
            var tomato = (ProductPart)Hands.Held;
            // The tomato is put down first so it can be clicked again from the counter once it is
            // hot.
            Hands.PutDownAt(GameStart.Counter.transform.position + new Vector3(0.6f, 0f, -0.2f));
            if (gloves)
                SkillSystem.GetPerk<HeatProofGloves>().Unlock();
            // As it comes off a hot plate.
            tomato.PhysicsController.temperature = 80f;

            Hands.ClickOn(tomato);

            // Without gloves the click leaves the hand empty. Either way, picking must not be left
            // locked afterwards.
            Assert.Equal(gloves ? tomato : null, Hands.Held);
            Assert.False(ActionsManager.Me.PickIsLocked);
        }
    
        // Looked at, the crate and a tomato taken from it show their hover info (the product, the part).
        [Fact]
        public void LookingAtFoodShowsItsHoverInfo()
        {
            // The true argument makes GetComponentInChildren search inactive children too, so the
            // component is found while the window is still hidden.
            var info = GUIKitchen.Me.hoverWindow.GetComponentInChildren<GUIHoverProduct>(true);
            int exceptions = 0;
            // Exceptions inside the hover UI are logged rather than thrown into the test, so they
            // are counted here and must total zero at the end.
            Application.logMessageReceived += (message, stack, type) => exceptions += type == LogType.Exception ? 1 : 0;
            Hands.LookAt(GameStart.Tomatoes);
            // Half a second gives the hover window time to show before it is checked.
            Hands.Wait(0.5f);
            Assert.True(info.IsShown);
            Assert.Same(GameStart.Tomatoes, info.HoveredProduct);

            Hands.ClickOn(GameStart.Tomatoes);
            var tomato = (ProductPart)Hands.Held;
            Hands.PutDownAt(GameStart.Counter.transform.position + new Vector3(0.6f, 0f, -0.2f));
            Hands.LookAt(tomato);
            Hands.Wait(0.5f);

            Assert.Same(tomato, info.HoveredPart);
            Assert.Equal(0, exceptions);
        }
    }
}
