using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests.Kitchen
{
    public class DoorTests : GameTest
    {
        public DoorTests() => Hands.StartInKitchen();

        // The fridge door opens and closes with a click; open, the drawer inside slides out and the steaks on
        // the shelf can be taken.
        [Fact]
        public void TheFridgeDoorOpensAndItsDrawerSlidesOut()
        {
            var door = GameStart.FridgeDoor;
            var drawer = GameStart.FridgeDrawer;
            float z = drawer.transform.position.z;

            Hands.ClickOn(door);
            Hands.Wait(0.5f);
            Assert.True(door.doorOpened);
            Assert.Equal(1, door.Mode);
            Assert.False(GameStart.Fridge._doorInputBlocker.gameObject.activeSelf);

            Hands.ClickOn(drawer);
            Hands.Wait(0.5f);
            Assert.True(drawer.IsDrawerOpen);
            Assert.Equal(z + 0.3f, drawer.transform.position.z, 3);
            Hands.ClickOn(GameStart.Steaks);
            Assert.Equal(120, Assert.IsType<ProductPart>(Hands.Held).ID);

            Hands.PutDownAt(GameStart.Counter.transform.position + new Vector3(0.6f, 0f, -0.2f));
            Hands.ClickOn(drawer);
            Hands.ClickOn(door);
            Hands.Wait(0.5f);
            Assert.False(drawer.IsDrawerOpen);
            Assert.False(door.doorOpened);
            Assert.Equal(0, door.Mode);
            Assert.True(GameStart.Fridge._doorInputBlocker.gameObject.activeSelf);
        }
    }
}
