/*
 * Event action that reads a milestone from event data and, on the first tick after initialization,
 * reports it to PlayerStats as achieved.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AchieveMilestoneAction : BaseCsimEventAction
{
    public PlayerStats.Milestones F_Milestone;

    public override void Initialize(CsimEventAction cEvent)
    {
        // The milestone is stored as a float and cast to the enum, so 2 selects the member whose
        // underlying value is 2.
        F_Milestone = (PlayerStats.Milestones)cEvent.GetFloatPropertyValue("F_Milestone");
        base.Initialize(cEvent);
    }

    public override void EndAction()
    {
        PlayerStats.Me.AchieveMilestone(F_Milestone);
        IsFinished = true;
        base.EndAction();
    }
}
