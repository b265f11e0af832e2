/*
 * Forwards trigger contacts to the assigned TVDestruction, which judges the impact force.
 */
using UnityEngine;

public class TVDestructionTrigger : MonoBehaviour
{
    public TVDestruction tvDestruction;

    private void OnTriggerEnter(Collider other)
    {
        // Takes the rigidbody from the entering object, else its children, else its parents;
        // colliders with none are ignored.
        Rigidbody obj = other.gameObject.GetComponent<Rigidbody>();
        if (obj == null)
        {
            obj = other.gameObject.GetComponentInChildren<Rigidbody>();
        }
        if (obj == null)
        {
            obj = other.gameObject.GetComponentInParent<Rigidbody>();
        }
        if (obj != null)
        {
            tvDestruction.RecalculateForce(obj);
        }
    }
}
