/*
 * Writes newTimeScale into the StandsManager's simTickTimeMod, which changes the simulation tick
 * rate.
 */
using UnityEngine;

public class CSTSChangeTimeSpeed: MonoBehaviour, ICookSchoolTaskSetupElement
{
    public float newTimeScale;
    
    public void Apply()
    {
        LanleTix.Singleton<StandsManager>.Me.simTickTimeMod = newTimeScale;
    }
}
