/*
 * A spawn point that, after its base Start, creates product idToCreate at optionalSpawnTarget when
 * one is assigned, and otherwise at itself.
 */
using UnityEngine;

public class SpawnPointThatSpawnsProductPart : SpawnPoint
{
    public int idToCreate;
    public SpawnPoint optionalSpawnTarget;

    public override void Start()
    {
        base.Start();

        if (optionalSpawnTarget != null)
        {
            ProductsManager.Me.CreateProduct(idToCreate, optionalSpawnTarget, false);
        }
        else
        {
            ProductsManager.Me.CreateProduct(idToCreate, this, false);
        }
    }
}
