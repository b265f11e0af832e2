/*
 * When the hooked object's joint breaks, this removes itself and unregisters from its
 * HookSpawnPoint.
 */
using UnityEngine;

public class HookJoint : MonoBehaviour
{
    public HookSpawnPoint spawnPoint;


    void OnJointBreak(float breakForce)
    {
        Destroy(this);
        spawnPoint.UnregisterMovable();
        Debug.Log("hook joint break");
    }
}
