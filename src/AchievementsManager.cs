/*
 * Turns gameplay events into achievement unlocks and stat increments through
 * GamingPlatformManager.Achievements. Callers pass an Action value and an optional payload to
 * ExecuteEvent, which casts the payload and sends it to one handler. Most handlers do nothing in
 * sandbox mode, and many also wait until the first-play tutorial is finished. Streak counters,
 * decoration categories bought and contest wins live in fields that SaveYourself hands to
 * AchievementsManagerSave, and AfterLoad writes them back into the singleton. Quest and
 * cook-school completion are kept in PlayerPrefs under "QuestDone_" and "DoneCookSchool_" keys
 * instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TelteVel;
using LanleTix;

public class AchievementsManager : Singleton<AchievementsManager>
{
	/// <summary>
	/// Ids that ActionCookSchool requires to be marked done before it unlocks
	/// COOKSCHOOL_FINISH_ALL; ResetAchievementPlayerPref also clears them.
	/// </summary>
	[SerializeField]
	private List<int> cookSchoolIds;

	[SerializeField]
	private List<int> questIds;

	/// <summary>
	/// One flag per contest, indexed by contest id. Start sizes it from the EventsManager contest
	/// count, and AfterLoad replaces it with the saved list.
	/// </summary>
	private List<bool> winContests;

	/// <summary>
	/// Handlers index these by string key, so a key missing from this table or from a loaded save
	/// makes that handler throw KeyNotFoundException.
	/// </summary>
	private Dictionary<string, int> counters = new Dictionary<string, int>
	{
		{ "dishesThreeStarsRow", 0 },
		{ "dishesUnlocked", 0 },
		{ "daysWithoutNeedRefund", 0 },
		{ "dishesUpgraded", 0 },
		{ "lightTurnOff", 0 },
		{ "spendSP", 0 }
	};

	/// <summary>
	/// ActionDecoration assigns through the indexer, so a type not listed here is added as a new
	/// entry and must then also be true before the all-category unlock.
	/// </summary>
	private Dictionary<KitchenSceneDecoration.DecorationType, bool> boughtDecoFromCategory = new Dictionary<KitchenSceneDecoration.DecorationType, bool>
	{
		{
			KitchenSceneDecoration.DecorationType.WALL_0,
			false
		},
		{
			KitchenSceneDecoration.DecorationType.WALL_1,
			false
		},
		{
			KitchenSceneDecoration.DecorationType.WALL_2,
			false
		},
		{
			KitchenSceneDecoration.DecorationType.FLOOR,
			false
		},
		{
			KitchenSceneDecoration.DecorationType.CEILING,
			false
		}
	};

	/// <summary>
	/// True only while a Running coroutine is counting; both of its exits set it back to false.
	/// </summary>
	[HideInInspector]
	public bool isRunning;

	private void Start()
	{
		// Starts with every contest not won. ActionEvents indexes it with LastContestID, so that
		// id must be below the contest count.
		winContests = new List<bool>(new bool[Singleton<EventsManager>.Me.Contests.Count]);
		foreach (int questId in questIds)
		{
			// Writes 0 only when the key is missing, so completion already stored from earlier
			// sessions is kept.
			if (!PlayerPrefs.HasKey("QuestDone_" + questId))
			{
				PlayerPrefs.SetInt("QuestDone_" + questId, 0);
			}
		}
	}

	/// <summary>
	/// Payload types by action: Recipe, FameInfo and CookSchoolClass are read with 'as' and become
	/// null on a mismatch. The int, bool, string and DecorationType actions use direct casts, which
	/// throw on a wrong type or on null for value types. Action values with no case are ignored.
	/// </summary>
	public void ExecuteEvent(Action action, object o = null)
	{
		switch (action)
		{
		case Action.RecipeDone:
			ActionRecipeDone(o as Recipe);
			break;
		case Action.Refund:
			ActionRefund();
			break;
		case Action.GetFame:
			ActionGetFame((int)o);
			break;
		case Action.GetFameLevel:
			ActionGetFameLevel(o as FameInfo);
			break;
		case Action.DishInspector:
			ActionDishInspector();
			break;
		case Action.DishUnlocked:
			ActionDishUnlocked();
			break;
		case Action.Money:
			ActionMoney((int)o);
			break;
		case Action.NoRefundDay:
			ActionNoRefundDay();
			break;
		case Action.Repair:
			ActionRepair((int)o);
			break;
		case Action.Decoration:
			ActionDecoration((KitchenSceneDecoration.DecorationType)o);
			break;
		case Action.Destroy:
			ActionDestroy();
			break;
		case Action.DishUpgrade:
			ActionDishUpgrade();
			break;
		case Action.LightsTurnOff:
			ActionSwitchLight((bool)o);
			break;
		case Action.CookSchool:
			ActionCookSchool(o as CookSchoolClass);
			break;
		case Action.Dump:
			GamingPlatformManager.Achievements.IncrementAchievement("S_DUMP", 1);
			break;
		case Action.FinishTutorial:
			ActionFinishTutorial();
			break;
		case Action.Events:
			ActionEvents();
			break;
		case Action.FinishCareer:
			ActionFinishCareer();
			break;
		case Action.SpendSP:
			ActionSpendSP((int)o);
			break;
		case Action.Run:
			// Each call starts its own 30-second coroutine, and all of them write the shared
			// isRunning flag.
			StartCoroutine(Running(30f));
			break;
		case Action.Quest:
			ActionQuest((string)o);
			break;
		}
	}

	/// <summary>
	/// Only keys that already exist are reset to 0. Missing keys stay missing, which the completion
	/// checks also treat as not done. The in-memory counters are not touched.
	/// </summary>
	public void ResetAchievementPlayerPref()
	{
		foreach (int questId in questIds)
		{
			if (PlayerPrefs.HasKey("QuestDone_" + questId))
			{
				PlayerPrefs.SetInt("QuestDone_" + questId, 0);
			}
		}
		foreach (int cookSchoolId in cookSchoolIds)
		{
			if (PlayerPrefs.HasKey("DoneCookSchool_" + cookSchoolId))
			{
				PlayerPrefs.SetInt("DoneCookSchool_" + cookSchoolId, 0);
			}
		}
	}

	private void ActionRecipeDone(Recipe r)
	{
		// This unlock comes before the sandbox check, so it also fires in sandbox mode.
		GamingPlatformManager.Achievements.UnlockAchievement("DISH_FIRST_N");
		if (!Singleton<SandboxManager>.Me.IsSandBox)
		{
			GamingPlatformManager.Achievements.UpdateBitStat("A_DISHES", forceUpdate: true, r.ID, new KeyValuePair<string, int[]>("DISH_ALL_DONE", Singleton<RecipesManager>.Me.allRecipesBitMask));
			if (r.currentTime <= r.estimatedTime)
			{
				GamingPlatformManager.Achievements.IncrementAchievement("DISHES_ON_TIME", 1);
			}
			// Consecutive dishes with Stars of 6 or more build the streak, and any lower dish
			// resets it to 0. For example, 6, 7 and 9 give 1, 2 and 3 and unlock at the third
			// dish, while a 5 in between starts over.
			if (r.Stars >= 6)
			{
				counters["dishesThreeStarsRow"]++;
				if (counters["dishesThreeStarsRow"] >= 3)
				{
					GamingPlatformManager.Achievements.UnlockAchievement("DISH_THREE_STARS_3_ROW");
				}
			}
			else
			{
				counters["dishesThreeStarsRow"] = 0;
			}
			if (r.Stars >= 8 && r.currentTime <= r.estimatedTime)
			{
				GamingPlatformManager.Achievements.UnlockAchievement("DISH_FOUR_STARS_ON_TIME");
			}
			if (r.Stars == Constants.Me.maxStars)
			{
				GamingPlatformManager.Achievements.UnlockAchievement("DISH_FIVE_STARS_N");
				GamingPlatformManager.Achievements.IncrementAchievement("S_DISH_FIVE_STARS", 1);
				GamingPlatformManager.Achievements.UnlockAchievement("FIVE_STARS_" + r.ID);
				GamingPlatformManager.Achievements.UpdateBitStat("A_DISHES_FIVE_STAR", forceUpdate: true, r.ID, new KeyValuePair<string, int[]>("DISH_FIVE_STARS_ALL", Singleton<RecipesManager>.Me.allRecipesBitMask));
			}
			if (FirstPlayTutorial.Me.FirstPlayFinished)
			{
				// Reads the newest history entry, so an empty history throws
				// ArgumentOutOfRangeException. Mathf.Round rounds halves to even, so a tip of 2.5
				// adds 2 and 0.4 adds nothing.
				RecipeHistory recipeHistory = PlayerStats.Me.recipesHistory[PlayerStats.Me.recipesHistory.Count - 1];
				int num = (int)Mathf.Round(recipeHistory.tip);
				if (num > 0)
				{
					GamingPlatformManager.Achievements.IncrementAchievement("TIP_TOTAL", num);
				}
			}
		}
	}

	private void ActionRefund()
	{
		if (!Singleton<SandboxManager>.Me.IsSandBox)
		{
			GamingPlatformManager.Achievements.IncrementAchievement("DISHES_REFUNDS", 1);
			// Adds the newest history entry's profit, rounded to the nearest int, to S_REFUND.
			RecipeHistory recipeHistory = PlayerStats.Me.recipesHistory[PlayerStats.Me.recipesHistory.Count - 1];
			GamingPlatformManager.Achievements.IncrementAchievement("S_REFUND", Mathf.RoundToInt(recipeHistory.profit));
		}
	}

	private void ActionGetFame(int delta)
	{
		if (!Singleton<SandboxManager>.Me.IsSandBox && FirstPlayTutorial.Me.FirstPlayFinished)
		{
			GamingPlatformManager.Achievements.IncrementAchievement("GAINED_FAME_POINTS", delta);
		}
	}

	private void ActionGetFameLevel(FameInfo fi)
	{
		if (!Singleton<SandboxManager>.Me.IsSandBox)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("FAME_LEVEL_" + fi.level);
		}
	}

	private void ActionDishInspector()
	{
		// The history is read before the sandbox check, so an empty history throws here even in
		// sandbox mode. A value of 10 unlocks both the four-star and five-star inspector
		// achievements.
		RecipeHistory recipeHistory = PlayerStats.Me.recipesHistory[PlayerStats.Me.recipesHistory.Count - 1];
		if (!Singleton<SandboxManager>.Me.IsSandBox)
		{
			if (recipeHistory.stars >= 8)
			{
				GamingPlatformManager.Achievements.UnlockAchievement("DISH_FOUR_STARS_INSPECTOR");
			}
			if (recipeHistory.stars == 10)
			{
				GamingPlatformManager.Achievements.UnlockAchievement("DISH_FIVE_STARS_INSPECTOR");
			}
			if (recipeHistory.stars == 2)
			{
				GamingPlatformManager.Achievements.UnlockAchievement("DISH_ONE_STAR_INSPECTOR");
			}
		}
	}

	private void ActionDishUnlocked()
	{
		if (!Singleton<SandboxManager>.Me.IsSandBox && FirstPlayTutorial.Me.FirstPlayFinished)
		{
			// With the > tests, unlocks fire on the 1st, 5th, 15th and 25th counted dish. Only
			// unlocks after the tutorial and outside sandbox mode are counted.
			counters["dishesUnlocked"]++;
			if (counters["dishesUnlocked"] > 0)
			{
				GamingPlatformManager.Achievements.UnlockAchievement("DISH_UNLOCKED");
			}
			if (counters["dishesUnlocked"] > 4)
			{
				GamingPlatformManager.Achievements.UnlockAchievement("DISH_UNLOCKED_5");
			}
			if (counters["dishesUnlocked"] > 14)
			{
				GamingPlatformManager.Achievements.UnlockAchievement("DISH_UNLOCKED_15");
			}
			if (counters["dishesUnlocked"] > 24)
			{
				GamingPlatformManager.Achievements.UnlockAchievement("DISH_UNLOCKED_25");
			}
			if (Singleton<RecipesManager>.Me.lockedRecipes.Count == 0)
			{
				GamingPlatformManager.Achievements.UnlockAchievement("DISH_UNLOCKED_ALL");
			}
		}
	}

	private void ActionMoney(int profit)
	{
		GamingPlatformManager.Achievements.IncrementAchievement("S_MONEY", Mathf.RoundToInt(profit));
	}

	private void ActionNoRefundDay()
	{
		if (Singleton<SandboxManager>.Me.IsSandBox || !FirstPlayTutorial.Me.FirstPlayFinished)
		{
			return;
		}
		// Counts today's history entries that did not need a refund. At least 4 qualify the day,
		// and 3 qualifying days in a row unlock the streak. Each qualifying call adds 1, and any
		// day below 4 resets the count to 0.
		List<RecipeHistory> list = new List<RecipeHistory>();
		foreach (RecipeHistory recipes in PlayerStats.Me.recipesHistory)
		{
			if (recipes.dayNum == PlayerStats.Me.DayNum && !recipes.refundNeeded)
			{
				list.Add(recipes);
			}
		}
		if (list.Count >= 4)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("NO_REFUND_DAY");
			counters["daysWithoutNeedRefund"]++;
			if (counters["daysWithoutNeedRefund"] >= 3)
			{
				GamingPlatformManager.Achievements.UnlockAchievement("NO_REFUND_3_DAYS_ROW");
			}
		}
		else
		{
			counters["daysWithoutNeedRefund"] = 0;
		}
	}

	private void ActionRepair(int price)
	{
		if (!Singleton<SandboxManager>.Me.IsSandBox && FirstPlayTutorial.Me.FirstPlayFinished)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("REPAIR_FIRST");
			GamingPlatformManager.Achievements.IncrementAchievement("REPAIR_COUNT", 1);
			if (FirstPlayTutorial.Me.FirstPlayFinished)
			{
				GamingPlatformManager.Achievements.IncrementAchievement("REPAIR_TOTAL_COST", price);
			}
		}
	}

	private void ActionDecoration(KitchenSceneDecoration.DecorationType type)
	{
		if (Singleton<SandboxManager>.Me.IsSandBox)
		{
			return;
		}
		GamingPlatformManager.Achievements.UnlockAchievement("DECO_BUY");
		boughtDecoFromCategory[type] = true;
		int num = 0;
		// Stops at the first category not bought. num can only reach Count when every value is
		// true, so the unlock fires in the last iteration.
		foreach (KeyValuePair<KitchenSceneDecoration.DecorationType, bool> category in boughtDecoFromCategory)
		{
			if (!category.Value)
			{
				break;
			}
			num++;
			if (num == boughtDecoFromCategory.Count)
			{
				GamingPlatformManager.Achievements.UnlockAchievement("DECO_BUY_ALL_CATEGORY");
			}
		}
	}

	private void ActionDestroy()
	{
		if (FirstPlayTutorial.Me.FirstPlayFinished)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("DESTROY");
			// Checks how many stands are broken at the moment of the call, not a running total.
			if (Singleton<StandsManager>.Me.BrokenStands.Count >= 5)
			{
				GamingPlatformManager.Achievements.UnlockAchievement("DESTROY_5");
			}
		}
	}

	/// <summary>
	/// Unlike most handlers, this one has no sandbox or tutorial check. The counter unlocks at 5,
	/// 15 and 25 upgrades.
	/// </summary>
	private void ActionDishUpgrade()
	{
		GamingPlatformManager.Achievements.UnlockAchievement("DISH_UPGRADE");
		counters["dishesUpgraded"]++;
		if (counters["dishesUpgraded"] >= 5)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("DISH_UPGRADE_5");
		}
		if (counters["dishesUpgraded"] >= 15)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("DISH_UPGRADE_15");
		}
		if (counters["dishesUpgraded"] >= 25)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("DISH_UPGRADE_25");
		}
		if (Singleton<RecipesManager>.Me.lockedRecipes.Count == 0)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("DISH_UPGRADE_25_ALL");
		}
	}

	private void ActionSwitchLight(bool isTurningOff)
	{
		// Keeps a net count of turn-offs minus turn-ons, which can go negative. For example, 7
		// offs and 1 on give 6 and unlock.
		if (isTurningOff)
		{
			counters["lightTurnOff"]++;
		}
		else
		{
			counters["lightTurnOff"]--;
		}
		if (counters["lightTurnOff"] >= 6)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("LIGHTS_OFF");
		}
	}

	private void ActionCookSchool(CookSchoolClass finishedCookSchool)
	{
		GamingPlatformManager.Achievements.UnlockAchievement("COOKSCHOOL_FINISH");
		// The finished class is recorded even if its id is not in cookSchoolIds. Every listed id
		// needs an existing key with value 1; an empty list leaves flag true and unlocks at once.
		PlayerPrefs.SetInt("DoneCookSchool_" + finishedCookSchool.id, 1);
		bool flag = true;
		foreach (int cookSchoolId in cookSchoolIds)
		{
			if (PlayerPrefs.HasKey("DoneCookSchool_" + cookSchoolId))
			{
				if (PlayerPrefs.GetInt("DoneCookSchool_" + cookSchoolId) != 1)
				{
					flag = false;
				}
			}
			else
			{
				flag = false;
			}
			if (!flag)
			{
				break;
			}
		}
		if (flag)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("COOKSCHOOL_FINISH_ALL");
		}
	}

	private void ActionFinishTutorial()
	{
		GamingPlatformManager.Achievements.UnlockAchievement("FINISH_TUTORIAL");
		int num = 0;
		// Scans the whole recipe history for entries with stars of 8 or more. It unlocks on the
		// third and stops, so the unlock fires at most once per call.
		foreach (RecipeHistory recipes in PlayerStats.Me.recipesHistory)
		{
			if (recipes.stars >= 8)
			{
				num++;
			}
			if (num >= 3)
			{
				GamingPlatformManager.Achievements.UnlockAchievement("3_DISHES_4_STARS_IN_FIRST_2_DAYS");
				break;
			}
		}
	}

	private void ActionEvents()
	{
		GamingPlatformManager.Achievements.UnlockAchievement("GOLD_STATUE");
		// Marks the latest contest as won, then returns at the first contest not yet won. If all
		// contests are won, or the list is empty, it falls through to the unlock.
		winContests[Singleton<EventsManager>.Me.LastContestID] = true;
		foreach (bool winContest in winContests)
		{
			if (!winContest)
			{
				return;
			}
		}
		GamingPlatformManager.Achievements.UnlockAchievement("GOLD_STATUE_ALL");
	}

	private void ActionFinishCareer()
	{
		// Each check is separate; a milestone that CheckMilestone reports as never reached earns
		// its achievement.
		if (Singleton<SkillSystem>.Me.GetAllUnlockedPerks().Count == 0 && Singleton<SkillSystem>.Me.GetAllUnlockedSkills().Count == 0)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("FINISH_WITHOUT_SKILLS_PERKS");
		}
		if (!PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.Refund))
		{
			GamingPlatformManager.Achievements.UnlockAchievement("NO_REFUND_CARRER");
		}
		if (!PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.FailedQuest))
		{
			GamingPlatformManager.Achievements.UnlockAchievement("FINISH_WITH_ALL_QUESTS_PASS");
		}
		if (!PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.DirtyKitchenAtEndDay))
		{
			GamingPlatformManager.Achievements.UnlockAchievement("KITCHEN_CLEAN_AFTER_DAY");
		}
	}

	private void ActionSpendSP(int lastSpendSP)
	{
		// Accumulates across calls. For example, spending 100 and then 60 gives 160, which is at
		// least 150 and unlocks.
		counters["spendSP"] += lastSpendSP;
		if (counters["spendSP"] >= 150)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("150_SP");
		}
	}

	/// <summary>
	/// Adds each frame's delta time. It stops early on any frame where the walk acceleration is 0
	/// or no movement axis is held, so the run must be continuous for the whole time. The first
	/// check runs in the same frame the coroutine starts.
	/// </summary>
	public IEnumerator Running(float time)
	{
		isRunning = true;
		float timer = 0f;
		while (time > timer)
		{
			timer += Time.deltaTime;
			if (Player.Me.currentWalkAcc == 0f || !IsPressedMovingInput())
			{
				isRunning = false;
				yield break;
			}
			yield return null;
		}
		isRunning = false;
		GamingPlatformManager.Achievements.UnlockAchievement("RUNNER");
	}

	private bool IsPressedMovingInput()
	{
		// Returns true when either the horizontal or the vertical axis is non-zero.
		return (JoyfulInput.GetAxis("Horizontal", InputLibraryType.BOTH) == 0f && JoyfulInput.GetAxis("Vertical", InputLibraryType.BOTH) == 0f) ? false : true;
	}

	private void ActionQuest(string o)
	{
		// The key is built from the string payload, while the check below builds keys from the int
		// questIds, so the payload must match an id's text. An empty questIds list unlocks
		// DONE_ALL_QUEST at once.
		PlayerPrefs.SetInt("QuestDone_" + o, 1);
		bool flag = true;
		foreach (int questId in questIds)
		{
			if (PlayerPrefs.HasKey("QuestDone_" + questId))
			{
				if (PlayerPrefs.GetInt("QuestDone_" + questId) != 1)
				{
					flag = false;
				}
			}
			else
			{
				flag = false;
			}
			if (!flag)
			{
				break;
			}
		}
		if (flag)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("DONE_ALL_QUEST");
		}
	}

	public ISaveable SaveYourself()
	{
		AchievementsManagerSave achievementsManagerSave = new AchievementsManagerSave();
		// Stores references to the live collections, not copies, so later changes before the data
		// is written also appear in the save.
		achievementsManagerSave.counters = counters;
		achievementsManagerSave.boughtDecoFromCategory = boughtDecoFromCategory;
		achievementsManagerSave.WinContests = winContests;
		return achievementsManagerSave;
	}

	public enum Action
	{
		RecipeDone,
		Refund,
		GetFame,
		GetFameLevel,
		DishInspector,
		DishUnlocked,
		Money,
		NoRefundDay,
		Repair,
		Decoration,
		Destroy,
		DishUpgrade,
		LightsTurnOff,
		CookSchool,
		Dump,
		FinishTutorial,
		Events,
		FinishCareer,
		SpendSP,
		Run,
		Quest
	}

	public class AchievementsManagerSave : ISaveable
	{
		public Dictionary<string, int> counters;

		public Dictionary<KitchenSceneDecoration.DecorationType, bool> boughtDecoFromCategory;

		public List<bool> WinContests;

		/// <summary>
		/// Replaces the singleton's collections wholesale. A save missing a counter key or a
		/// decoration entry, or holding a null list, makes the matching handlers throw or lose
		/// progress checks.
		/// </summary>
		public void AfterLoad()
		{
			Singleton<AchievementsManager>.Me.counters = counters;
			Singleton<AchievementsManager>.Me.boughtDecoFromCategory = boughtDecoFromCategory;
			Singleton<AchievementsManager>.Me.winContests = WinContests;
		}

		public void BeforeSave()
		{
		}

		public bool BinaryData(out int id, out byte[] data)
		{
			// Reports no binary payload: it returns false with null data and int.MinValue as the
			// id.
			data = null;
			id = int.MinValue;
			return false;
		}

		public void DeserializeBinary(Dictionary<int, byte[]> data)
		{
		}
	}
}
