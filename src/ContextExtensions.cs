/*
 * Helpers for context objects: a flag test on ContextObjectsGroups, and reparenting that also
 * moves a JointCorrections component's bones.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ContextExtensions
{
    /// <summary>
    /// True when group equals destGroup masked by some enum member. With destGroup A|B, group A
    /// matches, while group 0 never does.
    /// </summary>
    public static bool IsGroupCorrect(ContextObjectsGroups destGroup, ContextObjectsGroups group)
    {
        List<ContextObjectsGroups> enums = new List<ContextObjectsGroups>();

        foreach (ContextObjectsGroups e in Enum.GetValues(typeof(ContextObjectsGroups)))
        {
            var contains = destGroup & e;
            if (contains != 0)
            {
                enums.Add(contains);
            }
        }

        return enums.Contains(group);
    }

    public static GameObject SetParentWithBones(this GameObject a, Transform b)
    {
        // A null object is skipped and returned as is; each bone gets the same parent b.
        if (a != null)
        {
            a.transform.SetParent(b);
            var corrections = a.GetComponent<JointCorrections>();

            if (corrections != null && corrections.Bones.Any())
            {
                foreach (var bone in corrections.Bones)
                {
                    bone.transform.SetParent(b);
                }
            }
        }

        return a;
    }
}
