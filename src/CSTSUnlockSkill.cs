/*
 * Cook-school setup step that unlocks each listed player ability for the school through Player.Me.
 */
using UnityEngine;

public class CSTSUnlockSkill : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public PlayerActionAbility[] abilitiesToUnlock;

    public void Apply()
    {
        foreach (PlayerActionAbility ability in abilitiesToUnlock)
        {
            Player.Me.UnlockAbilityForSchool(ability);
        }
    }
}
