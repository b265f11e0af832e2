/*
 * Pours as whole parts instead of particles: while pouring, the coroutine creates a part from the
 * asset bundle every partsSpawnTime seconds, gives it a slice of stats.quantity, and ends the pour
 * once nothing is left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LanleTix;
using System.Linq.Expressions;

public class InfiniteSpawnProduct : InfiniteProduct
{
    public float partsSpawnTime;
    public float spawnQuantity;

    public override bool AddingReady
    {
        get
        {
            // Lets Update start a pour only while some quantity remains.
            return stats.quantity > 0;
        }
    }

    protected override IEnumerator AddingCoroutine()
    {
        var pTemplate = AssetBundleManager.Me.LoadAsset<GameObject>(AssetBundleType.PARTS, group.id.ToString());
        // Adds the remainder to the first part's size, e.g. Quantity 10 and spawnQuantity 4 give 6.
        // Only a local copy changes, so repeat pours start from the configured size.
        float partQuantity = spawnQuantity;
        float rest = Quantity % spawnQuantity;
        if (rest != 0)
        {
            partQuantity += rest;
        } 

        while (AddingStart)
        {
            var sp = Instantiate(pTemplate);
            sp.SetActive(true);
            sp.transform.position = partSpawnPoint.position;
            MovableBackup.AddBackup(sp);
            var pp = sp.GetComponent<ProductPart>();
            // The last part takes whatever is left, so 3 remaining with a size of 4 gives a part
            // of 3.
            float amount = Mathf.Min(partQuantity, stats.quantity);
            pp.stats = stats.CloneToPartStats(this, amount);
            stats.quantity -= amount;
            partQuantity = spawnQuantity;
            yield return new WaitForSeconds(partsSpawnTime);
            // After each wait, an empty product has its quantity set to 0 and the pour ends.
            if (!AddingReady)
            {
                stats.quantity = 0;
                EndAdd();
            }
        }
    }
}
