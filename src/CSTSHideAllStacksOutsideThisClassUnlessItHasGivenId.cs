/*
 * Deactivates active Stacks outside the parent CookSchoolClass unless their idToCreate is in
 * allowedIds; stacks inside the class always stay active.
 */
using System.Linq;
using UnityEngine;

public class CSTSHideAllStacksOutsideThisClassUnlessItHasGivenId : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public int[] allowedIds;
    
    public void Apply()
    {
        var cls = GetComponentInParent<CookSchoolClass>();
        var stacks = cls.GetComponentsInChildren<Stack>();
        var otherStacks = FindObjectsOfType<Stack>();
        foreach (var stack in otherStacks)
        {
            // A stack is spared if it sits in the class or if its id is allowed.
            var isAllowedId = allowedIds.Contains(stack.idToCreate);
            if (!stacks.Contains(stack) && !isAllowedId)
            {
                stack.gameObject.SetActive(false);
            }
        }
    }
}
