/*
 * Moves a dragged UI rect by the pointer delta, converted from screen pixels to
 * reference-resolution units, clamped inside padding-adjusted bounds.
 */
using UnityEngine;

public class DragGUIWorldSpace : DragGUI
{

    protected override Vector2 GetNewPosition(Vector2 startPosition, Vector2 delta)
    {
        Vector2 position = startPosition + delta * (ScreenGUI.Me.Resolution.y / Screen.height) / ScreenGUI.Me.ScreenHeightCoverage;
        // Each axis is clamped to its padding range, shifted down by the full reference resolution
        // on that axis.
        position = new Vector2(Mathf.Clamp(position.x, padding.left - ScreenGUI.Me.Resolution.x, padding.right), Mathf.Clamp(position.y, padding.bottom - ScreenGUI.Me.Resolution.y, padding.top));
        rectToMove.anchoredPosition = position;
        return position;
    }
}
