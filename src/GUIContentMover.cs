/*
 * Moves a UI element back into place from a temporary parent. InitFirstTime records the real
 * parent, moves the element under the temporary parent and shifts it left. Update then slides it
 * right until it lines up with the real parent, and EndMove puts it back there. Movers are chained
 * through a shared neighbours list. When one comes within 0.33 units of the last neighbour, it
 * enables every neighbour that has not updated yet, so the group starts moving as a cascade.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GUIContentMover : MonoBehaviour 
{
    private Vector3 realPosition;
    public Transform realParent;
    public bool startedPushing;
    public bool preEnabled;
    public bool updated;
    public bool endMove;
    private List<GUIContentMover> neighbours;
    private Vector3 right = Vector3.right;
    [SerializeField]
    private float speedFactor = 1;

    public void InitFirstTime(List<GUIContentMover> neighbours, Transform tempParent, int count)
    {
        enabled = true;
        preEnabled = false;

        this.neighbours = neighbours;
        realParent = transform.parent;
        transform.SetParent(tempParent);
        // The offset grows with count. For example, count 3 shifts the element 1.3 units left
        // along its local x.
        transform.Translate(-right * (1f + 0.1f * count), Space.Self);
    }

    /// <summary>
    /// Unlike InitFirstTime, this does not enable the component. It only clears updated so that a
    /// neighbour's push can enable it again.
    /// </summary>
    public void InitNextTime(Transform tempParent)
    {
        realParent = transform.parent;
        transform.SetParent(tempParent);
        updated = false;
    }

    public void InitNextTime(Transform tempParent, Transform realParent)
    {
        this.realParent = realParent;
        transform.SetParent(tempParent);
        updated = false;
    }

    public void PreEnable()
    {
        preEnabled = true;
    }

    public void Enable()
    {
        enabled = true;
        preEnabled = false;
    }

    void Update()
    {
        updated = true;
        transform.Translate(right * Time.deltaTime * speedFactor, Space.Self);        

        // If the real parent is gone, only this component is destroyed and the element stays where
        // it is.
        if (realParent == null)
        {
            Destroy(this);
            return;
        }
        
        // The move ends once the element's local x is within 0.01 of the real parent's local x.
        if (transform.localPosition.x >= realParent.transform.localPosition.x - 0.01f)
        {
            EndMove();
        }

        // Runs at most once per push. Clearing the shared list also stops the other movers holding
        // it from triggering.
        if (!startedPushing && neighbours != null && neighbours.Count > 0 && Vector3.Distance(transform.position, neighbours[neighbours.Count - 1].transform.position) < 0.33f)
        {
            foreach (GUIContentMover cm in neighbours)
            {
                if (!cm.updated)
                {
                    cm.Enable();
                }
            }
            startedPushing = true;
            neighbours.Clear();
        }        
    }

    public void EndMove()
    {
        transform.SetParent(realParent);
        transform.position = realParent.position;
        // Resetting all three flags lets the mover be started again by InitNextTime and Enable.
        enabled = preEnabled = startedPushing = false;
    }
}
