/*
 * One row of the lesson list: it shows a lesson's localized name, description and icon, and
 * forwards clicks to the callback set by SetData.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GUICookSchoolChoiceElement : IndexedNavigableGameObject
{
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private Image thumbnail;
	[SerializeField]
	private SelectedDeselectedSpriteSwitcher switcher;
	
	private Action<GUICookSchoolChoiceElement> onClick;

	/// <summary>
	/// Set only in SetData; the picker passes it on to start the lesson.
	/// </summary>
	public int LessonId { get; private set; }

	public void SetData(int lessonId, Action<GUICookSchoolChoiceElement> onClick, Sprite icon)
	{
		this.LessonId = lessonId;
		this.onClick = onClick;
		this.nameText.text = Localization.Get("cookschool_lessontitle_" + lessonId);
		this.descriptionText.text = Localization.Get("cookschool_lessondesc_" + lessonId);
		this.thumbnail.sprite = icon;
	}

	public void SetSelected(bool selected)
	{
		this.switcher.SetSelected(selected);
	}

	/// <summary>
	/// Does nothing until SetData has supplied a callback.
	/// </summary>
	public void Click()
	{
		if(onClick != null)
		{
			onClick(this);
		}
	}
}
