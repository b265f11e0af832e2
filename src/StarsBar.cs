/*
 * Spawns five stars in Awake and shows a 0–10 score as full and half stars, each point being half
 * a star. Show and Hide toggle the star container, or this object when there is none.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Visual element for preview reputation / points or to display in gui.
/// </summary>
public class StarsBar : MonoBehaviour
{
	public GUIStar starTemplate;

	public Transform starsTransform;

	[SerializeField]
	private List<GUIStar> spawnedElements;

	private void Awake()
	{
		for (int i = 0; i < 5; i++)
		{
			GUIStar star = Instantiate(starTemplate);
			star.transform.SetParent(starsTransform ? starsTransform : transform, false);
			star.SetNope();
			spawnedElements.Add(star);
		}
	}

	public void Show()
	{
		if (starsTransform)
			starsTransform.gameObject.SetActive(true);
		else
			gameObject.SetActive(true);
	}

	public void Hide()
	{
		if (starsTransform)
			starsTransform.gameObject.SetActive(false);
		else
			gameObject.SetActive(false);
	}

	/// <summary>
	/// Mathf.RoundToInt rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
	/// </summary>
	public void SetScore(float score)
	{
		SetScore(Mathf.RoundToInt(score));
	}

	public void SetScore(int score)
	{
		if (score > 10)
			score = 10;
		else if (score < 0)
			score = 0;

		foreach (GUIStar star in spawnedElements)
		{
			star.SetNope();
		}

		// For score 7 this gives three full stars, and the remainder of 1 makes the fourth (index
		// 3) half. Score 10 leaves no remainder, so index 5 is never touched.
		int scoreInStars = score / 2;

		for (int i = 0; i < scoreInStars; i++)
		{
			spawnedElements[i].SetFull();
		}

		if (score - scoreInStars * 2 == 1)
		{
			spawnedElements[scoreInStars].SetHalf();
		}
	}
}
