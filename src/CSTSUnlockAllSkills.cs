/*
 * Unlocks every player ability for the cook school.
 */
using UnityEngine;

public class CSTSUnlockAllSkills : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public void Apply()
    {
        Player.Me.UnlockAllAbilitiesForSchool();
    }
}
