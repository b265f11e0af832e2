/*
 * Every frame, resets up to world up, then reapplies the previous forward.
 */
using UnityEngine;
public class RotateUp : MonoBehaviour
{
    void Update()
    {
        Vector3 forward = transform.forward;
        transform.up = Vector3.up;
        transform.forward = forward;
    }
}
