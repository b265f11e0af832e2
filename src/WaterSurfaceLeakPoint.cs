/*
 * Each frame while its container's water is active, casts a ray straight up from this point and
 * reports the result to a water surface. If the container sits inside a trigger container whose
 * surface lies more than 0.001 above, it reports an outside leak there. Otherwise, if its own
 * surface lies above, it reports a leak to that surface with the distance capped at 0.1.
 * NeighnourLeakPoints is read by the leak controller and drawn in the editor.
 */
using System.Linq;
using UnityEngine;

public class WaterSurfaceLeakPoint : MonoBehaviour {
    public Container OwnerContainer { get; set; }
    public WaterSurface OwnerSurface { get; set; }
    
    public WaterSurfaceLeakPoint[] NeighnourLeakPoints;

    public void Update() {
        // OwnerContainer and OwnerSurface must be assigned before the first Update.
        if (OwnerContainer.water.Active == false) {
            return;
        }

        RaycastHit hit;

        bool methodEnd = false;

        //check top trigger container
        var topContainer = OwnerContainer.PhysicsController.ContainsTriggerContainer;
        if (topContainer != null && topContainer.water != null && topContainer.water.waterSurfaceCollider != null) {
            var topContainerSurface = topContainer.water;

            if (topContainerSurface.waterSurfaceCollider.Raycast(new Ray(transform.position, Vector3.up),
                out hit, 10)) {
                // A hit on the top container's surface takes precedence, and methodEnd then skips
                // the check of this container's own surface.
                if (hit.distance > 0.001f) {
                    topContainerSurface.OnLeakOtherOutsideFromSource(hit.distance, OwnerContainer);
                    methodEnd = true;
                }
            }
        }
        //water fall from container
        if (!methodEnd && OwnerSurface.waterSurfaceCollider.Raycast(new Ray(transform.position, Vector3.up), out hit,
            10)) {
            if (hit.distance > 0f)
                OwnerSurface.OnLeakFromSource(Mathf.Clamp(hit.distance, 0f, 0.1f));
        }
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position, 0.02f);
        Gizmos.DrawRay(transform.position, transform.forward * 0.2f);
    }

    private void OnDrawGizmosSelected() {
        // The editor lines are drawn only when exactly two neighbours are set.
        if (NeighnourLeakPoints.Length == 2 && NeighnourLeakPoints[0] != null && NeighnourLeakPoints[1] != null) {
            Gizmos.color = Color.yellow;

            Gizmos.DrawLine(transform.position, NeighnourLeakPoints[0].transform.position);
            Gizmos.DrawLine(transform.position, NeighnourLeakPoints[1].transform.position);
        }
    }
}
