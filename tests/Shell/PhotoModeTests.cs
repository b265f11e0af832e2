// Photo modes: the free camera whose shot is kept as a picture file, and the checkout's view around the plate
// on the pass.
using System.IO;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PhotoModeTests : ShellTest
    {
        [Fact]
        public void PhotoTakenInPhotoModeIsSavedAsAPicture()
        {
            // Photo mode is toggled by the same input, so the second press at the end must undo
            // everything the first one set.
            StartCareer();
            Press("PhotoMode");
            Assert.True(PhotoModeEffects.Me.PhotoModeEnabled);
            Assert.Equal(0f, Time.timeScale);
            // The game is frozen and the player object is hidden while the free camera is in use.
            Assert.False(Player.Me.gameObject.activeSelf);
            // The panel: the next colour filter (its arrow) at half strength, a narrower view (their sliders).
            var panel = GUIKitchen.Me.photoMode;
            Click("NextFilter");
            panel.filterBlend.value = 0.5f;
            panel.cameraFov.value = 40f;
            var effect = Object.FindObjectOfType<AmplifyColorEffect>();
            // One press of NextFilter moves from the first LUT to the second, index 1.
            Assert.Same(PhotoModeEffects.Me.luts[1], effect.LutTexture);
            Assert.Equal(0.5f, effect.BlendAmount);
            Assert.Equal(40f, effect.GetComponent<Camera>().fieldOfView);
            // Back two filters: from the first to the last.
            Click("PrevFilter");
            Click("PrevFilter");
            // Worked example: from index 1, two presses back go 1 to 0 and then wrap to the last
            // LUT.
            Assert.Same(PhotoModeEffects.Me.luts[^1], effect.LutTexture);
            Assert.Equal("Off", panel.dofModeName.text);

            Press("Screenshot");
            Click("SaveScreenshot");
            string folder = Path.Combine(SaveLoadManager.Me.BaseGameDataDirectory, "Screenshots");
            // Assert.Single fails unless exactly one matching picture exists, and it returns that
            // file's path.
            var picture = Assert.Single(Directory.GetFiles(folder, "screen.*.jpg"));
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(picture)[..2]);

            Press("PhotoMode");
            Assert.False(PhotoModeEffects.Me.PhotoModeEnabled);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Player.Me.gameObject.activeSelf);
        }

        [Fact]
        public void CheckoutPhotoModeOrbitsThePlateAndLeavesWithRightClick()
        {
            StartCareer();
            // The plate must lie on the pass before the tablet's photo mode can open around it.
            Checkout.PlateInHand(null, 100);
            Checkout.PutOnPass();
            var tablet = CheckoutStand.Me.Tablet.GUI;
            Click("PhotoMode");
            var photo = CheckoutStand.Me.PhotoMode;
            // LockedAction stays set while the camera travels, so the checks wait for it to clear.
            GameStart.StepUntil(() => !CheckoutStand.Me.LockedAction, 5f, "the camera to reach the plate");
            Assert.True(photo.Active);
            Assert.True(PhotoModeEffects.Me.PhotoModeEnabled);
            Assert.Equal(0f, Time.timeScale);

            var pivot = SettingsTests.Field<Transform>(photo, "pivotBase");
            float yaw = pivot.localEulerAngles.y;
            Input.SetAxis("Horizontal", 1f);
            GameStart.Step(0.5f);
            Input.SetAxis("Horizontal", 0f);
            // A horizontal axis held for half a second turns the pivot, so its yaw must differ
            // from the one read before.
            Assert.NotEqual(yaw, pivot.localEulerAngles.y);

            Press("RightClick");
            GameStart.StepUntil(() => !CheckoutStand.Me.LockedAction, 5f, "the view to close");
            // A further 0.3 s lets the closing finish after the lock clears, before the tablet is
            // expected back on its main menu.
            GameStart.Step(0.3f);
            Assert.False(photo.Active);
            Assert.False(PhotoModeEffects.Me.PhotoModeEnabled);
            Assert.Equal(TabletGUI.Mode.MainMenu, tablet.CurrentMode);
        }
    }
}
