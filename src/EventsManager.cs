/*
 * Runs the game's day-level events and cooking contests. Init loads event definitions from a
 * Resources asset into predesigned and random lists, and Start builds contest instances; while a
 * game is running, Update advances each ongoing event, grants experience when one completes and
 * removes it. NextDay clears the ongoing events and calls EvaluateEventsForNextDay, which starts a
 * scheduled contest, loads queued and randomly rolled events, and may pick tomorrow's contest. A
 * contest chosen in one evaluation is only consumed by the next one, through contestToTrigger.
 * Recipe-bound events get their recipes through SetRecipeToRandomEvent, SetJurorRecipe and
 * RefreshEvents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;
using CS.DailyQuests;

public class EventsManager : LanleTix.Singleton<EventsManager>
{

    /// <summary>
    /// Contest definitions set in the inspector; LoadContests turns them into the runtime instances
    /// in _contests, which every other method reads. SetEventsPrizesAcquired and CreateReward index
    /// _contests by contest ID, so the list's order matters.
    /// </summary>
    public List<Contest> Contests = new List<Contest>();
    List<Contest> _contests = new List<Contest>();
    /// <summary>
    /// Both are set when a contest day begins. EvaluateEventsForNextDay treats a LastContestDay of
    /// -1 as no contest having happened yet.
    /// </summary>
    [HideInInspector] public int LastContestID;
    [HideInInspector] public int LastContestDay;
    /// <summary>
    /// Rebuilt in EvaluateEventsForNextDay only on days when the contest interval rules allow a new
    /// contest.
    /// </summary>
    [HideInInspector] public List<Contest> availableContests = new List<Contest>();
    /// <summary>
    /// Chosen at the end of one evaluation and cleared at the start of the next, which then becomes
    /// a contest day.
    /// </summary>
    [HideInInspector] public Contest contestToTrigger;
    /// <summary>
    /// After LoadEvents this list is in descending Priority, so higher-priority random events are
    /// rolled first each day.
    /// </summary>
    List<CsimEvent> randomEvents = new List<CsimEvent>();
    List<CsimEvent> predesignedEvents = new List<CsimEvent>();
    /// <summary>
    /// Events running today. UpdateEvents ticks them, NextDay clears them, and InvokeEvent adds to
    /// them only after its delay.
    /// </summary>
    [HideInInspector] public List<BaseCsimEvent> _currentOngoingEvents = new List<BaseCsimEvent>();
    /// <summary>
    /// Names queued by AddEventForNextDay, drained and loaded in the next EvaluateEventsForNextDay.
    /// </summary>
    [HideInInspector] public List<string> _eventsToTrigger = new List<string>();

    [HideInInspector] public bool IsJurorDay
    {
        get
        {
            // A juror day is any day with an ongoing event that holds a JurorExam action.
            var count = this._currentOngoingEvents.Any(d => d.actions.Any(p => p is JurorExam));
            return count;
        }
    }

    [HideInInspector] public bool ContestDay { get; set; }

    public bool AnyEventsWithoutRecipes
    {
        // True while some recipe-requiring event still has a ModifyDish action with no recipe;
        // SetRecipeToRandomEvent fills exactly these.
        get { return this._currentOngoingEvents.Any(d => d.RequiresRecipe && d.actions.Any(p => p is ModifyDish && p.GetRecipe() == null)); }
    }

    /// <summary>
    /// Kept so RefreshEvents can rebind the juror exam after recipe lists change, by matching its
    /// saveID in forThisDayRecipes.
    /// </summary>
    public RecipesManager.RecipeStart JurorRecipe { get; set; }


    protected override void Init()
    {
        base.Init();
        // Event definitions load during Init, before Start loads contests.
        this.LoadEvents();
    }

    /// <summary>
    /// Scans every ID from 0 up to the highest ID in either list and counts its occurrences across
    /// both lists. For example, ID 7 in one predesigned and one random event gives a count of 2 and
    /// logs an error.
    /// </summary>
    private void CheckForDuplicatedIds()
    {
        var iMax = Math.Max(predesignedEvents.Max(d => d.EventID), randomEvents.Max(p => p.EventID));
        for (int i = 0; i < iMax + 1; i++)
        {
            var a = predesignedEvents.Count(d => d.EventID == i);
            var b = randomEvents.Count(d => d.EventID == i);

            if (a + b > 1)
            {
                Debug.LogError("DUPLICATED EVENTS WITH ID: " + i);
            }
        }
    }

    void Start()
    {
        this.LoadContests();
    }

    void Update()
    {
        // Events only advance while a game is running.
        if (GameManager.DuringGame)
        {
            UpdateEvents();
        }
    }

    void UpdateEvents()
    {
        // After RemoveAt, i is decremented so the element that moved into slot i is not skipped.
        // With [A, B] and A completing at i = 0, A is removed, i goes to -1, and the loop resumes
        // at 0 with B.
        for (int i = 0; i < this._currentOngoingEvents.Count; i++)
        {
            this._currentOngoingEvents[i].Update(Time.deltaTime);
            if (this._currentOngoingEvents[i].isCompleted)
            {
                if (this._currentOngoingEvents[i].ShouldGrantExperience)
                {
                    // The amount comes from the definition with the event's ID, and is 0 when no
                    // definition has that ID.
                    PlayerStats.Me.AddExperience(GetEventExperience(this._currentOngoingEvents[i].ID), PlayerStats.ExperienceType.Event);
                }
                this._currentOngoingEvents.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Predesigned events are searched before random ones, so on a shared ID the predesigned
    /// definition wins. Returns null when neither list has the ID.
    /// </summary>
    BaseCsimEvent LoadEvent(int eventID)
    {
        for (int i = 0; i < predesignedEvents.Count; i++)
        {
            if (predesignedEvents[i].EventID == eventID)
                return LoadEvent(predesignedEvents[i]);
        }

        for (int i = 0; i < randomEvents.Count; i++)
        {
            if (randomEvents[i].EventID == eventID)
                return LoadEvent(randomEvents[i]);
        }

        Debug.Log("EVENT WITH THAT NAME WAS NOT FOUND");
        return null;
    }

    /// <summary>
    /// Same lookup by name, predesigned first; returns null when neither list has the name.
    /// </summary>
    BaseCsimEvent LoadEvent(string EventName)
    {
        for (int i = 0; i < predesignedEvents.Count; i++)
        {
            if (predesignedEvents[i].Name == EventName)
                return LoadEvent(predesignedEvents[i]);
        }

        for (int i = 0; i < randomEvents.Count; i++)
        {
            if (randomEvents[i].Name == EventName)
                return LoadEvent(randomEvents[i]);
        }

        Debug.Log("EVENT WITH THAT NAME (" + EventName + ")  WAS NOT FOUND");
        return null;
    }

    /// <summary>
    /// Builds an event from code, not from a definition, holding a single UnlockRecipe action, and
    /// adds it to today's events at once without any delay.
    /// </summary>
    public void CreateRecipeUnlockEvent(Recipe r)
    {
        var evt = new BaseCsimEvent();
        evt.actions.Add(new UnlockRecipe(r));
        this._currentOngoingEvents.Add(evt);
    }

    public void CreateRecipeUnlockEvent(int recipeID)
    {
        var evt = new BaseCsimEvent();
        evt.actions.Add(new UnlockRecipe(recipeID));
        this._currentOngoingEvents.Add(evt);
    }

    /// <summary>
    /// Returns the first ongoing recipe-requiring event whose recipe RecipesManager.IsSameRecipe
    /// matches with r, or null when none does.
    /// </summary>
    public BaseCsimEvent GetRecipeEvent(Recipe r)
    {
        foreach(var coe in this._currentOngoingEvents)
        {
            if (coe.RequiresRecipe)
            {
                var re = coe.GetRecipe();
                if (re != null && RecipesManager.IsSameRecipe(re, r))
                {
                    return coe;
                }
            }
        }
        return null;
    }

    public void CreateIntercomCustomEvent(string eventNotificationID, Intercom.Speaker speaker, Intercom.Attitude attitude, params string[] objects)
    {
        // An empty notification ID creates nothing.
        if (string.IsNullOrEmpty(eventNotificationID))
        {
            return;
        }
        var evt = new BaseCsimEvent();
        // The extra strings travel with the notification; the contest messages pass the contest ID
        // this way.
        evt.actions.Add(new IntercomeNotify(eventNotificationID, speaker, attitude, objects));
        this._currentOngoingEvents.Add(evt);
    }

    /// <summary>
    /// Turns a stored definition into a runtime event. Each action's ActionName must be a type name
    /// that Type.GetType can resolve, with a parameterless constructor and deriving from
    /// BaseCsimEventAction; the new action is then configured from its stored data through
    /// Initialize.
    /// </summary>
    BaseCsimEvent LoadEvent(CsimEvent cEvent)
    {
        BaseCsimEvent evt = new BaseCsimEvent();
        evt.ID = cEvent.EventID;

        foreach (CsimEventAction cAction in cEvent.actions)
        {
            Type t = Type.GetType(cAction.ActionName);
            BaseCsimEventAction action = Activator.CreateInstance(t) as BaseCsimEventAction; //THIS IS EVIL ! VERY UNSAFE
            action.Initialize(cAction);
            evt.actions.Add(action);
        }
        return evt;
    }

    /// <summary>
    /// Returns the first JurorExam action of the first ongoing event that has one, or null on any
    /// day that is not a juror day.
    /// </summary>
    public JurorExam GetJurorAction()
    {
        if (this.IsJurorDay)
        {
            var ev = this._currentOngoingEvents.FirstOrDefault(d => d.actions.Any(p => p is JurorExam));
            if(ev!= null)
            {
                var action = ev.actions.FirstOrDefault(d => d is JurorExam);
                return action as JurorExam;
            }
        }
        return null;
    }

    public RecipesManager.RecipeStart GetJurorRecipe()
    {
        var jurorAction = this.GetJurorAction();
        if (jurorAction != null)
        {
            return jurorAction.GetRecipe();
        }

        return null;
    }

    /// <summary>
    /// Rebinds event recipes to the recipe objects RecipesManager holds now. For the juror exam, a
    /// current recipe flagged IsJurorRecipe is preferred; otherwise the stored JurorRecipe is
    /// matched by saveID in forThisDayRecipes.
    /// </summary>
    public void RefreshEvents()
    {
        if (this.IsJurorDay)
        {
            var currentJurorRecipe = RecipesManager.Me.currentRecipes.FirstOrDefault(d => d.IsJurorRecipe);

            if (currentJurorRecipe != null)
            {
                JurorRecipe.recipe = currentJurorRecipe;
                SetJurorRecipe(JurorRecipe);
            }
            else if (JurorRecipe != null)
            {
                var recipeStart = RecipesManager.Me.forThisDayRecipes.FirstOrDefault(d => d.saveID == JurorRecipe.saveID);
                if (recipeStart != null)
                {
                    JurorRecipe = recipeStart;
                    SetJurorRecipe(recipeStart);
                }
            }
        }

        foreach (var ce in this._currentOngoingEvents)
        {
            if (ce.RequiresRecipe)
            {
                // Only the first ModifyDish action's recipe is used as the key, but every action
                // with needsRecipe is rebound. The match is by saveID in forThisDayRecipes first,
                // then by the recipe's globalId in currentRecipes.
                if (ce.actions.Any(d => d is ModifyDish))
                {
                    var modify = ce.actions.FirstOrDefault(d => d is ModifyDish);
                    var r = modify.GetRecipe();
                    if(r != null)
                    {
                        var recipeStart = RecipesManager.Me.forThisDayRecipes.FirstOrDefault(d => d.saveID == r.saveID);
                        if (recipeStart != null)
                        {
                            ce.actions.Where(d => d.needsRecipe).ToList().ForEach(p => {
                                p.SetRecipe(recipeStart);
                            });
                        }
                        else
                        {
                            var currentRecipe = RecipesManager.Me.currentRecipes.FirstOrDefault(d => d.globalId == r.recipe.globalId);
                            if (currentRecipe != null)
                            {
                                ce.actions.Where(d => d.needsRecipe).ToList().ForEach(p =>
                                {
                                    p.SetRecipe(currentRecipe);
                                });
                            }
                        }

                        
                    }
                }
            }
        }
    }

    public void SetJurorRecipe(RecipesManager.RecipeStart rs)
    {
        var jurorAction = this.GetJurorAction();
        if (jurorAction != null)
        {
            jurorAction.SetRecipe(rs);
        }
    }

    /// <summary>
    /// A definition whose ID already appears among loaded instances is logged and skipped, so only
    /// the first one with that ID is kept.
    /// </summary>
    void LoadContests()
    {
        foreach (var contest in Contests)
        {
            if (_contests.Any(p => p.ID == contest.ID))
            {
                Debug.LogError("MULTIPLE CONTESTS WITH THE SAME ID: " + contest.ID);
                continue;
            }
            _contests.Add(contest.GetInstance());
        }
    }

    void LoadEvents()
    {
        // Loads the event definitions from the Resources folder; the lists store the results of
        // CopyObject rather than the asset's own entries.
        var _events = Resources.Load<CsimEventsAsset>("EventsData/CsimEventsAsset");

        foreach (var e in _events.events)
        {
            if (e.isRandom)
            {
                randomEvents.Add(e.CopyObject());
            }
            else
            {
                predesignedEvents.Add(e.CopyObject());
            }
        }

        // An ascending sort then Reverse gives descending priority; priorities 1, 5, 3 end up as
        // 5, 3, 1.
        randomEvents = randomEvents.OrderBy(p => p.Priority).ToList();
        randomEvents.Reverse();
    }


    /// <summary>
    /// Empty names are ignored; a name queued twice is loaded twice on the next day.
    /// </summary>
    public void AddEventForNextDay(string name)
    {
        if(string.IsNullOrEmpty(name))
        {
            return;
        }
        this._eventsToTrigger.Add(name);
    }

    /// <summary>
    /// The order is fixed: TimeManager prepares the day, events and quests are set up, and only
    /// then does the day start. During the first-play tutorial, events and quests are left as they
    /// were.
    /// </summary>
    public void NextDay()
    {
        TimeManager.Me.PrepareNextDay();

        if (!FirstPlayTutorial.Active)
        {
            var fi = Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel);
            // The ongoing events are cleared before evaluation, so nothing from the previous day
            // carries over.
            this._currentOngoingEvents.Clear();
            EvaluateEventsForNextDay(fi);

            //roll for daily quest for plyaer with stars (lvl 0 needs tutorial to skip)
            if (PlayerStats.Me.fameLevel > 0)
            {
                if (SkillSystem.GetPerk<BusyDay>().IsUnlock)
                {
                    // With the BusyDay perk unlocked the quest count comes from PerksConstants;
                    // otherwise one quest is prepared.
                    DailyQuestsManager.Me.PrepareQuests(PerksConstants.Me.QuestCount);
                }
                else
                {
                    DailyQuestsManager.Me.PrepareQuests(1);
                }
            }
        }

        TimeManager.Me.StartDay();
    }

    /// <summary>
    /// Adds the event at once, without the delay that InvokeEvent applies.
    /// </summary>
    void AddEventForToday(BaseCsimEvent cEvent, bool ignoreMax = false)
    {
        this._currentOngoingEvents.Add(cEvent);
    }



    /// <summary>
    /// Random events are searched before predesigned ones here, which is the reverse of LoadEvent's
    /// order. Returns 0 when no definition has the ID.
    /// </summary>
    public int GetEventExperience(int eventID)
    {
        foreach (CsimEvent ev in randomEvents)
        {
            if (ev.EventID == eventID)
            {
                return ev.ExperienceGain;
            }
        }

        foreach (CsimEvent ev in predesignedEvents)
        {
            if (ev.EventID == eventID)
            {
                return ev.ExperienceGain;
            }
        }

        return 0;
    }

    void EvaluateEventsForNextDay(FameInfo fi)
    {
        // In sandbox mode nothing is evaluated: ContestDay keeps its previous value and
        // RecipesManager.NextDay is not called.
        if (SandboxManager.Me.IsSandBox)
        {
            return;
        }

        ContestDay = false;
        if (contestToTrigger != null)
        {
            ContestDay = true;
            // LastContestDay is recorded on the contest day itself; the day count for the next
            // contest is measured from here.
            LastContestID = contestToTrigger.ID;
            LastContestDay = PlayerStats.Me.DayNum;
            contestToTrigger = null;
            Debug.Log("It's Contest Day!");

            //first week, first occurence of a contest
            if (!PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.FirstContestOccured))
            {
                CreateIntercomCustomEvent("EVENT_CONTEST_DAYSTART_FIRST", Intercom.Speaker.Manager, Intercom.Attitude.Neutral);
                PlayerStats.Me.AchieveMilestone(PlayerStats.Milestones.FirstContestOccured);
            }

            CreateIntercomCustomEvent("EVENT_CONTEST_DAYSTART", Intercom.Speaker.Manager, Intercom.Attitude.Neutral, new string[]{ this.LastContestID.ToString()});
        }

        RecipesManager.Me.NextDay(!ContestDay);
        //we need to use next day even for contest day, to check if there are any catering demands active

        if(this._eventsToTrigger.Count > 0)
        {
            // The loop runs over a copy because it removes each name from _eventsToTrigger as it
            // goes.
            var eventCopy = new List<string>(_eventsToTrigger);
            foreach (var item in eventCopy)
            {
                this._eventsToTrigger.Remove(item);
                var c = LoadEvent(item);
                if (c != null)
                {
                    this._currentOngoingEvents.Add(c);
                }
            }
        }

        // Warns when fame is close to the current star's floor. With minFame 100 and a warning
        // percentage of 0.1, the warning fires while fame is below 110.
        if (PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.FirstStarEarned) && fi.level > 0 && PlayerStats.Me.fame < fi.minFame + fi.minFame * Constants.Me.FameLooseWarningPercentage)
        {
            CreateIntercomCustomEvent("EVENT_FAME_STAR_RISK", Intercom.Speaker.Manager, Intercom.Attitude.Neutral);
        }

        // On a contest day the evaluation stops here, so there are no juror or random events and
        // no contest is scheduled for the next day.
        if (ContestDay) { return; }

        if (PlayerStats.Me.jurorToAppear)
        {
            var jurorEvent = InvokeEvent("JurorEvent", 0f);
        }

        foreach (var el in randomEvents.Where(d => d.RequiredFameLevel <= PlayerStats.Me.fameLevel))
        {
            if (el.CanHappen())
            {
                int i = 0;
                // Each random event may fire several times in a day. Take an x of 1, a y of 3 and
                // a decreasedProbability of 0.3: the first encounter passes unless Random.value is
                // exactly 1, and encounters two and three each need a roll below 0.3, so the loop
                // stops at 3.
                while (UnityEngine.Random.value < GetProbability(el, i) && i < el.randomEventMaxEncounters[fi.level].y)
                {
                    //trigger event
                    var evt = InvokeEvent(el.EventID, 0f);
                    
                    if(evt!=null)
                    {
                        
                        i++;
                        el.TriggerDelay();
                    }
                    else
                    {
                        // A missing definition ends the rolls for this event.
                        break;
                    }                    
                }

                // The day's encounter count is stored on the definition; events that cannot happen
                // instead count down their delay.
                el.SetPrevDaysEncounters(i);
            }
            else
            {
                el.DecreaseDelay();
            }
        }

        //contest logic
        var currentInterval = PlayerStats.Me.DayNum - LastContestDay;
        var allGoldisSet = PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.AllGoldStatuesCollected);
        var goldEvent = allGoldisSet && currentInterval <= Constants.Me.contestInfos.allGoldsAchievedInterval;
        var minContest = currentInterval >= Constants.Me.contestInfos.minDifferentInterval;
        // A contest may be drawn when none has happened yet, when all gold statues are collected
        // and the gap is within allGoldsAchievedInterval, or when the gap has reached
        // minDifferentInterval.
        if (LastContestDay == -1 || goldEvent || minContest)
        {
            availableContests = _contests.Where(p => p.isPossible).ToList();
            var goldTrophies = _contests.Where(p => p.acquiredPrize == PrizeType.Gold).ToList();
            
            // With at most one possible contest, gold-prize contests are added; a contest can then
            // appear twice in the pool.
            if (availableContests.Count <= 1)
            {
                availableContests.AddRange(goldTrophies);
            }
            else if (availableContests.Count < 3)
            {
                // With exactly two possible contests, the last contest is added again once
                // minGoldStatueLeftInterval days have passed since it ran.
                var tmp = _contests.Where(p => p.ID == LastContestID && PlayerStats.Me.DayNum - LastContestDay >= Constants.Me.contestInfos.minGoldStatueLeftInterval);
                if (tmp.Count() > 0)
                    availableContests.AddRange(tmp);
            }
                

            // Even with a non-empty pool, a contest is scheduled only when the roll passes
            // contestsChance.
            if (availableContests.Count > 0 && UnityEngine.Random.value <= Constants.Me.contestInfos.contestsChance)
            {
                contestToTrigger = availableContests.RandomElement();
            }

            if (contestToTrigger != null)
            {
                if (!PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.FirstContestOccured))
                {
                    CreateIntercomCustomEvent("EVENT_CONTEST_TOMORROW_FIRST", Intercom.Speaker.Manager, Intercom.Attitude.Neutral);
                }
                    
                CreateIntercomCustomEvent("EVENT_CONTEST_TOMORROW", Intercom.Speaker.Manager, Intercom.Attitude.Positive, new string[] { this.contestToTrigger.ID.ToString()});
            }
        }
    }

    /// <summary>
    /// Picks one of the ongoing events still missing a ModifyDish recipe and gives rs to all of its
    /// needsRecipe actions. Returns false when no such event exists. The local list shadows the
    /// randomEvents field and holds ongoing events.
    /// </summary>
    public bool SetRecipeToRandomEvent(RecipesManager.RecipeStart rs)
    {
        var randomEvents = this._currentOngoingEvents.Where(d => d.RequiresRecipe && d.actions.Any(p => p is ModifyDish && p.GetRecipe() == null)).ToList();
        if (randomEvents.Count > 0)
        {
            var randomEvent = randomEvents.RandomElement();
            randomEvent.actions.ForEach(d =>
            {
                if (d.needsRecipe)
                {
                    d.SetRecipe(rs);
                }
            });
            return true;
        }
        return false;
    }



    /// <summary>
    /// Forces the contest with this ID to run on the next evaluated day; First throws when no
    /// contest has the ID.
    /// </summary>
    public Contest ScheduleContestForNextDay(int index)
    {
        contestToTrigger = _contests.First(p => p.ID == index);
        return contestToTrigger;
    }

    Contest ScheduleContestForNextDay(List<Contest> available)
    {
        contestToTrigger = available.RandomElement();
        return contestToTrigger;
    }

    /// <summary>
    /// Draws from every contest, ignoring isPossible and the interval rules.
    /// </summary>
    public Contest DrawRandomContestForTests()
    {
        return ScheduleContestForNextDay(this._contests);
    }

    /// <summary>
    /// The fame level's vector holds a guaranteed count in x and a maximum in y. Encounters below x
    /// return 1, those below y return decreasedProbability, and any beyond return 0.
    /// </summary>
    float GetProbability(CsimEvent ev, float numberOfEvents)
    {
        var currentFameIndex = PlayerStats.Me.fameLevel;
        var minY = ev.randomEventMaxEncounters[currentFameIndex].x;
        if (numberOfEvents < minY) return 1f;

        var maxY = ev.randomEventMaxEncounters[currentFameIndex].y;
        if (numberOfEvents < maxY) return ev.decreasedProbability;

        return 0f;
    }

    IEnumerator StartEventWithDelay(BaseCsimEvent cEvent, float delayTime)
    {
        if (cEvent != null)
        {
            // The wait is the caller's delay plus the event's own delayTime; a null event is never
            // added.
            yield return new WaitForSeconds(delayTime + cEvent.delayTime);
            _currentOngoingEvents.Add(cEvent);
        }
    }

    public BaseCsimEvent InvokeEvent(string eventName, float delay = 0f)
    {
        // During the tutorial or cooking school nothing is loaded and null is returned. The ID
        // overload below has no such check.
        if (FirstPlayTutorial.Active || CookSchoolManager.Active) { return null; }

        var evt = LoadEvent(eventName);
        StartCoroutine(StartEventWithDelay(evt, delay));
        return evt;
    }

    public BaseCsimEvent InvokeEvent(int id, float delay = 0f)
    {
        var evt = LoadEvent(id);
        StartCoroutine(StartEventWithDelay(evt, delay));
        return evt;
    }

    /// <summary>
    /// This method is used to save prize won by player, so when it's possible, it will be shown in designs
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, PrizeType> GetEventsPrizes()
    {
        // Maps contest ID to prize, skipping contests without a prize; if an ID repeats, the lower
        // PrizeType value is kept.
        var prizes = new Dictionary<int, PrizeType>();
        foreach (var contest in _contests)
        {
            if (contest.acquiredPrize != PrizeType.None)
            {
                if (!prizes.ContainsKey(contest.ID))
                    prizes.Add(contest.ID, contest.acquiredPrize);
                else if (prizes[contest.ID] > contest.acquiredPrize)
                    prizes[contest.ID] = contest.acquiredPrize;
            }
        }
        return prizes;
    }

    public void SetEventsPrizesAcquired(Dictionary<int, PrizeType> prizes)
    {
        foreach (var prize in prizes)
        {
            // Each key is used as a position in _contests, so an ID beyond the list's range
            // throws.
            _contests[prize.Key].acquiredPrize = prize.Value;
        }
    }

    public List<Recipe> GetContestRecipes()
    {
        // Returns the recipes of the contest recorded in LastContestID; First throws when no
        // contest has that ID.
        return this._contests.First(p => p.ID == LastContestID).contestRecipes;
    }

    public RecipeModifiers GetYelperModifiers()
    {
        // Reads the modifiers from the first ModifyDish action of the first random event whose
        // name contains "Yelper". Flag properties count as true when above 0, and fixed fallback
        // values are used when there is no such event or action.
        var ev = randomEvents.FirstOrDefault(p => p.Name.Contains("Yelper"));
        if (ev != null)
        {
            if (ev.actions.Any(p => p.ActionName == "ModifyDish"))
            {
                var modifyDishOption = ev.actions.First(p => p.ActionName == "ModifyDish");

                var profitModifier = modifyDishOption.GetFloatPropertyValue("F_profitModifier");
                var scoreModifier = modifyDishOption.GetFloatPropertyValue("F_scoreModifier");
                var timeModifier = modifyDishOption.GetFloatPropertyValue("F_timeModifier");
                var starSuccessModifier = modifyDishOption.GetFloatPropertyValue("F_fameModifierS");
                var starFailModifier = modifyDishOption.GetFloatPropertyValue("F_fameModifierF");
                var tipModifier = modifyDishOption.GetFloatPropertyValue("F_tipModifier");
                var minQualityModifier = modifyDishOption.GetFloatPropertyValue("F_minQualityModifier");
                var isOverridingValues = modifyDishOption.GetFloatPropertyValue("F_over") > 0.0f;
                bool modifyQualityValues = modifyDishOption.GetFloatPropertyValue("F_modQualities") > 0.0f;
                bool modifyComponentsValues = modifyDishOption.GetFloatPropertyValue("F_modComponents") > 0.0f;

                return new RecipeModifiers(profitModifier, scoreModifier, timeModifier, starSuccessModifier, starFailModifier, tipModifier, minQualityModifier, isOverridingValues, modifyComponentsValues, modifyQualityValues);
            }
        }

        return new RecipeModifiers(1.2f, 1f, 1f, 1.66f, 1.66f, 1f, 0.2f, true, true, false);
    }

    public RecipeModifiers GetGourmetModifiers()
    {
        // Same as the Yelper lookup, for the first random event whose name contains "Gourmet",
        // with its own fallback values.
        var ev = randomEvents.FirstOrDefault(p => p.Name.Contains("Gourmet"));
        if (ev != null)
        {
            if (ev.actions.Any(p => p.ActionName == "ModifyDish"))
            {
                var modifyDishOption = ev.actions.First(p => p.ActionName == "ModifyDish");

                var profitModifier = modifyDishOption.GetFloatPropertyValue("F_profitModifier");
                var scoreModifier = modifyDishOption.GetFloatPropertyValue("F_scoreModifier");
                var timeModifier = modifyDishOption.GetFloatPropertyValue("F_timeModifier");
                var starSuccessModifier = modifyDishOption.GetFloatPropertyValue("F_fameModifierS");
                var starFailModifier = modifyDishOption.GetFloatPropertyValue("F_fameModifierF");
                var tipModifier = modifyDishOption.GetFloatPropertyValue("F_tipModifier");
                var minQualityModifier = modifyDishOption.GetFloatPropertyValue("F_minQualityModifier");
                var isOverridingValues = modifyDishOption.GetFloatPropertyValue("F_over") > 0.0f;
                bool modifyQualityValues = modifyDishOption.GetFloatPropertyValue("F_modQualities") > 0.0f;
                bool modifyComponentsValues = modifyDishOption.GetFloatPropertyValue("F_modComponents") > 0.0f;

                return new RecipeModifiers(profitModifier, scoreModifier, timeModifier, starSuccessModifier, starFailModifier, tipModifier, minQualityModifier, isOverridingValues, modifyComponentsValues, modifyQualityValues);
            }
        }

        return new RecipeModifiers(1f, 1f, 1f, 3f, 3f, 1f, 0f, true, false, true);
    }
    
    public static Reward GetRewardTemplate(int id)
    {
        // The reward prefab is looked up in the rewards bundle under the ID as a string; the
        // method returns null when there is no asset, and also when the asset has no Reward
        // component.
        var asset = AssetBundleManager.Me.LoadAsset<GameObject>(AssetBundleType.REWARDS, id.ToString());
        if (asset != null)
        {
            return asset.GetComponent<Reward>();
        }

        return null;
    }

    public Reward CreateReward(int id, SpawnPoint spawnPoint)
    {
        // Players without the BuyProducts ability get no reward.
        if (!Player.Me.HasAbilityForSchool(PlayerActionAbility.BuyProducts))
            return null;

        Reward template = GetRewardTemplate(id);
        if (template != null)
        {
            Reward reward = template.GetInstance();
            if (reward != null)
            {
                // OnCreate runs before the reward is moved onto the spawn point and its rotation
                // reset.
                reward.OnCreate(spawnPoint);
                reward.transform.position = spawnPoint.transform.position;
                reward.transform.rotation = Quaternion.identity;

                return reward;
            }
        }

        return null;
    }

    /// <summary>
    /// Creates the reward, sets its prize level and, unless told not to, records the level on the
    /// last contest.
    /// </summary>
    public Reward CreateReward(int id, SpawnPoint spawnPoint, int prizeLevel, bool tickConestPrize = true)
    {
        Reward reward = CreateReward(id, spawnPoint);
        if (reward != null)
        {
            reward.SetPrizeType(prizeLevel);
            if (tickConestPrize && id != Constants.Me.contestInfos.ratRewardID)
            {
                // The prize goes to the contest that just ran (contest IDs match positions in
                // _contests); the rat reward is no contest prize.
                _contests[LastContestID].acquiredPrize = (PrizeType)prizeLevel;
            }
            return reward;
        }
        return null;
    }
}
