// Fame and its levels (R11), the juror's fame exam (R12), the contest day (R13), and the rules they rest on:
// fame level thresholds, fame per dish, the exam's pass mark, the contest's places and experience.
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FameTests : GameTest
    {
        public FameTests()
        {
            Time.fixedDeltaTime = 0.5f;
            GameStart.NewGame();
        }

        static void ReachFameLevelOne(int fame = 100)
        {
            PlayerStats.Me.ChangeFameLevel(PlayerStats.Me.ChangeFame(fame), false);
            PlayerStats.Me.AchieveMilestone(PlayerStats.Milestones.FirstStarEarned);
        }

        [Fact]
        public void ADayOfFailedOrdersTakesFameBelowTheStarAndTheStarIsLost()
        {
            GameStart.SkipTutorial();
            ReachFameLevelOne();

            var day = GameStart.PlayDay(1f);

            Assert.True(PlayerStats.Me.recipesHistory.Where(h => h.dayNum == day.dayNum).Sum(h => h.fameDelta) < 0);
            Assert.Equal(0, PlayerStats.Me.fameLevel);
            // Half of the lost level's floor (100) is kept.
            Assert.Equal(50, PlayerStats.Me.fame);
        }

        [Fact]
        public void FameOverTheNextLevelBringsTheJurorWhoseFailedExamCutsFame()
        {
            GameStart.SkipTutorial();
            PlayerStats.Me.ChangeFame(150);
            GameStart.PlayDay(1f);
            GameStart.StepUntil(() => EventsManager.Me.IsJurorDay, 10f, "the juror's day", 1f);

            GameStart.PlayDay(1f);

            var graded = PlayerStats.Me.recipesHistory.Single(h => h.scoredByJuror);
            Assert.Equal(1, graded.dayNum);
            Assert.True(graded.fameDelta < 0);
            Assert.Equal(0, PlayerStats.Me.fameLevel);
            // Cut to half the floor of the level the exam was for (50), less the day's later failures.
            Assert.InRange(PlayerStats.Me.fame, 30, 50);
        }

        [Fact]
        public void AContestDayOrdersContestDishesAndEndsWithAPlaceAndItsExperience()
        {
            // A star well above its floor, kept through days of failed orders, until the day's draw (a contest on a
            // quarter of the days) brings a contest day.
            ReachFameLevelOne(290);
            GameStart.SkipTutorial();
            GameStart.StepUntil(() => EventsManager.Me.ContestDay && !GameManager.Me.DuringNextDayCoroutine, 7200f * 10, "a contest day", 1f);

            bool results = false;
            float experience = PlayerStats.Me.experience;
            var day = GameStart.PlayDay(1f, () => results |= GUIKitchen.Me.contestSummary.IsActive);

            var contest = EventsManager.Me.Contests.Single(c => c.ID == 0);
            var orders = PlayerStats.Me.recipesHistory.Where(h => h.dayNum == day.dayNum).ToList();
            Assert.NotEmpty(orders);
            Assert.All(orders, h => Assert.Contains(contest.contestRecipes, r => r.ID == h.ID));
            Assert.True(results);
            // Every order failed: last (25th), the basic contest experience, booked with the day's.
            Assert.Equal(25, day.dailyExp[PlayerStats.ExperienceType.Contest]);
            Assert.Equal(day.dailyExp.Values.Sum(), PlayerStats.Me.experience - experience);
        }

        [Theory]
        [InlineData(0, 0)]
        [InlineData(99, 0)]
        [InlineData(100, 1)]
        [InlineData(2999, 4)]
        [InlineData(5000, 5)]
        public void FameLevelFollowsTheLevelsFloors(int fame, int level)
        {
            Assert.Equal(level, Constants.Me.GetFameLevelNumber(fame));
        }

        // A dish's fame: base fame × the level's table entry for its stars; cheating doubles a loss.
        [Theory]
        [InlineData(0, 0, false, -4)]
        [InlineData(0, 0, true, -8)]
        [InlineData(0, 10, false, 6)]
        [InlineData(1, 10, true, 6)]
        [InlineData(1, 4, false, -1)]
        public void ADishsFameFollowsItsStarsAndTheFameLevel(int fameLevel, int stars, bool cheated, int fame)
        {
            PlayerStats.Me.fameLevel = fameLevel;
            var dish = RecipesManager.Me.GetRecipeTemplate(1).GetInstance();
            dish.Stars = stars;

            Assert.Equal(fame, PlayerStats.Me.GetFameDelta(dish, cheated));
        }

        // The exam passes at the mark (8 half-stars, 7 with the Contacts perk): the next level with its floor
        // and a tenth of the following floor; the star then brings its milestone and experience. Failing
        // sets fame to half the next floor.
        [Theory]
        [InlineData(7, false, 0, 50)]
        [InlineData(8, false, 1, 130)]
        [InlineData(7, true, 1, 130)]
        public void TheJurorsMarkDecidesTheStar(int stars, bool contacts, int level, int fame)
        {
            GameStart.SkipTutorial();
            if (contacts)
                SkillSystem.GetPerk<Contacts>().ForceSetUnlock(true);
            PlayerStats.Me.ChangeFame(120);
            EventsManager.Me.InvokeEvent("JurorEvent");
            GameStart.StepUntil(() => EventsManager.Me.IsJurorDay, 1f, "the juror");
            var exam = EventsManager.Me.GetJurorAction();
            PlayerStats.Me.recipesHistory.Add(new RecipeHistory { ID = 1, stars = stars, dayNum = PlayerStats.Me.DayNum });
            GUIKitchen.Me.finalWindow.OpenWindow(null);

            exam.EndAction();
            Checkout.Accept();

            Assert.Equal(level, PlayerStats.Me.fameLevel);
            Assert.Equal(fame, PlayerStats.Me.fame);
            Assert.True(PlayerStats.Me.recipesHistory.Last().scoredByJuror);
            Assert.Equal(level == 1, PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.FirstStarEarned));
        }

        // The jury scores the day's dishes (the critic's twice) out of 5 against three rivals: a long perfect day
        // wins gold (the contest's prize), a bad first contest ends last with the rat trophy.
        [Theory]
        [InlineData(1f, 12, 1, PrizeType.Gold)]
        [InlineData(0.1f, 3, 25, PrizeType.None)]
        public void TheContestPlaceFollowsTheDaysScores(float score, int dishes, int place, PrizeType prize)
        {
            GameStart.SkipTutorial();
            EventsManager.Me.LastContestID = 0;
            for (int i = 0; i < dishes; i++)
                PlayerStats.Me.recipesHistory.Add(new RecipeHistory { ID = 1, finalScore = score, dayNum = PlayerStats.Me.DayNum, scoredByCritic = i == 0 });

            PlayerStats.Me.GetContestScore(PlayerStats.Me.DayNum, out int result);

            Assert.Equal(place, result);
            Assert.Equal(prize, EventsManager.Me.GetEventsPrizes().TryGetValue(0, out var won) ? won : PrizeType.None);
        }

        [Theory]
        [InlineData(1, 300)]
        [InlineData(3, 150)]
        [InlineData(7, 75)]
        [InlineData(25, 25)]
        public void ContestExperienceFollowsThePlace(int place, int experience)
        {
            Assert.Equal(experience, Constants.Me.GetContestExperince(place));
        }
    }
}
