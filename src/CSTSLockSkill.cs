/*
 * Locks each ability listed in abilitiesToLock for the cook school, with one call per entry.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class CSTSLockSkill: MonoBehaviour, ICookSchoolTaskSetupElement
{
    [FormerlySerializedAs("abilitiesToUnlock")]
    public PlayerActionAbility[] abilitiesToLock;
    
    public void Apply()
    {
        foreach (var ability in abilitiesToLock)
        {
            Player.Me.LockAbilityForSchool(ability);
        }
    }
}
