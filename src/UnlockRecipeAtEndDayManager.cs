/*
 * Decides after a day ends whether to offer the player a choice of recipes to unlock, and shows
 * that window. Events subscribed in Start reset a per-day tally at each day start and add each
 * finished recipe's stars to it. ShowWindow, a coroutine, rebuilds the candidate set from locked
 * recipes minus upgrade targets, upgraded recipes and those the player cannot afford or lacks fame
 * for, trims it at random to a configured maximum, and opens the window only when
 * ShouldForceToUnlock agrees. IsFinished is false while it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;

public class UnlockRecipeAtEndDayManager : LanleTix.Singleton<UnlockRecipeAtEndDayManager>
{
	private class DayStats
	{
		public int EndedRecipesCount;

		public float StarsCollected;

		public DayStats()
		{
			EndedRecipesCount = 0;
			StarsCollected = 0f;
		}

		/// <summary>
		/// Gives 0 when nothing ended or no stars were earned; three recipes with 4, 6 and 8 stars
		/// give 6.
		/// </summary>
		public float GetAverange()
		{
			if (EndedRecipesCount == 0 || StarsCollected == 0f)
			{
				return 0f;
			}
			return StarsCollected / (float)EndedRecipesCount;
		}
	}

	/// <summary>
	/// The save carries only the day count; the binary hooks do nothing and BinaryData reports no
	/// data.
	/// </summary>
	public class UnlockRecipeAtEndDayManagerSave : ISaveable
	{
		public int DayCount;

		public void AfterLoad()
		{
		}

		public void BeforeSave()
		{
		}

		public bool BinaryData(out int id, out byte[] data)
		{
			data = null;
			id = int.MinValue;
			return false;
		}

		public void DeserializeBinary(Dictionary<int, byte[]> data)
		{
		}
	}

	[HideInInspector]
	public int DaysSinceLastUnlockRecipe;

	[HideInInspector]
	public bool IsFinished;

	private DayStats currentDay;

	private HashSet<int> inaccessibleRecipesID;

	private HashSet<Recipe> availableRecipes = new HashSet<Recipe>();

	public ISaveable SaveYourself()
	{
		return new UnlockRecipeAtEndDayManagerSave
		{
			DayCount = DaysSinceLastUnlockRecipe
		};
	}

	private void Start()
	{
		SetAllEvents();
	}

	/// <summary>
	/// Paired with ClearAllEvents, which removes the same two handlers.
	/// </summary>
	private void SetAllEvents()
	{
		TimeManager.Me.OnNormalDayStart += OnNewDay;
		LanleTix.Singleton<RecipesManager>.Me.OnRecipeEnd += OnRecipeEnd;
	}

	public void ClearAllEvents()
	{
		TimeManager.Me.OnNormalDayStart -= OnNewDay;
		LanleTix.Singleton<RecipesManager>.Me.OnRecipeEnd -= OnRecipeEnd;
	}

	public void OnNewDay()
	{
		SetStartDailyValues();
	}

	private void SetStartDailyValues()
	{
		currentDay = new DayStats();
	}

	public void OnRecipeEnd(Recipe r)
	{
		if (r == null)
		{
			UnityEngine.Debug.LogError("Null recipe");
			return;
		}
		// A recipe can end before any day start was seen, so the tally is created on demand.
		if (currentDay == null)
		{
			SetStartDailyValues();
		}
		currentDay.StarsCollected += (float)r.Stars;
		currentDay.EndedRecipesCount++;
	}

	public bool ShouldShowWindow()
	{
		LoadRecipes();
		return ShouldForceToUnlock();
	}

	/// <summary>
	/// Sets IsFinished false, then waits one frame at a time while the window is open; the
	/// candidate set is cleared once it closes or was never opened.
	/// </summary>
	public IEnumerator ShowWindow()
	{
		IsFinished = false;
		if (ShouldShowWindow())
		{
			GUIKitchen.Me.unlockRecipeAtEndDay.OpenWindow(availableRecipes.ToList());
			while (GUIKitchen.Me.unlockRecipeAtEndDay.IsActive)
			{
				yield return null;
			}
		}
		availableRecipes.Clear();
		IsFinished = true;
	}

	private void ShowLog()
	{
		UnityEngine.Debug.Log("Available recipe count: " + availableRecipes.Count);
		string text = "Available recipe list: ";
		foreach (Recipe availableRecipe in availableRecipes)
		{
			text = text + availableRecipe.ID + ",";
		}
		UnityEngine.Debug.Log(text);
		UnityEngine.Debug.Log("Available Recipes, current day averange score: " + currentDay.GetAverange() + ". Know Recipes Count: " + PlayerStats.Me.knownRecipes.Count + ". Require count recipe: " + Constants.Me.CountOfRequireRecipes[PlayerStats.Me.fameLevel] + ". Day: " + PlayerStats.Me.DayNum + ". FameLevel: " + PlayerStats.Me.fameLevel);
	}

	/// <summary>
	/// Returns false when there are no candidates, the day's average is 5 or less, known recipes
	/// already reach the count required for the fame level, or it is day 1 or earlier. Any
	/// exception, such as no tally yet or a fame level outside the array, also gives false.
	/// </summary>
	private bool ShouldForceToUnlock()
	{
		try
		{
			if (availableRecipes.Count <= 0 || currentDay.GetAverange() <= 5f || PlayerStats.Me.knownRecipes.Count >= Constants.Me.CountOfRequireRecipes[PlayerStats.Me.fameLevel] || PlayerStats.Me.DayNum <= 1)
			{
				return false;
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Order matters: ExcludeUpgrades creates the excluded id set, so it must run before the steps
	/// that add to it.
	/// </summary>
	private void LoadRecipes()
	{
		availableRecipes = new HashSet<Recipe>();
		ExcludeUpgrades();
		ExcludeUpgraded();
		ExcludeUnaffordable();
		LoadAvailableRecipes();
	}

	/// <summary>
	/// Reads RecipesManager through its lower-case member, unlike the other calls here.
	/// </summary>
	private void ExcludeUpgraded()
	{
		foreach (Recipe upgradedRecipe in LanleTix.Singleton<RecipesManager>.me.upgradedRecipes)
		{
			inaccessibleRecipesID.Add(upgradedRecipe.ID);
		}
	}

	/// <summary>
	/// Collects every id another recipe upgrades into, so higher tiers are never offered directly.
	/// </summary>
	private void ExcludeUpgrades()
	{
		inaccessibleRecipesID = new HashSet<int>();
		foreach (Recipe item in LanleTix.Singleton<RecipesManager>.Me.GetRecipes())
		{
			if (item.UpgradeID != -1)
			{
				inaccessibleRecipesID.Add(item.UpgradeID);
			}
		}
	}

	/// <summary>
	/// Excluded when the unlock cost is above the player's cooking points or the player's fame
	/// level is below the recipe's required fame.
	/// </summary>
	private void ExcludeUnaffordable()
	{
		foreach (Recipe lockedRecipe in LanleTix.Singleton<RecipesManager>.Me.lockedRecipes)
		{
			if (lockedRecipe.UnlockCost > PlayerStats.Me.cookingPoints || PlayerStats.Me.fameLevel < lockedRecipe.UnlockFame)
			{
				inaccessibleRecipesID.Add(lockedRecipe.ID);
			}
		}
	}

	private void LoadAvailableRecipes()
	{
		foreach (Recipe lockedRecipe in LanleTix.Singleton<RecipesManager>.Me.lockedRecipes)
		{
			if (!inaccessibleRecipesID.Contains(lockedRecipe.ID))
			{
				availableRecipes.Add(lockedRecipe);
			}
		}
		// A failure while building the log is reported but does not stop the set from being
		// trimmed and used.
		try
		{
			ShowLog();
		}
		catch
		{
			UnityEngine.Debug.LogError("Creating UnlockRecipeAtEndDay log failed");
		}
		FitToThreeRecipes();
	}

	/// <summary>
	/// Removes random members until the count fits; five candidates with a maximum of 3 lose two at
	/// random.
	/// </summary>
	private void FitToThreeRecipes()
	{
		while (availableRecipes.Count > Constants.Me.MaxRecipesCountInUnlockRecipeAtEndDayManager)
		{
			availableRecipes.Remove(availableRecipes.RandomElement());
		}
	}
}
