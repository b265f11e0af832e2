/*
 * Container that also tracks product parts resting in its trigger without being attached as parts,
 * so they are included in its movables list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StandContainer : Container
{
    List<ProductPart> productParts = new List<ProductPart>();

    protected override void _MovablesRecursive(List<IMovable> list)
    {
        // Adds only the loose parts that are not already in parts before the base adds its own, so
        // no part is listed twice.
        list.AddRange(productParts.Where(x => !parts.Contains(x)).Select(x => x as IMovable));
        base._MovablesRecursive(list);
    }

    private void OnTriggerEnter(Collider other)
    {
        // The check runs one frame later, so a part attached during that frame is not recorded as
        // loose.
        StartCoroutine(AddPPAfterFrame(other));
    }

    private void OnTriggerExit(Collider other)
    {
        ProductPart pp = MovableBackup.TryGetComponent<ProductPart>(other.gameObject);

        if(pp != null)
        {
            if(productParts.Contains(pp))
            {
                productParts.Remove(pp);                
            }
        }
    }

    IEnumerator AddPPAfterFrame(Collider other)
    {
        yield return null;
        ProductPart pp = MovableBackup.TryGetComponent<ProductPart>(other.gameObject);
        if (pp != null)
        {
            // Skips parts that are already tracked or attached, keeping productParts free of
            // duplicates.
            if (!productParts.Contains(pp) && !parts.Contains(pp))
            {
                productParts.Add(pp);
            }
        }
    }
}
