// Experience and levels (R10), the notebook's skills page (R16), the perk choice at a level up (R17), and the
// rules they rest on: level thresholds, skill costs and limits, the reset's price, skills' effects.
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ExperienceTests : GameTest
    {
        public ExperienceTests()
        {
            // No physics matter here: a coarse fixed step keeps whole days fast.
            Time.fixedDeltaTime = 0.5f;
            GameStart.NewGame();
            GameStart.SkipTutorial();
        }

        [Fact]
        public void TwoDaysOfWorkReachLevelOneWithSkillPointsAPerkChoiceAndADecoration()
        {
            var rowNames = new System.Collections.Generic.HashSet<string>();
            GameStart.PlayDay(1f, () => rowNames.UnionWith(GameStart.ExperienceSummary.GetComponentsInChildren<AutoLocalizedText>().Select(t => t.text)));
            Assert.Equal(0, PlayerStats.Me.expLevel);
            Assert.Contains("Day's work", rowNames);

            bool perkOffered = false;
            GameStart.PlayDay(1f, () => perkOffered |= GameStart.PerksScreen.IsActive);

            // 500 a day; every order failed, so no stars.
            Assert.Equal(1000, PlayerStats.Me.experience);
            Assert.Equal(1, PlayerStats.Me.expLevel);
            Assert.True(perkOffered);
            // 3 for the level and 3 taken on the perk screen (its default) instead of a perk.
            Assert.Equal(6, SkillSystem.Me.SkillPoints);
            Assert.False(SkillSystem.Me.CanUnlockPerk);
            Assert.True(DecorationManager.Me.IsDecorationUnlocked(3));
        }

        [Fact]
        public void ThePerkChosenAtALevelUpIsUnlocked()
        {
            PlayerStats.Me.experience = 500;
            GameStart.StepUntil(() => GameStart.PerksScreen.IsActive, 7200f, "the perk choice", 1f);

            // The card is chosen by the press that selects it, then taken, in one frame (the start's player takes the
            // default from a perk screen left shown).
            GameStart.Click(GameStart.PerksScreen.GetComponentsInChildren<GUIPerkItem>().First(i => i.Perk is BusyDay));
            GameStart.Click(GameStart.PerkChoose);
            GameStart.StepUntil(() => !GameManager.Me.DuringNextDayCoroutine, 600f, "the next day", 1f);

            Assert.True(SkillSystem.GetPerk<BusyDay>().IsUnlock);
            Assert.False(SkillSystem.Me.CanUnlockPerk);
            Assert.Equal(3, SkillSystem.Me.SkillPoints);
        }

        [Fact]
        public void TheSkillsPageUpgradesASkillAndItsResetGivesThePointsBackForMoney()
        {
            SkillSystem.Me.SkillPoints = 3;
            PlayerStats.Me.ChangeCash(2000 - PlayerStats.Me.Cash, PlayerStats.CashType.GODDEVIT);
            NotebookTests.OpenAtTheDesk();
            Click(GameStart.SkillsPageButton);
            Assert.True(GameStart.SkillsPage.IsActive);

            Click(GameStart.SkillsPage.GetComponentsInChildren<GUISkillItem>().First(i => i.Skill is LongerRecipeTime));
            Click(GameStart.SkillsPageUpgrade);
            Assert.Equal(1, SkillSystem.GetSkill<LongerRecipeTime>().UpgradeLevel);
            Assert.Equal(2, SkillSystem.Me.SkillPoints);
            // The tab of the skills of level 1 lists that one alone.
            Click(GameStart.SkillsPage.GetComponentsInChildren<UnityEngine.UI.Button>().Single(b => b.name == "Tab2"));
            Assert.IsType<LongerRecipeTime>(Assert.Single(GameStart.SkillsPage.GetComponentsInChildren<GUISkillItem>()).Skill);

            Click(GameStart.SkillsPageReset);
            Assert.True(GameStart.ResetAccept.interactable);
            Assert.Equal("Accept", GameStart.ResetAccept.transform.parent.Find("txtAccept").GetComponent<UnityEngine.UI.Text>().text);
            Click(GameStart.ResetAccept);
            Assert.Equal(0, SkillSystem.GetSkill<LongerRecipeTime>().UpgradeLevel);
            Assert.Equal(3, SkillSystem.Me.SkillPoints);
            Assert.Equal(1000, PlayerStats.Me.Cash);
        }

        // The day's end sums the day's experience: each level passed gives 3 skill points; the levels' table
        // says which bring a perk choice and which decorations.
        [Theory]
        [InlineData(999, 0, 0, false, false)]
        [InlineData(1000, 1, 3, true, false)]
        [InlineData(2500, 2, 6, true, true)]
        [InlineData(128000, 8, 24, true, true)]
        [InlineData(200000, 8, 24, true, true)]
        public void ExperienceSummedAtTheDaysEndSetsTheLevel(int gained, int level, int points, bool perk, bool deco)
        {
            PlayerStats.Me.AddExperience(gained, PlayerStats.ExperienceType.Debug);
            PlayerStats.Me.SumUpLeveling();

            Assert.Equal(level, PlayerStats.Me.expLevel);
            Assert.Equal(points, SkillSystem.Me.SkillPoints);
            Assert.Equal(perk, SkillSystem.Me.CanUnlockPerk);
            Assert.Equal(deco, DecorationManager.Me.IsDecorationUnlocked(6));
        }

        // An upgrade costs the points of the level it leaves (1, 2, 3); it is refused without them, at the top
        // level and below the skill's fame level.
        [Theory]
        [InlineData(5, 0, 0, 1, 4)]
        [InlineData(5, 2, 0, 3, 2)]
        [InlineData(1, 1, 0, 1, 1)]
        [InlineData(5, 3, 0, 3, 5)]
        [InlineData(5, 0, 2, 0, 5)]
        public void AnUpgradeIsPaidWithSkillPoints(int points, int level, int minimalFame, int newLevel, int pointsLeft)
        {
            var skill = SkillSystem.GetSkill<LongerRecipeTime>();
            skill.ForceSetUpgrade(level);
            skill.MinimalFameLevel = minimalFame;
            SkillSystem.Me.SkillPoints = points;

            skill.Upgrade();

            Assert.Equal(newLevel, skill.UpgradeLevel);
            Assert.Equal(pointsLeft, SkillSystem.Me.SkillPoints);
        }

        // The reset costs 1000 for the first, 2000 for the second...; with less money it can't be accepted.
        [Fact]
        public void EachResetCostsMoreAndNeedsTheMoney()
        {
            var skill = SkillSystem.GetSkill<LongerRecipeTime>();
            skill.ForceSetUpgrade(1);
            // The day's own events may have paid something: the money is set.
            PlayerStats.Me.ForceSetCash(999f);
            NotebookTests.OpenAtTheDesk();
            Click(GameStart.SkillsPageButton);
            Click(GameStart.SkillsPageReset);
            Assert.False(GameStart.ResetAccept.interactable);

            PlayerStats.Me.ForceSetCash(4000f);
            Click(GameStart.SkillsPageReset);
            Click(GameStart.ResetAccept);
            Assert.Equal(3000, PlayerStats.Me.Cash);
            skill.ForceSetUpgrade(1);
            Click(GameStart.SkillsPageReset);
            Click(GameStart.ResetAccept);
            Assert.Equal(1000, PlayerStats.Me.Cash);
            Assert.Equal(0, skill.UpgradeLevel);
        }

        // Skills change the rules they name: a longer order time, more experience per star.
        [Theory]
        [InlineData(0, 1f, 30)]
        [InlineData(1, 1.1f, 35)]
        [InlineData(3, 1.3f, 50)]
        public void SkillLevelsChangeOrderTimeAndExperiencePerStar(int level, float timeFactor, int expPerStar)
        {
            SkillSystem.GetSkill<LongerRecipeTime>().ForceSetUpgrade(level);
            SkillSystem.GetSkill<BetterExpReward>().ForceSetUpgrade(level);
            var template = RecipesManager.Me.GetRecipeTemplate(1);

            var order = RecipesManager.Me.StartRecipe(template);

            Assert.Equal(template.estimatedTime * timeFactor, order.estimatedTime, 3);
            Assert.Equal(expPerStar, SkillSystem.GetSkill<BetterExpReward>().GetExpPerStar());
        }
    }
}
