/*
 * Shows a single tooltip for the TooltipTrigger being hovered, after it has been hovered for
 * longer than showTimeThreshold seconds. While a trigger is current, each frame moves the tooltip
 * to GetPosition plus a local offset and lets subclasses adjust it. Only the current trigger can
 * turn the tooltip off.
 */
using UnityEngine;
using UnityEngine.UI;

public class TooltipAgent : MonoBehaviour
{
	public TooltipTrigger Current { get; protected set; }

	[SerializeField]
	protected GameObject contentParent;

	[SerializeField]
	private Text label;

	private float timeSinceTriggerEnter = 0;
	public Vector3 positionOffset = new Vector3();
	protected float showTimeThreshold = 0.5f;

	public virtual Vector3 GetPosition()
	{
		return Vector3.zero;
	}

	protected virtual void AfterPositionUpdate()
	{

	}

	protected void Update()
	{
		if (Current != null)
		{
			transform.position = GetPosition();
			// The offset is applied in local space after the world position is set.
			transform.localPosition += positionOffset;
			AfterPositionUpdate();
			// Unscaled time keeps the delay running even when Time.timeScale is zero. With the 0.5
			// threshold, the content appears on the first frame past half a second.
			timeSinceTriggerEnter += Time.unscaledDeltaTime;
			if (timeSinceTriggerEnter > showTimeThreshold)
			{
				// Once the threshold is passed, Show runs every frame, so the label text is set
				// again each frame.
				Show();
			}
		}
	}

	protected virtual void Show()
	{
		contentParent.SetActive(true);
		if (label is AutoLocalizedText)
		{
			(label as AutoLocalizedText).StringID = Current.localizationId;
			(label as AutoLocalizedText).Reload("");
		}
		else
		{
			label.text = Localization.Get(Current.localizationId);
		}
	}

	protected virtual void Hide()
	{
		contentParent.SetActive(false);
	}

	public void TriggerOn(TooltipTrigger tt)
	{
		// Hovering the same trigger again does not restart the delay.
		if (Current != tt)
		{
			timeSinceTriggerEnter = 0.0f;
			Current = tt;
		}
	}

	public void TriggerOff(TooltipTrigger tt)
	{
		// An exit from a trigger that is no longer current is ignored, so it cannot hide the
		// tooltip of a newer trigger.
		if (Current == tt)
		{
			Current = null;
			Hide();
			timeSinceTriggerEnter = 0f;
		}
	}
}
