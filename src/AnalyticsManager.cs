/*
 * Singleton that links game events to analytics events and keeps the timing figures they report.
 * Init starts the DeltaDNA SDK when enabled, sends the hardware specification until a PlayerPrefs
 * flag records a successful send, and subscribes to fame, order and log messages. Start adds day,
 * sandbox-mode and recipe subscriptions. It accumulates real time spent in sandbox versus career
 * mode, the orders and seconds since the last fame level change, and cook school durations. On
 * quit it sends the session and quality reports, and Save captures the fame timing figures.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
using LanleTix;

public class AnalyticsManager : LanleTix.Singleton<AnalyticsManager>
{
    #region Fields
    /// <summary>
    /// Set to 1 only from the send callback, that is after Unity Analytics returns Ok, so otherwise
    /// the hardware event is sent again on the next launch.
    /// </summary>
    const string SpecificationPrefsKey = "user_hardware_spec_beta";
    const string CookSchoolStartPrefsKey = "cook_school_start_id";

    public bool UnityAnalyticsActive = false;
    public bool DeltaDNAActive = false;
    /// <summary>
    /// Each mode keeps a running total plus the realtimeSinceStartup at which its current interval
    /// began.
    /// </summary>
    float sandboxModeSessionTime = 0;
    float sandboxModeLastTime = 0;
    float careerModeSessionTime = 0;
    float careerModeLastTime = 0;
    bool inSandboxMode = false;
    /// <summary>
    /// Matched with Contains, so every variant of this message is reported as this one string.
    /// </summary>
    const string InfinityOrNaN = "Infinity or NaN floating point numbers appear when calculating the transform matrix for a Collider.";

    #endregion

    #region Properties

    /// <summary>
    /// Seconds accumulated since the last fame level change; ChangeFameEvent reports it and then
    /// resets it to 0.
    /// </summary>
    public float RealtimeFromLastFameLevelChangeEvent { get; set; }

    public float LastRealtimeFromLastFameLevelChangeEvent { get; set; }

    public int OrdersCountFromLastFameLevelChangeEvent { get; set; }

    public float RealtimeCookSchoolDuration { get; set; }

    #endregion

    /// <summary>
    /// Initializes the singleton.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        if (DeltaDNAActive)
        {
            DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance.StartSDK();
        }

        if (PlayerPrefs.GetInt(SpecificationPrefsKey, 0) == 0)
        {
            AnalyticsEvent.Create<HardwareSpecificationEvent>().Send(
                AnalyticsEventType.All,
                () => PlayerPrefs.SetInt(SpecificationPrefsKey, 1));
        }

        PlayerStats.OnChangeFameLevel += OnChangeFameLevel;
        CheckoutStand.OnBringOutOrder += OnBringOutOrder;
        // Every Error or Exception log message becomes a HandleLogErrorEvent.
        Application.logMessageReceived += OnLogMessageReceived;
    }

    private void OnLogMessageReceived(string log, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            if (log.Contains(InfinityOrNaN))
            {
                log = InfinityOrNaN;
            }

            var eventData = new HandleLogErrorEvent.EventData {Error = log, Stack = stackTrace};
            AnalyticsEvent.Create<HandleLogErrorEvent>(eventData).Send(AnalyticsEventType.All);
        }
    }

    /// <summary>
    /// Reinitializes the singleton.
    /// </summary>
	protected override void ReInit()
    {
        base.ReInit();

    }

    void Start()
    {
        GameManager.Me.OnNextDay += OnNextDay;
        SandboxManager.Me.OnSandboxModeChange += OnSandboxModeChange;
        RecipesManager.Me.OnRecipeStart += OnRecipeStart;

        // Opens a career-mode interval at startup; careerModeLastTime is still 0, so the first
        // interval counts from app start.
        OnSandboxModeChange(false);
    }

    void OnSandboxModeChange(bool value)
    {
        // The setter raises the callback also when the mode is unchanged; only a change closes an interval.
        if (value == inSandboxMode)
            return;
        inSandboxMode = value;
        if (value)
        {
            // This closes the career interval. For example, entering sandbox at 300 s adds 300 to
            // career time, and leaving at 500 s adds 200 to sandbox time and restarts career
            // timing at 500.
            careerModeSessionTime += Time.realtimeSinceStartup - careerModeLastTime;
            sandboxModeLastTime = Time.realtimeSinceStartup;
        }
        else
        {
            // This adds time for sandbox, measured from the sandbox start, when leaving sandbox.
            sandboxModeSessionTime += Time.realtimeSinceStartup - sandboxModeLastTime;
            careerModeLastTime = Time.realtimeSinceStartup;
        }
    }

    public void OnStartCookSchool(int id)
    {
        CookSchoolStart(id);
    }

    public void OnFinishedCookSchool(CookSchoolClass cookSchoolClass)
    {
        CookSchoolEnd(cookSchoolClass);
    }

    void OnRecipeStart(Recipe recipe)
    {
        // Only recipes started outside sandbox count toward the fame-change order count.
        if (!SandboxManager.Me.IsSandBox) OrdersCountFromLastFameLevelChangeEvent += 1;
    }

    void OnChangeFameLevel(FameInfo fameInfo, bool isFameIncreased)
    {
        ChangeFameEvent(fameInfo, isFameIncreased);
    }

    void OnBringOutOrder(RecipeHistory recipe)
    {
        var eventData = new OrderInfoEvent.EventData {RecipeHistory = recipe, PlayerStats = PlayerStats.Me};
        AnalyticsEvent.Create<OrderInfoEvent>(eventData).Send();
    }

    void OnNextDay()
    {
        AnalyticsEvent.Create<DayInfoEvent>().Send();
    }

    void OnApplicationQuit()
    {
        // Only closed mode intervals have been added to the totals at this point.
        SessionInfoEvent();
        QualitySettingsEvent();
    }

    void CookSchoolStart(int id)
    {
        // Stores the start timestamp, which CookSchoolEnd subtracts from the current time.
        RealtimeCookSchoolDuration = Time.realtimeSinceStartup;

        // The flag is kept per class id, so each class sends its start event until one Unity
        // Analytics send succeeds; the timer above restarts regardless.
        if (PlayerPrefs.GetInt(CookSchoolStartPrefsKey + id, 0) == 0)
        {
            var eventData = new CookSchoolStartEvent.EventData { CookSchoolId = id };

            AnalyticsEvent.Create<CookSchoolStartEvent>(eventData).
                Send(AnalyticsEventType.All, () => PlayerPrefs.SetInt(CookSchoolStartPrefsKey + id, 1));
        }

    }

    void CookSchoolEnd(CookSchoolClass cookSchoolClass)
    {
        var eventData = new CookSchoolEndEvent.EventData 
        { 
            CookSchoolId = cookSchoolClass.id,
            CookSchoolTime = Time.realtimeSinceStartup - RealtimeCookSchoolDuration
        };

        AnalyticsEvent.Create<CookSchoolEndEvent>(eventData).Send();
    }

    void SessionInfoEvent()
    {
        var eventData = new SessionInfoEvent.EventData 
        { 
            SandboxModeSessionTime = sandboxModeSessionTime,
            CareerModeSessionTime = careerModeSessionTime
        };

        AnalyticsEvent.Create<SessionInfoEvent>(eventData).Send();
    }

    void ChangeFameEvent(FameInfo fameInfo, bool isFameIncreased)
    {
        // Adds the time since the last change to any amount already accumulated, such as one
        // restored from a save. After sending, the counters are cleared and the clock restarts.
        RealtimeFromLastFameLevelChangeEvent += Time.realtimeSinceStartup - LastRealtimeFromLastFameLevelChangeEvent;

        var eventData = new ChangeFameEvent.EventData 
        { 
            PlayerStats = PlayerStats.Me,
            RealtimeFromLastFameLevelChangeEvent = RealtimeFromLastFameLevelChangeEvent,
            IsFameIncreased = isFameIncreased,
            OrdersCountFromLastFameLevelChangeEvent = OrdersCountFromLastFameLevelChangeEvent
        };

        AnalyticsEvent.Create<ChangeFameEvent>(eventData).Send();

        RealtimeFromLastFameLevelChangeEvent = 0;
        OrdersCountFromLastFameLevelChangeEvent = 0;
        LastRealtimeFromLastFameLevelChangeEvent = Time.realtimeSinceStartup;
    }

    void QualitySettingsEvent()
    {
        AnalyticsEvent.Create<QualitySettingsEvent>().Send();
    }

    #region SaveAndLoadMethods

    public ISaveable Save()
    {
        // Folds the elapsed time into the stored figure and restarts the clock at now. For
        // example, a last change at 100 s and a save at 400 s store 300 and 400.
        var data = new AnalyticsSave
        {
            RealtimeFromLastFameLevelChangeEvent = Time.realtimeSinceStartup - LastRealtimeFromLastFameLevelChangeEvent,
            LastRealtimeFromLastFameLevelChangeEvent = Time.realtimeSinceStartup,
            OrdersCountFromLastFameLevelChangeEvent = OrdersCountFromLastFameLevelChangeEvent
        };

        return data;
    }

    #endregion
}
