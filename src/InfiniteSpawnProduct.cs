using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LanleTix;
using System.Linq.Expressions;

/// <summary>
/// Pours by spawning whole product parts on a timer instead of streaming particles.
/// </summary>
public class InfiniteSpawnProduct : InfiniteProduct
{
    public float partsSpawnTime;
    public float spawnQuantity;

    public override bool AddingReady
    {
        get
        {
            return stats.quantity > 0;
        }
    }

    protected override IEnumerator AddingCoroutine()
    {
        var pTemplate = AssetBundleManager.Me.LoadAsset<GameObject>(AssetBundleType.PARTS, group.id.ToString());
        // Adds the remainder to the spawn size once, e.g. Quantity 10 and spawnQuantity 4 give 6.
        // The field itself changes, so repeat pours keep growing it.
        float rest = Quantity % spawnQuantity;
        if (rest != 0)
        {
            spawnQuantity += rest;
        } 

        while (AddingStart)
        {
            var sp = Instantiate(pTemplate);
            sp.SetActive(true);
            sp.transform.position = partSpawnPoint.position;
            MovableBackup.AddBackup(sp);
            var pp = sp.GetComponent<ProductPart>();
            pp.stats = stats.CloneToPartStats(this, spawnQuantity);
            stats.quantity -= spawnQuantity;
            yield return new WaitForSeconds(partsSpawnTime);
            // When stock runs out the rest is zeroed and pouring ends, so stats.quantity never
            // stays below zero.
            if (!AddingReady)
            {
                stats.quantity = 0;
                EndAdd();
            }
        }
    }
}
