using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests.Kitchen
{
    // Splashes on the tiled wall behind the gas stove (the hazards corner), cleaned with the sponge from the corner
    // table or the fairy-touch perk's magic wand; spills on the floor tiles, wiped with the mop.
    public class StainTests : GameTest
    {
        readonly PaintData wall;

        public StainTests()
        {
            Hands.StartInKitchen();
            Hands.FrameTime = 1f / 30f;
            wall = GameStart.Backsplash;
        }

        // Stained pixels of the wall's (or the surface's) stain mask.
        int Stained(PaintData surface = null)
        {
            var mask = (surface ?? wall).StainMaterial.GetTexture("_StainMaskMap");
            if (mask is Texture2D image)
                return image.GetPixels().Count(c => c.r > 0.1f);
            var rt = (RenderTexture)mask;
            var pixels = new Texture2D(rt.width, rt.height);
            RenderTexture.active = rt;
            pixels.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            RenderTexture.active = null;
            return pixels.GetPixels().Count(c => c.r > 0.1f);
        }

        static void PickUp(Component item, Vector3? from = null)
        {
            Hands.LookAt(item, from, 1.3f);
            Hands.Click();
            Hands.WaitForMoves();
        }

        // Takes the oil bottle from the shelf and throws it from close by at the surface, facing it the way `from`
        // points; returns where it hit.
        static Vector3 ThrowOilAt(Vector3 point, Vector3 from)
        {
            var bottle = Object.FindObjectsOfType<InfiniteFluidProduct>().First(b => b.ID == 2);
            PickUp(bottle);
            Hands.LookAt(point, from, 0.5f);
            Vector3 hit = bottle.GetComponent<Collider>().bounds.center;
            Hands.ThrowHeld(0.3f);
            Hands.Step(5);
            Assert.True(bottle == null);
            return hit;
        }

        Vector3 ThrowOilAtTheWall() => ThrowOilAt(wall.transform.position + new Vector3(0.6f, -0.1f, -0.05f), Vector3.back);

        // Holds the sponge to the wall at `at` (AltClick) and wipes round it with the mouse, then lets go of the wall;
        // returns the sponge (in the hand).
        static Sponge Wipe(Vector3 at)
        {
            var sponge = Object.FindObjectsOfType<Sponge>().First(s => s.OwnerSpawnPoint == GameStart.CornerTable);
            PickUp(sponge, new Vector3(-1f, 1.5f, 0f));
            Hands.LookAt(at, Vector3.back, 0.25f);
            Hands.Click(Hands.AltClick);
            Assert.Same(sponge, ContextStrategyController.Me.CurrentMovable);
            for (int i = 0; i < 60; i++)
            {
                Input.SetMousePosition(Camera.main.WorldToScreenPoint(at + new Vector3(0.03f * Mathf.Sin(i), 0.03f * Mathf.Cos(i), 0f)));
                Hands.Step();
            }
            Hands.Click(Hands.RightClick);
            return sponge;
        }

        [Fact]
        public void ThrownOilBottleBreaksAndStainsTheWall()
        {
            ThrowOilAtTheWall();

            Assert.Contains(wall, PaintManager.Me.PaintData);
            Assert.InRange(Stained(), 20, 200);
            // The splash's particles are gone once they have run out.
            Hands.Wait(2f);
            Assert.DoesNotContain(Object.FindObjectsOfType<Brush>(), b => b.name.StartsWith("StainParticles"));
        }

        // An egg bought into the hand and thrown at the wall bursts there: its white splashes on the tiles. The stand-in's
        // physics carries no flight or fall: the egg, let go of just off the wall, is brought onto it, and its two shells
        // left where it burst are taken down off the splash's way, as they fall in the game.
        [Fact]
        public void ThrownEggBurstsAndStainsTheWall()
        {
            var egg = Cooking.Put(161, Player.Me.MainSpawnPoint);
            Hands.LookAt(wall.transform.position + new Vector3(0.6f, -0.1f, -0.15f), Vector3.back, 0.5f);
            Hands.WaitForMoves();
            Hands.ThrowHeld(0.3f);
            egg.GetComponent<Rigidbody>().position += new Vector3(0f, 0f, 0.1f);
            System.Func<ProductPart[]> shells = () => Object.FindObjectsOfType<ProductPart>().Where(p => p.ID == 163 || p.ID == 164).ToArray();
            Hands.WaitUntil(() => shells().Length == 2 && !shells().Any(p => p.IsMoving), 1f, "the shells");
            foreach (var shell in shells())
                shell.transform.position += Vector3.down * 0.1f;
            Hands.Wait(1f);

            Assert.True(egg == null);
            Assert.InRange(Stained(), 20, 200);
        }

        [Theory]
        [InlineData(0f, true)]
        [InlineData(0.5f, false)]
        public void SpongeWipesTheStainAwayWhereItGoes(float aside, bool cleaned)
        {
            var stain = ThrowOilAtTheWall();
            int stained = Stained();

            var sponge = Wipe(stain + new Vector3(-aside, 0f, -0.05f));

            Assert.Equal(cleaned ? 0 : stained, Stained());
            // Put back on the corner table, where it lay.
            Hands.LookAt(GameStart.CornerTable.transform.position + new Vector3(-0.2f, 0f, 0f), new Vector3(-1f, 1.5f, 0f));
            Hands.Click();
            Hands.WaitForMoves();
            Assert.Same(GameStart.CornerTable, sponge.OwnerSpawnPoint);
        }

        // Takes the mop by its head (its grip comes into the hand) and walks so the target on the floor ahead of the grip
        // lies `aside` of an oil stain on the tiles: the head is pulled there and wipes the floor under it. Then hangs the
        // mop back on its holder.
        [Theory]
        [InlineData(0f, true)]
        [InlineData(0.4f, false)]
        public void MopWipesTheFloorWhereItIsPulled(float aside, bool cleaned)
        {
            // The oil bottle let go of just over the tiles breaks there.
            var stain = new Vector3(-3.4f, 0f, -1f);
            var bottle = Object.FindObjectsOfType<InfiniteFluidProduct>().First(b => b.ID == 2);
            PickUp(bottle);
            Hands.LookAt(stain, new Vector3(0f, 1f, -1f), 1f);
            var held = bottle.GetComponent<Collider>().bounds;
            Hands.MoveBy(stain + Vector3.up * (held.extents.y - 0.01f) - held.center);
            Hands.ThrowHeld(0.3f);
            Hands.Step(5);
            int stained = Stained(GameStart.FloorTiles);
            Assert.True(stained > 0);
            var mop = GameStart.MopHead;
            try
            {
                PickUp(mop, new Vector3(0f, 1f, -1f));
                Assert.Same(mop.grabberHand, Hands.Held);
                // The player, back on its feet, walks on; the head is pulled towards the target, and the pull (which the
                // stand-in's physics does not carry out) brings it there.
                var target = mop.mopTarget.transform.position;
                Hands.MoveBy(new Vector3(stain.x + aside - target.x, -Player.Me.transform.position.y, stain.z - target.z));
                var pull = mop.rb.velocity;
                Hands.Step(2);
                target = mop.mopTarget.transform.position;
                var to = new Vector3(target.x, mop.transform.position.y, target.z) - mop.transform.position;
                Assert.True(Vector3.Angle(mop.rb.velocity - pull, to) < 10f);
                mop.rb.position += to;
                Hands.Step(3);
                Assert.Equal(cleaned ? 0 : stained, Stained(GameStart.FloorTiles));

                Hands.ClickOn(GameStart.MopHolder);
                Assert.False(Mop.IsActive);
                Assert.Equal(GameStart.MopHolder.MopPos, mop.transform.position);
            }
            finally
            {
                Mop.IsActive = false;
            }
        }

        // A pot of water taken from the stove and tipped over the floor tiles (turned with the right button held): the
        // water spills and stains the tiles.
        [Fact]
        public void WaterSpiltFromAPotStainsTheFloor()
        {
            var pot = Cooking.Pot;
            Cooking.Water(pot, 1200f, 20f);
            Cooking.LookFromFront(Cooking.Rim(pot));
            Hands.Click();
            Hands.WaitForMoves();
            var over = GameStart.FloorTiles.transform.position - pot.transform.position;
            Hands.MoveBy(new Vector3(over.x, 0f, over.z));
            Hands.Press(Hands.RightClick);
            Hands.Axis("Mouse X", -2f, 7);
            Hands.Wait(2f);
            Hands.Release(Hands.RightClick);

            Assert.True(pot.FluidsQuantity < 1000f);
            Assert.InRange(Stained(GameStart.FloorTiles), 20, 200);
        }

        [Fact]
        public void MagicWandClearsEveryStain()
        {
            ThrowOilAtTheWall();
            SkillSystem.GetPerk<FairyTouch>().Unlock();
            Hands.Step();

            PickUp(Object.FindObjectOfType<MagicWand>(), new Vector3(1f, 1.5f, -0.5f));
            Hands.Click(Hands.AltClick);

            Assert.Equal(0, Stained());
        }

        // Only the kitchen's paintable surfaces take stains: the stove's front does not.
        [Fact]
        public void SplashOnTheStoveLeavesNoStain()
        {
            var stove = GameStart.GasBurner.GetComponentInParent<WorkStand>().GetComponent<Collider>().bounds;
            ThrowOilAt(new Vector3(stove.center.x, 0.6f, stove.min.z), Vector3.back);

            Assert.Empty(PaintManager.Me.PaintData);
        }
    }
}
