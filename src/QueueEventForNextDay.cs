/*
 * Event action that queues a named event for the next day as soon as it is initialized.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class QueueEventForNextDay : BaseCsimEventAction
{
    public string S_eventName;

    public override void Initialize(CsimEventAction cEvent)
    {
        base.Initialize(cEvent);
        S_eventName = cEvent.GetStringPropertyValue("S_eventName");
        EndAction();
    }

    public override void EndAction()
    {
        // A null or empty name queues nothing, but the action still finishes.
        if (!string.IsNullOrEmpty(S_eventName))
        {
            EventsManager.Me.AddEventForNextDay(S_eventName);
        }
        IsFinished = true;
        base.EndAction();
    }
}
