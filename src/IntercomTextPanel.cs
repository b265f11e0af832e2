/*
 * Shows one intercom text panel. Each frame it picks the multiline background when the stored text
 * contains a line break, and the single-line one otherwise.
 */
using System;
using UnityEngine;

public class IntercomTextPanel : MonoBehaviour
{
	public TMPPack tmp;
	public CanvasGroup canvasGroup;
	public IntercomStylesheet stylesheet;
	public UnityEngine.UI.Image background;

	void Update()
	{
		bool isMultiline = tmp.TextID.Split('\n').Length > 1;

		if (isMultiline && background.sprite != stylesheet.multilineBackground)
			background.sprite = stylesheet.multilineBackground;
		else if (!isMultiline && background.sprite != stylesheet.singlelineBackground)
			background.sprite = stylesheet.singlelineBackground;
	}

	public void SetText(string text)
	{
		tmp.SetTextID(text);
	}
}
