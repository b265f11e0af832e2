/*
 * A UI event trigger that reports pointer enter and exit to its TooltipAgent along with itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TooltipTrigger : EventTrigger
{
	public TooltipAgent receiver;
	public string localizationId;

	public void On()
	{
		receiver.TriggerOn(this);
	}

	public void Off()
	{
		receiver.TriggerOff(this);
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		On();
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		Off();
	}

	/// <summary>
	/// Disabling also turns the tooltip off, so it does not stay up for an element that is gone.
	/// </summary>
	void OnDisable()
	{
		Off();
	}
}
