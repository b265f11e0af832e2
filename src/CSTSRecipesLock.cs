/*
 * updateLockOn turns the RecipesManager off by clearing active, and recipeStartLockOn sets
 * disallowRecipeTrigger; both flags are written on every Apply.
 */
using UnityEngine;

public class CSTSRecipesLock : MonoBehaviour, ICookSchoolTaskSetupElement
{
    [SerializeField] private bool updateLockOn;
    [SerializeField] private bool recipeStartLockOn;
    
    public void Apply()
    {
        LanleTix.Singleton<RecipesManager>.Me.active = !updateLockOn;
        LanleTix.Singleton<RecipesManager>.Me.disallowRecipeTrigger = recipeStartLockOn;
    }
}
