using System;
using System.Collections.Generic;
using System.Linq;
using LanleTix;
using UnityEngine;

/// <summary>
/// Keeps the kitchen's stands and runs the simulation clock: heating, flavours, orders, wear and
/// repairs advance on its ticks, and so does the day clock. Also makes containers from the asset
/// bundles and keeps the pieces of broken items.
/// </summary>
public class StandsManager : Singleton<StandsManager>
{
    public enum StandState
    {
        Fixed,
        Broken
    }

    /// <summary>
    /// Real seconds between two simulation ticks.
    /// </summary>
    [Header("Simulation clock")]
    public float startSimTickTime = 0.1f;

    /// <summary>
    /// Time acceleration: simulation seconds per real second (1 is normal speed).
    /// </summary>
    public float simTickTimeMod = 1f;

    /// <summary>
    /// Slow motion factor of the SlowMotion perk (1 is off).
    /// </summary>
    public float simTickTimeMultipler = 1f;

    /// <summary>
    /// Sphere thrown by pouring bottles.
    /// </summary>
    [Header("Templates")]
    public GameObject virtualProductSphereTemplate;

    /// <summary>
    /// The fixed stands of the kitchen (not containers), found in the scene.
    /// </summary>
    [Header("Stands")]
    public List<WorkStand> workStands = new List<WorkStand>();

    public List<GameObject> WorkingStands = new List<GameObject>();

    public List<GameObject> BrokenStands = new List<GameObject>();

    private readonly List<GameObject> fracturedObjects = new List<GameObject>();

    private int clockFrame = -1;
    private float sinceLastTick;
    private bool simTick;
    private float simTickTime;

    #region Simulation clock
    /// <summary>
    /// True on the frames a simulation tick falls on.
    /// </summary>
    public bool SimTick
    {
        get
        {
            AdvanceClock();
            return simTick;
        }
    }

    /// <summary>
    /// Simulation seconds the last tick covers: real time since the tick before, times the time
    /// acceleration and the slow motion factor.
    /// </summary>
    public float SimTickTime
    {
        get
        {
            AdvanceClock();
            return simTickTime;
        }
    }

    // Advances once per frame on first use, so every reader sees the same tick whatever the
    // order of their updates.
    private void AdvanceClock()
    {
        if (clockFrame == Time.frameCount)
        {
            return;
        }
        clockFrame = Time.frameCount;

        sinceLastTick += Time.deltaTime;
        simTick = sinceLastTick > 0f && sinceLastTick >= startSimTickTime;
        if (simTick)
        {
            simTickTime = sinceLastTick * simTickTimeMod * simTickTimeMultipler;
            sinceLastTick = 0f;
        }
    }

    private void Update()
    {
        AdvanceClock();

        // The day clock runs on simulation time, so time acceleration moves it too.
        if (simTick && TimeManager.Me != null)
        {
            TimeManager.Me.UpdateDayTime(simTickTime);
        }
    }

    /// <summary>
    /// Takes the time acceleration down: back to normal speed, or by half.
    /// </summary>
    public void DecreaseTimeAcceleration(bool toNormal)
    {
        if (simTickTimeMod <= 1f)
        {
            return;
        }
        simTickTimeMod = toNormal ? 1f : Mathf.Max(1f, simTickTimeMod * 0.5f);
    }
    #endregion

    #region Stands
    protected override void Init()
    {
        RefreshWorkStands();
    }

    protected override void ReInit()
    {
        RefreshWorkStands();
    }

    private void Start()
    {
        RefreshWorkStands();
    }

    private void RefreshWorkStands()
    {
        workStands = FindObjectsOfType<WorkStand>().Where(ws => !(ws is IMovable)).ToList();
    }

    public WorkStand GetWorkStand(int id)
    {
        workStands.RemoveAll(ws => ws == null);
        WorkStand stand = workStands.Find(ws => ws.id == id);
        if (stand == null)
        {
            RefreshWorkStands();
            stand = workStands.Find(ws => ws.id == id);
        }
        return stand;
    }

