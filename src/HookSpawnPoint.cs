/*
 * A spawn point that hangs a movable from its own Rigidbody with a HingeJoint anchored at the
 * movable's hookPoint. Registering raises the movable's drag, adds the hinge and a HookJoint that
 * points back here, and plays the attach sound. Unregistering removes both components, restores
 * drag and centre of mass, and plays the sound again. This also happens through HookJoint when the
 * joint breaks.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using System.Collections;

public class HookSpawnPoint : SpawnPoint, SoundGenerator
{
    public enum soundHookSpawnPointType
    {
        None,
        Korzina
    }

    public soundHookSpawnPointType currentSoundHookSpawnPointType;

    [Header("HookSpawnPoint")] public Vector3 jointAxis;
    public float breakForce;


    public float movableDrag = 10f;
    private bool once;


    /// <summary>
    /// A single stored drag value, written on each hook and restored to whatever movable is
    /// unregistered next.
    /// </summary>
    private float dragBackup;
    
    public override void RegisterMovable(IMovable toRegister, bool copy, bool pay)
    {
        base.RegisterMovable(toRegister, copy, pay);
        
        // Only movables that have a hookPoint and no HookJoint get a joint; other movables are
        // registered by the base alone.
        if (toRegister.PhysicsController.hookPoint != null && toRegister.gameObject.GetComponent<HookJoint>() == null)
        {
            dragBackup = toRegister.PhysicsController.MoveRigidbody.drag;
            toRegister.PhysicsController.MoveRigidbody.drag = movableDrag;
            var ht = toRegister.gameObject.AddComponent<HingeJoint>();

            ht.connectedBody = GetComponent<Rigidbody>();
            // The anchor sits at the hook point's local position, and the connected anchor is
            // pinned to this spawn point's origin.
            ht.anchor = toRegister.PhysicsController.hookPoint.localPosition;
            ht.autoConfigureConnectedAnchor = false;
            ht.connectedAnchor = Vector3.zero;
            ht.axis = toRegister.PhysicsController.hookPoint.parent.InverseTransformDirection(toRegister.PhysicsController.hookPoint.right);
            // The joint starts unbreakable, and SetProperBreakForce applies breakForce one frame
            // later, so it cannot break during the frame it is created.
            ht.breakForce = Mathf.Infinity;
            StartCoroutine(SetProperBreakForce(ht));

            toRegister.gameObject.AddComponent<HookJoint>().spawnPoint = this;
            PlaySound();
        }
    }

    private IEnumerator SetProperBreakForce(Joint j)
    {
        yield return null;
        if(j!=null)
            j.breakForce = breakForce;
    }

    public override IMovable UnregisterMovable(IMovable what, bool stayInHand = false)
    {
        // Both components are destroyed even when the movable was never hooked; the base
        // unregister still runs afterwards.
        Destroy(what.gameObject.GetComponent<HingeJoint>());
        Destroy(what.gameObject.GetComponent<HookJoint>());
        what.PhysicsController.MoveRigidbody.drag = dragBackup;
        what.PhysicsController.MoveRigidbody.ResetCenterOfMass();

        if (!once)
        {
            once = true;
        }
        PlaySound();

        return base.UnregisterMovable(what, stayInHand);
    }

    public override Vector3 MoveOffset(IMovable movable)
    {
        // Rotating the hook point's local position onto +Z and applying that rotation to the same
        // vector gives its length along Z; for example, a hookPoint at (0, 0.3, 0) yields (0, 0,
        // 0.3).
        return Quaternion.FromToRotation(movable.PhysicsController.hookPoint.localPosition, Vector3.forward)*movable.PhysicsController.hookPoint.localPosition;
    }


    public void PlaySound()
    {
        // Only Korzina plays a sound; None does nothing.
        switch (currentSoundHookSpawnPointType)
        {
            case soundHookSpawnPointType.Korzina:
                MasterAudio.PlaySound3DAtTransformAndForget("BasketAttach", transform);
                break;
        }
    }
}
