using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stand with spawn points that items are put on (stoves, boards, the checkout, containers).
/// Its spawn points report every item that lands on them or leaves them, so the stand knows its
/// active item and switches tools on and off.
/// </summary>
public class WorkStand : Stand
{
    [Header("WorkStand")]
    public int id;

    public List<SpawnPoint> spawnPoints = new List<SpawnPoint>();

    [SerializeField]
    private bool disabled;

    /// <summary>
    /// The item last put on one of the stand's spawn points; null when it was taken away.
    /// </summary>
    public IMovable ActiveMovable { get; set; }

    /// <summary>
    /// A disabled (locked) stand takes no items; StandsManager.UnlockAllStands clears it.
    /// </summary>
    public bool Disabled
    {
        get { return disabled; }
        set { disabled = value; }
    }

    public virtual SpawnPoint MainSpawnPoint
    {
        get { return spawnPoints.Count > 0 ? spawnPoints[0] : null; }
    }

    public override void Awake()
    {
        base.Awake();

        // Without a list, the stand takes the spawn points below it that no nearer stand owns.
        if (spawnPoints.Count == 0)
        {
            foreach (SpawnPoint sp in GetComponentsInChildren<SpawnPoint>(true))
            {
                if (sp.GetComponentInParent<WorkStand>() == this)
                {
                    spawnPoints.Add(sp);
                }
            }
        }

        // The spawn points forward their items to their owner.
        foreach (SpawnPoint sp in spawnPoints)
        {
            if (sp != null)
            {
                sp.Owner = this;
            }
        }
    }

    public virtual void Update()
    {
    }

    public List<SpawnPoint> GetSpawnPoints()
    {
        return spawnPoints;
    }

    /// <summary>
    /// First spawn point holding nothing, or null when all are taken.
    /// </summary>
    public SpawnPoint GetFreeSpawnPoint()
    {
        foreach (SpawnPoint sp in spawnPoints)
        {
            if (sp != null && sp.spawn == null)
            {
                return sp;
            }
        }
        return null;
    }

    #region Registration
    // Called by the spawn points. pay is true for items that arrive by a move or a purchase; the
    // price itself is booked where the item is bought (ProductsManager, ToolsManager,
    // StandsManager.CreateContainer), since every move ends with pay set.

    public virtual void RegisterContainer(Container container)
    {
    }

    public virtual void UnregisterContainer(Container container)
    {
    }

    public virtual void RegisterProduct(Product product, bool pay)
    {
    }

    public virtual void UnregisterProduct(Product product)
    {
    }

    public virtual void RegisterPart(ProductPart part, bool pay)
    {
    }

    public virtual void UnregisterPart(ProductPart part)
    {
    }

    /// <summary>
    /// A tool put on the stand is switched on by it.
    /// </summary>
    public virtual void RegisterTool(Tool tool)
    {
        if (tool != null)
        {
            tool.Activate(this);
        }
    }

    /// <summary>
    /// A tool taken from the stand is switched off by it.
    /// </summary>
    public virtual void UnregisterTool(Tool tool)
    {
        if (tool != null)
        {
            tool.Deactivate(this);
        }
    }
    #endregion

    public virtual WorkStandSave SaveYourself()
    {
        return new WorkStandSave().Set(this);
    }
}
