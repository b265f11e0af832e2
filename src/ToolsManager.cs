using System.Collections.Generic;
using UnityEngine;
using LanleTix;

public class ToolsManager : Singleton<ToolsManager>
{
    /// <summary>
    /// Tools are keyed by nonzero id. The first tool registered for an id wins, and later ones with
    /// the same id are ignored.
    /// </summary>
    private Dictionary<int, Tool> nonZeroSpawnPoints = new Dictionary<int, Tool>();

    public void RegisterNonZeroTool(Tool t)
    {
        if (t.id != 0)
        {
            if (!nonZeroSpawnPoints.ContainsKey(t.id))
            {
                nonZeroSpawnPoints.Add(t.id, t);
            }
        }
    }

    public Tool GetNonZeroTool(int id)
    {
        Tool t = null;
        if(nonZeroSpawnPoints != null)
            nonZeroSpawnPoints.TryGetValue(id, out t);
        return t;
    }

    protected override void ReInit()
    {
        nonZeroSpawnPoints.Clear();
    }

    public Tool CreateTool(int id, SpawnPoint spawnPoint, bool copy, bool pay)
    {
        // The tool is spawned at the spawn point and faces the player's look rotation. Only
        // movable tools are registered with the spawn point.
        Tool t = CreateTool(id, spawnPoint.transform.position, Player.Me.LookRotation, pay);
        if (t != null)
        {
            if (t is IMovable)
            {
                spawnPoint.RegisterMovable((IMovable)t, copy);
            }
            return t;
        }
        return null;
    }

    public Tool CreateTool(int id, Vector3 position, Quaternion rotation, bool pay)
    {
        GameObject toPrefab = Singleton<AssetBundleManager>.Me.LoadAsset<GameObject>(AssetBundleType.TOOLS, id.ToString());
        if (toPrefab != null)
        {
            // Каждый раз создаем нового оригинал тулса, создаем так как потом в нем могут меняться параметры
            Tool t = toPrefab.GetComponent<Tool>();
            if (t != null)
            {
                // A new instance is taken each time because its parameters can change later. When
                // pay is true, the tool is returned only if the cash covers its cost, and the cost
                // is then deducted. An instance that is refused is destroyed here.
                Tool toClone = t.GetInstance();
                if (!pay || (pay && PlayerStats.Me.Cash >= toClone.cost))
                {
                    toClone.transform.position = position;
                    toClone.transform.rotation = rotation;
                    if (pay)
                    {
                        PlayerStats.Me.ChangeCash(-toClone.cost, PlayerStats.CashType.TOOLS);
                    }
                    return toClone;
                }
                GameObject.Destroy(toClone.gameObject);
            }
        }
        return null;
    }

    public IMovable CreateAsset(int id, Vector3 position, Quaternion rotation, AssetBundleType bundleType)
    {
        GameObject kitchenPrefab = Singleton<AssetBundleManager>.Me.LoadAsset<GameObject>(bundleType, id.ToString());
        if (kitchenPrefab != null)
        {
            // The prefab is instantiated without any cost check. The result is null if the prefab
            // has no IMovable.
            GameObject instance = GameObject.Instantiate<GameObject>(kitchenPrefab);
            instance.transform.position = position;
            instance.transform.rotation = rotation;
            return instance.GetComponent<IMovable>();
        }
        return null;
    }
}
