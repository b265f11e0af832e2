/*
 * Plays the first-play tutorial from a new game through its shopping quest to the next day, where
 * the fame intro's quest takes over. Quest progress is read as the text IDs of the quest panel's
 * items. Each step waits on the tutorial's state, because its steps advance over several frames
 * and not at once on a click.
 */
using System.Linq;
using CS.Quests;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests : GameTest
    {
        /// <summary>
        /// The text IDs carry markup, which is why the checks below match the '&gt;Tomato&lt;'
        /// fragment and the progress '(0/1)'.
        /// </summary>
        static string[] QuestLines => QuestsPanel.Me.GetComponentsInChildren<QuestItem>().Select(q => q.GetComponentInChildren<TMPPack>().TextID).ToArray();

        [Fact]
        public void TheFirstPlayTutorialTeachesShoppingThenTheDayEndsAndTheFameIntroBegins()
        {
            GameStart.NewGame();
            // The first-play choice: the tutorial.
            Click("Tutorial");
            // The null-conditional chain yields null until a class with steps exists, and null
            // compared to 0 is false, so the wait simply keeps polling.
            GameStart.StepUntil(() => FirstPlayTutorial.Me.CurrentClass?.CurrentSteps?.Count > 0, 30f, "the first quest step");
            Hands.Wait(1f);
            Assert.Equal(1, PlayerPrefs.GetInt("FirstDayPlayCount"));
            string quest = QuestLines.Single();
            Assert.StartsWith("Buy 1 × ", quest);
            Assert.Contains(">Tomato<", quest);
            Assert.Contains("(0/1)", quest);

            // The step brought the box of stuff in: a tomato from it, then put down on the counter.
            Hands.ClickOn(Object.FindObjectOfType<BoxOfStuff>());
            // First picks the tomato's button by its label ID among the box's product buttons.
            Click(GUIKitchen.Me.boxOfStuff.GetComponentsInChildren<GUIBoxOfStuffButton>().First(b => b.LabelID == "product_100").button);
            Hands.Click(Hands.AltClick);
            Hands.WaitForMoves();
            Hands.WaitUntil(() => FirstPlayTutorial.Me.CurrentClass.CurrentSteps.Any(s => s.name == "PutItDown"), 5f, "the next step");
            Hands.ClickOn(GameStart.Counter);
            Hands.WaitUntil(() => FirstPlayTutorial.Me.FirstPlayFinished, 5f, "the tutorial's end");

            // The tutorial's day ends; the fame intro's first quest is shown.
            GameStart.StepUntil(() => PlayerStats.Me.DayNum == 1 && !GameManager.Me.DuringNextDayCoroutine, 60f, "the next day", 0.1f);
            Assert.False(FirstPlayTutorial.Active);
            Assert.Contains(QuestLines, q => q.StartsWith("Earn your first fame points"));
        }
    }
}
