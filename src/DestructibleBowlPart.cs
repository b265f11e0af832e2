/*
 * A breakable bowl fragment: on impact it stops its rigidbody, detaches its fractured chunk and
 * movable link, then removes its chunk and destructible components.
 */
using UnityEngine;

public class DestructibleBowlPart : Destructible {

    FracturedChunk fc;

    void Awake()
    {
        fc = GetComponent<FracturedChunk>();
    }

    public override void Impact()
    {
        base.Impact();
        Rigidbody rg;
        if((rg = GetComponent<Rigidbody>()) != null)
        {
            rg.velocity = Vector3.zero;
        }

        if(fc != null)
        {
            fc.DetachFromObject(true);
        }

        MovableBackup.Detach(gameObject);
        Destroy(GetComponent<FracturedChunk>());
        Destroy(this);
    }
}
