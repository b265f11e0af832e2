/*
 * Closes whatever context ContextStrategyController currently has open.
 */
using UnityEngine;

public class CSTSExitContext: MonoBehaviour, ICookSchoolTaskSetupElement
{
    public void Apply()
    {
        LanleTix.Singleton<ContextStrategyController>.Me.CloseCurrentContext();
    }
}
