/*
 * Adds a door's rigidbody kinematic flag and opened flag to what SwitchSave saves, and writes both
 * back after load.
 */
using UnityEngine;

public class DoorSave : SwitchSave
{
    public bool kinematicDoor;
    public bool opened;
    public override SwitchSave Set(Switch sw)
    {
        base.Set(sw);
        // This explicit cast throws for a non-Door switch, so the null check below only catches a
        // null switch or a missing rigidbody.
        var dr = (Door)sw;
        if (dr != null && dr.doorRigidbody != null)
        {
            kinematicDoor = dr.doorRigidbody.isKinematic;
            opened = dr.doorOpened;
        }
        return this;
    }

    protected override void AfterLoadSwitch(Switch sw)
    {
        // The exact type comparison skips subclasses of Door.
        if (sw.GetType() != typeof(Door))
        {
            return;
        }
        var dr = (Door)sw;
        if (dr.doorRigidbody != null)
        {
            dr.doorRigidbody.isKinematic = kinematicDoor;
            dr.doorOpened = opened;
        }
    }
}
