/*
 * Schedules, runs, scores and ends the kitchen's orders ("recipes") during the serve period, built
 * on a fixed array of recipe templates. On each simulation tick, Update advances serveTime, starts
 * scheduled RecipeStart entries once they are due, and draws new orders while the summed workload
 * of running orders is below the fame level's minimum. It also moves running orders through
 * NEAR_END, OVERTIME and FAILURE, and ends failed orders after its loop. Draws are weighted by
 * availability points: a drawn recipe's points are spread over the others. EndRecipe turns a
 * finished order into RecipeHistory, fame and cooking points. Availability points and serveTime
 * are saved and restored through AvailabilitySave and LoadServeTime.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using TelteVel;
using LanleTix;

/// <summary>
/// Reached through the Singleton base. RecipeStart's JSON constructor looks templates up through
/// it, so this instance must exist before saved schedules are deserialized.
/// </summary>
public class RecipesManager : Singleton<RecipesManager>
{
	/// <summary>
	/// Template array set in the inspector or replaced through SetRecipes. Running orders are
	/// instances made by GetInstance, not these templates.
	/// </summary>
	[SerializeField]
	private Recipe[] recipes;

	/// <summary>
	/// Running order instances. Update iterates this list, so code on that path must not remove
	/// from it directly; failures go through toRemove instead.
	/// </summary>
	[HideInInspector]
	public List<Recipe> currentRecipes = new List<Recipe>();
	[HideInInspector]
	public List<Recipe> knownRecipes = new List<Recipe>();
	[HideInInspector]
	public List<Recipe> lockedRecipes = new List<Recipe>();
	[HideInInspector]
	public List<Recipe> upgradedRecipes = new List<Recipe>();
	/// <summary>
	/// Orders scheduled for later in the day, kept in insertion order, not time order.
	/// MoveDailyRecipes works on list positions.
	/// </summary>
	[HideInInspector]
	public List<RecipeStart> forThisDayRecipes = new List<RecipeStart>();

	public System.Action OnRecipeUpgrade;

	/// <summary>
	/// Set when the juror's order was due but no order had spawned yet today; the next draw then
	/// becomes the juror's order.
	/// </summary>
	[HideInInspector]
	public bool isJurorNext;
	/// <summary>
	/// Current dish of the day. It gets extra entries in availableRecipes, which raises its share
	/// of weighted draws.
	/// </summary>
	[HideInInspector]
	public Recipe dishDelDia;

	/// <summary>
	/// Ten ints, so 320 bits: recipe ID n sets bit n % 32 of int n / 32.
	/// </summary>
	public int[] allRecipesBitMask;

	/// <summary>
	/// Weighted draw pool. It can hold several entries for the same template; GetDishOfTheDay adds
	/// those for the dish of the day.
	/// </summary>
	private List<RecipeAvailability> availableRecipes = new List<RecipeAvailability>();

	/// <summary>
	/// Running total of every shift applied by MoveDailyRecipes. NextDay resets it.
	/// </summary>
	private float timeSkipped;

	/// <summary>
	/// When true, only STARTED and NEAR_END orders count toward workload, so orders in overtime or
	/// already failed no longer block new draws.
	/// </summary>
	public bool IgnoreOvertimeInIntensity = true;

	public float recipesMargin = 0.25f;
	/// <summary>
	/// Extra chance added to fame's base chance of attaching a drawn order to an event. Set to
	/// minus the base chance right after a hit, which works as a one-draw cooldown.
	/// </summary>
	public float increasedEventChance;

	/// <summary>
	/// Set when a draw finds nothing that fits. No more orders are drawn, and the day skips to
	/// cleaning once the running orders are gone.
	/// </summary>
	[HideInInspector]
	public bool kitchenIsClosing;


	/// <summary>
	/// Failures collected during Update's per-recipe loop, then ended after it. Update clears this
	/// list at the start of each tick.
	/// </summary>
	private List<Recipe> toRemove = new List<Recipe>();

	public event System.Action<Recipe> OnRecipeStart;

	public System.Action<Recipe> OnRecipeEnd;

	public bool active;

	private Coroutine additionalRecipeCorutine;

	/// <summary>
	/// Seconds of serve time elapsed today. It grows by the sim tick time in Serve, in Clean, or
	/// during the tutorial. NextDay resets it and LoadServeTime restores it.
	/// </summary>
	private float serveTime;

	/// <summary>
	/// Seconds since the last review pass. Update subtracts 15 each time a pass runs, so any
	/// leftover carries into the next pass.
	/// </summary>
	private float timeSinceLastReviewCheck;
	private float timeBetweenReviewChecks = 15;

	/// <summary>
	/// Share of the serve period that the rush-time timeline fills with extra orders; the rest sets
	/// its start delay.
	/// </summary>
	[Range(0, 1)]
	public float rushHoursMultipler = 0.33f;

	private List<RecipeStart> forThisDayRecipesAdditional = new List<RecipeStart>();
	public bool disallowRecipeTrigger = false;

	/// <summary>
	/// Sum of WorkloadIntensity over running orders, or 0 when none qualify. Example: orders of 2
	/// and 1.5 in STARTED plus 3 in OVERTIME give 3.5 when IgnoreOvertimeInIntensity is set, and
	/// 6.5 when it is not.
	/// </summary>
	public float CurrentDishIntensity
	{
		get
		{
			if (IgnoreOvertimeInIntensity)
			{
				List<Recipe> recipes = currentRecipes.Where(p => p.timeStage == Recipe.RecipeTimeStage.STARTED || p.timeStage == Recipe.RecipeTimeStage.NEAR_END).ToList();
				if (recipes.Count > 0)
				{
					return recipes.Sum(p => p.WorkloadIntensity);
				}
				else
					return 0;
			}
			else
				return currentRecipes.Sum(p => p.WorkloadIntensity);
		}
	}

	public float ServeTime
	{
		get
		{
			return serveTime;
		}
	}

	/// <summary>
	/// Serializable pair of recipe ID and availability points, written by GetAvailability and read
	/// by LoadAvailability.
	/// </summary>
	[System.Serializable]
	public class AvailabilitySave
	{
		public int recipeID;
		public float avPoints;
		public AvailabilitySave(int id, float value)
		{
			recipeID = id;
			avPoints = value;
		}
	}

	/// <summary>
	/// Entry in the weighted draw pool. Its points are its relative chance of being drawn.
	/// </summary>
	[System.Serializable]
	public class RecipeAvailability
	{
		public Recipe recipeTemplate;
		public float recipeAvailabilityPoints;

		/// <summary>
		/// New entries start with 10 points.
		/// </summary>
		public RecipeAvailability(Recipe r)
		{
			recipeTemplate = r;
			recipeAvailabilityPoints = 10;
		}

		public RecipeAvailability(Recipe r, float points)
		{
			recipeTemplate = r;
			recipeAvailabilityPoints = points;
		}

		/// <summary>
		/// Returns -1 when there is no template, so lookups by ID never match such an entry.
		/// </summary>
		public int RecipeId
		{
			get
			{
				if (recipeTemplate != null)
				{
					return recipeTemplate.ID;
				}
				return -1;
			}
		}
	}

	/// <summary>
	/// A scheduled order: a template plus the serve time at which it becomes due. Only id, time,
	/// modifiers and saveID go to JSON; the template and the started flag are rebuilt or reset on
	/// load.
	/// </summary>
	[System.Serializable]
	public class RecipeStart
	{
		[JsonIgnore]
		public Recipe recipe;

		public int id;
		public float time;
		public RecipeModifiers modifiers;
		public string saveID;
		[JsonIgnore]
		public bool started;

		/// <summary>
		/// Builds an entry from a template with neutral modifiers: five multipliers of 1, then the
		/// remaining constructor values.
		/// </summary>
		public RecipeStart(Recipe recipe, float time)
		{
			this.recipe = recipe;
			this.time = time;
			this.modifiers = new RecipeModifiers(1, 1, 1, 1, 1, 1, 0, true, false, false);
			id = recipe.ID;
			// The key is the ID followed by the time as text. ID 12 at time 45.5 gives "1245.5".
			// StartRecipe uses it to find the event that holds this entry.
			saveID = id.ToString() + time;
			Debug.Log(saveID);
		}

		/// <summary>
		/// Used by Json.NET. It resolves the template from the singleton's array.
		/// </summary>
		[JsonConstructor]
		public RecipeStart(int id, float time)
		{
			this.id = id;
			this.time = time;
			this.modifiers = new RecipeModifiers(1, 1, 1, 1, 1, 1, 0, true, false, false);
			try
			{
				// First throws when no template has this ID. The catch then logs it, and both
				// recipe and saveID stay unset.
				recipe = Singleton<RecipesManager>.Me.recipes.First(r => r.ID == id);
				saveID = id.ToString() + time;
			} catch
			{
				Debug.LogError("Missing recipe with id: " + id);
			}
		}
	}

	/// <summary>
	/// Schedules the replacement before ending the old order. EndRecipe may then pull the schedule
	/// forward when no order is left running. The old order ends without scoring or history.
	/// </summary>
	public void SwitchRecipes(RecipeStart newRecipe, Recipe toReroll)
	{
		forThisDayRecipes.Add(newRecipe);
		EndRecipe(toReroll, false, -1, true, true);
	}

	/// <summary>
	/// Same template ID and the same elapsed time. Reads rs.recipe, so the entry must have a
	/// template.
	/// </summary>
	public static bool IsSameRecipe(RecipeStart rs, Recipe r)
	{
		return rs.recipe.ID == r.ID && rs.recipe.currentTime == r.currentTime;
	}

	/// <summary>
	/// Returns 0 for an unknown ID.
	/// </summary>
	public float GetRecipeEstimatedTime(int recipeID)
	{
		Recipe recipe = recipes.FirstOrDefault(r => r.ID == recipeID);
		return recipe != null ? recipe.estimatedTime : 0f;
	}

	/// <summary>
	/// Returns a new list, so callers can change it without touching the templates.
	/// </summary>
	public List<Recipe> GetRecipes()
	{
		return recipes.ToList();
	}

	public void SetRecipes(Recipe[] incomingRecipeList)
	{
		recipes = incomingRecipeList;
	}

	/// <summary>
	/// Builds allRecipesBitMask from the templates. IDs of 320 and up fold into chunk 0. Example:
	/// ID 37 goes to chunk 1, bit 5.
	/// </summary>
	protected override void Init()
	{
		base.Init();
		active = false;
		allRecipesBitMask = new int[10];
		foreach (var r in recipes)
		{
			if (r == null)
				continue;
			int chunk = r.ID / 32;
			if (chunk >= allRecipesBitMask.Length)
				chunk = 0;

			allRecipesBitMask[chunk] = allRecipesBitMask[chunk].SetBitToInt(r.ID % 32, true);
		}
	}

	public void OnNewGameStart()
	{
		disallowRecipeTrigger = false;
	}

	/// <summary>
	/// Seconds left in today's serve period. Outside the Serve phase it returns 0, so draws made
	/// then find no recipe that fits.
	/// </summary>
	private float GetRemainingServeTime()
	{
		float time = 0;
		if (TimeManager.Me.GetCurrentDayTime == DayTimeType.Serve)
		{
			time = TimeManager.Me.GetServePeriodTimeInSeconds() - serveTime;
		}
		return time;
	}

	/// <summary>
	/// True when, after recipeDelay, no pool entry's estimated time plus the longest first-order
	/// delay still fits in the serve period. Always false once that time is used up.
	/// </summary>
	private bool IsLastRecipe(Recipe r, float recipeDelay, FameInfo fi)
	{
		float remainingTime = GetRemainingServeTime() - recipeDelay;

		if (remainingTime > 0)
		{
			return !availableRecipes.Any(d => d.recipeTemplate.estimatedTime + fi.firstRecipeMax < remainingTime);
		}
		return false;
	}

	/// <summary>
	/// True if an order was served today, is scheduled, or is running.
	/// </summary>
	private bool OneOrderAlreadySpawnedToday()
	{
		return PlayerStats.Me.recipesHistory.Any(d => d.dayNum == PlayerStats.Me.DayNum) || forThisDayRecipes.Count > 0 || currentRecipes.Count > 0;
	}

	/// <summary>
	/// Picks a pool entry whose workload fits under the intensity cap and whose time fits before
	/// the serve period ends. It returns a RecipeStart at serveTime plus a random delay, or null.
	/// IntensityToIgnore lets a caller leave some running workload out of the check. Example: a cap
	/// of 5 with 3.5 running admits only recipes of 1.5 or less.
	/// </summary>
	public RecipeStart TryDrawRecipe(FameInfo fi, float IntensityToIgnore = 0f)
	{
		float firstRecipeTime = Random.Range(fi.firstRecipeMin, fi.firstRecipeMax);
		float remainingTime = GetRemainingServeTime() - firstRecipeTime;
		float currentMaxIntensity = fi.maxDishIntensity;

		if (IsHigherIntensityPeriod(fi))
		{
			currentMaxIntensity = fi.rushHoursMaxIntensity;
		}

		float currentDishIntensity = CurrentDishIntensity - IntensityToIgnore;

		List<RecipeAvailability> availableRecipesRestricted = availableRecipes.Where(d => d.recipeTemplate.WorkloadIntensity <= currentMaxIntensity - currentDishIntensity && d.recipeTemplate.estimatedTime < remainingTime).ToList();

		// On contest days the candidates are further limited to the contest recipes.
		if (Singleton<EventsManager>.me.ContestDay)
		{
			List<Recipe> contestRecipes = Singleton<EventsManager>.me.GetContestRecipes();
			availableRecipesRestricted = availableRecipes.Where(d => d.recipeTemplate.WorkloadIntensity <= currentMaxIntensity - currentDishIntensity && d.recipeTemplate.estimatedTime < remainingTime && contestRecipes.Contains(d.recipeTemplate)).ToList();
		}

		if (availableRecipesRestricted.Count > 0)
		{
			// Uniform fallback, kept only when no candidate has points left.
			RecipeAvailability selected = availableRecipesRestricted.RandomElement<RecipeAvailability>();

			var recipesWithPoints = availableRecipesRestricted.Where(d => d.recipeAvailabilityPoints > 0).ToList();
			if (recipesWithPoints.Count > 0)
			{
				var availabilitySum = recipesWithPoints.Sum(d => d.recipeAvailabilityPoints);
				// Roulette pick over the cumulative points. Example: A=10, B=10 gives a sum of 20;
				// a roll of 13 passes A (step 10) and stops at B (step 20).
				var number = Random.Range(0, availabilitySum);

				var step = 0f;
				for (int i = 0; i < recipesWithPoints.Count; i++)
				{
					step += recipesWithPoints[i].recipeAvailabilityPoints;
					if (number <= step)
					{
						selected = recipesWithPoints[i];
						break;
					}
				}

				// The drawn entry drops to 0 and its points are split evenly over every other pool
				// entry, not only the candidates. Example: with B at 10 and three entries, B goes
				// to 0 and A and C gain 5 each.
				if (availableRecipes.Count > 1)
				{
					var pointsToGive = selected.recipeAvailabilityPoints / (availableRecipes.Count - 1);
					selected.recipeAvailabilityPoints = 0;

					for (int i = 0; i < availableRecipes.Count; i++)
					{
						if (availableRecipes[i] != selected)
						{
							availableRecipes[i].recipeAvailabilityPoints += pointsToGive;
						}
					}
				}
			}

			RecipeStart rs = new RecipeStart(selected.RecipeId, serveTime + firstRecipeTime);
			return rs;
		}

		return null;
	}

	/// <summary>
	/// Draws an order, attaches it to a critic, the juror or a random event, then schedules it.
	/// Returns false when nothing fits, which Update treats as the end of new orders.
	/// </summary>
	private bool DrawRecipe(FameInfo fi)
	{
		RecipeStart rs = TryDrawRecipe(fi, 0f);

		if (rs == null)
		{
			return false;
		}

		float time = rs.time - serveTime;

		float remainingTime = GetRemainingServeTime() - time;

		if (Singleton<EventsManager>.me.ContestDay)
		{
			RecipeModifiers yelper = Singleton<EventsManager>.Me.GetYelperModifiers();
			RecipeModifiers gourmet = Singleton<EventsManager>.Me.GetGourmetModifiers();

			bool isQualityHistory = PlayerStats.Me.recipesHistory.Any(d => d.dayNum == PlayerStats.Me.DayNum && d.scoredByCritic);
			bool isQualityCurrent = currentRecipes.Any(d => d.recipeModifiers.modifyComponentsQualities) || forThisDayRecipes.Any(d => d.modifiers.modifyComponentsQualities);

			// On contest days the order gets the yelper modifiers when it is the day's first
			// order, or when a critic-scored order was already served or is pending. Otherwise it
			// gets the gourmet modifiers.
			if (!OneOrderAlreadySpawnedToday() || isQualityHistory || isQualityCurrent)
			{
				rs.modifiers = yelper;
			}
			else
			{
				// Looks ahead to the running order that ends first. If no recipe would fit in the
				// workload and time left after it, the gourmet must take this order; otherwise it
				// is a coin flip.
				Recipe firstRecipeToEnd = rs.recipe;

				if (currentRecipes.Count > 0)
				{
					firstRecipeToEnd = currentRecipes.Aggregate((x, y) => x.RemainingTime < y.RemainingTime ? x : y);
				}

				float timeRemainingAfterFirstEnd = remainingTime - firstRecipeToEnd.RemainingTime;
				float dishIntensityAfterFirtToEnd = CurrentDishIntensity - firstRecipeToEnd.WorkloadIntensity;

				bool hasRecipe = availableRecipes.Any(d => dishIntensityAfterFirtToEnd + d.recipeTemplate.WorkloadIntensity < fi.maxDishIntensity && d.recipeTemplate.estimatedTime < timeRemainingAfterFirstEnd);

				if (Random.value > 0.5f || !hasRecipe)
				{
					rs.modifiers = gourmet;
				}
				else
				{
					rs.modifiers = yelper;
				}
			}
		}
		else
		{
			bool jurorSetRecipe = false;

			if (Singleton<EventsManager>.me.IsJurorDay)
			{
				JurorExam je = Singleton<EventsManager>.me.GetJurorAction();
				if (je != null && je.GetRecipe() == null)
				{
					bool makeJurorRecipe = false;

					if (isJurorNext)
					{
						isJurorNext = false;
						makeJurorRecipe = true;
					}
					else
					{
						// The order is made the juror's when it would be running at the juror's
						// offset, or when no later recipe would fit. If no order has spawned yet
						// today, it is deferred through isJurorNext so the juror never takes the
						// first order.
						float offset = je.JurorOffsetInGameSeconds;

						if ((serveTime < offset
						&& serveTime + rs.recipe.estimatedTime > offset)
						|| IsLastRecipe(rs.recipe, time, fi))
						{
							if (OneOrderAlreadySpawnedToday())
							{
								makeJurorRecipe = true;
							}
							else
							{
								isJurorNext = true;
							}
						}
					}

					if (makeJurorRecipe)
					{
						Singleton<EventsManager>.me.SetJurorRecipe(rs);
						jurorSetRecipe = true;
					}
				}
			}

			if (!jurorSetRecipe)
			{
				// Only orders after the first can go to an event. On a miss the chance grows by
				// eventAssignIncrease. A hit sets the extra to minus the base, so the next
				// eligible draw is skipped and the extra resets to 0.
				if (Singleton<EventsManager>.me.AnyEventsWithoutRecipes && OneOrderAlreadySpawnedToday())
				{
					if (increasedEventChance == -fi.eventBaseAssignChance)
					{
						increasedEventChance = 0;
					}
					else if (Random.value < fi.eventBaseAssignChance + increasedEventChance)
					{
						Singleton<EventsManager>.me.SetRecipeToRandomEvent(rs);
						increasedEventChance = -fi.eventBaseAssignChance;
					}
					else
					{
						increasedEventChance += fi.eventAssignIncrease;
					}
				}
			}
		}

		if (rs != null)
		{
			forThisDayRecipes.Add(rs);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Open interval: serve times equal to the rush start or end do not count.
	/// </summary>
	private bool IsHigherIntensityPeriod(FameInfo fi)
	{
		return fi.RushHoursOffset < serveTime && fi.RushHoursOffset + fi.RushHoursTime > serveTime;
	}

	/// <summary>
	/// Restarts the order's timer and keeps its estimated time. Example: with 100 estimated,
	/// resetting at 95 elapsed unlocks the end achievement, and resetting at 20 unlocks the start
	/// achievement. At exactly 10 left, both unlock.
	/// </summary>
	public void ResetRecipeTime(Recipe toReset)
	{
		if (toReset.estimatedTime - toReset.currentTime <= 10)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("RESET_10SEC_END");
		}

		if (toReset.estimatedTime >= toReset.currentTime + 10)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("RESET_10SEC_START");
		}

		toReset.currentTime = 0;
	}

	/// <summary>
	/// Extends every running order that is not in overtime. The achievement needs three or more
	/// running orders, counting those in overtime.
	/// </summary>
	public void AddTimeToCurrentRecipes(float toAdd)
	{
		foreach (var r in currentRecipes)
		{
            if (!r.IsInOvertime)
            {
                r.estimatedTime += toAdd;
            }
		}

		if (currentRecipes.Count > 2)
		{
			GamingPlatformManager.Achievements.UnlockAchievement("ENHANCER");
		}
	}

	/// <summary>
	/// The whole loop runs only on sim ticks while active. Draws and closing happen only during
	/// Serve and outside sandbox; timers and stages also advance during Clean.
	/// </summary>
	void Update()
	{
		if (active && Singleton<StandsManager>.Me.SimTick)
		{
			if (TimeManager.Me.GetCurrentDayTime == DayTimeType.Serve
				|| TimeManager.Me.GetCurrentDayTime == DayTimeType.Clean
				|| FirstPlayTutorial.Active)
			{
				serveTime += Singleton<StandsManager>.Me.SimTickTime;
				timeSinceLastReviewCheck += Singleton<StandsManager>.Me.SimTickTime;

				toRemove.Clear();

				if (!Singleton<SandboxManager>.me.IsSandBox
					&& TimeManager.Me.GetCurrentDayTime == DayTimeType.Serve
					&& !disallowRecipeTrigger)
				{
					FameInfo fi = Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel);

					// While entries are scheduled, the tick only starts the due ones and draws
					// nothing new.
					if (forThisDayRecipes.Count > 0)
					{
						StartDailyRecipes();
					}
					else if (!kitchenIsClosing) // first, checking is needed so end recipe won't end day
					{
						// The fame level's minimum workload, or the rush minimum during rush
						// hours. Orders are drawn only while the running workload is below it.
						float maxIntensity = fi.minDishIntensity;

						if (IsHigherIntensityPeriod(fi))
						{
							maxIntensity = fi.rushHoursMinIntensity;
						}

						// During the tutorial a new order is drawn only when none is running.
						if (!FirstPlayTutorial.Active || (FirstPlayTutorial.Active && currentRecipes.Count == 0))
						{
							if (CurrentDishIntensity < maxIntensity)
							{
								// A failed draw ends the day at once if the kitchen is empty;
								// otherwise it waits for the running orders to finish.
								if (!DrawRecipe(fi))
								{
									if (currentRecipes.Count == 0)
									{
										TimeManager.Me.SkipToCleaning();
									}
									else
									{
										kitchenIsClosing = true;
									}
								}
							}
						}
					}
					else if (kitchenIsClosing && currentRecipes.Count == 0)
					{
						TimeManager.Me.SkipToCleaning();
					}
				}

				foreach (var r in currentRecipes)
				{
					if (!Singleton<SandboxManager>.me.IsSandBox)
					{
						// In sandbox the timers do not advance, so orders never reach NEAR_END,
						// overtime or failure by time.
						r.currentTime += Singleton<StandsManager>.Me.SimTickTime;
					}
					// At zero remaining time an order enters overtime if allowed, and fails
					// otherwise. NEAR_END is set once, when 60 seconds or less remain.
					if (r.RemainingTime <= 0 && r.timeStage != Recipe.RecipeTimeStage.OVERTIME)
					{

						if (r.overtimeAllowed)
						{
							r.timeStage = Recipe.RecipeTimeStage.OVERTIME;
							GUIKitchen.Me.notifications.Notify(NotificationType.OvertimeOrder, r);
						}
						else
						{
							EndRecipeWithFailure(r);
						}
					}
					else if (r.RemainingTime > 0 && r.RemainingTime <= 60 && r.timeStage != Recipe.RecipeTimeStage.NEAR_END)
					{
						r.timeStage = Recipe.RecipeTimeStage.NEAR_END;
						GUIKitchen.Me.notifications.Notify(NotificationType.NearEndOrder, r);
					}

					// Overtime lasts recipeBackupTime seconds past the deadline. With 30, the
					// order fails at -30 remaining.
					if (r.timeStage == Recipe.RecipeTimeStage.OVERTIME && r.RemainingTime <= -PlayerStats.Me.recipeBackupTime)
					{
						EndRecipeWithFailure(r);
					}
				}

				// Failures were queued during the loop above because ending an order removes it
				// from currentRecipes, which cannot change while that loop enumerates it.
				foreach (var r in toRemove)
				{
					EndRecipe(r, true, -1, false, false);
				}

				if (timeSinceLastReviewCheck > timeBetweenReviewChecks)
				{
					// Every 15 seconds each unpublished history entry moves 15 seconds closer to
					// publishing. EndRecipe gives each entry 30 to 89 seconds.
					List<RecipeHistory> recipeHistoryToCheck = PlayerStats.Me.recipesHistory.Where(x => !x.Published).ToList();
					foreach (RecipeHistory h in recipeHistoryToCheck)
					{
						h.CloseToPublish(timeBetweenReviewChecks);
					}
					timeSinceLastReviewCheck -= timeBetweenReviewChecks;
				}
			}
		}
	}

	private void SetCursor()
	{
	}

	/// <summary>
	/// Copies the running orders first because instant failures remove them from currentRecipes
	/// during the loop.
	/// </summary>
	public void FinishDay()
	{
		forThisDayRecipes.Clear();
		Recipe[] copy = new Recipe[currentRecipes.Count];
		currentRecipes.CopyTo(copy);
		foreach (var r in copy)
		{
			EndRecipeWithFailure(r, true);
		}
	}

	/// <summary>
	/// Orders in checkout are left running, so Update checks them again on later ticks. Instant
	/// failures end now; the rest wait for Update's pass after its per-recipe loop.
	/// </summary>
	public void EndRecipeWithFailure(Recipe r, bool instant = false)
	{
		if (r.duringCheckout)
		{
			return;
		}

		r.timeStage = Recipe.RecipeTimeStage.FAILURE;
		PlayerStats.Me.shouldSetNewTime = true;

		GUIKitchen.Me.notifications.Notify(NotificationType.CancelledOrder, r);
		if (instant)
		{
			EndRecipe(r, true);
		}
		else
		{
			toRemove.Add(r);
		}
	}

	public void ResetRecipes()
	{
		upgradedRecipes.Clear();
		knownRecipes.Clear();
		lockedRecipes.Clear();
		forThisDayRecipes.Clear();
	}

	/// <summary>
	/// Rebuilds the known, upgraded and locked lists from PlayerStats. Upgraded recipes are never
	/// counted as known. A recipe that is the upgrade of another and not yet owned appears in no
	/// list. Availability is seeded with 10 points each only when the pool is empty.
	/// </summary>
	public void RefreshRecipesLists(bool withDailyRecipes = true)
	{
		upgradedRecipes.Clear();
		knownRecipes.Clear();
		lockedRecipes.Clear();
		forThisDayRecipes.Clear();


		bool hasRecipeAvailability = availableRecipes.Count == 0;

		foreach (Recipe r in recipes)
		{
			if (PlayerStats.Me.upgradedRecipes.Contains(r.ID))
			{
				upgradedRecipes.Add(r);
			}
			else if (r.alwaysKnown || PlayerStats.Me.knownRecipes.Contains(r.ID))
			{
				knownRecipes.Add(r);
				if (hasRecipeAvailability)
				{
					availableRecipes.Add(new RecipeAvailability(r));
				}

				if (withDailyRecipes)
				{
					// Restores saved daily orders. Find returns the first saved entry for each
					// recipe ID, so only one entry per ID comes back.
					RecipeStart rs = PlayerStats.Me.thisDayRecipes.Find(re => re.id == r.ID);

					if (rs != null)
					{
						RecipeStart rsInstance = new RecipeStart(r, rs.time);
						rsInstance.modifiers = rs.modifiers;
						forThisDayRecipes.Add(rsInstance);
					}
				}
			}
			else if (!recipes.Any(p => p.UpgradeID == r.ID))
			{
				lockedRecipes.Add(r);
			}
		}
	}

	public Recipe GetRecipeTemplate(int id)
	{
		return recipes.FirstOrDefault(r => r.ID == id);
	}

	/// <summary>
	/// Unlocks the upgrade, moves the base recipe's draw points to it, and swaps running and
	/// scheduled orders over. When the base is known and has an upgrade, the upgrade template is
	/// returned even if the unlock fails. Otherwise the result is null.
	/// </summary>
	public Recipe UpgradeRecipe(Recipe r, bool payCP = true)
	{
		if (knownRecipes.Contains(r) && r.UpgradeID != -1)
		{
			Recipe recipeUpgrade = GetRecipeTemplate(r.UpgradeID);
			if (UnlockRecipe(recipeUpgrade, payCP, true, true))
			{
				RecipeAvailability availableRecipe = availableRecipes.FirstOrDefault(rec => rec.RecipeId == r.ID);
				RecipeAvailability availableUpgradeRecipe = availableRecipes.FirstOrDefault(rec => rec.RecipeId == recipeUpgrade.ID);
				if (availableRecipe != null && availableUpgradeRecipe != null)
				{
					availableUpgradeRecipe.recipeAvailabilityPoints = availableRecipe.recipeAvailabilityPoints;
					availableRecipes.Remove(availableRecipe);
				}

				upgradedRecipes.Add(r);
				knownRecipes.Remove(r);

				if (currentRecipes.Any(cr => cr.ID == r.ID))
				{
					List<Recipe> originalRecipes = currentRecipes.Where(cr => cr.ID == r.ID).ToList();

					// Running base orders are first ended and processed with their full stats,
					// then restarted as the upgrade. Elapsed time and stage carry over.
					foreach (Recipe oCR in originalRecipes)
					{
						// end with full stats
						EndRecipe(oCR, false).ForEach(rh => rh.Process(false));
					}

					foreach (Recipe oCR in originalRecipes)
					{
						Recipe recipe = StartRecipe(recipeUpgrade, oCR.estimatedTime, false);
						recipe.currentTime = oCR.currentTime;
						recipe.timeStage = oCR.timeStage;
					}

				}

				if (forThisDayRecipes.Any(cr => cr.recipe.ID == r.ID))
				{
					foreach (RecipeStart rS in forThisDayRecipes.Where(cr => cr.recipe.ID == r.ID))
					{
						rS.recipe = recipeUpgrade;
					}
				}

				if (OnRecipeUpgrade != null)
					OnRecipeUpgrade();
				Singleton<AchievementsManager>.Me.ExecuteEvent(AchievementsManager.Action.DishUpgrade);

			}
			return recipeUpgrade;
		}
		return null;
	}

	/// <summary>
	/// With payCP, CanBeUnlocked must pass; without it, there is no check. A recipe already known
	/// returns false and costs nothing. Example: a cost of 100 with a 0.9 multiplier deducts 90
	/// cooking points.
	/// </summary>
	public bool UnlockRecipe(Recipe r, bool payCP = true, bool notifyProducts = false, bool notifyRecipe = false)
	{
		if ((payCP && r.CanBeUnlocked()) || !payCP)
		{
			if (!knownRecipes.Contains(r))
			{
				knownRecipes.Add(r);
				availableRecipes.Add(new RecipeAvailability(r));
				lockedRecipes.Remove(r);

				Singleton<AchievementsManager>.Me.ExecuteEvent(AchievementsManager.Action.DishUnlocked);
				if (payCP)
				{
					PlayerStats.Me.AddCookingPoints((int)System.Math.Round(-r.UnlockCost * SkillSystem.GetSkill<BetterRecipePrices>().GetMultipler()));
				}

				Singleton<ProductsManager>.Me.UnlockProducts(r.GetRecipeNeededProducts(), notifyProducts);

				if (notifyRecipe && !Singleton<SandboxManager>.Me.IsSandBox && !FirstPlayTutorial.Active && !CookSchoolManager.Active)
				{
					Singleton<EventsManager>.Me.CreateIntercomCustomEvent("EVENT_RECIPE_UNLOCKED", Intercom.Speaker.Cook, Intercom.Attitude.Positive, new[] { Localization.Get(r) });
				}

				return true;
			}
		}

		return false;
	}

	public Recipe StartRecipe(int id, float customEstimatedTime = -1f, bool shouldNotify = true)
	{
		return StartRecipe(GetRecipeTemplate(id), customEstimatedTime, shouldNotify);
	}

	/// <summary>
	/// Scales the estimated time by timeModifier and shifts scheduled entries from position 1 on by
	/// the time gained or lost. Example: 100 with 0.8 becomes 80 and moves them 20 seconds earlier;
	/// 1.2 moves them 20 seconds later.
	/// </summary>
	private void applyRecipeModifiers(Recipe r, RecipeModifiers mod)
	{
		if (mod != null)
		{
			r.recipeModifiers = mod;

			var oldEstimated = r.estimatedTime;
			r.estimatedTime *= r.recipeModifiers.timeModifier;
			var toMove = oldEstimated * (1 - r.recipeModifiers.timeModifier);
			if (r.recipeModifiers.timeModifier < 1)
			{
				MoveDailyRecipes(-toMove, 1);
			}
			else
			{
				MoveDailyRecipes(-toMove, 1);
			}
		}
	}

	/// <summary>
	/// Starts a scheduled entry and applies its modifiers. It then links the order to the juror, or
	/// to the one ongoing event that holds this saveID. When several events match, none is linked.
	/// </summary>
	public Recipe StartRecipe(RecipeStart startInfo, float customEstimatedTime = -1)
	{
		startInfo.started = true;
		startInfo.recipe = StartRecipe(startInfo.recipe, customEstimatedTime);
		if (startInfo.modifiers != null)
		{
			applyRecipeModifiers(startInfo.recipe, startInfo.modifiers);
		}
		else
		{
			startInfo.recipe.recipeModifiers = null;
		}

		Singleton<BankruptManager>.Me.CheckConditionsAndExecute();

		if (!Singleton<EventsManager>.Me.ContestDay)
		{
			bool isSetManually = false;
			if (Singleton<EventsManager>.Me.IsJurorDay) // check if set by juror, juror always spawns in some event
			{
				RecipeStart jurorRecipe = Singleton<EventsManager>.Me.GetJurorRecipe();
				if (jurorRecipe != null)
				{
					if (jurorRecipe == startInfo)
					{
						startInfo.recipe.IsJurorRecipe = true;
						isSetManually = true;
					}
				}
			}

			if (!isSetManually)
			{
				// set the recipe in event if possible
				var matchingEvents = Singleton<EventsManager>.Me._currentOngoingEvents.Where(d => d.actions.Any(p => p.needsRecipe && p.GetRecipe() != null && p.GetRecipe().saveID == startInfo.saveID)).ToList();

				if (matchingEvents.Count == 1)
				{
					matchingEvents.First().actions.ForEach(d =>
					{
						if (d.needsRecipe)
						{
							d.SetRecipe(startInfo);
						}
					});
				}
			}
		}

		return startInfo.recipe;
	}

	/// <summary>
	/// Creates a running instance from a template. The skill multiplier applies after any custom
	/// time, so 120 custom seconds with 1.1 become 132. Returns null for a null template.
	/// </summary>
	public Recipe StartRecipe(Recipe r, float customEstimatedTime = -1, bool ShouldNotify = true)
	{
		if (r != null)
		{
			Recipe recipeInstance = r.GetInstance();
			recipeInstance.currentProfit = PlayerStats.Me.GetRecipeProfit(recipeInstance);
			recipeInstance.recipeModifiers = null;
			if (customEstimatedTime >= 0)
			{
				recipeInstance.estimatedTime = customEstimatedTime;
			}
			recipeInstance.estimatedTime *= SkillSystem.GetSkill<LongerRecipeTime>().GetMultipler();

			currentRecipes.Add(recipeInstance);

			if (GUIKitchen.Me != null)
			{
				TVUI.CreateOrder(recipeInstance);
			}
			CheckoutStand.Me.AddNewOrder(recipeInstance);

			HintorialRecipe(recipeInstance);

			if (ShouldNotify)
				GUIKitchen.Me.notifications.Notify(NotificationType.NewOrder, recipeInstance);

			recipeInstance.timeStage = Recipe.RecipeTimeStage.STARTED;

			if (OnRecipeStart != null)
				OnRecipeStart(recipeInstance);

			return recipeInstance;
		}

		return null;
	}

	/// <summary>
	/// Starts due entries that can finish before the serve period ends. Due entries that cannot
	/// finish are dropped unstarted, despite the list's name. Removal happens after the loop
	/// because the list cannot change while enumerated.
	/// </summary>
	private void StartDailyRecipes()
	{
		if (Singleton<SandboxManager>.Me.IsSandBox)
		{
			return;
		}

		float dayEnd = TimeManager.Me.GetServePeriodTimeInSeconds();
		List<RecipeStart> startedRecipes = new List<RecipeStart>();
		foreach (RecipeStart r in forThisDayRecipes)
		{
			if (!r.started && r.time <= serveTime)
			{
				if (r.recipe.estimatedTime <= dayEnd - serveTime)
				{
					float estimatedTimeOverride = -1;
					r.recipe = StartRecipe(r, estimatedTimeOverride);
					if (Singleton<EventsManager>.Me.ContestDay && r.modifiers.modifyComponentsQualities)
					{
						Singleton<EventsManager>.me.CreateIntercomCustomEvent("EVENT_CONTEST_GOURMET_SCORING", Intercom.Speaker.Manager, Intercom.Attitude.Neutral, null);
					}
					FameInfo fi = Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel);
					// Fame warnings for players who have earned a star. If this order's base fame
					// gain cannot lift fame above the minimum, fame below the minimum gets a
					// regain message with the gap. Example: minimum 100 and fame 90 give "10".
					// Otherwise a last-chance message plays.
					if (PlayerStats.Me.fameLevel > 0 && PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.FirstStarEarned))
					{
						if (PlayerStats.Me.fame + r.recipe.baseFameGain * fi.fameAdd[0] <= fi.minFame)
						{
							if (PlayerStats.Me.fame < fi.minFame)
							{
								int delta = fi.minFame - PlayerStats.Me.fame;
								Singleton<EventsManager>.me.CreateIntercomCustomEvent("EVENT_FAME_STAR_REGAIN", Intercom.Speaker.Manager, Intercom.Attitude.Neutral, new[] { delta.ToString() });
							}
							else if (PlayerStats.Me.fame + r.recipe.baseFameGain * fi.fameAdd[0] <= fi.minFame)
							{
								Singleton<EventsManager>.me.CreateIntercomCustomEvent("EVENT_FAME_STAR_LAST_CHANCE", Intercom.Speaker.Manager, Intercom.Attitude.Neutral, null);
							}
						}
					}
				}
				else
				{
					startedRecipes.Add(r);
				}
			}
		}

		foreach (var startedRecipe in startedRecipes)
		{
			forThisDayRecipes.Remove(startedRecipe);
		}

		forThisDayRecipes.RemoveAll(r => r.started == true);
	}

	private void HintorialRecipe(Recipe r)
	{
	}

	/// <summary>
	/// Snapshots the points of each pool entry, including repeated dish-of-the-day entries.
	/// </summary>
	public List<AvailabilitySave> GetAvailability()
	{
		List<AvailabilitySave> result = new List<AvailabilitySave>();
		foreach (var ra in availableRecipes)
		{
			result.Add(new AvailabilitySave(ra.RecipeId, ra.recipeAvailabilityPoints));
		}
		return result;
	}

	public void LoadServeTime(float newTime)
	{
		serveTime = newTime;
	}

	/// <summary>
	/// Keeps only IDs that are known, so RefreshRecipesLists must fill knownRecipes first. It
	/// replaces any pool that refresh seeded.
	/// </summary>
	public void LoadAvailability(List<AvailabilitySave> savedAvailability)
	{
		availableRecipes.Clear();

		foreach (var avSave in savedAvailability)
		{
			if (recipes.Any(p => p.ID == avSave.recipeID) && knownRecipes.Any(p => p.ID == avSave.recipeID))
			{
				Recipe r = knownRecipes.FirstOrDefault(p => p.ID == avSave.recipeID);
				if (r != null)
				{
					availableRecipes.Add(new RecipeAvailability(r, avSave.avPoints));
				}
			}
		}
	}

	private void HintorialPhase(HintorialType phase, List<object> objects, System.Predicate<object> predicate, System.Func<object, string> labelFunc, System.Action onComplete)
	{
        Singleton<Hintorial>.Me.Raise(phase, new HintorialArgs() { predicateObjectsList = objects, predicate = predicate, labelFunc = labelFunc, listCompleteCallback = onComplete });
	}

	public List<RecipeHistory> EndRecipe(Recipe r, bool failured, int customStars = -1, bool ignoreScoresAndDiscard = false, bool discard = false, bool removeFromCurrent = true)
	{
		FameInfo temp;
		return EndRecipe(r, out temp, failured, customStars, ignoreScoresAndDiscard, discard, removeFromCurrent);
	}

	/// <summary>
	/// Ends an order, pulls the schedule forward when the kitchen is empty, and unless scoring is
	/// skipped builds one RecipeHistory. With ignoreScoresAndDiscard the list is empty. OnRecipeEnd
	/// fires in every case.
	/// </summary>
	public List<RecipeHistory> EndRecipe(Recipe r, out FameInfo newFameLevel, bool failed, int customStars = -1, bool ignoreScoresAndDiscard = false, bool discard = false, bool removeFromCurrent = true)
	{
		if (removeFromCurrent)
		{
			currentRecipes.Remove(r);
			r.timeStage = Recipe.RecipeTimeStage.ENDED;
		}

		if (customStars != -1)
		{
			r.Stars = customStars;
		}

		if (failed)
		{
			r.SetFailure();
		}

		// Pulls the schedule forward when the kitchen is empty. Example: serveTime 100, next entry
		// at 300, a roll of 20 and a max of 30 give delta -180. Since 180 > 30, every entry shifts
		// back 180, so the next one lands at 120.
		if (forThisDayRecipes.Count > 0 && currentRecipes.Count == 0)
		{
			FameInfo fi = Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel);
			float nextTime = forThisDayRecipes.Min(p => p.time);
			float firstRecipeTime = Random.Range(fi.firstRecipeMin, fi.firstRecipeMax);
			float delta = serveTime - nextTime + firstRecipeTime;
			if (-delta > fi.firstRecipeMax)
			{
				MoveDailyRecipes(delta, 0);
				StartDailyRecipes();
			}
		}

		List<RecipeHistory> generatedHistory = new List<RecipeHistory>();
		newFameLevel = null;

		if (!ignoreScoresAndDiscard) // some functions run in editor to get profit and other stuff, so this has to be here to avoid actions in editor :)
		{
			var tip = 0f;
			var profit = 0f;
			var gainedFame = 0;
			var gainedXp = 0;
			var rHistory = new RecipeHistory();

			var isMVP = false;

			// An order whose final container holds no parts counts as MVP for fame.
			if (r.finalContainer != null)
			{
				isMVP = r.finalContainer.Parts.Count == 0;
			}

			rHistory.tasteScore = r.QualityScore;
			rHistory.realizationScore = r.RealizationScore;
			rHistory.finalScore = r.Score;

			rHistory.stars = r.Stars;
			rHistory.dishComponents = r.dishComponents;

			// Refund threshold in stars: the base level plus minQualityModifier times the fame
			// level. Example: 1 + 0.5 × 2 allows up to 2 stars. An actual refund also needs the
			// Refund perk.
			float refundFameLevel = Constants.Me.DishRefundLevel;
			if (r.recipeModifiers != null)
			{
				refundFameLevel += r.recipeModifiers.minQualityModifier * PlayerStats.Me.fameLevel;
			}

			if (rHistory.stars <= refundFameLevel)
			{
				rHistory.refundConditionsFulfilled = true;
			}

			if (SkillSystem.GetPerk<Refund>().IsUnlock && rHistory.refundConditionsFulfilled)
			{
				rHistory.refundNeeded = true;
			}

			var mod = 1f;
			if (r.recipeModifiers != null)
			{
				mod = rHistory.refundNeeded ? r.recipeModifiers.fameModifierFail : r.recipeModifiers.fameModifierSuccess;
			}
			bool earnedZeroStars = r.Stars == 0;
			// Failed or zero-star orders earn no tip or profit, and zero-star orders also record
			// no container cost.
			tip = failed || earnedZeroStars ? 0 : PlayerStats.Me.GetRecipeTip(r);
			profit = failed || earnedZeroStars ? 0 : r.currentProfit + tip;

			// Fame is floored after the modifier. Only gains are scaled by the strike skill and
			// rounded: 7.6 floors to 7, and 7 × 1.25 rounds to 9. Losses are not scaled.
			gainedFame = Mathf.FloorToInt(PlayerStats.Me.GetFameDelta(r, isMVP) * mod);
			if (gainedFame > 0)
			{
				gainedFame = (int)Mathf.Round(gainedFame);
				gainedFame = Mathf.RoundToInt(gainedFame * SkillSystem.GetSkill<BetterFameOnStrike>().GetMultipler());
			}
			else
			{
				gainedFame = (int)Mathf.Round(gainedFame);
			}
			gainedXp = PlayerStats.Me.GetExpDelta(r);
			// A discarded dish (the analyzer's preview) is scored only: nothing is booked.
			if (!discard)
			{
				SkillSystem.GetSkill<BetterFameOnStrike>().ReportEndRecipe(r.Stars);
				PlayerStats.Me.AddCookingPoints((int)(gainedXp * SkillSystem.GetSkill<BetterCookingPointGrantsFromRecipes>().GetMultipler()));
				newFameLevel = PlayerStats.Me.ChangeFame(gainedFame);
			}

			rHistory.time = r.currentTime;
			rHistory.serveTime = ServeTime;
			rHistory.ID = r.ID;
			rHistory.profit = profit;
			rHistory.failed = failed;
			rHistory.containerCost = earnedZeroStars ? 0 : r.containerCost;
			rHistory.tip = Mathf.Floor(tip);
			rHistory.fameDelta = gainedFame;
			rHistory.expDelta = gainedXp;
			rHistory.dayNum = PlayerStats.Me.DayNum;
			rHistory.unhealthlyObject = r.UnhealthlyObjectExists;
			// The integer overload returns 30 to 89 seconds. Update's review pass counts this
			// down.
			rHistory.timeToPublish = Random.Range(30, 90);
			rHistory.scoredByCritic = r.recipeModifiers != null && r.recipeModifiers.modifyComponentsQualities;
			rHistory.mistakes = r.mistakes;
			generatedHistory.Clear();
			generatedHistory.Add(rHistory);

			if (!discard)
			{
				PlayerStats.Me.recipesHistory.Add(rHistory);
			}

			if (!discard && !failed)
			{
				Singleton<AchievementsManager>.Me.ExecuteEvent(AchievementsManager.Action.RecipeDone, r);
			}
		}

		if (removeFromCurrent)
		{
			TVUI.RemoveOrder(r);
		}
		GUINotificationsPanel.Me.CheckForOvertime(r);

		if (OnRecipeEnd != null)
			OnRecipeEnd(r);

		return generatedHistory;
	}

	/// <summary>
	/// Trims the previous dish's extra entries, then picks a known recipe shorter than maxTime,
	/// other than the previous dish. The tier whose recipesMin is below the known count sets how
	/// many extra pool entries it gets. When no recipe fits, the dish is cleared.
	/// </summary>
	public void GetDishOfTheDay(float maxTime)
	{
		RemoveDishesOfDAyWithoutHighestAvailability();

		IEnumerable<Recipe> availableRecipes = knownRecipes.Where(p => p.estimatedTime < maxTime);
		if (dishDelDia != null)
		{
			availableRecipes = knownRecipes.Where(p => p.estimatedTime < maxTime && p.ID != dishDelDia.ID);
		}
		if (availableRecipes.Count() > 0)
		{
			dishDelDia = availableRecipes.RandomElement<Recipe>();
			if (!PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.FirstDishOfTheDay))
			{
				Singleton<EventsManager>.me.CreateIntercomCustomEvent("EVENT_RECIPE_OF_THE_DAY_FIRST", Intercom.Speaker.Manager, Intercom.Attitude.Neutral, null);
				PlayerStats.Me.AchieveMilestone(PlayerStats.Milestones.FirstDishOfTheDay);
			}

			Singleton<EventsManager>.me.CreateIntercomCustomEvent("EVENT_RECIPE_OF_THE_DAY", Intercom.Speaker.Manager, Intercom.Attitude.Neutral, new[] { Localization.Get(dishDelDia) });

			DishesOfDayInfo doD = Constants.Me.dishesOfDay.Last(d => d.recipesMin < knownRecipes.Count);
			int dodCount = 1;
			if (doD != null)
			{
				dodCount = doD.dishesOfDaySpawns;
			}
			for (int i = 0; i < dodCount; i++)
			{
				this.availableRecipes.Add(new RecipeAvailability(dishDelDia, Constants.Me.DishesOfDayAvailabilityPoints));
			}
		}
		else
		{
			dishDelDia = null;
		}
	}

	/// <summary>
	/// Keeps one highest-point entry for the current dish and removes the others. Points above
	/// DishesOfDayAvailabilityPoints on removed entries are spread over all remaining entries.
	/// Example: with 5 as that value and entries 12, 8 and 3, it keeps 12, removes 8 and 3, and
	/// spreads 3.
	/// </summary>
	private void RemoveDishesOfDAyWithoutHighestAvailability()
	{
		if (availableRecipes.Count > 0 && dishDelDia != null)
		{
			float pointsToDistribute = 0f;
			List<RecipeAvailability> sameDishes = availableRecipes.Where(p => p.RecipeId == dishDelDia.ID).ToList();
			float max = sameDishes.Max(d => d.recipeAvailabilityPoints);
			List<RecipeAvailability> sameMax = sameDishes.Where(d => d.recipeAvailabilityPoints == max).ToList();
			if (sameMax.Count > 1)
			{
				for (int i = 1; i < sameMax.Count; i++)
				{
					if (sameMax[i].recipeAvailabilityPoints > Constants.Me.DishesOfDayAvailabilityPoints)
					{
						pointsToDistribute += sameMax[i].recipeAvailabilityPoints - Constants.Me.DishesOfDayAvailabilityPoints;
					}
					sameDishes.Remove(sameMax[i]);
					availableRecipes.Remove(sameMax[i]);
				}
			}

			foreach (RecipeAvailability ra in sameDishes)
			{
				if (ra.recipeAvailabilityPoints > Constants.Me.DishesOfDayAvailabilityPoints && ra.recipeAvailabilityPoints < max)
				{
					pointsToDistribute += ra.recipeAvailabilityPoints - Constants.Me.DishesOfDayAvailabilityPoints;
				}
			}

			int num = availableRecipes.RemoveAll(d => d.RecipeId == dishDelDia.ID && d.recipeAvailabilityPoints < max);

			if (pointsToDistribute > 0)
			{
				foreach (RecipeAvailability ra in availableRecipes)
				{
					ra.recipeAvailabilityPoints += pointsToDistribute / availableRecipes.Count;
				}
			}
		}
	}

	/// <summary>
	/// Resets the day's clock and closing flag. When a draw is asked for with known recipes, a new
	/// dish is drawn only if events are active or the first star is earned. Otherwise the previous
	/// dish and its entries are left as they are.
	/// </summary>
	public void NextDay(bool drawDishOfTheDay)
	{
		additionalRecipeCorutine = null;
		serveTime = 0;
		timeSkipped = 0;

		kitchenIsClosing = false;

		if (drawDishOfTheDay && knownRecipes.Count > 0)
		{
			FameInfo fi = Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel);
			if (fi.eventsActive | PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.FirstStarEarned))
			{
				GetDishOfTheDay(TimeManager.Me.GetServePeriodTimeInSeconds());
			}
		}
		else
		{
			RemoveDishesOfDAyWithoutHighestAvailability();
			dishDelDia = null;
		}
	}

	/// <summary>
	/// Adds a full extra timeline of known recipes to the day's schedule.
	/// </summary>
	public void RushTimeEvent()
	{
		FameInfo fi = Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel);

		forThisDayRecipesAdditional = CreateAdditionalTimeline(knownRecipes, 0, fi);
		foreach (var recipe in forThisDayRecipesAdditional)
		{
			forThisDayRecipes.Add(recipe);
		}
	}

	/// <summary>
	/// Example: a 600-second period with 0.33 gives 600 × 0.67 / 10 = 40.2 seconds before the first
	/// rush order.
	/// </summary>
	private float StartTimelineDelay(float timeLeft)
	{
		return timeLeft * (1 - rushHoursMultipler) / 10;
	}

	private float DelayBetweenDishes(float timeDelay, int numerOfDishes)
	{
		int deltaMulti = 9;
		return timeDelay * deltaMulti / numerOfDishes;
	}

	/// <summary>
	/// Fills a budget of period × rushHoursMultipler with random recipes that fit in what is left,
	/// then shuffles and spaces them with random first-order delays. Times count from serve start,
	/// so entries whose time has passed are due on the next tick.
	/// </summary>
	private List<RecipeStart> CreateAdditionalTimeline(List<Recipe> available, int numberOfDishesDelDia, FameInfo fi)
	{
		var timeLeft = TimeManager.Me.GetServePeriodTimeInSeconds();
		var timeDelay = StartTimelineDelay(timeLeft);
		timeLeft *= rushHoursMultipler;

		List<RecipeStart> rst = new List<RecipeStart>();

		while (timeLeft > 0)
		{
			var availableThisTime = available.Where(p => p.estimatedTime <= timeLeft).ToList();

			Recipe pickedRecipe;

			if (numberOfDishesDelDia > 0)
			{
				pickedRecipe = dishDelDia;
				numberOfDishesDelDia--;
			} else if (availableThisTime.Count > 0)
			{
				pickedRecipe = availableThisTime.RandomElement<Recipe>();
			} else
			{
				//no available recipes, lets finish this
				timeLeft = 0;
				break;
			}

			RecipeStart newRS = new RecipeStart(pickedRecipe, 0);
			timeLeft -= pickedRecipe.estimatedTime;
			rst.Add(newRS);
		}

		if (rst.Count > 0)
		{
			rst.Shuffle();

			rst[0].time = Random.Range(fi.firstRecipeMin, fi.firstRecipeMax) + timeDelay;

			for (int i = 1; i < rst.Count; i++)
			{
				var delay = Random.Range(fi.firstRecipeMin, fi.firstRecipeMax);
				rst[i].time = rst[i - 1].time + delay;
			}
		}

		return rst;
	}

	/// <summary>
	/// Uniform pick over a copy of the known recipes.
	/// </summary>
	private Recipe GetRandomRecipe()
	{
		List<Recipe> available = knownRecipes.ToList();
		return available.RandomElement<Recipe>();

	}

	/// <summary>
	/// Picks at random among known recipes whose level is at least the one required.
	/// </summary>
	public Recipe GetRecipeAboveLevel(Recipe.RecipeLevel requiredLevel)
	{
		var availableRecipes = knownRecipes.Where(p => p.level >= requiredLevel).ToList();

		return availableRecipes.RandomElement<Recipe>();
	}

	/// <summary>
	/// Shifts every entry from list position index onward and adds the shift to timeSkipped. Index
	/// 0 moves the whole schedule and keeps its spacing.
	/// </summary>
	public void MoveDailyRecipes(float delta, int index)
	{
		timeSkipped += delta;

		for (int i = index; i < forThisDayRecipes.Count; i++)
		{
			forThisDayRecipes[i].time += delta;
		}
	}
}
