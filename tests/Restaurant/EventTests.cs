// Events and their actions (R14), the intercom (R15), daily quests (R18), achievements through the platform
// layer (R19), and the rules they rest on: event conditions, quest completion, draws and rewards, achievement
// counters.
using System.Collections.Generic;
using System.Linq;
using CS.DailyQuests;
using Example;
using LanleTix;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EventTests : GameTest
    {
        public EventTests()
        {
            Time.fixedDeltaTime = 0.5f;
            GameStart.NewGame();
        }

        static List<BaseDailyQuest> ShownQuests()
            => DailyQuestsPanel.Me.GetComponentsInChildren<DQStandardQuestItem>().Select(i => i.QuestData).ToList();

        static bool IntercomSays(string key)
            => GUIKitchen.Me.intercom.GetComponentsInChildren<IntercomTextPanel>().Any(p => p.tmp.TextID == Localization.Get("intercom_" + key + "_0"));

        [Fact]
        public void ALocalSuppliersVisitPaysSpeaksAndQueuesItsThanksForTheNextDay()
        {
            GameStart.SkipTutorial();
            float cash = PlayerStats.Me.Cash;
            // What the day's roll calls when the supplier's visit is drawn.
            EventsManager.Me.InvokeEvent(10);
            Assert.Equal(cash + 100, PlayerStats.Me.Cash);
            Assert.Contains("SupplierThanks", EventsManager.Me._eventsToTrigger);

            bool spoke = false;
            var day = GameStart.PlayDay(1f, () => spoke |= IntercomSays("EVENT_SUPPLIER_DISCOUNT"));
            GameStart.StepUntil(() => IntercomSays("EVENT_SUPPLIER_THANKS"), 600f, "the supplier's thanks", 1f);

            Assert.True(spoke);
            // Each visit pays 100 on its day and its thanks 50 at the next day's start (the days' own rolls
            // may bring more visits).
            float visits = day.dailyCash[PlayerStats.CashType.PROFIT] / 100f;
            Assert.Equal(0f, (PlayerStats.Me.DailyCash[PlayerStats.CashType.PROFIT] - 50f * visits) % 100f);
        }

        [Fact]
        public void TheWaiterAnnouncesTheServiceOnTheIntercom()
        {
            GameStart.SkipTutorial();
            GameStart.StepUntil(() => IntercomSays("EVENT_SERVING_START"), 3600f, "the serving's announcement", 1f);

            Assert.Equal(DayTimeType.Serve, TimeManager.Me.currentDayTime);
        }

        [Fact]
        public void ADailyQuestDoneByTheDaysEndPaysItsReward()
        {
            PlayerStats.Me.ChangeFameLevel(PlayerStats.Me.ChangeFame(100), false);
            GameStart.SkipTutorial();
            var quest = ShownQuests().Single();

            var day = GameStart.PlayDay(1f);

            // The first star's quests ask the cook to do without help: no reroll, reset, time or repair.
            Assert.Equal(quest.DailyQuestData.Rewards.Experience, day.dailyExp[PlayerStats.ExperienceType.Quest]);
            Assert.Equal(1, PlayerPrefs.GetInt("QuestDone_" + quest.DailyQuestData.ID));
        }

        [Fact]
        public void SpentSkillPointsCountTowardsTheirAchievementOnTheDefaultPlatform()
        {
            GameStart.SkipTutorial();
            SkillSystem.Me.SkillPoints = 6;
            int logged = Debug.Recent.Count;
            NotebookTests.OpenAtTheDesk();
            Click(GameStart.SkillsPageButton);
            Click(GameStart.SkillsPage.GetComponentsInChildren<GUISkillItem>().First(i => i.Skill is BetterTips));
            for (int i = 0; i < 3; i++)
                Click(GameStart.SkillsPageUpgrade);

            Assert.Equal(3, SkillSystem.GetSkill<BetterTips>().UpgradeLevel);
            Assert.Equal(6, ((AchievementsManager.AchievementsManagerSave)AchievementsManager.Me.SaveYourself()).counters["spendSP"]);
            Assert.Equal("NullAchievements", TelteVel.GamingPlatformManager.Achievements.GetType().Name);
            Assert.DoesNotContain(Debug.Recent.Skip(logged), l => l.Contains("Exception"));
        }

        // A random event can't come back before its delay (in days) has run out.
        [Theory]
        [InlineData(0, false)]
        [InlineData(2, false)]
        [InlineData(3, true)]
        public void AnEventWaitsOutItsDelay(int daysPassed, bool canHappen)
        {
            var supplier = Resources.Load<CsimEventsAsset>("EventsData/CsimEventsAsset").events.Single(e => e.Name == "LocalSupplier").CopyObject();
            supplier.TriggerDelay();
            for (int i = 0; i < daysPassed; i++)
                supplier.DecreaseDelay();

            Assert.Equal(canHappen, supplier.CanHappen());
        }

        // A day's random events need their fame level; at a level whose least encounter count is 1 the event
        // always comes (the blogger from the second star, once the third).
        [Theory]
        [InlineData(0, false)]
        [InlineData(3, true)]
        public void TheDaysRollBringsTheEventsOfTheFameLevel(int fameLevel, bool blogger)
        {
            PlayerStats.Me.fameLevel = fameLevel;
            GameStart.SkipTutorial();
            GameStart.Step(1f);
            GameStart.Step(1f);

            Assert.Equal(blogger, EventsManager.Me._currentOngoingEvents.Any(e => e.ID == 12));
            Assert.DoesNotContain(EventsManager.Me._currentOngoingEvents, e => e.ID == 13 && fameLevel < 2);
        }

        // Served dishes with a star count for the quest: three of them complete it.
        [Theory]
        [InlineData(new[] { 2, 2, 2 }, true)]
        [InlineData(new[] { 2, 2, 0 }, false)]
        public void GivingOutDishesCompletesItsQuest(int[] stars, bool completed)
        {
            GameStart.SkipTutorial();
            var quest = new GiveOutDishesQuest();
            quest.Initialize(Resources.Load<DailyQuest>("DailyQuests/GiveOutDishes"));
            foreach (int s in stars)
                PlayerStats.Me.recipesHistory.Add(new RecipeHistory { ID = 1, stars = s, dayNum = PlayerStats.Me.DayNum });

            Assert.Equal(completed, quest.CheckIfCompleted());
        }

        // A quest's money and experience grow with the daily quests skill.
        [Theory]
        [InlineData(0, 20, 100)]
        [InlineData(1, 22, 110)]
        [InlineData(3, 26, 130)]
        public void AQuestsRewardGrowsWithItsSkill(int level, int money, int experience)
        {
            GameStart.SkipTutorial();
            SkillSystem.GetSkill<BetterDailyQuestRewards>().ForceSetUpgrade(level);
            var quest = new NoRerollQuest();
            quest.Initialize(Resources.Load<DailyQuest>("DailyQuests/NoReroll"));
            float cash = PlayerStats.Me.Cash;
            int exp = PlayerStats.Me.SummedDailyExp;

            quest.GetReward();

            Assert.Equal(money, PlayerStats.Me.Cash - cash);
            Assert.Equal(experience, PlayerStats.Me.SummedDailyExp - exp);
        }

        // With the busy day perk two quests come each day, and a day never repeats the day before's.
        [Fact]
        public void TheBusyDayPerkBringsTwoQuestsAndTheNextDayOthers()
        {
            PlayerStats.Me.ChangeFameLevel(PlayerStats.Me.ChangeFame(100), false);
            SkillSystem.GetPerk<BusyDay>().ForceSetUnlock(true);
            GameStart.SkipTutorial();
            var first = ShownQuests().Select(q => q.DailyQuestData.ID).ToList();
            Assert.Equal(2, first.Count);

            GameStart.PlayDay(1f);
            var second = ShownQuests().Select(q => q.DailyQuestData.ID).ToList();

            Assert.Equal(2, second.Count);
            Assert.Empty(first.Intersect(second));
        }

        // Three dishes of three stars or more in a row make the streak; a weaker one breaks it.
        [Theory]
        [InlineData(new[] { 6, 6, 6 }, 3)]
        [InlineData(new[] { 6, 4, 6 }, 1)]
        [InlineData(new[] { 8, 10 }, 2)]
        public void DishesInARowCountForTheirAchievement(int[] stars, int row)
        {
            GameStart.SkipTutorial();
            foreach (int s in stars)
            {
                var dish = RecipesManager.Me.GetRecipeTemplate(1).GetInstance();
                dish.Stars = s;
                PlayerStats.Me.recipesHistory.Add(new RecipeHistory { ID = 1, stars = s, dayNum = PlayerStats.Me.DayNum });
                AchievementsManager.Me.ExecuteEvent(AchievementsManager.Action.RecipeDone, dish);
            }

            Assert.Equal(row, ((AchievementsManager.AchievementsManagerSave)AchievementsManager.Me.SaveYourself()).counters["dishesThreeStarsRow"]);
        }
    }
}
