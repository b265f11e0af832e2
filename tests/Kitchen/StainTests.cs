using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests.Kitchen
{
    // Splashes on the tiled wall behind the gas stove (the hazards corner), cleaned with the sponge from the corner
    // table or the fairy-touch perk's magic wand.
    public class StainTests : GameTest
    {
        readonly PaintData wall;

        public StainTests()
        {
            Hands.StartInKitchen();
            Hands.FrameTime = 1f / 30f;
            wall = GameStart.Backsplash;
        }

        // Stained pixels of the wall's stain mask.
        int Stained()
        {
            var mask = wall.StainMaterial.GetTexture("_StainMaskMap");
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

        // Holds the sponge to the wall at `at` (AltClick) and wipes round it with the mouse, then lets go of the wall.
        static void Wipe(Vector3 at)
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
        }

        [Fact]
        public void ThrownOilBottleBreaksAndStainsTheWall()
        {
            ThrowOilAtTheWall();

            Assert.Contains(wall, PaintManager.Me.PaintData);
            Assert.InRange(Stained(), 20, 200);
        }

        [Theory]
        [InlineData(0f, true)]
        [InlineData(0.5f, false)]
        public void SpongeWipesTheStainAwayWhereItGoes(float aside, bool cleaned)
        {
            var stain = ThrowOilAtTheWall();
            int stained = Stained();

            Wipe(stain + new Vector3(-aside, 0f, -0.05f));

            Assert.Equal(cleaned ? 0 : stained, Stained());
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
