/*
 * Wears down the DestructibleBase on the same object while its attached actions are switched on,
 * and breaks the object when HP reaches zero or a chance roll succeeds. Start hooks each
 * IDisableOnDestruction's switch events to keep CountOfActive up to date. Update runs on a timer
 * scaled by the simulation tick modifier and subtracts wear in proportion to CountOfActive. When
 * HP has dropped far enough since the previous check, it rolls the DestroyActions that match the
 * current state. SetBreak locks every action off and reports the object to StandsManager. The
 * nested save class restores the count and the broken flag by ID after a load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(DestructibleBase))]
public class ActionDestructable : DestructibleComponent
{
    [Header("ActionDestructable")]
    public float SubtractionNeededToRecalculate = 60;
    public float PrecipitationSmellOfBurnRatio = 1f;
    public List<DestroyChanceField> DestroyActions = new List<DestroyChanceField>();
    public float DamagePerSecond;
    private bool isBreak = false;

    public bool Lock;

    /// <summary>
    /// float.MinValue means no timer check has run yet, so the first check only records HP and
    /// cannot trigger a roll.
    /// </summary>
    private float LastCheckHPState = float.MinValue;

    /// <summary>
    /// Number of actions currently switched on, kept by the handlers hooked in Start and
    /// overwritten on load; timed wear scales with it, so zero means no wear.
    /// </summary>
    public int CountOfActive = 0;
    private float Seconds = 0f;
    private List<IDisableOnDestruction> disableOnDestruction = null;

    [SerializeField] public List<MonoBehaviour> Actions = new List<MonoBehaviour>();
    [SerializeField] public List<HeatTrigger> HeatTriggers = new List<HeatTrigger>();

    List<IDisableOnDestruction> DisableOnDestruction
    {
        get
        {
            // The list is rebuilt whenever it is empty, so with no valid Actions the scan and its
            // error logs repeat on every access.
            if (disableOnDestruction == null || disableOnDestruction.Count == 0)
                FillDisableOnDestruction();
            return disableOnDestruction;
        }
    }

    void FillDisableOnDestruction()
    {
        disableOnDestruction = new List<IDisableOnDestruction>();
        foreach (var item in Actions)
        {
            var c = item as IDisableOnDestruction;
            if (c != null)
                disableOnDestruction.Add(c);
            else
                Debug.LogError(item.gameObject.name + " isn't a IDisableOnDestruction");
        }
    }

    public override void OnRepairStart()
    {
        base.OnRepairStart();
        foreach (var item in DisableOnDestruction)
        {
            item.LockAndSwitchOff();
        }
    }

    public override void OnRepairEnd()
    {
        base.OnRepairEnd();
        isBreak = false;
        foreach (var item in DisableOnDestruction)
        {
            item.Unlock();
        }
    }

    static List<ActionDestructable> actionDestructables = new List<ActionDestructable>();
    public static List<ActionDestructable> ActionDestructables {
        get
        {
            // Rescans the scene while the cache is null or empty; AfterLoad uses it to find the
            // instance whose ID matches the save record.
            if (actionDestructables == null || actionDestructables.Count == 0)
                actionDestructables = FindObjectsOfType<ActionDestructable>().ToList();
            return actionDestructables;
        }
        set{
            actionDestructables=value;
        }
    }

    public class ActionDestructableSave : ISaveable
    {
        public int id;
        public int countOfActive;
        public bool isBreak;

        public void AfterLoad()
        {
            var i = ActionDestructables.Find(a => a.ID == id);
            if (i != null)
            {
                i.CountOfActive = this.countOfActive;
                i.isBreak = this.isBreak;
            }
            else
            {
                Debug.LogError("LOAD: Missing ActionDestructableSave " + id);
                return;
            }

            // Broken stands are registered as broken before SetBreak, and working stands are
            // registered as working; each is added only if it is not already in the list.
            if (isBreak)
            {
                if (!LanleTix.Singleton<StandsManager>.Me.BrokenStands.Contains(i.gameObject))
                    LanleTix.Singleton<StandsManager>.Me.BrokenStands.Add(i.gameObject);

                i.SetBreak();
            }
            else
            {
                if (!LanleTix.Singleton<StandsManager>.Me.WorkingStands.Contains(i.gameObject))
                    LanleTix.Singleton<StandsManager>.Me.WorkingStands.Add(i.gameObject);
            }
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

    void Awake()
    {
        destructibleBase = GetComponent<DestructibleBase>();
    }

    void Start()
    {
        Seconds = 0f;

        foreach (var item in DisableOnDestruction)
        {
            // Each switch-on increments and each switch-off decrements, so CountOfActive only
            // stays accurate if every action pairs its events.
            item.OnSwitchOn += () => CountOfActive++;
            item.OnSwitchOff += () => CountOfActive--;
        }
    }

    public void SetPrecipitationSmellOfDestruction(DestructibleBase.States st)
    {
        if (st == DestructibleBase.States.unacceptable)
        {
            // Only the unacceptable state acts, and it toggles each trigger's damaged flag, so two
            // calls with that state restore the original flags.
            HeatTriggers.ForEach(x => x.damaged = !x.damaged);
        }
    }

    void Update()
    {
        if (Lock || destructibleBase.IsDestroyed)
            return;

        // A DestroyTimeCheck of zero or less turns off timed wear and chance rolls entirely.
        if (Constants.Me.DestroyTimeCheck > 0)
        { 
            Seconds +=Time.deltaTime* LanleTix.Singleton<StandsManager>.Me.simTickTimeMod;
            if (Seconds > Constants.Me.DestroyTimeCheck)
            {
                // Applied once each time the timer passes DestroyTimeCheck. For example,
                // WearingRatio 1, DamagePerSecond 2, three active actions and a skill multiplier
                // of 1 remove 6 HP per check.
                destructibleBase.CurrentHP -= destructibleBase.WearingRatio * DamagePerSecond * CountOfActive* SkillSystem.GetSkill<SlowerStandsDestruction>().GetMultipler();

                if (LastCheckHPState == float.MinValue)
                    LastCheckHPState = destructibleBase.CurrentHP;

                // The drop includes any damage taken since the last check, such as collisions. For
                // example, last 500, threshold 60, now 430: 440 > 430, so a roll happens.
                if (LastCheckHPState - SubtractionNeededToRecalculate > destructibleBase.CurrentHP)
                    GetRandomChanceForDestroyObject();

                LastCheckHPState = destructibleBase.CurrentHP;

                Seconds = 0;
                if (destructibleBase.CurrentHP <= 0)
                {
                    destructibleBase.CurrentHP = 0;
                    SetBreak();
                }
            }
        }
    }

    void GetRandomChanceForDestroyObject()
    {
        foreach (var item in DestroyActions)
        {
            if (item.On == destructibleBase.ActualState)
            {
                Debug.Log("Random chance!");
                // The roll gives an integer from 0 to 99, so a Chance of 25 breaks the object on
                // 25 of the 100 values.
                if (UnityEngine.Random.Range(0, 100) < item.Chance)
                {
                    Debug.Log("End of story");
                    SetBreak();
                }
            }
        }
    }

    [ContextMenu("Destroy")]
    public void SetBreak()
    {
        isBreak = true;
        if (destructibleBase != null)
            destructibleBase.IsDestroyed = true;

        // All actions are locked off before StandsManager is told the stand is broken.
        foreach (var action in disableOnDestruction)
        {
            action.LockAndSwitchOff();
        }
        LanleTix.Singleton<StandsManager>.Me.UpdateStandState(gameObject, StandsManager.StandState.Broken);
        LanleTix.Singleton<AchievementsManager>.Me.ExecuteEvent(AchievementsManager.Action.Destroy);
    }

    public ISaveable SaveYourself()
    {
        return new ActionDestructableSave() { countOfActive = CountOfActive, isBreak = isBreak, id = ID };
    }
}
