using UnityEngine;
using LanleTix;

public class CapsuleColliderTest : MonoBehaviour {

    private CapsuleCollider cc;

    private Vector3 point0;
    private Vector3 point1;

	// Use this for initialization
	void Start () {
        cc = GetComponent<CapsuleCollider>();	
	}
	
	// Update is called once per frame
	void Update () {
        // Recomputed every frame so the gizmo icons follow the collider as it moves.
        Utils.GetCapsuleColliderPoints(cc, out point0, out point1);
	}

    void OnDrawGizmos() {
        
        Gizmos.DrawIcon(point0, "greenDot.png");
        Gizmos.DrawIcon(point1, "redDot.png");
    }
}
