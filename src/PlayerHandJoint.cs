/*
 * When the hand's joint breaks, throws any held movable without the flag set, then re-enables
 * player movement and clicking; the static form lets other code run the same release.
 */
using UnityEngine;

public class PlayerHandJoint : MonoBehaviour
{
    public IMovable movable;

    void OnJointBreak(float breakForce)
    {
        OnPlayerHandJointBreak(movable);
    }

    public static void OnPlayerHandJointBreak(IMovable movable)
    {
        if (movable != null)
            LanleTix.Singleton<ActionsManager>.Me.Throw(movable, false);

        LanleTix.Singleton<KitchenInput>.Me.PlayerMovementEnabled = true;
        LanleTix.Singleton<KitchenInput>.Me.EnableClick();
    }
}
