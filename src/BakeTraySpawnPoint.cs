/*
 * Refuses a move when the bake-tray container found on this object is owned by a spawn point that
 * accepts bake containers; otherwise any move is allowed.
 */
using UnityEngine;

public class BakeTraySpawnPoint : SpawnPoint
{
    IMovable bakeTray;
    public override void Awake()
    {
        base.Awake();
        bakeTray = MovableBackup.TryGetComponent<BakeTrayContainer>(gameObject);
    }
    protected override bool CheckMove(IMovable movable)
    {
        if (bakeTray != null && bakeTray.OwnerSpawnPoint != null && bakeTray.OwnerSpawnPoint.movableDestinations.Contains(MovableDestination.Containers_Bake))
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
