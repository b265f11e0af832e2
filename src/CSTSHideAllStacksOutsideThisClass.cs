/*
 * Deactivates every active Stack in the scene that is not a child of the CookSchoolClass above
 * this object; stacks inside that class stay active.
 */
using System.Linq;
using UnityEngine;

public class CSTSHideAllStacksOutsideThisClass : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public void Apply()
    {
        var cls = GetComponentInParent<CookSchoolClass>();
        var stacks = cls.GetComponentsInChildren<Stack>();
        var otherStacks = FindObjectsOfType<Stack>();
        foreach (var stack in otherStacks)
        {
            if (!stacks.Contains(stack))
            {
                stack.gameObject.SetActive(false);
            }
        }
    }
}
