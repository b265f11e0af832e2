/*
 * Singleton in-game clock. Day holds the full date-time and is advanced by UpdateDayTime, which
 * scales real seconds by the current phase's acceleration. As the clock moves, it switches the day
 * phase, fires the serving events, calls GameManager.NextDay once the end-of-day hour is reached,
 * and raises the day, hour, minute and second callbacks added through Register. PrepareNextDay,
 * reached via Init, fills the acceleration table that UpdateDayTime relies on. Only hour and
 * minute are saved; they are restored onto today's date.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    public static TimeManager Me { get; private set; }
    public int TotalSeconds { get; private set; }
    /// <summary>
    /// Holds whole date-time value, not only dates
    /// </summary>
    public DateTime Day { get; private set; }
    public int Hour { get; private set; }
    public int Minute { get; private set; }
    public int Second { get; private set; }
    public float TimeAcceleration
    {
        get
        {
            float result = 1f;
            dayTimeAccelerations.TryGetValue(GetCurrentDayTime, out result);
            return result;
        }
    }
    /// <summary>
    /// Full day length in real minutes, taking serve time as the share left after preparation and
    /// cleaning. For example, a 10-minute serve with preparation 0.2 and cleaning 0.3 gives 10 /
    /// 0.5 = 20.
    /// </summary>
    public float DayTime { get { return Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel).serveTimeInRealMinutes / (1.0f - (Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel).PreparationTimePercentage + Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel).CleaningTimePercentage)); } }
    /// <summary>
    /// Half of the preparation-plus-cleaning share of DayTime; with the numbers above, 20 × 0.5 ×
    /// 0.5 = 5.
    /// </summary>
    public float FreeTime { get { return DayTime * (Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel).PreparationTimePercentage + Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel).CleaningTimePercentage) * 0.5f; } }


    public DayTimeType currentDayTime;
    public Action OnNormalDayStart;
    Dictionary<DayTimeType, float> dayTimeAccelerations = new Dictionary<DayTimeType, float>();

    void Awake()
    {
        Me = this;
    }

    [HideInInspector]
    public bool timeRunning = true;



    void SetAccelerationValues(FameInfo fi)
    {
        dayTimeAccelerations.Clear();
        // Game seconds per real second: a phase of H game hours lasting M real minutes gives
        // 60·H/M, so 4 hours in 8 minutes runs at 30.
        dayTimeAccelerations.Add(DayTimeType.Preparation, (60f * Constants.Me.GetDayTypeTimeDurationInHours(DayTimeType.Preparation)) / (fi.PreparationPhaseInRealMinutes));
        dayTimeAccelerations.Add(DayTimeType.Serve, (60f * Constants.Me.GetDayTypeTimeDurationInHours(DayTimeType.Serve)) / (fi.serveTimeInRealMinutes));
        dayTimeAccelerations.Add(DayTimeType.Clean, (60f * Constants.Me.GetDayTypeTimeDurationInHours(DayTimeType.Clean)) / (fi.CleaningPhaseInRealMinutes));
        dayTimeAccelerations.Add(DayTimeType.EndDay, 1f);
    }

    public void PrepareNextDay()
    {
        var fameInfo = Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel);

        SetAccelerationValues(fameInfo);

        // Outside sandbox, Day is reset to today at the preparation hour and OnNormalDayStart
        // fires. In sandbox, Day is set 10000 hours before today.
        if (!LanleTix.Singleton<SandboxManager>.Me.IsSandBox)
        {
            Day = DateTime.Today.AddHours(Constants.Me.GetDayTypeTimeHour(DayTimeType.Preparation));

            var onNormalDayStart = OnNormalDayStart;
            if (onNormalDayStart != null)
            {
                onNormalDayStart();
            }
        }
        else
        {
            Day = DateTime.Today.AddHours(-10000);
        }
        currentDayTime = DayTimeType.Preparation;
    }

    /// <summary>
    /// Check current day phase using Gameplay parameters and hour argument
    /// </summary>
    public void SetDayPhaseByTime(float hour)
    {
        currentDayTime = Constants.Me.GetDayPhaseOfTime(hour);
    }

    public void StartDay()
    {
        timeRunning = true;
        // On day number 0 the clock jumps straight to the next phase. Otherwise, outside sandbox,
        // the DayStart event fires. Either way, UpdateTime then syncs the fields.
        if (PlayerStats.Me.DayNum == 0)
        {
            SkipToNextDayPhase();
        }
        else if (!LanleTix.Singleton<SandboxManager>.Me.IsSandBox)
        {
            LanleTix.Singleton<EventsManager>.Me.InvokeEvent("DayStart", 0);
        }
        UpdateTime();
    }

    public DayTimeType GetCurrentDayTime
    {
        get
        {
            return currentDayTime;
        }
    }

    public void SkipToCleaning()
    {
        Day = DateTime.Today.AddHours(Constants.Me.GetDayTypeTimeHour(DayTimeType.Clean));
        UpdateTime();
    }

    /// <summary>
    /// get next phase: Preparation, Serving, Clean, EndDay
    /// </summary>
    public DayTimeType NextPhase
    {
        get
        {
            // Picks the phase whose start hour is the smallest one later than Hour, scanning every
            // enum value, and falls back to Preparation if none is later. With starts 8, 12, 18
            // and 22 and Hour 13, it returns the phase starting at 18.
            DayTimeType next = DayTimeType.Preparation;

            float startTime = Constants.Me.GetDayTypeTimeHour(GetCurrentDayTime);

            float nextTime = 24f;
            foreach (DayTimeType currentType in System.Enum.GetValues(typeof(DayTimeType)))
            {
                float currentTypeTime = Constants.Me.GetDayTypeTimeHour(currentType);
                if (Hour < currentTypeTime && currentTypeTime < nextTime)
                {
                    next = currentType;
                    nextTime = currentTypeTime;
                }
            }

            return next;
        }
    }

    public void SkipToNextDayPhase()
    {
        // Computed before Day changes, while Hour still holds the old value that NextPhase
        // compares against.
        DayTimeType next = NextPhase;
        Day = DateTime.Today.AddHours(Constants.Me.GetDayTypeTimeHour(next));
        currentDayTime = next;
        UpdateTime();
    }

    public float GetServeTimeStart()
    {
        return Constants.Me.GetDayTypeTimeHour(DayTimeType.Serve);
    }

    public float GetServePeriodTimeInSeconds()
    {
        return Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel).serveTimeInRealMinutes * 60f;
    }

    /// <summary>
    /// Copies Day's time of day into Second, Minute and Hour, then raises any registered second,
    /// hour and minute callbacks whatever changed; it does nothing while cook school is active.
    /// NextDay is raised only when the caller passes true and the hour went backwards.
    /// </summary>
    void UpdateTime(bool withoutCheckNextDayCondition = false)
    {
        if (CookSchoolManager.Active)
            return;

        var span = Day.TimeOfDay;
        Second = span.Seconds;
        Minute = span.Minutes;
        int lastHour = Hour;
        Hour = span.Hours;

        UpdateAllRegisteredEvents();

        if (LanleTix.Singleton<SandboxManager>.Me.IsSandBox)
        {
            return;
        }

        if (withoutCheckNextDayCondition && Hour < lastHour)
        {
            Raise(TimeEventType.NextDay);
        }
    }

    public void UpdateDayTime(float timeInRealSecondsSinceLastCheck)
    {
        if (LanleTix.Singleton<SandboxManager>.Me.IsSandBox)
        {
            return;
        }

        if(!timeRunning)
        {
            return;
        }

        if (CookSchoolManager.Me && CookSchoolManager.Me.CurrentClass)
            return;

        // Advances the clock by real seconds times the current phase's acceleration. It is skipped
        // in sandbox, while time is stopped, or during a cook-school class.
        float timeDiff = timeInRealSecondsSinceLastCheck * TimeAcceleration;
        Day = Day.AddSeconds(timeDiff);

        var day = Day.TimeOfDay;

        // Reaching the end-of-day hour hands over to GameManager.NextDay, unless the first-play
        // tutorial or cook school is active.
        if (day.Hours >= Constants.Me.GetDayTypeTimeHour(DayTimeType.EndDay) && !FirstPlayTutorial.Active && !CookSchoolManager.Active)
        {
            Debug.Log("END DAY");
            LanleTix.Singleton<GameManager>.Me.NextDay(null);
        }

        if(day.Hours < Constants.Me.GetDayTypeTimeHour(DayTimeType.EndDay))
        {
            // Looked up from Hour, which still holds the previous tick's hour; the day.Hours
            // checks use the new time.
            DayTimeType actualDayTimePhase = Constants.Me.GetDayPhaseOfTime(Hour);
            
            // Switches only when the new hour lies between the current phase's start and the next
            // phase's start and the looked-up phase differs. Entering Serve lowers stand time
            // acceleration and fires ServingStart; entering Clean fires ServingEnd.
            if (day.Hours >= Constants.Me.GetDayTypeTimeHour(GetCurrentDayTime) && day.Hours < Constants.Me.GetDayTypeTimeHour(NextPhase) && GetCurrentDayTime != actualDayTimePhase)
            {
                currentDayTime = actualDayTimePhase;
                if (actualDayTimePhase == DayTimeType.Serve)
                {
                    LanleTix.Singleton<StandsManager>.Me.DecreaseTimeAcceleration(true);
                    LanleTix.Singleton<EventsManager>.Me.InvokeEvent("ServingStart", 0f);
                }
                else if (actualDayTimePhase == DayTimeType.Clean)
                {
                    LanleTix.Singleton<EventsManager>.Me.InvokeEvent("ServingEnd", 0f);
                }
            }
        }
        else
        {
            currentDayTime = DayTimeType.EndDay;
        }


        // Skipping time is offered only during preparation or cleaning with no current recipes,
        // and outside the tutorial, cook school and sandbox.
        var avaleableSkipTime = ((GetCurrentDayTime == DayTimeType.Preparation || GetCurrentDayTime == DayTimeType.Clean) && LanleTix.Singleton<RecipesManager>.Me.currentRecipes.Count == 0 && !FirstPlayTutorial.Active && !CookSchoolManager.Active && !LanleTix.Singleton<SandboxManager>.Me.IsSandBox);
        TVUI.ToggleOptionToSkipTime(avaleableSkipTime);


        // Cascade: the minute is checked only when the second changed, and the hour only when the
        // minute changed. Callbacks then fire in the order day, hour, minute, second. An hour
        // smaller than the previous one means midnight passed.
        if (Second != day.Seconds)
        {
            Second = day.Seconds;
            if (Minute != day.Minutes)
            {
                Minute = day.Minutes;
                if (Hour != day.Hours)
                {
                    int lastHour = Hour;
                    Hour = day.Hours;

                    if (Hour < lastHour)
                    {
                        //changed day
                        Raise(TimeEventType.NextDay);
                    }
                    Raise(TimeEventType.NextHour);
                }
                Raise(TimeEventType.NextMinute);
            }
            Raise(TimeEventType.NextSecond);
        }
    }

    internal void Init()
    {
        PrepareNextDay();
    }

    public float GetPhaseAcceleration(DayTimeType phase)
    {
        float result = 1f;
        dayTimeAccelerations.TryGetValue(phase, out result);
        return result;
    }

    public string GetHourMinuteString()
    {
        return string.Format("{0:D2}:{1:D2}", Hour, Minute);
    }

    public string GetDateHourMinuteString(bool breakline = false)
    {
        // Hour 9 and minute 5 give 09:05, followed by day.month.year with two, two and four
        // digits, separated by a space or a line break.
        string result = "{0:D2}:{1:D2}" + (breakline ? "\n" : " ") + "{2:D2}.{3:D2}.{4:D4}";
        return string.Format(result, Hour, Minute, Day.Day, Day.Month, Day.Year);
    }



    //--------------------------------//

    Dictionary<TimeEventType, List<Action<TimeManager>>> events = new Dictionary<TimeEventType, List<Action<TimeManager>>>();
    public void Register(TimeEventType type, Action<TimeManager> action)
    {
        // Each event type gets its list on first use, and the same delegate is added only once.
        List<Action<TimeManager>> delegates = null;
        if (false == events.TryGetValue(type, out delegates))
        {
            delegates = new List<Action<TimeManager>>();
            events[type] = delegates;
        }
        if (!delegates.Contains(action))
            delegates.Add(action);
    }
    public void Unregister(TimeEventType type, Action<TimeManager> action)
    {
        List<Action<TimeManager>> delegates = null;
        if (events.TryGetValue(type, out delegates))
            delegates.Remove(action);
    }
    private bool Raise(TimeEventType type)
    {
        // Invokes callbacks in registration order, passing this manager; returns false when the
        // type has never been registered.
        List<Action<TimeManager>> actions;
        if (events.TryGetValue(type, out actions))
        {
            foreach (var action in actions)
                action(this);
            return true;
        }
        else
            return false;
    }
    private void UpdateAllRegisteredEvents()
    {
        // This order is second, hour, minute, unlike the cascade in UpdateDayTime.
        Raise(TimeEventType.NextSecond);
        Raise(TimeEventType.NextHour);
        Raise(TimeEventType.NextMinute);
    }

    public ISaveable SaveYourself() {
        // Only hour and minute are stored; seconds and the date are not.
        return new TimeManagerSave() {
            Hours = this.Hour, Minutes = this.Minute
        };
    }

    public class TimeManagerSave : ISaveable {
        public int Hours;
        public int Minutes;

        public void AfterLoad() {
            // Rebuilds Day as today plus the saved minutes (14:30 gives 870), sets the phase from
            // the hour, refills the acceleration table, and syncs the fields with
            // UpdateTime(true).
            TimeManager.Me.Day = DateTime.Today.AddMinutes(this.Minutes + this.Hours * 60);
            TimeManager.Me.SetDayPhaseByTime(this.Hours);
            TimeManager.Me.SetAccelerationValues(Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel));
            TimeManager.Me.UpdateTime(true);
        }

        public void BeforeSave() {
            
        }

        public bool BinaryData(out int id, out byte[] data) {
            data = null;
            id = Int32.MinValue;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data) {
            
        }
    }
}
