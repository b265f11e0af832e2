// The cooking places of the kitchen for the tests (GameStart.Cooking): the pan and pot on the stove, the jug of the
// food processor, the bottles; food laid where the scene or a purchase puts it; the kitchen clock run fast.
using System.Linq;
using Example;
using UnityEngine;

namespace Game.Tests
{
    public static class Cooking
    {
        public static Container Pan => GameStart.Pan;
        public static Container Pot => GameStart.Pot;
        public static MixContainer Jug => GameStart.Jug;

        public static SpawnPoint Spot(Transform stand, string name) => stand.Find(name).GetComponent<SpawnPoint>();

        public static T Bottle<T>(int id) where T : InfiniteProduct
            => Object.FindObjectsOfType<T>().First(b => b.ID == id);

        /// <summary>A portion of the product made on the spot (as bought into the hand or spawned by the scene).</summary>
        public static ProductPart Put(int id, SpawnPoint spot)
        {
            ProductsManager.Me.CreateProduct(id, spot, false);
            Hands.WaitForMoves();
            return Object.FindObjectsOfType<ProductPart>().Last(p => p.ID == id);
        }

        /// <summary>Water in the vessel, as the tap leaves it.</summary>
        public static void Water(Container vessel, float millilitres, float temperature)
            => vessel.AddFluidToContainer(ProductsManager.Me.GetProductGroup(1).stats.CloneToPartStats(1), millilitres, temperature);

        /// <summary>Runs the kitchen for this much cooking time, ten times as fast (the game's time acceleration).</summary>
        public static void Cook(float seconds)
        {
            StandsManager.Me.simTickTimeMod = 10f;
            for (float t = 0f; t < seconds; t += 2.5f)
                GameStart.Step(0.25f);
            StandsManager.Me.simTickTimeMod = 1f;
        }

        /// <summary>Runs the kitchen for this much time at normal speed, in frames of a quarter second.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0f; t < seconds; t += 0.25f)
                GameStart.Step(0.25f);
        }

        /// <summary>From the front of the stands (from -z), 45 degrees above.</summary>
        public static readonly Vector3 Front = new Vector3(0f, 1f, -1f);

        /// <summary>Looks at the point from the front of the stands (from -z, 45 degrees above).</summary>
        public static void LookFromFront(Vector3 point) => Hands.LookAt(point, Front);

        public static void ClickFromFront(Component target)
        {
            Hands.LookAt(target, from: Front);
            Hands.Click();
            Hands.WaitForMoves();
        }

        /// <summary>A vessel's rim at the front: clicked there, the food inside does not cover it.</summary>
        public static Vector3 Rim(Container vessel) => vessel.transform.position + new Vector3(0f, 0.005f, -0.1f);

        public static float Taken(ProductPart part, int flavourId)
            => part.stats.takenFlavours.TryGetValue(flavourId, out var value) ? value : 0f;

        public static float Fluid(Container vessel, int id)
        {
            var mixture = vessel.virtualProductPartStats.FirstOrDefault(v => v.productID == Constants.Me.fluidInfos.MixtureID);
            return mixture != null && mixture.takenFlavours.TryGetValue(id, out var value) ? value : 0f;
        }
    }
}
