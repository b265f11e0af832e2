/*
 * Shows one-time hints by type and remembers across sessions, in PlayerPrefs, which ones were
 * already shown. Each type has one handler action, and may have several collider triggers that can
 * be switched on and off together. Raise runs the handler only when hints are enabled and the type
 * has not been marked yet. Reset and ResetAll clear those marks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LanleTix;

public class Hintorial : LanleTix.Singleton<Hintorial>
{
    public bool raisingEnabled = false;

    private Dictionary<HintorialType, Action<HintorialArgs>> events = new Dictionary<HintorialType, Action<HintorialArgs>>();
    private Dictionary<HintorialType, List<HintorialTrigger>> hintorialTriggers = new Dictionary<HintorialType, List<HintorialTrigger>>();

    protected override void Init()
    {
        // Hints are on unless the "hintorialOn" preference is stored as 0 or less.
        this.raisingEnabled = PlayerPrefs.GetInt("hintorialOn", 1) > 0;

        base.Init();
    }

    public void Register(HintorialType type, HintorialTrigger trigger)
    {
        if (!hintorialTriggers.ContainsKey(type))
        {
            hintorialTriggers.Add(type, new List<HintorialTrigger>());
        }

        hintorialTriggers[type].Add(trigger);
    }

    public void Deregister(HintorialType type, HintorialTrigger trigger)
    {
        if(!hintorialTriggers.ContainsKey(type))
        {
            return;
        }

        hintorialTriggers[type].Remove(trigger);
    }

    public void Register(HintorialType type, Action<HintorialArgs> action)
    {
        // A type holds one handler; registering again replaces the earlier one.
        this.events[type] = action;
    }

    public void Deregister(HintorialType type, Action<HintorialArgs> action)
    {
        Action<HintorialArgs> currentAction;

        // The entry is removed only if it is the same delegate, so a stale caller cannot drop a
        // newer handler.
        if (this.events.TryGetValue(type, out currentAction) && currentAction == action)
        {
            this.events.Remove(type);
        }
    }

    /// <summary>
    /// Returns true only when the handler ran. The type is marked as shown even when no handler is
    /// registered, so such a hint is spent.
    /// </summary>
    public bool Raise(HintorialType type, HintorialArgs args)
    {
        var result = !Raised(type);
        if (this.raisingEnabled && result)
        {
            MarkRaised(type);
            Action<HintorialArgs> action;

            if (this.events.TryGetValue(type, out action))
            {
                action.Invoke(args);
                return true;
            }
        }

        return false;
    }

    public void Reset(HintorialType type)
    {
        PlayerPrefs.SetInt("Hintorial_" + type, 0);
    }

    public void ResetAll()
    {
        foreach (HintorialType type in Enum.GetValues(typeof(HintorialType)))
        {
            this.Reset(type);
        }
    }

    public void SetTrigger(HintorialType type, bool enabled)
    {
        List<HintorialTrigger> value;
        if (hintorialTriggers.TryGetValue(type, out value))
        {
            value.ForEach(t => t.Enabled = enabled);
        }
    }

    public bool Raised(HintorialType type)
    {
        // An unset key reads as 0, so a type counts as shown only when stored as 1.
        return PlayerPrefs.GetInt("Hintorial_" + type) == 1;
    }

    public void MarkRaised(HintorialType type)
    {
        if (this.raisingEnabled)
        {
            PlayerPrefs.SetInt("Hintorial_" + type, 1);
        }
    }
}
