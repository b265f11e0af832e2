/*
 * Drives one decoration choice button. It stores its decoration level, shows a lock icon and level
 * tooltip when locked, restyles itself when selected, and forwards clicks to a callback set by its
 * owner.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUIButtonOfDecorationChoice : MonoBehaviour
{
	public TooltipTrigger Tooltip
	{
		get
		{
			return this.tooltip;
		}
	}

	public KitchenSceneDecoration.DecorationLevel Decoration { get; private set; }

	public bool IsSelected { get; private set; }

	public bool IsHighlighted { get; private set; }

	public bool IsInteractable
	{
		get
		{
			return this.textButton.interactable;
		}
	}

	public void SetData(KitchenSceneDecoration.DecorationLevel decorationLevel)
	{
		this.Decoration = decorationLevel;
		this.textButton.SetText(decorationLevel.LocKey);
	}

	/// <summary>
	/// A locked button shows the lock icon and enables its tooltip, filled from "ui_tip_perk" with
	/// the required level. Unlocking hides both but keeps the last level text.
	/// </summary>
	public void SetInteractable(bool enabled, int lockLevel = 0)
	{
		this.textButton.interactable = enabled;
		this.goLock.SetActive(!enabled);
		this.tooltip.enabled = !enabled;
		if (!enabled)
		{
			this.txtLevelLockValue.text = lockLevel.ToString();
			this.tooltip.localizationId = string.Format(Localization.Get("ui_tip_perk"), lockLevel);
		}
	}

	public void SetClickAction(Action<ScreenGUIButtonOfDecorationChoice> action)
	{
		this.onClick = action;
	}

	/// <summary>
	/// IsSelected is always updated, but the sprite and text colour change only while the button is
	/// interactable.
	/// </summary>
	public void SetSelected(bool selected)
	{
		this.IsSelected = selected;
		bool interactable = this.textButton.interactable;
		if (interactable)
		{
			this.textButton.image.sprite = ((!selected) ? this.sBtnSelection.Deselected : this.sBtnSelection.Selected);
			this.textButton.TextBaseColor = (selected ? this.cBtnSelection.selectedColor : this.cBtnSelection.normalColor);
			this.textButton.Refresh();
		}
	}

	public void SetHighlight(bool on)
	{
		this.IsHighlighted = on;
		this.highlight.SetActive(on);
	}

	public void SetDecorationActive(bool active)
	{
		this.goHammer.SetActive(active);
	}

	/// <summary>
	/// Passes this button to the callback; does nothing when none was set.
	/// </summary>
	public void ClickAction()
	{
		bool flag = this.onClick != null;
		if (flag)
		{
			this.onClick(this);
		}
	}

	[SerializeField]
	private TextButton textButton;

	[SerializeField]
	private ButtonSpriteSet sBtnSelection;

	[SerializeField]
	private ButtonColorSet cBtnSelection;

	[SerializeField]
	private Text txtLevelLockValue;

	[SerializeField]
	private GameObject highlight;

	[SerializeField]
	private GameObject goHammer;

	[SerializeField]
	private GameObject goLock;

	[SerializeField]
	private TooltipTrigger tooltip;

	private Action<ScreenGUIButtonOfDecorationChoice> onClick;
}
