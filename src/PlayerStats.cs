/*
 * Holds one player's career state: cash, fame, experience, milestones, day history and the
 * snapshot needed to save and restore a kitchen session. Per-day counters (cash by type,
 * experience by type, fame, distance, cooking points, breakage) build up during play. NextDay
 * archives them into a DayHistory, resets them and folds the day's experience into the level
 * total. Fame changes and fame-level changes are separate steps: ChangeFame returns the matching
 * FameInfo, and ChangeFameLevel applies it. BeforeSave copies live state from the singleton
 * managers into fields, and AfterLoad pushes those fields back into the managers and the player
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using LanleTix;

[Serializable]
[CreateAssetMenu]
public class PlayerStats : ScriptableObjectExtended<PlayerStats>, ISaveable
{
    /// <summary>
    /// Backing field for Me; AfterLoad overwrites it with the loaded instance.
    /// </summary>
    private static PlayerStats me;
    public static PlayerStats Me {
        get {
            // Loads lazily: the first access with no instance calls Reset, which builds one from
            // the "player" resource.
            if (me == null) {
                Reset();
            }
            return me;
        }
    }

    /// <summary>
    /// Categories used as keys of dailyCash, so each day's income and spending can be split by
    /// source.
    /// </summary>
    public enum CashType
    {
        PRODUCTS,
        CONTAINERS,
        TOOLS,
        REPAIR,
        PROFIT,
        TIP,
        CREDIT,
        DEPOSIT,
        GODDEVIT
    }

    /// <summary>
    /// Sources of experience, used as keys of dailyExperience until SumUpLeveling folds them into
    /// experience.
    /// </summary>
    public enum ExperienceType
    {
        Daily,
        Dish_Stars,
        Quest,
        Fame,
        Event,
        Contest,
        Debug
    }

    /// <summary>
    /// The star milestones are powers of two because CheckFameLevelMilestones maps fame level n to
    /// the value 2^n (level 3 gives 8, ThirdStarEarned). The other milestones just need distinct
    /// numbers above that range.
    /// </summary>
    public enum Milestones
    {
        Empty = 0,
        FirstStarEarned = 2,
        SecondStarEarned = 4,
        ThirdStarEarned = 8,
        FourthStarEarned = 16,
        FifthStarEarned = 32,
        FirstRepairAdvisable = 33,
        FirstRecipeBuyAvailable = 34,
        FirstRecipeBought = 35,
        FirstDishOfTheDay = 36,
        LoanInformed = 37,
        AllGoldStatuesCollected = 38,
        FirstContestOccured = 39,
        FailedQuest = 40,
        Refund = 41,
        DirtyKitchenAtEndDay = 42
    }

    public const float StartCash = 750;
    [JsonProperty]
    private float cash = StartCash;
    [JsonIgnore]
    public float Cash {
        get { return cash; }
        // Every change through this setter records a timestamp, and the GUI counter animates from
        // the old value to the new one. The order matters: the GUI gets the old cash before the
        // field is overwritten. Setting an equal value touches neither timestamp.
        private set {
            if (value > cash) {
                LastIncomeTime = Time.time;
            }
            else
            if (value < cash) {
                // Only spending raises the first-cash hint; income does not.
                Hintorial.Me.Raise(HintorialType.FirstCash, new HintorialArgs("hintorial_firstCash", "hintorial_firstCash_desc"));
                LastExpenseTime = Time.time;
            }
            if (GUIKitchen.Me.money) {
                GUIKitchen.Me.money.Change(cash, value);
            }
            cash = value;
        }
    }
    public float LastExpenseTime { get; private set; }
    public float LastIncomeTime { get; private set; }

    public bool IsAtMaxLevel {
        get {
            // Compares against the Level of the last threshold entry, so the threshold list is
            // taken to end with the highest level.
            return expLevel >= Constants.Me.ExperienceLevelsThreshold.Last().Level;
        }
    }

    public int SummedDailyExp {
        get {
            // Experience earned today and not yet added to experience; IsDueToLevelUp counts it
            // alongside the banked total.
            return dailyExperience.Sum(d => d.Value);
        }
    }

    [JsonProperty]
    private Dictionary<ExperienceType, int> dailyExperience = new Dictionary<ExperienceType, int>();
    [HideInInspector]
    public int nextContestID = -1;
    [HideInInspector]
    public int lastContestID = -1;
    [HideInInspector]
    public int lastContestDayNum = -1;
    public List<RecipesManager.AvailabilitySave> savedAvailability = new List<RecipesManager.AvailabilitySave>();

    [JsonIgnore]
    public int DayNum {
        get {
            return dayNum;
        }
    }
    public float DailyDistance {
        get {
            return dailyDistance;
        }
    }
    [HideInInspector]
    public float recipesMarginSave = 0.25f;

    public Vector3 playerPosition;
    public Vector3 playerHandPosition;
    public float playerHeight;
    public Quaternion playerRotation;
    public Quaternion playerHandRotation;
    public Quaternion cameraRotation;
    public Vector2 playerHandCustomRotation;

    public float eventChance;

    public float safeTime;
    public bool shouldSetNewTime;
    float actualRecipeBackupTime;
    /// <summary>
    /// Lazily rolled deadline. When it is unset (0) or the setter has flagged a change, it becomes
    /// safeTime plus a whole number from 10 to 29 (integer Random.Range excludes 30). With safeTime
    /// 60 it returns 70 to 89, and the same value on later reads until the next set.
    /// </summary>
    public float recipeBackupTime {
        get {
            if (actualRecipeBackupTime == 0 || shouldSetNewTime) {
                actualRecipeBackupTime = safeTime + UnityEngine.Random.Range(10, 30);
                shouldSetNewTime = false;
            }
            return actualRecipeBackupTime;
        }
        set {
            // Storing only marks the value stale, so the random offset is rolled again on the next
            // read rather than here.
            shouldSetNewTime = true;
            safeTime = value;
        }
    }

    /// <summary>
    /// Clears level progress and milestones but leaves cash, fame and history as they are.
    /// </summary>
    public void OnNewGameStart()
    {
        experience = 0;
        expLevel = 0;
        PlayerMilestones = new Dictionary<Milestones, bool>();
    }

    [JsonProperty]
    private float dailyFame;
    [JsonProperty]
    private float dailyDistance;
    [JsonProperty]
    private float dailyCookingPoints;
    [JsonProperty]
    private int dayNum;

    [JsonIgnore]
    public Action<float> OnFameChange;

    public float DailyFame {
        get {
            return dailyFame;
        }
        set {
            // Listeners receive the new daily total, not the change. NextDay's reset to 0 also
            // reaches them.
            dailyFame = value;
            if (OnFameChange != null) {
                OnFameChange(value);
            }
        }
    }
    public float DailyCP {
        get {
            return dailyCookingPoints;
        }
    }
    [JsonProperty]
    private Dictionary<CashType, float> dailyCash = new Dictionary<CashType, float>();
    public Dictionary<CashType, float> DailyCash {
        get {
            return dailyCash;
        }
    }
    /// <summary>
    /// Returns null when no day has been archived yet, so callers must handle a first-day career.
    /// </summary>
    public DayHistory LastDay {
        get {
            if (dayHistory.Count > 0) {
                return dayHistory[dayHistory.Count - 1];
            }
            return null;
        }
    }
    public DayHistory SecondToLastDay {
        get {
            if (dayHistory.Count > 1) {
                return dayHistory[dayHistory.Count - 2];
            }
            return null;
        }
    }
    public int fame;
    public int cookingPoints;
    public int fameLevel;
    public int experience;
    public int expLevel;

    public float dailyBrokenPlates;
    public float dailyBrokenBottles;
    public static event Action<FameInfo, bool> OnChangeFameLevel;
    [JsonProperty]
    private Dictionary<Milestones, bool> PlayerMilestones;

    /// <summary>
    /// Fired by LevelUp once per call, even when several levels are gained at once.
    /// </summary>
    public System.Action OnLevelUp;

    public bool CheckMilestone(Milestones mile)
    {
        // Milestones always read as not achieved during the first-play tutorial or cook school, so
        // milestone-gated events stay quiet there.
        if (FirstPlayTutorial.Active || CookSchoolManager.Active)
            return false;

        bool result = false;
        if (PlayerMilestones != null) {
            // A milestone that was never recorded leaves result false.
            PlayerMilestones.TryGetValue(mile, out result);
        }
        return result;
    }

    public void AchieveMilestone(Milestones mile)
    {
        if (!SandboxManager.Me.IsSandBox) {
            // Writes nothing in sandbox mode, so sandbox play never marks a milestone.
            PlayerMilestones[mile] = true;
        }
    }
    public int TotalMealsServed {
        get {
            // Failed orders are excluded; only successful recipes count as served.
            return recipesHistory.Count(x => !x.failed);
        }
    }

    public List<RecipeHistory> recipesHistory;

    public bool IsDueToLevelUp {
        get {
            if (IsAtMaxLevel)
                return false;
            else
                return experience + SummedDailyExp >= Constants.Me.ExperienceLevelsThreshold[expLevel + 1].LevelMinExp;
        }
    }

    /// <summary>
    /// Bypasses the Cash setter: no timestamps, no GUI animation and no dailyCash entry.
    /// </summary>
    public void ForceSetCash(float value)
    {
        cash = value;
    }

    public void ChangeCash(float value, CashType type)
    {
        // In sandbox mode cash is frozen, except while cook school is active.
        if (SandboxManager.Me.IsSandBox && !CookSchoolManager.Active)
            return;

        Cash += value;
        if (!dailyCash.ContainsKey(type)) {
            dailyCash.Add(type, 0);
        }
        // Signed amounts build up per type, so a type can end a day negative, for example REPAIR
        // after repairs.
        dailyCash[type] += value;
    }

    public void ChangeDistance(float value)
    {
        dailyDistance += value;
    }

    public int SumStars(List<Recipe> recipes)
    {
        // Each recipe contributes half its stars, rounded down (Stars is an int, so this is
        // integer division). Recipes with 5, 3 and 1 stars add 2 + 1 + 0 = 3.
        return recipes.Sum(p => Mathf.FloorToInt(p.Stars / 2));
    }

    public int SumStars(List<RecipeHistory> recipes)
    {
        return recipes.Sum(p => Mathf.FloorToInt(p.stars / 2));
    }

    [Serializable]
    public class DayHistory
    {
        public int dayNum;
        public int ordersReceived;
        public int ordersFinished;

        public int playerFameLevel;
        public int playerExperienceLevel;

        /// <summary>
        /// Holds the dictionary that was live during that day; NextDay then gives the player a new
        /// one instead of clearing it.
        /// </summary>
        public Dictionary<CashType, float> dailyCash;
        public Dictionary<ExperienceType, int> dailyExp;
        public float dailyFame;
        public float dailyDistance;
        public float dailyCP;

        public float dayTime;
        public float entireCash;
        public float entireFame;

        public float brokenPlates;
        public float brokenBottles;
    }

    public DayHistory NextDay()
    {
        // Experience is awarded before the snapshot, so the archived dailyExp includes the daily
        // bonus and the star reward.
        AddExperience(Constants.Me.DailyExperience, ExperienceType.Daily);
        // Only today's recipes feed the star reward and the order counts. The query is deferred,
        // so it is evaluated each time it is enumerated.
        var rh = recipesHistory.Where(x => x.dayNum == dayNum);

        var stars = SumStars(rh.ToList());
        Debug.Log("Stars gained: " + stars);
        AddExperience(stars * SkillSystem.GetSkill<BetterExpReward>().GetExpPerStar(), ExperienceType.Dish_Stars);
        DayHistory newDay = new DayHistory();
        newDay.dayNum = dayNum;
        newDay.dayTime = RecipesManager.Me.ServeTime;
        // Stores the live dictionary. That is why dailyCash is replaced with a new one below
        // rather than cleared: clearing would also empty this history entry.
        newDay.dailyCash = dailyCash;
        newDay.dailyDistance = dailyDistance;
        newDay.dailyCP = dailyCookingPoints;
        newDay.dailyFame = DailyFame;
        newDay.entireCash = Cash;
        newDay.entireFame = fame;
        newDay.playerFameLevel = fameLevel;
        // Stored through CopyObject and not by reference, because SumUpLeveling, called later in
        // this method, clears dailyExperience in place.
        newDay.dailyExp = dailyExperience.CopyObject();
        newDay.playerExperienceLevel = expLevel;
        newDay.brokenBottles = dailyBrokenBottles;
        newDay.brokenPlates = dailyBrokenPlates;

        var r1 = rh;
        var r2 = rh.Where(x => !x.failed);
        newDay.ordersReceived = r1.Count();
        newDay.ordersFinished = r2.Count();

        // The counters reset only after the snapshot is taken. Assigning DailyFame through the
        // property notifies OnFameChange with 0.
        dayNum++;
        dailyCash = new Dictionary<CashType, float>();
        dailyDistance = 0;
        dailyCookingPoints = 0;
        DailyFame = 0;
        dailyBrokenBottles = 0;
        dailyBrokenPlates = 0;
        dayHistory.Add(newDay);
        // Folds the day's experience into the total and may level up, so OnLevelUp fires after the
        // day has been archived.
        SumUpLeveling();
        // Only flags the juror when fame has reached a higher level than the one recorded.
        // fameLevel itself is not changed here.
        if (Constants.Me.GetFameLevelNumber(fame) > fameLevel) {
            jurorToAppear = true;
        }

        return newDay;
    }

    /// <summary>
    /// Builds a record-day summary from the highest value of each field across all archived days.
    /// Starting from float.MinValue makes any recorded value win. A cash type appears only if at
    /// least one day recorded it. With no history the three float fields stay at float.MinValue.
    /// </summary>
    public DayHistory MaxDay()
    {
        DayHistory d = new DayHistory();

        d.dailyCash = new Dictionary<CashType, float>();
        d.dailyDistance = float.MinValue;
        d.dailyCP = float.MinValue;
        d.dailyFame = float.MinValue;
        foreach (DayHistory dh in dayHistory) {
            foreach (CashType ct in Enum.GetValues(typeof(CashType))) {
                if (dh.dailyCash != null && dh.dailyCash.ContainsKey(ct)) {
                    if (!d.dailyCash.ContainsKey(ct)) {
                        d.dailyCash.Add(ct, float.MinValue);
                    }
                    if (d.dailyCash[ct] < dh.dailyCash[ct]) {
                        d.dailyCash[ct] = dh.dailyCash[ct];
                    }
                }
            }
            if (d.dailyDistance < dh.dailyDistance)
                d.dailyDistance = dh.dailyDistance;
            if (d.dailyCP < dh.dailyCP)
                d.dailyCP = dh.dailyCP;
            if (d.dailyFame < dh.dailyFame)
                d.dailyFame = dh.dailyFame;
        }

        return d;
    }

    public int GetExpDelta(int id, int stars)
    {
        // Awards the recipe's expAdd only when the given stars reach its quality threshold. An
        // unknown template id yields 0.
        Recipe r = RecipesManager.Me.GetRecipeTemplate(id);
        if (r != null && r.expAddQualityThreshold <= stars) {
            return r.expAdd;
        }
        else {
            return 0;
        }
    }

    public int GetExpDelta(Recipe r)
    {
        if (r.expAddQualityThreshold <= r.Stars) {
            return r.expAdd;
        }
        else {
            return 0;
        }
    }

    public int TryGetCashDailyValue(CashType cashType, DayHistory dayHistory, int defaultValue = 0)
    {
        // Truncates the stored float to an int, so 12.9 reads as 12; a missing type gives
        // defaultValue.
        return dayHistory.dailyCash.ContainsKey(cashType) ? (int)dayHistory.dailyCash[cashType] : defaultValue;
    }
    [JsonProperty]
    public List<DayHistory> dayHistory = new List<DayHistory>();

    public void AddExperience(int delta, ExperienceType type)
    {
        // Experience is dropped at max level, in sandbox mode and for zero or negative deltas; it
        // never lowers a total.
        if (!IsAtMaxLevel && !SandboxManager.Me.IsSandBox) {
            if (delta > 0) {
                if (!dailyExperience.ContainsKey(type)) {
                    dailyExperience.Add(type, 0);
                }

                dailyExperience[type] += delta;
            }
        }
    }

    /// <summary>
    /// Returns true if some level up occured
    /// </summary>
    public bool SumUpLeveling()
    {
        bool result = false;
        if (IsAtMaxLevel == false) {
            // Banks the day's experience. At max level nothing is banked, but the daily dictionary
            // is still cleared below so it cannot build up.
            experience += SummedDailyExp;
            // Because the new level is worked out from the full total, one day can jump several
            // levels; LevelUp then handles the whole span.
            int newLevel = Constants.Me.GetExperinceLevel(experience);
            if (newLevel > expLevel) {
                LevelUp(newLevel);
                result = true;
            }
        }
        dailyExperience.Clear();
        return result;
    }

    public void LevelUp(int newLevel, bool debug = false)
    {
        if (IsAtMaxLevel == false) {
            // The three helpers run before expLevel is updated, because they use the old level to
            // know which levels were just crossed.
            AddSkillPointsForLevels(newLevel - expLevel);
            UnlockPerksForLevels(expLevel, newLevel);
            UnlockDecorationsForLevels(expLevel, newLevel);
            expLevel = newLevel;
            if (debug) {
                // Debug level-ups set experience to 10 above the new level's minimum, so the
                // stored experience matches the forced level.
                experience = Constants.Me.ExperienceLevelsThreshold[expLevel].LevelMinExp + 10;
            }
            if (OnLevelUp != null) {
                OnLevelUp();
            }
        }
    }

    private void AddSkillPointsForLevels(int levels)
    {
        for (int i = 0; i < levels; i++) {
            // One skill point per level gained; going from level 2 to 5 calls this three times.
            SkillSystem.Me.AddPointsOnNewFameLevel();
        }
    }
    private void UnlockPerksForLevels(int oldLevel, int newLevel)
    {
        for (int i = oldLevel + 1; i <= newLevel; i++) {
            // OR-accumulates, so if any crossed level unlocks a perk, CanUnlockPerk becomes true,
            // and this loop never resets it to false.
            SkillSystem.Me.CanUnlockPerk |= Constants.Me.ExperienceLevelsThreshold[i].UnlockPerk;
        }
    }
    private void UnlockDecorationsForLevels(int oldLevel, int newLevel)
    {
        for (int i = oldLevel; i <= newLevel; i++) {
            // Looks each level up by its Level value, not by list position, and unlocks every
            // decoration id listed for it.
            foreach (int id in Constants.Me.ExperienceLevelsThreshold.FirstOrDefault(x => x.Level == i).DecorationIDs) {
                DecorationManager.Me.UnlockDecoration(id);
            }
        }
    }

    public void AddCookingPoints(int delta)
    {
        // A negative delta (spending) lowers the total, but the daily counter only records gains.
        cookingPoints += delta;
        if (delta > 0) {
            dailyCookingPoints += delta;
        }
        if (!CheckMilestone(Milestones.FirstRecipeBuyAvailable) && !SandboxManager.Me.IsSandBox) {
            // Picks the cheapest locked recipe to test whether the player can now afford a first
            // purchase.
            Recipe cheapestRecipe = RecipesManager.Me.lockedRecipes.OrderBy(d => d.UnlockCost).ToList().FirstOrDefault();
            if (cheapestRecipe != null) {
                // Math.Round on decimal rounds half to even, so an UnlockCost of 12.5 becomes 12
                // and is reached with 12 cooking points.
                if (Math.Round((decimal)cheapestRecipe.UnlockCost) <= (decimal)cookingPoints) {
                    if (!FirstPlayTutorial.Active && !CookSchoolManager.Active) {
                        // The milestone is recorded first, so the intercom event fires once per
                        // career and never during the tutorial or cook school.
                        AchieveMilestone(Milestones.FirstRecipeBuyAvailable);
                        EventsManager.Me.CreateIntercomCustomEvent("EVENT_BUY_RECIPE_AVAILABLE", Intercom.Speaker.Cook,
                            Intercom.Attitude.Neutral, cheapestRecipe.ID.ToString());
                            
                    }
                }
            }
        }
    }

    public List<float> GetContestScore(int day, out int place)
    {
        List<float> results = new List<float>();
        List<RecipeHistory> rhlist = recipesHistory.Where(p => p.dayNum == day).ToList();
        // With no dishes that day, place stays 25 and an empty list is returned, and no events are
        // raised.
        place = 25;
        if (rhlist.Count > 0) {
            // Counted before the juror dish is removed, so the juror dish appears in the
            // denominator both as a dish and through jurorWeight.
            int totalDishes = rhlist.Count;

            RecipeHistory juror = rhlist.FirstOrDefault(p => p.scoredByCritic);
            float jurorScore = 0;
            if (juror != null) {
                rhlist.Remove(juror);
                jurorScore = juror.finalScore;
            }

            // Weighted average scaled by 5. With four dishes, one juror dish scored 0.9, the other
            // three summing 2.4 and jurorWeight 2: (2.4 + 0.9 * 2) / (4 + 2) * 5 = 3.5.
            float myValue = (rhlist.Sum(p => p.finalScore) + jurorScore * Constants.Me.contestInfos.jurorWeight) / (1 * totalDishes + Constants.Me.contestInfos.jurorWeight) * 5;

            // Each rival score is its base plus a random spread of about -0.99 to +1 times its
            // range, so podium thresholds vary between contests.
            float first = Constants.Me.contestInfos.firstPlace + UnityEngine.Random.Range(-0.99f, 1f) * Constants.Me.contestInfos.firstPlaceRange;
            float second = Constants.Me.contestInfos.secondPlace + UnityEngine.Random.Range(-0.99f, 1f) * Constants.Me.contestInfos.secondPlaceRange;
            float third = Constants.Me.contestInfos.thirdPlace + UnityEngine.Random.Range(-0.99f, 1f) * Constants.Me.contestInfos.thirdPlaceRange;

            results.Add(first);
            results.Add(second);
            results.Add(third);
            results.Add(myValue);

            // Zero-based place: 0, 1 and 2 are the podium and 3 is below it. The list order is
            // first, second, third, then the player's score.
            place = myValue >= first ? 0 : (myValue >= second ? 1 : (myValue >= third ? 2 : 3));
            if (place < 3) {
                var prizeRef = EventsManager.Me.Contests.FirstOrDefault(d => d.ID == EventsManager.Me.LastContestID);
                if (prizeRef != null) {
                    EventsManager.Me.CreateReward(prizeRef.rewardID, Player.Me.HandSpawnPoint, place, true);
                }
            }
            else {
                // Off the podium, the score picks a band: above 4 is fourth (3), above 3 is 4 to
                // 10, above 2 is 11 to 23, otherwise last (24). Integer Random.Range excludes its
                // upper bound.
                if (myValue > 4) {
                    place = 3;
                }
                else
                if (myValue > 3) {
                    place = UnityEngine.Random.Range(4, 11);
                }
                else
                if (myValue > 2) {
                    place = UnityEngine.Random.Range(11, 24);
                }
                else {
                    place = 24;
                    // The last-place intercom line and consolation reward apply only to contests
                    // with ID 0 or 1.
                    if (EventsManager.Me.LastContestID == 0 || EventsManager.Me.LastContestID == 1) {
                        EventsManager.Me.CreateIntercomCustomEvent("EVENT_CONTEST_LAST_PLACE", Intercom.Speaker.Manager, Intercom.Attitude.Negative);
                        EventsManager.Me.CreateReward(Constants.Me.contestInfos.ratRewardID, Player.Me.HandSpawnPoint, 0, true);
                    }
                }
            }

            if (place == 0) {
                EventsManager.Me.CreateIntercomCustomEvent("EVENT_CONTEST_GOLD", Intercom.Speaker.Manager, Intercom.Attitude.Positive);
                AchievementsManager.Me.ExecuteEvent(AchievementsManager.Action.Events);
            }
            else
            if (place < 3) {
                EventsManager.Me.CreateIntercomCustomEvent("EVENT_CONTEST_PODIUM", Intercom.Speaker.Manager, Intercom.Attitude.Positive);
            }
            else
            if (place < 4) {
                EventsManager.Me.CreateIntercomCustomEvent("EVENT_CONTEST_BEHIND_PODIUM", Intercom.Speaker.Manager, Intercom.Attitude.Neutral);
            }
            else
            if (place < 24) {
                EventsManager.Me.CreateIntercomCustomEvent("EVENT_CONTEST_AVERAGE_PLACE", Intercom.Speaker.Manager, Intercom.Attitude.Neutral);
            }

            // Changed from zero-based to the 1-based place shown to the player, so 24 becomes 25.
            place++;
            EventsManager.Me.CreateIntercomCustomEvent("EVENT_CONTEST_DAYEND", Intercom.Speaker.Manager, Intercom.Attitude.Neutral, place.ToString());
        }
        return results;
    }

    public void ChangeFameUpToTests()
    {
        ChangeFame(null, 9);
    }

    public void ChangeFameDownToTests()
    {
        ChangeFame(null, 0);
    }

    public int GetFameDelta(Recipe r, bool enhancenegativeBonus = false)
    {
        FameInfo info = Constants.Me.GetFameLevelInfo(fameLevel);
        // The multiplier is taken from the current fame level's table indexed by star count; each
        // level can therefore reward the same stars differently.
        float fameMultipler = info.fameAdd[r.Stars];

        //cheating works in bad direction
        if (enhancenegativeBonus) {
            if (fameMultipler < 0) {
                // Only penalties are amplified; a positive multiplier is left as it is even when
                // the flag is set.
                fameMultipler *= Constants.Me.FameCheatingMultiplier;
            }
        }

        return Mathf.FloorToInt(r.baseFameGain * fameMultipler);
    }

    public FameInfo ChangeFame(Recipe r = null, int stars = 0)
    {
        FameInfo info = Constants.Me.GetFameLevelInfo(fameLevel);
        int delta = stars;
        if (r != null) {
            // A recipe overrides the stars argument: delta becomes baseFameGain times stars,
            // floored. Without a recipe the stars value is used directly as the fame delta.
            delta = Mathf.FloorToInt(r.baseFameGain * r.Stars);
        }
        return ChangeFame(delta);
    }

    public FameInfo ChangeFame(int delta)
    {
        if (delta > 0) {
            AchievementsManager.Me.ExecuteEvent(AchievementsManager.Action.GetFame, delta);
        }
        int prevFame = fame;
        fame += delta;
        // Fame never goes below zero. DailyFame is then changed by the real difference: with fame
        // 3 and delta -10, fame becomes 0 and DailyFame drops by 3, not 10.
        if (fame < 0) {
            fame = 0;
        }
        DailyFame += fame - prevFame;

        // Only reports the level matching the new fame; callers must pass it to ChangeFameLevel to
        // apply it.
        FameInfo newInfo = Constants.Me.GetFameLevelInfo(Constants.Me.GetFameLevelNumber(fame));

        return newInfo;
    }

    public void CheckFameLevelMilestones()
    {
        if (!SandboxManager.Me.IsSandBox) {
            var info = Constants.Me.GetFameLevelInfo(fameLevel);
            // Level n maps to milestone value 2^n, so each fame level's reward is handed out once
            // per career.
            Milestones mile = (Milestones)((int)Mathf.Pow(2, (int)info.level));
            if (!CheckMilestone(mile)) {
                // CheckWin runs before this milestone is recorded; the final level also has its
                // own FifthStarEarned check there.
                CheckWin();
                AchieveMilestone(mile);

                AddExperience(Constants.Me.StarEarnedExpeirence, ExperienceType.Fame);

                EventsManager.Me.CreateReward(info.level, Player.Me.HandSpawnPoint);
            }
        }
    }

    public void ChangeFameLevel(FameInfo fameInfo, bool notify = true, bool debug = false)
    {
        bool isFameIncreased = fameInfo.level > fameLevel;

        int prevlevel = fameLevel;
        fameLevel = fameInfo.level;

        if (notify) {
            if (isFameIncreased) {
                if (debug) {
                    FameLevelAnimation.Me.Appear(prevlevel, isFameIncreased);
                }
                else {
                    // On an increase outside debug, the animation is deferred until the end-of-day
                    // final window closes; decreases play straight away.
                    GUIKitchen.Me.finalWindow.OnFinalWindowClosing += () => {
                        FameLevelAnimation.Me.Appear(prevlevel, isFameIncreased);
                        return;
                    };
                }
            }
            else {
                FameLevelAnimation.Me.Appear(prevlevel, isFameIncreased);
            }
        }

        if (isFameIncreased) {
            AchievementsManager.Me.ExecuteEvent(AchievementsManager.Action.GetFameLevel, fameInfo);
        }

        // Assigning through the recipeBackupTime setter also marks the deadline to be rolled again
        // on its next read.
        recipeBackupTime = fameInfo.recipeBackupTime * SkillSystem.GetSkill<LongerRecipeTime>().GetMultipler();
        recipeProfitMultiplier = fameInfo.recipeProfitMultiplier;

        if (OnChangeFameLevel != null) {
            OnChangeFameLevel(fameInfo, isFameIncreased);
        }
    }

    public void CheckWin()
    {
        // Compares against the last fame level in the table. The milestone check makes the
        // end-game window open only once.
        FameInfo info = Constants.Me.fameInfos.Last();
        if (fameLevel == info.level) {
            Milestones mile = Milestones.FifthStarEarned;
            if (!CheckMilestone(mile)) {
                AchieveMilestone(mile);
                GameEndAnimation.Me.OpenWindow();
                AchievementsManager.Me.ExecuteEvent(AchievementsManager.Action.FinishCareer);
                Debug.Log("EndGame");
            }
        }
    }

    public float recipeProfitMultiplier;

    public bool jurorToAppear;

    private void PickDishComponent(Recipe r, out DishComponent dc, List<DishComponent> prevDc)
    {
        int ind = UnityEngine.Random.Range(0, r.dishComponents.Count);
        dc = r.dishComponents[ind];
        // Rerolls while the pick was already used. Once prevDc holds as many entries as the recipe
        // has components, it gives up and accepts a repeat, which ends the loop.
        while (prevDc.Contains(dc)) {
            if (prevDc.Count >= r.dishComponents.Count) {
                break;
            }
            ind = UnityEngine.Random.Range(0, r.dishComponents.Count);
            dc = r.dishComponents[ind];
        }
    }

    private void CheckDishStatus(Recipe.ESocialType est, DishThermalStatus dts, DishSpiceStatus dss, out bool thermal, out bool spicy)
    {
        // For the fuckup social type, any status other than normal or perfect is flagged; boost
        // flags only perfect statuses. Every other type flags nothing.
        switch (est) {
            case Recipe.ESocialType.fuckup:
                if (dts != DishThermalStatus.normal && dts != DishThermalStatus.perfectthermal)
                    thermal = true;
                else
                    thermal = false;

                if (dss != DishSpiceStatus.normal && dss != DishSpiceStatus.perfectspicy)
                    spicy = true;
                else
                    spicy = false;
                break;

            case Recipe.ESocialType.boost:
                if (dts == DishThermalStatus.perfectthermal)
                    thermal = true;
                else
                    thermal = false;

                if (dss == DishSpiceStatus.perfectspicy)
                    spicy = true;
                else
                    spicy = false;
                break;

            default:
                thermal = false;
                spicy = false;
                break;
        }
    }

    private string GetSocialFeed(Recipe r, DishComponent dc, SocialTypes socialType, SocialFeed socialFeed, bool thermal, bool spicy, DishThermalStatus dts, DishSpiceStatus dss)
    {
        string fuckupId = String.Empty;
        string fuckupCause = string.Empty;
        string feedCause = string.Empty;
        int feedId = 0;

        // Thermal takes precedence: when both flags are set, the cause comes from the thermal
        // status.
        if (thermal) {
            feedCause = dts.ToString();
            if (dc.thermalGoodnessFuckups.Count > 0) {                
                // The per-status entry gives the upper bound for the feed index, indexed by the
                // enum value; integer Random.Range excludes that bound.
                feedId = UnityEngine.Random.Range(0, dc.thermalGoodnessFuckups[(int)dts]);
            }
        }
        else
        if (spicy) {
            feedCause = dss.ToString();
            if (dc.spiceFuckups.Count > 0) {
                feedId= UnityEngine.Random.Range(0, dc.spiceFuckups[(int)dss]);
            }
        }
        else
        if (thermal && spicy) {
            feedCause = "combo";
            int index = 0;
            if(dc.combo.Count > 0) {
                index = UnityEngine.Random.Range(0, dc.combo.Count);
            }
            feedId= UnityEngine.Random.Range(0, index);
        }
        // Builds a lookup key from recipe id, social type, component id, cause and feed index, for
        // example r_12_boost_3_perfectthermal_1. Only other types add the social group after the
        // recipe id.
        switch (socialType.eSocialType) {
            case Recipe.ESocialType.fuckup:
                fuckupId = "r_" + r.ID + "_" + socialType.eSocialType.ToString() + "_" + dc.ID + "_" + feedCause + "_" + feedId;
                break;
            case Recipe.ESocialType.boost:
                fuckupId = "r_" + r.ID + "_" + socialType.eSocialType.ToString() + "_" + dc.ID + "_" + feedCause + "_" + feedId;
                break;
            default:
                fuckupId = "r_" + r.ID + "_" + socialFeed.eSocialGroup.ToString() + "_" + socialType.eSocialType.ToString() + "_" + dc.ID + "_" + feedCause + "_" + feedId;
                break;
        }
        return fuckupId;
    }

    private int ChecksDishDangerous(Recipe r)
    {
        int result = 0;
        if (r.finalContainer != null) {
            // Counts every movable in the final container that is not a ProductPart; a recipe with
            // no final container scores 0.
            foreach (IMovable m in r.finalContainer.movables) {
                if (m.Is<ProductPart>() == false) {
                    result++;
                }
            }
        }
        return result;
    }

    public float GetRecipeProfit(int id)
    {
        Recipe r = RecipesManager.Me.GetRecipeTemplate(id);
        
        return GetRecipeProfit(r);
    }

    public float GetRecipeProfit(Recipe r)
    {
        float recipeRecipeModifiers = 1;
        if (r.recipeModifiers != null) {
            recipeRecipeModifiers = r.recipeModifiers.profitModifier;
        }

        float executorModifiers = 1;

        // Profit is the recipe's base profit times the fame level's multiplier times its own
        // modifier: 20 * 1.5 * 0.8 = 24. The executor factor is fixed at 1.
        float recipeSource = r.profit * recipeProfitMultiplier;
        float modifier = recipeRecipeModifiers * executorModifiers;

        return recipeSource * modifier;
    }

    public float GetRecipeTip(int id, int stars)
    {
        Recipe r = RecipesManager.Me.GetRecipeTemplate(id);
        FameInfo info = Constants.Me.GetFameLevelInfo(fameLevel);
        if (r != null && info != null) {
            // Built from the template's full profit and rounded to a whole number; returns 0 for
            // an unknown id or a missing fame level.
            return (Mathf.RoundToInt(GetRecipeProfit(r) * info.tipAdd[stars] * SkillSystem.GetSkill<BetterTips>().GetMultipler()));
        }
        return 0;
    }

    public float GetRecipeTip(Recipe r)
    {
        FameInfo info = Constants.Me.GetFameLevelInfo(fameLevel);

        // This overload starts from currentProfit and divides the table entry by 50: currentProfit
        // 20 with tipAdd 10 gives 4, and a 1.5 skill multiplier makes it 6. Mathf.Round sends
        // exact halves to the even number.
        float source = (r.currentProfit * (info.tipAdd[r.Stars] / 50f));

        if (r.recipeModifiers != null) {
            source *= r.recipeModifiers.profitModifier;
        }

        source *= SkillSystem.GetSkill<BetterTips>().GetMultipler();

        return (Mathf.Round(source));
    }

    [HideInInspector]
    public Dictionary<int, PrizeType> acquiredStatues;
    [HideInInspector]
    public List<string> nextDayQueuedEvents;
    [HideInInspector]
    public List<RecipesManager.RecipeStart> thisDayRecipes;

    #region Save and Load
    [HideInInspector]
    public List<BaseCsimEvent> currentEvents;

    [HideInInspector]
    public bool jurorRecipeShouldBeNext;

    [HideInInspector]
    public float serveTimeSave;

    [HideInInspector]
    public bool savedDuringContestDay;

    [HideInInspector]
    public bool savedDuringJurorDay;

    [HideInInspector]
    public RecipesManager.RecipeStart jurorRecipeSave;

    public bool kitchenClosingSave;

    public Dictionary<KitchenSceneDecoration.DecorationType, KitchenSceneDecoration.DecorationLevelSave> currentDecoration = new Dictionary<KitchenSceneDecoration.DecorationType, KitchenSceneDecoration.DecorationLevelSave>();

    public void BeforeSave()
    {
        // Many of these assignments store the manager's own list reference, so edits made to those
        // lists before serialization also appear in the saved fields.
        currentEvents = EventsManager.Me._currentOngoingEvents;

       
       

        // Juror state is saved only when a juror day is active.
        if (EventsManager.Me.IsJurorDay) {
            savedDuringJurorDay = true;
            jurorRecipeSave = EventsManager.Me.GetJurorRecipe();
        }

        savedDuringContestDay = EventsManager.Me.ContestDay;

        // -1 means no contest is scheduled; AfterLoad checks for it before scheduling again.
        if (EventsManager.Me.contestToTrigger != null) {
            nextContestID = EventsManager.Me.contestToTrigger.ID;
        }
        else {
            nextContestID = -1;
        }

        lastContestID = EventsManager.Me.LastContestID;
        lastContestDayNum = EventsManager.Me.LastContestDay;

        acquiredStatues = EventsManager.Me.GetEventsPrizes();
        nextDayQueuedEvents = EventsManager.Me._eventsToTrigger;

        eventChance = RecipesManager.Me.increasedEventChance;
        knownRecipes = RecipesManager.Me.knownRecipes.Select(r => r.ID).ToList();
        upgradedRecipes = RecipesManager.Me.upgradedRecipes.Select(r => r.ID).ToList();
        thisDayRecipes = RecipesManager.Me.forThisDayRecipes;
        savedAvailability = RecipesManager.Me.GetAvailability();
        kitchenClosingSave = RecipesManager.Me.kitchenIsClosing;
        jurorRecipeShouldBeNext = RecipesManager.Me.isJurorNext;
        listOfAvailableProducts = ProductsManager.Me.listOfAvailableProductsIDs;
        serveTimeSave = RecipesManager.Me.ServeTime;

        playerPosition = Player.Me.transform.position;
        playerRotation = Player.Me.transform.rotation;
        cameraRotation = Camera.main.transform.rotation;

        playerHeight = Player.Me.CameraPoint.localPosition.y;
        playerHandPosition = Player.Me.MainSpawnPoint.transform.position;
        playerHandRotation = Player.Me.MainSpawnPoint.transform.rotation;

        playerHandCustomRotation = Player.Me.HandSpawnPoint.mousePosRotate;

        // Rebuilt from scratch each save, with one entry per decoration type. A type with no
        // placed decoration is saved as null.
        currentDecoration.Clear();
        foreach (KitchenSceneDecoration.DecorationType dt in Enum.GetValues(typeof(KitchenSceneDecoration.DecorationType))) {
            if (!currentDecoration.ContainsKey(dt)) {

                KitchenSceneDecoration.DecorationLevelSave decoration = null;
                foreach (KitchenSceneDecoration kitchenDecoration in KitchenSceneSetter.Me.KitchenDecoration) {
                    if (kitchenDecoration.type == dt) {
                        decoration = kitchenDecoration.Save();
                        break;
                    }
                }
                currentDecoration.Add(dt, decoration);
            }
        }

    }

    [HideInInspector]
    public List<int> knownRecipes;

    [HideInInspector]
    public List<int> upgradedRecipes;

    [HideInInspector]
    public List<int> listOfAvailableProducts;

    public void AfterLoad()
    {
        // Makes the loaded object the singleton before anything else, so the code below and later
        // calls to Me see the loaded data.
        me = this;

        #region Null exceptions
        // Older or partial saves can leave these fields unset; empty collections let the rest of
        // this method and the gameplay code iterate without null checks.
        if (PlayerMilestones == null)
            PlayerMilestones = new Dictionary<Milestones, bool>();
        if (listOfAvailableProducts == null)
            listOfAvailableProducts = new List<int>();
        if (currentEvents == null)
            currentEvents = new List<BaseCsimEvent>();
        if (nextDayQueuedEvents == null)
            nextDayQueuedEvents = new List<string>();
        if (knownRecipes == null)
            knownRecipes = new List<int>();
        if (upgradedRecipes == null)
            upgradedRecipes = new List<int>();
        if (thisDayRecipes == null)
            thisDayRecipes = new List<RecipesManager.RecipeStart>();
        if (dayHistory == null)
            dayHistory = new List<DayHistory>();
        if (dailyCash == null)
            dailyCash = new Dictionary<CashType, float>();

        if (acquiredStatues == null)
            acquiredStatues = new Dictionary<int, PrizeType>();
        #endregion
        // Adds entries only for decoration types missing from the save, taking their state from
        // the current scene; saved types are left as they are.
        foreach (KitchenSceneDecoration.DecorationType dt in Enum.GetValues(typeof(KitchenSceneDecoration.DecorationType))) {
            if (!currentDecoration.ContainsKey(dt)) {

                KitchenSceneDecoration.DecorationLevelSave decoration = null;
                foreach (KitchenSceneDecoration kitchenDecoration in KitchenSceneSetter.Me.KitchenDecoration) {
                    if (kitchenDecoration.type == dt) {
                        decoration = kitchenDecoration.Save();
                        break;
                    }
                }
                currentDecoration.Add(dt, decoration);
            }
        }

        // Clamps the saved margin into the configured range: a value of 0.1 with minMargin 0.2
        // becomes 0.2.
        if (recipesMarginSave < Constants.Me.minMargin) {
            recipesMarginSave = Constants.Me.minMargin;
        }
        else
        if (recipesMarginSave > Constants.Me.maxMargin) {
            recipesMarginSave = Constants.Me.maxMargin;
        }

        // Availability is loaded before the recipe lists are refreshed, so the refresh sees the
        // restored state.
        RecipesManager.Me.LoadAvailability(savedAvailability);
        RecipesManager.Me.RefreshRecipesLists(true);

        RecipesManager.Me.increasedEventChance = eventChance;
        RecipesManager.Me.kitchenIsClosing = kitchenClosingSave;
        RecipesManager.Me.isJurorNext = jurorRecipeShouldBeNext;
        RecipesManager.Me.LoadServeTime(serveTimeSave);

        ProductsManager.Me.UnlockProducts(listOfAvailableProducts, false);

        Player.Me.transform.position = playerPosition;
        Player.Me.transform.rotation = playerRotation;
        Camera.main.transform.rotation = cameraRotation;

        EventsManager.Me._currentOngoingEvents = currentEvents;
        EventsManager.Me._eventsToTrigger = nextDayQueuedEvents;

        EventsManager.Me.LastContestDay = lastContestDayNum;
        EventsManager.Me.LastContestID = lastContestID;

        EventsManager.Me.SetEventsPrizesAcquired(acquiredStatues);
        EventsManager.Me.ContestDay = savedDuringContestDay;
        EventsManager.Me.JurorRecipe = jurorRecipeSave;

        if (nextContestID != -1) {
            // A pending contest is scheduled again by id instead of restoring the saved object.
            EventsManager.Me.contestToTrigger = EventsManager.Me.ScheduleContestForNextDay(nextContestID);
        }

        Player.Me.CameraPoint.localPosition = new Vector3(Player.Me.CameraPoint.localPosition.x, playerHeight, Player.Me.CameraPoint.localPosition.z);
        Player.Me.MainSpawnPoint.transform.position = playerHandPosition;
        Player.Me.MainSpawnPoint.transform.rotation = playerHandRotation;

        Player.Me.HandSpawnPoint.mousePosRotate = playerHandCustomRotation;
        // The flag is set, and all transforms restored, before Awake and Start are run again on
        // the player, so those calls see the restored state.
        Player.Me.HandSpawnPoint.dontClearMouseRot = true;
        Player.Me.Awake();
        Player.Me.Start();
    }
    #endregion

    public float GetNextFameLevelProgress()
    {
        return GetNextFameLevelProgress(fame, -1);
    }

    public float GetNextFameLevelProgress(int customFame, int level = -1)
    {
        if (level == -1) {
            level = fameLevel;
        }

        FameInfo currentInfo = Constants.Me.GetFameLevelInfo(level);
        FameInfo nextInfo = Constants.Me.GetFameLevelInfo(level + 1);

        int currentMin = currentInfo.minFame;

        if (nextInfo != null) {
            int nextMin = nextInfo.minFame;
            // Equal thresholds count as full progress, which avoids dividing by zero.
            if (nextMin == currentMin) {
                return 1;
            }
            // Fraction of the way between this level's minimum and the next: with minimums 100 and
            // 250 and fame 175, it returns 0.5. At the top level it always returns 1.
            return ((float)customFame - currentMin) / (nextMin - currentMin);
        }
        else {
            return 1;
        }
    }

    public string GetNextFameLevelProgressString()
    {
        return GetNextFameLevelProgressString(fame, -1);
    }

    public string GetNextFameLevelProgressString(float customFame, int level = -1)
    {
        if (level == -1) {
            level = fameLevel;
        }

        FameInfo currentInfo = Constants.Me.GetFameLevelInfo(level);
        FameInfo nextInfo = Constants.Me.GetFameLevelInfo(level + 1);

        int currentMin = currentInfo.minFame;

        if (nextInfo != null) {
            int nextMin = nextInfo.minFame;
            // Shows progress as gained over needed, so fame 175 between 100 and 250 reads
            // "75/150"; at the top level the needed part is "--".
            return (customFame - currentMin) + "/" + (nextMin - currentMin);
        }
        else {
            return (customFame - currentMin) + "/--";
        }
    }
    public static void Reset()
    {
        // Builds a fresh instance from the "player" resource and replaces the singleton; any
        // unsaved state on the old instance is no longer reachable through Me.
        me = GetInstance(Resources.Load<PlayerStats>("player"));
    }

    public float GetAverageRecipeStars()
    {
        if (recipesHistory.Count == 0) {
            return 0;
        }
        int stars = 0;
        foreach (RecipeHistory rh in recipesHistory) {
            stars += rh.stars;
        }
        // Plain mean of the stars over all served recipes, failed ones included; 0 when there is
        // no history.
        return ((float)stars / recipesHistory.Count);
    }
    public float GetMaxFame()
    {
        // Uses each archived day's end-of-day fame total, so fame earned on the current day is not
        // counted yet.
        return dayHistory.Count > 0 ? dayHistory.Max(x => x.entireFame) : 0;
    }
    public int GetMaxFameLevel()
    {
        float MaxFame = GetMaxFame();
        return Constants.Me.GetFameLevelNumber((int)MaxFame);
    }
    public float GetTotalDistanceTravelledInMeters()
    {
        // Adds the current, not yet archived day's distance to the archived total.
        return dayHistory.Sum(x => x.dailyDistance) + dailyDistance;
    }
    public float GetHighestTip()
    {
        return recipesHistory.Count > 0 ? recipesHistory.Max(x => x.tip) : 0;
    }

    #region Load and Save on new system
    public bool BinaryData(out int id, out byte[] data)
    {
        // Always reports no binary data: a sentinel id, null data and false.
        id = int.MinValue;
        data = null;
        return false;
    }

    public void DeserializeBinary(Dictionary<int, byte[]> data)
    {
    }
    #endregion
}
