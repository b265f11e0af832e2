using UnityEngine;

// componnet that should be given to magnetic cell or board
[RequireComponent(typeof(Collider))]
public class MagneticSurface : MonoBehaviour {

    protected virtual void OnTriggerEnter(Collider other) {
      // mirar si en l'objecte hi ha el component imant
      if (other.gameObject.GetComponent<Magnet>() != null) {
        // make magnetic surface parent of the magnet
        other.gameObject.transform.SetParent(transform);
        // Assumes a Rigidbody is present, as Magnet requires; kinematic keeps it still under the
        // new parent.
        other.gameObject.GetComponent<Rigidbody>().isKinematic = true;
      }
	}
}
