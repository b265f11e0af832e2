/*
 * Puts a box back into the scene when none exists. A random prefab from boxesPrefabs only supplies
 * its BoxOfStuff id; the object actually spawned at the spawner's position is the DUMMY-bundle
 * asset named by that id.
 */
using System.Collections.Generic;
using UnityEngine;
using LanleTix;

public class BoxOfStuffSpawner : Singleton<BoxOfStuffSpawner>
{
    public List<GameObject> boxesPrefabs = new List<GameObject>();

    public void EnsureBoxIsInScene()
    {
        var boxes = FindObjectsOfType<BoxOfStuff>();
        if (boxes.Length == 0)
        {
            SpawnBox();
        }
    }

    private void SpawnBox()
    {
        if (boxesPrefabs.Count > 0)
        {
            var boxPrefab = boxesPrefabs.RandomElement().GetComponent<BoxOfStuff>();
            if (boxPrefab != null)
            {
                var dummy = AssetBundleManager.Me.LoadAsset<GameObject>(AssetBundleType.DUMMY, boxPrefab.id.ToString());
                if (dummy != null)
                {
                    Instantiate(dummy, transform.position, Quaternion.identity);
                }
            }
        }
    }
}
