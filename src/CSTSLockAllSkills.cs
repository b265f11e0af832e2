/*
 * Locks every player ability for the cook school through Player.LockAllAbilitiesForSchool.
 */
using UnityEngine;

public class CSTSLockAllSkills : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public void Apply()
    {
        Player.Me.LockAllAbilitiesForSchool();
    }
}
