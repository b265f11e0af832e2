/*
 * Adds a fractured dummy's child index to the base fields; loading creates no object here.
 */
using UnityEngine;

public class FracturedSave : MovableSave
{
    public int childIndex;
    public override MovableSave Set(IMovable movable)
    {
        base.Set(movable);
        // The cast throws for any other movable type.
        var fractured = (FracturedDummyMovable)movable;
        childIndex = fractured.childId;
        return this;
    }

    public override IMovable AfterLoadMovable()
    {
        // Null makes MovableSave.AfterLoad stop after registering the global ID.
        return null;
    }
}
