/*
 * Drops the object the player holds onto a spawn point. Context_IsNormalDrop close to 1 selects
 * NormalDrop, which uses the destination WorkStand's main spawn point and needs the player to hold
 * an active movable. Any other value selects Drop. Drop ignores products and logs an error when
 * the object has no IMovable. Only a Container destination provides a spawn point there. Without a
 * spawn point, nothing is dropped, but Initialize(true) still runs on every path.
 */
using System;
using UnityEngine;
using LanleTix;

public class DropStrategy : BaseContextStrategy
{
    public float Context_IsNormalDrop { get; set; }

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData,
        ContextStrategies strategy = null, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);       
        
        Context_IsNormalDrop = GetPropertyValue(strategy, "Context_IsNormalDrop");
        // The flag is stored as a float. Approximately treats 1.0 as a normal drop, while 0 or any
        // other value goes to Drop.
        if (Mathf.Approximately(Context_IsNormalDrop, 1f))
        {
            NormalDrop();
        }
        else
        {
            Drop(destData);
        }

        Initialize(true);
        return this;
    }

    /// <summary>
    /// Если драгшип дропается в контейнер, в таком случае к контейнеру привязывается его родительский драгшип
    /// </summary>
    private void Drop(ContextObjectData objData)
    {
        if (objData == null)
        {
            return;
        }
        
        //Если дроп не для продукта, а для драгшипа
        var product = objData.GetComponent<Product>();
        if (product != null)
        {
            return;
        }
        
        var movableObject = objData.gameObject.GetComponent<IMovable>();
        if (movableObject == null)
        {
            Debug.LogError("Object to drop is null.", objData.gameObject);
            return;
        }

        SpawnPoint spawnPoint = null; 
        
        // Only containers supply LastMainSpawnPoint. Other movables leave spawnPoint null, so the
        // drop below is skipped.
        if (movableObject as Container != null)
        {
            var movableObjectContainer = (Container) movableObject;
            spawnPoint = movableObjectContainer.LastMainSpawnPoint;
        }

        if (ActionsManager.Me != null && spawnPoint != null)
        {
            ActionsManager.Me.Drop(spawnPoint);
        }
    } 
    
    /// <summary>
    /// Предназначено для реализации дропа без коллизий с контекстными зонами в целом 
    /// </summary>
    private void NormalDrop()
    {
        SpawnPoint spawnPoint = null;

        if (DestData != null)
        {
            // Expects the destination to carry a WorkStand, since its spawn point is read straight
            // from the result.
            var workStand = DestData.GetComponent<WorkStand>();
            spawnPoint = workStand.MainSpawnPoint;
        }

        if (Player.Me.ActiveMovable != null && spawnPoint != null)
        {
            ActionsManager.Me.Drop(spawnPoint);
        }
    }
}
