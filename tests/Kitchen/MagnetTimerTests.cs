using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests.Kitchen
{
    // K29 the fridge magnet, K30 (and R9) the kitchen timer.
    public class MagnetTimerTests : GameTest
    {
        public MagnetTimerTests() => Hands.StartInKitchen();

        // Carried against the fridge door's magnet board, the magnet sticks to it (held there, still).
        [Fact]
        public void TheMagnetSticksToTheFridgeDoor()
        {
            var magnet = GameStart.Magnet;
            Hands.ClickOn(magnet);
            Assert.Same(magnet, Hands.Held);
            Assert.NotSame(GameStart.MagnetBoard.transform, magnet.transform.parent);

            Hands.LookAt(GameStart.MagnetBoard.transform.position, Vector3.forward, 0.55f);
            Hands.Step(2);

            Assert.Same(GameStart.MagnetBoard.transform, magnet.transform.parent);
            Assert.True(magnet.GetComponent<Rigidbody>().isKinematic);
        }

        // In the hand the alternate click opens the dial (the game stands still meanwhile); up twice is
        // 20 s; the alternate click starts it; it rings when the time has run out, the alternate click
        // silences it.
        [Fact]
        public void TheTimerIsSetAndRings()
        {
            var timer = GameStart.Timer;
            Hands.ClickOn(timer);

            Hands.Click(Hands.AltClick);
            Assert.True(timer.IsSettingTime);
            Assert.Equal(0f, Time.timeScale);
            Input.SetAxis("Vertical", 1f);
            Hands.Click("Vertical");
            Hands.Click("Vertical");
            Input.SetAxis("Vertical", 0f);
            Assert.Equal(20f, timer.RemainingTime);
            Hands.Click(Hands.AltClick);
            Assert.True(timer.IsCountingDown);
            Assert.Equal(1f, Time.timeScale);

            Hands.Wait(15f);
            Assert.True(timer.IsCountingDown);
            Assert.InRange(timer.RemainingTime, 4f, 6f);
            Hands.Wait(6f);
            Assert.True(timer.IsRinging);
            Assert.False(timer.IsCountingDown);
            Hands.Click(Hands.AltClick);
            Assert.False(timer.IsRinging);
        }

        // Put down, a counting timer has its marker over it; a click on the marker silences the ringing.
        [Fact]
        public void TheTimersMarkerSilencesIt()
        {
            var timer = GameStart.Timer;
            Hands.ClickOn(timer);
            Hands.Click(Hands.AltClick);
            Input.SetAxis("Vertical", 1f);
            Hands.Click("Vertical");
            Input.SetAxis("Vertical", 0f);
            Hands.Click(Hands.AltClick);
            Hands.PutDownAt(GameStart.SideTable.transform.position + new Vector3(0f, 0f, 0.5f));
            Hands.Wait(11f);
            Assert.True(timer.IsRinging);

            GameTest.Click(Object.FindObjectOfType<EGUITimerMarker>().GetComponentInChildren<UnityEngine.UI.Button>());
            Assert.False(timer.IsRinging);
        }

        // The dial goes in 10 s steps and wraps: down from 0:00 is 9:50, sixty steps up is 10:00, one more is
        // 0:00.
        [Theory]
        [InlineData(-1, 590f)]
        [InlineData(60, 600f)]
        [InlineData(61, 0f)]
        public void TheDialWrapsAround(int steps, float seconds)
        {
            Hands.ClickOn(GameStart.Timer);
            Hands.Click(Hands.AltClick);

            Input.SetAxis("Vertical", steps > 0 ? 1f : -1f);
            for (int i = 0; i < System.Math.Abs(steps); i++)
                Hands.Click("Vertical");

            Assert.Equal(seconds, GameStart.Timer.RemainingTime);
        }
    }
}
