/*
 * On any trigger entry while the outline mode is Knife, throws the player's active movable, spawns
 * a spark effect destroyed after three seconds, and pushes the knife backwards along this plug's
 * forward axis.
 */
using UnityEngine;

public class PlugInteraction : MonoBehaviour
{
    public GameObject Sparks;

    void OnTriggerEnter(Collider other)
    {
        if (LanleTix.Singleton<CustomOutlineManager>.Me.CurrentMode == CustomOutlineManager.Mode.Knife)
        {
            // The knife's object is captured before Throw is called on the movable.
            GameObject knife = Player.Me.ActiveMovable.gameObject;
            LanleTix.Singleton<ActionsManager>.Me.Throw(Player.Me.ActiveMovable, false);
            GameObject go = (GameObject)Instantiate(Sparks, transform.position, transform.rotation);
            Destroy(go, 3);

            knife.GetComponent<Rigidbody>().AddForce(transform.forward * -100);
        }
    }
}
