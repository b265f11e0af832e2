// The player's devices: a pad is recognised by its name and its buttons act as the mouse's do, it rumbles when
// vibration is on; the icon under the crosshair follows what is looked at; the tablet's cursor follows the pad.
using Example;
using UnityEngine;
using Xunit;
using XInputDotNetPure;

namespace Game.Tests
{
    public class InputTests : ShellTest
    {
        static void ConnectPad(string name)
        {
            Input.SetJoystickNames(name);
            // The input polls the pads twice a second.
            GameStart.Step(0.6f);
        }

        [Fact]
        public void PadIsRecognisedAndItsButtonClicks()
        {
            StartCareer();
            ConnectPad("Xbox One For Windows");
            var radio = Object.FindObjectOfType<Radio>();
            Hands.LookAt(radio);
            Press("LeftClick X");
            Assert.Equal(InputLibrary.XONE, JoyfulInput.Library);
            Assert.True(radio.TurnedOn);

            // A key of the keyboard takes the control back.
            Press("LeftClick");
            Assert.Equal(InputLibrary.KEYBOARD, JoyfulInput.Library);
        }

        [Theory]
        [InlineData("Wireless Controller", "LeftClick Direct", InputLibrary.PS4)]
        [InlineData("Controller (XBOX 360 For Windows)", "LeftClick X", InputLibrary.X360)]
        public void PadKindIsTakenFromItsName(string pad, string button, InputLibrary library)
        {
            StartCareer();
            ConnectPad(pad);
            Hands.LookAt(Object.FindObjectOfType<Radio>());
            Press(button);
            Assert.Equal(library, JoyfulInput.Library);
        }

        // What a rumbling thing asks for (a force for a while) reaches the pad only with vibration on in the
        // settings, and stops when its time is up.
        [Fact]
        public void RumbleFollowsTheVibrationSettingAndStops()
        {
            KitchenInput.Me.ForceFeedbackImpulse(0.5f, 0.3f);
            GameStart.Step(0.1f);
            Assert.Equal(Vector2.zero, GamePad.GetVibration(PlayerIndex.One));

            Click("Settings");
            SettingsTests.Arrow("Vibration", true);
            Click("SaveSettings");
            KitchenInput.Me.ForceFeedbackImpulse(0.5f, 0.3f);
            GameStart.Step(0.1f);
            Assert.Equal(new Vector2(0.5f, 0.5f), GamePad.GetVibration(PlayerIndex.One));
            GameStart.Step(0.3f);
            Assert.Equal(Vector2.zero, GamePad.GetVibration(PlayerIndex.One));
        }

        // The hand blender rumbles the pad while it runs in the hand; the rumble stops with it.
        [Fact]
        public void HandBlenderRumblesWhileItRuns()
        {
            StartCareer();
            Press("Cancel");
            Click("Settings");
            SettingsTests.Arrow("Vibration", true);
            Click("SaveSettings");
            Click("CloseSettings");
            Click("Resume");
            Hands.LookAt(GameStart.HandBlender, null, 1.3f);
            Hands.Click();
            Hands.WaitForMoves();

            Hands.Click(Hands.AltClick);
            Assert.Equal(0.4f, GamePad.GetVibration(PlayerIndex.One).y);
            Hands.Click(Hands.AltClick);
            Assert.Equal(Vector2.zero, GamePad.GetVibration(PlayerIndex.One));
        }

        [Fact]
        public void CrosshairShowsTheIconOfWhatIsLookedAt()
        {
            StartCareer();
            var cursors = GUIKitchen.Me.customCursors;
            Hands.LookAt(Object.FindObjectOfType<Radio>());
            Assert.Equal(CustomCursor.ButtonDown, cursors.CurrentCursor);
            Assert.True(cursors.displays.Find(d => d.cursorType == CustomCursor.ButtonDown).gameObject.activeSelf);
            Assert.False(cursors.displays.Find(d => d.cursorType == CustomCursor.None).gameObject.activeSelf);

            Hands.LookAt(GameStart.Microwave.door, from: Cooking.Front);
            Assert.Equal(CustomCursor.DoorClosed, cursors.CurrentCursor);
        }

        [Fact]
        public void TabletCursorFollowsThePad()
        {
            StartCareer();
            ConnectPad("Xbox One For Windows");
            Checkout.PlateInHand(null, 100);
            // The pad's button puts the plate on the pass; the tablet comes into the hands.
            Hands.LookAt(CheckoutStand.Me.SpawnPoint);
            Press("LeftClick X");
            Hands.WaitUntil(() => CheckoutStand.Me.isActive && !CheckoutStand.Me.LockedAction, 10f, "the tablet");
            var cursor = CheckoutStand.Me.Tablet.GUI.virtualCursor;
            Assert.True(cursor.gameObject.activeSelf);
            float x = cursor.Rect.anchoredPosition.x;

            // 1000 units a second at full tilt (the first frame may go to noticing the pad).
            Input.SetAxis("Horizontal X", 1f);
            GameStart.Step(0.1f);
            GameStart.Step(0.1f);
            Input.SetAxis("Horizontal X", 0f);
            Assert.InRange(cursor.Rect.anchoredPosition.x, x + 99f, x + 201f);
        }
    }
}
