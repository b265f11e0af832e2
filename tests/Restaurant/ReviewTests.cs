using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ReviewTests : GameTest
    {
        static ScreenGUISocial OpenSocialPage()
        {
            NotebookTests.OpenAtTheDesk();
            Click(ScreenGUI.Me.GetComponentsInChildren<ScreenGUISideButton>().First(b => b.name == "SocialButton"));
            return ScreenGUI.Me.GetComponentInChildren<ScreenGUISocial>();
        }

        // The guests' score (stars halved: 0 to 5) of the metacritic panel's first score.
        static ScreenGUISocialScore GuestScore(ScreenGUISocial page) => page.GetComponentsInChildren<ScreenGUISocialScore>()[0];

        static string Text(Component c, string name) => c.GetComponentsInChildren<Text>(true).First(t => t.name == name).text;

        [Fact]
        public void AServedDishIsReviewedSomeTimeLaterAndListedOnTheSocialPage()
        {
            Hands.StartInKitchen();
            var order = Checkout.WaitForOrder();
            Checkout.PlateInHand(order);
            var dish = Checkout.Serve(order);
            Checkout.Accept();
            Assert.False(dish.Published);

            // Published after 30 to 90 s of the serve's time (checked every 15 s).
            GameStart.StepUntil(() => dish.Published, 300f, "the review", 0.25f);
            var page = OpenSocialPage();

            var review = page.GetComponentsInChildren<ScreenGUIReview>().First();
            string text = Localization.Get(dish.stars <= 4 ? "NotRefunded" : dish.stars <= 7 ? "DishPrettyNeat" : "DishReallyGood");
            Assert.Equal(text + " ", Text(review, "content"));
            var guests = PlayerStats.Me.recipesHistory.Where(h => !h.scoredByCritic).ToList();
            Assert.Equal((guests.Average(h => h.stars) * 0.5f).ToString("F1"), Text(GuestScore(page), "averageScoreText"));

            // The guests' bar of its stars (bar 1 for 0 to 2 of 10, bar 2 for 3 or 4 ... bar 5 for 9 or 10) lists it; the
            // critics' reviews (positive or negative) do not.
            Click(GuestScore(page).GetComponentsInChildren<ScreenGUIScoreBar>()[Mathf.Clamp((dish.stars - 1) / 2, 0, 4)]);
            Assert.Single(page.GetComponentsInChildren<ScreenGUIReview>());
            string chosen = dish.stars >= 5 ? "Positive" : "Negative";
            var filters = page.GetComponentsInChildren<Button>().Where(b => b.name == "Positive" || b.name == "Negative").ToList();
            Click(filters.Single(b => b.name == chosen));
            Assert.Empty(page.GetComponentsInChildren<ScreenGUIReview>());
            // The chosen filter's label is bold, the other's normal.
            Assert.Equal(new[] { FontStyle.Bold, FontStyle.Normal }, filters.OrderBy(b => b.name != chosen).Select(b => b.GetComponentInChildren<Text>().fontStyle));
        }

        // The text a settled dish leaves for its review: by its stars, or the refund.
        [Theory]
        [InlineData(4, false, "NotRefunded")]
        [InlineData(7, false, "DishPrettyNeat")]
        [InlineData(8, false, "DishReallyGood")]
        [InlineData(9, true, "Refunded")]
        public void TheReviewTextFollowsTheStarsOrTheRefund(int stars, bool refund, string text)
        {
            Hands.StartInKitchen();
            var dish = new RecipeHistory { ID = 1, stars = stars };
            PlayerStats.Me.recipesHistory.Add(dish);
            dish.Process(refund);
            Assert.Equal(new List<string> { text }, dish.socialText);
        }

        // Average stars out of 5: from 4 positive, from 2.5 mixed, below that negative; no reviews score 0.
        [Theory]
        [InlineData(new[] { 10, 8 }, "4.5", "Positive (2 reviews)")]
        [InlineData(new[] { 6, 4 }, "2.5", "Mixed (2 reviews)")]
        [InlineData(new[] { 2, 3, 4 }, "1.5", "Negative (3 reviews)")]
        [InlineData(new int[0], "0.0", "Negative (0 reviews)")]
        public void TheScoreIsTheAverageOfTheStarsSummedUpByItsRange(int[] stars, string score, string summary)
        {
            Hands.StartInKitchen();
            PlayerStats.Me.recipesHistory.AddRange(stars.Select(s => new RecipeHistory { ID = 1, stars = s, timeToPublish = -1 }));

            var guests = GuestScore(OpenSocialPage());

            Assert.Equal(score, Text(guests, "averageScoreText"));
            Assert.Equal(summary, Text(guests, "summaryText"));
        }
    }
}
