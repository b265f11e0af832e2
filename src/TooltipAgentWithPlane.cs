/*
 * Places the tooltip where the mouse position, cast from screen space, meets a plane. It then
 * optionally clamps the local x and y to ranges whose x field is the minimum and y field the
 * maximum.
 */
using UnityEngine;

public class TooltipAgentWithPlane : TooltipAgent
{
	public Plane plane = default(Plane);
	public bool hasBoundsX = false;
	public bool hasBoundsY = false;
	public Vector2 boundsX = default(Vector2);
	public Vector2 boundsY = default(Vector2);

	protected Vector3 GetPositionFromPlane()
	{
		return ScreenGUI.CastScreenSpaceOnPlane(plane, Input.mousePosition);
	}

	public override Vector3 GetPosition()
	{
		return GetPositionFromPlane();
	}

	protected override void AfterPositionUpdate()
	{
		base.AfterPositionUpdate();
		if (hasBoundsX)
		{
			Vector3 localPos = transform.localPosition;
			// For example, with boundsX of (-2, 3), a local x of 5 becomes 3.
			localPos.x = Mathf.Clamp(localPos.x, boundsX.x, boundsX.y);
			transform.localPosition = localPos;
		}
		if (hasBoundsY)
		{
			Vector3 localPos = transform.localPosition;
			localPos.y = Mathf.Clamp(localPos.y, boundsY.x, boundsY.y);
			transform.localPosition = localPos;
		}
	}
}