    /// <summary>
    /// Moves the stand between the working and the broken list; a stand fixed once is out of its
    /// start state.
    /// </summary>
    public void UpdateStandState(GameObject stand, StandState state)
    {
        if (state == StandState.Broken)
        {
            WorkingStands.Remove(stand);
            if (!BrokenStands.Contains(stand))
            {
                BrokenStands.Add(stand);
            }
        }
        else
        {
            BrokenStands.Remove(stand);
            if (!WorkingStands.Contains(stand))
            {
                WorkingStands.Add(stand);
            }

            Repairable repairable = stand != null ? stand.GetComponent<Repairable>() : null;
            if (repairable != null)
            {
                repairable.NeverRepaired = false;
            }
        }
    }

    public void UnlockAllStands()
    {
        foreach (WorkStand stand in FindObjectsOfType<WorkStand>())
        {
            stand.Disabled = false;
        }
    }

    /// <summary>
    /// An empty stand for locking the camera onto something that is no stand; the caller places
    /// and destroys it.
    /// </summary>
    public Stand CreateTemporaryStand()
    {
        return new GameObject("TemporaryStand").AddComponent<Stand>();
    }
    #endregion

    #region Containers
    /// <summary>
    /// The container prefab of the id from the containers bundle (checkout plates from the
    /// checkout bundle); null when missing.
    /// </summary>
    public GameObject GetContainerTemplate(int id, bool isCheckout)
    {
        try
        {
            AssetBundleManager bundles = Singleton<AssetBundleManager>.Me;
            if (bundles != null)
            {
                // A saved container is made again by its id alone, so a checkout plate is also found that way.
                return bundles.LoadAsset<GameObject>(isCheckout ? AssetBundleType.CHECKOUT : AssetBundleType.CONTAINERS, id.ToString())
                    ?? bundles.LoadAsset<GameObject>(AssetBundleType.CHECKOUT, id.ToString());
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Missing container template " + id + ": " + e.Message);
        }
        return null;
    }

    /// <summary>
    /// Makes a container and puts it on the spawn point (copy keeps the spot free); with pay the
    /// player buys it.
    /// </summary>
    public Container CreateContainer(int id, SpawnPoint spawnPoint, bool copy = false, bool pay = false, bool isCheckout = false)
    {
        if (spawnPoint == null)
        {
            return null;
        }

        Container container = CreateContainer(id, spawnPoint.transform.position, Quaternion.identity, pay, isCheckout);
        if (container != null)
        {
            container.transform.rotation = container.GetMoveEndRotation(spawnPoint);
            container.OnCreate(spawnPoint);
            spawnPoint.RegisterMovable(container, copy, false);
        }
        return container;
    }

    /// <summary>
    /// Makes a container at the pose; with pay it is made only when the player can afford it and
    /// its price is booked as container costs.
    /// </summary>
    public Container CreateContainer(int id, Vector3 position, Quaternion rotation, bool pay, bool isCheckout)
    {
        GameObject template = GetContainerTemplate(id, isCheckout);
        Container original = template != null ? template.GetComponent<Container>() : null;
        if (original == null)
        {
            return null;
        }
        if (pay && PlayerStats.Me.Cash < original.Cost)
        {
            return null;
        }

        Container container = original.GetInstance();
        container.id = id;
        container.transform.position = position;
        container.transform.rotation = rotation;

        if (pay)
        {
            PlayerStats.Me.ChangeCash(-container.Cost, PlayerStats.CashType.CONTAINERS);
        }
        return container;
    }
    #endregion

    #region Fractured objects
    /// <summary>
    /// Pieces of broken items still lying around.
    /// </summary>
    public List<GameObject> FracturedObjects
    {
        get
        {
            fracturedObjects.RemoveAll(o => o == null);
            return fracturedObjects;
        }
    }

    /// <summary>
    /// Clears every piece away, also one in the hand.
    /// </summary>
    public void DestroyAllFracturedObject()
    {
        ActionsManager actions = Singleton<ActionsManager>.Me;
        foreach (GameObject piece in FracturedObjects.ToList())
        {
            IMovable movable = piece.GetComponent<IMovable>();
            if (movable != null && actions != null)
            {
                actions.Remove(movable);
            }
            else
            {
                Destroy(piece);
            }
        }
        fracturedObjects.Clear();
    }
    #endregion
}
