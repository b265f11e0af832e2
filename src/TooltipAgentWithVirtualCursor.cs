/*
 * Uses the virtual cursor's world position while the cursor is active, and the mouse-on-plane
 * position otherwise.
 */
using UnityEngine;

public class TooltipAgentWithVirtualCursor : TooltipAgentWithPlane {
    public WorldSpaceVirtualCursor virtualCursor;

    public override Vector3 GetPosition() {
        if (virtualCursor.isActiveAndEnabled) {
            return virtualCursor.transform.position;
        }
        return base.GetPosition();
    }
}
