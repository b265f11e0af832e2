/*
 * On trigger entry, looks for a WhettingProbe on the other collider and compares its id with this
 * trigger's id.
 */
using UnityEngine;

public class WhettingTrigger : MonoBehaviour
{
    public int id;

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<WhettingProbe>() != null)
        {
            WhettingProbe wp = other.GetComponent<WhettingProbe>();

            if (wp.id == id)
            {

            }
        }
    }
}
