/*
 * A trigger that calls the door's Auto with its opened flag when the door's own collider enters
 * it. The context-menu actions copy the door's id into DoorId, either for this object or for every
 * loaded instance.
 */
using UnityEngine;

public class DoorAutoclose : MonoBehaviour {

    public Collider doorCollider;
    public Door door;
    public bool opened;
    public int DoorId;

    private void OnTriggerEnter(Collider c)
    {
        if(c == doorCollider)
        {
            door.Auto(opened);
        }
    }

    [ContextMenu("Set ID")]
    public void SetDoorID()
    {
        if (door != null)
        {
            DoorId = door.id;
        }
    }

    /// <summary>
    /// Sets ids of all door autocloses according to where they are placed
    /// </summary>
    [ContextMenu("Set All IDs")]
    public void SetIdsAll()
    {
        DoorAutoclose[] daList = Resources.FindObjectsOfTypeAll<DoorAutoclose>();

        foreach (DoorAutoclose da in daList)
        {
            da.SetDoorID();
        }
    }
}
