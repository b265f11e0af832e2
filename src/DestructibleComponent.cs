/*
 * Base class for destructible parts. It holds the ID that save records use to find an instance,
 * the IsBeingRepaired flag that repair start and end toggle, and editor helpers that keep IDs
 * unique across the scene. Reset renumbers duplicates when the component is added. OnRepairEnd
 * also plays a sound through MasterAudio.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DestructibleComponent : MonoBehaviour
{
    [Header("DestructibleComponent")]
    [SerializeField] public bool IsBeingRepaired;
    public int ID;
    [Tooltip("Uses GetComponent during Awake")]
    public DestructibleBase destructibleBase;

    void Reset()
    {
        GenerateUniqueID();
    }

    public void GenerateUniqueID()
    {
        // Every member of a duplicated ID group is renumbered, the first one included. For
        // example, IDs {1, 3, 3} have a maximum of 3, so the two 3s become 4 and 5.
        var ids = FindObjectsOfType<DestructibleComponent>();

        int tempId = 0;
        foreach (var item in ids)
        {
            if (tempId < item.ID)
            {
                tempId = item.ID;
            }
        }

        var groups = from s in ids
                     group s by s.ID into c
                     where c.Count() > 1
                     from v in c
                     select v;

        foreach (var item in groups)
        {
            tempId = tempId + 1;
            item.ID = tempId;
        }
    }

    public virtual void OnRepairStart()
    {
        IsBeingRepaired = true;
    }

    [ContextMenu("Log duplicated DestructibleComponent IDs")]
    public void LogDuplicatedSwitchIds()
    {
        var ids = FindObjectsOfType<DestructibleComponent>().ToList();
        var d = new Dictionary<int, int>();
        foreach (var item in ids)
        {
            if (d.ContainsKey(item.ID))
                d[item.ID]++;
            else
                d.Add(item.ID, 1);
        }
        foreach (var item in d)
        {
            if (item.Value > 1)
            {
                Debug.LogError("DUplicated DestructibleComponent ID with ID: " + item.Key);
                foreach (var item2 in ids.Where(c => item.Key == c.ID))
                {
                    Debug.LogError(item2.name);
                }
            }
        }
    }

    [ContextMenu("FindFirstFree DestructibleComponent ID")]
    public void FindFirstFreeTVDestructionID()
    {
        var possibleTVDestrs = FindObjectsOfType<DestructibleComponent>().ToList();
        // The scan walks the IDs in sorted order and stops at the first gap above the smallest ID.
        // For example, 0, 1, 2, 5 gives 3 and 4, 5 gives 6. Values below the smallest ID are not
        // considered.
        possibleTVDestrs = possibleTVDestrs.OrderBy(p => p.ID).ToList();
        var freeId = 0;
        if (possibleTVDestrs.Count > 0)
        {
            freeId = possibleTVDestrs[0].ID + 1;
            for (int i = 1; i < possibleTVDestrs.Count; i++)
            {
                if (possibleTVDestrs[i].ID > freeId)
                    break;
                else
                    freeId = possibleTVDestrs[i].ID + 1;
            }
        }
        Debug.Log("Free id: " + freeId);
    }

    public virtual void OnRepairEnd()
    {
        IsBeingRepaired = false;
        DarkTonic.MasterAudio.MasterAudio.PlaySound("RepairEnd");
    }

    public enum Reason
    {
        Destruction,
        Powerless,
        Repair,
    }
}
