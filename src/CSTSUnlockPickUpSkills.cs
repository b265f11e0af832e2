/*
 * Unlocks only the three pick-up abilities, for product parts, containers and tools, and leaves
 * all other locks in place.
 */
using UnityEngine;

public class CSTSUnlockPickUpSkills : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public void Apply()
    {
        Player.Me.UnlockAbilityForSchool(PlayerActionAbility.PickUpProductParts);
        Player.Me.UnlockAbilityForSchool(PlayerActionAbility.PickUpContainers);
        Player.Me.UnlockAbilityForSchool(PlayerActionAbility.PickUpTools);
    }
}
