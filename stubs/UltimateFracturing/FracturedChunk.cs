// Stand-in for FracturedChunk (Ultimate Fracturing): a piece of a fractured object that can break loose from it.
using UnityEngine;

public class FracturedChunk : MonoBehaviour
{
    /// <summary>True once the chunk broke loose.</summary>
    public bool IsDetachedChunk;

    /// <summary>Leaves the fractured object: unparented where it is, and its rigidbody (if any) is no longer kinematic. The flag (check the rest of the structure) has no effect here.</summary>
    public void DetachFromObject(bool checkStructureIntegrity = true)
    {
        if (IsDetachedChunk) return;
        IsDetachedChunk = true;
        transform.SetParent(null, true);
        var body = GetComponent<Rigidbody>();
        if (body != null) body.isKinematic = false;
    }
}
