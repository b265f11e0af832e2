/*
 * A spawn point that, after its base Start, creates container idToCreate on itself.
 */
using UnityEngine;

public class SpawnPointThatSpawnsContainer : SpawnPoint
{
    public int idToCreate;

    public override void Start()
    {
        base.Start();
        StandsManager.Me.CreateContainer(idToCreate, this, false, false, false);
    }
}
