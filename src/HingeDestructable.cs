/*
 * Wears a DestructibleBase each time a door on one of its hinges opens or closes. Once the
 * condition falls below a threshold, a chance roll can destruct every attached door. Doors that
 * are deactivated are kept in WorkingsDoors, and OnRepairStart reactivates them, rewires their
 * autoclose and joint, and returns them to Hinges. The save records the IDs of doors still in
 * Hinges; after a load, any other door is unregistered, hidden and moved to WorkingsDoors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Serializable so that each door and joint pair can be edited in the Unity inspector.
/// </summary>
[Serializable]
public class HingeInfo
{
    public HingeJoint joint;
    public Door door;

    public HingeInfo(HingeJoint j, Door d)
    {
        joint = j;
        door = d;
    }
}
public class HingeDestructable : DestructibleComponent
{
    [Header("HingeDestructable")]
    public GameObject WorkingGameObject;
    public float damagePerDoorAction = 1;
    public List<GameObject> WorkingsDoors;
    public List<HingeInfo> Hinges;
    public Action OnStartRepair;

    class HingeDestructableSave : ISaveable
    {
        public int ID;
        public bool isRepaired;

        /// <summary>
        /// Holds the IDs of doors whose hinge entry still exists at save time; doors missing from
        /// this list are treated as gone when the save is loaded.
        /// </summary>
        public List<int> workingDoorIds = new List<int>();

        public HingeDestructableSave Set(HingeDestructable hinge)
        {
            this.isRepaired = hinge.IsBeingRepaired;
            this.ID = hinge.ID;
            foreach (var item in hinge.Hinges)
            {
                var d = item.door;
                if (d != null)
                    workingDoorIds.Add(d.id);
            }
            return this;
        }

        public void AfterLoad()
        {
            var hinges = FindObjectsOfType<HingeDestructable>().Where(d => d.ID == ID).ToList();
            if (hinges.Count > 1)
            {
                Debug.LogError("Duplicated HingeDestructable with ID: " + ID);
            }
            var hinge = hinges.FirstOrDefault();

            // Doors to remove are collected first, because UnregisterDoors changes Hinges and that
            // list cannot change while it is being enumerated.
            List<HingeInfo> hingesToDestroy = new List<HingeInfo>();

            if (hinge != null)
            {
                foreach (var item in hinge.Hinges)
                {
                    if (!workingDoorIds.Contains(item.door.id))
                    {
                        hingesToDestroy.Add(item);
                    }
                }

                hingesToDestroy.ForEach(p =>
                {
                    hinge.UnregisterDoors(p.door);
                    p.door.gameObject.SetActive(false);
                    hinge.WorkingsDoors.Add(p.door.gameObject);
                });
            }

        }

        public void BeforeSave()
        {
        }

        public bool BinaryData(out int id, out byte[] data)
        {
            // The save reports its own ID but returns false with no data.
            id = ID;
            data = null;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {

        }
    }
    public HingeDestructable() { }
    private void Awake()
    {
        destructibleBase = this.GetComponent<DestructibleBase>();
    }

    private void Start()
    {
        // Null entries are removed before subscribing so every remaining entry has a door to hook.
        Hinges.RemoveAll(d => d == null);
        WorkingsDoors.RemoveAll(d => d == null);
        foreach (HingeInfo item in Hinges)
        {
            // Opening and closing each count as one action, so a full open and close cycle costs
            // twice damagePerDoorAction.
            item.door.OnDoorOpen += OnActionDoor;
            item.door.OnDoorClose += OnActionDoor;
        }
    }
    public void UnregisterDoors(Door doorsTounregister)
    {
        WorkingsDoors.RemoveAll(d => d == doorsTounregister.gameObject);
        Hinges.RemoveAll(d => d.door == doorsTounregister);
    }

    public void OnActionDoor()
    {
        // Door use during a repair causes no wear.
        if (IsBeingRepaired)
            return;

        destructibleBase.CurrentHP -= damagePerDoorAction;

        // The threshold is divided by 100 to match the 0-to-1 condition. Random.Range(0, 101)
        // gives an integer from 0 to 100, so a DestroyChance of 30 succeeds on 30 of 101 values.
        if (destructibleBase.PercentageCondition < Constants.Me.ThersholdToActivateDestroyChance / 100 && UnityEngine.Random.Range(0, 101) < Constants.Me.DestroyChance)
        {
            foreach (var item in Hinges)
            {
                var d = item.door.GetComponent<DoorDestruction>();

                if (d == null)
                {
                    Debug.LogError("Attached door to HingeDestructable (GameObject: " + item.door.name + ") isn't a DoorDestruction");
                }

                d.Destruct();
            }
        }
    }

    public ISaveable SaveYourself()
    {
        return new HingeDestructableSave().Set(this);
    }

    public override void OnRepairStart()
    {
        IsBeingRepaired = true;

        // Nothing happens, including the OnStartRepair callback, unless there are deactivated
        // doors to restore.
        if (WorkingsDoors.Count > 0)
        {
            var d = GetComponentsInChildren<DoorAutoclose>();
            foreach (var item in WorkingsDoors)
            {
                var door = item.GetComponent<Door>();
                // The renderer is re-added so the CurrentHP setter updates this door's mask again.
                this.destructibleBase.DoorMeshRenderersWithVisualDestruction.Add(
                    item.GetComponentInChildren<MeshRenderer>());

                item.SetActive(true);

                // Only doors that have a matching DoorAutoclose among the children are given a
                // joint and re-added to Hinges. An existing HingeJoint is reused, and one is added
                // only if none exists.
                if (door != null && d.Any(p => p.DoorId == door.id))
                {
                    var a = d.FirstOrDefault(p => p.DoorId == door.id);
                    if (a != null)
                    {
                        a.door = door;
                        var c = item.GetComponents<Collider>().FirstOrDefault(p => p.isTrigger);
                        if(c!=null)
                            a.doorCollider = c;
                    }

                    var j = door.GetComponent<HingeJoint>();

                    if (j == null)
                        j = door.gameObject.AddComponent<HingeJoint>();

                    Hinges.Add(new HingeInfo(j, door));
                }
            }

            // The list is cleared only after the loop, because it is enumerated above.
            WorkingsDoors.Clear();

            if (OnStartRepair != null)
                OnStartRepair();
        }
    }
}
