/*
 * Swaps broken scene objects back to working ones. Parallel arrays, indexed by slot, hold an ID, a
 * working prefab, the current object and a price, and Awake records each object's pose. Repair
 * maps an ID to its slot, spawns that slot's prefab at the recorded pose and puts the spawned copy
 * in the slot. Later repairs of the same ID therefore act on that copy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DestructionRepair : MonoBehaviour
{
    public const int CountOfRepairableObjects = 28;
    
   

    /// <summary>
    /// Set only in Awake. Until then Me falls back to a scene search, and it returns the result
    /// without storing it.
    /// </summary>
    private static DestructionRepair me;
    public float TimeOfOneDoor=0.2f;
    public GameObject LastCreated;

    public int[] IDobjects = new int[CountOfRepairableObjects];
    public GameObject[] WorkingPrefab = new GameObject[CountOfRepairableObjects];
    public GameObject[] ListOfRepairable = new GameObject[CountOfRepairableObjects];
    public int[] Prices = new int[CountOfRepairableObjects];
    public List<Vector3> StartingPositionOfWorkingsObject = new List<Vector3>();
    public List<Quaternion> StartingRotationOfWorkingsObject = new List<Quaternion>();

    public static DestructionRepair Me
    {
        get
        {
            if (me == null)
            {
                var fromScreen = FindObjectOfType<DestructionRepair>();

                if (fromScreen == null)
                {
                    Debug.LogError("DestructionRepair doesn't exist");
                    return null;
                }
                else
                {
                    return fromScreen;
                }

            }
            else
            {
                return me;
            }
        }
    }


    void Awake()
    {
        me = GetComponent<DestructionRepair>();
        // Null slots are skipped, so index k of the pose lists matches slot k only while no
        // earlier slot is null.
        foreach (var item in ListOfRepairable)
        {
            if (item == null)
                continue;

            StartingPositionOfWorkingsObject.Add(item.transform.position);
            StartingRotationOfWorkingsObject.Add(item.transform.rotation);
        }
    }

    public void Repair(int ID)
    {
        var id = GetPositionInArrayByID(ID);
        LastCreated = Instantiate(WorkingPrefab[id]);
        // The pose comes from Awake, not from where the broken object now lies, so a fallen object
        // is rebuilt at its original place.
        LastCreated.transform.position = StartingPositionOfWorkingsObject[id];
        LastCreated.transform.rotation = StartingRotationOfWorkingsObject[id];
        Destroy(ListOfRepairable[id]);
        // Storing the new copy keeps the slot pointing at a live object for the next break and
        // repair.
        ListOfRepairable[id] = LastCreated;
    }
    

    /// <summary>
    /// The counter starts at 0 and is returned before it is incremented, so a match in slot k
    /// yields k; an unknown ID yields the array length.
    /// </summary>
    private int GetPositionInArrayByID(int ID)
    {
        int id = 0;

        foreach (var item in IDobjects)
        {
            if (item == ID)
                return id;

            id++;
        }

        Debug.LogError("Unknown ID of repairable object");
        return id;
    }

    
}
