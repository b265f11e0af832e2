using UnityEngine;
using System.Collections;

/// <summary>
/// Drag GUI.
/// </summary>
public class DragGUI : MonoBehaviour {

	/// <summary>
	/// Rect to move on drag.
	/// </summary>
	public RectTransform rectToMove;

	/// <summary>
	/// The padding.
	/// </summary>
	public RectOffset padding;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
	}

		
	/// <summary>
	/// Raises the pointer down event.
	/// </summary>
	public void OnPointerDown () {
		StartCoroutine(Drag());
	}

	/// <summary>
	/// Drag this instance.
	/// </summary>
	IEnumerator Drag () {
		// Positions are measured from where the drag began, so each frame recomputes from the
		// start rather than accumulating per-frame deltas.
		Vector2 startPosition = rectToMove.anchoredPosition;
		Vector2 startPointer = Input.mousePosition;
		Vector2 currentPointer = startPointer;
		// The loop runs once per frame and ends the first frame the left button is no longer held.
		while (Input.GetMouseButton(0)) {
			currentPointer = Input.mousePosition;
			Vector2 delta = currentPointer - startPointer;
			GetNewPosition(startPosition, delta);
			yield return null;
		}
	}

	/// <summary>
	/// Gets the new position.
	/// </summary>
	/// <returns>The new position.</returns>
	/// <param name="startPosition">Start position.</param>
	/// <param name="delta">Delta.</param>
	protected virtual Vector2 GetNewPosition(Vector2 startPosition, Vector2 delta) {
		// The delta is in screen pixels, so it is converted to the interface's scale before being
		// added to the anchored position.
		Vector2 startPosNew = startPosition + GUIKitchen.Me.MousePositionToScaledPosition(delta);
		// The y range runs from minus the reference height up to zero, so the anchor is assumed at
		// the top edge; each padding side shrinks the range.
		startPosNew = new Vector2(
			Mathf.Clamp(startPosNew.x, padding.left, GUIKitchen.Me.actualWidth - padding.right),
			Mathf.Clamp(startPosNew.y, -GUIKitchen.Me.referenceHeight + padding.bottom, 0 - padding.top)
		);
		rectToMove.anchoredPosition = startPosNew;

		return startPosNew;
	}
}
