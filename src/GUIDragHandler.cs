/*
 * Drags its object by each pointer delta and keeps the new position inside the screen, inset by
 * the margins. Positions are compared against Screen.width and Screen.height in pixels, so on a
 * 1920-wide screen with a right margin of 50, x stops at 1870.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;

public class GUIDragHandler : MonoBehaviour, IDragHandler
{
    public RectOffset margins;
    public void OnDrag(PointerEventData eventData)
    {
        Vector3 pos = transform.position;
        pos += new Vector3(eventData.delta.x, eventData.delta.y, 0);
        
        if (pos.x < margins.left) pos.x = margins.left;
        if (pos.x > Screen.width - margins.right) pos.x = Screen.width - margins.right;
        if (pos.y < margins.bottom) pos.y = margins.bottom;
        if (pos.y > Screen.height - margins.top) pos.y = Screen.height - margins.top;

        transform.position = pos;
    }
}
