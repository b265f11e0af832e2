using System;
using System.Collections.Generic;
using LanleTix;
using UnityEngine;

/// <summary>
/// How the kitchen's stands are when a new game starts: some broken and waiting for their first
/// repair at a set price, some locked so they cannot be repaired until an event unlocks them.
/// Each kitchen scene has one; it is reached through Me.
/// </summary>
public class StandsStartStateManager : MonoBehaviour
{
    [Serializable]
    public class StandStartState
    {
        public Repairable repairable;

        /// <summary>
        /// Starts broken; its first repair costs cost.
        /// </summary>
        public bool broken;

        /// <summary>
        /// Cannot be repaired until unlocked.
        /// </summary>
        public bool locked;

        public int cost;
    }

    public static StandsStartStateManager Me { get; set; }

    public List<StandStartState> startStates = new List<StandStartState>();

    private void Awake()
    {
        Me = this;
    }

    /// <summary>
    /// Puts every listed stand into its start state (new game).
    /// </summary>
    public void RefreshState()
    {
        foreach (StandStartState state in startStates)
        {
            Repairable repairable = state.repairable;
            if (repairable == null)
            {
                continue;
            }

            repairable.LockedByStandStartState = state.locked;
            repairable.NeverRepaired = state.broken;
            if (state.broken)
            {
                Break(repairable);
            }
        }
    }

    // Breaks the stand without the wear events: no condition, switches off and locked.
    private void Break(Repairable repairable)
    {
        DestructibleBase destructible = repairable.destructibleBase;
        if (destructible != null)
        {
            destructible.IsDestroyed = true;
            destructible.CurrentHP = 0f;
            destructible.UpdateState();
        }

        ActionDestructable actions = repairable.GetComponent<ActionDestructable>();
        if (actions != null)
        {
            foreach (MonoBehaviour action in actions.Actions)
            {
                IDisableOnDestruction disable = action as IDisableOnDestruction;
                if (disable != null)
                {
                    disable.LockAndSwitchOff();
                }
            }
        }

        if (Singleton<StandsManager>.Me != null)
        {
            Singleton<StandsManager>.Me.UpdateStandState(repairable.gameObject, StandsManager.StandState.Broken);
        }
    }

    /// <summary>
    /// Price of the first repair of a stand that starts broken; 0 for others.
    /// </summary>
    public int GetCost(Repairable repairable)
    {
        StandStartState state = startStates.Find(s => s.repairable == repairable);
        return state != null ? state.cost : 0;
    }

    /// <summary>
    /// Lets every stand be repaired.
    /// </summary>
    public void UnlockAll()
    {
        foreach (StandStartState state in startStates)
        {
            state.locked = false;
        }
        foreach (Repairable repairable in FindObjectsOfType<Repairable>())
        {
            repairable.LockedByStandStartState = false;
        }
    }

    /// <summary>
    /// Repairs every stand at once, for free (sandbox).
    /// </summary>
    public void InstantRepairAllOfStand()
    {
        foreach (Repairable repairable in FindObjectsOfType<Repairable>())
        {
            repairable.LockedByStandStartState = false;
            repairable.NeverRepaired = false;

            DestructibleBase destructible = repairable.destructibleBase;
            if (destructible == null)
            {
                continue;
            }
            repairable.InstantRepair();
            destructible.IsDestroyed = false;
            destructible.UpdateState();

            if (Singleton<StandsManager>.Me != null)
            {
                Singleton<StandsManager>.Me.UpdateStandState(repairable.gameObject, StandsManager.StandState.Fixed);
            }
        }
    }
}
