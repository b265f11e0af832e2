/*
 * Event action that unlocks every stand on its first tick after initialization and then finishes.
 */
using UnityEngine;

public class UnlockAllStands : BaseCsimEventAction
{
    public override void Initialize(CsimEventAction cEvent)
    {
        base.Initialize(cEvent);
        initialized = true;
    }

    public override void EndAction()
    {
        StandsStartStateManager.Me.UnlockAll();
        IsFinished = true;
        base.EndAction();
    }

    public override void Update(float pTime)
    {
        if (!initialized)
            return;
        
        // IsFinished stops UnlockAll from being called again on later ticks.
        if (!IsFinished)
        {
            EndAction();
        }
    }
}
