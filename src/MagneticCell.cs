using UnityEngine;

public class MagneticCell : MagneticSurface {
	// State variables
	GameObject myMagneticObject = null;

	/// <summary>
	/// Base runs first, so the magnet is parented and frozen before the cell records it.
	/// </summary>
	protected override void OnTriggerEnter(Collider other) {
		if (other.gameObject.GetComponent<FridgeMagnet>() != null) {
			// just attach it as a child to mantain frozen position
			base.OnTriggerEnter(other);
			// register magnet into cell
			Register(other.gameObject);
		}
	}

	void OnTriggerExit(Collider other) {
		// Only the registered magnet frees the cell; other colliders leaving are ignored.
		if (myMagneticObject != null && other.gameObject.GetInstanceID() == myMagneticObject.GetInstanceID()) {
			// Deregister magnet from cell
			Deregister();
		}
	}

	public void Register(GameObject magneticObject) {
		// A later magnet replaces the earlier registration; only one is tracked.
		myMagneticObject = magneticObject;
	}

	public void Deregister() {
    	myMagneticObject = null;
	}	

	public bool IsBusy() {
		return myMagneticObject != null;
	}
}
