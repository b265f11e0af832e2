using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests.Kitchen
{
    public class ZzScratchTests : GameTest
    {
        readonly ITestOutputHelper o;
        public ZzScratchTests(ITestOutputHelper o) { this.o = o; Hands.StartInKitchen(); }

        [Fact]
        public void Hover()
        {
            Debug.Echo = true;
            var sw = new System.IO.StringWriter();
            System.Console.SetError(sw);
            var plate = GameStart.Plate;
            Hands.ClickOn(GameStart.Tomatoes);
            Hands.PutDownAt(GameStart.Counter.transform.position + new Vector3(0.6f, 0f, -0.2f));
            foreach (var c in new Component[] { GameStart.Tomatoes, plate, GameStart.Board, GameStart.Knife, GameStart.Fork, GameStart.Timer, GameStart.Magnet, Cooking.Pot, Cooking.Bottle<InfiniteFluidProduct>(2), Cooking.Bottle<InfiniteSpiceProduct>(10), GameStart.Trash, GameStart.Steaks, GameStart.CheckoutPlate })
            {
                try { Hands.LookAt(c.GetComponentsInChildren<Collider>().First(x=>!x.isTrigger).bounds.center, Cooking.Front); } catch (System.Exception e) { o.WriteLine(c.name + " " + e.Message); }
                Hands.Step(10);
                o.WriteLine(c.name + " -> " + (Hands.Hovered == null ? "null" : Hands.Hovered.name) + " active: " + string.Join(",", GUIKitchen.Me.hoverWindow.GetComponentsInChildren<MonoBehaviour>().Where(m => m.isActiveAndEnabled).Select(m=>m.GetType().Name).Distinct()));
            }
            var tomato = Object.FindObjectsOfType<ProductPart>().First();
            Hands.LookAt(tomato.transform.position, Cooking.Front); Hands.Step(10);
            o.WriteLine("part -> " + Hands.Hovered?.name + " " + string.Join(",", GUIKitchen.Me.hoverWindow.GetComponentsInChildren<MonoBehaviour>().Where(m => m.isActiveAndEnabled).Select(m=>m.GetType().Name).Distinct()));
            o.WriteLine(sw.ToString());
        }
    }
}
