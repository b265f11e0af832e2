/*
 * Drives the kitchen through simulated clicks with Hands, and the constructor starts every test in
 * the kitchen. The tests check the fridge door and drawer, a save and reload of the open fridge,
 * and the corner's light switch. Most actions are followed by a half-second wait before the state
 * is asserted.
 */
using System.Collections.Generic;
using System.Linq;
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
            // Mode reads 1 while the door is open and 0 once it is closed, and the input blocker
            // is hidden only while the door is open.
            Assert.Equal(1, door.Mode);
            Assert.False(GameStart.Fridge._doorInputBlocker.gameObject.activeSelf);

            Hands.ClickOn(drawer);
            Hands.Wait(0.5f);
            Assert.True(drawer.IsDrawerOpen);
            // The drawer must have slid 0.3 along world z, compared to three decimal places.
            Assert.Equal(z + 0.3f, drawer.transform.position.z, 3);
            Hands.ClickOn(GameStart.Steaks);
            Assert.Equal(120, Assert.IsType<ProductPart>(Hands.Held).ID);

            Hands.PutDownAt(GameStart.Counter.transform.position + new Vector3(0.6f, 0f, -0.2f));
            Hands.ClickOn(drawer);
            // Drawer and door are clicked back to back, so a single half-second wait covers both
            // closings.
            Hands.ClickOn(door);
            Hands.Wait(0.5f);
            Assert.False(drawer.IsDrawerOpen);
            Assert.False(door.doorOpened);
            Assert.Equal(0, door.Mode);
            Assert.True(GameStart.Fridge._doorInputBlocker.gameObject.activeSelf);
        }

        // The fridge left open and the bottles on the shelf come back from a save, nothing missing.
        [Fact]
        public void TheOpenFridgeAndTheShelfBottlesComeBackFromASave()
        {
            Hands.ClickOn(GameStart.FridgeDoor);
            Hands.ClickOn(GameStart.FridgeDrawer);
            Hands.Wait(0.5f);
            SaveLoadManager.Me.Save("kitchen");
            var errors = new List<string>();
            // Only errors logged from here on are collected, so messages from the save above are
            // not counted.
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };
            bool shown = false;
            GameManager.Me.OnLoadSceneComplete += () => shown = true;
            GameManager.Me.LoadGame(SaveLoadManager.Me.SavePath + "/kitchen", false);
            Hands.WaitUntil(() => shown, 30f, "the kitchen to load");
            Hands.Wait(0.5f);

            Assert.DoesNotContain(errors, e => e.StartsWith("LOAD: Missing"));
            Assert.Equal(1, GameStart.FridgeDoor.Mode);
            Assert.True(GameStart.FridgeDrawer.IsDrawerOpen);
            var bottles = Object.FindObjectsOfType<InfiniteProduct>();
            // The IDs must be exactly 2, 10 and 11 after sorting, so a missing, extra or
            // duplicated bottle fails.
            Assert.Equal(new[] { 2, 10, 11 }, bottles.Select(b => b.ID).OrderBy(id => id));
            // Each bottle must point back to the SpawnPoint on the shelf child named Bottle plus
            // its ID, for example Bottle10.
            Assert.All(bottles, b => Assert.Same(GameStart.Shelf.transform.Find("Bottle" + b.ID).GetComponent<SpawnPoint>(), b.OwnerSpawnPoint));
        }

        // The wall switch of the hazards corner turns its ceiling lights off and on again.
        [Fact]
        public void TheWallSwitchTurnsTheLightsOffAndOn()
        {
            var lights = GameStart.CornerLights;
            var lamp = lights.lightIntensityToChange[0];

            Hands.ClickOn(lights.sw);
            Hands.Wait(0.5f);
            Assert.False(lights.TurnedOn);
            // The first click turns the lights off, so they start on; the first lamp's intensity
            // is compared exactly.
            Assert.Equal(0f, lamp.intensity);

            Hands.ClickOn(lights.sw);
            Hands.Wait(0.5f);
            Assert.True(lights.TurnedOn);
            Assert.Equal(1f, lamp.intensity);
        }
    }
}
