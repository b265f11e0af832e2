/*
 * Forwards hard hits on a power box to PowerDestruction. A trigger contact whose rigidbody
 * momentum exceeds 7 marks group myID destroyed and has PowerManager switch off and lock.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class PowerDestructionBox : MonoBehaviour
{
    public int myID;
    private float forceToBreak = 7;

    private void OnTriggerEnter(Collider other)
    {
        var rb = other.gameObject.GetComponent<Rigidbody>();
        if (rb == null)
        {
            rb = other.gameObject.GetComponentInChildren<Rigidbody>();
        }
        if (rb == null)
        {
            rb = other.gameObject.GetComponentInParent<Rigidbody>();
        }
        if (rb != null)
        {
            RecalculateForce(rb);
        }
    }

    private void RecalculateForce(Rigidbody other)
    {
        float force = Mathf.Abs(other.velocity.magnitude * other.mass);
        // There is no lockout here, so every contact strong enough repeats both calls.
        if (force > forceToBreak)
        {
            PowerDestruction.Me.Set(true, myID);
            LanleTix.Singleton<PowerManager>.Me.SwitchOffAndLock();
        }
    }
}
