/*
 * Event action for a rush period. On its first initialized tick it announces the rush and tells
 * RecipesManager to start rush time. It finishes once the serve time passes the serve period's
 * length. When it ends, it reports the end and comments on how many of today's dishes needed
 * refunds.
 */
using System.Linq;
using UnityEngine;

public class RushHours : BaseCsimEventAction
{
    public string S_StartEventInfo0;

    public string S_NoRefundInfo;
    public string S_ManyRefundInfo;

    public string S_EndEventInfo0;

    bool startEventShowed = false;

    public override void Initialize(CsimEventAction cEvent)
    {
        base.Initialize(cEvent);
        S_StartEventInfo0 = cEvent.GetStringPropertyValue("S_StartEventInfo0");
        S_NoRefundInfo = cEvent.GetStringPropertyValue("S_NoRefundInfo");
        S_ManyRefundInfo = cEvent.GetStringPropertyValue("S_ManyRefundInfo");
        S_EndEventInfo0 = cEvent.GetStringPropertyValue("S_EndEventInfo0");
        initialized = true;
    }

    public override void Update(float pTime)
    {
        if (!initialized)
            return;

        // The flag makes the announcement and RushTimeEvent run once.
        if (!this.startEventShowed)
        {
            EventsManager.Me.CreateIntercomCustomEvent(S_StartEventInfo0, Intercom.Speaker.Manager,
                Intercom.Attitude.Neutral);
            this.startEventShowed = true;
            
            RecipesManager.Me.RushTimeEvent();
            Debug.Log("Start Event: RushTime");
        }

        if (!this.IsFinished)
        {
            // The action stays active until ServeTime is greater than the serve period length in
            // seconds.
            if (RecipesManager.Me.ServeTime > TimeManager.Me.GetServePeriodTimeInSeconds())
            {
                EndAction();
            }
        }
    }

    public override void EndAction()
    {
        EventsManager.Me.CreateIntercomCustomEvent(S_EndEventInfo0, Intercom.Speaker.Manager,
            Intercom.Attitude.Neutral);
        // Only today's history entries flagged refundNeeded are counted.
        var result = PlayerStats.Me.recipesHistory.Where(rh => rh.dayNum == PlayerStats.Me.DayNum && rh.refundNeeded).Count();
        // Zero refunds gets praise and five or more gets a warning. A count of 1 to 4, such as 3,
        // gets only the end message.
        if (result == 0)
        {
            EventsManager.Me.CreateIntercomCustomEvent(S_NoRefundInfo, Intercom.Speaker.Manager,
                Intercom.Attitude.Positive);
        }
        else
        if (result >= 5)
        {
            EventsManager.Me.CreateIntercomCustomEvent(S_ManyRefundInfo, Intercom.Speaker.Manager,
                Intercom.Attitude.Negative);
        }
        IsFinished = true;
    }
}
