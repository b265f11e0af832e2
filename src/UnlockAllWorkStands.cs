/*
 * Event action that unlocks all work stands through StandsManager. Its private constructor marks
 * it initialized, so it runs without Initialize.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class UnlockAllWorkStands : BaseCsimEventAction
{
    private UnlockAllWorkStands()
    {
        initialized = true;
    }

    public override void Update(float pTime)
    {
        if (initialized == false) return;
        StandsManager.Me.UnlockAllStands();
        // IsFinished is set before base.Update, so the base Update skips EndAction.
        IsFinished = true;
        base.Update(pTime);
    }
}
