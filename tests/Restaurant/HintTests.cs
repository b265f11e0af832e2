using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HintTests : GameTest
    {
        static void BuyATomato()
        {
            Hands.ClickOn(Object.FindObjectOfType<BoxOfStuff>());
            Click(GUIKitchen.Me.boxOfStuff.GetComponentsInChildren<GUIBoxOfStuffButton>().First(b => b.LabelID == "product_100").button);
            Hands.Click(Hands.AltClick);
            Hands.WaitForMoves();
        }

        [Fact]
        public void TheBoxShowsItsKeysAndTheFirstSpendingExplainsMoneyOnce()
        {
            Hands.StartInKitchen();
            var hint = GUIKitchen.Me.hintorial;

            // Looking at the box: its keys are labelled.
            Hands.LookAt(Object.FindObjectOfType<BoxOfStuff>());
            Hands.Step();
            var labels = GUIKitchen.Me.tutorial;
            Assert.Equal("Take stuff", labels.primaryLabel.GetComponentInChildren<AutoLocalizedText>().text);
            Assert.Equal("Pick up", labels.alternativeLabel.GetComponentInChildren<AutoLocalizedText>().text);

            int before = Time.frameCount;
            BuyATomato();
            Assert.True(hint.OpeningFrameNumber > before);
            Assert.Equal("Money", hint.Title);
            Assert.False(hint.IsActive);

            // Holding it, looking at the counter: putting it down and throwing it are labelled.
            Hands.LookAt(GameStart.Counter);
            Hands.Step();
            Assert.Equal("Put product", labels.primaryLabel.GetComponentInChildren<AutoLocalizedText>().text);
            Assert.Equal("Throw", labels.middleLabel.GetComponentInChildren<AutoLocalizedText>().text);

            // Put down; the next purchase shows no hint.
            Hands.ClickOn(GameStart.Counter);
            int shown = hint.OpeningFrameNumber;
            BuyATomato();
            Assert.Equal(shown, hint.OpeningFrameNumber);

            // The hints restored in the settings (the pause menu's): the next purchase explains money again.
            Hands.ClickOn(GameStart.Counter);
            Hands.Click(Hands.Cancel);
            Click("Settings");
            Click("RestoreHintorial");
            Click("CloseSettings");
            Click("Resume");
            BuyATomato();
            Assert.True(hint.OpeningFrameNumber > shown);
        }

        // A tip note taken from the wall and thrown away (the right click) stays away until the settings restore the notes.
        [Fact]
        public void ADiscardedNoteComesBackWhenTheSettingsRestoreTheNotes()
        {
            Hands.StartInKitchen();
            var note = GameStart.TrickNote;
            Hands.ClickOn(note);
            Assert.Same(note, GUITrickNote.PickedNote);
            Hands.Click(Hands.RightClick);
            Hands.Wait(0.5f);
            Assert.False(note.gameObject.activeSelf);

            Hands.Click(Hands.Cancel);
            Click("Settings");
            Click("RestoreNotes");
            Assert.True(note.gameObject.activeSelf);
        }

        // Two hints raised in photo mode wait for it to end; then they show one after the other (the player closes each).
        [Fact]
        public void HintsRaisedInPhotoModeShowOneAfterTheOtherWhenItEnds()
        {
            Hands.StartInKitchen();
            var hint = GUIKitchen.Me.hintorial;
            Hands.Click("PhotoMode");
            Hintorial.Me.Raise(HintorialType.FirstCash, new HintorialArgs("hintorial_firstCash", ""));
            Hintorial.Me.Raise(HintorialType.FirstFame, new HintorialArgs("hintorial_firstPick", ""));
            Hands.Wait(0.5f);
            Assert.False(hint.IsActive);

            Hands.Click("PhotoMode");
            Hands.Wait(0.5f);
            Assert.Equal("Picking things up", hint.Title);
            Assert.False(hint.IsActive);
        }

        // A hint is shown once (remembered across games) and not at all while hints are off in the settings.
        [Theory]
        [InlineData(false, true, true)]
        [InlineData(true, true, false)]
        [InlineData(false, false, false)]
        public void AHintIsRaisedOnlyTheFirstTimeAndOnlyWithHintsOn(bool raisedBefore, bool hintsOn, bool shown)
        {
            Hands.StartInKitchen();
            if (raisedBefore)
                Hintorial.Me.MarkRaised(HintorialType.FirstFame);
            Hintorial.Me.raisingEnabled = hintsOn;

            Assert.Equal(shown, Hintorial.Me.Raise(HintorialType.FirstFame, new HintorialArgs("hintorial_firstCash", "")));
            Assert.Equal(shown, GUIKitchen.Me.hintorial.IsActive);
            Assert.Equal(shown || raisedBefore, Hintorial.Me.Raised(HintorialType.FirstFame));
        }
    }
}
