/*
 * Holds items on a Fork's tongs: Awake looks up a Fork on the same object, each registration
 * closes its jaws, and with a Fork present only product parts whose height at the end rotation is
 * below maxSpawnYBounds are accepted.
 */
using UnityEngine;

public class TongsSpawnPoint : SpawnPoint
{
    private Fork myTool;

    public override void Awake()
    {
        base.Awake();
        myTool = MovableBackup.TryGetComponent<Fork>(gameObject);
    }

    public override void RegisterMovable(IMovable toRegister, bool copy, bool pay)
    {
        base.RegisterMovable(toRegister, copy, pay);
        // Jaws are only closed when a Fork was found in Awake.
        if (myTool != null)
            myTool.CloseJaws();
    }

    protected override bool CheckMove(IMovable movable)
    {
        if (myTool != null)
        {
            ProductPart movablePart = movable.gameObject.GetComponent<ProductPart>();
            Quaternion rotationAfterMove = movable.GetMoveEndRotation(this);
            if (movablePart == null)
                return false;
            float yBounds = movablePart.GetProductPartYbounds(rotationAfterMove);
            
            // A bound of 0 also counts as fitting.
            if (yBounds == 0 || yBounds < myTool.maxSpawnYBounds)
                return true;
            
            return false;
        }

        // Without a Fork no height limit applies.
        return true;
    }
}
