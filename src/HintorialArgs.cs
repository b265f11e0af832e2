/*
 * Data passed to the hint window: localization IDs for the title and description, an optional
 * anchor rect with an offset, and a sprite, plus list, predicate, label and callback fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LanleTix;

[Serializable]
public class HintorialArgs
{
	public string title;

	public string description;

	public RectTransform hinge;

	public Vector2 hingeOffset;

	public List<object> predicateObjectsList;

	public Predicate<object> predicate;

	public Func<object, string> labelFunc;

	public Action listCompleteCallback;

	public Sprite spite;

	public HintorialArgs()
	{
	}

	public HintorialArgs(string title, string description = "", GameObject hinge = null)
	{
		this.title = title;
		// An empty description defaults to the title plus "_desc", so "FirstCash" gives
		// "FirstCash_desc"; a null description stays null.
		this.description = ((description == string.Empty) ? (title + "_desc") : description);
		if (hinge != null)
		{
			// The hinge stays null when the object has no RectTransform.
			this.hinge = hinge.GetComponent<RectTransform>();
		}
	}

	public HintorialArgs(string title, string description, GameObject hinge, Vector2 hingeOffset)
		: this(title, description, hinge)
	{
		this.hingeOffset = hingeOffset;
	}
}
